/*
 * Reports gameplay, purchase, tutorial and guild events to a collection server as JSON. A lazily
 * created, scene-persistent component registers the server in Awake. Each public reporting method
 * builds a Hashtable of fields and hands it to SendCollectionInfoToServer, which stamps the event
 * id and player identity, serializes the table with LitJson and posts it through HttpClient.
 * OnApplicationPause keeps its own timer: it saves how long the app ran before each pause in
 * PlayerPrefs and reports that as a Quit_App event on the next resume. Callers should reach the
 * component through Instance(), so that registration happens before any send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using BrariVex;

public class GameCollectionInfo : MonoBehaviour
{
    #region BaseDefine
    /// <summary>
    /// Each member's integer value is the id sent to the server. Quit_App is 1 and the rest count
    /// up by one in declaration order, so LevelUp is 2, BuyWeapon 20, BuyAvatar 21 and BattlePing
    /// 57. Inserting, removing or reordering a member changes the id of every member after it.
    /// </summary>
    public enum enCollectionType : int
    {
        Quit_App = 1,
        LevelUp,
        TeamDeathMatch_Start,
        TeamDeathMatch_Quit,
        TeamDeathMatch_End,
        TeamDeathMatch_ShaLu_Start,
        TeamDeathMatch_ShaLu_Quit,
        TeamDeathMatch_ShaLu_End,
        TeamDeathMatch_KOH_Start,
        TeamDeathMatch_KOH_Quit,
        TeamDeathMatch_KOH_End,
        TeamDeathMatch_DouNiu_Start,
        TeamDeathMatch_DouNiu_Quit,
        TeamDeathMatch_DouNiu_End,
        BattleEndInfo,
        BuyWeaponSlot1,
        BuyWeaponSlot2,
        BuySkillSlot2,
        ResetTalentPoint,
        BuyWeapon,
        BuyAvatar,
        BuySkill,
        BuyProps,
        BuyTalentPoint,
        UpgradeEvolve,
        DailyTaskBattle_Start,
        DailyTaskBattle_Quit,
        DailyTaskBattle_End,
        BuyIap,
        UpgradeWeapon,
        UpgradeAvatar,
        UpgradeSkill,
        TrainBattle_Start,
        TrainBattle_Quit,
        TrainBattle_End,
        Learn_MoveStart,
        Learn_MoveEnd,
        Learn_ShootEnd,
        Learn_ChangeWeaponEnd,
        Learn_FirstBattleStart,
        Learn_FirstBattleEnd,
        TeamDeathMatch_BOMB_Start,
        TeamDeathMatch_BOMB_Quit,
        TeamDeathMatch_BOMB_End,
        BuyElite,
        CreateGuild,
        CreateGuildChallenge,
        ExpandGuild,
        JoinGuildChallenge,
        OfficerBuyChallengeCount,
        MemberBuyChallengeCount,
        GuildAdvertisement,
        GuildNotice,
        GetLotteryByVoucher,
        GetLotteryByCrystal,
        ChangeRoleInBattle,
        BattlePing,
    }
    #endregion

    /// <summary>
    /// Set only by Instance(); it stays null until the first call.
    /// </summary>
    private static GameCollectionInfo sInstance = null;
    /// <summary>
    /// AddComponent runs Awake at once, so the server label is registered before the caller gets
    /// the instance. DontDestroyOnLoad keeps the object, and with it the pause timer, alive across
    /// scene loads. The object name "_GameCollectionInfoObj" is the same string passed to
    /// SendRequest, so keep the two in step if either is renamed.
    /// </summary>
    public static GameCollectionInfo Instance()
    {
        if (sInstance == null)
        {
            GameObject tmpObj = new GameObject("_GameCollectionInfoObj");
            tmpObj.transform.position = new Vector3(0f, 0f, 0f);
            tmpObj.transform.rotation = new Quaternion(0f, 0f, 0f, 1f);
            DontDestroyOnLoad(tmpObj);
            sInstance = tmpObj.AddComponent<GameCollectionInfo>();
        }
        return sInstance;
    }

    /// <summary>
    /// Time.time at the start of the current timed run. Awake sets it to 0 and each resume sets it
    /// to the current time; on pause it is subtracted from Time.time.
    /// </summary>
    private float m_appStartTimeSecond = 0f;
    private int m_appLastPlayTime = 0;

    #region Game功能函数
    #region 发送统计请求
    /// <summary>
    /// This is the common send path. It writes into the caller's table, so a caller key named
    /// gamename, id, deviceid or username is overwritten. For example, BuyAvatar(10, 1.5f, 7) ends
    /// up carrying PlayerLevel 10, KDValue as the text of 1.5, AvatarID 7, id 21 and the fixed game
    /// name.
    /// </summary>
    void SendCollectionInfoToServer(enCollectionType type,Hashtable table)
    {
        // The same fixed game name is stamped on every event.
        table["gamename"] = "com.ralvenor.callofminiinfinityandroid";

        table["id"] = (int)type;

        // deviceid and username are added only when GameApp has game data; otherwise the event is
        // sent without them. They are read on each send, so a changed DeviceID or NetPlayerName
        // shows up in the next event.
        if (GameApp.GetInstance().GetGameData() != null)
        {
            table["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID; 
            table["username"] = GameApp.GetInstance().GetGameData().NetPlayerName;
        }
        
        // LitJson writes the Hashtable entries as JSON object members, and list values such as
        // weapons as arrays.
        string strJson = JsonMapper.ToJson(table);
        // The first argument is the label registered in Awake. The next three strings equal this
        // component's host object name, its class name and the name of CallBack_Response, so
        // renaming any of them means updating these literals too.
        HttpClient.Instance().SendRequest(
            "_GameCollectionInfo",
            "logAllInfo",
            strJson,
            "_GameCollectionInfoObj",
            "GameCollectionInfo",
            "CallBack_Response",
            null,
            true);
    }

    /// <summary>
    /// The reply is not acted on. Nothing is retried, logged or passed back to the reporting
    /// methods, so callers never learn whether an event arrived.
    /// </summary>
    void CallBack_Response(int taskId, int result, string server, string action, string response, string param)
    {
    }

    #endregion

    #endregion
    
    #region 系统函数
    /// <summary>
    /// Registers the collection server under the label that SendCollectionInfoToServer uses. The
    /// address is read from GameClient only here, so GameClient's m_GameCollectionServer must hold
    /// it before Instance() is first called; later changes are not picked up.
    /// </summary>
    void Awake()
    {
        // 默认情况下调用地址
        string defaultURLAddr = GameClient.Instance().m_GameCollectionServer;
        HttpClient.Instance().AddServer("_GameCollectionInfo", defaultURLAddr, 20f, "<SERVER_KEY>");

        m_appStartTimeSecond = 0f;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region Game Event
    /// <summary>
    /// On pause, saves the whole seconds run since the last resume, or since Awake, in PlayerPrefs.
    /// On resume, restarts the timer, reports any saved value above 1 as Quit_App, then clears it.
    /// Example: resumed at Time.time 30.0 and paused at 155.7 stores 125, and the next resume sends
    /// time "125". A saved 0 or 1 is discarded without a report but is still reset to 0.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        // 游戏暂停则记录游戏时长
        if (bPause)
        {
            int tmpAppTime = (int)Mathf.FloorToInt(Time.time - m_appStartTimeSecond);

            PlayerPrefs.SetInt("LastPlayTime", tmpAppTime);
        }
        else
        {
            m_appStartTimeSecond = Time.time;
            int tmpAppTime = PlayerPrefs.GetInt("LastPlayTime", 0);
            if (tmpAppTime > 1)
            {
                Hashtable table = new Hashtable();
                table["time"] = tmpAppTime.ToString();
                SendCollectionInfoToServer(enCollectionType.Quit_App, table);
            }
            PlayerPrefs.SetInt("LastPlayTime", 0);
        }
    }
    #endregion

    #region ResetTalentPoint
    /// <summary>
    /// Purchase and reset reports send PlayerLevel as a number and KDValue as the text from
    /// float.ToString(), plus an item id where there is one. The methods below repeat this shape
    /// and differ mainly in the event id.
    /// </summary>
    public void ResetTalentPoints(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.ResetTalentPoint, table);
    }
    #endregion

    #region BuySkillSlot2
    /// <summary>
    /// Sent under id 18, with no item field.
    /// </summary>
    public void BuySkillSlot2(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.BuySkillSlot2, table);
    }
    #endregion

    #region BuyWeaponSlot1
    /// <summary>
    /// Slot 1 and slot 2 purchases send identical fields under ids 16 and 17.
    /// </summary>
    public void BuyWeaponSlot1(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.BuyWeaponSlot1, table);
    }
    #endregion

    #region BuyWeaponSlot2
    public void BuyWeaponSlot2(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.BuyWeaponSlot2, table);
    }
    #endregion

    #region BuyWeapon
    /// <summary>
    /// Casts each WeaponCategory to its integer value, keeping list order and duplicates. An empty
    /// list sends an empty weapons array, and a null list throws before anything is sent.
    /// </summary>
    public void BuyWeapon(int player_level, float kd_value, List<WeaponCategory> weapons)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        List<int> weapon_list = new List<int>();
        for (int i = 0; i < weapons.Count; ++i)
        {
            weapon_list.Add((int)weapons[i]);
        }
        table["weapons"] = weapon_list;
        SendCollectionInfoToServer(enCollectionType.BuyWeapon, table);
    }

    /// <summary>
    /// Uses the same BuyWeapon id (20) as plain purchases, but multiplies each category value by
    /// ten, so category 3 is sent as 30. That scaling is the only difference between this record
    /// and BuyWeapon's.
    /// </summary>
    public void BuyWeaponWithVoucher(int player_level, float kd_value, List<WeaponCategory> weapons)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        List<int> weapon_list = new List<int>();
        for (int i = 0; i < weapons.Count; ++i)
        {
            weapon_list.Add((int)(weapons[i]) * 10);
        }
        table["weapons"] = weapon_list;
        SendCollectionInfoToServer(enCollectionType.BuyWeapon, table);
    }
    #endregion

    #region BuyAvatar
    public void BuyAvatar(int player_level, float kd_value, int avatar_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["AvatarID"] = avatar_id;
        SendCollectionInfoToServer(enCollectionType.BuyAvatar, table);
    }
    #endregion

    #region BuyProfession
    /// <summary>
    /// Reported as BuyElite (id 45) under the key EliteID, so these records appear under that
    /// event, not under a profession name.
    /// </summary>
    public void BuyProfession(int player_level, float kd_value, int profession_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["EliteID"] = profession_id;
        SendCollectionInfoToServer(enCollectionType.BuyElite, table);
    }
    #endregion

    #region BuySkill
    /// <summary>
    /// Uses id 22 and the key SkillID, which UpgradeSkill also uses; only the event id tells the
    /// two apart.
    /// </summary>
    public void BuySkill(int player_level, float kd_value, int skill_type)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["SkillID"] = skill_type;
        SendCollectionInfoToServer(enCollectionType.BuySkill, table);
    }
    #endregion

    #region BuyProps
    /// <summary>
    /// Sent under id 23 with the item id under PropsID.
    /// </summary>
    public void BuyProps(int player_level, float kd_value, int props_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["PropsID"] = props_id;
        SendCollectionInfoToServer(enCollectionType.BuyProps, table);
    }
    #endregion

    #region BuyTalentPoint
    /// <summary>
    /// Sent under id 24, with no item field.
    /// </summary>
    public void BuyTalentPoint(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.BuyTalentPoint, table);
    }
    #endregion

    #region UpgradeEvolve
    /// <summary>
    /// Sent under id 25, with the evolve id under EvolveID.
    /// </summary>
    public void UpgradeEvolve(int player_level, float kd_value, int evolve_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["EvolveID"] = evolve_id;
        SendCollectionInfoToServer(enCollectionType.UpgradeEvolve, table);
    }
    #endregion
    
    #region 战局总结：击杀数、死亡数、获得金币、获得经验
    /// <summary>
    /// Unlike most reports, this one carries no KDValue; all five counts are sent as numbers.
    /// </summary>
    public void BattleEndInfo(int player_level, int kill_count, int death_count, int gold_get, int exp_get)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KillCount"] = kill_count;
        table["DeathCount"] = death_count;
        table["GoldCount"] = gold_get;
        table["ExpCount"] = exp_get;
        SendCollectionInfoToServer(enCollectionType.BattleEndInfo, table);
    }
    #endregion

    #region 猎场战斗开始、结束
    /// <summary>
    /// The battle start, quit and end reports for every mode share one shape, level plus KD text,
    /// and differ only in event id. This one sends 3; TeamDeathMatch_Quit sends 4 and
    /// TeamDeathMatch_End sends 5.
    /// </summary>
    public void TeamDeathMatch_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_Start, table);
    }

    public void TeamDeathMatch_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_Quit, table);
    }

    public void TeamDeathMatch_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_End, table);
    }
    #endregion

    #region 猎场杀戮战斗开始、结束
    /// <summary>
    /// This mode's start, quit and end use ids 6, 7 and 8.
    /// </summary>
    public void TeamDeathMatch_ShaLu_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_ShaLu_Start, table);
    }

    public void TeamDeathMatch_ShaLu_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_ShaLu_Quit, table);
    }

    public void TeamDeathMatch_ShaLu_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_ShaLu_End, table);
    }
    #endregion

    #region 猎场斗牛战斗开始、结束
    /// <summary>
    /// This mode's start, quit and end use ids 12, 13 and 14, which come after KOH in the enum even
    /// though the methods are listed first here.
    /// </summary>
    public void TeamDeathMatch_DouNiu_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_DouNiu_Start, table);
    }

    public void TeamDeathMatch_DouNiu_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_DouNiu_Quit, table);
    }

    public void TeamDeathMatch_DouNiu_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_DouNiu_End, table);
    }
    #endregion

    #region 猎场王者战斗开始、结束
    /// <summary>
    /// KOH start, quit and end use ids 9, 10 and 11.
    /// </summary>
    public void TeamDeathMatch_KOH_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_KOH_Start, table);
    }

    public void TeamDeathMatch_KOH_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_KOH_Quit, table);
    }

    public void TeamDeathMatch_KOH_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_KOH_End, table);
    }
    #endregion

    #region 猎场炸弹战斗开始、结束
    /// <summary>
    /// BOMB start, quit and end use ids 42, 43 and 44; they come later in the enum than the other
    /// modes.
    /// </summary>
    public void TeamDeathMatch_BOMB_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_BOMB_Start, table);
    }

    public void TeamDeathMatch_BOMB_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_BOMB_Quit, table);
    }

    public void TeamDeathMatch_BOMB_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TeamDeathMatch_BOMB_End, table);
    }
    #endregion

    #region 每日任务战斗开始、结束
    /// <summary>
    /// Daily task battle start, quit and end use ids 26, 27 and 28.
    /// </summary>
    public void DailyTaskBattle_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.DailyTaskBattle_Start, table);
    }

    public void DailyTaskBattle_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.DailyTaskBattle_Quit, table);
    }

    public void DailyTaskBattle_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.DailyTaskBattle_End, table);
    }
    #endregion

    #region 购买IAP
    /// <summary>
    /// The IAP identifier is sent as a string, unlike the integer ids of the other purchase
    /// reports. The event id is 29.
    /// </summary>
    public void BuyIap(int player_level, float kd_value, string iap_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["IapID"] = iap_id;
        SendCollectionInfoToServer(enCollectionType.BuyIap, table);
    }
    #endregion

    #region 武器升级
    /// <summary>
    /// Sends one WeaponID number under id 30, unlike BuyWeapon's list of categories.
    /// </summary>
    public void UpgradeWeapon(int player_level, float kd_value, int weapon_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["WeaponID"] = weapon_id;
        SendCollectionInfoToServer(enCollectionType.UpgradeWeapon, table);
    }
    #endregion

    #region 头像升级
    /// <summary>
    /// Uses the same AvatarID key as BuyAvatar; only the event id, 31 here and 21 there, tells them
    /// apart.
    /// </summary>
    public void UpgradeAvatar(int player_level, float kd_value, int avatar_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["AvatarID"] = avatar_id;
        SendCollectionInfoToServer(enCollectionType.UpgradeAvatar, table);
    }
    #endregion

    #region 技能升级
    /// <summary>
    /// Sent under id 32, sharing the SkillID key with BuySkill.
    /// </summary>
    public void UpgradeSkill(int player_level, float kd_value, int skill_id)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["SkillID"] = skill_id;
        SendCollectionInfoToServer(enCollectionType.UpgradeSkill, table);
    }
    #endregion

    #region 练习场战斗开始、结束
    /// <summary>
    /// Training battle start, quit and end use ids 33, 34 and 35.
    /// </summary>
    public void TrainBattle_Start(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TrainBattle_Start, table);
    }

    public void TrainBattle_Quit(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TrainBattle_Quit, table);
    }

    public void TrainBattle_End(int player_level, float kd_value, long timeSecond)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.TrainBattle_End, table);
    }
    #endregion

    #region 新手引导中的关键步骤
    /// <summary>
    /// Tutorial steps always send PlayerLevel 1 and no KDValue, whatever the player's real level.
    /// The six steps use ids 36 to 41 in the order declared here.
    /// </summary>
    public void Learn_MoveStart()
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = 1;
        SendCollectionInfoToServer(enCollectionType.Learn_MoveStart, table);
    }

    public void Learn_MoveEnd()
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = 1;
        SendCollectionInfoToServer(enCollectionType.Learn_MoveEnd, table);
    }

    public void Learn_ShootEnd()
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = 1;
        SendCollectionInfoToServer(enCollectionType.Learn_ShootEnd, table);
    }

    public void Learn_ChangeWeaponEnd()
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = 1;
        SendCollectionInfoToServer(enCollectionType.Learn_ChangeWeaponEnd, table);
    }

    public void Learn_FirstBattleStart()
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = 1;
        SendCollectionInfoToServer(enCollectionType.Learn_FirstBattleStart, table);
    }

    public void Learn_FirstBattleEnd()
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = 1;
        SendCollectionInfoToServer(enCollectionType.Learn_FirstBattleEnd, table);
    }
    #endregion

    #region CreateGuild 创建公会
    /// <summary>
    /// Builds the fields shared by the guild reports. gameData and its Guild must be non-null, or
    /// this throws before anything is sent. IsIap is a JSON boolean that is true once IapBuyCount
    /// is above zero: a count of 3 gives true and 0 gives false.
    /// </summary>
    Hashtable GameData2BaseGuildCollectionData(GameData gameData)
    {
        Hashtable table = new Hashtable();
        table["GuildId"] = gameData.Guild.ID;
        table["PlayerLevel"] = gameData.Level;
        table["IsIap"] = (gameData.IapBuyCount>0);
        return table;
    }

    /// <summary>
    /// Sends only the shared guild fields under id 46.
    /// </summary>
    public void CreatGuild( GameData gameData)
    {
        SendCollectionInfoToServer(enCollectionType.CreateGuild, GameData2BaseGuildCollectionData(gameData));
    }
    #endregion

    /// <summary>
    /// Same fields as CreatGuild, under id 47.
    /// </summary>
    public void CreateGuildChallenge(GameData gameData)
    {       
        SendCollectionInfoToServer(enCollectionType.CreateGuildChallenge, GameData2BaseGuildCollectionData(gameData));
    }

    /// <summary>
    /// Same fields under id 48.
    /// </summary>
    public void ExpandGuild(GameData gameData)
    {
        SendCollectionInfoToServer(enCollectionType.ExpandGuild, GameData2BaseGuildCollectionData(gameData));
    }

    /// <summary>
    /// Adds isSponsor to the shared guild fields and sends under id 49.
    /// </summary>
    public void JoinGuildChallenge(GameData gameData)
    {
        Hashtable table= GameData2BaseGuildCollectionData(gameData);
        // True exactly when the current task's mTargetId is not equal to its challengeGuildId.
        // Equals is called on mTargetId, so a null CurGuildTask, or a null mTargetId reference,
        // throws here.
        table["isSponsor"] = !gameData.CurGuildTask.mTargetId.Equals(gameData.CurGuildTask.challengeGuildId);
        SendCollectionInfoToServer(enCollectionType.JoinGuildChallenge, table);
    }

    /// <summary>
    /// Officer and member purchases of challenge counts send identical fields and differ only in
    /// event id, 50 and 51.
    /// </summary>
    public void OfficerBuyChallengeCount(GameData gameData)
    {
        SendCollectionInfoToServer(enCollectionType.OfficerBuyChallengeCount, GameData2BaseGuildCollectionData(gameData));
    }

    public void MemberBuyChallengeCount(GameData gameData)
    {
        SendCollectionInfoToServer(enCollectionType.MemberBuyChallengeCount, GameData2BaseGuildCollectionData(gameData));
    }

    /// <summary>
    /// Guild advertisement and notice reports send the shared guild fields under ids 52 and 53.
    /// </summary>
    public void GuildAdvertisement(GameData gameData)
    {
        SendCollectionInfoToServer(enCollectionType.GuildAdvertisement, GameData2BaseGuildCollectionData(gameData));
    }

    public void GuildNotice(GameData gameData)
    {
        SendCollectionInfoToServer(enCollectionType.GuildNotice, GameData2BaseGuildCollectionData(gameData));
    }

    /// <summary>
    /// Voucher and crystal lottery draws send the same level and KD fields under ids 54 and 55.
    /// </summary>
    public void GetLotteryByVoucher(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.GetLotteryByVoucher, table);
    }

    public void GetLotteryByCrystal(int player_level, float kd_value)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        SendCollectionInfoToServer(enCollectionType.GetLotteryByCrystal, table);
    }

    /// <summary>
    /// Both role counts are converted to text first, so the server gets them as JSON strings, not
    /// numbers. The event id is 56.
    /// </summary>
    public void ChangeRoleInBattle(int player_level, float kd_value, int used_role_count, int total_role_count)
    {
        Hashtable table = new Hashtable();
        table["PlayerLevel"] = player_level;
        table["KDValue"] = kd_value.ToString();
        table["used_count"] = used_role_count.ToString();
        table["total_count"] = total_role_count.ToString();
        SendCollectionInfoToServer(enCollectionType.ChangeRoleInBattle, table);
    }

    /// <summary>
    /// Sends the ping as a number and the country as given, under id 57, with no level or KD value;
    /// only the common fields are added.
    /// </summary>
    public void SendBattlePing(int ping_value, string country)
    {
        Hashtable table = new Hashtable();
        table["Ping"] = ping_value;
        table["Country"] = country;
        SendCollectionInfoToServer(enCollectionType.BattlePing, table);
    }
}
