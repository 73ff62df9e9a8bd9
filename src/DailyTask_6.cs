/*
 * Daily task type 6, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_6 : DailyTask_CounterBase
{
	public DailyTask_6()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_6;
	}
}
