/*
 * Tip popup with a description, Yes and No or OK buttons, and a row of sprite slots. Open chooses
 * the button set and pushes an escape handler: it clicks OK in OK mode and No otherwise.
 * SetTextures fills the slots in order.
 */
using UnityEngine;

public class CommonPopPanelTip : CommonModule_PopPanel_New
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
			HandleEscapeScript.Push( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_okButton.gameObject ) );
		}else{
			this.ShowOkbutton( false );
			this.ShowYesButton( true );
			this.ShowNoButton( true );
			HandleEscapeScript.Push( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_noButton.gameObject ) );
		}
	}
	
	public void ShowYesButton( bool show )
	{
		if ( m_yesButton != null ){
			m_yesButton.gameObject.SetActive( show );
		}
	}
	
	public void ShowNoButton( bool show )
	{
		if ( m_noButton != null ){
			m_noButton.gameObject.SetActive( show );
		}
	}
	
	public void ShowOkbutton( bool show )
	{
		if ( m_okButton != null ){
			m_okButton.gameObject.SetActive( show );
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
		// The loop walks the slot array, so textureNames needs at least m_textures.Length entries.
		// A null or empty name hides its slot instead of clearing the sprite.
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
