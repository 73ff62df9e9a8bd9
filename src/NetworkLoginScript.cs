/*
 * Drives the client's entry into a multiplayer match. It resolves the game server host and tries
 * each configured port in turn until one connects. It then logs in with a generated name, waits
 * for network time to synchronize, and searches for a room in a group chosen from the play mode
 * and daily task, creating a room if none is found. After a join it publishes the player's info
 * and equipment as user variables; the room master starts the room once enough users are present
 * and, after two seconds, writes a game-start room variable that each member passes to the
 * callback. Connection, login and start timing use TimeManager timers 1, 2 and 6.
 */
using BrariVex;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TNetSdk;
using UnityEngine;

public class NetworkLoginScript : MonoBehaviour
{
    /// <summary>
    /// Set by a successful login; Update polls it and clears it once network time is synchronized,
    /// so the room search starts once per login.
    /// </summary>
    private bool m_bWaitingNetTimeSync;
    /// <summary>
    /// Set on application quit and reset on each connect attempt; when true, the lost and killed
    /// handlers still unregister listeners but return before reporting failure or disconnecting.
    /// </summary>
    public bool shuttingDown;
    private bool m_bCanProcessEvent;
    private NetworkEventCallBackInterface m_NetworkEventCallBack;
    private BrariVex.SearchRoomLogic searchRoomLogic;
    /// <summary>
    /// False while ports are still being tried; set true once a connection succeeds or the port
    /// list is used up. While false, a lost, killed or timed-out connection moves on to the next
    /// port instead of being reported.
    /// </summary>
    private bool m_bConnectAPort;
    private int m_CurPort;

    private string m_strZoneName = "BrariVex";
    private string username = string.Empty;

    public enum GroupID
    {
        G_Default = 5000,
        G_DeathMatch_Solo = 5001,
        G_DeathMatch_Team = 5010,
        G_DeathMatch_Team_WithDailyTask = 5011,
        G_DeathMatch_Team_ShaLu = 5020,
        G_DeathMatch_Team_ShaLu_WithDailyTask = 5021,
        G_DeathMatch_Team_DouNiu = 5030,
        G_DeathMatch_Team_DouNiu_WithDailyTask = 5031,
        G_DeathMatch_Team_KOH = 5040,
        G_DeathMatch_Team_KOH_WithDailyTask = 5041,
        G_DeathMatch_Team_BOMB = 5050,
        G_DeathMatch_Team_BOMB_WithDailyTask = 5051,
        G_TeamWaiting = 5100
    }

    /// <summary>
    /// Group used for the last room search or creation; reset to G_Default when this user leaves
    /// the room.
    /// </summary>
    public GroupID m_JoinGroupID = GroupID.G_Default;

    public int m_iLeaveroomReason = -1;

    private string m_LogMessage = string.Empty;

    private string m_strIP = string.Empty;
    /// <summary>
    /// Ports still to try for the current Connect; GetPort removes from the front, so each port is
    /// tried at most once per Connect.
    /// </summary>
    private List<int> m_PortList = new List<int>();

    public void SetNetworkEventCallBack(NetworkEventCallBackInterface callback)
    {
        m_NetworkEventCallBack = callback;
    }

    public string LogMessage
    {
        get
        {
            return m_LogMessage;
        }
        set
        {
            m_LogMessage = value;
            if (m_LogMessage != string.Empty)
            {
            }
        }
    }

    #region shortcut functions/fields
    /// <summary>
    /// Both shortcuts read through the current connection on every access, so they need a non-null
    /// Connection.
    /// </summary>
    public TNetUser MineSelf { get { return TNetManager.Instance().Connection.Myself; } }
    public TNetRoom LastJoinRoom { get { return TNetManager.Instance().Connection.CurRoom; } }

    #endregion

