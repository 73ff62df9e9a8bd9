using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// Logic of the NGUI daily task screen (DailyTaskUI): the list of the tables' daily tasks with
/// their progress, the Go button into an online battle of the task's mode, and each stage's reward
/// claimed once (GameData.ClaimDailyTaskStageReward). Indices are positions in the list that
/// GetDailyTaskData gave last; others (the exchange entry) are ignored.
/// </summary>
public class DailyTaskUIMain : MonoBehaviour
{
	public DailyTaskUI m_dailyTaskUI;

	private GameData m_GameData;
	private List<DailyTask> m_tasks = new List<DailyTask>();

	void Awake()
	{
		m_GameData = GameApp.GetInstance().GetGameData();
	}

	// One frame later, so the screen's own Start has bound its buttons.
	IEnumerator Start()
	{
		yield return 0;
		m_dailyTaskUI.ShowDailyTaskData();
	}

	public List<Hola_UIDataCenter.DailyTaskData> GetDailyTaskData()
	{
		m_tasks = new List<DailyTask>(m_GameData.GetDailyTasks());
		return m_tasks.ConvertAll(MakeDailyTaskData);
	}

	public void OnClickGoButton(int index)
	{
		if (index >= 0 && index < m_tasks.Count && m_GameData.StartDailyTask(m_tasks[index]))
		{
			GameApp.GetInstance().SetLoadMap(false);
			m_dailyTaskUI.m_topGeneral.FadeOut(SceneName.RoomUI, false);
		}
	}

	public bool OnClickGetStage1RewardButton(int index)
	{
		return ClaimReward(index, 1);
	}

	public bool OnClickGetStage2RewardButton(int index)
	{
		return ClaimReward(index, 2);
	}

	private bool ClaimReward(int index, int stage)
	{
		int ownedGold;
		if (index < 0 || index >= m_tasks.Count || !m_GameData.ClaimDailyTaskStageReward(m_tasks[index], stage, out ownedGold))
		{
			return false;
		}
		if (ownedGold > 0)
		{
			m_dailyTaskUI.ShowExchangeDiscountToCashPanel(ownedGold);
		}
		GameApp.GetInstance().Save();
		return true;
	}

	/// <summary>
	/// One list entry: the task's info and progress, the status text and colour (coming, ended,
	/// a reward to claim, done, in progress), the mode's small icon as tag ("DUOREN-1" for mode 0,
	/// any mode), and the player's glory (the game server's score) for the glory limit.
	/// </summary>
	public static Hola_UIDataCenter.DailyTaskData MakeDailyTaskData(DailyTask task)
	{
		DailyTask.DailyTaskInfo info = task.TaskInfo;
		Hola_UIDataCenter.DailyTaskData data = new Hola_UIDataCenter.DailyTaskData();
		data.m_DailyTaskInfo = info;
		data.m_bStart = GameData.IsDailyTaskStarted(task);
		data.m_DailyTaskStage1Count = task.GetStage1ProcessCount();
		data.m_DailyTaskStage2Count = task.GetStage2ProcessCount();
		data.m_bDailyTaskStage1Complete = task.IsStage1Complete();
		data.m_bDailyTaskStage2Complete = task.IsStage2Complete();
		data.m_bDailyTaskStage1HaveGot = task.m_HadGotStage1Reward;
		data.m_bDailyTaskStage2HaveGot = task.m_HadGotStage2Reward;
		data.m_curScore = GameClient.Instance().sProp.GetInt("MyScore");

		DataConfig.PlayModeData mode = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)info.m_PlayMode);
		data.m_DailyTaskTag = info.m_PlayMode == GamePlayMode.Local || mode == null ? "DUOREN-1" : mode.m_SmallIconName;

		bool stage1Open = info.m_Stage1RewardType != DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Null;
		bool stage2Open = info.m_Stage2RewardType != DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Null;
		bool toClaim = (stage1Open && data.m_bDailyTaskStage1Complete && !data.m_bDailyTaskStage1HaveGot)
			|| (stage2Open && data.m_bDailyTaskStage2Complete && !data.m_bDailyTaskStage2HaveGot);
		bool done = (!stage1Open || data.m_bDailyTaskStage1HaveGot) && (!stage2Open || data.m_bDailyTaskStage2HaveGot);
		if (Utils.GetDateTimeOfServer() < info.m_StartTime)
		{
			data.m_DailyTaskStatus = "Coming";
			data.m_DailyTaskStatusColor = new Color(0.6f, 0.6f, 0.6f);
		}
		else if (toClaim)
		{
			data.m_DailyTaskStatus = "Reward!";
			data.m_DailyTaskStatusColor = new Color(1f, 0.7f, 0.12f);
		}
		else if (done)
		{
			data.m_DailyTaskStatus = "Done";
			data.m_DailyTaskStatusColor = new Color(0.3f, 0.9f, 0.3f);
		}
		else if (!data.m_bStart)
		{
			data.m_DailyTaskStatus = "Ended";
			data.m_DailyTaskStatusColor = new Color(0.6f, 0.6f, 0.6f);
		}
		else
		{
			data.m_DailyTaskStatus = "In progress";
			data.m_DailyTaskStatusColor = Color.white;
		}
		return data;
	}
}
