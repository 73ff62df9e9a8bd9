/*
 * Queues floating-text requests, each a string, a position marked as world or not, and a type, for
 * other code to read through GetUI2DTextQueue in arrival order. Awake registers the latest
 * instance as the static singleton, and Init must run before CreateUI2DText or Clear, because the
 * queue is created only there.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI2DTextContainer: MonoBehaviour { 

    private static UI2DTextContainer sInstance = null;
    
    public struct UI2DText
    {
        public enUI2DTextType m_Type;
        public string m_Content;
        public Vector3 m_ObjPosition;
        
        public  bool isWorldPosition;
    }

    public enum enUI2DTextType
    {
        TYPE_ADDBLOOD = 0,
        TYPE_DELETEBLOOD = 1,
        TYPE_DELETEMUCHBLOOD = 2,
        TYPE_DELETEBLOOD_HEADSHOT = 3,
        TYPE_ADDMONYE = 4,
        TYPE_ADDCRYSTAL = 20,
        TYPE_ADDVOUCHER = 21,
        TYPE_ADDHalloweenCake = 22,
    };

    protected Queue<UI2DText> m_UI2DTextQueue;
    
    public static UI2DTextContainer Instance() {
        return sInstance;
    }

    /// <summary>
    /// Returns the live queue, not a copy, so a reader's Dequeue removes entries here.
    /// </summary>
    public Queue<UI2DText> GetUI2DTextQueue()
    {
        return m_UI2DTextQueue;
    } 

    /// <summary>
    /// Calling it again discards anything still queued.
    /// </summary>
    public void Init() {

        m_UI2DTextQueue=new Queue<UI2DText>();
    }

    public void CreateUI2DText(string text,Vector3 worldObjPosition,enUI2DTextType type,bool isWorldPosition=true) {
        UI2DText puitxt2d;
        puitxt2d=new UI2DText();
        puitxt2d.m_Type = type;
        puitxt2d.m_Content=text;
        puitxt2d.m_ObjPosition = worldObjPosition;
        puitxt2d.isWorldPosition = isWorldPosition;
        
         m_UI2DTextQueue.Enqueue (puitxt2d);
    }
    
    public void Clear() {
      m_UI2DTextQueue.Clear();
    }
    
    void Awake() {
        sInstance = this;
    }

    void Start() {
    }

    void Update () {
    }
}
