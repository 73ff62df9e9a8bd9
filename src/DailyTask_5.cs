/*
 * Daily task type 5, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_5 : DailyTask_CounterBase
{
	public DailyTask_5()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_5;
	}
}
