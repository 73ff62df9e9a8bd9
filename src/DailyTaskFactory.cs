/*
 * Maps a daily task type code to a new task object: codes 1 to 8 get their own subclass, while 9
 * to 13 and the profession codes share the generic counter task, which reads its goals from the
 * DailyTaskInfo set later.
 */
using UnityEngine;

public class DailyTaskFactory
{
	public DailyTaskFactory()
	{
	}
	public static DailyTask CreateDailyTask(DailyTask.enDailyTaskType task_type)
	{
		DailyTask dailyTask = null;
		// Each branch sets m_TaskType even where the constructor already did, because the
		// DailyTask_CounterBase constructor does not set it and it would otherwise stay 0.
		switch (task_type)
		{
			case DailyTask.enDailyTaskType.DailyTaskType_1:
				dailyTask = new DailyTask_1();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_2:
				dailyTask = new DailyTask_2();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_3:
				dailyTask = new DailyTask_3();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_4:
				dailyTask = new DailyTask_4();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_5:
				dailyTask = new DailyTask_5();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_6:
				dailyTask = new DailyTask_6();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_7:
				dailyTask = new DailyTask_7();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_8:
				dailyTask = new DailyTask_8();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_9:
				dailyTask = new DailyTask_CounterBase();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_10:
				dailyTask = new DailyTask_CounterBase();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_11:
				dailyTask = new DailyTask_CounterBase();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_12:
				dailyTask = new DailyTask_CounterBase();
				dailyTask.m_TaskType = task_type;
				break;
			case DailyTask.enDailyTaskType.DailyTaskType_13:
				dailyTask = new DailyTask_CounterBase();
				dailyTask.m_TaskType = task_type;
				break;
			default:
				{
					// Only values strictly inside the profession bounds qualify, so 1003 yields a
					// counter task, while 1000, 1006 or any other unknown code leaves dailyTask
					// null.
					if (task_type > DailyTask.enDailyTaskType.DailyTaskType_Profession_Begin &&
						task_type < DailyTask.enDailyTaskType.DailyTaskType_Profession_End)
					{
						dailyTask = new DailyTask_CounterBase();
						dailyTask.m_TaskType = task_type;
					}
				}
				break;
		}
		// Callers must check for null, which is returned for any code not matched above.
		return dailyTask;
	}
	public static DailyTask CreateDailyTaskProfession(int task)
	{
		DailyTask dailyTask = null;
		return dailyTask;
	}
}
