using UnityEngine;

/// <summary>
/// Shows one room entry in a list: three images, three labels and a button that stays disabled
/// until the entry has an icon.
/// </summary>
public class Hola_RoomDataUI : MonoBehaviour {

    public enum enTeamType{
        Blue	= 0,
        Red		= 1,
    }

    public TUIButtonClick m_itemButton;
    public TUILabel m_nameText;
    public TUILabel m_descText;
    public TUILabel m_waitText;
    public TUIMeshSprite m_iconImage;
    public TUIMeshSprite m_bgImage;

    public TUIMeshSprite m_countryImage;

    private void Awake()
    {
        // Keeps the button unclickable from the start, before any room data has been assigned.
        m_itemButton.Disable(true);
    }

    void Start ()
    {
    }
	
    void Update () 
    {
    }

    public void SetRoomData(string icon, string name, string desc, string bg,string wait, string country = "")
    {
        CommonModule_TUIMisc.SetImage(m_bgImage, bg);
        CommonModule_TUIMisc.SetImage(m_iconImage, icon);
        CommonModule_TUIMisc.SetImage(m_countryImage, country);
        CommonModule_TUIMisc.SetLabel(m_nameText, name);
        CommonModule_TUIMisc.SetLabel(m_descText, desc);
        CommonModule_TUIMisc.SetLabel(m_waitText,wait);

        // Only the icon decides whether the button works; a room with a name or description but no
        // icon stays disabled.
        if (string.IsNullOrEmpty(icon)) {
            m_itemButton.Disable(true);
        }else{
            m_itemButton.Disable(false);
        }
    }
}
