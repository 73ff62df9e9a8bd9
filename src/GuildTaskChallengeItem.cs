/*
 * Shows a guild challenge task's remaining attempts and a countdown to its end time that refreshes
 * every frame.
 */
using UnityEngine;
using BrariVex;

public class GuildTaskChallengeItem : MonoBehaviour 
{
	public UIToggle mToggle;
	public UILabel mTimeLeft;
	public UILabel mChallengeCountLeft;
	
	long mEndTime;
	
	public void SetParam (Guild.Task task) 
	{
		// The end time is in milliseconds; Update divides it by 1000 to compare it with the
		// current time in seconds.
		mEndTime = task.mEndTime;
		GameData gameData = GameApp.GetInstance().GetGameData();
		// Shows attempts left over the total allowed, which is the task's max plus any bought.
		// With 2 left, a max of 3 and 1 bought, it reads "2/4".
		mChallengeCountLeft.text = gameData.GetGuildChallengeCount(task.mTargetId).ToString() + "/" + (task.mMyMaxChallengeCount + gameData.GetGuildChallengeBoughtCount(task.mTargetId)).ToString();
	}
	
	void Update () 
	{
		if(mEndTime / 1000 > Utils.getNowDateSeconds())
		{
			mTimeLeft.text = Utils.TimeToStr_D_HM( mEndTime / 1000 - Utils.getNowDateSeconds());	
		}
		else
		{
			mTimeLeft.text = "00:00";						
		}
	}
}
