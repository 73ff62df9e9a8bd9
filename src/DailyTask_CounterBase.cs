/*
 * Implements a two-stage counter task whose targets and counted event kinds come from a
 * DailyTaskInfo. Each incoming message increments the stage counters whose configured condition
 * type matches it. A stage is complete once its counter reaches a positive target. DataToString
 * writes progress as a semicolon-separated string and Init reads it back. Both Init and
 * SetDailyTaskInfo write m_StartTime, so whichever runs last decides the stored start time.
 */
using System;
using System.Globalization;
using UnityEngine;
using BrariVex;

public class DailyTask_CounterBase : DailyTask
{
    /// <summary>
    /// Counters start at 0, and the totals stay 0 until SetDailyTaskInfo copies them, which keeps
    /// every stage incomplete.
    /// </summary>
    protected int m_Stage1Count = 0;
    protected int m_TotalStage1Count = 0;
    protected int m_Stage2Count = 0;
    protected int m_TotalStage2Count = 0;
    public DailyTask_CounterBase()
    {
        m_Stage1Count = 0;
        m_Stage2Count = 0;
    }
    public override void Init(string strData = "")
    {
        // Expects at least six fields in the order DataToString writes them; fewer fields throw an
        // index error, and a non-numeric field makes int.Parse throw, including for the default
        // empty string.
        string[] vecData = strData.Split(';');
        m_TaskType = (DailyTask.enDailyTaskType)int.Parse(vecData[0]);
        m_StartTime = DateTime.Parse(vecData[1], CultureInfo.InvariantCulture);
        m_Stage1Count = int.Parse(vecData[2]);
        m_Stage2Count = int.Parse(vecData[3]);
        // Any nonzero number restores a reward flag as taken; only 0 means not taken.
        m_HadGotStage1Reward = int.Parse(vecData[4]) == 0 ? false : true;
		m_HadGotStage2Reward = int.Parse(vecData[5]) == 0 ? false : true;
    }
    public override string DataToString()
    {
        string strData = string.Empty;
        // Writes the type, start time, both counters and both reward flags; for example, type 9
        // with counters 3 and 0 and only the stage 1 reward taken gives 9;<time>;3;0;1;0. The time
        // keeps minutes but not seconds, so a reload through Init drops the seconds.
        strData = ((int)m_TaskType).ToString() + ";" +
				m_StartTime.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture) + ";" +
				m_Stage1Count.ToString() + ";" +
                m_Stage2Count.ToString() + ";" +
                (m_HadGotStage1Reward ? 1 : 0).ToString() + ";" +
				(m_HadGotStage2Reward ? 1 : 0).ToString();
        return strData;
    }
    public override void SetDailyTaskInfo(DailyTaskInfo info)
    {
        // Keeps the given object itself, so later changes to it are seen through TaskInfo; the
        // start time from info replaces any start time loaded by Init.
        m_DailyTaskInfo = info;
        m_StartTime = info.m_StartTime;

        m_TotalStage1Count = m_DailyTaskInfo.m_Stage1TotalCount;
        m_TotalStage2Count = m_DailyTaskInfo.m_Stage2TotalCount;
    }
    public override void HandleTaskMessage(DailyTask.enDailyTaskMessageType messageType)
    {
		// A message can advance both stages at once when both are configured with the same
		// condition type; CompleteOneMode and any other unlisted message fall to default and
		// change nothing.
		switch (messageType)
		{
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillOnce:// 杀敌
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_KillCount)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_KillCount)
				{
					m_Stage2Count ++;
				}
				break;
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_HeadshotKillOnce:// 爆头杀敌
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_HeadshotCount)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_HeadshotCount)
				{
					m_Stage2Count ++;
				}
				break;
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_TripleKill:// 三杀
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_TripleKillCount)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_TripleKillCount)
				{
					m_Stage2Count ++;
				}
				break;
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_WinKOHof300Full:// 300复活点满人胜利
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_WinKOHof300FullCount)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_WinKOHof300FullCount)
				{
					m_Stage2Count ++;
				}
				break;
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_TotalWinTDMof1200Full:// 1200满人胜利
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_WinTDMof1200FullCount)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_WinTDMof1200FullCount)
				{
					m_Stage2Count ++;
				}
				break;
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_Win1v1:// 1V1胜利
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_Win1v1Count)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_Win1v1Count)
				{
					m_Stage2Count ++;
				}
				break;
            case DailyTask.enDailyTaskMessageType.DailyTaskMessage_GotBomb:// 争夺战拿到炸弹
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_GotBomb)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_GotBomb)
				{
					m_Stage2Count ++;
				}
				break;
            case DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillPlayerWithBomb:// 争夺战拿到炸弹炸死人
				if (m_DailyTaskInfo.m_Stage1ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_KillPlayerWithBomb)
				{
					m_Stage1Count ++;
				}
				if (m_DailyTaskInfo.m_Stage2ConditionType == DailyTaskInfo.enStageConditionType.StageConditionType_KillPlayerWithBomb)
				{
					m_Stage2Count ++;
				}
				break;
			default:
				break;
		}
    }
    /// <summary>
    /// Both stages need a positive target, so a task whose stage 2 total is 0 is never complete,
    /// even with stage 1 finished.
    /// </summary>
    public override bool IsComplete()
    {
        bool bIsStage1Complete = false;
        if (m_TotalStage1Count > 0)
        {
            bIsStage1Complete = m_Stage1Count >= m_TotalStage1Count;
        }
        bool bIsStage2Complete = false;
        if (m_TotalStage2Count > 0)
        {
            bIsStage2Complete = m_Stage2Count >= m_TotalStage2Count;
        }
        return bIsStage1Complete && bIsStage2Complete;
    }
    public override bool IsStage1Complete()
    {
        // A target of 0 or less counts as not complete; with a target of 5, counts of 4 and 5 give
        // false and true.
        bool bIsStage1Complete = false;
        if (m_TotalStage1Count > 0)
        {
            bIsStage1Complete = m_Stage1Count >= m_TotalStage1Count;
        }
        return bIsStage1Complete;
    }
    public override bool IsStage2Complete()
    {
        bool bIsStage2Complete = false;
        if (m_TotalStage2Count > 0)
        {
            bIsStage2Complete = m_Stage2Count >= m_TotalStage2Count;
        }
        return bIsStage2Complete;
    }

    public override int GetStage1ProcessCount()
    {
        return m_Stage1Count;
    }
    public override int GetStage2ProcessCount()
    {
        return m_Stage2Count;
    }
    public override string GetStage1ProcessDescription()
    {
        // Shows count over target, for example 3/10; the counter can pass the target, giving text
        // like 12/10, since HandleTaskMessage keeps incrementing.
        return m_Stage1Count.ToString() + "/" + m_TotalStage1Count;
    }
    public override string GetStage2ProcessDescription()
    {
        return m_Stage2Count.ToString() + "/" + m_TotalStage2Count;
    }
}
