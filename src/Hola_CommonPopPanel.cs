/*
 * Builds a yes/no or single-OK dialog on top of CommonModule_PopPanel. Open picks which buttons to
 * hide and registers the escape target. The Show helpers toggle a button's whole object tree, and
 * the setters fill the title and text labels.
 */
using UnityEngine;

public class Hola_CommonPopPanel : CommonModule_PopPanel {
	
	public TUILabel m_descText;
	public TUILabel m_titleText;

	//yes or no button
	public TUIButtonClick m_yesButton;
	public TUIButtonClick m_noButton;
	public TUIButtonClick m_okButton;

	public void Open(bool isShowOKButton = false)
	{
		base.Open();
        if (isShowOKButton)
        {
            // OK mode hides yes and no and hands HandleEscapeScript a closure built from this
            // panel's hash code and the OK button; the other mode hides OK and does the same with
            // the no button. Open only hides, so a button hidden by an earlier Open stays hidden
            // until its Show method is called with true.
            ShowYesButton(false);
            ShowNoButton(false);
            HandleEscapeScript.Push(EventClosureFactory.CreateTUIButtonCllickEventHashCode(this.GetHashCode(), m_okButton));
        }
        else
        {
            ShowOkbutton(false);
            HandleEscapeScript.Push(EventClosureFactory.CreateTUIButtonCllickEventHashCode(this.GetHashCode(), m_noButton));
        }
	}

    /// <summary>
    /// 显示按钮
    /// </summary>
    public void ShowYesButton(bool show)
    {
        if (m_yesButton != null)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_yesButton.gameObject, show);
            // Show() runs only after the tree is active again; hiding just deactivates it.
            if (show)
            {
                m_yesButton.Show();
            }
        }
    }

    public void ShowNoButton(bool show)
    {
        if (m_noButton != null)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_noButton.gameObject, show);
            if (show)
            {
                m_noButton.Show();
            }
        }
    }

    public void ShowOkbutton(bool show)
    {
        if (m_okButton != null)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_okButton.gameObject, show);
            if (show)
            {
                m_okButton.Show();
            }
        }
    }

	public void SetDescription(string text)
	{
		if(m_descText != null)
			CommonModule_TUIMisc.SetLabel(m_descText, text);
	}
	
	public void SetTitle(string text)
	{
		if(m_titleText != null)
			CommonModule_TUIMisc.SetLabel(m_titleText, text);
	}
}
