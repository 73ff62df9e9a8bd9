/*
 * Holds talent data. TalentInfo is the full record with display, unlock and cost fields, while
 * Talent keeps only the type, level and value copied from one record. The enum groups types by
 * numeric range, and IsSpecial classifies a talent by comparing its type number against a single
 * boundary.
 */
using System.Xml.Serialization;

namespace BrariVex
{
    /// <summary>
    /// 天赋类
    /// </summary>
    public class Talent
    {
        public class TalentInfo
        {
            public string m_Name;				// 天赋名称
            public enTalentType m_TalentType;	// 天赋类型
            public int m_TalentLevel = 1;			// 天赋等级
            public float m_TalentValue = 0;

            public int m_UnlockLevel = 0;		// 解锁需要等级
            public string m_IconName = string.Empty;		// 天赋图标
            public int m_UnlockCrystal = 0;		// 解锁获得钻石

            public int m_TalentUpgradeGold = 0;		// 升级所需金币

            public string m_FunnyDesc;	//天赋Funny描述
            public string m_Introduction;//天赋介绍
            public string m_LevelDesc;	//天赋等级描述

        }

        public enum enTalentType
        {
            /// <summary>
            /// Members after an explicit value count up from it: 101 to 104 here, 202 to 204 after
            /// 201, and 302 to 304 after 301.
            /// </summary>
            enTalent_Start = 100,  		// 100

            enTalent_LiChang,				// 力场
            enTalent_DanJiaKuoRong,			// 弹夹扩容	
            enTalent_LengXue,
            enTalent_ZhiJue,

            enTalent_KuaiSuHuiFu = 201,		// 快速回复
            enTalent_ZengFu,				// 增幅
            enTalent_ShaLu,					// 杀戮	
            enTalent_KuaiShou,

            enTalent_BaoPoDaShi = 301,		// 爆破大师
            enTalent_GongChengShi,			// 工程师
            enTalent_NengLiangLiChang,		// 能量力场
            enTalent_HuangJinBiaoKe,		// 黄金标科

            // 特殊天赋
            enTalent_Separate = 1000,

            /// <summary>
            /// These continue from 1000, so they are 1001 to 1004.
            /// </summary>
            enTalent_PiCaoRouHou,
            enTalent_PoFuChengZhou,
            enTalent_ChuanJiaDan,
            enTalent_FengXiWu,

            enTalent_Last = 5001,

			/// <summary>
			/// These run from 10000 to 10005 and also fall above the special boundary.
			/// </summary>
			enTalent_HuoLiChoneXian = 10000,	// 火力冲线
			enTalent_JieNeng,					// 节能
			enTalent_JiaShiZhuanJing,			// 加时专精
			enTalent_CiSha,						// 刺杀
			enTalent_YouYi,						// 诱饵
			enTalent_JinXiangJiang,				// 金香蒋
        }

        private enTalentType m_TalentType;	// 天赋类型
        private float m_TalentValue;
        private int m_TalentLevel = 1;		// 天赋等级。

        /// <summary>
        /// Only three fields are copied; name, icon, unlock, cost and description data stay in the
        /// TalentInfo. A null record throws on the first read.
        /// </summary>
        public Talent(TalentInfo talentInfo)
        {
            this.m_TalentType = talentInfo.m_TalentType;
            this.m_TalentLevel = talentInfo.m_TalentLevel;
            this.m_TalentValue = talentInfo.m_TalentValue;
        }

        public enTalentType TalentType
        {
            get { return m_TalentType; }
            set { m_TalentType = value; }
        }
        public int TalentLevel
        {
            get { return m_TalentLevel; }
            set { m_TalentLevel = value; }
        }
        public float TalentValue
        {
            get { return m_TalentValue; }
            set { m_TalentValue = value; }
        }


        public bool IsSpecial()
        {
            int value = (int)m_TalentType;
            // The cut is at 1001, not at enTalent_Separate: 1000 is not special, while 1001 to
            // 1004, 5001 and 10000 to 10005 are.
            if (value >= (int)enTalentType.enTalent_PiCaoRouHou)
                return true;

            return false;
        }
    }
}
