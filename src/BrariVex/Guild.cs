/*
 * Holds one guild's data: its members, challenges and level, plus static helpers that turn its
 * enums into display text. Member limits, officer limits, reward unlocks and expansion prices are
 * worked out from Level and ExpansionCount each time they are asked for, not stored. Every member
 * lookup is a linear scan over m_lsMembers, which is the same list the Members property returns.
 * The methods need no set call order, but the results follow whatever Level, ExpansionCount and
 * the member list hold at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BrariVex
{
    public class Guild
    {
        /// <summary>
        /// The guild's join policy, stored in m_openType and turned into text by the two string
        /// helpers below.
        /// </summary>
        public enum enGuildOpenType
        {
            GuildOpenType_Everyone,
            GuildOpenType_Close,
            GuildOpenType_NeedVerify,
        }
        /// <summary>
        /// Returns the long text for a join policy; any value outside the three named members keeps
        /// the "Anyone can join" default set before the switch.
        /// </summary>
        public static string GetOpenTypeString(enGuildOpenType openType)
        {
            string openTypeStr = "Anyone can join";
            switch (openType)
            {
                case enGuildOpenType.GuildOpenType_Everyone: openTypeStr = "Anyone can join"; break;
                case enGuildOpenType.GuildOpenType_Close: openTypeStr = "Don't allow any join requests"; break;
                case enGuildOpenType.GuildOpenType_NeedVerify: openTypeStr = "Applicants must be approved"; break;
            }
            return openTypeStr;
        }
        /// <summary>
        /// Same mapping as GetOpenTypeString with shorter labels; unlisted values also fall back to
        /// "Anyone can join".
        /// </summary>
        public static string GetOpenTypeShortString(enGuildOpenType openType)
        {
            string openTypeStr = "Anyone can join";
            switch (openType)
            {
                case enGuildOpenType.GuildOpenType_Everyone: openTypeStr = "Anyone can join"; break;
                case enGuildOpenType.GuildOpenType_Close: openTypeStr = "Closed"; break;
                case enGuildOpenType.GuildOpenType_NeedVerify: openTypeStr = "Require approval"; break;
            }
            return openTypeStr;
        }
        public enGuildOpenType m_openType { get; set; }
        /// <summary>
        /// Guild_Nobody is what GetMemberType returns for a uuid that is not in the member list.
        /// </summary>
        public enum enMemberType
        {
            Guild_Nobody = 0,
            Guild_Master,
            Guild_Manager,
            Guild_Player,
        }
        /// <summary>
        /// Guild_Nobody and any unlisted value fall through to the "Member" default, so a
        /// non-member gets the same label as a plain member.
        /// </summary>
        public static string GetMemberTypeString(enMemberType memberType)
        {
            string memberTypeStr = "Member";
            switch (memberType)
            {
                case enMemberType.Guild_Manager: memberTypeStr = "Officer"; break;
                case enMemberType.Guild_Master: memberTypeStr = "Commander"; break;
                case enMemberType.Guild_Player: memberTypeStr = "Member"; break;
            }
            return memberTypeStr;
        }
        public enum TaskRule
        {
            RuleType_Glory = 1,
            RuleType_KillCount = 2,
            RuleType_KOHScore = 3,
            RuleType_BombCount = 4,
        }
        /// <summary>
        /// Unlike the other label helpers, an unlisted rule returns an empty string rather than a
        /// default label.
        /// </summary>
        public static string GetTaskRuleTypeString(TaskRule taskRule)
        {
            string taskRuleStr = string.Empty;
            switch (taskRule)
            {
                case TaskRule.RuleType_Glory: taskRuleStr = "Total Glory"; break;
                case TaskRule.RuleType_KillCount: taskRuleStr = "Total Kills"; break;
                case TaskRule.RuleType_KOHScore: taskRuleStr = "Total Score"; break;
                case TaskRule.RuleType_BombCount: taskRuleStr = "Total Bomb"; break;
            }
            return taskRuleStr;
        }
        public class Task
        {
            public GamePlayMode mPlayMode;
            public TaskRule mRule;
            public string mTargetId;
            public long mEndTime;
            public int mMyScore;
            public int mOtherScore;
			public int mMyMaxChallengeCount = 2;
			public string challengeGuildId;
            /// <summary>
            /// True only when a target is set and equals challengeGuildId; a null or empty
            /// mTargetId returns false even if challengeGuildId is empty too.
            /// </summary>
            public bool IsTargetActive()
            {
                if (string.IsNullOrEmpty(mTargetId)) return false;
                return mTargetId == challengeGuildId;
            }
        }
        public class GuildMemberInfo
        {
            public string uuid;
            public string name;
            public enMemberType type;
            public int score;
            public Avatar.AvatarType avtType;
            public string country;
        }

        /// <summary>
        /// Comparison for List.Sort that puts higher scores first: a larger l.score returns -1 so l
        /// sorts ahead, and equal scores return 0 with no guaranteed order between them.
        /// </summary>
        public static int CompareScore(GuildMemberInfo l, GuildMemberInfo r)
        {
            if (l.score < r.score)
                return 1;

            if (l.score > r.score)
                return -1;

            return 0;
        }
        /// <summary>
        /// Perks are numbered from 1 upward, and CheckGuildReward treats each value as the guild
        /// level that unlocks it.
        /// </summary>
        public enum GuildReward
        {
            ExpAdd = 1,
            GoldAdd,
            HitRateAdd,
            EvasionAdd,
            RevivalTimeReduce,
            AttackDamageAdd,
            ShieldAdd,
            HpAdd,
            CritAttackAdd,
            GuildWing,
        }
        /// <summary>
        /// Unlocked when Level is at least the enum value. For example, Level 3 unlocks ExpAdd (1),
        /// GoldAdd (2) and HitRateAdd (3) but not EvasionAdd (4), and GuildWing needs Level 10.
        /// </summary>
        public bool CheckGuildReward(GuildReward reward)
        {
            return Level >= (int)reward;
        }
        /// <summary>
        /// Members returns this same list, so replacing it through either one changes what every
        /// lookup below scans.
        /// </summary>
        public List<GuildMemberInfo> m_lsMembers = new List<GuildMemberInfo>();
        public List<Task> m_lsChallenges = new List<Task>();
        private string m_Id = string.Empty;
        public string ID
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        private string m_OuterDesc = string.Empty;
        public string OuterDesc
        {
            get { return m_OuterDesc; }
            set { m_OuterDesc = value; }
        }
        private string m_innerDesc = string.Empty;
        public string InnerDesc
        {
            get { return m_innerDesc; }
            set { m_innerDesc = value; }
        }

        /// <summary>
        /// Starts at 1 and sets the member capacity, the officer cap and the unlocked rewards.
        /// </summary>
        private int m_Level = 1;
        public int Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }
        private int mTotalScoreToNextLevel = 5000;
        public int TotalScoreToNextLevel
        {
            get { return mTotalScoreToNextLevel; }
            set { mTotalScoreToNextLevel = value; }
        }

        private int m_Score;
        public int Score
        {
            get { return m_Score; }
            set { m_Score = value; }
        }

        private long mShieldEndTime;
        public long ShieldEndTime
        {
            get { return mShieldEndTime; }
            set { mShieldEndTime = value; }
        }

        /// <summary>
        /// Each expansion adds 2 member slots through GetExpansionMemberCount and raises the next
        /// price in GetExpansionCrystal.
        /// </summary>
        private int m_ExpansionCount = 0;
        public int ExpansionCount
        {
            get { return m_ExpansionCount; }
            set { m_ExpansionCount = value; }
        }
        /// <summary>
        /// Price of the next expansion is 50 * (count + 1) for counts 0 to 9 (0 gives 50, 9 gives
        /// 500). Count 10 and any other value, a negative one included, gives 10000.
        /// </summary>
        public int GetExpansionCrystal()
        {
            int productCrystal = 50;
            switch (m_ExpansionCount)
            {
                case 0: productCrystal = 50; break;
                case 1: productCrystal = 100; break;
                case 2: productCrystal = 150; break;
                case 3: productCrystal = 200; break;
                case 4: productCrystal = 250; break;
                case 5: productCrystal = 300; break;
                case 6: productCrystal = 350; break;
                case 7: productCrystal = 400; break;
                case 8: productCrystal = 450; break;
                case 9: productCrystal = 500; break;
                case 10: productCrystal = 10000; break;
                default: productCrystal = 10000; break;
            }

            return productCrystal;
        }
        /// <summary>
        /// Adds 2 slots per expansion. This value is not clamped, while the level part in
        /// GetMemberCountOfLevel is.
        /// </summary>
        public int GetExpansionMemberCount()
        {
            int memberCount = ExpansionCount * 2;
            return memberCount;
        }
		public const int MaxChallengeUserBoughtCount = 2;
        /// <summary>
        /// Also used as the base slot count and as the level cap in GetMemberCountOfLevel.
        /// </summary>
        public const int MaxExpansionCount = 10;
        /// <summary>
        /// Gives 10 base slots plus 2 per level, with the level clamped to 0..10, so the result
        /// runs from 10 to 30. For example, Level 1 gives 12 and Level 15 gives 30.
        /// </summary>
        private int GetMemberCountOfLevel()
        {
            int maxMemberCount = 12;
            maxMemberCount = MaxExpansionCount + Mathf.Clamp(m_Level, 0, MaxExpansionCount) * 2;
            return maxMemberCount;
        }
        /// <summary>
        /// The member cap is the level capacity plus the expansion slots; for example, Level 3 with
        /// 2 expansions gives 10 + 6 + 4 = 20.
        /// </summary>
        public int GetMaxMemberCount()
        {
            int memberCountOfLevel = GetMemberCountOfLevel();
            int expansionMemberCount = GetExpansionMemberCount();
            int maxMemberCount = memberCountOfLevel + expansionMemberCount;

           return maxMemberCount;
        }
        /// <summary>
        /// The officer cap rises from 1 at level 1 to 7 at levels 9 and 10; any level outside 1..10
        /// keeps the starting value of 1.
        /// </summary>
        public int GetMaxManagerCount()
        {
            int maxManagerCount = 1;
            switch (m_Level)
            {
                case 1: maxManagerCount = 1; break;
                case 2: case 3: maxManagerCount = 2; break;
                case 4: case 5: maxManagerCount = 3; break;
                case 6: maxManagerCount = 4; break;
                case 7: maxManagerCount = 5; break;
                case 8: maxManagerCount = 6; break;
                case 9: case 10: maxManagerCount = 7; break;
            }
            return maxManagerCount;
        }
        /// <summary>
        /// Counts only Guild_Manager entries, so the Guild_Master is not counted, and reports full
        /// once that count reaches GetMaxManagerCount. At Level 1 a single officer already fills
        /// it.
        /// </summary>
        public bool IsManagerFull()
        {
            int currentManagerCount = 0;
            for (int i = 0; i < m_lsMembers.Count; i++)
            {
                if (m_lsMembers[i].type == enMemberType.Guild_Manager)
                {
                    currentManagerCount += 1;
                }
            }

            return (currentManagerCount >= GetMaxManagerCount());
        }
		/// <summary>
		/// Stored apart from m_lsMembers.Count; this class never sets it.
		/// </summary>
		public int miMemberCount;

        private long mlRecruitEndTime;
        public long RecruitEndTime
        {
            get { return mlRecruitEndTime; }
            set { mlRecruitEndTime = value; }
        }

        private float m_fCombatPower;
        public float CombatPower
        {
            get { return m_fCombatPower; }
            set { m_fCombatPower = value; }
        }

        /// <summary>
        /// Returns the uuid of the first Guild_Master found, or an empty string rather than null
        /// when no member holds that rank.
        /// </summary>
        public string GetMasterId()
        {
            for (int i = 0; i < m_lsMembers.Count; i++)
            {
                if (m_lsMembers[i].type == enMemberType.Guild_Master)
                {
                    return m_lsMembers[i].uuid;
                }
            }

            return string.Empty;
        }
        public string m_MasterName;


        /// <summary>
        /// Hands out the list itself, so adding or removing through it changes the guild's own
        /// member list.
        /// </summary>
        public List<GuildMemberInfo> Members
        {
            get
            {
                return m_lsMembers;
            }
            set
            {
                m_lsMembers = value;
            }
        }
        public List<Task> Challenges
        {
            get
            {
                return m_lsChallenges;
            }
            set
            {
            	m_lsChallenges = value;
                foreach(Task t in m_lsChallenges)
                { 
                }
            }
        }

        /// <summary>
        /// Matches uuid by exact, case-sensitive string equality. The first match wins, and an
        /// unknown uuid gives Guild_Nobody.
        /// </summary>
        public enMemberType GetMemberType(string uuid)
        {
            for (int i = 0; i < m_lsMembers.Count; i++)
            {
                if(m_lsMembers[i].uuid == uuid)
                {
                    return m_lsMembers[i].type;
                }
            }

            return enMemberType.Guild_Nobody;
        }
		/// <summary>
		/// Returns the member object itself, not a copy, so changes to it change the guild's data;
		/// returns null when no uuid matches.
		/// </summary>
		public GuildMemberInfo GetMemberInfo( string memberId )
		{
			for(int i=0;i<m_lsMembers.Count;i++)
			{
				if( m_lsMembers[i].uuid == memberId )
				{
					return m_lsMembers[i];
				}
			}
			return null;
		}
        public int m_iGuildIconIndex;
        public int m_iGuildIconColorIndex;
        public int m_iGuildIconBgIndex;
        public int m_iGuildIconBgColorIndex;
    }
}
