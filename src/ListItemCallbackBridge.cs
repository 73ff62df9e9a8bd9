using UnityEngine;

/// <summary>
/// Sits on a list row and hands the row's own index and id to the list's callback: a toggle's
/// onChange calls OnSelected_Toggle, and a click on an image button's object calls the button
/// callback with the row's parameters. Nothing is called once the owning script is gone.
/// </summary>
public class ListItemCallbackBridge : MonoBehaviour
{
    public delegate void Callback_Toggle(bool bToggled, int intParam, string stringParam);
    public delegate void Callback_ImageButton(object[] param);

    private MonoBehaviour m_Script;

    private UIToggle m_Toggle;
    private Callback_Toggle m_ToggleCallback;
    private int m_IntParam;
    private string m_StringParam;

    private UIImageButton m_ImageButton;
    private Callback_ImageButton m_ImageButtonCallback;
    private object[] m_Param;

    public void SetParam_Toggle(UIToggle toggle, MonoBehaviour script, Callback_Toggle callback, int intParam, string stringParam)
    {
        m_Toggle = toggle;
        m_Script = script;
        m_ToggleCallback = callback;
        m_IntParam = intParam;
        m_StringParam = stringParam;
    }

    public void SetParam_ImageButton(UIImageButton button, MonoBehaviour script, Callback_ImageButton callback, object[] param)
    {
        m_ImageButton = button;
        m_Script = script;
        m_ImageButtonCallback = callback;
        m_Param = param;
    }

    public void OnSelected_Toggle()
    {
        if (m_ToggleCallback != null && m_Script != null && m_Toggle != null)
        {
            m_ToggleCallback(m_Toggle.value, m_IntParam, m_StringParam);
        }
    }

    void OnClick()
    {
        if (m_ImageButtonCallback != null && m_Script != null && m_ImageButton != null && m_ImageButton.isEnabled)
        {
            m_ImageButtonCallback(m_Param);
        }
    }
}
