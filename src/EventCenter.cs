/*
 * Keeps one combined delegate per event type in a single lazily created instance. Register and
 * Unregister rebuild that delegate, and Publish invokes it at once on the caller's thread.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Event bus: handlers register per event type, and Publish calls those of exactly that type in
/// registration order. A handler registered twice is called twice.
/// </summary>
public class EventCenter
{
    private static EventCenter s_Instance = null;

    private Dictionary<Type, Delegate> m_Handlers = new Dictionary<Type, Delegate>();

    public static EventCenter Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new EventCenter();
            }
            return s_Instance;
        }
    }

    public void Register<T>(Action<object, T> handler)
    {
        Delegate current;
        m_Handlers.TryGetValue(typeof(T), out current);
        // Delegate.Combine accepts a null current, so the first handler of a type simply becomes
        // the entry.
        m_Handlers[typeof(T)] = Delegate.Combine(current, handler);
    }

    public void Unregister<T>(Action<object, T> handler)
    {
        Delegate current;
        if (m_Handlers.TryGetValue(typeof(T), out current))
        {
            current = Delegate.Remove(current, handler);
            if (current == null)
            {
                // Dropping the key once the last handler is removed means Publish never invokes a
                // null delegate.
                m_Handlers.Remove(typeof(T));
            }
            else
            {
                m_Handlers[typeof(T)] = current;
            }
        }
    }

    public void Publish<T>(object sender, T evt)
    {
        Delegate current;
        // A type with no handlers publishes nothing, and a handler that throws stops the handlers
        // registered after it.
        if (m_Handlers.TryGetValue(typeof(T), out current))
        {
            ((Action<object, T>)current)(sender, evt);
        }
    }
}