    /// <summary>
    /// Copies the ports into a fresh list, so GetPort's removals never change the caller's list,
    /// and presets m_CurPort to the first one; an empty list leaves m_CurPort unchanged, and the
    /// next GetPort returns -1.
    /// </summary>
    public void SetPortList(List<int> lsPort)
    {
        m_PortList = new List<int>();
        foreach (int port in lsPort)
        {
            m_PortList.Add(port);
        }

        if (m_PortList.Count > 0)
        {
            m_CurPort = m_PortList[0];
        }
    }

    /// <summary>
    /// Pops the next port off the front, e.g. a list of 9000 and 9001 yields 9000, then 9001, then
    /// -1; -1 means every port has been tried.
    /// </summary>
    private int GetPort()
    {
        if (m_PortList.Count > 0)
        {
            m_CurPort = m_PortList[0];
            m_PortList.RemoveAt(0);
            return m_CurPort;
        }
        else
            return -1;
    }

    /// <summary>
    /// Maps a play mode to its room group; each team mode has a base group and a WithDailyTask
    /// group one higher (e.g. 5040 and 5041 for KOH), and any other mode, including
    /// DeathMatch_Solo, gets G_Default.
    /// </summary>
    public GroupID GetGroupID(GamePlayMode playMode)
    {
        bool IsHaveDailyTask = false;
        // An active daily task selects the WithDailyTask group, except a task of type
        // DailyTaskType_1, which counts as no task.
        if( GameApp.GetInstance().GetGameData().m_CurDailyTask != null )
        {
        	IsHaveDailyTask = true;
            if( GameApp.GetInstance().GetGameData().m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_1 )
    	        IsHaveDailyTask = false;
        }
		
        GroupID groupId = GroupID.G_Default;
        if (playMode == GamePlayMode.DeathMatch_Team)
        {
            groupId = GroupID.G_DeathMatch_Team;
            if(IsHaveDailyTask)
            {
                groupId = GroupID.G_DeathMatch_Team_WithDailyTask;
            }
        }
        else if (playMode == GamePlayMode.DeathMatch_Team_ShaLu)
        {
            groupId = GroupID.G_DeathMatch_Team_ShaLu;
            if(IsHaveDailyTask)
            {
                groupId = GroupID.G_DeathMatch_Team_ShaLu_WithDailyTask;
            }
        }
        else if (playMode == GamePlayMode.DeathMatch_Team_DouNiu)
        {
            groupId = GroupID.G_DeathMatch_Team_DouNiu;
            if(IsHaveDailyTask)
            {
                groupId = GroupID.G_DeathMatch_Team_DouNiu_WithDailyTask;
            }
        }
        else if (playMode == GamePlayMode.DeathMatch_Team_KOH)
        {
            groupId = GroupID.G_DeathMatch_Team_KOH;
            if(IsHaveDailyTask)
            {
                groupId = GroupID.G_DeathMatch_Team_KOH_WithDailyTask;
            }
        }
        else if ( playMode == GamePlayMode.DeathMatch_Team_BOMB )
        {
            groupId = GroupID.G_DeathMatch_Team_BOMB;
            if( IsHaveDailyTask )
            {
                groupId = GroupID.G_DeathMatch_Team_BOMB_WithDailyTask;
            }
        }
        else
        {
        	groupId = GroupID.G_Default;
		}
        return groupId;


    }

    void Awake()
    {
        m_bConnectAPort = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Time synchronization is polled each frame, so the room search starts on the first frame
        // after login at which the connection's clock reports synchronized.
        if (TNetManager.Instance().Connection != null)
        {
            if (m_bWaitingNetTimeSync)
            {
                if (TNetManager.Instance().Connection.TimeManager.IsSynchronized())
                {
                    m_bWaitingNetTimeSync = false;
                    ReqAutoJoinRoom();
                }
            }
        }
    }

    /// <summary>
    /// Lets the disconnect handlers fired while quitting skip the failure callback.
    /// </summary>
    void OnApplicationQuit()
    {
        shuttingDown = true;
    }

