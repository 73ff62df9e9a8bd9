/*
 * A guild member row that stores the member's device id and shows rank number, name, avatar,
 * country, role text and score.
 */
using UnityEngine;
using BrariVex;

public class GuildMemberItem : ListItem_ButtonAndToggle 
{
	public UISprite mAvatarIcon;
	public UISprite mCountryIcon;
	public UILabel mNumber;
	public UILabel mName;
	public UILabel mMemberType;
	public UILabel mScore;
	
	/// <summary>
	/// Kept on the row so whoever handles a selection can tell which member it belongs to.
	/// </summary>
	public string mDeviceID = string.Empty;
	
	public void SetParam(string deviceId, string name, int number, Guild.enMemberType memberType, string avatarIcon, string countryIcon, int currentScore)
	{
		mDeviceID = deviceId;
				
		mNumber.text = number.ToString() + ".";
		mName.text = name;
		mAvatarIcon.spriteName = avatarIcon;
		// A member with no country set shows the "global" sprite instead of an empty one.
		if(string.IsNullOrEmpty(countryIcon))		
			countryIcon = "global";
		mCountryIcon.spriteName = countryIcon;
		
		
		string strMemberType = Guild.GetMemberTypeString(memberType);		
		mMemberType.text = strMemberType;
		mScore.text = currentScore.ToString();
	}
}
