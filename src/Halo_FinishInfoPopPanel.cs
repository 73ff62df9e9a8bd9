/*
 * Shows end-of-match results: SetFinishInfoData opens the panel, picks the score bar sprite by
 * team, fills the slider, the total gold and four avatar rows, then starts the GoldAnimation
 * coroutine. Each frame the coroutine drains the shown total toward 0 and raises each avatar's
 * shown gold toward its stored target, writing both through SetAvatarGold. StopGoldAnimation cuts
 * this short by setting the shared m_isFinish flag and jumping the labels to their final values.
 * IsFinish lets callers poll whether the animation is over.
 */
using UnityEngine;
using System.Collections;

public class Halo_FinishInfoPopPanel : CommonModule_PopPanel
{
	/// <summary>
	/// Size of the counter array: slot 0 is the total, slots 1 to 4 are the four avatars.
	/// </summary>
	const int GOLDCOUNT = 5;
	/// <summary>
	/// Per-frame step for the avatar counters. The total falls by a fixed 20 instead.
	/// </summary>
	const int GOLDINTERVAL = 5;
	
	public TUISlider m_scoreSlider;
	public TUILabel m_totalGoldText;
	
	public TUILabel m_nameText1;
	public TUILabel m_nameText2;
	public TUILabel m_nameText3;
	public TUILabel m_nameText4;
	
	public TUILabel m_descText1;
	public TUILabel m_descText2;
	public TUILabel m_descText3;
	public TUILabel m_descText4;
	
	public TUILabel m_goldText1;
	public TUILabel m_goldText2;
	public TUILabel m_goldText3;
	public TUILabel m_goldText4;
	
	public TUIMeshSprite m_scoreImage;
	public TUIMeshSprite m_iconImage1;
	public TUIMeshSprite m_iconImage2;
	public TUIMeshSprite m_iconImage3;
	public TUIMeshSprite m_iconImage4;
	
	public TUIButtonClick m_clickButton;
	
	/// <summary>
	/// Set once the animation ends on its own or is cut short; SetFinishInfoData clears it before
	/// starting a new animation.
	/// </summary>
	bool m_isFinish;
	
	/// <summary>
	/// Targets copied from the data so the coroutine and SetAvatarGold(true) can read them after
	/// SetFinishInfoData returns.
	/// </summary>
	int m_totalCount;
	int m_goldCount1;
	int m_goldCount2;
	int m_goldCount3;
	int m_goldCount4;
	
	public bool IsFinish
	{
		get{return m_isFinish;}
	}
	
	//=====================================================
	// 覆盖函数
	//=====================================================
	void Awake()
	{
	}
	
	void Update()
	{}
	
	public void SetFinishInfoData(Hola_UIDataCenter.FinishInformation data)
	{
		Open();
		
		// Only blue and red choose a sprite. Any other team keeps whatever sprite was set before.
		if(data.teamType == Hola_UIDataCenter.TeamType.TEAM_BLUETYPE)
		{
			CommonModule_TUIMisc.SetImage(m_scoreImage, "DUTIAO");
		}
		else if(data.teamType == Hola_UIDataCenter.TeamType.TEAM_REDTYPE)
		{
			CommonModule_TUIMisc.SetImage(m_scoreImage, "DUTIAO-H");
		}
		
		m_scoreSlider.sliderValue = data.scorePercent;
		
		CommonModule_TUIMisc.SetLabel(m_totalGoldText, "X "+data.totalGoldCount);
		
		CommonModule_TUIMisc.SetImage(m_iconImage1, data.avatarInfo1.iconName);
		CommonModule_TUIMisc.SetLabel(m_nameText1, data.avatarInfo1.realName);
		CommonModule_TUIMisc.SetLabel(m_descText1, data.avatarInfo1.descriptionText);
		
		CommonModule_TUIMisc.SetImage(m_iconImage2, data.avatarInfo2.iconName);
		CommonModule_TUIMisc.SetLabel(m_nameText2, data.avatarInfo2.realName);
		CommonModule_TUIMisc.SetLabel(m_descText2, data.avatarInfo2.descriptionText);
		
		CommonModule_TUIMisc.SetImage(m_iconImage3, data.avatarInfo3.iconName);
		CommonModule_TUIMisc.SetLabel(m_nameText3, data.avatarInfo3.realName);
		CommonModule_TUIMisc.SetLabel(m_descText3, data.avatarInfo3.descriptionText);
		
		CommonModule_TUIMisc.SetImage(m_iconImage4, data.avatarInfo4.iconName);
		CommonModule_TUIMisc.SetLabel(m_nameText4, data.avatarInfo4.realName);
		CommonModule_TUIMisc.SetLabel(m_descText4, data.avatarInfo4.descriptionText);
		
		m_totalCount = data.totalGoldCount;
		m_goldCount1 = data.avatarInfo1.goldCount;
		m_goldCount2 = data.avatarInfo2.goldCount;
		m_goldCount3 = data.avatarInfo3.goldCount;
		m_goldCount4 = data.avatarInfo4.goldCount;
		
		// Cleared before starting, otherwise a flag left true by an earlier run would make the new
		// coroutine exit on its first check.
		m_isFinish = false;
		StartCoroutine(GoldAnimation());
	}
	
