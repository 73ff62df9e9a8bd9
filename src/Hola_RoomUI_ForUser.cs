/*
 * Drives the waiting room's network side: it connects, listens for heartbeat and room events,
 * builds the player list from each user's player-info variable and hands it to Hola_RoomUI for
 * drawing. Awake sets the per-team slot count from the play mode. Start registers the listeners
 * and shows the loading image, which OnJoinRoom hides on success. User enter, leave and
 * player-info events lead into UserVariableUpdate, which rebuilds m_RoomCurUIData and redraws both
 * teams. Failures go through NetworkError, whose popup OK leads back to the map scene by the same
 * remove-listeners, disconnect and load-map steps used on pause and on entering a private room.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;
using static BrariVex.Avatar;

public class Hola_RoomUI_ForUser : MonoBehaviour, NetworkEventCallBackInterface
{
    public NetworkLoginScript m_NetworkLoginScript;

    public Hola_RoomUI m_roomUI;

    /// <summary>
    /// Player entries for both teams, cleared and rebuilt by UserVariableUpdate and searched by
    /// seat in the click handlers.
    /// </summary>
    private GameData m_GameData = null;
    private List<Hola_UIDataCenter.RoomData> m_RoomCurUIData = new List<Hola_UIDataCenter.RoomData>();
    private bool m_bLoadingBeforeEnterRoom = true;

    public static string mTempName = string.Empty;


    // Use this for initialization
    void Awake()
    {
        // Sets the static slot count per team that both Hola_RoomUI team views loop over: 1 for
        // the DouNiu mode, 4 for the other listed modes. Any other mode leaves the current value
        // as it is.
        m_GameData = GameApp.GetInstance().GetGameData();
        if (m_GameData.CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team)
        {
            Hola_UIDataCenter.COUNTPERROWINROOM = 4;
        }
        else if (m_GameData.CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_ShaLu)
        {
            Hola_UIDataCenter.COUNTPERROWINROOM = 4;
        }
        else if (m_GameData.CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_DouNiu)
        {
            Hola_UIDataCenter.COUNTPERROWINROOM = 1;
        }
        else if (m_GameData.CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_KOH)
        {
            Hola_UIDataCenter.COUNTPERROWINROOM = 4;
        }
        else if (m_GameData.CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_BOMB)
        {
            Hola_UIDataCenter.COUNTPERROWINROOM = 4;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (m_NetworkLoginScript != null)
        {
            // The callback is set before Connect, so results of the connection can be reported
            // back through this object.
            m_NetworkLoginScript.SetNetworkEventCallBack(this);
            m_NetworkLoginScript.Connect();
        }

        // Setup UI
        DataConfig.PlayModeData playModeData = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)m_GameData.CurPlayMode);
        string playModeName = playModeData.m_Name;
        m_roomUI.SetPlayModeText(playModeName);
 

        // Listeners are added on TNetManager's current connection, which must already exist at
        // this point.
        RegisterNetworkMessageCallBack();

        // The loading image stays up until OnJoinRoom reports success or NetworkError hides it.
        m_bLoadingBeforeEnterRoom = true;
        m_roomUI.m_loadUI.ShowLoadImage(true);

    }






    // Update is called once per frame
    void Update()
    {

    }

    void OnApplicationPause(bool pause)
    {
        // While an ad is showing, a pause is ignored and the flag is cleared on resume; any other
        // pause leaves the room and returns to the map scene.
        if (pause == true)
        {
            if(SyrolorAdAndroidPlugin.Instance().isadshow) {
               return;
            }
 
            if (TNetManager.Instance().Connection != null)
            {
                // Listeners are removed before disconnecting, so this object's handlers are
                // detached before the scene changes.
                TNetManager.Instance().Connection.RemoveAllEventListeners();
            }

            // The login script's DisConnect is used when it is assigned; otherwise TNetManager
            // disconnects directly.
            if (m_NetworkLoginScript != null)
            {
                m_NetworkLoginScript.DisConnect();
            }
            else
            {
                TNetManager.Instance().DisConnect();
            }


            Application.LoadLevel("MapUI_NGUI");

        }
        else {
            SyrolorAdAndroidPlugin.Instance().isadshow = false;
        }
    }

    #region 网络界面有关---------------------
    void ShowFirstGroupData()
    {
        m_roomUI.ShowFirstRoomData(m_RoomCurUIData);
    }


    void ShowSecondGroupData()
    {
        m_roomUI.ShowSecondRoomData(m_RoomCurUIData);
    }


    public void SetupNetworkErrorUI()
    {
        // Generic failure popup; its OK button reaches OnClickOKButton and so returns to the map
        // scene.
        m_roomUI.m_commonPopPanel.Open(true);
        m_roomUI.m_commonPopPanel.SetTitle("Connection Error");
        m_roomUI.m_commonPopPanel.SetDescription("Unable to connect to the server! Please try again later.");
    }

    public void SetupNetworkErrorUI(string title, string content)
    {
        m_roomUI.m_commonPopPanel.Open(true);
        m_roomUI.m_commonPopPanel.SetTitle(title);
        m_roomUI.m_commonPopPanel.SetDescription(content);
    }

    public void SetupNetworkReconnectingUI()
    {
        m_roomUI.m_commonPopPanel.Open(true);
        // This popup has no OK button; OnHeartBeatRenew closes it, or NetworkError replaces it on
        // timeout.
        m_roomUI.m_commonPopPanel.ShowOkbutton(false);
        m_roomUI.m_commonPopPanel.SetTitle("Connection Error");
        m_roomUI.m_commonPopPanel.SetDescription("Connection failed! Reconnecting...");
    }

    public void CloseNetworkFailedUI()
    {
        m_roomUI.m_commonPopPanel.Close();
    }


    public void OnClickOKButton()
    {
        // Reached from Hola_RoomUI.Click_OKButton after the popup has closed.
        OnClickBackButton();
    }


    public void OnClickBackButton()
    {
        // Same leave steps as OnApplicationPause: detach listeners, disconnect, then load the map
        // scene.
        if (TNetManager.Instance().Connection != null)
        {
            TNetManager.Instance().Connection.RemoveAllEventListeners();
        }

        if (m_NetworkLoginScript != null)
        {
            m_NetworkLoginScript.DisConnect();
        }
        else
        {
            TNetManager.Instance().DisConnect();
        }


        Application.LoadLevel("MapUI_NGUI");
    }

    public void OnClickFirstTeamItemButton(int seatIndex)
    {

        // Opens the player panel for every cached entry with this seat and a non-empty device id;
        // entries without one are skipped, and the loop does not stop at the first match.
        foreach (Hola_UIDataCenter.RoomData data in m_RoomCurUIData)
        {
            if (data.seatIndex == seatIndex && string.IsNullOrEmpty(data.deviceId) == false)
            {

                UIChatRoom.playerPanel.Open(data.deviceId, data.platform_);
            }
        }


    }

    public void OnClickSecondTeamItemButton(int seatIndex)
    {
        // Both teams look up the shared list by seat alone.
        foreach (Hola_UIDataCenter.RoomData data in m_RoomCurUIData)
        {
            if (data.seatIndex == seatIndex && string.IsNullOrEmpty(data.deviceId) == false)
            {
                UIChatRoom.playerPanel.Open(data.deviceId, data.platform_);
            }
        }
    }

    #endregion

    #region 网络消息监听相关--------------------------

    /// <summary>
    /// 注册处理网络消息的回调
    /// </summary>
    private void RegisterNetworkMessageCallBack()
    {
        // heart
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventSystem.REVERSE_HEART_WAITING, OnHeartBeatWaiting);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventSystem.REVERSE_HEART_RENEW, OnHeartBeatRenew);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventSystem.REVERSE_HEART_TIMEOUT, OnHeartBeatTimeOut);

        // Room handlers; the enter, leave and variable handlers all end in UserVariableUpdate,
        // which redraws both teams.
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_JOIN, OnJoinRoom);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_ENTER_ROOM, OnUserEnterRoom);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_EXIT_ROOM, OnUserLeaveRoom);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_START, OnRoomStart);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_REMOVE, OnRoomDestroy);
    }

    /// <summary>
    /// 取消注册处理网络消息的回调
    /// </summary>
    private void UnRegisterNetworkMessageCallBack()
    {
        // Does nothing when there is no connection.
        if (TNetManager.Instance().Connection != null)
        {
            TNetManager.Instance().Connection.RemoveAllEventListeners();
        }
    }

    public void OnLogin(TNetSdk.TNetEventData evt)
    {
        TNetSdk.SysLoginResCmd.Result result = (TNetSdk.SysLoginResCmd.Result)(int)evt.data["result"];
        ushort userId = (ushort)evt.data["userId"];
        string nickName = (string)evt.data["nickName"];

        // Only a result other than SUCCEED has an effect, routing to NetworkError.
        if (result != TNetSdk.SysLoginResCmd.Result.SUCCEED)
        {
            NetworkError();
        }
    }

    // heart
    public void OnHeartBeatWaiting(TNetSdk.TNetEventData evt)
    {
        // Heartbeat states map to popups: waiting shows the reconnecting popup, renew closes it,
        // and timeout tears the connection down via NetworkError.
        SetupNetworkReconnectingUI();
    }
    public void OnHeartBeatRenew(TNetSdk.TNetEventData evt)
    {
        CloseNetworkFailedUI();
    }
    public void OnHeartBeatTimeOut(TNetSdk.TNetEventData evt)
    {
        NetworkError();
    }

    void OnJoinRoom(TNetSdk.TNetEventData evt)
    {
        // The result arrives as a boxed int and is cast to the enum; success hides the loading
        // image, and anything else is treated as a network error.
        TNetSdk.RoomJoinResCmd.Result result = (TNetSdk.RoomJoinResCmd.Result)(int)evt.data["result"];
        if (result == TNetSdk.RoomJoinResCmd.Result.SUCCEED)
        {
            m_bLoadingBeforeEnterRoom = false;
            m_roomUI.m_loadUI.ShowLoadImage(false);
        }
        else
        {
            NetworkError();
        }
    }

    void OnRoomStart(TNetSdk.TNetEventData evt)
    {
        TNetSdk.TNetRoom curRoom = TNetManager.Instance().Connection.CurRoom;
        // Starts the countdown only for a room not yet in play whose comment carries the private
        // property set to non-private. Rooms without the property start it from OnUserEnterRoom
        // instead, and private rooms do not start it here.
        if (curRoom.IsGaming == false)
        {
            RoomComment roomComment = new RoomComment();
            roomComment.ParseComment(curRoom.Commnet);

            if (roomComment.HavePrivateProperty())
            {
                if (roomComment.IsPrivate())
                {
                    //私密，不处理
                }
                else
                {
                    //公开，进入倒计时
                    m_roomUI.StartCountdown();  
                }
            }
          
        }
    }

    void OnRoomDestroy(TNetSdk.TNetEventData evt)
    {
        // Shown with an empty title; its OK button leads back to the map scene like the other
        // error popups.
        SetupNetworkErrorUI(string.Empty, "The team has been dismissed.");
    }

    // Other User react
    public void OnUserEnterRoom(TNetSdk.TNetEventData evt)
    {
        // Decides whether the countdown starts. A room already in play starts it at once, and a
        // room without the private property starts it once UserCount reaches
        // Constant.RoomStartUserCount(MaxUsers). A private room makes this client leave, and a
        // non-private room with the property does nothing.
        if (TNetManager.Instance().IsConnected)
        {
            TNetSdk.TNetRoom curRoom = TNetManager.Instance().Connection.CurRoom;
            if (curRoom.IsGaming==false)
            {
                RoomComment roomComment = new RoomComment();
                roomComment.ParseComment(curRoom.Commnet);

                if (roomComment.HavePrivateProperty())
                {
                    if (roomComment.IsPrivate())
                    {
                        //私密房间，离开房间
                        if (TNetManager.Instance().Connection != null)
                        {
                            TNetManager.Instance().Connection.RemoveAllEventListeners();
                        }

                        if (m_NetworkLoginScript != null)
                        {
                            m_NetworkLoginScript.DisConnect();
                        }
                        else
                        {
                            TNetManager.Instance().DisConnect();
                        }


                        Application.LoadLevel("MapUI_NGUI");

                    }
                    else
                    {
                        //不处理
                    }
                }
                else
                {
                    bool start = curRoom.UserCount >= BrariVex.Constant.RoomStartUserCount(curRoom.MaxUsers);
                    if (start)
                    {
                        m_roomUI.StartCountdown();
                    }
                }
            }
            else
            {
                m_roomUI.StartCountdown();
            }
        }

        // The list is rebuilt whether or not connected; when disconnected it ends empty and every
        // slot shows waiting.
        UserVariableUpdate();
    }

    public void OnUserLeaveRoom(TNetSdk.TNetEventData evt)
    {

        if (TNetManager.Instance().IsConnected == false)
        {
            return;
        }


        // evt.data["user"] is cast to TNetUser and compared by Id with the local user; both cases
        // go on to rebuild the list.
        TNetSdk.TNetUser user = (TNetSdk.TNetUser)evt.data["user"];

        if (TNetManager.Instance().Connection != null && user.Id == TNetManager.Instance().Connection.Myself.Id)
        {
            // Myself left room

        }
        // Other User react
        UserVariableUpdate();

    }

    public void OnUserVariableUpdate(TNetSdk.TNetEventData evt)
    {
        TNetSdk.TNetUserVarType key = (TNetSdk.TNetUserVarType)(int)evt.data["key"];

        // Only player-info variables trigger a rebuild. Other variable keys are ignored.
        if (key == TNetSdk.TNetUserVarType.E_PlayerInfo)
        {
            // Receive server's message
            UserVariableUpdate();
        }
    }

    public void RoomListIsChanged()
    {

    }

    public void RoomVariableUpdate()
    {
        // Redraws both teams from the cached list without re-reading the room.
        ShowFirstGroupData();
        ShowSecondGroupData();

    }

    public void UserVariableUpdate()
    {
        // Rebuilds the list from the current room, skipping null users and users without a
        // player-info variable. A player whose info has not arrived yet leaves their slot showing
        // waiting until a later E_PlayerInfo update.
        m_RoomCurUIData.Clear();

        if (TNetManager.Instance().IsConnected == true)
        {
            TNetSdk.TNetRoom curRoom = TNetManager.Instance().Connection.CurRoom;

            for (int i = 0; i < curRoom.UserList.Count; i++)
            {
                TNetSdk.TNetUser user = curRoom.UserList[i];

                if (user == null)
                {
                    continue;
                }

                int seatIndex = user.SitIndex;
                if (user.ContainsVariable(TNetSdk.TNetUserVarType.E_PlayerInfo))
                {
                    TNetSdk.SFSObject playerVar = user.GetVariable(TNetSdk.TNetUserVarType.E_PlayerInfo);
                    string equipSetString = playerVar.GetUtfString("EquipSet");
                    // The avatar icon comes from the equip-set string: it is parsed into an
                    // EquipSet, and its avatar type is looked up in the config with index 0.
                    EquipSet equipSet = new EquipSet(EquipSetSlot.Normal);
                    equipSet.StringToData(equipSetString);
                    AvatarInfo avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(equipSet.Avatar.eType, 0);
                    string iconName = avatarInfo.m_IconName;

                    Hola_UIDataCenter.RoomData roomData = new Hola_UIDataCenter.RoomData();

                    string realName = GetNName(user.Name);

                    roomData.platform_ = (GameClient.DataPlatform)playerVar.GetInt("Platform");
                    roomData.deviceId = playerVar.GetUtfString("DeviceID");
                    roomData.seatIndex = seatIndex;
                    roomData.iconName = iconName;
                    roomData.realName = realName;
                    // Level 12 gives "LV 12".
                    roomData.desc = "LV " + playerVar.GetInt("Level");

                    // 设置国旗
                    string iso = playerVar.GetUtfString("Country");
                    roomData.country = iso;

                    // isYourSelf selects the local-player style code and colours in Hola_RoomUI.
                    if (TNetManager.Instance().Connection.Myself.Equals(user))
                    {
                        roomData.isYourSelf = true;
                    }
                    else
                    {
                        roomData.isYourSelf = false;
                    }


                    m_RoomCurUIData.Add(roomData);
                }

            }

        }

        // Both groups are redrawn even when the list is empty.
        ShowFirstGroupData();
        ShowSecondGroupData();
    }


    public void OnObjectMessage(TNetSdk.TNetEventData evt)
    {
    }

    void NetworkError()
    {
        // Listeners are removed and the connection closed only when a connection exists; the popup
        // and the hidden loading image are applied in every case.
        if (TNetManager.Instance().Connection != null)
        {
            TNetManager.Instance().Connection.RemoveAllEventListeners();
            TNetManager.Instance().DisConnect();
        }

        SetupNetworkErrorUI();
        m_roomUI.m_loadUI.ShowLoadImage(false);
    }


    public void ConnectFailed()
    {
        // Connect, login, login-timeout and join failures all share NetworkError.
        NetworkError();
    }


    public void LoginFailed()
    {
        NetworkError();
    }

    public void LoginTimeout()
    {
        NetworkError();
    }

    public void JoinRoomError()
    {
        NetworkError();
    }

    public void StartGame(int id)
    {

        // Go Battle directly
        GameApp.GetInstance().SetLoadMap(true);
        GameApp.GetInstance().GetGameData().m_bEscapeBattle = false;
        PlayerPrefs.SetInt("EscapeBattle", 0);  // Can't quit, though force quit game by user
        m_GameData.m_LastLevelBeforeBattle = (int)m_GameData.Level;
        m_GameData.FinishBattle = false;

        // The scene for id becomes LoadingUI's next scene, and the UI fades to the loading scene.
        LoadingUI.m_NextSceneName = SceneName.GetSceneNameByIndex(id);
        m_roomUI.m_topGeneral.FadeOut("Loading_NGUI", false);

    }

    public void BattleEnd(bool bMyselfWin, bool bTimeUp)
    {
        // Battle Is Over.
    }
    #endregion


    // 处理角色名,去掉MaCaDdress
    public string GetNName(string name)
    {
        string realName = string.Empty;

        // Splits on the separator literal, dropping empty pieces; a single piece gives "NEWBIE",
        // otherwise the first piece is the display name. Example: "Ann" + separator + "x1" gives
        // ["Ann","x1"] and returns "Ann", while a plain "Ann" gives one piece and returns
        // "NEWBIE".
        string[] names = name.Split(new string[] { "[Ma!cA@d#dres]" }, System.StringSplitOptions.RemoveEmptyEntries);

        if (names.Length == 1)
        {
            realName = "NEWBIE";
        }
        else
        {
            realName = names[0];
        }

        return realName;
    }
}
