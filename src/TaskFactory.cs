/*
 * Builds a Task for a task type code. The twelve fixed-count codes each get their own counter
 * subclass, whose constructor sets the target and whose handler picks the expected message. The
 * loop codes from 1001 upward all share LoopTask, which tells them apart only by m_TaskType.
 */
using UnityEngine;

public class TaskFactory
{
	public TaskFactory()
	{
	}
	public static Task CreateTask(Task.enTaskType task_type)
	{
		Task task = null;
		// The assignment after each constructor is required for LoopTask, whose constructor leaves
		// m_TaskType at 0 and whose message matching depends entirely on it; for the counter
		// subclasses, it repeats the value their constructor already set.
		switch (task_type)
		{
			case Task.enTaskType.TaskType_Kill10:
				task = new Task_Kill10();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Kill20:
				task = new Task_Kill20();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Kill40:
				task = new Task_Kill40();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Headshot50:
				task = new Task_Headshot50();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Headshot100:
				task = new Task_Headshot100();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Headshot150:
				task = new Task_Headshot150();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_ShieldRestoreAfterBroken9:
				task = new Task_ShieldRestoreAfterBroken9();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Kill6WithKnife:
				task = new Task_Kill6WithKnife();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Kill9WithKnife:
				task = new Task_Kill9WithKnife();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_DoubleKill3Times:
				task = new Task_DoubleKill3Times();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_DoubleKill9Times:
				task = new Task_DoubleKill9Times();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_TripleKill3Times:
				task = new Task_TripleKill3Times();
				task.m_TaskType = task_type;
				break;
			// All loop codes share one class, so the type assigned here alone decides which
			// message completes the task; a wrong value would make it react to a different
			// message.
			case Task.enTaskType.TaskType_HeadshotKill:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_Seckill:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_KillOnceBeyond25PerHp:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_HitInvisiblePlayer:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_KillOnceOnShield:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_KillOneTwice:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_KillOnceRevenge:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_DoubleKill:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_TripleKill:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_QuadraKill:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_MegaKill:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			case Task.enTaskType.TaskType_MegaKillAgain:
				task = new LoopTask();
				task.m_TaskType = task_type;
				break;
			// Any code not listed returns null, so callers need a null check.
			default:
				break;
		}
		return task;
	}
}
