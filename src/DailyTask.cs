/*
 * Defines the abstract daily task that every concrete task derives from, together with the message
 * codes fed into it, the task type codes the factory switches on, and a DailyTaskInfo record
 * holding two stages of condition and reward settings. DailyTaskFactory builds a task, Init
 * restores it from a saved string, SetDailyTaskInfo gives it its configuration, and
 * HandleTaskMessage then advances it. DataToString writes the progress back out. Completion and
 * the per-stage progress text are read through the abstract queries, and the two reward flags
 * record which stage rewards were already taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public abstract class DailyTask
{
	protected DailyTask()
	{
		
	}

	/// <summary>
	/// Message codes start at 1 and count up, so each later member is one more than the one before
	/// it; the counter tasks match them against a stage condition type, not by number.
	/// </summary>
	public enum enDailyTaskMessageType
	{
		DailyTaskMessage_CompleteOneMode = 1,//完成一场对战
		DailyTaskMessage_KillOnce,
		DailyTaskMessage_HeadshotKillOnce,//爆头杀敌
		DailyTaskMessage_TripleKill,//三杀
		DailyTaskMessage_WinKOHof300Full,//300复活点战斗胜利满人
		DailyTaskMessage_TotalWinTDMof1200Full,//1200战斗胜利满人
		DailyTaskMessage_Win1v1,//1V1胜利
		DailyTaskMessage_GotBomb,//争夺战拿到炸弹
		DailyTaskMessage_KillPlayerWithBomb,//炸弹爆炸炸死敌人
	};
	public enum enDailyTaskType 
	{
		DailyTaskType_1 = 1,
		DailyTaskType_2 = 2,
		DailyTaskType_3 = 3,
		DailyTaskType_4 = 4,
		DailyTaskType_5 = 5,
		DailyTaskType_6 = 6,
		DailyTaskType_7 = 7,
		DailyTaskType_8 = 8,
		DailyTaskType_9 = 9,
		DailyTaskType_10 = 10,
		DailyTaskType_11 = 11,
		DailyTaskType_12 = 12,
		DailyTaskType_13 = 13,

		/// <summary>
		/// Begin and End are exclusive bounds: the factory treats only values strictly between
		/// them, 1001 to 1005, as profession tasks.
		/// </summary>
		DailyTaskType_Profession_Begin = 1000,
		DailyTaskType_Profession_1 = 1001,//角色等级达到60级
		DailyTaskType_Profession_2 = 1002,//角色等级达到80级
		DailyTaskType_Profession_3 = 1003,//角色等级达到100级
		DailyTaskType_Profession_4 = 1004,//装备X穿透弹道槽
		DailyTaskType_Profession_5 = 1005,//装备X的分裂弹道槽
		DailyTaskType_Profession_End = 1006,
	};
	/**< 任务基本信息 */
    public class DailyTaskInfo
    {
        public string m_DailyTaskTitle = string.Empty;///<大类名称
        public string m_DailyTaskName = string.Empty;///<小类别名称
        public string m_Desc = string.Empty;///<前缀描述 
        public string m_SpecialDesc = string.Empty;///*后缀描述 达到XXX,解锁XX职业,XX皮肤

        public DailyTask.enDailyTaskType m_DailyTaskType;
        public DateTime m_StartTime;
        public DateTime m_EndTime;
        public GamePlayMode m_PlayMode;
        public int m_MapId;
        public int m_GloryLimit;
        public List<WeaponCategory> m_WeaponList;
        public Profession.ProfessionType profession;

        /// <summary>
        /// Condition type for a stage; the default Null (0) matches no message in the counter task,
        /// so an unconfigured stage never advances.
        /// </summary>
        public enum enStageConditionType
        {
        	StageConditionType_Null = 0,
        	StageConditionType_KillCount = 1,//完成X杀
        	StageConditionType_HeadshotCount,//完成X爆头
            StageConditionType_TripleKillCount,//完成X三杀
            StageConditionType_WinKOHof300FullCount,//完成X场300复活点对战局
            StageConditionType_WinTDMof1200FullCount,//完成X场1200回合制满人对战局
            StageConditionType_Win1v1Count,//完成X场1V1
            StageConditionType_CompleteOneMode,//完成X局对战
            StageConditionType_GotBomb,//争夺战拿到炸弹
            StageConditionType_KillPlayerWithBomb,//炸弹爆炸炸死敌人
        };
        /// <summary>
        /// Stage 1 settings; the counter task takes m_Stage1TotalCount as the target that it
        /// compares the stage counter against.
        /// </summary>
        public string m_Stage1Desc;
        public enStageConditionType m_Stage1ConditionType;
        public int m_Stage1TotalCount;
        public enum enStageRewardType
        {
        	StageRewardType_Null = 0,
        	StageRewardType_Gold = 1,//金币
        	StageRewardType_Crystal,//绿宝石
            StageRewardType_Exp,//经验
            StageRewardType_Glory,//荣耀
            StageRewardType_Weapon,//武器
            StageRewardType_Props,//道具
            StageRewardType_Weapon_Discount,//武器折扣券
            StageRewardType_Avatar_Discount,//换装商店

            StageRewardType_Props_Discount,//道具折扣卷
            StageRewardType_Obsidian,//黑曜石
        };
        public enStageRewardType m_Stage1RewardType;
        public int m_Stage1RewardCount;
        public float m_Stage1RewardValue1;
        public int m_Stage1RewardValue2;

        public string m_Stage2Desc;
        public enStageConditionType m_Stage2ConditionType;
        public int m_Stage2TotalCount;
        public enStageRewardType m_Stage2RewardType;
        public int m_Stage2RewardCount;
        public float m_Stage2RewardValue1;
        public int m_Stage2RewardValue2;
    }
	abstract public void Init(string strData = "");
    abstract public string DataToString();//返回进度数据
    abstract public void SetDailyTaskInfo(DailyTaskInfo info);//设置屠魔令信息
    abstract public void HandleTaskMessage(enDailyTaskMessageType messageType);
	
	public enDailyTaskType m_TaskType;
    /// <summary>
    /// Starts as an empty record so the counter tasks can read condition types before
    /// SetDailyTaskInfo replaces it.
    /// </summary>
    protected DailyTaskInfo m_DailyTaskInfo = new DailyTaskInfo();//屠魔令任务信息
    public DailyTaskInfo TaskInfo
    {
        get
        {
            return m_DailyTaskInfo;
        }
    }

    public DateTime m_StartTime;
    public GamePlayMode m_PlayMode;

    /// <summary>
    /// The counter task saves these reward flags as 0 or 1 in DataToString and restores them in
    /// Init.
    /// </summary>
    public bool m_HadGotStage1Reward;
    public bool m_HadGotStage2Reward;

    abstract public bool IsComplete();
    abstract public bool IsStage1Complete();
    abstract public bool IsStage2Complete();

    abstract public int GetStage1ProcessCount();
    abstract public int GetStage2ProcessCount();
    abstract public string GetStage1ProcessDescription();
    abstract public string GetStage2ProcessDescription();
}
