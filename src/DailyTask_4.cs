/*
 * Daily task type 4, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_4 : DailyTask_CounterBase
{
	public DailyTask_4()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_4;
	}
}
