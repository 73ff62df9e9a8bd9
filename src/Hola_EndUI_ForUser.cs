using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// Logic of the end screen (Hola_EndUI on the same object): the rows come from the battle's player
/// statistics kept in GameData, the task box from the current daily task, and the levels gained
/// during the battle give the level-up reward and the list of items they unlock.
/// </summary>
public class Hola_EndUI_ForUser : MonoBehaviour
{
	const int LEVELUP_GOLD = 500;		// per level gained
	const int LEVELUP_CRYSTAL = 1;		// per level gained

	private Hola_EndUI m_endUI;
	private GameData m_GameData;
	private int m_LevelBefore;
	private int m_LevelNow;
	private List<Hola_UIDataCenter.EndData> m_EndData;

	void Awake()
	{
		m_GameData = GameApp.GetInstance().GetGameData();
		// The levels are taken before IsLevelUp pays the reward, so the unlock list still sees them.
		// A battle not started from a room (no level recorded) counts as no level gained.
		m_LevelNow = (int)m_GameData.Level;
		m_LevelBefore = m_GameData.m_LastLevelBeforeBattle > 0 ? Mathf.Min(m_GameData.m_LastLevelBeforeBattle, m_LevelNow) : m_LevelNow;
		Hola_EndUI[] views = GetComponents<Hola_EndUI>();
		if (views.Length > 0)
		{
			m_endUI = views[0];
			m_endUI.m_endForUser = this;
		}
	}

	public Hola_UIDataCenter.GameType GetCurrentGameType()
	{
		return m_GameData.IsNetPlayMode ? Hola_UIDataCenter.GameType.TYPE_ONLINEGAME : Hola_UIDataCenter.GameType.TYPE_SINGLEGAME;
	}

	/// <summary>
	/// One row per player of the battle: winners first, then by kills.
	/// </summary>
	public List<Hola_UIDataCenter.EndData> GetEndData()
	{
		DataConfig config = ConfigManager.Instance().GetDataConfig();
		List<Hola_UIDataCenter.EndData> list = new List<Hola_UIDataCenter.EndData>();
		foreach (NetworkGameData.NetworkPlayerStatistics st in m_GameData.m_NetworkGameData.m_PlayersStatistics.Values)
		{
			Hola_UIDataCenter.EndData data = new Hola_UIDataCenter.EndData();
			data.platform_ = st.platform_;
			data.deviceID = st.m_strDeviceId;
			Avatar.AvatarInfo avatar = config.GetAvatarInfo(st.m_avatarType, 0);
			data.iconName = avatar != null ? avatar.m_IconName : string.Empty;
			data.realName = m_GameData.GetNName(st.m_strName);
			data.killCount = st.m_iKillCount;
			data.deathCount = st.m_iDeathCount;
			int gold = 0, exp = 0;
			foreach (KeyValuePair<int, int> reward in st.m_lsReward)
			{
				gold += reward.Key;
				exp += reward.Value;
			}
			data.rewardGoldString = gold.ToString();
			data.rewardExpString = exp.ToString();
			data.rewardGloryCount = st.m_iKillCount;
			data.isYourSelf = st.m_strDeviceId == m_GameData.DeviceID;
			data.isWin = st.m_bIsWinner;
			data.teamType = st.m_iNGroup == 2 ? Hola_UIDataCenter.TeamType.TEAM_REDTYPE : Hola_UIDataCenter.TeamType.TEAM_BLUETYPE;
			data.bp = st.bp;
			data.deltaBp = st.deltaBP;
			list.Add(data);
		}
		list.Sort((a, b) => a.isWin != b.isWin ? (a.isWin ? -1 : 1) : b.killCount.CompareTo(a.killCount));
		m_EndData = list;
		return list;
	}

	public Hola_UIDataCenter.EndInfo GetEndInfo()
	{
		return GetTaskInfo(m_GameData);
	}

