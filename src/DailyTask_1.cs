/*
 * Counts finished matches on stage 1 only: one CompleteOneMode message completes it, other
 * messages are ignored, and stage 2 always reports complete, so IsComplete depends on stage 1
 * alone.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_1 : DailyTask_CounterBase
{
	public DailyTask_1()
	{
		m_TaskType = enDailyTaskType.DailyTaskType_1;
	}
    public override void HandleTaskMessage(DailyTask.enDailyTaskMessageType messageType)
	{
		switch (messageType)
		{
			case DailyTask.enDailyTaskMessageType.DailyTaskMessage_CompleteOneMode:
				m_Stage1Count ++;
				break;
		}
	}
	public override bool IsComplete()
	{
		return IsStage1Complete() && IsStage2Complete();
	}
	public override bool IsStage1Complete()
	{
		return m_Stage1Count > 0;
	}
	public override bool IsStage2Complete()
	{
		return true;
	}
}
