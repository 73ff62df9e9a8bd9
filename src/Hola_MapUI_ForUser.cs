using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// Logic of the hub: the daily award and training runs (per day of Utils.getNowDateSeconds, in
/// GameData), the player's name, the gift avatar pop-up, which play modes and "new" notices show,
/// the equip sets, the version-check pop-ups, and the scene each play button leads to.
/// </summary>
public class Hola_MapUI_ForUser : MonoBehaviour
{
    public const int MaxDailyTrainTimes = 3;
    public const int DaySeconds = 24 * 60 * 60;
    // The award for the n-th day claimed in a row; from the last entry on, the last entry.
    public static readonly int[] DailyAwardGold = { 100, 200, 300, 400, 500 };
    public static readonly int[] DailyAwardCrystal = { 0, 0, 0, 0, 1 };
    // The review pop-up asks on every n-th launch until the player goes to review.
    private const int ReviewEveryLogins = 5;

    public Hola_MapUI m_mapUI;

    private GameData m_GameData;
    private bool m_bFromLogin;
    private GamePlayMode m_searchRoomMode = GamePlayMode.DeathMatch_Team;

    void Awake()
    {
        m_GameData = GameApp.GetInstance().GetGameData();
    }

    void Start()
    {
        // StartUI sets FromLogin; the announcement and review pop-ups are for the first visit after it.
        m_bFromLogin = PlayerPrefs.GetInt("FromLogin", 0) == 1;
        PlayerPrefs.SetInt("FromLogin", 0);
        m_GameData.CheckNewbieGift();

        GameObject go = new GameObject("_CheckVersion");
        CheckVersionScript checkVersion = go.AddComponent<CheckVersionScript>();
        checkVersion.SetCallBack(CheckVersionCallBack);

        int loginTimes = PlayerPrefs.GetInt("LoginTimes", 0);
        if (m_bFromLogin && PlayerPrefs.GetInt("Reviewed", 0) == 0 && loginTimes > 0 && loginTimes % ReviewEveryLogins == 0)
        {
            m_mapUI.m_reviewPopPanel.Open();
            m_mapUI.m_reviewPopPanel.SetTitle(string.Empty);
            m_mapUI.m_reviewPopPanel.SetDescription("Enjoying the game? Please take a moment to rate it!");
        }
    }

    public static long Today()
    {
        return Utils.getNowDateSeconds() / DaySeconds;
    }

    private static DataConfig Config
    {
        get { return ConfigManager.Instance().GetDataConfig(); }
    }

    #region version check
    private void CheckVersionCallBack(CheckVersionScript.CheckVersionResult result)
    {
        if (result.Error)
        {
            m_mapUI.m_commonPopPanel.Open(true);
            m_mapUI.m_commonPopPanel.SetTitle(string.Empty);
            m_mapUI.m_commonPopPanel.SetDescription("Connection Error!");
        }
        else if (result.HaveNewVersion)
        {
            m_mapUI.m_newVersionPopPanel.Open(true);
            m_mapUI.m_newVersionPopPanel.SetDescription("An updated version is required to continue playing.");
            PlayerPrefs.SetInt("LoginTimes", 0);
        }
        else if (result.IsServerMaintain)
        {
            // No button: the hub can't be used during maintenance.
            m_mapUI.m_serverMaintainPopPanel.Open(true);
            m_mapUI.m_serverMaintainPopPanel.ShowOkbutton(false);
            m_mapUI.m_serverMaintainPopPanel.SetTitle("NOTICE");
            m_mapUI.m_serverMaintainPopPanel.SetDescription(result.ServerMaintainContent);
        }
        else if (m_bFromLogin && !string.IsNullOrEmpty(result.ServerAnnouncementContent))
        {
            m_mapUI.m_serverAnnouncementPopPanel.Open(true);
            m_mapUI.m_serverAnnouncementPopPanel.SetTitle("NOTICE");
            m_mapUI.m_serverAnnouncementPopPanel.SetDescription(result.ServerAnnouncementContent);
        }
    }

    public void OnClickPopOkButton()
    {
        Application.OpenURL(Config.GetAppITunesURL());
    }
    #endregion

    #region name
    public bool IsSetName()
    {
        return !string.IsNullOrEmpty(m_GameData.NetPlayerName);
    }

