/*
 * Daily task type 7, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_7 : DailyTask_CounterBase
{
	public DailyTask_7()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_7;
	}
}
