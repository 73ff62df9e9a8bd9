using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// An armour suit (avatar) at one level, read from the avatar or profession table.
    /// </summary>
    public class Avatar
    {
        /// <summary>
        /// The numbers are the Type values of the avatar and profession tables. Null, None,
        /// Invalid, INVALID and AvatarType_None are one value: the names differ between callers.
        /// </summary>
        public enum AvatarType
        {
            Null = 0, None = Null, Invalid = Null, INVALID = Null, AvatarType_None = Null,
            Avatar_001 = 1, Avatar_002, Avatar_003, Avatar_004, Avatar_005, Avatar_006, Avatar_007,
            Avatar_008, Avatar_009, Avatar_010, Avatar_011, Avatar_012, Avatar_013, Avatar_014,
            Avatar_015, Avatar_016, Avatar_017, Avatar_018, Avatar_019, Avatar_020, Avatar_021,
            Avatar_ALL = 1000,
        }

        public enum AvatarPartType
        {
            Suit = 0,
        }

        /// <summary>
        /// Skin of the model: the plain one, or the team colour in a team battle.
        /// </summary>
        public enum BattleTypeForAvatar
        {
            Normal = 0,
            Blue,
            Red,
        }

        /// <summary>
        /// Avatar level at which a named special property opens.
        /// </summary>
        public enum AvatarSpecilProperty
        {
            eBornItemRate = 0,
        }

        public class AvatarInfo
        {
            public AvatarType m_AvtType;
            public AvatarPartType m_AvtPartType;
            public int m_AvtLevel;
            public string m_AvtName = string.Empty;
            public string m_AvtTextName = string.Empty;
            public string m_AvtModelName = string.Empty;
            public string m_IconName = string.Empty;
            public string m_Introduction = string.Empty;
            public string m_WeaknessIntroduction = string.Empty;
            public string[] m_arrLevelDesc = new string[0];
            public int m_UnlockLevel;
            public int m_UnlockGold;
            public int m_UnlockCrystal;
            public int m_Gold;
            public int m_Crystal;
            public int m_Obsidian;
            public bool isDiscount;
            public float discountValue = 1.0f;
            public float[] upgradePropAddPer;
            public bool m_bIsGift;
            public bool m_bSellEnd;
            public DateTime m_SellEndTime;
            public float m_Hp;
            public float m_Shield;
            public float m_ShieldRestoreTimeLimit;
            public float m_ShieldRestorePercent;
        }

        private AvatarType m_Type;
        private int m_Level;
        private AvatarInfo m_Info;

        /// <summary>
        /// The info is looked up in the tables; it stays null for a type or level they lack.
        /// </summary>
        public Avatar(AvatarType type, int level = 0)
        {
            m_Type = type;
            m_Level = level;
            m_Info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(type, level);
        }

        public Avatar(AvatarInfo info)
        {
            m_Type = info.m_AvtType;
            m_Level = info.m_AvtLevel;
            m_Info = info;
        }

        public AvatarType AvtType { get { return m_Type; } }
        public int AvtLevel { get { return m_Level; } }
        public string AvtName { get { return m_Info.m_AvtName; } }
        public float HP { get { return m_Info.m_Hp; } }
        public float Shield { get { return m_Info.m_Shield; } }
        public float ShieldRestorePercent { get { return m_Info.m_ShieldRestorePercent; } }
        public float ShieldRestoreTimeLimit { get { return m_Info.m_ShieldRestoreTimeLimit; } }

        /// <summary>
        /// Instantiates the model prefab "Avatar/&lt;Model&gt;", or "Avatar/&lt;Model&gt;_Blue" / "_Red"
        /// for a team skin.
        /// </summary>
        public GameObject CreateGameObject(BattleTypeForAvatar battleType)
        {
            string path = "Avatar/" + m_Info.m_AvtModelName;
            if (battleType != BattleTypeForAvatar.Normal)
            {
                path += "_" + battleType.ToString();
            }
            return GameObject.Instantiate(Resources.Load(path)) as GameObject;
        }

        /// <summary>
        /// True when an avatar of type owner at level ownerLevel has the property that avatar type
        /// gets at level propertyLevel. Avatar_007 also has the properties it drew on upgrades
        /// (the local player's GetSpecialAvatarDynProperty).
        /// </summary>
        public static bool CheckAvatarSpecialProperty(AvatarType type, int propertyLevel, AvatarType owner, int ownerLevel)
        {
            if (owner == type)
            {
                return ownerLevel >= propertyLevel;
            }
            if (owner == AvatarType.Avatar_007 && GameApp.GetInstance().GetGameData() != null)
            {
                foreach (KeyValuePair<int, KeyValuePair<int, AvatarType>> pair in GameApp.GetInstance().GetGameData().GetSpecialAvatarDynProperty())
                {
                    if (pair.Key <= ownerLevel && pair.Value.Key == propertyLevel && pair.Value.Value == type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
