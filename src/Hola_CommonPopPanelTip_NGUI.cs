/*
 * NGUI tip popup with OK or Yes and No buttons, a description and sprite slots. Unlike the other
 * tip panels, this Open pushes no escape handler of its own.
 */
using UnityEngine;

public class Hola_CommonPopPanelTip_NGUI : CommonModule_PopPanel_New
{
	public UILabel				m_descText;
	public UIImageButton		m_yesButton;
	public UIImageButton		m_noButton;
	public UIImageButton		m_okButton;
	public UISprite[]			m_textures;
	
	public void Open( bool isShowOKButton = false )
	{
		base.Open();
		
		if ( isShowOKButton ){
			this.ShowYesButton( false );
			this.ShowNoButton( false );
			this.ShowOkbutton( true );
		}else{
			this.ShowOkbutton( false );
			this.ShowYesButton( true );
			this.ShowNoButton( true );
		}
	}
	
	public void ShowYesButton( bool show )
	{
		if ( m_yesButton != null ){
			m_yesButton.gameObject.SetActive( show );
			// Showing a button also re-enables it. Hiding only deactivates the object and leaves
			// isEnabled as it was.
			if ( show == true )
				m_yesButton.isEnabled= show;
		}
	}
	
	public void ShowNoButton( bool show )
	{
		if ( m_noButton != null ){
			m_noButton.gameObject.SetActive( show );
			if ( show == true )
				m_noButton.isEnabled = show;
		}
	}
	
	public void ShowOkbutton( bool show )
	{
		if ( m_okButton != null ){
			m_okButton.gameObject.SetActive( show );
			if ( show == true )
				m_okButton.isEnabled = show;
		}
	}
	
	public void SetDescription( string text )
	{
		if ( m_descText != null ){
			m_descText.text = text;
		}
	}	
	
	public void SetTextures( string[] textureNames )
	{
		// Each slot reads the name at its own index, so textureNames needs at least
		// m_textures.Length entries. A null or empty name hides the slot.
		for( int i = 0 ; i < m_textures.Length ; i++ ){
			if ( string.IsNullOrEmpty(textureNames[i]) ){
				m_textures[i].gameObject.SetActive( false );
			}else{
				m_textures[i].gameObject.SetActive( true );
				m_textures[i].spriteName = textureNames[i];
			}
		}
	}
}
