/*
 * Holds the player's state as one partial class. Ownership maps (weapons, avatars, skills, props,
 * professions) map each type to its owned level, and three equip sets, indexed by EquipSetSlot,
 * copy those levels into their slots. Buy methods fill the maps, Upgrade methods raise a level and
 * push it into every set element of that type, and Equip methods refuse anything not owned.
 * Currencies sit in SafeInteger wrappers; outside Init and LoadData only the Add and Reduce
 * methods change them. Init must run before LoadData, because LoadData restores progress into the
 * task list that Init builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

namespace BrariVex
{
    /// <summary>
    /// The player's save and state: level, currencies, owned and equipped items per equip set,
    /// statistics, tasks, and the per-session values of the current battle. Init builds a new
    /// player from the tables; GetDataToString/LoadData turn the saved part into the encrypted
    /// string that GameClient.SetUserData sends, and back.
    /// </summary>
    public partial class GameData
    {
        /// <summary>
        /// Init gives a new player this gold and the crystal count below; LoadData then replaces
        /// both with the saved balances.
        /// </summary>
        public const int InitGold = 1000;
        public const int InitCrystal = 10;
        /// <summary>
        /// GetNName cuts a room user name at the first occurrence of this marker and drops the
        /// marker and everything after it.
        /// </summary>
        private const string NetNameMarker = "[Ma!cA@d#dres]";

        /// <summary>
        /// Skill type to level in slot order; an int index gives the n-th entry.
        /// </summary>
        public class SkillLevelDictionary : Dictionary<Skill.enSkillType, int>
        {
            /// <summary>
            /// ElementAt walks the dictionary from its start on every call, so one lookup costs up
            /// to Count steps. An index outside 0..Count-1 throws.
            /// </summary>
            public KeyValuePair<Skill.enSkillType, int> this[int index]
            {
                get { return this.ElementAt(index); }
            }
        }

        /// <summary>
        /// One store purchase recorded by AddIAPTransactionInfo. The list is serialized into the
        /// save as these objects, so the public field names are the JSON keys, and renaming one
        /// loses that value from existing saves.
        /// </summary>
        public class IAPTransactionInfo
        {
            public string key, identifier, receipt, signature, random;
            public int rat, ratA, ratB;
        }

        // session state, not saved
        public string DeviceID = string.Empty;
        public string UUID = string.Empty;
        public int bp;
        /// <summary>
        /// CheckGuildReward and AddGuildWelfare read this. Null, or a guild with an empty ID, turns
        /// every guild bonus off.
        /// </summary>
        public Guild Guild;
        public GamePlayMode CurPlayMode = GamePlayMode.Local;
        public int CurBattleMapIndex;
        public bool PrivateRoom;
        public bool FinishBattle;
        public bool m_bEscapeBattle;
        public bool mbLearnFirstBattle;
        public int m_LastLevelBeforeBattle;
        public DailyTask m_CurDailyTask;
        public Guild.Task CurGuildTask;
        public NetworkGameData m_NetworkGameData = new NetworkGameData();
        /// <summary>
        /// Set by the Buy methods when bSave is true, and by CollectKillExp and
        /// DoSomethingAfterIapPurchase. The Add methods save at once instead of setting this.
        /// </summary>
        public bool Dirty;

        // room server; the host may point these elsewhere
        public string m_GameServerAddress = string.Empty;
        /// <summary>
        /// The reserved IP and the port list start with these values. GetGameServerPortList hands
        /// out a copy, so a caller's changes never reach the stored ports.
        /// </summary>
        public string m_GameServerReservedIp = "127.0.0.1";
        public List<int> m_GameServerPortList = new List<int> { 9933 };
        public int m_GameServerGroupDelta = 0;

        // saved state
        public string NetPlayerName = string.Empty;
        public string CountryName = "global";
        public EquipSetSlot CurrentEquipSlot = EquipSetSlot.Normal;
        public int mLearnMaxStage;
        public int mLearnStageRecordCount;
        public int LotteryCount;
        /// <summary>
        /// HandleTaskMessage adds one per kill message. Like the currencies it lives in a
        /// SafeInteger, and it is saved as a plain int.
        /// </summary>
        public SafeInteger TotalKillCount = new SafeInteger();
        public SafeInteger TotalWinBattleCount = new SafeInteger();

        /// <summary>
        /// Starts at 1 and, outside Init and LoadData, only AddExp raises it. m_Exp is the progress
        /// inside the current level, not a lifetime total.
        /// </summary>
        private uint m_Level = 1;
        private float m_Exp;
        private SafeInteger m_Gold = new SafeInteger();
        private SafeInteger m_Crystal = new SafeInteger();
        private SafeInteger m_Voucher = new SafeInteger();
        private SafeInteger m_Obsidian = new SafeInteger();
        private SafeInteger m_HalloweenCake = new SafeInteger();
        private int m_BoughtTalentPoint;
        /// <summary>
        /// Each flag is set only by its Unlock method and reset only by Init; the Equip methods do
        /// not check them.
        /// </summary>
        private bool m_WeaponSlot2Unlock, m_WeaponSlot3Unlock, m_SkillSlot2Unlock;
        private bool m_ChristPackIapBought, m_ProPackIapBought, m_bLocalCracked;
        private int m_IapBuyCount;
        /// <summary>
        /// Sum of the dollar arguments that DoSomethingAfterIapPurchase counted. It is saved as a
        /// double and read back as a float.
        /// </summary>
        private float m_IapBuyTotalValue;
        /// <summary>
        /// Holds the id of a once-only pack just passed by CheckBuyOnlyOnceIap, or empty.
        /// DoSomethingAfterIapPurchase consumes it and empties it, so for one purchase the two
        /// calls must come in that order. It is not saved.
        /// </summary>
        private string m_PendingOnceIap = string.Empty;
        /// <summary>
        /// Owned weapon category to owned level. Every Equip and Get method checks ownership here.
        /// UpgradeWeapon updates the equip sets too, so the levels copied into them follow this
        /// map.
        /// </summary>
        private Dictionary<WeaponCategory, int> m_Weapons = new Dictionary<WeaponCategory, int>();
        /// <summary>
        /// End of each rental in seconds. A category here is also in m_Weapons until
        /// RemoveEndedHires drops both together.
        /// </summary>
        private Dictionary<WeaponCategory, long> m_WeaponHires = new Dictionary<WeaponCategory, long>();
        /// <summary>
        /// GetSpecialWeapons returns this dictionary itself, so changes made through it are what
        /// the save writes as category,level pairs.
        /// </summary>
        private Dictionary<WeaponCategory, int> m_SpecialWeapons = new Dictionary<WeaponCategory, int>();
        private Dictionary<Avatar.AvatarType, int> m_Avatars = new Dictionary<Avatar.AvatarType, int>();
        /// <summary>
        /// Keyed by the even Avatar_007 level that made the draw; the pair's key repeats that same
        /// level.
        /// </summary>
        private Dictionary<int, KeyValuePair<int, Avatar.AvatarType>> m_AvatarDynProperty = new Dictionary<int, KeyValuePair<int, Avatar.AvatarType>>();
        private Dictionary<Skill.enSkillType, int> m_Skills = new Dictionary<Skill.enSkillType, int>();
        private List<Props.enPropsType> m_Props = new List<Props.enPropsType>();
        /// <summary>
        /// Two-element arrays: [0] is the avatar level and [1] the weapon level. GetProfession,
        /// BuyProfession and the save all rely on this order.
        /// </summary>
        private Dictionary<Profession.ProfessionType, int[]> m_Professions = new Dictionary<Profession.ProfessionType, int[]>();
        /// <summary>
        /// Indexed by (int)EquipSetSlot: 0 is Normal, 1 and 2 are the profession sets. NewEquipSets
        /// builds them in that order and GetEquipSet relies on it.
        /// </summary>
        private EquipSet[] m_EquipSets = NewEquipSets();
        /// <summary>
        /// Counters per statistic type. A missing key reads as 0 in AddNBattleStatisticsOnce and
        /// GetKDValue.
        /// </summary>
        private Dictionary<NetworkGameData.NBattleStatistics, int> m_NBattleStatistics = new Dictionary<NetworkGameData.NBattleStatistics, int>();
        /// <summary>
        /// Built once by Init from the task table. LoadData only updates tasks already in this
        /// list, so a saved task type the table no longer has is dropped.
        /// </summary>
        private List<Task> m_Tasks = new List<Task>();
        private List<DailyTask> m_DailyTasks = new List<DailyTask>();
        /// <summary>
        /// Challenge target id to a three-long record. The end time is later compared as
        /// milliseconds against a clock in seconds.
        /// </summary>
        private Dictionary<string, long[]> m_GuildChallenges = new Dictionary<string, long[]>();
        private List<IAPTransactionInfo> m_IAPTransactions = new List<IAPTransactionInfo>();

        /// <summary>
        /// Fetched from ConfigManager on every access, so each call uses whatever DataConfig it
        /// returns at that moment. Values already copied out of older tables are renewed by
        /// ReloadDataConfig.
        /// </summary>
        private static DataConfig Config
        {
            get { return ConfigManager.Instance().GetDataConfig(); }
        }

        #region new player
        /// <summary>
        /// Resets everything to a new player: level 1, the starting currencies, and every weapon,
        /// avatar and skill whose level-0 table entry costs nothing and needs no level, equipped in
        /// the Normal set. DeviceID and Guild are cleared too.
        /// </summary>
        public void Init()
        {
            DataConfig cfg = Config;
            DeviceID = string.Empty;
            UUID = string.Empty;
            Guild = null;
            NetPlayerName = string.Empty;
            CountryName = "global";
            CurPlayMode = GamePlayMode.Local;
            m_CurDailyTask = null;
            CurGuildTask = null;
            m_Level = 1;
            m_Exp = 0;
            m_Gold.Set(InitGold);
            m_Crystal.Set(InitCrystal);
            m_Voucher.Set(0);
            m_Obsidian.Set(0);
            m_HalloweenCake.Set(0);
            TotalKillCount.Set(0);
            TotalWinBattleCount.Set(0);
            // A chained assignment: all five counters become 0.
            m_BoughtTalentPoint = LotteryCount = mLearnMaxStage = mLearnStageRecordCount = m_IapBuyCount = 0;
            m_IapBuyTotalValue = 0;
            m_WeaponSlot2Unlock = m_WeaponSlot3Unlock = m_SkillSlot2Unlock = m_EquipSlot3Unlock = false;
            m_ChristPackIapBought = m_ProPackIapBought = m_bLocalCracked = false;
            m_Weapons.Clear();
            m_WeaponHires.Clear();
            m_SpecialWeapons.Clear();
            m_Avatars.Clear();
            m_AvatarDynProperty.Clear();
            m_Skills.Clear();
            m_Props.Clear();
            m_Professions.Clear();
            m_NBattleStatistics.Clear();
            m_DailyTasks.Clear();
            m_GuildChallenges.Clear();
            m_IAPTransactions.Clear();
            CurrentEquipSlot = EquipSetSlot.Normal;
            // New set objects replace the old ones instead of clearing them. An EquipSet reference
            // held elsewhere therefore keeps the previous player's data.
            m_EquipSets = NewEquipSets();
            EquipSet normal = m_EquipSets[0];

            // A weapon is free when its level-0 entry costs nothing in every currency, needs level
            // 1 at most, and is neither rental nor gift. The first free weapon in table order
            // fills the first slot; later ones are only owned. ContainsKey stops a second table
            // row of the same category from being taken.
            foreach (WeaponInfo info in cfg.m_listWeaponInfo)
            {
                if (info.m_WeaponLevel == 0 && info.buyMoney == 0 && info.buyCrystal == 0 && info.buyObsidian == 0 && info.buyVoucher == 0
                    && info.unlockLevel <= 1 && !info.m_bIsHire && !info.m_bIsGift && !m_Weapons.ContainsKey(info.category))
                {
                    m_Weapons[info.category] = 0;
                    if (normal.Weapons[0].eType == WeaponCategory.NoWeapon)
                    {
                        normal.EquipWeapon(WeaponSlot.First, info.category, 0);
                    }
                }
            }
            // Free avatars follow the same rule. The first one in table order is equipped in the
            // Normal set, and the rest are only owned at level 0.
            foreach (Avatar.AvatarInfo info in cfg.m_listAvatarInfo)
            {
                if (info.m_AvtLevel == 0 && info.m_Gold == 0 && info.m_Crystal == 0 && info.m_Obsidian == 0
                    && info.m_UnlockLevel <= 1 && !info.m_bIsGift && !m_Avatars.ContainsKey(info.m_AvtType))
                {
                    m_Avatars[info.m_AvtType] = 0;
                    if (normal.Avatar.eType == Avatar.AvatarType.Null)
                    {
                        normal.EquipAvatar(info.m_AvtType, 0);
                    }
                }
            }
            // Skills must also have no unlock gold or crystal. Roll and Sprint are owned but never
            // go into SkillSlot.First; the first other free skill fills that slot.
            foreach (Skill.SkillInfo info in cfg.m_SkillInfos)
            {
                if (info.m_Level == 0 && info.m_BuyGold == 0 && info.m_BuyCrystal == 0 && info.m_BuyObsidian == 0
                    && info.m_UnlockGold == 0 && info.m_UnlockCrystal == 0 && info.m_UnlockLevel <= 1 && !m_Skills.ContainsKey(info.m_Type))
                {
                    m_Skills[info.m_Type] = 0;
                    if (info.m_Type != Skill.enSkillType.Skill_Roll && info.m_Type != Skill.enSkillType.Skill_Sprint
                        && normal.Skills[EquipSet.SlotSkillStart].eType == Skill.enSkillType.None)
                    {
                        normal.EquipSkill(SkillSlot.First, info.m_Type, 0);
                    }
                }
            }
            // Gets one task per table id that TaskFactory turns into a task; an id it returns null
            // for is skipped. LoadData restores saved progress into these objects, which is why
            // Init must come first.
            m_Tasks.Clear();
            foreach (DataConfig.TaskData data in cfg.m_TaskInfos)
            {
                Task task = TaskFactory.CreateTask((Task.enTaskType)data.m_Id);
                if (task != null)
                {
                    m_Tasks.Add(task);
                }
            }
        }

        /// <summary>
        /// After a table update: talents take the new values, daily tasks the new task infos.
        /// </summary>
        public void ReloadDataConfig()
        {
            // Each talent is replaced by one that EquipSet.CreateTalent builds from its type and
            // level, so values held in the old objects give way to the current tables.
            foreach (EquipSet set in m_EquipSets)
            {
                for (int i = 0; i < set.Talents.Count; ++i)
                {
                    set.Talents[i] = EquipSet.CreateTalent(set.Talents[i].TalentType, set.Talents[i].TalentLevel);
                }
            }
            // Runs after the talents, so the daily tasks pick up the new task infos and keep the
            // progress of tasks whose type and start time still exist.
            RefreshDailyTask();
        }
        #endregion

        #region level and currencies
        public uint Level { get { return m_Level; } }
        public float Exp { get { return m_Exp; } }
        /// <summary>
        /// These getters read through SafeInteger. Outside Init and LoadData, only the Add and
        /// Reduce methods below change the balances.
        /// </summary>
        public int Gold { get { return m_Gold.Get(); } }
        public int Crystal { get { return m_Crystal.Get(); } }
        public int Voucher { get { return m_Voucher.Get(); } }
        public int Obsidian { get { return m_Obsidian.Get(); } }
        public int HalloweenCake { get { return m_HalloweenCake.Get(); } }

        /// <summary>
        /// Experience needed to go from level-1 to level; past the last table level, the last
        /// entry's value.
        /// </summary>
        public float GetLevelUpgradeExp(uint level)
        {
            DataConfig cfg = Config;
            // A level missing from the table uses the highest key. With keys 1..50, level 60 costs
            // what level 50 costs. Keys.Max throws on an empty table.
            int l = cfg.m_LevelExpData.ContainsKey((int)level) ? (int)level : cfg.m_LevelExpData.Keys.Max();
            return cfg.GetLevelExp(l);
        }

        /// <summary>
        /// The key for going up from level L is L+1, the same convention GetLevelUpgradeExp uses.
        /// </summary>
        private void AddExp(int exp)
        {
            DataConfig cfg = Config;
            m_Exp += exp;
            // The loop lets one large gain cross several levels, and the leftover carries over.
            // Example: level 3 with 80 exp, table entries 4 = 100 and 5 = 150, add 200: 280
            // becomes 180 at level 4, then 30 at level 5. At the last table level the loop stops
            // and exp keeps growing.
            while (cfg.m_LevelExpData.ContainsKey((int)m_Level + 1) && m_Exp >= cfg.GetLevelExp((int)m_Level + 1))
            {
                m_Exp -= cfg.GetLevelExp((int)m_Level + 1);
                m_Level++;
            }
        }

        // bSave schedules a save (GameApp.Save)
        public void AddGold(int value, bool bSave = false) { Add(m_Gold, value, bSave); }
        public void AddCrystal(int value, bool bSave = false) { Add(m_Crystal, value, bSave); }
        public void AddVoucher(int value, bool bSave = false) { Add(m_Voucher, value, bSave); }
        public void AddObsidian(int value, bool bSave = false) { Add(m_Obsidian, value, bSave); }
        public void AddHalloweenCake(int value, bool bSave = false) { Add(m_HalloweenCake, value, bSave); }

        /// <summary>
        /// The Reduce methods refuse (false, nothing taken) an amount above the balance or below 0.
        /// </summary>
        public bool ReduceGold(int value) { return Reduce(m_Gold, value); }
        public bool ReduceCrystal(int value) { return Reduce(m_Crystal, value); }
        public bool ReduceVoucher(int value) { return Reduce(m_Voucher, value); }
        public bool ReduceHalloweenCake(int value) { return Reduce(m_HalloweenCake, value); }

        /// <summary>
        /// Unlike Reduce, the value is applied as given, whatever its sign. The save runs after the
        /// change, so it includes the change.
        /// </summary>
        private void Add(SafeInteger money, int value, bool bSave)
        {
            money.Set(money.Get() + value);
            if (bSave)
            {
                GameApp.GetInstance().Save();
            }
        }

        /// <summary>
        /// Example with a balance of 50: Reduce(50) leaves 0 and returns true; Reduce(51) or
        /// Reduce(-1) returns false and the balance stays 50.
        /// </summary>
        private bool Reduce(SafeInteger money, int value)
        {
            if (value < 0 || value > money.Get())
            {
                return false;
            }
            money.Set(money.Get() - value);
            return true;
        }

        /// <summary>
        /// Base kill reward scaled by the level gap: +10% per level the victim is above, -10% per
        /// level below, kept within half and double, at least 1.
        /// </summary>
        public static int GetKillGoldCount(int myLevel, int otherLevel)
        {
            return KillReward(Config.GetMiscConfigData().m_PlayerKillOneGoldBase, myLevel, otherLevel);
        }

        public static int GetKillExpCount(int myLevel, int otherLevel)
        {
            return KillReward(Config.GetMiscConfigData().m_PlayerKillOneExpBase, myLevel, otherLevel);
        }

        /// <summary>
        /// Example with base 20 and my level 5: a level-8 victim gives 1.3, so 26; a level-20
        /// victim gives 2.5, clamped to 2, so 40; a level-1 victim gives 0.6, so 12. With base 1
        /// the half factor gives 0.5, which RoundToInt takes to 0, so Max(1, ...) returns 1.
        /// </summary>
        private static int KillReward(float baseValue, int myLevel, int otherLevel)
        {
            return Mathf.Max(1, Mathf.RoundToInt(baseValue * Mathf.Clamp(1.0f + 0.1f * (otherLevel - myLevel), 0.5f, 2.0f)));
        }

        /// <summary>
        /// The Collect methods add the guild welfare bonus, credit the result and return it.
        /// </summary>
        public int CollectKillGold(int gold)
        {
            // Passes true, so every collected kill's gold is saved at once. CollectKillExp below
            // only marks Dirty.
            gold = AddGuildWelfare(gold, Guild.GuildReward.GoldAdd, WelfareEffectBuff.Type.gold);
            AddGold(gold, true);
            return gold;
        }

        public int CollectKillExp(int exp)
        {
            exp = AddGuildWelfare(exp, Guild.GuildReward.ExpAdd, WelfareEffectBuff.Type.exp);
            AddExp(exp);
            Dirty = true;
            return exp;
        }

        /// <summary>
        /// Every welfare entry whose level key is at or below the guild's level counts, so the
        /// bonuses of lower levels add up with the higher ones. Percent entries scale the base
        /// value, flat entries add as they are, and the sum is rounded once. Example: value 40 with
        /// a 10% entry and a flat 5 gives 4 + 5 = 9, so 49. Effects that are not WelfareEffectBuff,
        /// or buffs of another type, are ignored.
        /// </summary>
        private int AddGuildWelfare(int value, Guild.GuildReward reward, WelfareEffectBuff.Type type)
        {
            if (!CheckGuildReward(reward))
            {
                return value;
            }
            float add = 0;
            foreach (KeyValuePair<int, List<WelfareData>> pair in Config.welfareDictionary)
            {
                if (pair.Key > Guild.Level) continue;
                foreach (WelfareData data in pair.Value)
                {
                    WelfareEffectBuff buff = data.effect as WelfareEffectBuff;
                    if (buff != null && buff.type == type)
                    {
                        add += buff.percent ? value * buff.value / 100.0f : buff.value;
                    }
                }
            }
            return value + Mathf.RoundToInt(add);
        }
        #endregion

        #region weapons
        /// <summary>
        /// Gives the weapon at the level (a table entry must exist). A rental weapon's hire time
        /// starts again from now.
        /// </summary>
        public bool BuyWeapon(WeaponCategory category, int level, bool bSave = false)
        {
            // Needs a table entry at exactly this level; otherwise nothing changes.
            WeaponInfo info = Config.GetWeaponInfo(category, level);
            if (info == null)
            {
                return false;
            }
            // Overwrites any owned level, so buying can also set a lower one. Equip sets keep the
            // level they copied until the weapon is equipped again.
            m_Weapons[category] = level;
            if (info.m_bIsHire)
            {
                // Example: 3 hire days gives now + 259200 seconds. Buying again restarts from now,
                // not from the old end.
                m_WeaponHires[category] = Utils.getNowDateSeconds() + (long)(info.m_HireTimeInDays * 86400);
            }
            // Only marks the data dirty. AddGold and the other Add methods save immediately when
            // their bSave is true.
            Dirty |= bSave;
            return true;
        }

        public bool UpgradeWeapon(WeaponCategory category)
        {
            int level;
            // Fails when the weapon is not owned or the table has no next level. The new level is
            // then written into every set holding the weapon, so the equipped copies match
            // m_Weapons. A rental's end time does not change.
            if (!m_Weapons.TryGetValue(category, out level) || Config.GetWeaponInfo(category, level + 1) == null)
            {
                return false;
            }
            m_Weapons[category] = level + 1;
            foreach (EquipSet set in m_EquipSets)
            {
                foreach (EquipElement<WeaponCategory> e in set.Weapons)
                {
                    if (e.eType == category) e.eLevel = level + 1;
                }
            }
            return true;
        }

        public bool EquipWeapon(WeaponCategory category, WeaponSlot slot, EquipSetSlot setSlot)
        {
            if (!m_Weapons.ContainsKey(category))
            {
                return false;
            }
            // The set receives the owned level. Slot unlock flags are not checked here.
            GetEquipSet(setSlot).EquipWeapon(slot, category, m_Weapons[category]);
            return true;
        }

        public bool ContainsWeapon(WeaponCategory category)
        {
            return m_Weapons.ContainsKey(category);
        }

        /// <summary>
        /// The table entry at the owned level, or null when not owned.
        /// </summary>
        public WeaponInfo GetWeapon(WeaponCategory category)
        {
            int level;
            // Also null when the table has no entry for the owned level.
            return m_Weapons.TryGetValue(category, out level) ? Config.GetWeaponInfo(category, level) : null;
        }

        public List<WeaponInfo> GetWeapons()
        {
            List<WeaponInfo> list = new List<WeaponInfo>();
            // A weapon whose owned level has no table entry is left out, so the list can be
            // shorter than m_Weapons.
            foreach (WeaponCategory category in m_Weapons.Keys)
            {
                WeaponInfo info = GetWeapon(category);
                if (info != null) list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// Rental weapon to the end of its hire, in seconds like Utils.getNowDateSeconds.
        /// </summary>
        public Dictionary<WeaponCategory, long> GetWeaponHireInfos()
        {
            // The live dictionary is returned, so a caller's changes reach the save.
            return m_WeaponHires;
        }

        public Dictionary<WeaponCategory, int> GetSpecialWeapons()
        {
            return m_SpecialWeapons;
        }

        /// <summary>
        /// The Normal set gives its three slots (null for an empty one); a profession set gives its
        /// profession's weapon.
        /// </summary>
        public List<WeaponInfo> GetEquippedWeapons(EquipSetSlot setSlot)
        {
            EquipSet set = GetEquipSet(setSlot);
            List<WeaponInfo> list = new List<WeaponInfo>();
            // For Normal, every slot yields one entry, null when empty, so list positions match
            // slot positions. A profession set yields one entry, taking the weapon level from
            // Profession.eLevel2, or none when nothing is equipped.
            if (setSlot == EquipSetSlot.Normal)
            {
                foreach (EquipElement<WeaponCategory> e in set.Weapons)
                {
                    list.Add(e.eType == WeaponCategory.NoWeapon ? null : Config.GetWeaponInfo(e.eType, e.eLevel));
                }
            }
            else if (set.isEquipped)
            {
                list.Add(Config.GetProfessionInfo(set.Profession.eType).GetWeaponInfo(set.Profession.eLevel2));
            }
            return list;
        }

        public WeaponCategory GetEquippedWeapon(EquipSetSlot setSlot, WeaponSlot slot)
        {
            EquipSet set = GetEquipSet(setSlot);
            if (setSlot == EquipSetSlot.Normal)
            {
                return set.Weapons[(int)slot].eType;
            }
            // A profession set holds only a first-slot weapon; any other slot reads as NoWeapon.
            if (slot == WeaponSlot.First && set.isEquipped)
            {
                return Config.GetProfessionInfo(set.Profession.eType).WeaponCategory;
            }
            return WeaponCategory.NoWeapon;
        }

        /// <summary>
        /// Extra magazine from the set's magazine talent, as Player.GetWeaponAmmoCapacityAdditive.
        /// </summary>
        public int GetWeaponAmmoCapacityAdditive(WeaponInfo info, EquipSetSlot setSlot)
        {
            // No talent in the set means no bonus. Weapon_068 never gets one either.
            Talent talent = GetTalent(setSlot, Talent.enTalentType.enTalent_DanJiaKuoRong);
            if (talent == null || info.category == WeaponCategory.Weapon_068)
            {
                return 0;
            }
            // Flat part by talent level: 1→1, 2→1, 3→2, 4→2, 5→3. A level above 5 gets 1.
            int[] lvData = new int[] { 1, 1, 2, 2, 3 };
            int iLv = talent.TalentLevel <= lvData.Length ? lvData[talent.TalentLevel - 1] : 1;
            // Example: magazine 30, talent value 0.2, talent level 3: floor(6) + 2 = 8. An energy
            // weapon scales its energy capacity and multiplies the flat part by the energy per
            // shot, so the flat part buys whole shots: capacity 100, value 0.1, shot amount 5,
            // level 1 gives 10 + 5 = 15.
            if (info.ammoCapacity > 0)
            {
                return Mathf.FloorToInt(info.ammoCapacity * talent.TalentValue) + iLv;
            }
            if (info.ammoEnergyCapacity > 0)
            {
                return Mathf.FloorToInt(info.ammoEnergyCapacity * talent.TalentValue) + iLv * info.ammoEnergyShotAmount;
            }
            return 0;
        }

        /// <summary>
        /// Takes back rental weapons whose hire has ended; an emptied first slot gets another
        /// owned weapon.
        /// </summary>
        private void RemoveEndedHires()
        {
            long now = Utils.getNowDateSeconds();
            // The ended keys are copied with ToList before removal, because a Dictionary cannot
            // change while it is enumerated. A hire ending exactly now counts as ended.
            foreach (WeaponCategory category in m_WeaponHires.Where(p => p.Value <= now).Select(p => p.Key).ToList())
            {
                m_WeaponHires.Remove(category);
                m_Weapons.Remove(category);
                // Only the Normal set's slots are emptied here.
                foreach (EquipElement<WeaponCategory> e in m_EquipSets[0].Weapons)
                {
                    if (e.eType == category) { e.eType = WeaponCategory.NoWeapon; e.eLevel = 0; }
                }
            }
            // free lists owned weapons that no Normal slot holds. The first of them in dictionary
            // order refills an empty first slot at its owned level. With none free, the slot stays
            // empty.
            List<KeyValuePair<WeaponCategory, int>> free = m_Weapons.Where(p => !m_EquipSets[0].Weapons.Any(e => e.eType == p.Key)).ToList();
            if (m_EquipSets[0].Weapons[0].eType == WeaponCategory.NoWeapon && free.Count > 0)
            {
                m_EquipSets[0].EquipWeapon(WeaponSlot.First, free[0].Key, free[0].Value);
            }
        }
        #endregion

        #region avatars
        public void BuyAvatar(Avatar.AvatarType type, bool bSave = false)
        {
            // Buying an avatar already owned keeps its level; a new one starts at 0.
            if (!m_Avatars.ContainsKey(type))
            {
                m_Avatars[type] = 0;
            }
            Dirty |= bSave;
        }

        /// <summary>
        /// One level up while the table has it. Avatar_007 draws, at levels 2, 4 and 6, the
        /// property another avatar has at that level (see GetSpecialAvatarDynProperty).
        /// </summary>
        public bool UpgradeAvatar(Avatar.AvatarType type)
        {
            int level;
            if (!m_Avatars.TryGetValue(type, out level) || Config.GetAvatarInfo(type, level + 1) == null)
            {
                return false;
            }
            level++;
            m_Avatars[type] = level;
            // Only the Normal set copies the new level. GetEquippedAvatar and GetCurAvatar take a
            // profession set's avatar from the profession, not from this map.
            if (m_EquipSets[0].Avatar.eType == type)
            {
                m_EquipSets[0].Avatar.eLevel = level;
            }
            // Example: reaching level 4 draws among the other avatars that have a level-4 entry
            // with at least four level descriptions, and stores (4, drawn type) under key 4. An
            // odd level draws nothing. An empty pool leaves any earlier draw for that level, and a
            // new draw replaces the old one.
            if (type == Avatar.AvatarType.Avatar_007 && level % 2 == 0)
            {
                List<Avatar.AvatarType> pool = Config.m_listAvatarInfo
                    .Where(i => i.m_AvtLevel == level && i.m_AvtType != type && i.m_arrLevelDesc.Length >= level)
                    .Select(i => i.m_AvtType).ToList();
                if (pool.Count > 0)
                {
                    m_AvatarDynProperty[level] = new KeyValuePair<int, Avatar.AvatarType>(level, pool[UnityEngine.Random.Range(0, pool.Count)]);
                }
            }
            return true;
        }

        public bool EquipAvatar(Avatar.AvatarType type, EquipSetSlot setSlot)
        {
            if (!m_Avatars.ContainsKey(type))
            {
                return false;
            }
            GetEquipSet(setSlot).EquipAvatar(type, m_Avatars[type]);
            return true;
        }

        public bool ContainsAvatar(Avatar.AvatarType type)
        {
            return m_Avatars.ContainsKey(type);
        }

        public Avatar GetAvatar(Avatar.AvatarType type)
        {
            int level;
            // A new Avatar object on each call, so changing it does not change the owned level.
            return m_Avatars.TryGetValue(type, out level) ? new Avatar(type, level) : null;
        }

        public List<Avatar> GetAvatars()
        {
            return m_Avatars.Select(p => new Avatar(p.Key, p.Value)).ToList();
        }

        /// <summary>
        /// Avatar_007's drawn properties: its level to (property level, avatar type lent from).
        /// </summary>
        public Dictionary<int, KeyValuePair<int, Avatar.AvatarType>> GetSpecialAvatarDynProperty()
        {
            return m_AvatarDynProperty;
        }

        /// <summary>
        /// The avatar of the current equip set: the Normal set's, or the profession's.
        /// </summary>
        public Avatar GetCurAvatar()
        {
            EquipSet set = CurrentEquipSet;
            // A profession set with nothing equipped falls back to the Normal set's avatar.
            if (set.Slot != EquipSetSlot.Normal && set.isEquipped)
            {
                return new Avatar(Config.GetProfessionInfo(set.Profession.eType).GetAvatarInfo(set.Profession.eLevel1));
            }
            return new Avatar(m_EquipSets[0].Avatar.eType, m_EquipSets[0].Avatar.eLevel);
        }

        public Avatar.AvatarType GetEquippedAvatar(EquipSetSlot setSlot)
        {
            EquipSet set = GetEquipSet(setSlot);
            if (setSlot == EquipSetSlot.Normal)
            {
                return set.Avatar.eType;
            }
            return set.isEquipped ? Config.GetProfessionInfo(set.Profession.eType).AvatarType : Avatar.AvatarType.Null;
        }
        #endregion

        #region professions
        /// <summary>
        /// Owns the profession at the levels (replacing levels owned before).
        /// </summary>
        public void BuyProfession(Profession.ProfessionType type, int avatarLevel, int weaponLevel)
        {
            // Levels are stored in the order avatar then weapon; equip sets are not updated here.
            m_Professions[type] = new int[] { avatarLevel, weaponLevel };
        }

        public Profession GetProfession(Profession.ProfessionType type)
        {
            int[] levels;
            return m_Professions.TryGetValue(type, out levels) ? new Profession(type, levels[0], levels[1]) : null;
        }

        public Profession.ProfessionType GetEquippedProfession(EquipSetSlot setSlot)
        {
            // Reads the set's profession type whether or not the set counts as equipped.
            return GetEquipSet(setSlot).Profession.eType;
        }
        #endregion

        #region skills
        public void BuySkill(Skill.enSkillType type)
        {
            // Buying a skill already owned keeps its level; a new one starts at 0.
            if (!m_Skills.ContainsKey(type))
            {
                m_Skills[type] = 0;
            }
        }

        public bool UpgradeSkill(Skill.enSkillType type)
        {
            int level;
            if (!m_Skills.TryGetValue(type, out level) || Config.GetSkillInfo(type, level + 1) == null)
            {
                return false;
            }
            // As with weapons, every set's elements of this skill take the new level.
            m_Skills[type] = level + 1;
            foreach (EquipSet set in m_EquipSets)
            {
                foreach (EquipElement<Skill.enSkillType> e in set.Skills)
                {
                    if (e.eType == type) e.eLevel = level + 1;
                }
            }
            return true;
        }

        public bool EquipSkill(Skill.enSkillType type, SkillSlot slot, EquipSetSlot setSlot)
        {
            if (!m_Skills.ContainsKey(type))
            {
                return false;
            }
            // m_SkillSlot2Unlock is not checked here; the set places the skill at the given slot.
            GetEquipSet(setSlot).EquipSkill(slot, type, m_Skills[type]);
            return true;
        }

        public bool ContainsSkill(Skill.enSkillType type)
        {
            return m_Skills.ContainsKey(type);
        }

        public Dictionary<Skill.enSkillType, int> GetSkills()
        {
            return m_Skills;
        }

        public Skill.enSkillType GetEquippedSkill(EquipSetSlot setSlot, SkillSlot slot)
        {
            // SkillSlot is offset by SlotSkillStart, because the set's skill list has entries
            // ahead of the slots.
            return GetEquipSet(setSlot).Skills[EquipSet.SlotSkillStart + (int)slot].eType;
        }

        /// <summary>
        /// The set's skills with their levels: Roll/Sprint, then the two slots; empty slots left out.
        /// </summary>
        public SkillLevelDictionary GetEquippedSkills(EquipSetSlot setSlot)
        {
            SkillLevelDictionary dict = new SkillLevelDictionary();
            foreach (EquipElement<Skill.enSkillType> e in GetEquipSet(setSlot).Skills)
            {
                // A type found in two elements is added once, with the first element's level. The
                // int indexer of the result reads the entries in this order.
                if (e.eType != Skill.enSkillType.None && !dict.ContainsKey(e.eType))
                {
                    dict.Add(e.eType, e.eLevel);
                }
            }
            return dict;
        }
        #endregion

        #region props
        public void BuyProps(Props.enPropsType type, bool bSave = false)
        {
            // Props have no level; buying one again changes nothing.
            if (!m_Props.Contains(type))
            {
                m_Props.Add(type);
            }
            Dirty |= bSave;
        }

        public bool ContainsProps(Props.enPropsType type)
        {
            return m_Props.Contains(type);
        }

        public List<Props.enPropsType> GetProps()
        {
            // The live list is returned, so a caller's changes reach the save.
            return m_Props;
        }

        /// <summary>
        /// An equipped prop of the same part type is taken off first.
        /// </summary>
        public bool EquipProps(Props.enPropsType type, EquipSetSlot setSlot)
        {
            Props.PropsInfo info = Config.GetPropsInfo(type);
            if (!m_Props.Contains(type) || info == null)
            {
                return false;
            }
            List<Props.enPropsType> equipped = GetEquipSet(setSlot).Props;
            // The prop itself is removed too, so equipping an equipped prop moves it to the end
            // instead of doubling it. Any other prop with the same m_PartType comes off. Props
            // without a table entry stay.
            equipped.RemoveAll(p => p == type || (Config.GetPropsInfo(p) != null && Config.GetPropsInfo(p).m_PartType == info.m_PartType));
            equipped.Add(type);
            return true;
        }

        public void UnEquipProps(Props.enPropsType type, EquipSetSlot setSlot)
        {
            // Removes the first occurrence only, with no ownership check.
            GetEquipSet(setSlot).Props.Remove(type);
        }

        public List<Props.enPropsType> GetEquippedProps(EquipSetSlot setSlot)
        {
            // A copy, so changes to it do not reach the set.
            return new List<Props.enPropsType>(GetEquipSet(setSlot).Props);
        }
        #endregion

        #region talents
        public int BoughtTalentPoint { get { return m_BoughtTalentPoint; } }

        public void BuyTalentPoint(int count)
        {
            m_BoughtTalentPoint += count;
        }

        /// <summary>
        /// One point per level above 1, plus the bought points.
        /// </summary>
        public int GetTalentPointTotalCount()
        {
            // Example: level 10 with 3 bought points gives 9 + 3 = 12.
            return (int)m_Level - 1 + m_BoughtTalentPoint;
        }

        /// <summary>
        /// Points spent in the set: the levels of its normal-tree talents (types below 1000).
        /// </summary>
        public int GetTalentPointSpendCount(EquipSetSlot setSlot)
        {
            // The total above is shared, but each set counts its own spending, so each set may
            // spend the whole total. Special talents cost no points.
            return GetEquipSet(setSlot).Talents.Where(t => (int)t.TalentType < 1000).Sum(t => t.TalentLevel);
        }

        /// <summary>
        /// One level up (a new talent starts at 1) while the table has it. A normal-tree talent
        /// needs a free point; a special one (1000 and up) needs to be unlocked or the player at its
        /// unlock level.
        /// </summary>
        public bool LearnTalent(Talent.enTalentType type, EquipSetSlot setSlot)
        {
            List<Talent> talents = GetEquipSet(setSlot).Talents;
            int index = talents.FindIndex(t => t.TalentType == type);
            // A new talent starts at level 1. When the table has no entry for the next level,
            // learning stops there.
            int next = index < 0 ? 1 : talents[index].TalentLevel + 1;
            Talent.TalentInfo info = Config.GetTalentInfo(type, next);
            if (info == null)
            {
                return false;
            }
            // A normal talent fails once the spent points reach the total: 12 spent of 12 fails. A
            // special talent already in the list, even at level 0 from UnlockSpecialTalent, skips
            // the level check; a new one needs the player at its unlock level.
            if ((int)type < 1000 ? GetTalentPointTotalCount() <= GetTalentPointSpendCount(setSlot) : (index < 0 && m_Level < info.m_UnlockLevel))
            {
                return false;
            }
            if (index < 0)
            {
                talents.Add(new Talent(info));
            }
            else
            {
                // The list entry is replaced with a new Talent built from the table info, not
                // changed in place.
                talents[index] = new Talent(info);
            }
            return true;
        }

        /// <summary>
        /// Puts the special talent at level 0 into the Normal set, so it can be learned below its
        /// unlock level.
        /// </summary>
        public void UnlockSpecialTalent(Talent.enTalentType type)
        {
            // Only the Normal set gets the level-0 entry, so the profession sets still need the
            // unlock level.
            List<Talent> talents = m_EquipSets[0].Talents;
            if (!talents.Any(t => t.TalentType == type))
            {
                talents.Add(EquipSet.CreateTalent(type, 0));
            }
        }

        public void ResetNormalTalents(EquipSetSlot setSlot)
        {
            // Because spending is computed from this list, removing the normal talents frees all
            // their points in that set.
            GetEquipSet(setSlot).Talents.RemoveAll(t => (int)t.TalentType < 1000);
        }

        public Talent GetTalent(EquipSetSlot setSlot, Talent.enTalentType type)
        {
            // Returns the first talent of the type, or null when the set has none.
            return GetEquipSet(setSlot).Talents.Find(t => t.TalentType == type);
        }

        public List<Talent> GetEquippedTalents(EquipSetSlot setSlot)
        {
            // The live list, which LearnTalent and ResetNormalTalents also change.
            return GetEquipSet(setSlot).Talents;
        }
        #endregion

        #region equip sets and slots
        private static EquipSet[] NewEquipSets()
        {
            // The order must match the EquipSetSlot values, since GetEquipSet indexes by them.
            return new EquipSet[] { new EquipSet(EquipSetSlot.Normal), new EquipSet(EquipSetSlot.Profession_First), new EquipSet(EquipSetSlot.Profession_Second) };
        }

        public EquipSet GetEquipSet(EquipSetSlot setSlot)
        {
            // There is no range check; a slot value outside 0..2 throws IndexOutOfRangeException.
            return m_EquipSets[(int)setSlot];
        }

        public EquipSet CurrentEquipSet
        {
            get { return GetEquipSet(CurrentEquipSlot); }
        }

        public bool WeaponSlot2Unlock { get { return m_WeaponSlot2Unlock; } }
        public bool WeaponSlot3Unlock { get { return m_WeaponSlot3Unlock; } }
        public bool SkillSlot2Unlock { get { return m_SkillSlot2Unlock; } }
        public void UnlockWeaponSlot2() { m_WeaponSlot2Unlock = true; }
        public void UnlockWeaponSlot3() { m_WeaponSlot3Unlock = true; }
        public void UnlockSkillSlot2() { m_SkillSlot2Unlock = true; }
        #endregion

        #region battle
        public bool IsNetPlayMode
        {
            get { return CurPlayMode != GamePlayMode.Local; }
        }

        public string GetGameServerAddress() { return m_GameServerAddress; }
        public string GetGameServerReservedIp() { return m_GameServerReservedIp; }
        public List<int> GetGameServerPortList() { return new List<int>(m_GameServerPortList); }
        public int GetGameServerGroupDelta() { return m_GameServerGroupDelta; }

        /// <summary>
        /// The player's name from a room user name (the part before the login marker).
        /// </summary>
        public string GetNName(string netName)
        {
            // Example: "Abc" + marker + anything gives "Abc"; a name without the marker comes back
            // whole.
            int index = netName.IndexOf(NetNameMarker);
            return index < 0 ? netName : netName.Substring(0, index);
        }

        /// <summary>
        /// Seconds between kills that still count as one streak.
        /// </summary>
        public float GetPVPKillBreakTime()
        {
            return 15.0f;
        }

        public void InitPlayerStatistics(int id, NetworkGameData.NetworkPlayerStatistics statistics)
        {
            // Replaces any entry already stored for the id.
            m_NetworkGameData.m_PlayersStatistics[id] = statistics;
        }

        public NetworkGameData.NetworkPlayerStatistics GetPlayerStatistics(int id)
        {
            NetworkGameData.NetworkPlayerStatistics statistics;
            return m_NetworkGameData.m_PlayersStatistics.TryGetValue(id, out statistics) ? statistics : null;
        }

        public void ChangeNPlayerStatistics(int id, int killCount, int deathCount, int totalKillGold, int totalKillExp, int battlePoint)
        {
            NetworkGameData.NetworkPlayerStatistics statistics = GetPlayerStatistics(id);
            if (statistics != null)
            {
                // The totals replace the old values instead of adding to them. The reward list is
                // rebuilt with a single (gold, exp) pair, and deltaBP is the change since the
                // previous update: bp 100 then 130 gives 30. Unknown ids are ignored.
                statistics.m_iKillCount = killCount;
                statistics.m_iDeathCount = deathCount;
                statistics.m_lsReward = new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(totalKillGold, totalKillExp) };
                statistics.deltaBP = battlePoint - statistics.bp;
                statistics.bp = battlePoint;
            }
        }

        public void ChangeNPlayerStatistics(int id, Avatar.AvatarType avatarType)
        {
            NetworkGameData.NetworkPlayerStatistics statistics = GetPlayerStatistics(id);
            if (statistics != null)
            {
                statistics.m_avatarType = avatarType;
            }
        }

        public void AddNBattleStatisticsOnce(NetworkGameData.NBattleStatistics type)
        {
            int count;
            // TryGetValue leaves count at 0 for a new type, so the first call stores 1.
            m_NBattleStatistics.TryGetValue(type, out count);
            m_NBattleStatistics[type] = count + 1;
        }

        /// <summary>
        /// Kills over deaths in online battles (the kills alone while there is no death).
        /// </summary>
        public float GetKDValue()
        {
            int kills, deaths;
            m_NBattleStatistics.TryGetValue(NetworkGameData.NBattleStatistics.E_NBATTLEKILLS, out kills);
            m_NBattleStatistics.TryGetValue(NetworkGameData.NBattleStatistics.E_NBATTLEDEATHS, out deaths);
            // Example: 12 kills and 4 deaths give 3; 5 kills and 0 deaths give 5.
            return deaths > 0 ? (float)kills / deaths : kills;
        }

        /// <summary>
        /// Passes the event to the tasks; a kill also counts in the statistics.
        /// </summary>
        public void HandleTaskMessage(Task.enTaskMessageType messageType)
        {
            // A kill is counted in both totals before any task sees the message.
            if (messageType == Task.enTaskMessageType.TaskMessage_KillOnce)
            {
                TotalKillCount.Set(TotalKillCount.Get() + 1);
                AddNBattleStatisticsOnce(NetworkGameData.NBattleStatistics.E_NBATTLEKILLS);
            }
            foreach (Task task in m_Tasks)
            {
                // Completion is sampled before the message is passed on, so FinishTask runs only
                // on a change from incomplete to complete. A task therefore pays once per
                // completion, and a complete non-loop task gets no more messages.
                bool wasComplete = task.IsComplete();
                // a loop task takes every message: one outside its list clears it for the next time
                if (!wasComplete || task is LoopTask)
                {
                    task.HandleTaskMessage(messageType);
                }
                if (!wasComplete && task.IsComplete())
                {
                    FinishTask(task);
                }
            }
        }

        // A finished achievement pays its table gold and exp and shows on the battle HUD: a counter
        // task in the finish pop-up, a loop task as a line of text.
        private void FinishTask(Task task)
        {
            // A task without table data finishes unpaid. Gold is saved at once, while exp only
            // raises the level.
            DataConfig.TaskData data = Config.GetTaskData((int)task.m_TaskType);
            if (data == null) return;
            AddGold(data.m_Gold, true);
            AddExp(data.m_Exp);
            GameScene scene = GameApp.GetInstance().GetGameScene();
            // Outside a battle scene, or without Hola_GameUI, the reward is still paid and only
            // the display is skipped.
            Hola_GameUI ui = scene != null && scene.GameUI != null ? scene.GameUI.GetComponent<Hola_GameUI>() : null;
            if (ui == null) return;
            if (task is LoopTask)
            {
                ui.SetAchievementText(data.m_Name + " +" + data.m_Gold);
            }
            else
            {
                ui.m_finishTaskPopPanel.SetParam(true, data.m_Desc);
                ui.m_finishTaskPopPanel.Show();
            }
        }
        #endregion

        #region daily tasks
        /// <summary>
        /// Keeps one task per daily task info of the tables (progress of a known one is kept);
        /// the current task is dropped when its info is gone.
        /// </summary>
        public void RefreshDailyTask()
        {
            List<DailyTask> tasks = new List<DailyTask>();
            foreach (DailyTask.DailyTaskInfo info in Config.m_DailyTaskInfos)
            {
                // A task is matched by type and start time, so an info with a new start time gets
                // a fresh task with no progress. Tasks whose info is gone are dropped along with
                // their progress.
                DailyTask task = m_DailyTasks.Find(t => t.m_TaskType == info.m_DailyTaskType && t.m_StartTime == info.m_StartTime);
                if (task == null)
                {
                    task = DailyTaskFactory.CreateDailyTask(info.m_DailyTaskType);
                    if (task == null) continue;
                }
                // Kept tasks also take the current info, so changed rewards or limits apply to
                // them.
                task.SetDailyTaskInfo(info);
                tasks.Add(task);
            }
            m_DailyTasks = tasks;
            // The current task survives only if the very same object is still in the new list.
            if (m_CurDailyTask != null && !tasks.Contains(m_CurDailyTask))
            {
                m_CurDailyTask = null;
            }
        }

        public Profession.ProfessionType GetDailyTaskLimitProfession()
        {
            return m_CurDailyTask != null ? m_CurDailyTask.TaskInfo.profession : Profession.ProfessionType.None;
        }

        /// <summary>
        /// The current daily task's weapons: the owned level, or level 0 when not owned.
        /// </summary>
        public List<WeaponInfo> GetDailyTaskLimitWeapons()
        {
            List<WeaponInfo> list = new List<WeaponInfo>();
            if (m_CurDailyTask != null && m_CurDailyTask.TaskInfo.m_WeaponList != null)
            {
                foreach (WeaponCategory category in m_CurDailyTask.TaskInfo.m_WeaponList)
                {
                    // An unowned weapon falls back to its level-0 entry, so the restricted battle
                    // still offers it. Categories missing from the table are skipped.
                    WeaponInfo info = GetWeapon(category) ?? Config.GetWeaponInfo(category, 0);
                    if (info != null) list.Add(info);
                }
            }
            return list;
        }

        public bool IsHaveDailyTaskLimitWeapon()
        {
            return GetDailyTaskLimitWeapons().Count > 0;
        }

        // a bought item uses up the daily task discount rewards for it
        public void RefreshDailyTaskRewardDiscount_Weapon(WeaponCategory category)
        {
            UseDiscount(DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon_Discount, (int)category);
        }

        public void RefreshDailyTaskRewardDiscount_Avatar(Avatar.AvatarType type)
        {
            UseDiscount(DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Avatar_Discount, (int)type);
        }

        public void RefreshDailyTaskRewardDiscount_Props(Props.enPropsType type)
        {
            UseDiscount(DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props_Discount, (int)type);
        }

        /// <summary>
        /// A stage reward counts as this item's discount when its type matches and its count field
        /// holds the item's id. Every daily task with such a reward is marked as got, in either
        /// stage. Example: a Weapon_Discount reward with count 12 is spent when weapon category 12
        /// is bought.
        /// </summary>
        private void UseDiscount(DailyTask.DailyTaskInfo.enStageRewardType rewardType, int id)
        {
            foreach (DailyTask task in m_DailyTasks)
            {
                DailyTask.DailyTaskInfo info = task.TaskInfo;
                if (info.m_Stage1RewardType == rewardType && info.m_Stage1RewardCount == id) task.m_HadGotStage1Reward = true;
                if (info.m_Stage2RewardType == rewardType && info.m_Stage2RewardCount == id) task.m_HadGotStage2Reward = true;
            }
        }
        #endregion

        #region guild
        public bool CheckGuildReward(Guild.GuildReward reward)
        {
            // False with no guild or an empty guild ID; otherwise the guild decides.
            return Guild != null && !string.IsNullOrEmpty(Guild.ID) && Guild.CheckGuildReward(reward);
        }

        /// <summary>
        /// Drops the challenge records of challenges the guild no longer has.
        /// </summary>
        public void CheckGuildRewardTimeOut()
        {
            // The keys are copied so records can be removed while looping. With no guild, every
            // record is removed.
            foreach (string id in m_GuildChallenges.Keys.ToList())
            {
                if (Guild == null || !Guild.Challenges.Any(t => t.mTargetId == id))
                {
                    m_GuildChallenges.Remove(id);
                }
            }
        }

        /// <summary>
        /// Drops the challenge records whose challenge has ended (end times in milliseconds).
        /// </summary>
        public void CheckGuildChallengeBoughtCount()
        {
            long now = Utils.getNowDateSeconds();
            foreach (string id in m_GuildChallenges.Keys.ToList())
            {
                // Example: an end of 5000000 ms is 5000 s, and the record goes once now reaches
                // 5000. A record whose end was never set holds 0 and goes on the first check.
                if (m_GuildChallenges[id][2] / 1000 <= now)
                {
                    m_GuildChallenges.Remove(id);
                }
            }
        }

        public void BuyGuildChallengeCount(string targetId, long endTime, int count)
        {
            // Creates the record if missing. Bought counts add up, and the end time is replaced.
            long[] record = GuildChallenge(targetId);
            record[1] += count;
            record[2] = endTime;
        }

        /// <summary>
        /// Counts one of the player's battles in the challenge against targetId (ending at endTime).
        /// </summary>
        public void AddGuildChallengeCount(string targetId, long endTime)
        {
            long[] record = GuildChallenge(targetId);
            // Counts one played battle and refreshes the end time the same way.
            record[0]++;
            record[2] = endTime;
        }

        public int GetGuildChallengeCount(string targetId)
        {
            // 0 for an unknown id; the long is cast to int.
            return m_GuildChallenges.ContainsKey(targetId) ? (int)m_GuildChallenges[targetId][0] : 0;
        }

        public int GetGuildChallengeBoughtCount(string targetId)
        {
            return m_GuildChallenges.ContainsKey(targetId) ? (int)m_GuildChallenges[targetId][1] : 0;
        }

        // played, bought, end time
        private long[] GuildChallenge(string targetId)
        {
            // A new record is all zeros, so its end time is 0 until a Buy or Add call sets it.
            if (!m_GuildChallenges.ContainsKey(targetId))
            {
                m_GuildChallenges[targetId] = new long[3];
            }
            return m_GuildChallenges[targetId];
        }
        #endregion

        #region in-app purchases
        public int IapBuyCount { get { return m_IapBuyCount; } }
        public float IapBuyTotalValue { get { return m_IapBuyTotalValue; } }
        public bool ChristPackIapBought { get { return m_ChristPackIapBought; } }
        public bool ProPackIapBought { get { return m_ProPackIapBought; } }

        /// <summary>
        /// True for the two packs sold once (ids ending ".299cents" and ".1999centsv14"): the pack is
        /// marked bought (the bank's list drops it) and remembered for DoSomethingAfterIapPurchase.
        /// </summary>
        public bool CheckBuyOnlyOnceIap(string iapID)
        {
            // && binds tighter than ||, and both bind tighter than ?:, so the id is pending only
            // when it is one of the two packs and that pack was not bought before. The flags are
            // set after that test. Example: the first ".299cents" purchase is pending and returns
            // true; a second one returns false.
            m_PendingOnceIap = iapID.EndsWith(".299cents") && !m_ProPackIapBought || iapID.EndsWith(".1999centsv14") && !m_ChristPackIapBought ? iapID : string.Empty;
            m_ProPackIapBought |= iapID.EndsWith(".299cents");
            m_ChristPackIapBought |= iapID.EndsWith(".1999centsv14");
            return m_PendingOnceIap.Length > 0;
        }

        /// <summary>
        /// Counts the purchase and its price; a once-only pack is marked bought, the Christmas one
        /// also gives Avatar_007.
        /// </summary>
        public void DoSomethingAfterIapPurchase(bool bCount, ref bool bChrisPackSuccess, ref bool bProPackSuccess, float dollar)
        {
            // bCount decides only whether the purchase is counted; the pack handling below runs
            // either way.
            if (bCount)
            {
                m_IapBuyCount++;
                m_IapBuyTotalValue += dollar;
            }
            // With nothing pending, neither flag is set. BuyAvatar(…, true) marks Dirty and keeps
            // the level of an Avatar_007 already owned.
            if (m_PendingOnceIap.EndsWith(".1999centsv14"))
            {
                BuyAvatar(Avatar.AvatarType.Avatar_007, true);
                bChrisPackSuccess = true;
            }
            else if (m_PendingOnceIap.EndsWith(".299cents"))
            {
                bProPackSuccess = true;
            }
            // Cleared, so a repeated call grants no pack reward again.
            m_PendingOnceIap = string.Empty;
            Dirty = true;
        }

        /// <summary>
        /// Purchases waiting for server verification, kept in the save until verified.
        /// </summary>
        public void AddIAPTransactionInfo(string key, string identifier, string receipt, string signature, string random, int rat, int ratA, int ratB)
        {
            IAPTransactionInfo info = new IAPTransactionInfo();
            info.key = key;
            info.identifier = identifier;
            info.receipt = receipt;
            info.signature = signature;
            info.random = random;
            info.rat = rat;
            info.ratA = ratA;
            info.ratB = ratB;
            // Duplicates are not checked; DelIAPTransactionInfo later removes every copy.
            m_IAPTransactions.Add(info);
        }

        public void DelIAPTransactionInfo(string key, string identifier, string receipt)
        {
            // Removes every entry matching all three strings.
            m_IAPTransactions.RemoveAll(i => i.key == key && i.identifier == identifier && i.receipt == receipt);
        }

        public bool IsLocalCrackedUser()
        {
            // Set by LoadData when the save carried the flag or its sign did not match. After
            // that, only Init clears it.
            return m_bLocalCracked;
        }
        #endregion

        #region save
        /// <summary>
        /// The field names are the JSON keys, so renaming one loses that value from existing saves.
        /// Missing keys load as the defaults set here.
        /// </summary>
        private class SaveRecord
        {
            public int version = 1;
            public string name, country, sign;
            public int level, gold, crystal, voucher, obsidian, cake, kills, wins;
            public double exp, iapTotal;
            public int boughtTalentPoint, lotteryCount, learnMaxStage, learnStageCount, iapCount, equipSlot, awardStreak, trainTimes;
            public long awardDay = -1, trainDay = -1;
            public bool weaponSlot2, weaponSlot3, skillSlot2, equipSlot3, christPack, proPack, cracked;
            public List<string> weapons, hires, specialWeapons, avatars, avatarDyn, skills, props, professions;
            public List<string> equipSets, battleStatistics, tasks, dailyTasks, guildChallenges;
            public List<IAPTransactionInfo> iaps;
        }

        /// <summary>
        /// The saved part as LitJson JSON (see SaveRecord: plain fields, dictionaries as "key,value"
        /// strings, equip sets as EquipSet.DataToString), encrypted with the game-data key.
        /// </summary>
        public string GetDataToString()
        {
            SaveRecord r = new SaveRecord();
            r.name = NetPlayerName;
            r.country = CountryName;
            r.level = (int)m_Level;
            r.exp = m_Exp;
            r.gold = Gold;
            r.crystal = Crystal;
            r.voucher = Voucher;
            r.obsidian = Obsidian;
            r.cake = HalloweenCake;
            r.kills = TotalKillCount.Get();
            r.wins = TotalWinBattleCount.Get();
            r.boughtTalentPoint = m_BoughtTalentPoint;
            r.lotteryCount = LotteryCount;
            r.learnMaxStage = mLearnMaxStage;
            r.learnStageCount = mLearnStageRecordCount;
            r.iapCount = m_IapBuyCount;
            r.iapTotal = m_IapBuyTotalValue;
            r.equipSlot = (int)CurrentEquipSlot;
            r.awardDay = DailyAwardDay; r.awardStreak = DailyAwardStreak; r.trainDay = DailyTrainDay; r.trainTimes = DailyTrainTimes;
            r.weaponSlot2 = m_WeaponSlot2Unlock;
            r.weaponSlot3 = m_WeaponSlot3Unlock;
            r.skillSlot2 = m_SkillSlot2Unlock;
            r.equipSlot3 = m_EquipSlot3Unlock;
            r.christPack = m_ChristPackIapBought;
            r.proPack = m_ProPackIapBought;
            r.cracked = m_bLocalCracked;
            // Enum keys are written as ints: category 3 at level 2 becomes "3,2". avatarDyn is
            // "level,propertyLevel,type" and professions is "type,avatarLevel,weaponLevel".
            r.weapons = m_Weapons.Select(p => (int)p.Key + "," + p.Value).ToList();
            r.hires = m_WeaponHires.Select(p => (int)p.Key + "," + p.Value).ToList();
            r.specialWeapons = m_SpecialWeapons.Select(p => (int)p.Key + "," + p.Value).ToList();
            r.avatars = m_Avatars.Select(p => (int)p.Key + "," + p.Value).ToList();
            r.avatarDyn = m_AvatarDynProperty.Select(p => p.Key + "," + p.Value.Key + "," + (int)p.Value.Value).ToList();
            r.skills = m_Skills.Select(p => (int)p.Key + "," + p.Value).ToList();
            r.props = m_Props.Select(p => ((int)p).ToString()).ToList();
            r.professions = m_Professions.Select(p => (int)p.Key + "," + p.Value[0] + "," + p.Value[1]).ToList();
            r.equipSets = m_EquipSets.Select(s => s.DataToString()).ToList();
            r.battleStatistics = m_NBattleStatistics.Select(p => (int)p.Key + "," + p.Value).ToList();
            // Each entry is "type:state". LoadData splits at the first colon, so the state may
            // itself contain colons.
            r.tasks = m_Tasks.Select(t => (int)t.m_TaskType + ":" + t.DataToString()).ToList();
            r.dailyTasks = m_DailyTasks.Select(t => (int)t.m_TaskType + ":" + t.DataToString()).ToList();
            // The id goes last because LoadData splits into at most four parts, which lets the id
            // contain commas.
            r.guildChallenges = m_GuildChallenges.Select(p => p.Value[0] + "," + p.Value[1] + "," + p.Value[2] + "," + p.Key).ToList();
            r.iaps = m_IAPTransactions;
            // Computed after every field is filled, over the values as written, then the whole
            // record is turned into JSON and encrypted.
            r.sign = Sign(r);
            return Utils.EncryptData(JsonMapper.ToJson(r), Config.GetGameDataEncryptKey());
        }

        /// <summary>
        /// Reads a string made by GetDataToString over the current data (call Init first). A sign
        /// that does not match the currencies marks the local crack flag. Rentals whose hire has
        /// ended are taken back.
        /// </summary>
        public void LoadData(string data)
        {
            SaveRecord r = JsonMapper.ToObject<SaveRecord>(Utils.DecryptData(data, Config.GetGameDataEncryptKey()));
            NetPlayerName = r.name ?? string.Empty;
            // A null country loads as empty, not as "global".
            CountryName = r.country ?? string.Empty;
            m_Level = (uint)r.level;
            m_Exp = (float)r.exp;
            m_Gold.Set(r.gold);
            m_Crystal.Set(r.crystal);
            m_Voucher.Set(r.voucher);
            m_Obsidian.Set(r.obsidian);
            m_HalloweenCake.Set(r.cake);
            TotalKillCount.Set(r.kills);
            TotalWinBattleCount.Set(r.wins);
            m_BoughtTalentPoint = r.boughtTalentPoint;
            LotteryCount = r.lotteryCount;
            mLearnMaxStage = r.learnMaxStage;
            mLearnStageRecordCount = r.learnStageCount;
            m_IapBuyCount = r.iapCount;
            m_IapBuyTotalValue = (float)r.iapTotal;
            CurrentEquipSlot = (EquipSetSlot)r.equipSlot;
            DailyAwardDay = r.awardDay; DailyAwardStreak = r.awardStreak; DailyTrainDay = r.trainDay; DailyTrainTimes = r.trainTimes;
            m_WeaponSlot2Unlock = r.weaponSlot2;
            m_WeaponSlot3Unlock = r.weaponSlot3;
            m_SkillSlot2Unlock = r.skillSlot2;
            m_EquipSlot3Unlock = r.equipSlot3;
            m_ChristPackIapBought = r.christPack;
            m_ProPackIapBought = r.proPack;
            // The flag is sticky: once saved as true, it stays true even when the sign matches.
            // The sign is recomputed from the loaded level and currencies, so a mismatch between
            // them and the stored sign sets the flag.
            m_bLocalCracked = r.cracked || r.sign != Sign(r);
            // Each collection is replaced, not merged, so nothing from Init's state survives. A
            // duplicate key in the save makes ToDictionary throw.
            m_Weapons = Pairs(r.weapons).ToDictionary(a => (WeaponCategory)a[0], a => (int)a[1]);
            m_WeaponHires = Pairs(r.hires).ToDictionary(a => (WeaponCategory)a[0], a => a[1]);
            m_SpecialWeapons = Pairs(r.specialWeapons).ToDictionary(a => (WeaponCategory)a[0], a => (int)a[1]);
            m_Avatars = Pairs(r.avatars).ToDictionary(a => (Avatar.AvatarType)a[0], a => (int)a[1]);
            m_AvatarDynProperty = Pairs(r.avatarDyn).ToDictionary(a => (int)a[0], a => new KeyValuePair<int, Avatar.AvatarType>((int)a[1], (Avatar.AvatarType)a[2]));
            m_Skills = Pairs(r.skills).ToDictionary(a => (Skill.enSkillType)a[0], a => (int)a[1]);
            m_Props = Pairs(r.props).Select(a => (Props.enPropsType)a[0]).ToList();
            m_Professions = Pairs(r.professions).ToDictionary(a => (Profession.ProfessionType)a[0], a => new int[] { (int)a[1], (int)a[2] });
            // Loads only as many sets as both sides have; sets the save lacks stay as Init made
            // them.
            for (int i = 0; r.equipSets != null && i < r.equipSets.Count && i < m_EquipSets.Length; ++i)
            {
                m_EquipSets[i].StringToData(r.equipSets[i]);
            }
            m_NBattleStatistics = Pairs(r.battleStatistics).ToDictionary(a => (NetworkGameData.NBattleStatistics)a[0], a => (int)a[1]);
            // Only tasks Init created are updated; saved types not in m_Tasks are skipped.
            // int.Parse throws on a malformed type.
            foreach (string item in r.tasks ?? new List<string>())
            {
                int colon = item.IndexOf(':');
                Task task = m_Tasks.Find(t => (int)t.m_TaskType == int.Parse(item.Substring(0, colon)));
                if (task != null) task.Init(item.Substring(colon + 1));
            }
            // Daily tasks are rebuilt from the save. Each takes its current table info when one
            // matches its type and start time; RefreshDailyTask later reconciles them with the
            // tables.
            m_DailyTasks.Clear();
            foreach (string item in r.dailyTasks ?? new List<string>())
            {
                int colon = item.IndexOf(':');
                DailyTask task = DailyTaskFactory.CreateDailyTask((DailyTask.enDailyTaskType)int.Parse(item.Substring(0, colon)));
                if (task == null) continue;
                task.Init(item.Substring(colon + 1));
                DailyTask.DailyTaskInfo info = Config.GetDailyTaskInfo(task.m_TaskType, task.m_StartTime);
                if (info != null) task.SetDailyTaskInfo(info);
                m_DailyTasks.Add(task);
            }
            m_GuildChallenges.Clear();
            foreach (string item in r.guildChallenges ?? new List<string>())
            {
                // At most four parts: played, bought, end time, then the id with any commas it
                // contains.
                string[] f = item.Split(new char[] { ',' }, 4);
                m_GuildChallenges[f[3]] = new long[] { long.Parse(f[0]), long.Parse(f[1]), long.Parse(f[2]) };
            }
            // The saved list is used as it is, or an empty one when absent.
            m_IAPTransactions = r.iaps ?? new List<IAPTransactionInfo>();
            // Runs last, so the ended rentals are taken out of the weapons and the Normal set that
            // were just restored.
            RemoveEndedHires();
        }

        private static List<long[]> Pairs(List<string> items)
        {
            List<long[]> list = new List<long[]>();
            foreach (string item in items ?? new List<string>())
            {
                // Example: "3,2" becomes [3, 2]. A null list gives an empty result, and a
                // non-numeric part throws FormatException.
                list.Add(item.Split(',').Select(s => long.Parse(s)).ToArray());
            }
            return list;
        }

        private static string Sign(SaveRecord r)
        {
            // Example: level 5, gold 1000 and the other currencies 0 hash "5|1000|0|0|0|0". Exp,
            // kills and owned items are not part of the hash.
            return Utils.GetMD5(r.level + "|" + r.gold + "|" + r.crystal + "|" + r.voucher + "|" + r.obsidian + "|" + r.cake);
        }
        #endregion
    }
}
