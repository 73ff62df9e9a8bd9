/*
 * Holds a character's profession type, avatar type, avatar level, weapon category and weapon level
 * as plain settable values. The type-based constructor fetches the matching ProfessionInfo from
 * the data config reached through ConfigManager, then fills the fields exactly as the info-based
 * constructor does. Neither constructor keeps a reference to the info object. ProfessionInfo
 * carries the per-profession config, and its two lookups scan per-level avatar and weapon arrays
 * for a matching level.
 */
using System;
using System.Linq;
using UnityEngine;
namespace BrariVex
{
    /// <summary>
    /// 角色数值类
    /// </summary>
    public class Profession
    {
        public Profession(ProfessionType profType, int avatarLevel, int weaponLevel)
        {
            // Type, avatar type and weapon category come from config, while both levels come from
            // the caller, so the levels are not checked against the info's per-level arrays here.
            ProfessionInfo profInfo = ConfigManager.Instance().GetDataConfig().GetProfessionInfo(profType);

            this.Type = profInfo.Type;
            this.AvatarType = profInfo.AvatarType;
            this.AvatarLevel = avatarLevel;
            this.WeaponCategory = profInfo.WeaponCategory;
            this.WeaponLevel = weaponLevel;
        }
        /// <summary>
        /// Copies the same fields as the other constructor but skips the config lookup, for callers
        /// that already hold a ProfessionInfo.
        /// </summary>
        public Profession(ProfessionInfo profInfo, int avatarLevel, int weaponLevel)
        {
            this.Type = profInfo.Type;
            this.AvatarType = profInfo.AvatarType;
            this.AvatarLevel = avatarLevel;
            this.WeaponCategory = profInfo.WeaponCategory;
            this.WeaponLevel = weaponLevel;
        }

        /// <summary>
        /// 职业类型
        /// </summary>
        public ProfessionType Type { get; set; }

        /// <summary>
        /// 角色类型
        /// </summary>
        public Avatar.AvatarType AvatarType { get; set; }

        /// <summary>
        /// 角色等级
        /// </summary>
        public int AvatarLevel { get; set; }

        /// <summary>
        /// 武器类别
        /// </summary>
        public WeaponCategory WeaponCategory { get; set;}

        /// <summary>
        /// 武器等级
        /// </summary>
        public int WeaponLevel { get; set; }
        

        /// <summary>
        /// 职业类型
        /// </summary>
        public enum ProfessionType
        {
            None                        = 0,    // 无
            Profession_001              = 1,
            Profession_002              = 2,
            Profession_003              = 3,
            Profession_004              = 4,
            Profession_005              = 5,
            Profession_006              = 6,
            Profession_007              = 7,
            Profession_008              = 8,
            Profession_009              = 9,
            Profession_010              = 10,
            /// <summary>
            /// Sits one past Profession_010; with None at 0, the numbered professions span values 1
            /// through 10.
            /// </summary>
            Profession_End              = 11, 
        }
        /// <summary>
        /// 职业信息
        /// </summary>
        public class ProfessionInfo
        {
            public ProfessionType Type;
            public Avatar.AvatarType AvatarType;
            public Avatar.AvatarInfo[] AvatarInfos;
            
            public WeaponCategory WeaponCategory;
            public WeaponInfo[] WeaponInfos;

            public string IconImage;
            public string IconImageAvatar;
            public string Description;

            public Int32 UnlockLevel;
            public Int32 UnlockLeagueLevel;
            public bool m_bIsGift;
            public bool m_bSellEnd;
            public DateTime m_SellEndTime;
            public bool mbReplaceCommonSkill = false;

            /// <summary>
            /// 通过等级获取角色信息
            /// </summary>
            /// <param name="level">等级</param>
            /// <returns>角色信息</returns>
            public Avatar.AvatarInfo GetAvatarInfo(int level)
            {
                // Returns the first entry whose m_AvtLevel equals level, or the default value when
                // none matches, so with duplicate levels the later entries are never reached. For
                // example, level 3 against entries for levels 1 and 2 gives the default.
                return AvatarInfos.FirstOrDefault(info => info.m_AvtLevel == level);
            }

            /// <summary>
            /// 通过等级获取武器信息
            /// </summary>
            /// <param name="level">等级</param>
            /// <returns>武器信息</returns>
            public WeaponInfo GetWeaponInfo(int level)
            {
                // Same first-match rule on m_WeaponLevel; an unmatched level gives the default
                // value.
                return WeaponInfos.FirstOrDefault(info => info.m_WeaponLevel == level);
            }
        }
    }

}
