/*
 * Keeps one persistent network client for a Unity scene: Instance lazily creates a GameObject
 * carrying this component, Awake keeps it across scene loads, and FixedUpdate pumps the TNetObject
 * each physics step. Connect creates the connection if needed, attaches the event handlers and
 * opens it; the handlers then track the login flag and clear listeners on disconnect or kill.
 * Request methods such as JoinRoom or SetRoomComment each build one request object and send it
 * only while IsConnected is true, and otherwise do nothing. Broadcast messages from the server are
 * forwarded to delegates registered with AddBroadcastMsgFunc.
 */
using UnityEngine;
using TNetSdk;

public class TNetManager : MonoBehaviour
{
  #region public interface

  /// <summary>
  /// 聊天信息回调函数
  /// </summary>
  /// <param name="netuser">这个是数据来自的对象</param>
  public delegate void OnBroadcastMsgFunc(TNetUser netuser, SFSObject data); 

  /// <summary>
  /// 聊天信息回调接口
  /// </summary>
  public void AddBroadcastMsgFunc(OnBroadcastMsgFunc func)
  {
    // This is a multicast add: registering the same function twice makes it run twice per message,
    // and each DelBroadcastMsgFunc call removes one copy.
    m_Func += func;
  }

  public void DelBroadcastMsgFunc(OnBroadcastMsgFunc func)
  {
    if (null == m_Func)
      return;
    m_Func -= func;
  }
  public void ClearBroadcastMsgFunc()
  {
    m_Func = null;
  }

  /// <summary>
  /// OnBroadcastMsg invokes this with the sender and the payload; it is null when nothing is
  /// registered.
  /// </summary>
  protected OnBroadcastMsgFunc m_Func;

  #endregion

  /// <summary>
  /// singleton of the object
  /// </summary>
  protected static TNetManager sInstance = null;
  public static TNetManager Instance()
  {
    if (sInstance == null)
    {
      GameObject GO = new GameObject("TNetManager");
      if (GO == null)
      {
        return null;
      }
      // AddComponent runs Awake at once, which nulls the connection and marks the new object to
      // survive scene loads.
      sInstance = GO.AddComponent< TNetManager >();
    }
    return sInstance;
  }
  public TNetManager()
  {
  }

  public TNetObject Connection
  {
    get { return m_Connection; }
  }

  public bool IsConnected
  {
    // IsValid only says a TNetObject exists; this also asks it whether the link is up, and every
    // request method checks this property.
    get { return m_Connection != null && m_Connection.IsContected(); }
  } 

  public bool IsValid
  {
    get { return m_Connection != null; }
  }

  public double CurNetworkTime
  {
    get 
    {
      // This needs a connection, because with m_Connection null it throws. It divides the
      // connection's time by 1000.0, so 12500 becomes 12.5.
      return m_Connection.TimeManager.NetworkTime / 1000.0;
    }
  }

  private void Awake()
  {
    m_Connection = null;
    m_bLogin = false;
    DontDestroyOnLoad(gameObject);
  }

  void FixedUpdate()
  {
    // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so the connection
    // advances by one fixed step per physics tick.
    UpdateNetObject(Time.deltaTime);
  }

  protected TNetObject  m_Connection = null;
  protected bool        m_bLogin = false;

  #region 网络回调函数定义区域

  public void OnConnectSuccess(TNetEventData tEvent)
  {
  }

  public void OnConnectKilled(TNetEventData tEvent)
  {
    // A kill or disconnect only drops the listeners and the login flag. The TNetObject stays, so
    // IsValid remains true and a later Connect reuses it and attaches the handlers again.
    Clear();
  }

  public void OnConnectTimeout(TNetEventData tEvent)
  {
  }

  public void OnDisConnect(TNetEventData tEvent)
  {
    Clear();
  }

  public void OnLogin(TNetEventData evt)
  {
    // Only ok and error_pwd change the login flag; any other result code leaves m_bLogin as it
    // was.
    SysLoginResCmd.Result result = (SysLoginResCmd.Result)(int)evt.data["result"];
         
    if (result == SysLoginResCmd.Result.ok)
    {
      OnLoginSuccess(evt);
    }
    else if (result == SysLoginResCmd.Result.error_pwd)
    {
      OnLoginFailed(evt);
    }
  }

  public void OnLoginSuccess(TNetEventData tEvent)
  {
    m_bLogin = true;
  }

  public void OnLoginFailed(TNetEventData tEvent)
  {
    m_bLogin = false;
  }

  public void OnHeartTimeout(TNetEventData tEvent)
  {
  }

  public void OnHeartWaiting(TNetEventData tEvent)
  {
  }

  public void OnHeartRenew(TNetEventData tEvent)
  {
  }

  public void OnHeartBeat(TNetEventData tEvent)
  {
  }

  public void OnRoomList(TNetEventData tEvent)
  {
  }

