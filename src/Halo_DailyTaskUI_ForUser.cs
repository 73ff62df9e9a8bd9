using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// Logic of the TUI daily task screen (Halo_DailyTaskUI), as DailyTaskUIMain for the NGUI one,
/// behind a version check: a newer version shows the update pop-up (its OK opens the store page),
/// otherwise the list is shown. Indices are positions in the list that GetDailyTaskData gave last;
/// others (the exchange entry, 100) are ignored.
/// </summary>
public class Halo_DailyTaskUI_ForUser : MonoBehaviour
{
	public Halo_DailyTaskUI m_dailyTaskUI;

	private GameData m_GameData;
	private List<DailyTask> m_tasks = new List<DailyTask>();

	void Awake()
	{
		m_GameData = GameApp.GetInstance().GetGameData();
	}

	void Start()
	{
		m_dailyTaskUI.ShowLoadingUI(true);
		GameObject go = new GameObject("_CheckVersion");
		CheckVersionScript checkVersion = go.AddComponent<CheckVersionScript>();
		checkVersion.SetCallBack(CheckVersionCallBack);
	}

	private void CheckVersionCallBack(CheckVersionScript.CheckVersionResult result)
	{
		m_dailyTaskUI.ShowLoadingUI(false);
		if (!result.Error && result.HaveNewVersion)
		{
			m_dailyTaskUI.m_newVersionPopPanel.Open(true);
			m_dailyTaskUI.m_newVersionPopPanel.SetDescription("An updated version is required to continue playing.");
			return;
		}
		m_dailyTaskUI.ShowDailyTaskData();
	}

	public List<Hola_UIDataCenter.DailyTaskData> GetDailyTaskData()
	{
		m_tasks = new List<DailyTask>(m_GameData.GetDailyTasks());
		return m_tasks.ConvertAll(DailyTaskUIMain.MakeDailyTaskData);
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

	public void OnClickNewVersionOkButton()
	{
		Application.OpenURL(ConfigManager.Instance().GetDataConfig().GetAppITunesURL());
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
}
