/*
 * Fills the guild detail header from values that GuildInfoPanel has already looked up, covering
 * icon layers, colours, name, level, join type, member count, commander and description.
 */
using UnityEngine;
using static BrariVex.Avatar;
using static BrariVex.DataConfig;
using BrariVex;

public class GuildInfoUI : MonoBehaviour 
{
	public UIButton mBtnGuildInfoClose = null;
	public UIImageButton mBtnGuildInfoJoin = null;
	public UISprite mGuildIcon;	
	public UISprite mGuildIconBg;
	public UISprite mGuildIconSolidBg;
	public UILabel mName;
	public UILabel mLevel;
	public UILabel mJoinTypeDesc;
	public UILabel mCount;
	public UILabel mCommander;		
	public UILabel mDesc;
	
	public void SetParam(bool bShowJoinBtn, string guild_name, int level, Guild.enGuildOpenType openType, string guildIcon, Color guildIconColor, string guildIconBg, Color guildIconBgColor, string guildIconSolidbg, int currentCount, int maxCount, string masterName, string desc)
	{
		mBtnGuildInfoJoin.gameObject.SetActive(bShowJoinBtn);
		mGuildIcon.spriteName = guildIcon;
		mGuildIcon.color = guildIconColor;
		mGuildIconBg.spriteName = guildIconBg;
		mGuildIconBg.color = guildIconBgColor;
		mGuildIconSolidBg.spriteName = guildIconSolidbg;
		
		mName.text = guild_name;
		mLevel.text = "LV" + level.ToString();
		mCommander.text = masterName;  
		// Turns each literal backslash-n sequence in the stored description into a real line break
		// for the label.
		mDesc.text = desc.Replace("\\n", '\n'.ToString());
		mJoinTypeDesc.text = Guild.GetOpenTypeShortString(openType);
		
		mCount.text = currentCount + "/" + maxCount.ToString() + "]";
	}
}