	/// <summary>
	/// The current daily task's first stage: its text and progress, its gold or exp reward, and
	/// whether it is done. Without a daily task the box is empty and unfinished.
	/// </summary>
	public static Hola_UIDataCenter.EndInfo GetTaskInfo(GameData gameData)
	{
		Hola_UIDataCenter.EndInfo info = new Hola_UIDataCenter.EndInfo();
		info.taskDesc = string.Empty;
		DailyTask task = gameData.m_CurDailyTask;
		if (task != null)
		{
			DailyTask.DailyTaskInfo taskInfo = task.TaskInfo;
			info.taskDesc = taskInfo.m_Stage1Desc + " " + task.GetStage1ProcessDescription();
			if (taskInfo.m_Stage1RewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Gold)
			{
				info.taskGold = taskInfo.m_Stage1RewardCount;
			}
			else if (taskInfo.m_Stage1RewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Exp)
			{
				info.taskExp = taskInfo.m_Stage1RewardCount;
			}
			info.isFinish = task.IsStage1Complete();
		}
		return info;
	}

	/// <summary>
	/// True when the battle raised the level; the reward for each level gained is added to
	/// GameData and saved, once.
	/// </summary>
	public bool IsLevelUp(ref int gold, ref int crystal)
	{
		int gained = m_LevelNow - m_LevelBefore;
		if (gained <= 0)
		{
			return false;
		}
		gold = LEVELUP_GOLD * gained;
		crystal = LEVELUP_CRYSTAL * gained;
		if (m_GameData.m_LastLevelBeforeBattle < m_LevelNow)
		{
			m_GameData.AddGold(gold, true);
			m_GameData.AddCrystal(crystal, true);
			m_GameData.m_LastLevelBeforeBattle = m_LevelNow;
			GameApp.GetInstance().Save();
		}
		return true;
	}

	/// <summary>
	/// Weapons, avatars, skills and professions whose unlock level was reached in this battle.
	/// </summary>
	public List<Hola_UIDataCenter.ItemUnlock> GetItemUnlockData()
	{
		List<Hola_UIDataCenter.ItemUnlock> list = new List<Hola_UIDataCenter.ItemUnlock>();
		DataConfig config = ConfigManager.Instance().GetDataConfig();
		foreach (WeaponInfo info in config.m_listWeaponInfo)
		{
			if (info.m_WeaponLevel == 0 && !info.m_bIsGift && Reached(info.unlockLevel))
			{
				list.Add(NewUnlock(0, info.m_IconName, info.textName));
			}
		}
		foreach (Avatar.AvatarInfo info in config.m_listAvatarInfo)
		{
			if (info.m_AvtLevel == 0 && !info.m_bIsGift && Reached(info.m_UnlockLevel))
			{
				list.Add(NewUnlock(1, info.m_IconName, info.m_AvtTextName));
			}
		}
		foreach (Skill.SkillInfo info in config.m_SkillInfos)
		{
			if (info.m_Level == 0 && Reached(info.m_UnlockLevel))
			{
				list.Add(NewUnlock(2, info.m_IconName, info.m_Name));
			}
		}
		foreach (Profession.ProfessionInfo info in config.m_listProfessionInfo)
		{
			if (!info.m_bIsGift && Reached(info.UnlockLevel))
			{
				Avatar.AvatarInfo avatar = info.GetAvatarInfo(0);
				list.Add(NewUnlock(3, info.IconImage, avatar != null ? avatar.m_AvtTextName : info.Type.ToString()));
			}
		}
		return list;
	}

	private bool Reached(int unlockLevel)
	{
		return unlockLevel > m_LevelBefore && unlockLevel <= m_LevelNow;
	}

	private static Hola_UIDataCenter.ItemUnlock NewUnlock(int spriteType, string icon, string name)
	{
		Hola_UIDataCenter.ItemUnlock unlock = new Hola_UIDataCenter.ItemUnlock();
		unlock.icon_sprite_type = spriteType;
		unlock.iconText = icon;
		unlock.iconBgText = string.Empty;
		unlock.nameText = name;
		unlock.iconPos = Vector2.zero;
		unlock.iconColor = Color.white;
		unlock.iconBgColor = Color.white;
		return unlock;
	}

	/// <summary>
	/// The player's own row opens the player card.
	/// </summary>
	public void OnClickItemButton(int index)
	{
		if (m_EndData != null && index >= 0 && index < m_EndData.Count && m_EndData[index].isYourSelf)
		{
			m_endUI.m_playerCardPopPanel.Init(m_GameData);
			m_endUI.m_playerCardPopPanel.Open();
		}
	}

	/// <summary>
	/// Back to the map screen, where the next battle is chosen.
	/// </summary>
	public void OnClickNextButton()
	{
		m_endUI.ShowLoadingUI(true);
		m_endUI.m_topGeneral.FadeOut("MapUI_NGUI", false);
	}
}