    /// <summary>
    /// Broadcasts the current map index to the room under RoomCMD 1; receivers in OnObjectMessage
    /// read "CurMapIndex" when the command is CMD_MapInfo.
    /// </summary>
    public void SendMapIndex()
    {
        SFSObject sfs = new SFSObject();
        sfs.PutInt("RoomCMD", 1);
        sfs.PutInt("CurMapIndex", GameApp.GetInstance().GetGameData().CurBattleMapIndex);
        TNetManager.Instance().BroadcastMessage(sfs);
    }

    /// <summary>
    /// Uses the resolved server name when it gives an address, otherwise the reserved IP (also when
    /// the name is empty), reloads the port list from game data and starts with its first port.
    /// </summary>
    public void Connect()
    {
        string strGameServerAddress = GameApp.GetInstance().GetGameData().GetGameServerAddress();
        string strReservedIp = GameApp.GetInstance().GetGameData().GetGameServerReservedIp();
        List<int> lsPort = GameApp.GetInstance().GetGameData().GetGameServerPortList();
        SetPortList(lsPort);

        string strHostAddress = strReservedIp;

        if (!string.IsNullOrEmpty(strGameServerAddress))
        {
            TNetObject nObject = new TNetObject();
            strHostAddress = nObject.GetHostAddresses(strGameServerAddress);
            if (string.IsNullOrEmpty(strHostAddress))
            {
                strHostAddress = strReservedIp;
            }
        }

        // Cleared so that failures of this new attempt retry the remaining ports instead of being
        // reported.
        m_bConnectAPort = false;
        m_strIP = strHostAddress;

        ConnectServer();
    }

