/*
 * Weapon upgrade popup that starts closed. SetUpdateData opens and centres it, fills the title,
 * description and up to five property lines, and sets the icon and its background with a shared
 * colour and an offset. It then lights one star per level. RegisterEvent wires OK and cancel and
 * pushes an escape handler that clicks cancel; UnRegisterEvent clears both and removes that
 * handler, so calls to the two should be paired.
 */
using UnityEngine;

public class UpgradePopPanel : CommonModule_PopPanel
{
	public UILabel				m_descText;
	public UILabel				m_titleText;
	public UILabel				m_propertiesText;
	public UISprite			m_iconImage;
	public UISprite			m_iconBgImage;
	public UISprite[]			m_starImage;
	public UIImageButton 		m_okButton;
	public UIImageButton 		m_cancelButton;
	
	void Awake()
	{
		// Closing in Awake keeps the panel hidden until ShowUp or SetUpdateData opens it.
		this.Close();
	}
	
	public void RegisterEvent( UIEventListener.VoidDelegate yesEvt, UIEventListener.VoidDelegate noEvt )
	{
		UIEventListener.Get( m_okButton.gameObject ).onClick =yesEvt;
		UIEventListener.Get( m_cancelButton.gameObject ).onClick =noEvt;

		HandleEscapeScript.Push( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_cancelButton.gameObject ) );
	}
	
	public void UnRegisterEvent()
	{
		UIEventListener.Get( m_okButton.gameObject ).onClick = null;
		UIEventListener.Get( m_cancelButton.gameObject ).onClick = null;
		
		// Removal builds the entry from the same hash code and cancel button that RegisterEvent
		// used when it pushed.
		HandleEscapeScript.Remove( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_cancelButton.gameObject ) );
	}

	public void ShowUp()
	{
		this.Open();
		// Centres the panel on its parent by setting x and y to 0 while keeping its z depth.
		this.transform.localPosition = new Vector3( 0.0f, 0.0f, this.transform.localPosition.z );
	}
	
	public void SetUpdateData( Hola_UIDataCenter.WeaponUpdate update )
	{
		this.Open();
		this.transform.localPosition = new Vector3( 0.0f, 0.0f, this.transform.localPosition.z );
		
		CommonModule_TUIMisc.SetLabel( m_descText, update.description );
		CommonModule_TUIMisc.SetLabel( m_titleText, update.title );
		
		// Each non-empty value becomes its own line. With value1 "A", value2 empty and value3 "B",
		// the label reads "A\nB\n".
		var text = string.Empty;
		if ( update.value1 != string.Empty )
			text += update.value1 + "\n";
		if ( update.value2 != string.Empty )
			text += update.value2 + "\n";
		if ( update.value3 != string.Empty )
			text += update.value3 + "\n";
		if ( update.value4 != string.Empty )
			text += update.value4 + "\n";
		if ( update.value5 != string.Empty )
			text += update.value5 + "\n";
		
		CommonModule_TUIMisc.SetLabel( m_propertiesText, text );
		CommonModule_TUIMisc.SetImage( m_iconImage, update.icon );
		CommonModule_TUIMisc.SetImage( m_iconBgImage, update.iconBg );
		CommonModule_TUIMisc.SetImageColor( m_iconImage, update.iconAndBgColor );
		CommonModule_TUIMisc.SetImageColor( m_iconBgImage, update.iconAndBgColor );
		
		if ( m_iconBgImage != null )
			m_iconBgImage.transform.localPosition = new Vector3( update.iconBgOffset.x, update.iconBgOffset.y, m_iconBgImage.transform.localPosition.z );
			
		// All stars are hidden first, then stars 0 to level-1 are shown; for example, level 3
		// lights the first three.
		for( int i = 0 ; i < m_starImage.Length ; i++ ){
			if ( m_starImage[i] != null )
				CommonModule_TUIMisc.ShowGameObjectRecursively( m_starImage[i].gameObject, false );
		}
		
		for ( int i = 1 ; i <= update.level ; i++ ){
			if ( m_starImage[i - 1] != null )
				CommonModule_TUIMisc.ShowGameObjectRecursively( m_starImage[i - 1].gameObject, true );
		}
	}
}
