/*
 * Confirmation popup that shows either Yes and No buttons or a single OK button. The caller sets
 * the title and description, assigns click handlers with RegisterEvent, then calls Open to choose
 * which buttons appear. Open also pushes an escape handler keyed by this panel's hash code, so
 * pressing escape acts like the dismissing button. UnRegisterEvent clears the handlers on all
 * three buttons.
 */
using UnityEngine;

public class CommonPopPanel : CommonModule_PopPanel_New
{
	public UILabel				m_descText;
	public UILabel				m_titleText;
	public UIImageButton		m_yesButton;
	public UIImageButton		m_noButton;
	public UIImageButton		m_okButton;
	
	public void RegisterEvent( UIEventListener.VoidDelegate yesEvt, UIEventListener.VoidDelegate noEvt )
	{
		// Assigning onClick replaces any delegate set earlier on these buttons rather than adding
		// to it.
		UIEventListener.Get( m_yesButton.gameObject ).onClick = yesEvt;
		UIEventListener.Get( m_noButton.gameObject ).onClick = noEvt;
	}

	public void RegisterEvent( UIEventListener.VoidDelegate okEvt )
	{
		UIEventListener.Get( m_okButton.gameObject ).onClick = okEvt;
	}
	
	public void UnRegisterEvent()
	{
		UIEventListener.Get( m_okButton.gameObject ).onClick = null;
		UIEventListener.Get( m_noButton.gameObject ).onClick = null;
		UIEventListener.Get( m_yesButton.gameObject ).onClick = null;
	}
	
	public void Open( bool isShowOKButton = false )
	{
		base.Open();
		
		if ( isShowOKButton ){
			this.ShowYesButton( false );
			this.ShowNoButton( false );
			this.ShowOkbutton( true );
			// In OK mode, escape sends a Close message to the OK button's object; the message is
			// ignored if nothing there receives it.
			HandleEscapeScript.Push( EventClosureFactory.CreateSendMessageEventHashCode( this.GetHashCode(), m_okButton.gameObject, "Close", SendMessageOptions.DontRequireReceiver, null ) );
		}else{
			this.ShowOkbutton( false );
			this.ShowYesButton( true );
			this.ShowNoButton( true );
			// In yes/no mode, escape acts as a click on No.
			HandleEscapeScript.Push( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_noButton.gameObject ) );
		}
	}
	
	public void ShowYesButton( bool show )
	{
		// A missing button is skipped, so a layout without one of them still opens.
		if ( m_yesButton != null ){
			CommonModule_TUIMisc.ShowGameObjectRecursively( m_yesButton.gameObject, show );
		}
	}
	
	public void ShowNoButton( bool show )
	{
		if ( m_noButton != null ){
			CommonModule_TUIMisc.ShowGameObjectRecursively( m_noButton.gameObject, show );
		}
	}
	
	public void ShowOkbutton( bool show )
	{
		if ( m_okButton != null ){
			CommonModule_TUIMisc.ShowGameObjectRecursively( m_okButton.gameObject, show );
		}
	}
	
	public void SetDescription( string text )
	{
		if ( m_descText != null ){
			CommonModule_TUIMisc.SetLabel( m_descText, text );
		}
	}

	public void SetTitle( string text )
	{
		if ( m_titleText != null ) {
			CommonModule_TUIMisc.SetLabel( m_titleText, text );
		}
	}
}
