/*
 * Daily task type 3, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_3 : DailyTask_CounterBase
{
	public DailyTask_3()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_3;
	}
}
