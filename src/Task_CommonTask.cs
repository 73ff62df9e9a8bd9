/*
 * Provides the concrete Task kinds: counter tasks that complete after a fixed number of one
 * matching message, and LoopTask, which flags completion from a single matching message. Each
 * counter subclass sets its type and target in its constructor and overrides HandleTaskMessage to
 * pick its message. Subclasses such as Task_Kill20 reuse a parent's handler and only change the
 * target. DataToString saves progress as the bare count string and Init restores it, while the
 * target always comes from the constructor.
 */
using System;
using UnityEngine;

public abstract class CommonTask : Task
{
	protected CommonTask()
	{
		
	}
}
/// <summary>
/// Counter base whose HandleTaskMessage counts nothing; subclasses override it, and with
/// m_TotalCount left at 0, IsComplete is already true.
/// </summary>
public class Task_CounterBase : CommonTask
{
    protected int m_Count;
    protected int m_TotalCount;
	public Task_CounterBase()
	{
		
	}
    public override void Init(string strData = "")
    {
        // Restores only the count; the text must be an integer after trimming, so the default
        // empty string makes int.Parse throw.
        m_Count = int.Parse(strData.Trim());
    }
    public override string DataToString()
    {
        string strData = string.Empty;
        strData = m_Count.ToString();
        return strData;
    }
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {

    }
    public override bool IsComplete()
    {
        // Counts above the target still count as complete, for example 12 of 10.
        return m_Count >= m_TotalCount;
    }
    public override string GetProcessDescription()
    {
        return m_Count.ToString() + "/" + m_TotalCount;
    }
}
public class Task_Kill10 : Task_CounterBase
{
	/// <summary>
	/// The base constructors run first, so a Task_Kill20 briefly has type Kill10 and target 10
	/// before its own constructor sets type Kill20 and target 20.
	/// </summary>
	public Task_Kill10()
	{
		m_TaskType = enTaskType.TaskType_Kill10;
		m_Count = 0;
		m_TotalCount = 10;
	}
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
		if (messageType == enTaskMessageType.TaskMessage_KillOnce)
		{
			m_Count ++;
		}
    }
}
/// <summary>
/// Counts the same KillOnce message as Task_Kill10 through the inherited handler, with a target of
/// 20.
/// </summary>
public class Task_Kill20 : Task_Kill10
{
	public Task_Kill20()
	{
		m_TaskType = enTaskType.TaskType_Kill20;
		m_Count = 0;
		m_TotalCount = 20;
	}
}
public class Task_Kill40 : Task_Kill10
{
	public Task_Kill40()
	{
		m_TaskType = enTaskType.TaskType_Kill40;
		m_Count = 0;
		m_TotalCount = 40;
	}
}
public class Task_Headshot50 : Task_CounterBase
{
	public Task_Headshot50()
	{
		m_TaskType = enTaskType.TaskType_Headshot50;
		m_Count = 0;
		m_TotalCount = 50;
	}
    /// <summary>
    /// Counts only HeadshotOnce, not the HeadshotKill message that the loop task handles.
    /// </summary>
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
		if (messageType == enTaskMessageType.TaskMessage_HeadshotOnce)
		{
			m_Count ++;
		}
    }
}
public class Task_Headshot100 : Task_Headshot50
{
	public Task_Headshot100()
	{
		m_TaskType = enTaskType.TaskType_Headshot100;
		m_Count = 0;
		m_TotalCount = 100;
	}
}
public class Task_Headshot150 : Task_Headshot50
{
	public Task_Headshot150()
	{
		m_TaskType = enTaskType.TaskType_Headshot150;
		m_Count = 0;
		m_TotalCount = 150;
	}
}
public class Task_ShieldRestoreAfterBroken9 : Task_CounterBase
{
	public Task_ShieldRestoreAfterBroken9()
	{
		m_TaskType = enTaskType.TaskType_ShieldRestoreAfterBroken9;
		m_Count = 0;
		m_TotalCount = 9;
	}
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
		if (messageType == enTaskMessageType.TaskMessage_ShieldRestoreAfterBroken)
		{
			m_Count ++;
		}
    }
}
public class Task_Kill6WithKnife : Task_CounterBase
{
	public Task_Kill6WithKnife()
	{
		m_TaskType = enTaskType.TaskType_Kill6WithKnife;
		m_Count = 0;
		m_TotalCount = 6;
	}
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
		if (messageType == enTaskMessageType.TaskMessage_KillOnceWithKnife)
		{
			m_Count ++;
		}
    }
}
/// <summary>
/// Reuses the knife-kill handler and raises the target from 6 to 9.
/// </summary>
public class Task_Kill9WithKnife : Task_Kill6WithKnife
{
	public Task_Kill9WithKnife()
	{
		m_TaskType = enTaskType.TaskType_Kill9WithKnife;
		m_Count = 0;
		m_TotalCount = 9;
	}
}

