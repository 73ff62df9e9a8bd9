using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ids of TimeManager timers that are named in code.
/// </summary>
public enum eCalculagraph
{
    ReadyForStartGame = 6,
}

/// <summary>
/// Countdown timers by id, ticked each frame on a persistent object. A timer reports its time
/// left to its update callback every frame, then is removed and calls its end callback.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private class Calculagraph
    {
        public string m_Name;
        public float m_TimeLeft;
        public Calculagraph_CallBack m_OnEnd;
        public Calculagraph_CallBackUp m_OnUpdate;
    }

    private static TimeManager s_Instance = null;

    private Dictionary<int, Calculagraph> m_Calculagraphs = new Dictionary<int, Calculagraph>();

    public static TimeManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject obj = new GameObject("_TimeManager");
                DontDestroyOnLoad(obj);
                s_Instance = obj.AddComponent<TimeManager>();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Starts timer id with time seconds, replacing a running timer of that id.
    /// </summary>
    public void Init(int id, float time, Calculagraph_CallBack onEnd, Calculagraph_CallBackUp onUpdate, string name)
    {
        Calculagraph c = new Calculagraph();
        c.m_Name = name;
        c.m_TimeLeft = time;
        c.m_OnEnd = onEnd;
        c.m_OnUpdate = onUpdate;
        m_Calculagraphs[id] = c;
    }

    public bool ContainsCalculagraph(int id)
    {
        return m_Calculagraphs.ContainsKey(id);
    }

    public void DestroyCalculagraph(int id)
    {
        m_Calculagraphs.Remove(id);
    }

    void Update()
    {
        List<int> ids = new List<int>(m_Calculagraphs.Keys);
        foreach (int id in ids)
        {
            Calculagraph c;
            // A callback may have removed or replaced this timer.
            if (!m_Calculagraphs.TryGetValue(id, out c))
            {
                continue;
            }
            c.m_TimeLeft -= Time.deltaTime;
            if (c.m_OnUpdate != null)
            {
                c.m_OnUpdate(Mathf.Max(0.0f, c.m_TimeLeft));
            }
            if (c.m_TimeLeft <= 0.0f && m_Calculagraphs.ContainsKey(id) && m_Calculagraphs[id] == c)
            {
                m_Calculagraphs.Remove(id);
                if (c.m_OnEnd != null)
                {
                    c.m_OnEnd();
                }
            }
        }
    }

    void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
