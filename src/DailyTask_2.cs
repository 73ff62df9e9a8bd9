/*
 * Daily task type 2, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_2 : DailyTask_CounterBase
{
	public DailyTask_2()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_2;
	}
}
