/*
 * A Unity component that runs a team-battle room over the TNet connection and turns network events
 * into EventCenter messages for the UI. The room master writes the battle settings, the step-2
 * group ID and the game-start payload into room variables and the room comment, and every client
 * reads them back through the registered callbacks. Init must run after the client is in a room,
 * because it registers the listeners and resets mbStep2. Starting takes two phases: StartGame or
 * CheckStartGame calls StartRoom and arms the ReadyForStartGame timer, whose callback ReqStartGame
 * publishes R_GameStart. Each client that receives that variable runs ReceiveStartGame, which
 * hands over to the game and drops the room listeners. Mode, map and private flag live in fields
 * that the master sends and non-masters overwrite from R_TeamBattleInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class TeamBattleRoomScript : MonoBehaviour {
	/// <summary>
	/// When true, OnConnectionLost and OnConnectionKilled still remove their listeners but skip the
	/// failure event and the DisConnect call.
	/// </summary>
	public bool shuttingDown;
	string username = string.Empty;

    /// <summary>
    /// Cleared by Init and set by SetBattleParamAfterStep1. OnUserEnterRoom tries an automatic
    /// start only once this is true and the room is not private.
    /// </summary>
    private bool mbStep2;

    /// <summary>
    /// The master sends this in R_TeamBattleInfo and writes it into the room comment as 1 or -1.
    /// Non-masters overwrite it from room variables, and ReceiveStartGame copies it into game data.
    /// </summary>
    public bool mbPrivateRoom;

    public NetworkLoginScript.GroupID m_JoinGroupID = NetworkLoginScript.GroupID.G_Default;

    /// <summary>
    /// These hold the master's choice. They feed the scene level, the group ID and the max user
    /// count, and non-masters replace them whenever battle info arrives.
    /// </summary>
    public BrariVex.GamePlayMode mCurPlayMode = BrariVex.GamePlayMode.DeathMatch_Team;
    public BrariVex.GameMapType mCurMapType = BrariVex.GameMapType.MapType_001;

    /// <summary>
    /// Each read goes through the TNetManager singleton, so it always reflects the current
    /// connection's user.
    /// </summary>
    public TNetSdk.TNetUser Me {
        get { return TNetManager.Instance().Connection.Myself; }
    }

    /// <summary>
    /// Maps each of the five team play modes to its group. Any other mode falls back to G_Default.
    /// The result is a base value; SetBattleParamAfterStep1 adds the server group delta before
    /// sending it.
    /// </summary>
    public NetworkLoginScript.GroupID GetGroupID(BrariVex.GamePlayMode playMode) {
        NetworkLoginScript.GroupID retGroupID = NetworkLoginScript.GroupID.G_Default;
        if (playMode == BrariVex.GamePlayMode.DeathMatch_Team) {
            retGroupID = NetworkLoginScript.GroupID.G_DeathMatch_Team;
        }else if (playMode == BrariVex.GamePlayMode.DeathMatch_Team_ShaLu) {
            retGroupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_ShaLu;
        }else if (playMode == BrariVex.GamePlayMode.DeathMatch_Team_DouNiu) {
            retGroupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_DouNiu;
        }else if (playMode == BrariVex.GamePlayMode.DeathMatch_Team_KOH) {
            retGroupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_KOH;
        }else if (playMode == BrariVex.GamePlayMode.DeathMatch_Team_BOMB) {
            retGroupID = NetworkLoginScript.GroupID.G_DeathMatch_Team_BOMB;
        }else {
            retGroupID = NetworkLoginScript.GroupID.G_Default;
        }

        return retGroupID;
    }

    /// <summary>
    /// If the manager is invalid, not connected or not in a room, Init publishes NetworkError and
    /// returns before registering, so none of the room callbacks below will fire. Otherwise mbStep2
    /// is reset, so the room begins in step 1.
    /// </summary>
    public void Init() {
        if (!TNetManager.Instance().IsValid || !TNetManager.Instance().IsConnected || TNetManager.Instance().Connection.CurRoom == null) {
            EventCenter.Instance.Publish<TeamBattleEvent.NetworkError>(this, new TeamBattleEvent.NetworkError("Fail to join the team.connection error."));
            return;
        }

        RegisterNetworkCallbacks();

        mbStep2 = false;  
	}

	void Awake()
	{
	}

	void Start()
	{	
	}

	void Update()
	{
	}

    /// <summary>
    /// Sends the play mode held in global game data, not mCurPlayMode, under R_MapInfo. The master
    /// calls this each time a user enters.
    /// </summary>
    public void SendMapIndex()
    {
        TNetSdk.SFSObject sFSObject = new TNetSdk.SFSObject();
        sFSObject.PutInt("PlayMode", (int)GameApp.GetInstance().GetGameData().CurPlayMode);
        TNetManager.Instance().SetRoomVariable(TNetSdk.TNetRoomVarType.R_MapInfo, sFSObject);
    }

    /// <summary>
    /// Only the current master writes R_TeamBattleInfo; a non-master or a disconnected client does
    /// nothing here. Non-masters pick the values up in the R_TeamBattleInfo branch of
    /// OnRoomVariablesUpdate.
    /// </summary>
    public void SetBattleInfo()
    {
        if (TNetManager.Instance().IsConnected)
        {
            TNetSdk.TNetRoom currRoom = TNetManager.Instance().Connection.CurRoom;
            if (currRoom.RoomMasterID == TNetManager.Instance().Connection.Myself.Id)
            {
                TNetSdk.SFSObject sfsObj = new TNetSdk.SFSObject();
                sfsObj.PutInt("PlayMode", (int)mCurPlayMode);
                sfsObj.PutInt("MapType", (int)mCurMapType);
                sfsObj.PutBool("Private", mbPrivateRoom);
                TNetManager.Instance().SetRoomVariable(TNetSdk.TNetRoomVarType.R_TeamBattleInfo, sfsObj);
            }
        }
    }

    /// <summary>
    /// Non-masters read this GroupID in the R_TeamBattleStep2 branch and copy it onto their local
    /// room object.
    /// </summary>
    public void SetGotoNextStep(int curGroupID)
    {
        TNetSdk.SFSObject sFSObject = new TNetSdk.SFSObject();
        sFSObject.PutInt("GroupID", curGroupID);
        TNetManager.Instance().SetRoomVariable(TNetSdk.TNetRoomVarType.R_TeamBattleStep2, sFSObject);
    }

    /// <summary>
    /// Moves the room into step 2 and applies the chosen mode. It stores the mode globally, changes
    /// the room's group, announces that group to the others, sets the player cap for the mode, and
    /// records the private flag in the room comment.
    /// </summary>
    public void SetBattleParamAfterStep1()
    {
        mbStep2 = true;

        //设置模式
        BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode = mCurPlayMode;
        
        
        //按模式设置
        NetworkLoginScript.GroupID gid = GetGroupID(mCurPlayMode);

        // The room group is the mode's enum value plus this delta. For example, an enum value of 3
        // with a delta of 1000 gives group 1003, and that same sum goes to both SetRoomGroupId and
        // SetGotoNextStep.
        int gServerDelta = BrariVex.GameApp.GetInstance().GetGameData().GetGameServerGroupDelta();
        
        //设置房间GROUPID
        TNetManager.Instance().SetRoomGroupId((int)gid + gServerDelta);
        SetGotoNextStep((int)gid + gServerDelta);
        

        //最大人数
        TNetManager.Instance().SetRoomMaxUserCount(BrariVex.MiscData.GetMaxUserCountOfCreateRoom(mCurPlayMode));

        //设置注释
        TNetSdk.TNetRoom currRoom = TNetManager.Instance().Connection.CurRoom;
        // The comment is rewritten only when the existing one parses. If parsing fails, the
        // private flag is not recorded and no error is logged.
        RoomComment roomComment = new RoomComment();
        bool flag = roomComment.ParseComment(currRoom.Commnet);
        if (flag) {
            //设置私房
            roomComment.mTeamBattlePrivateValue = mbPrivateRoom ? 1 : -1;
            //修改注释
            TNetManager.Instance().SetRoomComment(currRoom.Id, roomComment.ToString());
        }
    }

    /// <summary>
    /// 断开socket连接
    /// </summary>
    public void DisConnect() {
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Does nothing if the manager is invalid. The room name is the given name plus "'s Room", so
    /// "Player" becomes "Player's Room". The room is created open, with the master switched
    /// automatically.
    /// </summary>
    public void ReqCreateRoom(string name, int groupId, short maxUser = 8, string password = "", string comment = "") {
        if (!TNetManager.Instance().IsValid) {
            return;
        }
        TNetManager.Instance().CreateRoom(name + "'s Room", password, (int)groupId, maxUser, TNetSdk.RoomCreateCmd.RoomType.open, TNetSdk.RoomCreateCmd.RoomSwitchMasterType.Auto, comment);
    }

    public void ReqLeaveRoom() {
        TNetManager.Instance().LeaveRoom();
    }

    /// <summary>
    /// Callback of the ReadyForStartGame timer armed by StartGame or CheckStartGame. It re-sends
    /// battle info first so R_TeamBattleInfo is current when clients read it on receiving
    /// R_GameStart.
    /// </summary>
    private void ReqStartGame() {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        SetBattleInfo();
        TNetManager.Instance().SetRoomMasterAutoChange(true);

        // Removing the timer lets StartGame and CheckStartGame arm a new one, since both refuse
        // while it exists.
        TimeManager.Instance.DestroyCalculagraph((int)eCalculagraph.ReadyForStartGame);

        int iLevel = BrariVex.MiscData.GetBattleSceneLevel(mCurPlayMode,mCurMapType);

        TNetSdk.SFSObject sFSObject = new TNetSdk.SFSObject();
        sFSObject.PutInt("SceneLevel", iLevel);
        sFSObject.PutInt("PlayMode", (int)mCurPlayMode);
        // The time is rounded once so the same value goes into the R_GameStart variable and the
        // comment's mGameStartTime; for example, 12345.6 becomes 12346.
        double networkTime = Math.Round(TNetManager.Instance().CurNetworkTime);
        sFSObject.PutDouble("StartTime", networkTime);
        TNetManager.Instance().SetRoomVariable(TNetSdk.TNetRoomVarType.R_GameStart, sFSObject);

        TNetSdk.TNetRoom currRoom = TNetManager.Instance().Connection.CurRoom;
        RoomComment roomComment = new RoomComment();
        bool flag = roomComment.ParseComment(currRoom.Commnet);
        if (flag) {
            roomComment.mbClosed = false;
            roomComment.mGameStartTime = networkTime;

            //修改注释
            TNetManager.Instance().SetRoomComment(currRoom.Id, roomComment.ToString());
        } else {
            // On a parse failure R_GameStart has already been sent, so clients still start; only
            // the comment keeps its old closed flag and start time.
            Debug.LogError("TeamBattleRoomScript.ReqStartGame() Parse Comment Error!!!");
        }
    }


    #region NETWORK CALLBACKS

    /// <summary>
    /// Lowers the heartbeat wait and timeout to 10 and 20, then adds thirteen listeners.
    /// UnregisterNetworkCallbacks removes the same thirteen handlers, so the two lists must be
    /// changed together.
    /// </summary>
    private void RegisterNetworkCallbacks() {
        TNetManager.Instance().Connection.heart_beat_waiting = 10;//最大心跳时间，设小时能最快检测到网络稳定性
        TNetManager.Instance().Connection.heart_beat_timeout = 20;//最大超时（没收到消息就出发，需结合心跳间隔设置）

        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventSystem.DISCONNECT, OnConnectionLost);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventSystem.CONNECTION_KILLED, OnConnectionKilled);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventSystem.REVERSE_HEART_TIMEOUT, OnHeartBeatTimeOut);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_REMOVE, OnRoomDestroy);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_ENTER_ROOM, OnUserEnterRoom);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_EXIT_ROOM, OnUserLeaveRoom);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_MASTER_CHANGE, OnMasterChanged);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.OBJECT_MESSAGE, OnObjectMessage);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_COMMENT_CHANGE, OnRoomCommentUpdate);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_MODIFY_GROUP_ID, OnGroupIdChanged);
        TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.USER_INDEX_CHANGE, OnUserSeatIndexChanged);
    }

    private void UnregisterNetworkCallbacks() {
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventSystem.DISCONNECT, OnConnectionLost);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventSystem.CONNECTION_KILLED, OnConnectionKilled);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventSystem.REVERSE_HEART_TIMEOUT, OnHeartBeatTimeOut);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.ROOM_REMOVE, OnRoomDestroy);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.USER_ENTER_ROOM, OnUserEnterRoom);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.USER_EXIT_ROOM, OnUserLeaveRoom);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.ROOM_MASTER_CHANGE, OnMasterChanged);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.OBJECT_MESSAGE, OnObjectMessage);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.ROOM_COMMENT_CHANGE, OnRoomCommentUpdate);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.ROOM_MODIFY_GROUP_ID, OnGroupIdChanged);
        TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.USER_INDEX_CHANGE, OnUserSeatIndexChanged);
    }

    /// <summary>
    /// Goes through RemoveAllEventListeners rather than the list above, and only when the manager
    /// is valid.
    /// </summary>
    private void UnregisterAllNetworkCallback() {
        if (TNetManager.Instance().IsValid)
        {
            TNetManager.Instance().Connection.RemoveAllEventListeners();
        }
    }

    /// <summary>
    /// Listeners are removed before the shuttingDown check, so they are dropped even during
    /// shutdown. Otherwise the UI gets a connect result of -1 and the socket is closed.
    /// </summary>
    public void OnConnectionLost(TNetSdk.TNetEventData evt) {
        UnregisterNetworkCallbacks();
        if (shuttingDown) {
            return;
        }

        EventCenter.Instance.Publish<TeamBattleEvent.NetworkConnectResult>(this, new TeamBattleEvent.NetworkConnectResult((int)-1));
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Same handling as a lost connection: remove listeners, and unless shutting down, publish -1
    /// and disconnect.
    /// </summary>
    public void OnConnectionKilled(TNetSdk.TNetEventData evt) {
        UnregisterNetworkCallbacks();
        if (shuttingDown) {
            return;
        }

        EventCenter.Instance.Publish<TeamBattleEvent.NetworkConnectResult>(this, new TeamBattleEvent.NetworkConnectResult((int)-1));
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Publishes the error first, then TimeOut closes the socket. The listeners are not removed
    /// here.
    /// </summary>
    public void OnHeartBeatTimeOut(TNetSdk.TNetEventData evt) {
        EventCenter.Instance.Publish<TeamBattleEvent.NetworkError>(this, new TeamBattleEvent.NetworkError("Heartbeat Timeout!"));
        TimeOut();
    }

    /// <summary>
    /// Only non-masters are asked to recheck the comment, since the master is the one who writes
    /// it.
    /// </summary>
    public void OnRoomCommentUpdate(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }
        TNetSdk.TNetRoom tnetRoom = TNetManager.Instance().Connection.CurRoom;

        if (this.Me.Id != tnetRoom.RoomMasterID) {
            EventCenter.Instance.Publish<TeamBattleEvent.CheckComments>(this, new TeamBattleEvent.CheckComments());
        }
    }

    /// <summary>
    /// Handled the same way as a comment change: non-masters publish CheckComments after the group
    /// ID moves.
    /// </summary>
    public void OnGroupIdChanged(TNetSdk.TNetEventData evt) {
        Debug.LogError("Room Group id Changed!!!!!");
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        TNetSdk.TNetRoom tnetRoom = TNetManager.Instance().Connection.CurRoom;
        if (this.Me.Id != tnetRoom.RoomMasterID) {
            EventCenter.Instance.Publish<TeamBattleEvent.CheckComments>(this, new TeamBattleEvent.CheckComments());
        }
    }

    /// <summary>
    /// A successful seat change is reported to every client. A failure is reported only when the
    /// event's userId is this client.
    /// </summary>
    public void OnUserSeatIndexChanged(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        TNetSdk.RoomSitPosResCmd.Result result = (TNetSdk.RoomSitPosResCmd.Result)evt.data[(object)"result"];
        if (result == TNetSdk.RoomSitPosResCmd.Result.Suc) {
            EventCenter.Instance.Publish<TeamBattleEvent.ChangeSeatResult>(this, new TeamBattleEvent.ChangeSeatResult(true));
        }
        else {
            int userID = (int)evt.data[(object)"userId"];
            if (userID == this.Me.Id) {
                EventCenter.Instance.Publish<TeamBattleEvent.ChangeSeatResult>(this, new TeamBattleEvent.ChangeSeatResult(false));
            }
        }
    }
    

    /// <summary>
    /// Dispatches on the changed variable's key. On R_GameStart every joined client, the master
    /// included, refreshes the settings from R_TeamBattleInfo if present and runs ReceiveStartGame.
    /// R_TeamBattleInfo and R_TeamBattleStep2 are applied only by non-masters. After the branches,
    /// every non-master publishes CheckComments for any key, so a non-master gets two of them for
    /// R_TeamBattleStep2.
    /// </summary>
    public void OnRoomVariablesUpdate(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        TNetSdk.TNetRoom tnetRoom = TNetManager.Instance().Connection.CurRoom;

        if (tnetRoom != null)
        {
            TNetSdk.TNetRoomVarType roomVarType = (TNetSdk.TNetRoomVarType)evt.data[(object)"key"];

            if (this.Me.IsJoinedInRoom(tnetRoom)) {
                if (roomVarType == TNetSdk.TNetRoomVarType.R_GameStart)
                {
                    TNetSdk.SFSObject sfsData = tnetRoom.GetVariable(TNetSdk.TNetRoomVarType.R_TeamBattleInfo);
                    if (sfsData != null) {
                        mCurPlayMode = (BrariVex.GamePlayMode)sfsData.GetInt("PlayMode");
                        mCurMapType = (BrariVex.GameMapType)sfsData.GetInt("MapType");
                        mbPrivateRoom = sfsData.GetBool("Private");
                    }
					
					TNetSdk.SFSObject sFSObject = tnetRoom.GetVariable(TNetSdk.TNetRoomVarType.R_GameStart);
					ReceiveStartGame(sFSObject);
                }
                else if (roomVarType == TNetSdk.TNetRoomVarType.R_TeamBattleInfo)
                {
                    //刷新TeamBattle界面上的地图信息
                    if (Me.Id != tnetRoom.RoomMasterID) {
                        TNetSdk.SFSObject kSFSData = tnetRoom.GetVariable(TNetSdk.TNetRoomVarType.R_TeamBattleInfo);
                        mCurPlayMode = (BrariVex.GamePlayMode)kSFSData.GetInt("PlayMode");
                        mCurMapType = (BrariVex.GameMapType)kSFSData.GetInt("MapType");
                        mbPrivateRoom = kSFSData.GetBool("Private");

                        EventCenter.Instance.Publish<TeamBattleEvent.TeamBattleInfoUpdate>(this, new TeamBattleEvent.TeamBattleInfoUpdate(mCurPlayMode, mCurMapType, mbPrivateRoom));
                    }
                }
                else if (roomVarType == TNetSdk.TNetRoomVarType.R_TeamBattleStep2)
                {
                    if (Me.Id != tnetRoom.RoomMasterID) {
                        TNetSdk.SFSObject sFSObjectInfo = tnetRoom.GetVariable(TNetSdk.TNetRoomVarType.R_TeamBattleInfo);
                        if (sFSObjectInfo != null) {
                            mCurPlayMode = (BrariVex.GamePlayMode)sFSObjectInfo.GetInt("PlayMode");
                            mCurMapType = (BrariVex.GameMapType)sFSObjectInfo.GetInt("MapType");
                            mbPrivateRoom = sFSObjectInfo.GetBool("Private");
                        }

                        TNetSdk.SFSObject sFSObject = tnetRoom.GetVariable(TNetSdk.TNetRoomVarType.R_TeamBattleStep2);
                        int nextGroupID = sFSObject.GetInt("GroupID");
                        // This changes only the local copy of the room's group, matching what the
                        // master set with SetRoomGroupId.
                        tnetRoom.GroupId = nextGroupID;
                        EventCenter.Instance.Publish<TeamBattleEvent.CheckComments>(this, new TeamBattleEvent.CheckComments());
                    }
                }
            }

            //确认房间为开房状态
            if (Me.Id != tnetRoom.RoomMasterID) {
                EventCenter.Instance.Publish<TeamBattleEvent.CheckComments>(this, new TeamBattleEvent.CheckComments());
            }
        }
    }

    /// <summary>
    /// Returns false when disconnected, when there is no room, or when a start timer is already
    /// pending, so repeated calls arm only one timer. Otherwise it calls StartRoom and schedules
    /// ReqStartGame with a value of 2.
    /// </summary>
    public bool StartGame() {
        if (!TNetManager.Instance().IsConnected || TNetManager.Instance().Connection.CurRoom == null) {
            return false;
        }

        if (!TimeManager.Instance.ContainsCalculagraph((int)eCalculagraph.ReadyForStartGame)) {
            TNetManager.Instance().StartRoom();

            Debug.LogError("TeamBattleRoomScript.StartGame()");
            TimeManager.Instance.Init((int)eCalculagraph.ReadyForStartGame, 2, new Calculagraph_CallBack(ReqStartGame), null, "ReadyForStartGame");
            return true;
        }
        return false;
    }

    /// <summary>
    /// The automatic start needs no pending timer and exactly COUNTPERROWINROOM * 2 users. For
    /// example, 4 per row means it starts at 8 users, not at 7 or 9. A null room returns false.
    /// </summary>
    public bool CheckStartGame(TNetSdk.TNetRoom room) {
        if (room == null) {
            return false;
        }

        if (!TimeManager.Instance.ContainsCalculagraph((int)eCalculagraph.ReadyForStartGame) && room.UserList.Count == Hola_UIDataCenter.COUNTPERROWINROOM * 2) {
            TNetManager.Instance().StartRoom();

            TimeManager.Instance.Init((int)eCalculagraph.ReadyForStartGame, 2, new Calculagraph_CallBack(ReqStartGame), null, "ReadyForStartGame");
            return true;
        }else {
            return false;
        }
    }

    /// <summary>
    /// Any user variable change, whatever its key, makes the UI rebuild the user list.
    /// </summary>
    public void OnUserVariableUpdate(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }
        TNetSdk.TNetUserVarType userVarType = (TNetSdk.TNetUserVarType)evt.data[(object)"key"];

        EventCenter.Instance.Publish<TeamBattleEvent.TeamBattleUpdateUserList>(this, new TeamBattleEvent.TeamBattleUpdateUserList());
    }

    /// <summary>
    /// Unlike the other room handlers, this one publishes without checking the connection.
    /// </summary>
    public void OnRoomDestroy(TNetSdk.TNetEventData evt) {
        EventCenter.Instance.Publish<TeamBattleEvent.TeamBattleRoomDestroy>(this, new TeamBattleEvent.TeamBattleRoomDestroy());
    }

    /// <summary>
    /// The master re-sends the map index and battle info so a newcomer sees the current settings.
    /// In step 2 of a public room it also tries the automatic start. Every client then refreshes
    /// its user list.
    /// </summary>
    public void OnUserEnterRoom(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        TNetSdk.TNetUser enterUser = (TNetSdk.TNetUser)evt.data[(object)"user"];
        TNetSdk.TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        if (room.RoomMasterID == this.Me.Id) {
            SendMapIndex();
            SetBattleInfo();
            if (mbStep2 && !mbPrivateRoom) {
                CheckStartGame(room);
            }
        }

		
        EventCenter.Instance.Publish<TeamBattleEvent.TeamBattleUpdateUserList>(this, new TeamBattleEvent.TeamBattleUpdateUserList());
    }

    /// <summary>
    /// When the leaver is this client, SetBattleInfo still writes only if it is connected and still
    /// the master.
    /// </summary>
    public void OnUserLeaveRoom(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        TNetSdk.TNetUser leaveUser = (TNetSdk.TNetUser)evt.data[(object)"user"];
        if (leaveUser.Id == this.Me.Id) {
            Debug.LogError("OnUserLeaveRoom() - the user is me!!!!!!");
            SetBattleInfo();
        }
        EventCenter.Instance.Publish<TeamBattleEvent.TeamBattleUpdateUserList>(this, new TeamBattleEvent.TeamBattleUpdateUserList());
    }

    public void OnMasterChanged(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        Debug.LogError("OnMasterChanged() ");

        TNetSdk.TNetUser leaveUser = (TNetSdk.TNetUser)evt.data[(object)"user"];
        if (leaveUser.Id == this.Me.Id) { 
        }
    }

    /// <summary>
    /// Called from the R_GameStart branch after the fields were refreshed, so the stored private
    /// flag matches the master's. The global play mode is replaced only when it differs.
    /// </summary>
    public void ReceiveStartGame(TNetSdk.SFSObject message)
    {
        int iLevel = message.GetInt("SceneLevel");
        int iPlayMode = message.GetInt("PlayMode");

        String infoDebug = "ReceiveStartGame() |iLevel:" + iLevel + " |Mode:" + iPlayMode;

        TNetSdk.TNetRoom currRoom = TNetManager.Instance().Connection.CurRoom;
        foreach (TNetSdk.TNetUser user in currRoom.UserList) {
            infoDebug += " |UserID:" + user.Id;
        }

        if (iPlayMode != (int)GameApp.GetInstance().GetGameData().CurPlayMode){
            GameApp.GetInstance().GetGameData().CurPlayMode = (BrariVex.GamePlayMode)iPlayMode;
        }
        GameApp.GetInstance().GetGameData().PrivateRoom = mbPrivateRoom;
				
        // The room listeners are removed before NetworkStartGame is published, so no room handlers
        // from this script run after the start has been announced. The battle counter then rises
        // once per start.
        UnregisterNetworkCallbacks();
        EventCenter.Instance.Publish<TeamBattleEvent.NetworkStartGame>(this, new TeamBattleEvent.NetworkStartGame((int)iLevel, GameApp.GetInstance().GetGameData().CurPlayMode));

        GameApp.GetInstance().GetGameData().AddNBattleStatisticsOnce(NetworkGameData.NBattleStatistics.E_NBATTLETIMES);

    }

    /// <summary>
    /// Reads the command from "RoomCMD". CMD_EXITROOM makes this client leave the room, CMD_MapInfo
    /// stores the map index in game data, and all other commands are ignored.
    /// </summary>
    public void OnObjectMessage(TNetSdk.TNetEventData evt) {
        if (!TNetManager.Instance().IsConnected) {
            return;
        }

        TNetSdk.SFSObject message = (TNetSdk.SFSObject)evt.data[(object)"message"];

        NetWorkMessageInfo.E_NetCMD netCMD = (NetWorkMessageInfo.E_NetCMD)message.GetInt("RoomCMD");

        if (netCMD == NetWorkMessageInfo.E_NetCMD.CMD_EXITROOM)
        {
            ReqLeaveRoom();
        }
        else if (netCMD == NetWorkMessageInfo.E_NetCMD.CMD_MapInfo)
        {
            int iCurMapIndex = message.GetInt("CurMapIndex");
            GameApp.GetInstance().GetGameData().CurBattleMapIndex = iCurMapIndex;
        }

    }

    /// <summary>
    /// Publishes this player's info and zeroed statistics as user variables, then clears the local
    /// per-player statistics. The equip set sent is the current one unless a daily task limits a
    /// profession or a set of weapons.
    /// </summary>
    private void SendUserInfo()
    {
        BrariVex.GameData gameData = BrariVex.GameApp.GetInstance().GetGameData();
        TNetSdk.SFSObject sfsObj_Player = new TNetSdk.SFSObject();
        sfsObj_Player.PutInt("Level", (int)gameData.Level);
        sfsObj_Player.PutUtfString("DeviceID", gameData.DeviceID);
        sfsObj_Player.PutFloat("KD", gameData.GetKDValue());
        sfsObj_Player.PutUtfString("Country",gameData.CountryName);
        sfsObj_Player.PutInt("BP", gameData.bp);

        BrariVex.EquipSet usingEquipSet = new BrariVex.EquipSet(gameData.CurrentEquipSet);
        BrariVex.Profession.ProfessionType limitProfession = gameData.GetDailyTaskLimitProfession();

        // With a profession limit, the first slot in enum order whose equipped profession matches
        // is used. If none matches, the current set stays.
        if (limitProfession != BrariVex.Profession.ProfessionType.None) {
            foreach (BrariVex.EquipSetSlot slot in System.Enum.GetValues(typeof(BrariVex.EquipSetSlot))) {
                BrariVex.Profession.ProfessionType equippedProfession = gameData.GetEquippedProfession(slot);
                if (equippedProfession == limitProfession) {
                    usingEquipSet = new BrariVex.EquipSet(gameData.GetEquipSet(slot));
                    break;
                }
            }
        }else {
            List<WeaponInfo> targetWeapons = gameData.GetDailyTaskLimitWeapons();
            if (targetWeapons.Count > 0)
            {
                // With weapon limits, the Normal set is taken, as a new copy, if the current one
                // is another slot. Its weapons are then replaced by the task's weapons.
                if (usingEquipSet.Slot != BrariVex.EquipSetSlot.Normal)
                {
                    usingEquipSet = new BrariVex.EquipSet(gameData.GetEquipSet(BrariVex.EquipSetSlot.Normal));
                    usingEquipSet.isSelectedForBattle = true;
                }

                usingEquipSet.UnEquipWeapons();
                // The list index becomes the weapon slot, so two target weapons fill the
                // WeaponSlot values 0 and 1.
                for (int i = 0; i < targetWeapons.Count; i++){
                    usingEquipSet.EquipWeapon((BrariVex.WeaponSlot)i, targetWeapons[i].category, targetWeapons[i].m_WeaponLevel);
                }
            }
        }

        sfsObj_Player.PutUtfString("EquipSet", usingEquipSet.DataToString());
        TNetManager.Instance().SetUserVariable(TNetSdk.TNetUserVarType.E_PlayerInfo, sfsObj_Player);

        //初始状态发送
        TNetSdk.SFSObject sfsObj_Statistic = new TNetSdk.SFSObject();
        sfsObj_Statistic.PutInt("DeathCount", 0);
        sfsObj_Statistic.PutInt("KillCount", 0);
        sfsObj_Statistic.PutInt("BP", 0);
        TNetManager.Instance().SetUserVariable(TNetSdk.TNetUserVarType.E_StatisticsInfo, sfsObj_Statistic);

        gameData.m_NetworkGameData.m_PlayersStatistics.Clear();
    }

    /// <summary>
    /// Reports a connect result of -1 and closes the socket.
    /// </summary>
    public void ConnectTimeout() {
        EventCenter.Instance.Publish<TeamBattleEvent.NetworkConnectResult>(this, new TeamBattleEvent.NetworkConnectResult((int)-1));
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// Reports a login result of -1 and closes the socket.
    /// </summary>
    public void LoginTimeout() {
        EventCenter.Instance.Publish<TeamBattleEvent.NetworkLoginResult>(this, new TeamBattleEvent.NetworkLoginResult((int)-1));
        TNetManager.Instance().DisConnect();
    }

    /// <summary>
    /// 连接超时
    /// </summary>
    public void TimeOut() {
        // Publishes nothing itself; callers such as OnHeartBeatTimeOut send their own event before
        // calling it.
        TNetManager.Instance().DisConnect();
    }

    #endregion
}
