/*
 * Fills one row of the battle result list in a single SetEndData call. Labels and icon take the
 * given strings, and the BP sprite comes from the level for bp. The team, and whether the row is
 * the player's own, pick the background images, font and text colour.
 */
using UnityEngine;

public class Hola_EndDataUI : TUIControl {

	public TUIButtonClick m_itemButton;
	public TUILabel m_nameText;
	public TUILabel m_killText;
	public TUILabel m_expText;
	public TUILabel m_cashText;
	public TUILabel m_gloryText;
    public TUILabel deltaBp;
	public TUIMeshSprite m_iconImage;
	public TUIMeshSprite m_iconBGImage;
	public TUIMeshSprite m_bgImage;
	public TUIMeshSprite m_winImage;
    public TUIMeshSprite bp;


	void Awake () {
	}
	

	void Start () {
	
	}
	
	void Update () {
	}

	public void SetEndData(string icon,string name, string kill,string exp ,string cash,string glory, bool isSelf, bool isWin,Hola_UIDataCenter.TeamType teamType, TUIFont font,int bp ,int deltaBp)
    {
        CommonModule_TUIMisc.SetImage(m_iconImage, icon);
        CommonModule_TUIMisc.SetLabel(m_nameText, name);
        CommonModule_TUIMisc.SetLabel(m_killText, kill);
        CommonModule_TUIMisc.SetLabel(m_expText, exp );
        CommonModule_TUIMisc.SetLabel(m_cashText, cash );
        CommonModule_TUIMisc.SetLabel(m_gloryText , glory );
        // this.bp is the sprite and bp the parameter; in the same way, this.deltaBp is the label.
        this.bp.texture = BattlePoint.GetCurrentLevelByBP(bp).icon;
        // 5 shows "+5", -3 shows "-3", and 0 shows "0" with no sign.
        this.deltaBp.Text = (deltaBp > 0 ? ("+") : string.Empty)  + deltaBp;

        // Nothing here clears m_winImage when isWin is false.
        if (isWin)
        {
            CommonModule_TUIMisc.SetImage(m_winImage, "WIN");
        }
		
		// Own rows in either team get the highlight background, the given font and white text.
		// Other rows keep their m_bgImage and font and take the team colour: (162,0,6) for red or
		// (7,169,191) for blue on a 0..255 scale.
		Color color;
		if (teamType == global::Hola_UIDataCenter.TeamType.TEAM_REDTYPE)
		{
			if(isSelf){
				CommonModule_TUIMisc.SetImage(m_bgImage,"MINGZIFAGUANGLAN_Bluelight");
				CommonModule_TUIMisc.SetImage(m_iconBGImage,"HONG-LIANG");
				m_nameText.FontHD = font;
			    m_killText.FontHD = font;
			    m_expText.FontHD = font;
			    m_cashText.FontHD = font;
			    m_gloryText.FontHD = font;
                this.deltaBp.FontHD = font;
				
				color = new Color(1,1,1);
			}else{
				CommonModule_TUIMisc.SetImage(m_iconBGImage,"HONG");
				color = new Color(162f/255f ,0f/255f,6f/255f);
			}
		}
		else
		{
			if(isSelf){
				CommonModule_TUIMisc.SetImage(m_bgImage,"MINGZIFAGUANGLAN_Bluelight");
				CommonModule_TUIMisc.SetImage(m_iconBGImage,"LAN-LIANG");

				color = new Color(1,1,1);
				m_nameText.FontHD = font;
			    m_killText.FontHD = font;
			    m_expText.FontHD = font;
			    m_cashText.FontHD = font;
			    m_gloryText.FontHD = font;
                this.deltaBp.FontHD = font;
			}else{
				CommonModule_TUIMisc.SetImage(m_iconBGImage,"LAN");
				color = new Color(7f/255f ,169f/255f ,191f/255f);
			}
			
		}
		
		m_nameText.Color = color;
    	m_killText.Color = color;
    	m_expText.Color = color;
    	m_cashText.Color = color;
    	m_gloryText.Color = color;
        this.deltaBp.Color = color;
	}
	
	
}
