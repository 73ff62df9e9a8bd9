/*
 * Static helpers that attach click or select handlers to an NGUI UIEventTrigger, adding the
 * component first when the object has none. Each method builds an EventDelegate, either from a
 * callback or from a script and method name. With bOnlyOne true (the default), the delegate is
 * added only when the list holds no equal delegate, so running setup code twice does not register
 * the handler twice. Passing false appends it every time, which allows duplicates.
 */
using UnityEngine;
using System;

public class NGUIUtilsScript
{
    /// <summary>
    /// 增加Event Trigger响应事件
    /// </summary>
    /// <param name="obj">挂载EventTrigger组件的GameObject对象</param>
    /// <param name="callback">回调方法</param>
    /// <param name="bOnlyOne">只允许增加一个</param>
    public static void AddEvent_EventTriggerOnClick(GameObject obj, EventDelegate.Callback callback, bool bOnlyOne = true)
    {
        // GetComponent before AddComponent means repeated calls on one object reuse a single
        // trigger.
        UIEventTrigger _trigger = obj.GetComponent<UIEventTrigger>();
        if (_trigger == null)
        {
            _trigger = obj.AddComponent<UIEventTrigger>();
        }
        // A new delegate is built on each call, so the duplicate check depends on EventDelegate's
        // equality, not on reference identity.
        EventDelegate _delegate = new EventDelegate(callback);
        if (bOnlyOne)
        {
            if (!_trigger.onClick.Contains(_delegate))
            {
                _trigger.onClick.Add(_delegate);
            }
        }
        else
        {
            _trigger.onClick.Add(_delegate);
        }
    }

    /// <summary>
    /// 增加Event Trigger响应事件
    /// </summary>
    /// <param name="obj">挂载EventTrigger组件的GameObject对象</param>
    /// <param name="script">回调方法名所在的Script</param>
    /// <param name="methodName">回调方法名</param>
    /// <param name="bOnlyOne">只允许增加一个</param>
    public static void AddEvent_EventTriggerOnClick(GameObject obj, MonoBehaviour script, string methodName, bool bOnlyOne = true)
    {
        UIEventTrigger _trigger = obj.GetComponent<UIEventTrigger>();
        if (_trigger == null)
        {
            _trigger = obj.AddComponent<UIEventTrigger>();
        }
        // Binds by method name on script; EventDelegate resolves the name.
        EventDelegate _delegate = new EventDelegate(script, methodName);
        if (bOnlyOne)
        {
            if (!_trigger.onClick.Contains(_delegate))
            {
                _trigger.onClick.Add(_delegate);
            }
        }
        else
        {
            _trigger.onClick.Add(_delegate);
        }
    }

    /// <summary>
    /// 增加Event Trigger响应事件
    /// </summary>
    /// <param name="obj">挂载EventTrigger组件的GameObject对象</param>
    /// <param name="callback">回调方法</param>
    /// <param name="bOnlyOne">只允许增加一个</param>
    public static void AddEvent_EventTriggerOnSelect(GameObject obj, EventDelegate.Callback callback, bool bOnlyOne = true)
    {
        // Same steps as the click version, but on the onSelect list.
        UIEventTrigger _trigger = obj.GetComponent<UIEventTrigger>();
        if (_trigger == null)
        {
            _trigger = obj.AddComponent<UIEventTrigger>();
        }
        // As in the click overload, the duplicate check compares this fresh delegate by
        // EventDelegate equality.
        EventDelegate _delegate = new EventDelegate(callback);
        if (bOnlyOne)
        {
            if (!_trigger.onSelect.Contains(_delegate))
            {
                _trigger.onSelect.Add(_delegate);
            }
        }
        else
        {
            _trigger.onSelect.Add(_delegate);
        }
    }

    /// <summary>
    /// 增加Event Trigger响应事件
    /// </summary>
    /// <param name="obj">挂载EventTrigger组件的GameObject对象</param>
    /// <param name="script">回调方法名所在的Script</param>
    /// <param name="methodName">回调方法名</param>
    /// <param name="bOnlyOne">只允许增加一个</param>
    public static void AddEvent_EventTriggerOnSelect(GameObject obj, MonoBehaviour script, string methodName, bool bOnlyOne = true)
    {
        UIEventTrigger _trigger = obj.GetComponent<UIEventTrigger>();
        if (_trigger == null)
        {
            _trigger = obj.AddComponent<UIEventTrigger>();
        }
        // Name-based variant for select; duplicates are filtered only when bOnlyOne is true.
        EventDelegate _delegate = new EventDelegate(script, methodName);
        if (bOnlyOne)
        {
            if (!_trigger.onSelect.Contains(_delegate))
            {
                _trigger.onSelect.Add(_delegate);
            }
        }
        else
        {
            _trigger.onSelect.Add(_delegate);
        }
    }
}
