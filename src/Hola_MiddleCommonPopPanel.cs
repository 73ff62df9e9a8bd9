/*
 * A pop-up with title and description labels and yes, no and OK buttons, opened either in OK-only
 * mode or in yes/no mode.
 */
using UnityEngine;

public class Hola_MiddleCommonPopPanel : CommonModule_PopPanel
{
	public TUILabel m_descText;
	public TUILabel m_titleText;
	public TUIButtonClick m_yesButton;
	public TUIButtonClick m_noButton;
    public TUIButtonClick m_okButton;
	
	void Awake()
	{
	}

	void Update()
	{
	}

    /// <summary>
    /// With true, yes and no are hidden and the OK button is registered with HandleEscapeScript.
    /// Otherwise only OK is hidden and the no button is registered, while yes and no keep whatever
    /// visibility they already had.
    /// </summary>
    public void Open(bool isShowOKButton = false)
	{
		base.Open();
        if (isShowOKButton)
        {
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
	/// Showing also calls Show on the button after enabling its objects; hiding only disables them.
	/// </summary>
	public void ShowYesButton(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_yesButton.gameObject,show);
		if(show)
		{
			m_yesButton.Show();
		}
	}
	
	public void ShowNoButton(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_noButton.gameObject,show);
		if(show)
		{
			m_noButton.Show();
		}
	}

    public void ShowOkbutton(bool show)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_okButton.gameObject, show);
        if (show)
        {
            m_okButton.Show();
        }
    }
	
	public void SetDescription(string text)
	{
		CommonModule_TUIMisc.SetLabel(m_descText,text);
	}
	
	public void SetTitle(string text)
	{
		CommonModule_TUIMisc.SetLabel(m_titleText,text);
	}
}
