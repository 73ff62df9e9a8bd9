/*
 * Same tip popup built on TUI widgets. Open picks the OK button or the Yes and No buttons, and
 * pushes an escape handler that clicks OK or No. Showing a button activates its object and then
 * calls its Show. SetTextures assigns texture names to the mesh sprites in slot order.
 */
using UnityEngine;

public class Hola_CommonPopPanelTip : CommonModule_PopPanel_New
{
	public TUILabel				m_descText;
	public TUIButtonClick		m_yesButton;
	public TUIButtonClick		m_noButton;
	public TUIButtonClick		m_okButton;
	public TUIMeshSprite[]		m_textures;

	public void Open( bool isShowOKButton = false )
	{
		base.Open();
		
		if ( isShowOKButton ){
			this.ShowYesButton( false );
			this.ShowNoButton( false );
			this.ShowOkbutton( true );
			HandleEscapeScript.Push( EventClosureFactory.CreateTUIButtonCllickEventHashCode( this.GetHashCode(), m_okButton ) );
		}else{
			this.ShowOkbutton( false );
			this.ShowYesButton( true );
			this.ShowNoButton( true );
			HandleEscapeScript.Push( EventClosureFactory.CreateTUIButtonCllickEventHashCode( this.GetHashCode(), m_noButton ) );
		}
	}
	
	public void ShowYesButton( bool show )
	{
		if ( m_yesButton != null ){
			m_yesButton.gameObject.SetActive( show );
			// Show is called only when the button is being made visible; hiding just deactivates
			// it.
			if ( show == true )
				m_yesButton.Show();
		}
	}
	
	public void ShowNoButton( bool show )
	{
		if ( m_noButton != null ){
			m_noButton.gameObject.SetActive( show );
			if ( show == true )
				m_noButton.Show();
		}
	}
	
	public void ShowOkbutton( bool show )
	{
		if ( m_okButton != null ){
			m_okButton.gameObject.SetActive( show );
			if ( show == true )
				m_okButton.Show();
		}
	}
	
	public void SetDescription( string text )
	{
		if ( m_descText != null ){
			m_descText.Text = text;
		}
	}	
	
	public void SetTextures( string[] textureNames )
	{
		// textureNames must be at least as long as m_textures. A null or empty entry hides the
		// matching slot.
		for( int i = 0 ; i < m_textures.Length ; i++ ){
			if ( string.IsNullOrEmpty(textureNames[i]) ){
				m_textures[i].gameObject.SetActive( false );
			}else{
				m_textures[i].gameObject.SetActive( true );
				m_textures[i].texture = textureNames[i];
			}
		}
	}
}
