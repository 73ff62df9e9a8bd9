using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// What the daily task screens (Halo_DailyTaskUI_ForUser, DailyTaskUIMain) and the hub's newbie
    /// gift check need beyond the rest of GameData: the daily tasks, starting one, a stage reward
    /// claimed once, and the newbie gift quests counted from the player's data and paid out.
    /// </summary>
    public partial class GameData
    {
        private const string NewbieGiftPrefsKey = "NewbieGift";
        private const string NewbieGiftLoginDayKey = "NewbieGift_LoginDay";
        private bool m_NewbieGiftLoaded; // the quests read from PlayerPrefs by this player

        #region daily tasks
        /// <summary>
        /// The daily tasks of the tables, in table order (RefreshDailyTask first).
        /// </summary>
        public List<DailyTask> GetDailyTasks()
        {
            RefreshDailyTask();
            return m_DailyTasks;
        }

        /// <summary>
        /// Between the task's start and end, by server time.
        /// </summary>
        public static bool IsDailyTaskStarted(DailyTask task)
        {
            DateTime now = Utils.GetDateTimeOfServer();
            return now >= task.TaskInfo.m_StartTime && now < task.TaskInfo.m_EndTime;
        }

        /// <summary>
        /// Makes the task the current one for the next online battle: its mode (mode 0, "Random",
        /// a random online mode the player has unlocked) and its map, else a random map of the
        /// mode. Refused (false) before the start or after the end, and for a type-1 task already
        /// done.
        /// </summary>
        public bool StartDailyTask(DailyTask task)
        {
            if (task == null || !IsDailyTaskStarted(task)
                || (task.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_1 && task.IsStage1Complete() && task.IsStage2Complete()))
            {
                return false;
            }
            GamePlayMode mode = task.TaskInfo.m_PlayMode;
            if (mode == GamePlayMode.Local)
            {
                List<GamePlayMode> modes = new List<GamePlayMode>();
                foreach (GamePlayMode m in new GamePlayMode[] { GamePlayMode.DeathMatch_Team, GamePlayMode.DeathMatch_Team_ShaLu,
                    GamePlayMode.DeathMatch_Team_DouNiu, GamePlayMode.DeathMatch_Team_KOH, GamePlayMode.DeathMatch_Team_BOMB })
                {
                    DataConfig.PlayModeData data = Config.GetPlayModeData((int)m);
                    if (data != null && m_Level >= data.m_UnlockLevel) modes.Add(m);
                }
                mode = modes.Count > 0 ? modes[UnityEngine.Random.Range(0, modes.Count)] : GamePlayMode.DeathMatch_Team;
            }
            m_CurDailyTask = task;
            CurPlayMode = mode;
            CurBattleMapIndex = task.TaskInfo.m_MapId > 0 ? task.TaskInfo.m_MapId : MiscData.RandomSelectMap(mode);
            CurGuildTask = null;
            PrivateRoom = false;
            return true;
        }

        /// <summary>
        /// Pays the stage's reward once: refused (false) while the stage is not complete or once
        /// claimed. Currencies and experience are credited, glory is sent to the game server, an
        /// item is given. A discount becomes the item's table discount, and an item (or discount)
        /// the player already owns turns into gold: ownedGold is that amount (not credited here,
        /// the screen's pop-up credits it on OK), else 0.
        /// </summary>
        public bool ClaimDailyTaskStageReward(DailyTask task, int stage, out int ownedGold)
        {
            ownedGold = 0;
            bool stage1 = stage == 1;
            DailyTask.DailyTaskInfo info = task.TaskInfo;
            if (!(stage1 ? task.IsStage1Complete() : task.IsStage2Complete()) || (stage1 ? task.m_HadGotStage1Reward : task.m_HadGotStage2Reward))
            {
                return false;
            }
            DailyTask.DailyTaskInfo.enStageRewardType type = stage1 ? info.m_Stage1RewardType : info.m_Stage2RewardType;
            int count = stage1 ? info.m_Stage1RewardCount : info.m_Stage2RewardCount;
            float value1 = stage1 ? info.m_Stage1RewardValue1 : info.m_Stage2RewardValue1;
            int value2 = stage1 ? info.m_Stage1RewardValue2 : info.m_Stage2RewardValue2;
            switch (type)
            {
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Null:
                    return false;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Gold: AddGold(count); break;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Crystal: AddCrystal(count); break;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Obsidian: AddObsidian(count); break;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Exp: AddExp(count); break;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Glory:
                    GameClient.Instance().SetUserData(count, 0, 0, false, false, false, false);
                    break;
                default:
                    ownedGold = GiveDailyTaskItem(type, count, value1, value2);
                    break;
            }
            if (stage1) task.m_HadGotStage1Reward = true;
            else task.m_HadGotStage2Reward = true;
            Dirty = true;
            return true;
        }

        // An item reward (count is the item's id); the gold it turns into when already owned, else 0.
        private int GiveDailyTaskItem(DailyTask.DailyTaskInfo.enStageRewardType type, int id, float discount, int gold)
        {
            bool isDiscount = type == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon_Discount
                || type == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Avatar_Discount
                || type == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props_Discount;
            float part = isDiscount ? 1f - discount : 1f;
            switch (type)
            {
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon:
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon_Discount:
                    WeaponInfo weapon = Config.GetWeaponInfo((WeaponCategory)id, 0);
                    if (weapon == null) return 0;
                    if (ContainsWeapon((WeaponCategory)id)) return Mathf.Max(gold, Mathf.RoundToInt(weapon.buyMoney * part));
                    if (isDiscount) { weapon.isDiscount = true; weapon.discountValue = discount; }
                    else BuyWeapon((WeaponCategory)id, 0, true);
                    return 0;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Avatar_Discount:
                    Avatar.AvatarInfo avatar = Config.GetAvatarInfo((Avatar.AvatarType)id, 0);
                    if (avatar == null) return 0;
                    if (ContainsAvatar((Avatar.AvatarType)id)) return Mathf.Max(gold, Mathf.RoundToInt(avatar.m_Gold * part));
                    avatar.isDiscount = true;
                    avatar.discountValue = discount;
                    return 0;
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props:
                case DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props_Discount:
                    Props.PropsInfo props = Config.GetPropsInfo((Props.enPropsType)id);
                    if (props == null) return 0;
                    if (ContainsProps((Props.enPropsType)id)) return Mathf.Max(gold, Mathf.RoundToInt(props.m_BuyGold * part));
                    if (isDiscount) { props.isDiscount = true; props.discountValue = discount; }
                    else BuyProps((Props.enPropsType)id, true);
                    return 0;
            }
            return 0;
        }
        #endregion

        #region newbie gift
        /// <summary>
        /// Counts the newbie gift quests from the player's data (level, total kills, and one login
        /// per day this is called on), then gives each gift whose quest is reached and not paid
        /// yet and marks it paid. The counts and the paid gifts are kept in PlayerPrefs. Returns
        /// the gifts paid now.
        /// </summary>
        public List<NewbieGiftData> CheckNewbieGift()
        {
            if (!m_NewbieGiftLoaded)
            {
                NewbieGift.Load(PlayerPrefs.GetString(NewbieGiftPrefsKey, string.Empty));
                m_NewbieGiftLoaded = true;
            }
            string today = (Utils.getNowDateSeconds() / 86400).ToString();
            if (PlayerPrefs.GetString(NewbieGiftLoginDayKey, string.Empty) != today)
            {
                PlayerPrefs.SetString(NewbieGiftLoginDayKey, today);
                NewbieGift.AppendStatistics(NewbieGiftData.RequirementType.LoginTimes.ToString(), 1);
            }
            NewbieGift.SetStatistics(NewbieGiftData.RequirementType.Level.ToString(), m_Level);
            NewbieGift.SetStatistics(NewbieGiftData.RequirementType.Kill.ToString(), TotalKillCount.Get());

            List<NewbieGiftData> paid = NewbieGift.GetRequirementCompletedGifts();
            foreach (NewbieGiftData gift in paid)
            {
                if (gift.giftType == NewbieGiftData.GfitType.Weapon)
                {
                    WeaponCategory weapon = (WeaponCategory)Enum.Parse(typeof(WeaponCategory), gift.giftValue);
                    if (!ContainsWeapon(weapon)) BuyWeapon(weapon, 0, true);
                }
                NewbieGift.SetCompleted(gift.id);
            }
            PlayerPrefs.SetString(NewbieGiftPrefsKey, NewbieGift.Save());
            return paid;
        }
        #endregion
    }
}
