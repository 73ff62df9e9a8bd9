/*
 * Drives one player slot in a room list, showing it as a team-colored waiting slot, a neutral
 * empty slot, or a filled player entry with icon, country sprite, name and description. Awake
 * builds the per-team color set and hides the button, so the setters rely on it having run first.
 * Each setter writes the same sprites and labels, so calling any setter fully replaces the look
 * left by the previous one. Team and whether the entry is the local player together choose
 * background sprite and text colors.
 */
using UnityEngine;
using BrariVex;

public class RoomPlayerDataItem : MonoBehaviour {

	/// <summary>
	/// Background sprite names: the 01 variants appear only for the local player, the 02 variants
	/// for other players and for waiting slots.
	/// </summary>
	private const string BlueTeam_Bg01 = "L1";
	private const string BlueTeam_Bg02 = "L2";
	private const string RedTeam_Bg01 = "H1";
	private const string RedTeam_Bg02 = "H2";

	#region Color

	/// <summary>
	/// Assigned in Awake rather than declared const, because Color values cannot be compile-time
	/// constants.
	/// </summary>
	private Color BlueTeam_SelfNameColor;
	private Color BlueTeam_OtherNameColor;
	private Color BlueTeam_SelfDescColor;
	private Color BlueTeam_OtherDescColor;
	private Color BlueTeam_WaitTextColor;

	private Color RedTeam_SelfNameColor;
	private Color RedTeam_OtherNameColor;
	private Color RedTeam_SelfDescColor;
	private Color RedTeam_OtherDescColor;
	private Color RedTeam_WaitTextColor;

	#endregion

	public UIButton m_itemButton;
	public UILabel m_nameText;
	public UILabel m_descText;
	public UILabel m_waitText;
	public UISprite m_iconImage;
	public UISprite m_bgImage;
	public UISprite m_countryImage;
	
	private void Awake()
	{
		// Color
		this.BlueTeam_SelfNameColor		= new Color(101f/255f, 174f/255f, 253f/255f);
		this.BlueTeam_OtherNameColor	= new Color(43f/255f, 74f/255f, 84f/255f);
		this.BlueTeam_SelfDescColor		= new Color(0f, 33f/255f, 48f/255f);
		this.BlueTeam_OtherDescColor	= new Color(43f/255f, 74f/255f, 84f/255f);
		this.BlueTeam_WaitTextColor		= new Color(0f, 33f/255f, 48f/255f);

		this.RedTeam_SelfNameColor		= new Color(191f/255f, 1f/255f, 1f/255f);
		this.RedTeam_OtherNameColor		= new Color(103f/255f, 3f/255f, 3f/255f);
		this.RedTeam_SelfDescColor		= new Color(51f/255f, 0f, 0f);
		this.RedTeam_OtherDescColor		= new Color(103f/255f, 3f/255f, 3f/255f);
		this.RedTeam_WaitTextColor		= new Color(103f/255f, 3f/255f, 3f/255f);

		// Init Button
		this.m_itemButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a slot held for a team with no player yet; any team value other than Blue falls to the
	/// red background and red wait color.
	/// </summary>
	public void SetWaiting(MiscData.enTeam team)
	{
		// E Background
		this.m_bgImage.gameObject.SetActive(true);
		this.m_bgImage.spriteName = (team == MiscData.enTeam.Blue ? BlueTeam_Bg02 : RedTeam_Bg02);

		// No Icon
		this.m_iconImage.gameObject.SetActive(false);

		// No Country
		this.m_countryImage.gameObject.SetActive(false);

		// No Text
		this.m_nameText.text = string.Empty;
		this.m_descText.text = string.Empty;

		// This is the only setter that writes the wait label; SetEmpty and SetPlayerItemData both
		// clear it.
		this.m_waitText.text	= "Waiting...";
		this.m_waitText.color	= (team == MiscData.enTeam.Blue ? this.BlueTeam_WaitTextColor : this.RedTeam_WaitTextColor);

		// No Button
		this.m_itemButton.gameObject.SetActive(false);
	}

	public void SetEmpty()
	{
		// Empty Bg
		this.m_bgImage.gameObject.SetActive(true);
		// Unlike the other two setters, this background does not depend on team.
		this.m_bgImage.spriteName = "huisekuang";

		// No Icon
		this.m_iconImage.gameObject.SetActive(false);

		// No Country
		this.m_countryImage.gameObject.SetActive(false);

		// No Text
		this.m_nameText.text = string.Empty;
		this.m_descText.text = string.Empty;
		this.m_waitText.text = string.Empty;

		this.m_itemButton.gameObject.SetActive(false);
	}

	public void SetPlayerItemData(MiscData.enTeam team, bool self, string icon, string name, string desc, string country = "")
	{

		// Icon
		this.m_iconImage.gameObject.SetActive(true);
		this.m_iconImage.spriteName = icon;
		
		// Country
		this.m_countryImage.gameObject.SetActive(true);
		this.m_countryImage.spriteName = country;

		// E BG
		this.m_bgImage.gameObject.SetActive(true);
		// Example: team Red with self false picks RedTeam_Bg02, the same background SetWaiting
		// shows for a Red slot.
		this.m_bgImage.spriteName =
			(team == MiscData.enTeam.Blue ?
			 (self ? BlueTeam_Bg01 : BlueTeam_Bg02) :
			 (self ? RedTeam_Bg01 : RedTeam_Bg02)
			 );

		// Name
		this.m_nameText.text = name;
		// Other-player name and description colors are equal within each team, so for non-local
		// entries both labels share one color.
		this.m_nameText.color =
			(team == MiscData.enTeam.Blue ?
			 (self ? BlueTeam_SelfNameColor : BlueTeam_OtherNameColor) :
			 (self ? RedTeam_SelfNameColor : RedTeam_OtherNameColor)
			 );

		// Desc
		this.m_descText.text = desc;
		this.m_descText.color =
			(team == MiscData.enTeam.Blue ?
			 (self ? BlueTeam_SelfDescColor : BlueTeam_OtherDescColor) :
			 (self ? RedTeam_SelfDescColor : RedTeam_OtherDescColor)
			 );

		// Wait
		this.m_waitText.text = string.Empty;

		// Button
		this.m_itemButton.gameObject.SetActive(!string.IsNullOrEmpty(icon.Trim()));
	}
}
