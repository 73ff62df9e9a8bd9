/*
 * A guild row in the search results, showing icon, name, level such as "LV.3", join type and a
 * member count such as "12/30".
 */
using UnityEngine;
using BrariVex;

public class GuildSearchItem : ListItem_ButtonAndToggle 
{
	public GuildIconPreview mIconPreview;
	public UILabel mName;
	public UILabel mLevel;
	public UILabel mJoinTypeDesc;
	public UILabel mCount;
	
	public void SetParam(string name, int level, Guild.enGuildOpenType openType, int guildIconIndex, int guildIconColorIndex, int guildIconBgIndex, int guildIconBgColorIndex, int currentCount, int maxCount)
	{ 
		mIconPreview.SetParam(guildIconIndex, guildIconColorIndex, guildIconBgIndex, guildIconBgColorIndex);		
		mName.text = name;
		mLevel.text = "LV." + level.ToString();
		mJoinTypeDesc.text = Guild.GetOpenTypeShortString(openType);
		mCount.text = currentCount.ToString() + "/" + maxCount.ToString();
	}	
}