    /// <summary>
    /// The name has passed Hola_NameChangePopPanel.CheckName; it is kept, sent to the game server and
    /// saved.
    /// </summary>
    public void OnClickOkButton(string name)
    {
        m_GameData.NetPlayerName = name;
        GameClient.Instance().ChangeUserName(m_GameData.DeviceID, name);
        GameApp.GetInstance().Save();
    }
    #endregion

    #region daily award
    // Days claimed in a row if today is claimed.
    private int NextDailyAwardStreak()
    {
        return m_GameData.DailyAwardDay == Today() - 1 ? m_GameData.DailyAwardStreak + 1 : 1;
    }

    /// <summary>
    /// isOpen while today's award is not claimed; the counts are today's award.
    /// </summary>
    public Hola_UIDataCenter.DailyAwardInfo GetDailyAwardInfo()
    {
        int index = Mathf.Min(NextDailyAwardStreak(), DailyAwardGold.Length) - 1;
        Hola_UIDataCenter.DailyAwardInfo info = new Hola_UIDataCenter.DailyAwardInfo();
        info.isOpen = m_GameData.DailyAwardDay != Today();
        info.goldCount = DailyAwardGold[index];
        info.crystalCount = DailyAwardCrystal[index];
        return info;
    }

    public void OnClickOpenButton()
    {
    }

    /// <summary>
    /// Credits the award once a day; a second claim on the same day is refused (false).
    /// </summary>
    public bool OnClickGetButton(SafeInteger gold, SafeInteger crystal)
    {
        long today = Today();
        if (m_GameData.DailyAwardDay == today)
        {
            return false;
        }
        m_GameData.DailyAwardStreak = NextDailyAwardStreak();
        m_GameData.DailyAwardDay = today;
        m_GameData.AddGold(gold.Get(), true);
        m_GameData.AddCrystal(crystal.Get(), true);
        GameApp.GetInstance().Save();
        return true;
    }
    #endregion