    /// <summary>
    /// Called for the first port and again by the lost, killed and timeout handlers while
    /// m_bConnectAPort is false; once no port is left it marks the attempt finished and reports
    /// ConnectFailed.
    /// </summary>
    private void ConnectServer()
    {
        int port = GetPort();
        if (port == -1)
        {
            m_bConnectAPort = true;
            if (m_NetworkEventCallBack != null)
            {
                m_NetworkEventCallBack.ConnectFailed();
            }
            return;
        }

        TNetManager.Instance().Connect(m_strIP, port);

        m_bConnectAPort = false;

        //最多10秒连接时间
        TimeManager.Instance.Init(1, 10f, ConnectTimeout, null, "ConnectTimeout");

        // Timer 1, started just above, calls ConnectTimeout after 10 seconds unless OnConnection
        // or OnConnectionTimeOut destroys it first.
        m_bCanProcessEvent = true;
        shuttingDown = false;


        // Heartbeat waits 10 seconds and times out after 20; the listeners route connection, login
        // and room events into this component until UnregisterNetworkCallbacks removes them.
        if (TNetManager.Instance().Connection != null)
        {
            TNetManager.Instance().Connection.heart_beat_waiting = 10f;
            TNetManager.Instance().Connection.heart_beat_timeout = 20f;
            TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.CONNECTION, OnConnection);
            TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.CONNECTION_TIMEOUT, OnConnectionTimeOut);
            TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.DISCONNECT, OnConnectionLost);
        	TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.CONNECTION_KILLED, OnConnectionKilled);
            TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.LOGIN, OnLogin);
            TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.REVERSE_HEART_TIMEOUT, OnHeartBeatTimeOut);

            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.ROOM_JOIN, OnJoinRoom);
            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.USER_ENTER_ROOM, OnUserEnterRoom);
            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.USER_EXIT_ROOM, OnUserLeaveRoom);
            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.ROOM_MASTER_CHANGE, OnMasterChanged);
            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, OnObjectMessage);

            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
        }
    }

    public void DisConnect()
    {
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Makes the login name unique per attempt by appending a fixed marker string, the game time
    /// and a random number in [0, 1000) to the player name, with an empty password. Timer 2 then
    /// calls LoginTimeout after 10 seconds unless a successful OnLogin destroys it.
    /// </summary>
    public void ReqLogin(string Name)
    {
        username = Name + "[Ma!cA@d#dres]" + UnityEngine.Time.time + UnityEngine.Random.Range(0f, 1000f);
        TNetManager.Instance().Login(username, string.Empty);

        //最多10秒连接时间
        TimeManager.Instance.Init(2, 10f, LoginTimeout, null, "ReqLogin");
    }

    /// <summary>
    /// Does nothing without a connection; otherwise creates an open room whose master switches
    /// automatically, with "'s Room" appended to the given name and the comment passed through.
    /// </summary>
    public void ReqCreateRoom(string name, int groupId, short maxUser = 8, string password = "", string comment = "")
    {
        if (TNetManager.Instance().Connection == null)
        {
            return;
        }
        TNetManager.Instance().CreateRoom(name + "'s Room", password, groupId, maxUser, TNetSdk.RoomCreateCmd.RoomType.open, TNetSdk.RoomCreateCmd.RoomSwitchMasterType.Auto, comment);
    }

    /// <summary>
    /// Builds a SearchRoomLogic for the current mode's group plus the server's group delta, and
    /// routes its answer to SearchRoomResult.
    /// </summary>
    public void ReqAutoJoinRoom()
    {
        m_JoinGroupID = GetGroupID(GameApp.GetInstance().GetGameData().CurPlayMode);
        int serverGroupDelta = GameApp.GetInstance().GetGameData().GetGameServerGroupDelta();
        searchRoomLogic = new SearchRoomLogic(m_JoinGroupID, serverGroupDelta, GameApp.GetInstance().GetGameData().CurPlayMode);
        searchRoomLogic.SearchRoomResult = SearchRoomResult;
        searchRoomLogic.SearchRoom();
    }

    /// <summary>
    /// Joins the found room; if the search failed, creates a room instead, so this user becomes its
    /// master.
    /// </summary>
    private void SearchRoomResult(bool success, int roomID)
    {
        if (success)
        {
            TNetManager.Instance().JoinRoom(roomID, string.Empty);
        }
        else
        {
            GamePlayMode curMode = GameApp.GetInstance().GetGameData().CurPlayMode;
            // Room capacity is 2 for DouNiu and 8 for every other mode.
            int MaxUsers = 8;
            if (curMode == GamePlayMode.DeathMatch_Team)
            {
                MaxUsers = 8;
            }
            else if (curMode == GamePlayMode.DeathMatch_Team_ShaLu)
            {
                MaxUsers = 8;
            }
            else if (curMode == GamePlayMode.DeathMatch_Team_DouNiu)
            {
                MaxUsers = 2;
            }
            else if (curMode == GamePlayMode.DeathMatch_Team_KOH)
            {
                MaxUsers = 8;
            }
            else if (curMode == GamePlayMode.DeathMatch_Team_BOMB)
            {
                MaxUsers = 8;
            }

            m_JoinGroupID = GetGroupID(GameApp.GetInstance().GetGameData().CurPlayMode);
            int serverGroupDelta = GameApp.GetInstance().GetGameData().GetGameServerGroupDelta();
            // The server group is the mode's group plus the server delta, e.g.
            // G_DeathMatch_Team_KOH (5040) with a delta of 100 gives 5140.
            int groupId = (int)m_JoinGroupID + serverGroupDelta;
            string level = MiscData.RoomLevelOfKD((int)GameApp.GetInstance().GetGameData().Level, GameApp.GetInstance().GetGameData().GetKDValue()).ToString();
            // NetworkTime divided by 1000 and rounded to a whole number.
            string time = Math.Round(TNetManager.Instance().Connection.TimeManager.NetworkTime / 1000d).ToString();
            string areaCode = "0";
            string room_status = "0";
            // Tab-separated comment of level bucket, time, area code "0" and room status "0", e.g.
            // "3\t1200\t0\t0".
            string comment = level + "\t" + time + "\t" + areaCode + "\t" + room_status;

            string room_name = GameApp.GetInstance().GetGameData().GetNName(TNetManager.Instance().Connection.Myself.Name) + "'s Room";
            ReqCreateRoom(room_name, groupId, (short)MaxUsers, string.Empty, comment);
        }
    }

    public void ReqLeaveRoom()
    {
        TNetManager.Instance().LeaveRoom();
    }

    /// <summary>
    /// Runs from timer 6 two seconds after StartGame. Writes the R_GameStart room variable with
    /// scene level, play mode and rounded network start time, which OnRoomVariablesUpdate passes to
    /// ReceiveStartGame on each member, then rewrites the room comment with that start time and
    /// mbClosed set to false.
    /// </summary>
    public void ReqStartGame()
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }

        // Removes timer 6 so that StartGame's guard no longer sees a pending start.
        TimeManager.Instance.DestroyCalculagraph(6);
        GamePlayMode curMode = GameApp.GetInstance().GetGameData().CurPlayMode;
        int mapIndex = GameApp.GetInstance().GetGameData().CurBattleMapIndex;
        int iLevel = MiscData.GetBattleSceneLevel(curMode, (GameMapType)mapIndex);
        SFSObject message = new SFSObject();
        message.PutInt("SceneLevel", iLevel);
        message.PutInt("PlayMode", (int)GameApp.GetInstance().GetGameData().CurPlayMode);
        double startTime = System.Math.Round(TNetManager.Instance().CurNetworkTime);
        message.PutDouble("StartTime", startTime);
        TNetManager.Instance().SetRoomVariable(TNetRoomVarType.R_GameStart, message);

        TNetRoom tNetRoom = TNetManager.Instance().Connection.CurRoom;
        RoomComment roomComment = new RoomComment();
        roomComment.ParseComment(tNetRoom.Commnet);
        roomComment.mbClosed = false;
        roomComment.mGameStartTime = startTime;
        TNetManager.Instance().SetRoomComment(tNetRoom.Id, roomComment.ToString());
    }

    /// <summary>
    /// Removes every listener on the connection, not only those added in ConnectServer.
    /// </summary>
    private void UnregisterNetworkCallbacks()
    {
        if (TNetManager.Instance().Connection != null)
        {
            TNetManager.Instance().Connection.RemoveAllEventListeners();
        }
    }

    /// <summary>
    /// Marks the port attempt finished, so later drops are reported rather than retried, and
    /// cancels timer 1. Logs in with the room UI's temporary name if set, else the saved player
    /// name, else a fixed fallback name.
    /// </summary>
    public void OnConnection(TNetEventData evt)
    {
        m_bConnectAPort = true;

        //在ConnectTimeout期间收到，释放ConnectTimeout
        TimeManager.Instance.DestroyCalculagraph(1);

        string tempname = GameApp.GetInstance().GetGameData().NetPlayerName;
        if (!string.IsNullOrEmpty(Hola_RoomUI_ForUser.mTempName))
        {
            tempname = Hola_RoomUI_ForUser.mTempName;
        }
        if (string.IsNullOrEmpty(tempname))
        {
            tempname = "HACKER";
        }
        ReqLogin(tempname);
    }

    /// <summary>
    /// Before any port has connected, a drop moves on to the next port; afterwards, listeners are
    /// removed, ConnectFailed is reported unless the app is shutting down, and the client
    /// disconnects.
    /// </summary>
    public void OnConnectionLost(TNetEventData evt)
    {
        if (m_bConnectAPort)
        {
            UnregisterNetworkCallbacks();
            m_bCanProcessEvent = false;

            //退出游戏或返回主菜单场景
            if (shuttingDown)
            {
                return;
            }

            if( m_NetworkEventCallBack != null )
            {
                m_NetworkEventCallBack.ConnectFailed();
            }

            TNetManager.Instance().DisConnect();                            
        }
        else
        {
            ConnectServer();
        }
    }

    /// <summary>
    /// Same handling as OnConnectionLost, for a connection the server killed.
    /// </summary>
    public void OnConnectionKilled(TNetEventData evt)
    {
        if (m_bConnectAPort)
        {
            UnregisterNetworkCallbacks();
            m_bCanProcessEvent = false;

            //退出游戏或返回主菜单场景
            if (shuttingDown)
            {
                return;
            }

            if (m_NetworkEventCallBack != null)
            {
                m_NetworkEventCallBack.ConnectFailed();
            }

            TNetManager.Instance().DisConnect();
        }
        else
        {
            ConnectServer();
        }
    }

    /// <summary>
    /// Failure is reported only when no further port is tried next.
    /// </summary>
    public void OnConnectionTimeOut(TNetEventData evt)
    {
        //释放连接计时(不用判断,TimeManager.Instance.Contains())
        TimeManager.Instance.DestroyCalculagraph(1);

        //连接失败
        if (m_bConnectAPort && m_NetworkEventCallBack != null)
        {
            m_NetworkEventCallBack.ConnectFailed();
        }

        // After a connection was made or the last port failed, the client disconnects; otherwise
        // the next port is tried with a fresh timer 1.
        if (m_bConnectAPort)
        {
            TimeOut();
        }
        else
        {
            ConnectServer();
        }
    }

    /// <summary>
    /// Reports failure and disconnects whether or not a port was still left to try.
    /// </summary>
    public void OnHeartBeatTimeOut(TNetEventData evt)
    {
        //连接失败
        if (m_NetworkEventCallBack != null)
        {
            m_NetworkEventCallBack.ConnectFailed();
        }

        TimeOut();
    }

    /// <summary>
    /// Success cancels the login timer and sets the flag that Update polls; a failed result only
    /// calls LoginFailed.
    /// </summary>
    public void OnLogin(TNetEventData evt)
    {
        TNetSdk.SysLoginResCmd.Result result = (TNetSdk.SysLoginResCmd.Result)(int)evt.data["result"];
        ushort userId = (ushort)evt.data["userId"];

        string nickName = (string)evt.data["nickName"];

        if (result == TNetSdk.SysLoginResCmd.Result.SUCCESS)
        {
            TimeManager.Instance.DestroyCalculagraph(2);
            m_bWaitingNetTimeSync = true;
        }
        else
        {
            if (m_NetworkEventCallBack != null)
            {
                m_NetworkEventCallBack.LoginFailed();
            }
        }
    }

    /// <summary>
    /// Each branch of a successful join publishes the user info, whether the room is idle, gaming,
    /// or already holds R_GameStart; a failed join disconnects.
    /// </summary>
    private void OnJoinRoom(TNetEventData evt)
    {
        TNetSdk.RoomJoinResCmd.Result resultCode = (TNetSdk.RoomJoinResCmd.Result)(int)evt.data["result"];
        TNetRoom room = (TNetRoom)evt.data["room"];
        if (resultCode == TNetSdk.RoomJoinResCmd.Result.SUCCESS)
        {
            if (!room.IsGaming)
            {
                SendUserInfo();
            }
            else
            {
                if (!room.ContainsVariable(TNetRoomVarType.R_GameStart))
                {
                    SendUserInfo();
                }
                else
                {

                    SendUserInfo();
                }
            }
        }
        else
        {
            TimeOut();
        }
    }

    /// <summary>
    /// Acts only on R_GameStart, and only while this user is in the current room; that variable
    /// carries the start message to ReceiveStartGame.
    /// </summary>
    public void OnRoomVariablesUpdate(TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetRoom curRoom = TNetManager.Instance().Connection.CurRoom;
        if (curRoom != null)
        {
            TNetRoomVarType var = (TNetRoomVarType)(int)evt.data["key"];
            if (TNetManager.Instance().Connection.Myself.IsJoinedInRoom(curRoom))
            {
                if (var == TNetRoomVarType.R_GameStart)
                {
                    SFSObject message = curRoom.GetVariable(TNetRoomVarType.R_GameStart);
                    ReceiveStartGame(message);
                }
                else if (var == TNetRoomVarType.R_MapInfo)
                {
                }
            }
        }
    }

    public void OnUserVariableUpdate(TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetUserVarType var = (TNetUserVarType)(int)evt.data["key"];
    }

    /// <summary>
    /// Starts the room when its user count reaches Constant.RoomStartUserCount(MaxUsers) and no
    /// start is pending in timer 6, then schedules ReqStartGame two seconds later; returns true
    /// only when it started the room, and false for a null room.
    /// </summary>
    public bool StartGame(TNetRoom room)
    {
        if (room == null)
        {
            return false;
        }
        if (!TimeManager.Instance.ContainsCalculagraph(6) && room.UserCount >= Constant.RoomStartUserCount(room.MaxUsers))
        {
            //房间满
            TNetManager.Instance().StartRoom();
            TimeManager.Instance.Init(6, 2f, ReqStartGame, null, "ReadyForStartGame");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the room master reacts: it rebroadcasts the map index so the newcomer gets it and
    /// checks whether the room can start.
    /// </summary>
    public void OnUserEnterRoom(TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetUser user = (TNetUser)evt.data["user"];

        TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        if (room.RoomMasterID == TNetManager.Instance().Connection.Myself.Id)
        {
            SendMapIndex();
            StartGame(room);
        }
    }

    /// <summary>
    /// When this user leaves, the group is reset so stale group data is not kept for the next
    /// search.
    /// </summary>
    public void OnUserLeaveRoom(TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetUser user = (TNetUser)evt.data["user"];
        if (user.Id == MineSelf.Id)
        {
            m_JoinGroupID = NetworkLoginScript.GroupID.G_Default;
        }
    }

    /// <summary>
    /// A user who becomes master takes over the start check for the current room.
    /// </summary>
    public void OnMasterChanged(TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetUser newMaster = (TNetUser)evt.data["user"];
        if(newMaster.Id == MineSelf.Id)
        {
            TNetRoom room = TNetManager.Instance().Connection.CurRoom;
            StartGame(room);
        }
    }

    /// <summary>
    /// Adopts the sender's play mode if it differs, removes all listeners so no further room events
    /// reach this component, hands the scene level to the callback's StartGame and counts one
    /// battle. The callback must be set, as it is called without a null check.
    /// </summary>
    public void ReceiveStartGame(TNetSdk.SFSObject message)
    {
        int iLevel = message.GetInt("SceneLevel");
        int iPlayMode = message.GetInt("PlayMode");
        string log = "[Receive OnObjectMessage_StartGame] |iLevel:" + iLevel + " |Mode:" + iPlayMode;
        foreach (TNetUser user in TNetManager.Instance().Connection.CurRoom.UserList)
        {
            log += " |UserID:" + user.Id;
        }
        if (iPlayMode != (int)GameApp.GetInstance().GetGameData().CurPlayMode)
        {
            GameApp.GetInstance().GetGameData().CurPlayMode = (GamePlayMode)iPlayMode;
        }
        UnregisterNetworkCallbacks();
        m_NetworkEventCallBack.StartGame(iLevel);

        //统计
        GameApp.GetInstance().GetGameData().AddNBattleStatisticsOnce(NetworkGameData.NBattleStatistics.E_NBATTLETIMES);
    }

    /// <summary>
    /// CMD_END makes this user leave the room; CMD_MapInfo stores the map index sent by the master.
    /// </summary>
    public void OnObjectMessage(TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        SFSObject message = (SFSObject)evt.data["message"];
        NetWorkMessageInfo.E_NetCMD cmd = (NetWorkMessageInfo.E_NetCMD)message.GetInt("RoomCMD");
        if (cmd == NetWorkMessageInfo.E_NetCMD.CMD_END)
        {
            ReqLeaveRoom();
        }
        else if (cmd == NetWorkMessageInfo.E_NetCMD.CMD_MapInfo)
        {
            int iCurMapId = message.GetInt("CurMapIndex");
            GameApp.GetInstance().GetGameData().CurBattleMapIndex = iCurMapId;
        }
    }

    /// <summary>
    /// Publishes the player's profile and equipment as one user variable and zeroed kill, death and
    /// BP counts as another, then clears the locally kept per-player statistics.
    /// </summary>
    private void SendUserInfo()
    {
        GameData gameData = GameApp.GetInstance().GetGameData();
        SFSObject objPlayer = new SFSObject();
        objPlayer.PutInt("Level", (int)gameData.Level);
        objPlayer.PutUtfString("DeviceID", gameData.DeviceID);
        objPlayer.PutFloat("KD", gameData.GetKDValue());
        objPlayer.PutUtfString("Country", gameData.CountryName);
        objPlayer.PutInt("BP", gameData.bp);
        objPlayer.PutInt("Platform", (int)GameClient.GetCurrentPlatform());

        EquipSet usableEquipSet = new EquipSet(gameData.CurrentEquipSet);
        Profession.ProfessionType limitProfession = gameData.GetDailyTaskLimitProfession();
        // With a profession-limited daily task, the first slot in EquipSetSlot order whose
        // equipped profession matches is used; if none matches, the current set is kept.
        if( limitProfession != Profession.ProfessionType.None )
        {
            foreach (EquipSetSlot slot in Enum.GetValues(typeof(EquipSetSlot)))
            {
                Profession.ProfessionType professionOrg = gameData.GetEquippedProfession(slot);
                if( professionOrg == limitProfession )
                {
                    usableEquipSet = new EquipSet(gameData.GetEquipSet(slot));
                    break;
                }
            }
        }
        else
        {
            // With a weapon-limited task, the Normal set is used, its weapons are removed, and the
            // listed weapons fill weapon slots 0, 1, 2 and so on in list order.
            List<WeaponInfo> limitWeapons = gameData.GetDailyTaskLimitWeapons();
            if(limitWeapons.Count > 0)
            {
                if( usableEquipSet.Slot != EquipSetSlot.Normal )
                {
                    usableEquipSet = new EquipSet(gameData.GetEquipSet(EquipSetSlot.Normal));
                    usableEquipSet.isSelectedForBattle = true;
                }
                usableEquipSet.UnEquipWeapons();
                for(int i = 0; i < limitWeapons.Count; i++ )
                {
                    usableEquipSet.EquipWeapon((WeaponSlot)i, limitWeapons[i].category, limitWeapons[i].m_WeaponLevel);
                }
            }
        }
        objPlayer.PutUtfString("EquipSet", usableEquipSet.DataToString());
        TNetManager.Instance().SetUserVariable(TNetUserVarType.E_PlayerInfo, objPlayer);

        SFSObject objStatistics = new SFSObject();
        objStatistics.PutInt("DeathCount", 0);
        objStatistics.PutInt("KillCount", 0);
        objStatistics.PutInt("BP", 0);
        TNetManager.Instance().SetUserVariable(TNetUserVarType.E_StatisticsInfo, objStatistics);

        gameData.m_NetworkGameData.m_PlayersStatistics.Clear();
    }

    /// <summary>
    /// Timer 1 callback: reports failure and disconnects when no connection event arrived within 10
    /// seconds.
    /// </summary>
    public void ConnectTimeout()
    {
        if (m_NetworkEventCallBack != null)
        {
            m_NetworkEventCallBack.ConnectFailed();
        }
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Timer 2 callback: reports a failed login and disconnects when no successful login arrived
    /// within 10 seconds.
    /// </summary>
    public void LoginTimeout()
    {
        if (m_NetworkEventCallBack != null)
        {
            m_NetworkEventCallBack.LoginFailed();
        }
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Disconnects without notifying the callback.
    /// </summary>
    public void TimeOut()
    {
        TNetManager.Instance().DisConnect();
    }
}
