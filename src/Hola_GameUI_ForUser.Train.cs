using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// The training range's round on the battle HUD: the level choice when the map holds a training
/// trigger, then the round's time and score; at its end the score goes to the training rank list
/// and the hub follows.
/// </summary>
public partial class Hola_GameUI_ForUser
{
	private bool m_bTrainChecked;
	private float m_fTrainLeaveTime = -1f;

	private static List<DataConfig.TrainEnemyTriggerStageInfo> TrainStages(TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel level)
	{
		DataConfig config = ConfigManager.Instance().GetDataConfig();
		switch (level)
		{
		case TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Normal: return config.m_TrainEnemyTriggerStageInfos_Normal;
		case TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Hard: return config.m_TrainEnemyTriggerStageInfos_Hard;
		default: return config.m_TrainEnemyTriggerStageInfos_Easy;
		}
	}

	private void UpdateTrain()
	{
		if (!m_bTrainChecked)
		{
			m_bTrainChecked = true;
			if (FindObjectOfType<TrainEnemyTriggerScript>() != null)
			{
				m_gameUI.ShowTrainEnemyLevelSelectPopPanel(true);
			}
		}
		if (m_TrainTrigger == null)
		{
			return;
		}
		if (m_fTrainLeaveTime > 0f)
		{
			if (Time.time >= m_fTrainLeaveTime)
			{
				m_fTrainLeaveTime = -1f;
				LeaveBattle(SceneName.MapUI);
			}
			return;
		}
		Halo_HudPopPanel hud = m_gameUI.m_hudPopPanel;
		int score = (int)m_TrainTrigger.GetCurrentTotalScore();
		hud.SetTime(Mathf.Max(0, Mathf.CeilToInt(m_TrainTrigger.GetTimeLeft())));
		hud.SetScore4_Train(m_TrainTrigger.GetCurrentScoreLevel(), score, m_TrainTrigger.GetCurrentScorePercent());
		if (m_bBattleEnd)
		{
			// a frame after the end, when the input has stopped: the last shots are in the score
			GameClient.Instance().SetUserData(0, 0, score);
			m_gameUI.ShowBattleResultInfo("SCORE " + score);
			m_fTrainLeaveTime = Time.time + END_SCENE_DELAY;
		}
		else if (m_TrainTrigger.IsComplete())
		{
			m_bBattleEnd = true;
			m_bFireDown = false;
			m_bMoveDown = false;
		}
	}
}
