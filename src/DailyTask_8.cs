/*
 * Daily task type 8, with all counting inherited from DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_8 : DailyTask_CounterBase
{
	public DailyTask_8()
	{
		m_TaskType = DailyTask.enDailyTaskType.DailyTaskType_8;
	}
}