  public void OnJoinRoom(TNetEventData tEvent)
  {

    RoomJoinResCmd.Result result = (RoomJoinResCmd.Result)(int)tEvent.data["result"];
    if (result == RoomJoinResCmd.Result.ok)
    {
      OnJoinRoomSuccess(tEvent);
    }
    else
    {
      OnJoinRoomFailed(tEvent);
    }
  }

  public void OnJoinRoomSuccess(TNetEventData tEvent)
  {
  }

  public void OnJoinRoomFailed(TNetEventData tEvent)
  {
  }

  public void OnJoinRoomOtherGuy(TNetEventData tEvent)
  {
  }

  public void OnCreateRoom(TNetEventData tEvent)
  {

    RoomCreateResCmd.Result result = (RoomCreateResCmd.Result)(int)tEvent.data["result"];
    if (result == RoomCreateResCmd.Result.ok)
    {
      OnCreateRoomSuccess(tEvent);
    }
    else
    {
      OnCreateRoomFailed(tEvent);
    }
  }

  public void OnCreateRoomSuccess(TNetEventData tEvent)
  {
    // The creator joins the new room right away, with no separate JoinRoom call from the game; the
    // id arrives as a ushort and widens to int.
    ushort unRoomID = (ushort)tEvent.data["roomId"];
    JoinRoom(unRoomID);
  }

  public void OnCreateRoomFailed(TNetEventData tEvent)
  {
  }

  public void OnLeaveRoom(TNetEventData tEvent)
  {
  }

  public void OnBroadcastMsg(TNetEventData tEvent)
  {
    TNetUser user = (TNetUser)tEvent.data["user"];
    SFSObject data = (SFSObject)tEvent.data["message"]; 
    // Handlers get the sender and the SFSObject payload as they are; nothing is called if no
    // handler is registered.
    if (m_Func != null)
    {
      m_Func(user, data);
    }
  }

  #endregion

  public void UpdateNetObject(float deltaTime)
  {
    // This does nothing before Connect has created a connection or after DisConnect has dropped
    // it.
    if (m_Connection == null)
    {
      return;
    }

    m_Connection.Update(deltaTime);
  }

  public void Clear()
  {
    m_Connection.RemoveAllEventListeners();
    m_bLogin = false;
  }

  public void Connect(string strIp, int iPort)
  {
    if (m_Connection == null)
    {
      m_Connection = new TNetObject();
    }

    // An open connection is left untouched, handlers included, so calling Connect twice does not
    // reconnect.
    if (m_Connection.IsContected())
    {
      return;
    }
    // Removing every listener first means each handler is attached only once when Connect is
    // retried on a reused connection after a disconnect.
    m_Connection.RemoveAllEventListeners();
    m_Connection.AddEventListener(TNetEventSystem.CONNECTION, OnConnectSuccess);
    m_Connection.AddEventListener(TNetEventSystem.CONNECTION_KILLED, OnConnectKilled);
    m_Connection.AddEventListener(TNetEventSystem.CONNECTION_TIMEOUT, OnConnectTimeout);
    m_Connection.AddEventListener(TNetEventSystem.DISCONNECT, OnDisConnect);
    m_Connection.AddEventListener(TNetEventSystem.LOGIN, OnLogin);
    m_Connection.AddEventListener(TNetEventSystem.HEARTBEAT, OnHeartBeat);
    m_Connection.AddEventListener(TNetEventSystem.REVERSE_HEART_TIMEOUT, OnHeartTimeout);
    m_Connection.AddEventListener(TNetEventSystem.REVERSE_HEART_WAITING, OnHeartWaiting);
    m_Connection.AddEventListener(TNetEventSystem.REVERSE_HEART_RENEW, OnHeartRenew);
    m_Connection.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, OnBroadcastMsg);
    m_Connection.AddEventListener(TNetEventRoom.ROOM_CREATION, OnCreateRoom);