    #region gift avatar
    /// <summary>
    /// A gift avatar the player owns and has not been shown yet (each is shown once), or null.
    /// </summary>
    public Hola_UIDataCenter.WeaponUpdate GetGiftAvatar()
    {
        List<string> shown = new List<string>(PlayerPrefs.GetString("MapUI_GiftAvatars", string.Empty).Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));
        foreach (Avatar.AvatarInfo info in Config.m_listAvatarInfo)
        {
            if (info.m_AvtLevel != 0 || !info.m_bIsGift || !m_GameData.ContainsAvatar(info.m_AvtType) || shown.Contains(((int)info.m_AvtType).ToString()))
            {
                continue;
            }
            shown.Add(((int)info.m_AvtType).ToString());
            PlayerPrefs.SetString("MapUI_GiftAvatars", string.Join(";", shown.ToArray()));

            Hola_UIDataCenter.WeaponUpdate data = new Hola_UIDataCenter.WeaponUpdate();
            data.title = "GIFT";
            data.description = "You got " + info.m_AvtTextName + "!";
            data.icon = info.m_IconName;
            data.iconBg = "AVATA_dikuang";
            data.iconBgOffset = new Vector2(0, -3);
            data.level = info.m_AvtLevel;
            data.value1 = "{color:65AEFDFF}HP: {color:FFFFFFFF}" + System.Math.Round(info.m_Hp, 1);
            data.value2 = "{color:65AEFDFF}SHIELD: {color:FFFFFFFF}" + System.Math.Round(info.m_Shield, 1);
            return data;
        }
        return null;
    }
    #endregion

    #region daily training
    /// <summary>
    /// On a new day the runs go back to MaxDailyTrainTimes (true when that happened).
    /// </summary>
    public bool CheckDailyTrainTimes()
    {
        long today = Today();
        if (m_GameData.DailyTrainDay == today)
        {
            return false;
        }
        m_GameData.DailyTrainDay = today;
        m_GameData.DailyTrainTimes = MaxDailyTrainTimes;
        return true;
    }

    public int GetDailyTrainTimes()
    {
        return m_GameData.DailyTrainDay == Today() ? m_GameData.DailyTrainTimes : MaxDailyTrainTimes;
    }

    public void ModifyDailyTrainTimes(int delta)
    {
        CheckDailyTrainTimes();
        m_GameData.DailyTrainTimes = Mathf.Clamp(m_GameData.DailyTrainTimes + delta, 0, MaxDailyTrainTimes);
        GameApp.GetInstance().Save();
    }
    #endregion

    #region play modes
    /// <summary>
    /// A mode shows once the player reaches its unlock level in PlayModeConfig.
    /// </summary>
    public bool IsShowPlayMode(GamePlayMode mode)
    {
        DataConfig.PlayModeData data = Config.GetPlayModeData((int)mode);
        return data != null && m_GameData.Level >= data.m_UnlockLevel;
    }

    /// <summary>
    /// The "new" notice shows on an unlocked mode until it is played once.
    /// </summary>
    public bool IsShowPlayModeNotice(GamePlayMode mode)
    {
        return IsShowPlayMode(mode) && !PlayedModes().Contains(((int)mode).ToString());
    }

    private List<string> PlayedModes()
    {
        return new List<string>(PlayerPrefs.GetString("MapUI_PlayedModes", string.Empty).Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    private void SetModePlayed(GamePlayMode mode)
    {
        List<string> played = PlayedModes();
        if (!played.Contains(((int)mode).ToString()))
        {
            played.Add(((int)mode).ToString());
            PlayerPrefs.SetString("MapUI_PlayedModes", string.Join(";", played.ToArray()));
        }
    }

    // Glory rank and team battle are for online play.
    public bool IsShowGloryRank()
    {
        return IsShowPlayMode(GamePlayMode.DeathMatch_Team);
    }

    public bool IsShowTeamBattleButton()
    {
        return IsShowPlayMode(GamePlayMode.DeathMatch_Team);
    }

    /// <summary>
    /// Quick match in the mode on a random map of it: RoomUI finds or creates the room.
    /// </summary>
    public void OnClickPlayMode(GamePlayMode mode)
    {
        if (!IsShowPlayMode(mode))
        {
            return;
        }
        SetModePlayed(mode);
        m_GameData.CurPlayMode = mode;
        m_GameData.CurBattleMapIndex = MiscData.RandomSelectMap(mode);
        m_GameData.CurGuildTask = null;
        m_GameData.PrivateRoom = false;
        GameApp.GetInstance().SetLoadMap(false);
        m_mapUI.m_topGeneral.FadeOut(SceneName.RoomUI, false);
    }

    public void OnClickPlayMode_Train()
    {
        SetModePlayed(GamePlayMode.Local);
        StartLocalBattle(GamePlayMode.Local, SceneName.Map_Train);
    }

    // Debug builds: the MiscConfig play mode (see DataConfig.GetDebugPlayModeIndex) on one of its maps, without a room.
    public bool IsShowLocalTestScene()
    {
        return Debug.isDebugBuild;
    }

    public void OnClickLocalSceneButton()
    {
        GamePlayMode mode = (GamePlayMode)Config.GetDebugPlayModeIndex();
        string scene = SceneName.Map_Train;
        if (mode != GamePlayMode.Local)
        {
            m_GameData.CurBattleMapIndex = MiscData.RandomSelectMap(mode);
            scene = SceneName.GetSceneNameByIndex(MiscData.GetBattleSceneLevel(mode, (GameMapType)m_GameData.CurBattleMapIndex));
        }
        StartLocalBattle(mode, scene);
    }

    private void StartLocalBattle(GamePlayMode mode, string scene)
    {
        m_GameData.CurPlayMode = mode;
        m_GameData.m_CurDailyTask = null;
        m_GameData.CurGuildTask = null;
        GameApp.GetInstance().SetLoadMap(true);
        LoadingUI.m_NextSceneName = scene;
        m_mapUI.m_topGeneral.FadeOut(SceneName.Loading, false);
    }

    /// <summary>
    /// Quick match: the map pop-up for the current daily task's mode, else the last online mode
    /// played; its OK goes to that mode's room.
    /// </summary>
    public void OnClickSearchRoomButton()
    {
        m_searchRoomMode = m_GameData.IsNetPlayMode ? m_GameData.CurPlayMode : GamePlayMode.DeathMatch_Team;
        DailyTask task = m_GameData.m_CurDailyTask;
        if (task != null && task.TaskInfo.m_PlayMode != GamePlayMode.Local)
        {
            m_searchRoomMode = task.TaskInfo.m_PlayMode;
        }
        if (!IsShowPlayMode(m_searchRoomMode))
        {
            m_searchRoomMode = GamePlayMode.DeathMatch_Team;
        }

        DataConfig.PlayModeData mode = Config.GetPlayModeData((int)m_searchRoomMode);
        Hola_UIDataCenter.TaskData data = new Hola_UIDataCenter.TaskData();
        data.mapIcon = mode.m_IconName;
        data.mapName = mode.m_Name;
        data.mapDesc = mode.m_Desc;
        data.taskName = task != null ? task.TaskInfo.m_DailyTaskName : string.Empty;
        data.taskDesc = task != null ? task.TaskInfo.m_Stage1Desc : string.Empty;
        data.taskProgress = task != null ? task.GetStage1ProcessDescription() : string.Empty;
        // per kill of a player of the same level
        data.goldCount = GameData.GetKillGoldCount((int)m_GameData.Level, (int)m_GameData.Level);
        data.expCount = GameData.GetKillExpCount((int)m_GameData.Level, (int)m_GameData.Level);
        data.userName = m_GameData.NetPlayerName;
        data.userAvatarImgName = GetEquipIconImage((int)m_GameData.CurrentEquipSlot);
        data.userKDinThisMap = m_GameData.GetKDValue();
        m_mapUI.ShowMapInfo(true, data);
    }

    public void OnClickMapPopOKButton()
    {
        m_mapUI.ShowMapInfo(false, null);
        OnClickPlayMode(m_searchRoomMode);
    }
    #endregion

    #region equip sets
    /// <summary>
    /// Normal is always open; the first profession set opens at its level of PlayModeConfig's EquipSlot,
    /// the second once unlocked for crystals (as ShopUITransaction.CheckEquipSlotState).
    /// </summary>
    public bool CheckEquipSlotLocked(int index)
    {
        if (index == (int)EquipSetSlot.Normal)
        {
            return false;
        }
        if (index == (int)EquipSetSlot.Profession_First)
        {
            return m_GameData.Level < MiscData.EquipSlot2UnlockLevel;
        }
        if (index == (int)EquipSetSlot.Profession_Second)
        {
            return !m_GameData.EquipSlot3Unlock;
        }
        return true;
    }

    public EquipSetSlot GetCurrentEquipSlot()
    {
        return m_GameData.CurrentEquipSlot;
    }

    /// <summary>
    /// The icon of the set's avatar (a profession set's profession icon), empty for an empty set.
    /// </summary>
    public string GetEquipIconImage(int index)
    {
        EquipSetSlot slot = (EquipSetSlot)index;
        EquipSet set = m_GameData.GetEquipSet(slot);
        if (!set.isEquipped)
        {
            return string.Empty;
        }
        if (slot != EquipSetSlot.Normal)
        {
            return Config.GetProfessionInfo(set.Profession.eType).IconImageAvatar;
        }
        Avatar.AvatarInfo info = Config.GetAvatarInfo(set.Avatar.eType, set.Avatar.eLevel);
        return info != null ? info.m_IconName : string.Empty;
    }

    /// <summary>
    /// An unlocked set that holds something becomes the current one; an empty one brings the warning.
    /// </summary>
    public void OnSelectEquipSet(int index)
    {
        if (CheckEquipSlotLocked(index))
        {
            return;
        }
        if (!m_GameData.GetEquipSet((EquipSetSlot)index).isEquipped)
        {
            m_mapUI.ShowEmptyEquipSetWarning();
            return;
        }
        m_GameData.CurrentEquipSlot = (EquipSetSlot)index;
        GameApp.GetInstance().Save();
    }
    #endregion

    #region other buttons
    // A jump into the shop from another screen (SceneSwitchManager) ends when the hub opens the shop.
    public void OnClickShopButton()
    {
        if (SceneSwitchManager.IsValid)
        {
            SceneSwitchManager.DestroySceneSwitch();
        }
    }

    public void OnClickGloryRankButton()
    {
    }

    public void OnClickDailyTaskButton()
    {
    }

    public void OnClickGuildButton()
    {
    }

    public void OnClickSupportButton()
    {
        Application.OpenURL(Config.GetSupportURL());
    }

    public void OnClickReviewYesButton()
    {
        PlayerPrefs.SetInt("Reviewed", 1);
        Application.OpenURL(Config.GetReviewURL());
    }
    #endregion
}