public class Task_DoubleKill3Times : Task_CounterBase
{
	public Task_DoubleKill3Times()
	{
		m_TaskType = enTaskType.TaskType_DoubleKill3Times;
		m_Count = 0;
		m_TotalCount = 3;
	}
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
		if (messageType == enTaskMessageType.TaskMessage_DoubleKill)
		{
			m_Count ++;
		}
    }
}
/// <summary>
/// Reuses the double-kill handler with a target of 9 instead of 3.
/// </summary>
public class Task_DoubleKill9Times : Task_DoubleKill3Times
{
	public Task_DoubleKill9Times()
	{
		m_TaskType = enTaskType.TaskType_DoubleKill9Times;
		m_Count = 0;
		m_TotalCount = 9;
	}
}

public class Task_TripleKill3Times : Task_CounterBase
{
	public Task_TripleKill3Times()
	{
		m_TaskType = enTaskType.TaskType_TripleKill3Times;
		m_Count = 0;
		m_TotalCount = 3;
	}
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
		if (messageType == enTaskMessageType.TaskMessage_TripleKill)
		{
			m_Count ++;
		}
    }
}
/// <summary>
/// Saves and restores nothing, so m_bComplete starts false after every load and the progress text
/// is always empty.
/// </summary>
public class LoopTask : Task
{
    protected bool m_bComplete;
    public LoopTask()
    {
        
    }
    public override void Init(string strData = "")
    {
    }
    public override string DataToString()
    {
        return string.Empty;
    }
    public override string GetProcessDescription()
    {
        return string.Empty;
    }
    public override bool IsComplete()
    {
        return m_bComplete;
    }
    /// <summary>
    /// Only the message paired with this task's m_TaskType sets m_bComplete; a paired message for
    /// another loop type leaves it unchanged, for example a Seckill message on a HeadshotKill task
    /// does nothing.
    /// </summary>
    public override void HandleTaskMessage(Task.enTaskMessageType messageType)
    {
        if (messageType == enTaskMessageType.TaskMessage_HeadshotKill)
        {
			if (m_TaskType == enTaskType.TaskType_HeadshotKill)
            {
				m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_Seckill)
        {
			if (m_TaskType == enTaskType.TaskType_Seckill)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_KillOnceBeyond25PerHp)
        {
			if (m_TaskType == enTaskType.TaskType_KillOnceBeyond25PerHp)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_HitInvisiblePlayer)
        {
			if (m_TaskType == enTaskType.TaskType_HitInvisiblePlayer)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_KillOnceOnShield)
        {
            if (m_TaskType == enTaskType.TaskType_KillOnceOnShield)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_KillOneTwice)
        {
            if (m_TaskType == enTaskType.TaskType_KillOneTwice)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_KillOnceRevenge)
        {
            if (m_TaskType == enTaskType.TaskType_KillOnceRevenge)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_DoubleKill)
        {
            if (m_TaskType == enTaskType.TaskType_DoubleKill)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_TripleKill)
        {
            if (m_TaskType == enTaskType.TaskType_TripleKill)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_QuadraKill)
        {
            if (m_TaskType == enTaskType.TaskType_QuadraKill)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_MegaKill)
        {
            if (m_TaskType == enTaskType.TaskType_MegaKill)
            {
                m_bComplete = true;
            }
        }
        else if (messageType == enTaskMessageType.TaskMessage_MegaKillAgain)
        {
            if (m_TaskType == enTaskType.TaskType_MegaKillAgain)
            {
                m_bComplete = true;
            }
        }
        else
        {
            // The four message kinds with no branch above, KillOnce, HeadshotOnce,
            // ShieldRestoreAfterBroken and KillOnceWithKnife, clear a completed flag.
            m_bComplete = false;
        }
    }
}
