/*
 * Runs the team battle network flow: connecting, logging in, finding or creating a room, and
 * joining it. Connect resolves the server address and tries ports from a list one at a time. Each
 * connection loss or timeout before a successful connection moves on to the next port. A
 * successful login sets a flag that Update polls until network time is synchronized. Then the
 * static sRoomEnterType decides whether to create a waiting room or to request info for siRoomID,
 * which OnGetRoomInfo uses to decide on joining. Outcomes reach other code through EventCenter
 * TeamBattleEvent publications, and TimeManager timers 1 and 2 guard the connect and login steps.
 */
using System.Collections.Generic;
using TNetSdk;
using UnityEngine;
using BrariVex;

//
// 组队战需要完成的网络通信
//	开始游戏，并上传服务器
//	连接到服务器
//	登陆服务器
//	设置房间及玩家相关属性
//	进入房间
//
public class TeamBattleLoginScript : MonoBehaviour {

    /// <summary>
    /// Says how the player reaches a room, and drives the branches in Update and OnJoinRoom. Alone
    /// creates its own room. InvitePerson and GuildMsg look up siRoomID and load the TeamBattleUI
    /// scene once joined. ReEnter takes no action in either switch.
    /// </summary>
    public enum enTeamBattleRoomEnterType {
		EnterType_Alone,
		EnterType_InvitePerson,
		EnterType_GuildMsg,
		EnterType_ReEnter,
	}

	/// <summary>
	/// Static, so it must be set before a login completes, because Update reads it right after time
	/// sync.
	/// </summary>
	public static enTeamBattleRoomEnterType		sRoomEnterType;

	public static void SetRoomEnterType(enTeamBattleRoomEnterType type)
    {
        sRoomEnterType = type;
    }

	/// <summary>
	/// CreateTeamRoom resets this to G_TeamWaiting, and ReqAutoJoinRoom overwrites it with the
	/// group for the current play mode.
	/// </summary>
	public NetworkLoginScript.GroupID				m_JoinGroupID = NetworkLoginScript.GroupID.G_TeamWaiting;
	
	/// <summary>
	/// OnLogin sets this on success, and Update clears it before acting, so the room step runs once
	/// per login.
	/// </summary>
	private bool									m_bWaitingNetTimeSync;

	private string									username					= string.Empty;
	/// <summary>
	/// The resolved server IP, reused for every port attempt.
	/// </summary>
	private string									m_strIP						= string.Empty;
	/// <summary>
	/// Ports not yet tried; GetPort consumes them from the front.
	/// </summary>
	private List<int>								m_PortList					= new List<int>();
	public  bool									shuttingDown;
	private BrariVex.SearchRoomLogic					searchRoomLogic;
    /// <summary>
    /// Stays false while ports are still being tried. It becomes true once a connection succeeds or
    /// the list runs out, and the disconnect handlers then report failure instead of retrying.
    /// </summary>
    private bool m_bConnectAPort = false;
    private int m_CurPort = 0;
    /// <summary>
    /// -1 means no room is known; GetRoomInfo publishes a failure instead of querying while it is
    /// negative.
    /// </summary>
    public static int												siRoomID = -1;

    public static void SetRoomID( int roomId )
    {
        siRoomID = roomId;
    }

    public TNetSdk.TNetUser Me
    {
        get
        {
			return TNetManager.Instance().Connection.Myself;
        }
    }

    /// <summary>
    /// Copies the caller's list so that GetPort's removals do not change it, and presets m_CurPort
    /// to the first entry.
    /// </summary>
    public void SetPortList(List<int> lsPort)
    {
        m_PortList = new List<int>();

        foreach (int i in lsPort)
        {
            m_PortList.Add(i);
        }
        if (m_PortList.Count > 0)
        {
            m_CurPort = m_PortList[0];
        }
    }