	/// <summary>
	/// With isFinish true the other arguments are ignored, and the final state is shown: total "X
	/// 0" and each avatar its stored target. With false the given values are written as they are.
	/// </summary>
	public void SetAvatarGold(bool isFinish, int totalGold=0, int gold1=0, int gold2=0, int gold3=0, int gold4=0)
	{
		if(isFinish)
		{
			CommonModule_TUIMisc.SetLabel(m_totalGoldText, "X 0");
			
			CommonModule_TUIMisc.SetLabel(m_goldText1, "X "+m_goldCount1);
			CommonModule_TUIMisc.SetLabel(m_goldText2, "X "+m_goldCount2);
			CommonModule_TUIMisc.SetLabel(m_goldText3, "X "+m_goldCount3);
			CommonModule_TUIMisc.SetLabel(m_goldText4, "X "+m_goldCount4);
		}
		else
		{
			CommonModule_TUIMisc.SetLabel(m_totalGoldText, "X "+totalGold);
			
			CommonModule_TUIMisc.SetLabel(m_goldText1, "X "+gold1);
			CommonModule_TUIMisc.SetLabel(m_goldText2, "X "+gold2);
			CommonModule_TUIMisc.SetLabel(m_goldText3, "X "+gold3);
			CommonModule_TUIMisc.SetLabel(m_goldText4, "X "+gold4);
		}
	}
	
	/// <summary>
	/// The coroutine sees the flag at its next loop check and exits. The labels are set to final
	/// values here at once.
	/// </summary>
	public void StopGoldAnimation()
	{
		m_isFinish = true;
		SetAvatarGold(true);
	}
	
	IEnumerator GoldAnimation()
	{
		// A new int array, so the avatar slots start at 0 and count up from there.
		int[] tempCount = new int[GOLDCOUNT];
		tempCount[0] = m_totalCount;
		for(;;)
		{
			if(m_isFinish)
			{
				break;
			}
			
			for(int i=0; i<GOLDCOUNT; i++)
			{
				if(i==0)
				{
					// Example: a total of 50 shows 30, then 10, then 0 (clamped from -10) over
					// three frames.
					tempCount[i] -= 20;
				}
				else
				{
					// Example: a target of 12 shows 5, then 10, then 12 after the clamp below.
					tempCount[i] += GOLDINTERVAL;
				}
			}
			
			if(tempCount[0]<=0)
			{
				tempCount[0] = 0;
			}
			if(tempCount[1]>=m_goldCount1)
			{
				tempCount[1] = m_goldCount1;
			}
			if(tempCount[2]>=m_goldCount2)
			{
				tempCount[2] = m_goldCount2;
			}
			if(tempCount[3]>=m_goldCount3)
			{
				tempCount[3] = m_goldCount3;
			}
			if(tempCount[4]>=m_goldCount4)
			{
				tempCount[4] = m_goldCount4;
			}
			
			SetAvatarGold(false, tempCount[0], tempCount[1], tempCount[2], tempCount[3], tempCount[4]);
			
			// Every slot is clamped onto its end value, so this is always reached. The frame count
			// is about the larger of total/20 and the biggest avatar target/5.
			if(tempCount[0]==0 && 
				tempCount[1]==m_goldCount1 && tempCount[2]==m_goldCount2 &&
				tempCount[3]==m_goldCount3 && tempCount[4]==m_goldCount4)
			{
				break;
			}
			
			// Waits one frame, so the counters advance one step per frame.
			yield return 0;
		}
		// Reached after either exit, so IsFinish becomes true whether the animation ran out or was
		// stopped.
		m_isFinish = true;
	}
}
