/*
 * Draws one stage reward slot of a daily task. SetParam picks the stage 1 or stage 2 fields from
 * the task's config and progress data. It then chooses an icon and count text by reward type, and
 * ends by showing a received mark, a claim button or a progress count. DailyTaskUI keeps two
 * instances, one per stage, and calls SetParam again after every selection or claim so the slot
 * matches current state. The claim button's click is hooked by DailyTaskUI, not here.
 */
using UnityEngine;
using BrariVex;
using static DailyTask;

public class DailyTaskRewardItem : MonoBehaviour {
	
	public UIImageButton m_Reward1GetBtn;
	public UISprite m_Reward1OKImage;
	public UISprite m_Reward1Image;
	public UILabel m_Reward1Text;
	public UILabel m_Reward1CountText;
	public UILabel m_Reward1ProgressText;
	
	// Use this for initialization
	void Start () {	
	}
	
	/// <summary>
	/// Fills one reward slot from the fields of the given stage (1 or 2).
	/// </summary>
	public void SetParam( Hola_UIDataCenter.DailyTaskData daily_task_data, int stage = 1 )
	{
		DailyTaskInfo info = daily_task_data.m_DailyTaskInfo;
		// Any stage value other than 2 reads the stage 1 fields, so the default call and any other
		// number behave alike.
		bool s2 = stage == 2;
		DailyTaskInfo.enStageRewardType reward_type = s2 ? info.m_Stage2RewardType : info.m_Stage1RewardType;
		int reward_count = s2 ? info.m_Stage2RewardCount : info.m_Stage1RewardCount, total = s2 ? info.m_Stage2TotalCount : info.m_Stage1TotalCount;
		float reward_value1 = s2 ? info.m_Stage2RewardValue1 : info.m_Stage1RewardValue1;
		// Built up front, e.g. 3 counted out of a total of 5 gives "[3/5]"; it is only shown later
		// when total is above zero.
		string progress = "[" + (s2 ? daily_task_data.m_DailyTaskStage2Count : daily_task_data.m_DailyTaskStage1Count) + "/" + total + "]";
		
		// The slot is reused across tasks, so the claim button and received mark start hidden and
		// the image scale is reset to 1. The branches below turn back on only what applies.
		CommonModule_TUIMisc.ShowGameObjectRecursively( m_Reward1GetBtn.gameObject, false );
		CommonModule_TUIMisc.ShowGameObjectRecursively( m_Reward1OKImage.gameObject, false );
		CommonModule_TUIMisc.SetLabel( m_Reward1Text, s2 ? info.m_Stage2Desc : info.m_Stage1Desc );
		CommonModule_TUIMisc.SetLabel( m_Reward1CountText, reward_count.ToString() );
		m_Reward1Image.transform.localScale = Vector3.one;
		// For the currency-style rewards only the sprite changes; the count label keeps the
		// reward_count set above.
		if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Gold )
		{
			CommonModule_TUIMisc.SetImage( m_Reward1Image, "JB" );
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Crystal )
		{
			CommonModule_TUIMisc.SetImage( m_Reward1Image, "SJ" );
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Exp )
		{
			CommonModule_TUIMisc.SetImage( m_Reward1Image, "EXP" );
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Glory )
		{
			CommonModule_TUIMisc.SetImage( m_Reward1Image, "Glory" );
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Obsidian )
		{
			CommonModule_TUIMisc.SetImage( m_Reward1Image, "HYS" );
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Weapon )
		{
			// For item rewards reward_count holds the item's type id, not an amount. It is cast to
			// the enum and looked up at level 0, and the count label is then replaced by a fixed
			// "1 ".
			WeaponCategory weapon_type = (WeaponCategory)reward_count;
			WeaponInfo weapon_info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( weapon_type, 0 );
			if( weapon_info != null )
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, weapon_info.m_IconName );
				// Item icons are drawn at half scale; the reset above restores full scale for the
				// next task.
				m_Reward1Image.transform.localScale = Vector3.one * 0.5f;
			}
			else
			{
				// An id with no config entry clears the image instead of keeping the previous
				// task's icon.
				CommonModule_TUIMisc.SetImage( m_Reward1Image, string.Empty );
			}
			CommonModule_TUIMisc.SetLabel( m_Reward1CountText, "1 ");
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Props )
		{
			Props.enPropsType props_type = (Props.enPropsType)reward_count;
			Props.PropsInfo props_info = ConfigManager.Instance().GetDataConfig().GetPropsInfo( props_type );
			if( props_info != null )
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, props_info.m_IconName );
				m_Reward1Image.transform.localScale = Vector3.one * 0.5f;
			}
			else
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, string.Empty );
			}
			CommonModule_TUIMisc.SetLabel( m_Reward1CountText, "1 ");
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Weapon_Discount )
		{
			WeaponCategory weapon_type = (WeaponCategory)reward_count;
			WeaponInfo weapon_info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( weapon_type, 0 );
			if( weapon_info != null )
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, weapon_info.m_IconName );
				m_Reward1Image.transform.localScale = Vector3.one * 0.5f;
			}
			else
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, string.Empty );
			}
			// reward_value1 is a price multiplier, e.g. 0.25 gives RoundToInt(100 × 0.75) = 75,
			// shown as "75% OFF".
			int percentage = Mathf.RoundToInt( 100.0f * (1.0f - reward_value1 ) );
			CommonModule_TUIMisc.SetLabel( m_Reward1CountText, percentage + "% OFF");
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Avatar_Discount )
		{
			// Same pattern for avatars: reward_count is cast to the avatar type and looked up at
			// level 0.
			Avatar.AvatarType avatar_type = (Avatar.AvatarType)reward_count;
			Avatar.AvatarInfo avatar_info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo( avatar_type, 0 );
			if( avatar_info != null )
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, avatar_info.m_IconName );
				m_Reward1Image.transform.localScale = Vector3.one * 0.5f;
			}
			else
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, string.Empty );
			}
			int percentage = Mathf.RoundToInt( 100.0f * (1.0f - reward_value1 ) );
			CommonModule_TUIMisc.SetLabel( m_Reward1CountText, percentage + "% OFF");
		}
		else if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Props_Discount )
		{
			Props.enPropsType props_type = (Props.enPropsType)reward_count;
			Props.PropsInfo props_info = ConfigManager.Instance().GetDataConfig().GetPropsInfo( props_type );
			if( props_info != null )
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, props_info.m_IconName );
				m_Reward1Image.transform.localScale = Vector3.one * 0.5f;
			}
			else
			{
				CommonModule_TUIMisc.SetImage( m_Reward1Image, string.Empty );
			}
			// Same discount formula as the weapon and avatar branches, e.g. 0.6 gives 40% OFF.
			int percentage = Mathf.RoundToInt( 100.0f * (1.0f - reward_value1 ) );
			CommonModule_TUIMisc.SetLabel( m_Reward1CountText, percentage + "% OFF");
		}
		
		
		// Received takes priority over completed, which takes priority over in progress. Received
		// shows the mark plus progress, and completed but unclaimed shows the enabled claim button
		// with no progress text. Otherwise only the progress is shown.
		if( s2 ? daily_task_data.m_bDailyTaskStage2HaveGot : daily_task_data.m_bDailyTaskStage1HaveGot )
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively( m_Reward1OKImage.gameObject, true );
			// A total of zero or less means the stage has no counter, so the progress label is
			// cleared instead of showing "[n/0]".
			if( total > 0 )
			{
				CommonModule_TUIMisc.SetLabel( m_Reward1ProgressText, progress );
			}
			else
			{
				CommonModule_TUIMisc.SetLabel( m_Reward1ProgressText, string.Empty );
			}
		}
		else if( s2 ? daily_task_data.m_bDailyTaskStage2Complete : daily_task_data.m_bDailyTaskStage1Complete )
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively( m_Reward1GetBtn.gameObject, true );
			m_Reward1GetBtn.isEnabled = true;
			CommonModule_TUIMisc.SetLabel( m_Reward1ProgressText, string.Empty );
		}
		else
		{
			if( total > 0 )
			{
				CommonModule_TUIMisc.SetLabel( m_Reward1ProgressText, progress);
			}
			else
			{
				CommonModule_TUIMisc.SetLabel( m_Reward1ProgressText, string.Empty );
			}
		}
	}
}