    /// <summary>
    /// Pops the front port, and returns -1 once the list is empty, which ConnectServer treats as
    /// all ports exhausted. With ports [a, b], the calls return a, then b, then -1.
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
        {
            return -1;
        }
    }

    /// <summary>
    /// A current daily task switches the group to its WithDailyTask variant, unless the task is
    /// DailyTaskType_1. For example, DeathMatch_Team_KOH with a task of another type gives
    /// G_DeathMatch_Team_KOH_WithDailyTask. Play modes not listed give G_Default whether or not
    /// there is a task.
    /// </summary>
    public NetworkLoginScript.GroupID GetGroupID( BrariVex.GamePlayMode playMode )
    {
        bool isWithDailyTask = false;
        if (BrariVex.GameApp.GetInstance().GetGameData().m_CurDailyTask != null)
        {
            isWithDailyTask = true;
            if (BrariVex.GameApp.GetInstance().GetGameData().m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_1)
            {
                isWithDailyTask = false;
            }
        }
        NetworkLoginScript.GroupID groupID = NetworkLoginScript.GroupID.G_Default;
        if( playMode == BrariVex.GamePlayMode.DeathMatch_Team )
        {
			groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team;
            if (isWithDailyTask == true)
            {
                groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_WithDailyTask;
            }
        }
        else if( playMode == BrariVex.GamePlayMode.DeathMatch_Team_ShaLu )
        {
            groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_ShaLu;
            if (isWithDailyTask == true)
            {
                groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_ShaLu_WithDailyTask;
            }
        }
        else if( playMode == BrariVex.GamePlayMode.DeathMatch_Team_DouNiu )
        {
            groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_DouNiu;
            if (isWithDailyTask == true)
            {
                groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_DouNiu_WithDailyTask;
            }
        }
        else if (playMode == BrariVex.GamePlayMode.DeathMatch_Team_KOH)
        {
            groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_KOH;
            if (isWithDailyTask == true)
            {
                groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_KOH_WithDailyTask;
            }
        }
        else if (playMode == BrariVex.GamePlayMode.DeathMatch_Team_BOMB)
        {
            groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_BOMB;
            if (isWithDailyTask == true)
            {
                groupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_BOMB_WithDailyTask;
            }
        }
        else
        {
            groupID = NetworkLoginScript.GroupID.G_Default;
        }
        return groupID;
    }

    void Awake()
    {
        m_bConnectAPort = false;
    }

    void Start()
    {
    }

    /// <summary>
    /// Waits for a valid connection, a finished login and a synchronized network clock. The room
    /// step needs the clock because CreateTeamRoom stamps the room comment with network time.
    /// </summary>
    void Update()
    {
		if(	TNetManager.Instance().IsValid
			&& m_bWaitingNetTimeSync
			&& TNetManager.Instance().Connection.TimeManager.IsSynchronized() )
		{
			m_bWaitingNetTimeSync = false;
            switch (sRoomEnterType)
            {
                case enTeamBattleRoomEnterType.EnterType_Alone:
			    {
					CreateTeamRoom();
				}
                break;
                case enTeamBattleRoomEnterType.EnterType_InvitePerson:
				{
					GetRoomInfo();
				}
                break;
                case enTeamBattleRoomEnterType.EnterType_GuildMsg:
				{
					GetRoomInfo();
				}
                break;
                case enTeamBattleRoomEnterType.EnterType_ReEnter:
				{
					
				}
                break;
                default: break;
            }
		}
    }

    /// <summary>
    /// Removes the listeners that RegisterNetworkCallback added, so a destroyed script stops
    /// getting connection events.
    /// </summary>
    void OnDestroy()
    {
        UnregisterNetworkCallback();
    }

    void OnApplicationQuit()
    {
        // Checked by the disconnect handlers, so that a quit does not publish a failure.
        this.shuttingDown = true;
    }
	
	/// <summary>
	/// Peers apply this index in OnObjectMessage under CMD_MapInfo.
	/// </summary>
	public void SendMapIndex()
	{
		TNetSdk.SFSObject obj = new TNetSdk.SFSObject();
		obj.PutInt("RoomCMD", (int)NetWorkMessageInfo.E_NetCMD.CMD_MapInfo);
		obj.PutInt("CurMapIndex", BrariVex.GameApp.GetInstance().GetGameData().CurBattleMapIndex);
		TNetManager.Instance().BroadcastMessage(obj);
	}

	#region 连接服务器
    /// <summary>
    /// Resolves the host name when one is configured. It falls back to the reserved IP when the
    /// name is empty or the lookup returns empty, then resets the port list and starts the first
    /// attempt.
    /// </summary>
    public void Connect()
    {
		string address = BrariVex.GameApp.GetInstance().GetGameData().GetGameServerAddress();
		string reserveredIp = BrariVex.GameApp.GetInstance().GetGameData().GetGameServerReservedIp();
		List<int> portList = BrariVex.GameApp.GetInstance().GetGameData().GetGameServerPortList();
		
		SetPortList(portList);
		
		string ipTemp = reserveredIp;
		if (string.IsNullOrEmpty(address) == false)
		{
			TNetObject obj = new TNetObject ();
			ipTemp = obj.GetHostAddresses(address);
			if(string.IsNullOrEmpty(ipTemp))
			{
				ipTemp = reserveredIp;
			}
		}
	
        m_bConnectAPort = false;
        m_strIP = ipTemp;

        ConnectServer();
    }

	/// <summary>
	/// Makes one connection attempt per call. The lost, killed and timeout handlers call it again
	/// while m_bConnectAPort is false, so each failure advances to the next port. When no port
	/// remains, it marks the flag and publishes result -1.
	/// </summary>
	private void ConnectServer()
    {
        int port = GetPort();
        if (port == -1)
        {
			m_bConnectAPort = true;

			EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkConnectResult(-1));
        }
        else
        {
            TNetManager.Instance().Connect(m_strIP, port);
            m_bConnectAPort = false;

            this.shuttingDown = false;
            // Timer 1 calls ConnectTimeout after 10 seconds, unless OnConnection or
            // OnConnectionTimeOut destroys it first.
            TimeManager.Instance.Init(1, 10f, new Calculagraph_CallBack(ConnectTimeout), null, "ConnectTimeout");
            // Listeners and heartbeat limits are set only when the manager reports a valid
            // connection object.
            if (TNetManager.Instance().IsValid)
            {
				TNetManager.Instance().Connection.heart_beat_waiting = 10;
				TNetManager.Instance().Connection.heart_beat_timeout = 20;
				RegisterNetworkCallback ();
            }
        }
    }

	/// <summary>
	/// Subscribes to system events (connect, timeout, disconnect, kill, login, heartbeat) and room
	/// events (join, variables, master change, object messages, room info).
	/// </summary>
	private void RegisterNetworkCallback()
	{
		TNetManager.Instance ().Connection.AddEventListener (TNetEventSystem.CONNECTION, new EventListenerDelegate (OnConnection));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventSystem.CONNECTION_TIMEOUT, new EventListenerDelegate (OnConnectionTimeOut));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventSystem.DISCONNECT, new EventListenerDelegate (OnConnectionLost));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventSystem.CONNECTION_KILLED, new EventListenerDelegate (OnConnectionKilled));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventSystem.LOGIN, new EventListenerDelegate (OnLogin));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventSystem.REVERSE_HEART_TIMEOUT, new EventListenerDelegate (OnHeartBeatTimeOut));
		
		TNetManager.Instance ().Connection.AddEventListener (TNetEventRoom.ROOM_JOIN, new EventListenerDelegate (OnJoinRoom));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventRoom.ROOM_VARIABLES_UPDATE, new EventListenerDelegate (OnRoomVariablesUpdate));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventRoom.ROOM_MASTER_CHANGE, new EventListenerDelegate (OnMasterChanged));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventRoom.OBJECT_MESSAGE, new EventListenerDelegate (OnObjectMessage));
		TNetManager.Instance ().Connection.AddEventListener (TNetEventRoom.GET_ROOM_INFO, OnGetRoomInfo);
	}
	
	/// <summary>
	/// Removes the same set of listeners that RegisterNetworkCallback adds, and only when the
	/// connection object is valid.
	/// </summary>
	private void UnregisterNetworkCallback()
	{
		if (TNetManager.Instance ().IsValid) 
		{
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventSystem.CONNECTION, new EventListenerDelegate (OnConnection));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventSystem.CONNECTION_TIMEOUT, new EventListenerDelegate (OnConnectionTimeOut));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventSystem.DISCONNECT, new EventListenerDelegate (OnConnectionLost));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventSystem.CONNECTION_KILLED, new EventListenerDelegate (OnConnectionKilled));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventSystem.LOGIN, new EventListenerDelegate (OnLogin));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventSystem.REVERSE_HEART_TIMEOUT, new EventListenerDelegate (OnHeartBeatTimeOut));

			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventRoom.ROOM_JOIN, new EventListenerDelegate (OnJoinRoom));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventRoom.ROOM_VARIABLES_UPDATE, new EventListenerDelegate (OnRoomVariablesUpdate));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventRoom.ROOM_MASTER_CHANGE, new EventListenerDelegate (OnMasterChanged));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventRoom.OBJECT_MESSAGE, new EventListenerDelegate (OnObjectMessage));
			TNetManager.Instance ().Connection.RemoveEventListener (TNetEventRoom.GET_ROOM_INFO, OnGetRoomInfo);
		}
	}
	
	/// <summary>
	/// Clears every listener on the connection, not only the ones this script added.
	/// </summary>
	private void UnregisterAllNetworkCallback()
	{
		if( TNetManager.Instance().IsValid )
		{
			TNetManager.Instance().Connection.RemoveAllEventListeners();
		}
	}

    public void DisConnect()
    {
        TNetManager.Instance().DisConnect();
    }
	#endregion

	#region 发送请求
    public void ReqLogin(string Name)
    {
        // Appends a fixed marker, the current game time and a random float to the name. Two logins
        // with the same name therefore get differing usernames, for example "Bob" + marker +
        // "12.5" + "345.6".
        username = Name + "[Ma!cA@d#dres]" + Time.time + Random.Range(0f, 1000f);
        TNetManager.Instance().Login(username, string.Empty);
        // Timer 2 calls LoginTimeout after 10 seconds, unless OnLogin destroys it on success.
        TimeManager.Instance.Init(2, 10f, new Calculagraph_CallBack(LoginTimeout), null, "ReqLogin");
    }

    /// <summary>
    /// Returns without a request when there is no valid connection. Otherwise it appends "'s Room"
    /// to the given name and creates an open room.
    /// </summary>
    public void ReqCreateRoom(string name, int groupId, short maxUser = 8, string password = "", string comment = "")
    {
        if (!TNetManager.Instance().IsValid)
        {
            return;
        }
        
        TNetManager.Instance().CreateRoom(name + "'s Room", password, groupId, maxUser, RoomCreateCmd.RoomType.open, RoomCreateCmd.RoomSwitchMasterType.None, comment);
    }

    /// <summary>
    /// Searches for a room in the mode's group, offset by the server's group delta;
    /// SearchRoomResult receives the outcome.
    /// </summary>
    public void ReqAutoJoinRoom()
    {
		m_JoinGroupID = GetGroupID(BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode);
		int groupIDDelta = GameApp.GetInstance ().GetGameData ().GetGameServerGroupDelta ();
		searchRoomLogic = new BrariVex.SearchRoomLogic (m_JoinGroupID, groupIDDelta, GameApp.GetInstance ().GetGameData ().CurPlayMode);
		searchRoomLogic.SearchRoomResult = SearchRoomResult;
		searchRoomLogic.SearchRoom ();
    }
	
	/// <summary>
	/// Joins the room that was found, or creates a waiting room when the search fails.
	/// </summary>
	private void SearchRoomResult(bool success, int roomID)
	{
		if (success) {
			TNetManager.Instance ().JoinRoom (roomID, string.Empty);
		} else {
			CreateTeamRoom();
		}
	}
	#endregion

	#region 创建房间
    /// <summary>
    /// Room capacity is half the DeathMatch_Team maximum, using integer division, so 16 gives 8 and
    /// 9 gives 4. The comment packs a room level from player level and KD, and the creation time in
    /// seconds rounded from network milliseconds (1234567 ms gives 1235). It also records the game
    /// as not started, with end time 0 and standby -1.
    /// </summary>
    public void CreateTeamRoom()
    {
		BrariVex.GamePlayMode playMode = BrariVex.GamePlayMode.DeathMatch_Team;
		int maxPlayerCount = BrariVex.MiscData.GetMaxUserCountOfCreateRoom (playMode);
		int maxUserForCreateRoom = maxPlayerCount / 2;
		m_JoinGroupID = NetworkLoginScript.GroupID.G_TeamWaiting;
		int groupID = (int)m_JoinGroupID;
		string roomName = NetWorkMessageInfo.GetPlayerName(TNetManager.Instance().Connection.Myself.Name) + "'s Room";
		int roomLevel = BrariVex.MiscData.RoomLevelOfKD((int)GameApp.GetInstance().GetGameData().Level, GameApp.GetInstance().GetGameData().GetKDValue());
		double curTime = System.Math.Round( (TNetManager.Instance().Connection.TimeManager.NetworkTime / 1000.0) );
		bool gameStart = false;
		double endTime = 0.0;
		int standby = -1;
		RoomComment objRoomComment = new RoomComment(roomLevel, curTime, gameStart, endTime, standby);
		string roomComment = objRoomComment.ToString();
		
		ReqCreateRoom(roomName, groupID, (short)maxUserForCreateRoom, string.Empty, roomComment);
    }
	#endregion
	
	public void ReqJoinRoom(int roomID)
	{
		TNetManager.Instance ().JoinRoom (roomID, string.Empty);
	}
	
	public void ReqLeaveRoom()
	{
		TNetManager.Instance().LeaveRoom();
	}

    #region 网络回调
    /// <summary>
    /// Marks the connection as made, so later drops are reported instead of retried, and stops
    /// timer 1. The login name prefers the UI's temporary name over NetPlayerName, and uses
    /// "HACKER" when both are empty.
    /// </summary>
    public void OnConnection(TNetSdk.TNetEventData evt)
    {
        m_bConnectAPort = true;

        TimeManager.Instance.DestroyCalculagraph(1);
        string playerName = BrariVex.GameApp.GetInstance().GetGameData().NetPlayerName;

        if (!string.IsNullOrEmpty(Hola_RoomUI_ForUser.mTempName))
        {
            playerName = Hola_RoomUI_ForUser.mTempName;
        }
        if (string.IsNullOrEmpty(playerName))
        {
            playerName = "HACKER";
        }

        ReqLogin(playerName);
		
    }

    /// <summary>
    /// After a successful connection, or once the ports are exhausted, this strips all listeners.
    /// Unless the app is quitting, it also publishes -1 and disconnects. Before that point, it
    /// tries the next port.
    /// </summary>
    public void OnConnectionLost(TNetSdk.TNetEventData evt)
    {
        if (m_bConnectAPort)
        {
			UnregisterAllNetworkCallback();

            if ( shuttingDown )
            {
                return;
            }

			EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkConnectResult(-1));

			TNetManager.Instance().DisConnect();
        }
        else
        {
            ConnectServer();
        }
    }

    /// <summary>
    /// Follows the same rule as OnConnectionLost, choosing between a report and a retry by
    /// m_bConnectAPort.
    /// </summary>
    public void OnConnectionKilled(TNetSdk.TNetEventData evt)
    {
        if (m_bConnectAPort)
        {
			UnregisterAllNetworkCallback();

            if (shuttingDown)
            {
                return;
            }

			EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkConnectResult(-1));

			TNetManager.Instance().DisConnect();
        }
        else
        {
            ConnectServer();
        }
    }

    /// <summary>
    /// Publishes result 0 before branching, so listeners get one 0 for each timed-out attempt, even
    /// when another port is then tried.
    /// </summary>
    public void OnConnectionTimeOut(TNetSdk.TNetEventData evt)
    {
        TimeManager.Instance.DestroyCalculagraph(1);
		EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkConnectResult(0));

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
    /// Publishes -1 and disconnects without looking at m_bConnectAPort.
    /// </summary>
    public void OnHeartBeatTimeOut(TNetSdk.TNetEventData evt)
    {
		EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkConnectResult(-1));

        TimeOut();
    }

    /// <summary>
    /// A result of 0 means success: it stops the login timer and arms the time-sync wait that
    /// Update polls. Any other result publishes a login result of -1.
    /// </summary>
    public void OnLogin(TNetSdk.TNetEventData evt)
    {
        SysLoginResCmd.Result caRet = (SysLoginResCmd.Result)(int)evt.data["result"];
        ushort nUserId = (ushort)evt.data["userId"];
        string nickName = (string)evt.data["nickName"];
        
        if ((int)caRet == 0)
        {
			TimeManager.Instance.DestroyCalculagraph (2);
			m_bWaitingNetTimeSync = true;
        }
        else
        {
			EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkLoginResult(-1));
        }
    }
    
    /// <summary>
    /// On success this records the room ID, publishes the player's user variables and then routes
    /// by enter type. On failure it strips all listeners, disconnects and passes the join result
    /// code on.
    /// </summary>
    void OnJoinRoom( TNetSdk.TNetEventData evt )
    {
		TNetSdk.RoomJoinResCmd.Result caRet = (TNetSdk.RoomJoinResCmd.Result)(int)evt.data[ "result" ];
		TNetSdk.TNetRoom cRoom = (TNetSdk.TNetRoom)evt.data[ "room" ];
        if ((int)caRet == 0)
        {
			siRoomID = cRoom.Id;
            if (!cRoom.IsGaming)    
            {
				SendUserInfo();
            }
            else if (!cRoom.ContainsVariable(TNetSdk.TNetRoomVarType.R_GameStart))
            {
				SendUserInfo();
            }
            else
            {
				SendUserInfo ();
            }

			switch( sRoomEnterType )
			{
				case enTeamBattleRoomEnterType.EnterType_Alone:
					EventCenter.Instance.Publish(this, new TeamBattleEvent.JoinRoomEvent(caRet) );
					break;
				case enTeamBattleRoomEnterType.EnterType_InvitePerson:
					Application.LoadLevel("TeamBattleUI");
					break;
				case enTeamBattleRoomEnterType.EnterType_GuildMsg:
					Application.LoadLevel("TeamBattleUI");
					break;
				case enTeamBattleRoomEnterType.EnterType_ReEnter:
					break;
			}


        }
        else
        {
			UnregisterAllNetworkCallback();
			DisConnect();
			EventCenter.Instance.Publish(this, new TeamBattleEvent.JoinRoomEvent(caRet) );
        }
		
    }
    public void OnRoomVariablesUpdate(TNetSdk.TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetSdk.TNetRoom site = TNetManager.Instance().Connection.CurRoom;
        if (site != null)
        {
            TNetSdk.TNetRoomVarType etype = (TNetSdk.TNetRoomVarType)(int)evt.data["key"];
            if (TNetManager.Instance().Connection.Myself.IsJoinedInRoom(site) && (int)etype == 0)
            {
            }
        }
    }

	/// <summary>
	/// The reply arrives asynchronously in OnGetRoomInfo, which decides whether to join.
	/// </summary>
	public void GetRoomInfo()
	{
		if (siRoomID >= 0) {
			TNetManager.Instance ().GetRoomInfo (siRoomID);
		} else {
			EventCenter.Instance.Publish(this, new TeamBattleEvent.JoinRoomEvent("Fail to join the team.connection error."));
		}
	}
	
	/// <summary>
	/// Only GuildMsg and InvitePerson entries can lead to a join; every other enter type is
	/// rejected. The generic connection-error message is used whenever no more specific reason is
	/// set.
	/// </summary>
	public void OnGetRoomInfo(TNetSdk.TNetEventData evt)
    {
		if( !TNetManager.Instance().IsConnected )
		{
			EventCenter.Instance.Publish(this, new TeamBattleEvent.JoinRoomEvent("Fail to join the team.connection error."));
			return;
		}
		TNetSdk.RoomDragRoomInfoResCmd.Result   etRetCode = ( TNetSdk.RoomDragRoomInfoResCmd.Result )( int )evt.data[ "result" ];
		if( etRetCode == 0 )
		{
			TNetSdk.RoomDragListResCmd.RoomInfo          stRoomInfo = ( TNetSdk.RoomDragListResCmd.RoomInfo )evt.data[ "roomInfo" ];
			
			string str = "";
			
			str += "RoomID:" + stRoomInfo.m_room_id + " GroupID:" + stRoomInfo.m_group_id + " User:" + stRoomInfo.m_online_user + "-" + stRoomInfo.m_max_user + " Comment:" + stRoomInfo.m_comment;
			
			string strFailMessage = "Fail to join the team.connection error.";
			bool bJoinRoom = false;
			
			RoomComment objRoomComment = new RoomComment();
			objRoomComment.ParseComment( stRoomInfo.m_comment );
			
			// In group 5100, a room needs the private property and a free slot. For example, 4 of
			// 4 online fails with the "maximum" message.
			if( stRoomInfo.m_group_id == 5100 )
			{
				if( sRoomEnterType == enTeamBattleRoomEnterType.EnterType_GuildMsg
				   || sRoomEnterType == enTeamBattleRoomEnterType.EnterType_InvitePerson )
				{
					if( objRoomComment.HavePrivateProperty() )
					{
						if( stRoomInfo.m_online_user < stRoomInfo.m_max_user )
						{
							bJoinRoom = true;
						}
						else
						{
							bJoinRoom = false;
							strFailMessage = "Fail to join the team. Team members have reached maximum.";
						}
					}
					else
					{
						bJoinRoom = false;
					}
				}
				else
				{
					bJoinRoom = false;
				}
			}
			else
			{
				// In other groups, a room must have the private property, be private, not be
				// started and have a free slot.
				if( sRoomEnterType == enTeamBattleRoomEnterType.EnterType_GuildMsg
				   || sRoomEnterType == enTeamBattleRoomEnterType.EnterType_InvitePerson )
				{
					if( objRoomComment.HavePrivateProperty() )
					{
						// Only state 1 counts as started.
						bool bStart = stRoomInfo.m_state == 1 ? true : false;
						if( objRoomComment.IsPrivate() )
						{
							if( bStart == true )
							{
								bJoinRoom = false;
								strFailMessage = "Fail to join the team. The game has started.";
							}
							else
							{
								if( stRoomInfo.m_online_user < stRoomInfo.m_max_user )
								{
									bJoinRoom = true;
								}
								else
								{
									bJoinRoom = false;
									strFailMessage = "Fail to join the team. Team members have reached maximum.";
								}
							}
						}
						else
						{
							bJoinRoom = false;
							strFailMessage = "Fail to join the team. The game has started.";
						}
					}
					else
					{
						bJoinRoom = false;
					}
				}
				else
				{
					bJoinRoom = false;
				}
			}
			
			// Joins siRoomID, the same ID the info was requested for. OnJoinRoom then handles the
			// result.
			if (bJoinRoom == true)
			{
				ReqJoinRoom( siRoomID );
			}
			else
			{
				EventCenter.Instance.Publish(this, new TeamBattleEvent.JoinRoomEvent(strFailMessage) );
			}
		}
		else
		{
			EventCenter.Instance.Publish(this, new TeamBattleEvent.JoinRoomEvent("Fail to join the team. The team does not exist."));
		}
    }

    public void OnMasterChanged(TNetSdk.TNetEventData evt)
    {
        if (!TNetManager.Instance().IsConnected)
        {
            return;
        }
        TNetSdk.TNetUser newOwner = (TNetSdk.TNetUser)evt.data["user"];
        if (newOwner.Id == this.Me.Id)
        {
        }
    }
	/// <summary>
	/// Dispatches peer broadcasts by their RoomCMD integer. CMD_Disconnect leaves the room, and
	/// CMD_MapInfo stores the index sent by SendMapIndex.
	/// </summary>
	public void OnObjectMessage(TNetSdk.TNetEventData evt)
	{
		if (!TNetManager.Instance().IsConnected) {
			return;
		}
		
		TNetSdk.SFSObject message = (TNetSdk.SFSObject)evt.data ["message"];
		NetWorkMessageInfo.E_NetCMD cmd = (NetWorkMessageInfo.E_NetCMD)message.GetInt ("RoomCMD");
		if (cmd == NetWorkMessageInfo.E_NetCMD.CMD_Disconnect) 
		{
			ReqLeaveRoom();
		} 
		else if (cmd == NetWorkMessageInfo.E_NetCMD.CMD_MapInfo) 
		{
			int mapIndex = message.GetInt("CurMapIndex");
			GameApp.GetInstance().GetGameData().CurBattleMapIndex = mapIndex;
		}
		else
		{

		}
	}
	
    /// <summary>
    /// Publishes the player's profile and equipment as the E_PlayerInfo user variable, then zeroed
    /// kill and death counts as E_StatisticsInfo. It also clears the locally held per-player
    /// statistics.
    /// </summary>
    private void SendUserInfo()
    {
		BrariVex.GameData gamedata = BrariVex.GameApp.GetInstance().GetGameData();
		SFSObject stUserInfo = new SFSObject();

        stUserInfo.PutInt("Level", (int)gamedata.Level);
        stUserInfo.PutUtfString("DeviceID", gamedata.DeviceID);
        stUserInfo.PutFloat("KD", gamedata.GetKDValue());
        stUserInfo.PutUtfString("Country", gamedata.CountryName);
		stUserInfo.PutInt ("BP", gamedata.bp);
		
		EquipSet equipSet = new EquipSet (gamedata.CurrentEquipSet);
		
		Profession.ProfessionType restrictedProfession = gamedata.GetDailyTaskLimitProfession ();
		// With a profession limit, this uses the first slot, in enum order, whose equipped
		// profession matches. If none matches, the current set is kept.
		if (restrictedProfession != Profession.ProfessionType.None) 
		{
			foreach( EquipSetSlot slot in System.Enum.GetValues(typeof(EquipSetSlot)) )
			{
				Profession.ProfessionType equippedProfression = gamedata.GetEquippedProfession( slot );
				if( equippedProfression == restrictedProfession )
				{
					equipSet = new EquipSet(gamedata.GetEquipSet( slot ));
					break;
				}
			}
		} 
		else 
		{
			// With a weapon limit, this switches to the Normal set and strips its weapons. It then
			// equips the listed weapons in order, so list entry i goes to WeaponSlot i.
			List<WeaponInfo> restrictedWeapons = gamedata.GetDailyTaskLimitWeapons();
			if( restrictedWeapons.Count > 0 )
			{
				if( equipSet.Slot != EquipSetSlot.Normal )
				{
					equipSet = new EquipSet (gamedata.GetEquipSet( EquipSetSlot.Normal ));
					equipSet.isSelectedForBattle = true;
				}
				equipSet.UnEquipWeapons ();
				for( int nIdx = 0; nIdx < restrictedWeapons.Count; ++ nIdx )
				{
					equipSet.EquipWeapon( (WeaponSlot)nIdx, restrictedWeapons[nIdx].category, restrictedWeapons[nIdx].m_WeaponLevel );
				}
			}
		}
		
		//没有找到上次出战的套装，就使用 普通套装
        if (equipSet.Avatar.eType == Avatar.AvatarType.Null)
        {
            equipSet = new EquipSet ( gamedata.GetEquipSet( EquipSetSlot.Normal ));
        }

        stUserInfo.PutUtfString("EquipSet", equipSet.DataToString());

		// The ladder level is looked up from the current battle points.
		BattlePointLevelData currentBPLevel = BattlePoint.GetCurrentLevelByBP(gamedata.bp);
        stUserInfo.PutInt("LadderLevel", currentBPLevel.level);

        TNetManager.Instance().SetUserVariable(TNetSdk.TNetUserVarType.E_PlayerInfo, stUserInfo);

		SFSObject stStatisticsInfo = new SFSObject ();
		stStatisticsInfo.PutInt("DeathCount", 0);
		stStatisticsInfo.PutInt("KillCount", 0);

		TNetManager.Instance().SetUserVariable(TNetSdk.TNetUserVarType.E_StatisticsInfo, stStatisticsInfo);
		gamedata.m_NetworkGameData.m_PlayersStatistics.Clear();
    }
    #endregion

    /// <summary>
    /// Runs from timer 1 when no connection event arrives within 10 seconds.
    /// </summary>
    public void ConnectTimeout()
    {
		EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkConnectResult(-1));

        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Runs from timer 2 when no login reply arrives within 10 seconds.
    /// </summary>
    public void LoginTimeout()
    {
		EventCenter.Instance.Publish(this, new TeamBattleEvent.NetworkLoginResult(-1));

        TNetManager.Instance().DisConnect();
    }

    public void TimeOut()
    {
        TNetManager.Instance().DisConnect();
    }
}
