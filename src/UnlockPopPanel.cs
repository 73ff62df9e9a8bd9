/*
 * Unlock confirmation popup. SetUnlockData opens the panel, fills the title and description, shows
 * either a crystal price or a gold price, and makes escape click the No button. Callers attach the
 * Yes and No handlers with RegisterEvent and clear them with UnRegisterEvent.
 */
using UnityEngine;

public class UnlockPopPanel : CommonModule_PopPanel_New
{
	public UILabel				m_descText;
	public UILabel				m_titleText;
	public UISprite				m_goldImage;
	public UISprite				m_crystalImage;
	public UILabel				m_price;
	public UIImageButton		m_buttonYes;
	public UIImageButton		m_buttonNo;

	public void SetUnlockData( string title, string desc, int goldCount, int crystalCount )
	{
		this.Open();
		CommonModule_TUIMisc.SetLabel(m_titleText, title);
		CommonModule_TUIMisc.SetLabel(m_descText, desc);
		
		// All three price widgets are turned on first, so each branch below only hides what it
		// does not need.
		m_goldImage.gameObject.SetActive( true );
		m_crystalImage.gameObject.SetActive( true );
		m_price.gameObject.SetActive( true );
		// Crystal wins when both counts are positive: gold 100 and crystal 5 shows the crystal
		// icon and "X 5". If neither count is above zero, the whole price row is hidden.
		if ( crystalCount > 0 ){
			m_goldImage.gameObject.SetActive( false );
			m_price.text = "X " + crystalCount;
		}else if ( goldCount > 0 ){
			m_crystalImage.gameObject.SetActive( false );
			m_price.text = "X " + goldCount;
		}else{
			m_goldImage.gameObject.SetActive( false );
			m_crystalImage.gameObject.SetActive( false );
			m_price.gameObject.SetActive( false );
		}
		
		HandleEscapeScript.Push( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_buttonNo.gameObject ) );
	}
	
	public void RegisterEvent( UIEventListener.VoidDelegate yesEvt, UIEventListener.VoidDelegate noEvt )
	{
		UIEventListener.Get( m_buttonYes.gameObject ).onClick = yesEvt;
		UIEventListener.Get( m_buttonNo.gameObject ).onClick = noEvt;
	}
	
	public void UnRegisterEvent()
	{
		UIEventListener.Get( m_buttonYes.gameObject ).onClick = null;
		UIEventListener.Get( m_buttonNo.gameObject ).onClick = null;
	}

}
