/*
 * A guild row in the challenge search list that shows the guild's stats and hands its uuid to a
 * callback when its create button is pressed.
 */
using UnityEngine;

public class GuildSearchChallengeItem : MonoBehaviour 
{
	public delegate void CreateChallengeCallback(string guildUUID);
	CreateChallengeCallback mCallback = null;

	public GuildIconPreview mIconPreview;
	public UILabel mLevel;
	public UILabel mName;
	public UILabel mCount;
	public UILabel mPoints;
	public UILabel mObsidianBonus;
	
	public UIImageButton mCreateButton;
	
	public string mGuildUUID = string.Empty;
	
	/// <summary>
	/// The callback and uuid are stored together, so the button reports the guild this row was last
	/// set to. Points show as "+25" and the bonus as "+ 10", with a space.
	/// </summary>
	public void SetParam(CreateChallengeCallback callback, string guildUUID, string name, int level, int curCount, int maxCount, int points, int obsidianBonus, int guildIconIndex, int guildIconColorIndex, int guildIconBgIndex, int guildIconBgColorIndex)
	{ 
		mCallback = callback;
		mIconPreview.SetParam(guildIconIndex, guildIconColorIndex, guildIconBgIndex, guildIconBgColorIndex);
		mGuildUUID = guildUUID;
		mName.text = name;			
		mLevel.text = "LV." + level;
		mCount.text = curCount + "/" + maxCount;
		mPoints.text = "+" + points.ToString();
		mObsidianBonus.text = "+ " + obsidianBonus.ToString();
	}
	
	public void OnClickCreateChallengeButton()
	{
		if(mCallback != null)
		{
			mCallback(mGuildUUID);
		}
	}
}
