using UnityEngine;

/// <summary>
/// Base for an achievement task that listens to match event messages and stores its progress as
/// text.
/// </summary>
public abstract class Task
{
    /// <summary>
    /// The common kill events start at 1 and the loop-task events at 101, so the two groups stay
    /// apart when new members are added.
    /// </summary>
    public enum enTaskMessageType
    {
        //common kills
        TaskMessage_KillOnce = 1,
        TaskMessage_HeadshotOnce,
        TaskMessage_ShieldRestoreAfterBroken,//护盾恢复
        TaskMessage_KillOnceWithKnife,//刀杀
        TaskMessage_DoubleKill,//双杀
        TaskMessage_TripleKill,//三杀
        TaskMessage_HeadshotKill = 101,//爆头杀敌
        TaskMessage_Seckill,//秒杀
        TaskMessage_KillOnceBeyond25PerHp,//25%以下血杀敌
        TaskMessage_HitInvisiblePlayer,//杀正在隐身的敌人
        TaskMessage_KillOnceOnShield,//无盾杀敌
        TaskMessage_KillOneTwice,//同一个玩家两杀
        TaskMessage_KillOnceRevenge,//复仇成功
        TaskMessage_QuadraKill,//四杀
        TaskMessage_MegaKill,//五杀
        TaskMessage_MegaKillAgain,//再次五杀
    };
    /// <summary>
    /// Values from 1001 up are loop tasks that finish on a single matching event; the lower values
    /// are counters.
    /// </summary>
    public enum enTaskType
    {
        TaskType_Kill10 = 1,
        TaskType_Kill20,
        TaskType_Kill40,
        TaskType_Headshot50,
        TaskType_Headshot100,
        TaskType_Headshot150,
        TaskType_ShieldRestoreAfterBroken9,
        TaskType_Kill6WithKnife,//用刀杀敌
        TaskType_Kill9WithKnife,//用刀杀敌
        TaskType_DoubleKill3Times,//达成双杀
        TaskType_DoubleKill9Times,//达成双杀
        TaskType_TripleKill3Times,//达成三杀

        //common loop task
        TaskType_HeadshotKill = 1001,//爆头杀敌
        TaskType_Seckill,//秒杀
        TaskType_KillOnceBeyond25PerHp,//25%以下血杀敌
        TaskType_HitInvisiblePlayer,//杀正在隐身的敌人
        TaskType_KillOnceOnShield,//无盾杀敌
        TaskType_KillOneTwice,//同一个玩家两杀
        TaskType_KillOnceRevenge,//复仇成功
        TaskType_DoubleKill,//双杀
        TaskType_TripleKill,//三杀
        TaskType_QuadraKill,//四杀
        TaskType_MegaKill,//五杀
        TaskType_MegaKillAgain,//再次五杀
    };

    public enTaskType m_TaskType;
	abstract public void Init(string strData = "");
    abstract public string DataToString();

    abstract public void HandleTaskMessage(enTaskMessageType messageType);
    abstract public bool IsComplete();
    abstract public string GetProcessDescription();
    protected int m_MapIndex;//当前地图关卡索引
}
