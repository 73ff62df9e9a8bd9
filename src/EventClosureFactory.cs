using System;
using UnityEngine;

/// <summary>
/// Back-key closures for HandleEscapeScript. Two closures are equal when they were made by the
/// same factory method for the same owner hash code, target and message, so one made again can
/// be removed from the stack. A closure is valid while its target is alive and active.
/// </summary>
public class EventClosureFactory
{
    private class EventClosure : IEventClosure
    {
        public string m_Kind;
        public int m_OwnerHashCode;
        public GameObject m_Target;
        public string m_Message;
        public Action m_Action;

        public bool IsValid
        {
            get { return m_Target != null && m_Target.activeInHierarchy; }
        }

        public void Excute()
        {
            m_Action();
        }

        public override bool Equals(object obj)
        {
            EventClosure other = obj as EventClosure;
            return other != null && other.m_Kind == m_Kind && other.m_OwnerHashCode == m_OwnerHashCode
                && other.m_Target == m_Target && other.m_Message == m_Message;
        }

        public override int GetHashCode()
        {
            return m_OwnerHashCode;
        }
    }

    /// <summary>
    /// Clicks an NGUI button: its object gets OnClick.
    /// </summary>
    public static IEventClosure CreateNGUIButtonCllickEventHashCode(int hashCode, GameObject button)
    {
        return Create("NGUIButtonClick", hashCode, button, null,
            () => button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// Clicks a TUI button: it posts a press then a release to its handlers.
    /// </summary>
    public static IEventClosure CreateTUIButtonCllickEventHashCode(int hashCode, TUIControl button)
    {
        return Create("TUIButtonClick", hashCode, button != null ? button.gameObject : null, null, () =>
        {
            button.PostEvent(button, BrariVex_InputDefine.CoMInputEvent_OnClick, 0.0f, 0.0f, null);
            button.PostEvent(button, BrariVex_InputDefine.CoMInputEvent_OnClickUp, 0.0f, 0.0f, null);
        });
    }

    public static IEventClosure CreateSendMessageEventHashCode(int hashCode, GameObject target, string methodName, SendMessageOptions options, object value)
    {
        return Create("SendMessage", hashCode, target, methodName,
            () => target.SendMessage(methodName, value, options));
    }

    /// <summary>
    /// Hides a panel.
    /// </summary>
    public static IEventClosure CreatePanelCloseEventHashCode(int hashCode, GameObject panel)
    {
        return Create("PanelClose", hashCode, panel, null, () => panel.SetActive(false));
    }

    private static IEventClosure Create(string kind, int hashCode, GameObject target, string message, Action action)
    {
        EventClosure closure = new EventClosure();
        closure.m_Kind = kind;
        closure.m_OwnerHashCode = hashCode;
        closure.m_Target = target;
        closure.m_Message = message;
        closure.m_Action = action;
        return closure;
    }
}
