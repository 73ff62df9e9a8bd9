using UnityEngine;
using System.Collections.Generic;

// This script has to be added to a persistent gameobject under the ROOT gameobject.
// push each event closure to the front of events, which means the most recent one is popped first
// on each Update(), see if you need to pop the closures.
public class HandleEscapeScript : MonoBehaviour {

    static private List<IEventClosure> events = new List<IEventClosure>();
    static private HandleEscapeScript instance = null;
    private const float interval = 0.5f;
    private float last_check_time_ = -1.0f;

    void Awake() {
        instance = this;
        DontDestroyOnLoad(gameObject);
        last_check_time_ = 0.0f;
    }

    void Update() {
        // last_check_time_ stays 0 after Awake, so Escape is ignored only during the first half
        // second.
        if (null != instance && last_check_time_ >= 0.0f && Time.time - last_check_time_ > HandleEscapeScript.interval) {
            instance.HandleEscapeDown();
        }
    }

    static public void Push(IEventClosure evt) {
        // Pushes made before any instance wakes are discarded.
        if (null != instance) {
            // Dropping equal entries first keeps each closure listed once, so pushing it again
            // moves it to the front.
            events.RemoveAll(c => c.Equals(evt));
            events.Insert(0, evt);
        }
    }

    static public void Remove(IEventClosure evt) {
        events.Remove(evt);
    }

    static public void Clear() {
        events.Clear();
    }

    static public void Excute() {
        
    }
    
    static public void Stop() {
        if (null != instance) {
            instance.StopAllCoroutines();
        }
    }

    static private void RemoveAllInvalidEvents() {
        events.RemoveAll(c => ! c.IsValid);
    }

    void HandleEscapeDown() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Purging first makes the pop land on the newest valid closure; a popped closure runs
            // once and needs pushing again.
            RemoveAllInvalidEvents();
            IEventClosure evt = Pop();
            if (null != evt && evt.IsValid) {
                evt.Excute();
            }
        }
    }

    IEventClosure Pop() {
        if (events.Count > 0) {
            IEventClosure c = events[0];
            events.RemoveAt(0);
            return c;
        }
        return null;
    }
}
