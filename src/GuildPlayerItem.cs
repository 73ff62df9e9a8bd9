/*
 * A read-only member row for the guild info panel, with number, name, avatar, country and role.
 * The score label is cleared.
 */
using UnityEngine;
using static BrariVex.Avatar;
using static BrariVex.DataConfig;
using BrariVex;

public class GuildPlayerItem : MonoBehaviour 
{
	public UISprite mAvatarIcon;
	public UISprite mCountryIcon;
	public UILabel mNumber;
	public UILabel mName;
	public UILabel mMemberType;
	public UILabel mScore;
	
	public void SetParam(string name, int number, Guild.enMemberType memberType, string avatarIcon, string countryIcon)
	{					
		mNumber.text = number.ToString() + ".";
		mName.text = name;
		mAvatarIcon.spriteName = avatarIcon;
		// No empty-country fallback here, unlike GuildMemberItem; the sprite name is used as
		// given.
		mCountryIcon.spriteName = countryIcon;

		string strMemberType = Guild.GetMemberTypeString(memberType);		
		mMemberType.text = strMemberType;
		mScore.text = string.Empty;
	}
}