    // Results arrive later through the handlers above, not as a return value.
    m_Connection.Connect(strIp, iPort);
  }

  public void DisConnect()
  {
    if (m_Connection == null)
    {
      return;
    }
    // Closing and dropping the connection makes the next Connect build a fresh TNetObject. Login
    // is reset because a new session must log in again.
    m_Connection.Close();
    m_Connection = null;
    m_bLogin = false;
  }

  public void Login(string username, string password = "")
  {
    // Nothing is sent while already logged in or before Connect; the outcome arrives through
    // OnLogin, which sets m_bLogin.
    if (m_bLogin || m_Connection == null)
    {
      return;
    }
    m_Connection.Send(new LoginRequest(username));
  }

  public void ApplyRoomList(int nGroupID, int nPage, int nPageNum, RoomDragListCmd.ListType ListType)
  {
    if(IsConnected)
    {
      GetRoomListRequest request = new GetRoomListRequest(nGroupID, nPage, nPageNum, ListType);
      this.Connection.Send(request);
    }
  }

  public void JoinRoom(int nRoomID, string password = "")
  {
    if(IsConnected)
    {
      JoinRoomRequest request = new JoinRoomRequest(nRoomID, password);
      this.Connection.Send(request);
    }
  }

  public void CreateRoom(string sRoomName, string password, int nGroupID, int nMaxPlayer, RoomCreateCmd.RoomType roomlimit, RoomCreateCmd.RoomSwitchMasterType mastertype, string comment = "")
  {
    if(IsConnected)
    {
      CreateRoomRequest request = new CreateRoomRequest(sRoomName, password, nGroupID, nMaxPlayer, roomlimit,	mastertype, comment);
      this.Connection.Send(request);
    }
  }

  public void GetRoomInfo(int room_id)
  {
    if(IsConnected)
    {
      GetRoomInfoRequest request = new GetRoomInfoRequest(room_id);
      this.Connection.Send(request);
    }
  }

  public void ChangeSeatIndex(int targetSeatIndex)
  {
    if(IsConnected)
    {
      SetUserIndexRequest request = new SetUserIndexRequest(targetSeatIndex);
      this.Connection.Send(request);
    }
  }

  public void SetRoomMaxUserCount(int max_user_count)
  {
    if(IsConnected)
    {
      SetRoomMaxUserRequest request = new SetRoomMaxUserRequest(max_user_count);
      this.Connection.Send(request);
    }
  }

  public void SetRoomGroupId(int group_id)
  {
    if(IsConnected)
    {
      SetRoomGroupIdRequest request = new SetRoomGroupIdRequest(group_id);
      this.Connection.Send(request);
    }
  }

  public void SetRoomMasterAutoChange(bool bAutoChange)
  {
    if(IsConnected)
    {
      // The request takes the switch-master setting as an enum, so true maps to auto_change and
      // false to not_auto_change.
      RoomCreateCmd.RoomSwitchMasterType iAutonChange = bAutoChange ? RoomCreateCmd.RoomSwitchMasterType.auto_change : RoomCreateCmd.RoomSwitchMasterType.not_auto_change;
      SetRoomSwitchStateRequest request = new SetRoomSwitchStateRequest(iAutonChange);
      this.Connection.Send(request);
    }
  }

  public void StartRoom()
  {
    if(IsConnected)
    {
      RoomStartRequest request = new RoomStartRequest();
      this.Connection.Send(request);
    }
  }

  public void LeaveRoom()
  {
    if(IsConnected)
    {
      LeaveRoomRequest request = new LeaveRoomRequest();
      this.Connection.Send(request);
    }
  }

  public void SetRoomVariable(TNetRoomVarType roomVarType, SFSObject sfsObj)
  {
    if(IsConnected)
    {
      SetRoomVariableRequest request = new SetRoomVariableRequest(roomVarType, sfsObj);
      this.Connection.Send(request);
    }
  }

  public void SetUserVariable(TNetUserVarType userVarType, SFSObject sfsObj)
  {
    if(IsConnected)
    {
      SetUserVariableRequest request = new SetUserVariableRequest(userVarType, sfsObj);
      this.Connection.Send(request);
    }
  }

  public void SendLockSthRequest(string key)
  {
    if(IsConnected)
    {
      LockSthRequest request = new LockSthRequest(key);
      this.Connection.Send(request);
    }
  }

  public void SendUnLockSthRequest(string key)
  {
    if(IsConnected)
    {
      UnLockSthRequest request = new UnLockSthRequest(key);
      this.Connection.Send(request);
    }
  }

	public void BroadcastMessage( SFSObject data )
	{
		if(IsConnected)
		{
      BroadcastMessageRequest request = new BroadcastMessageRequest(data);
      this.Connection.Send(request);
		}	
	}

  /// <summary>
  /// 向某一玩家发送消息
  /// </summary>
  public void SendObjectMessage( int user_id, SFSObject data )
  {
    if(IsConnected)
    {
      ObjectMessageRequest request = new ObjectMessageRequest(user_id, data);
      this.Connection.Send(request);
    }
  }

  public void SetRoomComment( int roomId, string content )
	{
		if(IsConnected)
		{
			SetRoomCommentRequest request = new SetRoomCommentRequest(roomId, content);
			this.Connection.Send(request);
		}
	}

	public void OnApplicationQuit()
	{
	  // The connection is closed when the application quits, so the link is not left open.
	  this.DisConnect();
	}

  public bool isGaming
  {
    get { return m_bGaming; }
    // This is a plain flag with no effect in this class; callers set and read it.
    set { m_bGaming = value; }
  }

  protected bool m_bGaming = false;

  public bool isLogin
  {
    get { return m_bLogin; }
    // The setter lets callers override the login flag that OnLogin, Clear and DisConnect otherwise
    // manage.
    set { m_bLogin = value; }
  }
}
