using UnityEngine;
using LitJson;
using Boomlagoon.JSON;
using BrariVex;
using System.Collections.Generic;

public class GameClient : MonoBehaviour
{
	////服务端地址
	public const string m_PlatformServerName = "_PlatformServer";
	public static string PlatformServerUrl = "http://203.0.113.10:80/gameapi/Infinity2.do";  // a host may point it elsewhere before the first GameClient; the servers below start there too
	public string m_PlatformServer = PlatformServerUrl;
	public const string m_GameServerName = "_GameServer";
	public string m_GameServer = PlatformServerUrl;
	public const string gameServerNotKeepAlive = "GameServerNotKeepAlive";

	public const string chatServerName = "ChatServer";
	public string chatServerAddress = PlatformServerUrl;
	public const string bpRankServerName = "BPRankServer";
	public string bpRankServerAddress = PlatformServerUrl;

	//游戏大数据服务器地址
	public string m_GameCollectionServer = PlatformServerUrl;	// was http://audit.gameserver.example:8081/gameapi/turboPlatform2.do; the server list sets it

	public PropUtils sProp = new PropUtils();
	
	private System.Collections.Generic.Dictionary<GameClient.DataPlatform, string> data_servers_;
	public BrariVex.ClientCrackState server_crack_state_ = BrariVex.ClientCrackState.None;
	public int serverTime = 0;

	public const float m_ProtocolTimeOut = 20.0f; //20s  有时数据多，特慢

	public enum DataPlatform
	{
		None					= 0,
		IOS						= 1,
		Android_GooglePlay		= 2,
		Android_Amazon			= 3,
		WindowsAndPhone			= 4,
	};

	public enum GetServerDataStatus
	{
		Loading		= 0,
		Timeout		= 1,
		Done		= 2,
		Error		= 3,
	};

	public System.Action<BrariVex.GameData> getUserDataOtherCallback;
	private System.Action<List<Mail>> receiveMailCallback;
	public System.Action<List<BattlePointRankData>, BattlePointRankData> getBattlePointRankCallback;
	public System.Action<string, BrariVex.Guild> getGuildCallback;
	public System.Action<BrariVex.Guild> getGuildInfoCallback;
	
	public class Protocol
	{
		public const string LOGIN = "Login";
		public const string GET_DEVICE_ID = "InfinityGetdeviceid";   //GetDeviceId
		public const string GETAPPVERSION = "InfinityGetGameVersion";   //GetAppVersion
		public const string GETUSERDATA = "InfinityGetUserData";         //GetUserData
		public const string GETUSERDATA_BYGAMECENTER = "InfinityGetUserDataByGamecenter";    //GetUserDataByGameCenter
		public const string SETUSERDATA = "InfinitySetUserData";         //SetUserData
		public const string BIND_GAMECENTER_DEVICEID = "InfinitySetGamecenter";     //BindGameCenterAndDeviceId
		
		public const string GETRANKARRAY = "InfinityRank"; 		//GetRankArray
		public const string GET_DAYKILL_RANKARRAY = "InfinityKillRank";
		public const string GET_WEEKKILL_RANKARRAY = "InfinityWeekkillRank";
		public const string GET_TRAIN_RANKARRAY = "InfinityKillMonsterRank";
		
		public const string SEND_BUY_IAP = "InfinityBuyShop";

		public const string GET_ALL_RANK_LAST_RESULT = "InfinityGetAllRankLastResult";
		
		public const string CREATE_GUILD = "CreateGuild";
		public const string UPDATE_GUILD = "UpdateGuild";
		public const string JOIN_GUILD = "JoinGuild";
		public const string LEAVE_GUILD = "LeaveGuild";
		public const string SET_MASTER = "SetMaster";
		public const string SET_MANAGER = "SetManager";
		public const string REMOVE_MANAGER = "RemoveManager";
		public const string REMOVE_MEMBER = "RemoveMember";
		public const string ADD_GUILD_SCORE = "AddGuildScore";
		public const string ADD_GUILD_PLAYER_COUNT = "AddGuildPlayerCount";
		public const string PUBLISH_RECRUIT_ADS = "PublishRecruitAds";
		public const string PUBLIC_GUILD_ANNOUNCEMENT = "PublicGuildAnnouncement";
		public const string SEARCH_GUILD = "SearchGuild";
		public const string GET_GUILD = "GetGuild";
		public const string GET_GUILD_INFO = "GetGuildInfo";
		public const string GET_SERVER_GUILD = "GetServerGuild";
		public const string JOIN_NEW_GUILD = "JoinNewGuild";
		public const string GET_GUILD_CHALLENGE_LIST = "GetGuildChallengeList";
		public const string SET_CHALLENGE_GUILD = "SetChallengeGuild";
		public const string ADD_CHALLENGE_COUNT = "AddChallengeCount";
		public const string ADD_CHALLENGE_SCORE = "AddChallengeScore";
		public const string BUY_GUILD_SHIELD = "BuyGuildShield";
		public const string GET_ADS_GUILD_LIST = "GetAdsGuildList";

		// chat
		public const string CHAT = "chat";
		public const string RECEIVE_CHAT = "listChats";

		// platoon recruit message
		public const string SEND_RECRUIT_BATTLE_MSG = "SendBattleMessage";
		public const string RECEIVE_RECRUIT_BATTLE_MSG = "ListBattleMessages";
		public const string READ_RECRUIT_BATTLE_MSG = "readBattleMessages";
		
		public const string SEND_MAIL = "send";
		public const string RECEIVE_MAIL = "ListMails";
		public const string DELETE_MAIL = "DeleteMail";
		public const string MARK_AS_READ = "MarkAsRead";
		public const string GET_GUILD_RANK = "GetGuildRank";
		public const string MANAGE_JOIN_GUILD = "ManageJoinGuild";

		public const string CHANGE_USER_NAME = "ChangeUserName";

		public const string UPDATE_BATTLE_POINT = "AddUserForce";
		public const string GET_BATTLE_POINT_RANK = "ListForceRanks";
	};

	public class ProtocolCode
	{
		public const string CODE_CreateGuild = "CreateGuildCode";
		public const string CODE_GetGuild = "GetGuildCode";
		public const string CODE_GetGuildInfo = "GetGuildInfoCode";
		public const string CODE_UpdateGuild = "UpdateGuildCode";
		public const string CODE_JoinGuild = "JoinGuildCode";
		public const string CODE_SetChallengeGuild = "SetChallengeGuildCode";
		public const string CODE_LeaveGuild  = "LeaveGuildCode";
		public const string CODE_JoinNewGuild   = "JoinNewGuildCode";
		public const string CODE_SetManager = "SetManagerCode";
		public const string CODE_RemoveManager = "RemoveManagerCode";
		public const string CODE_RemoveMember = "RemoveMemberCode";
		public const string CODE_SetMaster = "SetMasterCode";
		public const string CODE_BuyGuildShield = "BuyGuildShieldCode";
		public const string CODE_AddChallengeCount = "AddChallengeCount_Code";
		public const string CODE_AddExpansionCount	= "AddExpansionCount_Code";
		public const string CODE_GetAllRankLastResult = "GetAllRankLastResult_Code";
		
		public class CodeResult
		{
			public const string CODE_OK = "0";
			
			public const string CODE_CreateGuild_AlreadyHaveGuild = "create_inAlliance";
			public const string CODE_CreateGuild_NameExist = "create_exist";
			
			public const string CODE_GetGuild_NoGuild = "noGuild";
			public const string CODE_GetGuildInfo_NoGuild = "noGuild";
			
			public const string CODE_JoinGuild_Closed = "guildClosed";
			public const string CODE_JoinGuild_NeedVerify = "apply";
			public const string CODE_JoinGuild_OverMaxMembers = "acceptInviteJoin_noCapacity";
			public const string CODE_JoinGuild_AlreadyHaveGuild1 = "acceptInviteJoin_inAlliance";
			public const string CODE_JoinGuild_AlreadyHaveGuild2 = "applyJoin_inAlliance";
			public const string CODE_JoinGuild_NeedVerify2 = "applyJoin_applied";
			
			public const string CODE_UpdateGuild_NoGuild = "noGuild";
			public const string CODE_UpdateGuild_NotMineGuild = "updateGuild_otherGuild";
			public const string CODE_UpdateGuild_NoRight = "updateGuild_notManager";
			
			public const string CODE_LeaveGuild_NoGuild = "quit_notInAlliance";
			public const string CODE_LeaveGuild_IsMaster = "quit_isLeader";
			public const string CODE_LeaveGuild_Challenging = "quitChallengingAlliance";
			
			public const string CODE_JoinNewGuild_NewGuildClosed = "guildClosed";
			public const string CODE_JoinNewGuild_NewGuildNeedVeriry = "apply";
			public const string CODE_JoinNewGuild_OverMaxMembers = "acceptInviteJoin_noCapacity";
			public const string CODE_JoinNewGuild_AlreadyHaveGuild1 = "acceptInviteJoin_inAlliance";
			public const string CODE_JoinNewGuild_AlreadyHaveGuild2 = "applyJoin_inAlliance";
			public const string CODE_JoinNewGuild_NeedVerify2 = "applyJoin_applied" ; 
			public const string CODE_JoinNewGuild_IsLeader = "quit_isLeader";
			public const string CODE_JoinNewGuild_IsLeaderAndChallenging = "quitChallengingAlliance";
	
			public const string CODE_SetManager_NotMastsr = "appointVice_notLeader";
			public const string CODE_SetManager_NotInGuild = "appointVice_differentAlliance";
			public const string CODE_SetManager_AlreadyBeen = "appointVice_alreadyVice";
			public const string CODE_SetManager_ManagerFull = "appointVice_maxLimit";
			
			public const string CODE_RemoveManager_NotMaster = "recallVice_notLeader";
			public const string CODE_RemoveManager_TargetNotInGuild = "recallVice_differentAlliance";
			public const string CODE_RemoveManager_TargetIsNotManager = "recallVice_notVice";
			public const string CODE_RemoveManager_Self = "recallVice_recallSelf";
			
			public const string CODE_RemoveMember_RightLimit = "disbandMember_notLeader";
			public const string CODE_RemoveMember_CannotRemoveSelf = "disbandMember_disbandSelf";
			public const string CODE_RemoveMember_TargetIsNotInGuild = "disbandMember_differentAlliance";
			
			public const string CODE_SetMaster_NotMaster = "abdicate_notLeader";
			public const string CODE_SetMaster_TargetIsNotInGuild = "abdicate_differentAlliance";
			public const string CODE_SetMaster_TargetIsSelf = "abdicate_self";
			
			public const string CODE_BuyGuildShield_Challenging = "allianceInChallenging";

			public const string CODE_AddChallengeCount_ChallengeEnd = "challengeEnd";
			public const string CODE_AddChallengeCount_ChallengeCountFull = "maxBuyChallengeCount";

			public const string CODE_AddExpansionCount_MaxCount = "";
			
			public const string CODE_SetChallengeGuild_Protecting = "allianceProtecting";
			public const string CODE_SetChallengeGuild_ToBusy = "challengeToBusy";
			public const string CODE_SetChallengeGuild_BeChallenged = "alreadyBeChallenged";
			public const string CODE_SetChallengeGuild_TooWeak = "challengeTooWeak";
		};
	};
	
	public class ProtocolStatusKey
	{
		public const string cntPS_CreateGuild = "CreateGuild_Status";
		public const string cntPS_UpdateGuild = "UpdateGuild_Status";
		public const string cntPS_JoinGuild = "JoinGuild_Status";
		public const string cntPS_LeaveGuild = "LeaveGuild_Status";
		public const string cntPS_SetMaster = "SetMaster_Status";
		public const string cntPS_SetManager = "SetManager_Status";
		public const string cntPS_RemoveManager = "RemoveManager_Status";
		public const string cntPS_RemoveMember = "RemoveMember_Status";
		public const string cntPS_AddGuildScore = "AddGuildScore_Status";
		public const string cntPS_AddGuildPlayerCount = "AddGuildPlayerCount_Status";
		public const string cntPS_PublishRecruitAds = "PublishRecruitAds_Status";
		public const string cntPS_PublicGuildAnnouncement = "PublicGuildAnnouncement_Status";
		public const string cntPS_SearchGuild = "SearchGuild_Status";
		public const string cntPS_GetGuild = "GetGuild_Status";
		public const string cntPS_GetGuildInfo = "GetGuildInfo_Status";
		public const string cntPS_GetGuildInfo_ForSearchedGuild = "GetGuildInfo_ForSearchedGuild_Status";
		public const string cntPS_GetServerGuild = "GetServerGuild_Status";
		public const string cntPS_JoinNewGuild = "JoinNewGuild_Status";
		public const string cntPS_GetGuildChallengeList = "getGuildChallengeList_Status";
		public const string cntPS_SetChallengeGuild = "setChallengeGuild_Status";
		public const string cntPS_AddChallengeCount = "AddChallengeCount_Status";
		public const string cntPS_AddChallengeScore = "AddChallengeScore_Status";
		public const string cntPS_BuyGuildShield = "BuyGuildShield_Status";
		public const string cntPS_GetAdsGuildList = "GetAdsGuildList_Status";
		public const string cntPS_ReceiveMail = "cntPS_ReceiveMail";
		public const string cntPS_ReceiveChat = "cntPS_ReceiveChat";

		// platoon recruit message
		public const string cntPS_ReceiveRecruitBattleMsg = "cntPS_ReceiveReceiveRecruitBattleMsg";

		//排行榜
		public const string cntPS_GetGuildRank  =  "cntPS_GetGuildRank";
 	};
	// 排行榜 	
	public class GetRankUserList_Result
	{
		public int code = 1;
		
	    public   List<RankUserInfo> leaderboards = new List<RankUserInfo>();
	    public  int myrank;
	    public  int myscore;
	    public  long endTime;
	}
	public class RankUserInfo
	{
	    public   string deviceid;
	    public   string username;
	    public   int score;
	    public   string avatarid;

		public float  mykdvalue;
	}	
	//挑战帮派查询返回结果
	public class ChallengeGuildInfo
	{
		public string otherGuildUUID;
		public int   iPlayMode;
		public int   iScoreRule;
		public int   iMaxChallengeCount;
		public int   iOurScore;
		public int   iOtherScore;
		public long  lEndTime;		
		public string challengeGuildId;
	}
	public GetRankUserList_Result RankUserList_Result = new GetRankUserList_Result();
	public GetRankUserList_Result DayKillRankUserList_Result = new GetRankUserList_Result();
	public GetRankUserList_Result WeekKillRankUserList_Result = new GetRankUserList_Result();
	public GetRankUserList_Result TrainRankUserList_Result = new GetRankUserList_Result();
	
	////////////////////////////////////////////ServerDeviceID/////////////////////////
	public string m_ServerDeviceID = string.Empty;
	
	//-------------------------------------------------------------
	private static GameClient sInstance = null;
	private string m_EncryptKey = string.Empty;

	public void SetDataPlatforms(
		System.Collections.Generic.Dictionary<GameClient.DataPlatform, string> data_servers)
	{
		data_servers_ = new System.Collections.Generic.Dictionary<DataPlatform, string>();
		data_servers_ = data_servers;

		foreach (GameClient.DataPlatform platform in data_servers_.Keys)
		{
			string platform_string = platform.ToString();
			HttpClient.Instance().AddServer(platform_string, 
					                        data_servers_[platform], 
					                        m_ProtocolTimeOut,
					                        m_EncryptKey);
		}
	}

	public string GetDataServerOfPlatform(GameClient.DataPlatform platform)
	{
		string server = string.Empty;

		if (data_servers_.ContainsKey(platform))
		{
			server = data_servers_[platform];
		}

		return server;
	}

	public static GameClient.DataPlatform GetCurrentPlatform()
	{
		GameClient.DataPlatform platform = GameClient.DataPlatform.IOS;
        #if UNITY_EDITOR
            platform = GameClient.DataPlatform.Android_GooglePlay;
        #elif UNITY_IOS
            platform = GameClient.DataPlatform.IOS;
        #elif UNITY_ANDROID
            platform = GameClient.DataPlatform.Android_GooglePlay;
        #else

		#endif
		return platform;
	}

	public static GameClient Instance()
	{
		if (sInstance == null)
		{
			GameObject gameClientObj = new GameObject("_GameClient");
			gameClientObj.transform.position = Vector3.zero;
			gameClientObj.transform.rotation = Quaternion.identity;
			DontDestroyOnLoad(gameClientObj);
			
			sInstance = (GameClient)gameClientObj.AddComponent(typeof(GameClient));
		}
		
		return sInstance;
	}
	
	void Awake()
	{
		m_EncryptKey = ConfigManager.Instance().GetDataConfig().GetHttpProtocolEncryptKey();

		//Client URL
		HttpClient.Instance().AddServer(m_PlatformServerName, m_PlatformServer, m_ProtocolTimeOut,m_EncryptKey);
		HttpClient.Instance().AddServer(m_GameServerName, m_GameServer, m_ProtocolTimeOut,m_EncryptKey);
		HttpClient.Instance().AddServer(chatServerName, chatServerAddress, m_ProtocolTimeOut,m_EncryptKey);
		HttpClient.Instance().AddServer(bpRankServerName, bpRankServerAddress, m_ProtocolTimeOut,m_EncryptKey);
	}
	
	public static bool HasInstance()
	{
		return sInstance != null;
	}
	
	public void SetPlatformServer(string platformServerAddress)
	{
		m_PlatformServer = platformServerAddress;
		HttpClient.Instance().AddServer(m_PlatformServerName, m_PlatformServer, m_ProtocolTimeOut, m_EncryptKey);
	}
	
	public void SetGameServer(string gameServerAddress)
	{
		m_GameServer = gameServerAddress;
		HttpClient.Instance().AddServer(m_GameServerName, m_GameServer, m_ProtocolTimeOut, m_EncryptKey);
		HttpClient.Instance().AddServer(gameServerNotKeepAlive, m_GameServer, m_ProtocolTimeOut, m_EncryptKey);
	}

	public void SetChatServer(string address)
	{
		chatServerAddress = address;
		HttpClient.Instance().AddServer(chatServerName, chatServerAddress, m_ProtocolTimeOut, m_EncryptKey);
	}

	public void SetBPRankServer(string address)
	{
		bpRankServerAddress = address;
		HttpClient.Instance().AddServer(bpRankServerName, bpRankServerAddress, m_ProtocolTimeOut, m_EncryptKey);
	}

	public void SetGameCollectionServer(string gameCollectionServerAddr)
	{
		m_GameCollectionServer = gameCollectionServerAddr;
	}
	
	//-------------------------------------------------------------
	//每帧
	private void Update()
	{
		HttpClient.Instance().HandleResponse();
	}
	
	//-------------------------------------------------------------
	//连接到服务器1
	public void SendJsonToPlatformServer(string action, string strRequestJson, string param, string strCallbackFunc)
	{
		HttpClient.Instance().SendRequest(
			m_PlatformServerName,
			action,
			strRequestJson,
			this.gameObject.name, 
			this.GetType().Name,
			strCallbackFunc,
			param
		);
	}

	//连接到服务器2
	public void SendJsonToGameServer(string action, string strRequestJson, string param, string strCallbackFunc)
	{
		HttpClient.Instance().SendRequest(
			m_GameServerName,
			action, 
			strRequestJson,
			this.gameObject.name, 
			this.GetType().Name,
			strCallbackFunc,
			param
		);
	}

	//连接到服务器3
	public void SendJsonToGameServer(GameClient.DataPlatform platform, string action, string strRequestJson, string param, string strCallbackFunc)
	{
		string platform_string = platform.ToString();

		HttpClient.Instance().SendRequest(
			platform_string,
			action, 
			strRequestJson,
			this.gameObject.name, 
			this.GetType().Name,
			strCallbackFunc,
			param
			);
	}
	
	public void SendJsonToGameServerNotKeepAlive(string action, string strRequestJson, string param, string strCallbackFunc)
	{
		HttpClient.Instance().SendRequest(
			gameServerNotKeepAlive,
			action,
			strRequestJson,
			this.gameObject.name,
			this.GetType().Name,
			strCallbackFunc,
			param,
			false
			);
	}

	//连接到聊天服务器
	public void SendJsonToChatServer(string action, string strRequestJson, string param, string strCallbackFunc)
	{
		HttpClient.Instance().SendRequest(
			chatServerName,
			action, 
			strRequestJson,
			this.gameObject.name, 
			this.GetType().Name,
			strCallbackFunc,
			param
			);
	}
	
	//连接到战力服务器
	public void SendJsonToBPRankServer(string action, string strRequestJson, string param, string strCallbackFunc)
	{
		HttpClient.Instance().SendRequest(
			bpRankServerName,
			action, 
			strRequestJson,
			this.gameObject.name, 
			this.GetType().Name,
			strCallbackFunc,
			param
			);
	}
	
	//-------------------------------------------------------------
	//登录到服务器
	public void Login(string device_id, string nick_name)
	{
		sProp.SetProp("LoginStatus", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = device_id;
		jsBasicHashtable["nickname"] = nick_name;
		jsBasicHashtable["appname"]  = "callofminiinfinity";
	
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.LOGIN, jsonSendTestLogin, null, "Login_Response");
	}
	
	public void Login_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("LoginStatus", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("LoginStatus", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("LoginStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			try
			{
				JSONObject loginJSON = JSONObject.Parse(response);
				int code = (int)loginJSON.GetNumber("code");
				
				if (code == 0)
				{
					GameApp.GetInstance().GetGameData().UUID = loginJSON.GetString("uuid");
					sProp.SetProp("LoginStatus", (int)GetServerDataStatus.Done);
				}
				else
				{
					sProp.SetProp("LoginStatus", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
			}
		}
	}

	//-------------------------------------------------------------
	//获取游戏版本
	public void GetAppVersion()
	{
		sProp.SetProp("GetAppVersionStatus", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["uuid"] = GameApp.GetInstance().GetGameData().UUID;
        jsBasicHashtable["version"] = "2.6";
	
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GETAPPVERSION, jsonSendTestLogin, null, "GetAppVersion_Response");
	}
	
	public void GetAppVersion_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetAppVersionStatus", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetAppVersionStatus", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetAppVersionStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetAppVersionStatus", (int)GetServerDataStatus.Done);
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			try
			{
				int code = (int)returnJSON.GetNumber("code");
				
				if (code == 0)
				{
					string version = returnJSON.GetString("version");
					
					double server_time = returnJSON.GetNumber("servertime");
					long serverTime = (long)server_time / 1000;
                    
					long nowTime = Utils.getNowIntervalSeconds ();
                    double diffSec = serverTime - nowTime;
					PlayerPrefs.SetInt("DiffTime", (int)diffSec);
					
					sProp.SetProp("ServerAppVersion", version);
				}
				else
				{
					sProp.SetProp("GetAppVersionStatus", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
				sProp.SetProp("ServerAppVersion", "2.6");
			}
		}
	}

	//-------------------------------------------------------------
	//获取设备ID
	public void GetDeviceId()
	{
		sProp.SetProp("GetDeviceIdStatus", 0);   //Sending;
		
		//获取本地设备ID
		string deviceId = MiscPlugin.GetMacAddr();
		
		string deviceId2 = string.Empty;
	
		// send request
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();

		jsBasicHashtable["deviceId"] = deviceId;
		jsBasicHashtable["deviceId2"] = deviceId2;

		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_DEVICE_ID, jsonSendTestLogin, null, "GetDeviceId_Response");
	}

	public void GetDeviceId_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetDeviceIdStatus", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetDeviceIdStatus", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetDeviceIdStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetDeviceIdStatus", (int)GetServerDataStatus.Done);
			JSONObject returnJSON = JSONObject.Parse(response);
			
			try
			{
				int code = (int)returnJSON.GetNumber("code");

				if (code == 0)
				{
					string oldDeviceId = returnJSON.GetString("oldDeviceId");
					
					m_ServerDeviceID = oldDeviceId;
				}
				else
				{
					sProp.SetProp("GetDeviceIdStatus", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
				sProp.SetProp("GetDeviceIdStatus", (int)GetServerDataStatus.Error);
			}
		}
	}
	
	//-------------------------------------------------------------
	//GetUserData
	public void GetUserData()
	{
		sProp.SetProp("GetUserDataStatus", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;

		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GETUSERDATA, jsonSendTestLogin, null, "GetUserData_Response");
	}
	
	//return data
    // {"normal":"-5","version":"2.4","force":400,"data":"...","gamecenterid":"...","msg":"success","code":0}
	public void GetUserData_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetUserDataStatus", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetUserDataStatus", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetUserDataStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			sProp.SetProp("GetUserDataStatus", (int)GetServerDataStatus.Done);
			server_crack_state_ = BrariVex.ClientCrackState.None;
			try
			{
				int code = (int)returnJSON.GetNumber("code");
				if (code == 0)
				{
					if (returnJSON.ContainsKey("normal"))
					{
						server_crack_state_ = ((int.Parse(returnJSON.GetString("normal")) < 0 ) ? BrariVex.ClientCrackState.Cracked : BrariVex.ClientCrackState.Normal);
					}
				
					if (returnJSON.ContainsKey("dayrank"))
					{
						int dayRank = (int)returnJSON.GetNumber("dayrank");
						sProp.SetProp("DayRank", dayRank);
					}

					if (returnJSON.ContainsKey("weekrank"))
					{
						int weekRank = (int)returnJSON.GetNumber("weekrank");
						sProp.SetProp("WeakRank", weekRank);
					}

					if (returnJSON.ContainsKey("weekscore"))
					{
						int weekScore = (int)returnJSON.GetNumber("weekscore");
						sProp.SetProp("WeakScore", weekScore); 
					}

					if (returnJSON.ContainsKey("killrank"))
					{
						int killRank = (int)returnJSON.GetNumber("killrank");
						sProp.SetProp("DayKillRank", killRank);
					}

					if (returnJSON.ContainsKey("killrankscore"))
					{
						int killrankscore = (int)returnJSON.GetNumber("killrankscore");
						sProp.SetProp("DayKillRankScore", killrankscore); 
					}

					if (returnJSON.ContainsKey("weekkillrank"))
					{
						int weekkillrank = (int)returnJSON.GetNumber("weekkillrank");
						sProp.SetProp("WeekKillRank", weekkillrank);
					}

					if (returnJSON.ContainsKey("weekkillrankscore"))
					{
						int weekkillrankscore = (int)returnJSON.GetNumber("weekkillrankscore");
						sProp.SetProp("WeekKillRankScore", weekkillrankscore);  
					}
					
					if (returnJSON.ContainsKey("killmonsterrank"))
					{
						int killmonsterrank = (int)returnJSON.GetNumber("killmonsterrank");
						sProp.SetProp("TrainRank", killmonsterrank); 
					}

					if (returnJSON.ContainsKey("killmonsterscore"))
					{
						int killmonsterscore = (int)returnJSON.GetNumber("killmonsterscore");
						sProp.SetProp("TrainRankScore", killmonsterscore); 
					}
					
					if (returnJSON.ContainsKey("nowTime"))
					{
					    double server_time = returnJSON.GetNumber("nowTime");
						long serverTime = (long)server_time / 1000;
						long nowTime = Utils.getNowIntervalSeconds ();
		                double diffSec = serverTime - nowTime;
						PlayerPrefs.SetInt("DiffTime", (int)diffSec);  
					}

					string strGameCenterID = string.Empty;
					if (returnJSON.ContainsKey("gamecenterid"))
					{
						strGameCenterID = returnJSON.GetString("gamecenterid");
						sProp.SetProp("UserGameCenterID", strGameCenterID);  
					}

					if (returnJSON.ContainsKey( "score"))
					{
						int   myscore   = (int)returnJSON.GetNumber( "score");
						sProp.SetProp( "MyScore", myscore);
					}

					if (returnJSON.ContainsKey( "shop"))
					{
						JSONArray jsonArray = returnJSON.GetArray("shop");
						sProp.SetProp( "IapLimitBuyInfo", jsonArray);
					}
					
					string userData = returnJSON.GetString( "data");
					sProp.SetProp("UserData", userData); 
					
					if (returnJSON.ContainsKey("force"))
					{
						GameApp.GetInstance().GetGameData().bp = (int)returnJSON["force"].Number;
					}
					try
					{
						string out_text = Utils.DecryptData(userData, 
							ConfigManager.Instance().GetDataConfig().GetGameDataEncryptKey());						
					}
					catch (System.Exception)
					{
					}
				}
				else
				{
					sProp.SetProp("GetUserDataCode", code);
					
					if (code == 2) //用户不存在
					{
					}
					
					sProp.SetProp("GetUserDataStatus", (int)GetServerDataStatus.Error);
				}
				
				sProp.SetProp("GetUserDataCode", code);
			}
			catch(System.Exception)
			{
			}
		}
	}
	
	//-------------------------------------------------------------
	//SetUserData
	public void SetUserData(int delta_glory=0,int delta_kill_score=0, int delta_point=0,
		bool bClearLastRank=false, bool bClearDailyKillRank=false, bool bClearWeekKillRank=false, bool bClearTrainRank=false)
	{
		bool is_cracked = GameApp.GetInstance().GetGameData().IsLocalCrackedUser();
		int status = (is_cracked)?(int)BrariVex.ClientCrackState.Cracked:(int)BrariVex.ClientCrackState.Normal;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["status"]   = status;
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["nickname"] = GameApp.GetInstance().GetGameData().NetPlayerName;
		jsBasicHashtable["level"]    = (int)GameApp.GetInstance().GetGameData().Level;
		jsBasicHashtable["kdvalue"]  = GameApp.GetInstance().GetGameData().GetKDValue().ToString();
		jsBasicHashtable["crystal"]  = GameApp.GetInstance().GetGameData().Crystal;
		jsBasicHashtable["gold"]     = GameApp.GetInstance().GetGameData().Gold;
		jsBasicHashtable["killcount"] = GameApp.GetInstance().GetGameData().TotalKillCount.Get();
		jsBasicHashtable["wincount "]   = GameApp.GetInstance().GetGameData().TotalWinBattleCount.Get();
		jsBasicHashtable["iapTotal"] = GameApp.GetInstance().GetGameData().IapBuyTotalValue.ToString();
		jsBasicHashtable["country"] = GameApp.GetInstance().GetGameData().CountryName;
			
		if(bClearLastRank)
		{
			jsBasicHashtable["dayrank"] = 0;
			jsBasicHashtable["weekrank"] = 0;
		}

		if(bClearDailyKillRank)
		{
			jsBasicHashtable["killrank"] = 0;
		}
		
		if(bClearWeekKillRank)
		{
			jsBasicHashtable["weekkillrank"] = 0;
		}

		if(bClearTrainRank)
		{
			jsBasicHashtable["kmrank"] = 0;
		}
			
		BrariVex.Avatar.AvatarType avtType = GameApp.GetInstance().GetGameData().GetCurAvatar().AvtType;
		jsBasicHashtable["avatarid"] = (int)avtType;
		
		if(delta_glory > 0)
		{
			jsBasicHashtable["score"]     = delta_glory;
		}

		if(delta_kill_score > 0)
		{
			jsBasicHashtable["killnum"]     = delta_kill_score;
		}

		if(delta_point > 0)
		{
			jsBasicHashtable["kmscore"]     = delta_point;
		}
			
		jsBasicHashtable["data"]     = GameApp.GetInstance().GetGameData().GetDataToString();
			
		string jsonSingleUserData = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServerNotKeepAlive(Protocol.SETUSERDATA, jsonSingleUserData, null, "SetUserData_Response");
	}
	
	//return data
	public void SetUserData_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
		}
		else if(!string.IsNullOrEmpty(response))
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			try
			{
				int code = (int)returnJSON.GetNumber("code");
				
				if (code == 0)
				{
					if (returnJSON.ContainsKey( "score"))
					{
						int   myscore   = (int)returnJSON.GetNumber( "score");
						sProp.SetProp( "MyScore", myscore);
					}

					if (returnJSON.ContainsKey("nowTime"))
					{
					    double server_time = returnJSON.GetNumber("nowTime");
						long serverTime = (long)server_time / 1000;
						long nowTime = Utils.getNowIntervalSeconds ();
		                double diffSec = serverTime - nowTime;
						PlayerPrefs.SetInt("DiffTime", (int)diffSec);  
					}

					if (returnJSON.ContainsKey( "shop"))
					{
						JSONArray jsonArray = returnJSON.GetArray("shop");
						sProp.SetProp( "IapLimitBuyInfo", jsonArray);
					}
				}
			}
			catch(System.Exception)
			{
			}
		}
	}
	
	//-------------------------------------------------------------
	//GetUserDataByGameCenter
	public void GetUserDataByGameCenter(string gamecenterid)
	{
		sProp.SetProp("GetUserDataByGameCenterStatus", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["gamecenterid"] = gamecenterid;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GETUSERDATA_BYGAMECENTER, jsonSendTestLogin, null, "GetUserDataByGameCenter_Response");
	}
	
	//return data
	public void GetUserDataByGameCenter_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetUserDataByGameCenterStatus", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetUserDataByGameCenterStatus", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetUserDataByGameCenterStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			sProp.SetProp("GetUserDataByGameCenterStatus", (int)GetServerDataStatus.Done);
			try
			{
				int code = (int)returnJSON.GetNumber("code");
				
				if (code == 0)
				{
					if (returnJSON.ContainsKey("dayrank"))
					{
						int dayRank = (int)returnJSON.GetNumber("dayrank");
						sProp.SetProp("DayRank", dayRank);
					}
					
					if (returnJSON.ContainsKey("weekrank"))
					{
						int weekRank = (int)returnJSON.GetNumber("weekrank");
						sProp.SetProp("WeakRank", weekRank);
					}
					
					if (returnJSON.ContainsKey("weekscore"))
					{
						int weekScore = (int)returnJSON.GetNumber("weekscore");
						sProp.SetProp("WeakScore", weekScore); 
					}
					
					string strGameCenterID = string.Empty;
					if (returnJSON.ContainsKey("gamecenterid"))
					{
						strGameCenterID = returnJSON.GetString("gamecenterid");
						sProp.SetProp("UserGameCenterID", strGameCenterID);  
					}
					
					string userData = returnJSON.GetString( "data");
					sProp.SetProp("UserData", userData);
					if (returnJSON.ContainsKey("force"))
					{
						GameApp.GetInstance().GetGameData().bp = (int)returnJSON["force"].Number;
					}
				}
				else
				{
					sProp.SetProp("GetUserDataByGameCenterStatus", (int)GetServerDataStatus.Error);
				}
				
				sProp.SetProp("GetUserDataByGameCenterCode", code);
			}
			catch(System.Exception)
			{
			}
		}
	}	
	
	//-------------------------------------------------------------
	//获取其他玩家数据
	public void GetUserDataOther(string deviceid, GameClient.DataPlatform platform = 0)
	{
		sProp.SetProp("GetUserDataOtherStatus", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = deviceid;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		
		bool same_platform = true;
		if ((platform == 0) || (platform == GetCurrentPlatform()))
		{
			same_platform = true;
		}
		else
		{
			same_platform = false;
		}
		
		if (same_platform == true)
		{
			SendJsonToGameServer(Protocol.GETUSERDATA, 
				jsonSendTestLogin, deviceid, "GetUserDataOther_Response");
		}
		else
		{
			SendJsonToGameServer(platform, Protocol.GETUSERDATA, 
				jsonSendTestLogin, deviceid, "GetUserDataOther_Response");
		}
	}
	
	// return json {"normal":"-5","version":"2.4","force":400,"data":"...","gamecenterid":"...","msg":"success","code":0}
	public void GetUserDataOther_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetUserDataOtherStatus", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetUserDataOtherStatus", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetUserDataOtherStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			sProp.SetProp("GetUserDataOtherStatus", (int)GetServerDataStatus.Done);
			try
			{
				int code = (int)returnJSON.GetNumber("code");
				
				if (code == 0)
				{
					string strGameCenterID = returnJSON.GetString("gamecenterid");
					sProp.SetProp("OtherUserGameCenterID", strGameCenterID);  
					
					string userData = returnJSON.GetString("data");
					sProp.SetProp("OtherUserData", userData);
					
					if(null != getUserDataOtherCallback)
					{
						GameData oldOtherData = new GameData();
						oldOtherData.Init();
						oldOtherData.LoadData(userData);
						oldOtherData.DeviceID = param;
						
						if (returnJSON.ContainsKey("force"))
						{
							oldOtherData.bp = (int)returnJSON["force"].Number;
						}
						
						JSONObject guildObj = returnJSON.GetObject("guild");
						if (guildObj != null && guildObj.ContainsKey("guild_uuid"))
						{
							if (oldOtherData.Guild == null)
							{
								oldOtherData.Guild = new BrariVex.Guild();
							}
							oldOtherData.Guild.ID = guildObj.GetString("guild_uuid");
							oldOtherData.Guild.Name = guildObj.GetString("guild_name");
							oldOtherData.Guild.Level = (int)guildObj.GetNumber("guild_level");
							oldOtherData.Guild.m_iGuildIconIndex = int.Parse(guildObj.GetString("guild_icon_index"));
							oldOtherData.Guild.m_iGuildIconColorIndex = int.Parse(guildObj.GetString("guild_icon_color_index"));
							oldOtherData.Guild.m_iGuildIconBgIndex = int.Parse(guildObj.GetString("guild_iconbg_index"));
							oldOtherData.Guild.m_iGuildIconBgColorIndex = int.Parse(guildObj.GetString("guild_iconbg_color_index"));
						}
						
						getUserDataOtherCallback(oldOtherData);
					}
				}
				else
				{
					sProp.SetProp("GetUserDataOtherStatus", (int)GetServerDataStatus.Error);
				}
				
				sProp.SetProp("GetUserDataOtherCode", code);
			}
			catch(System.Exception)
			{
			}
		}
	}
	
	//-------------------------------------------------------------
	//BindGameCenterAndDeviceId
	public void BindGameCenterAndDeviceId(string deviceId, string gamecenterId)
	{
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = deviceId;
		jsBasicHashtable["gamecenterid"] = gamecenterId;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.BIND_GAMECENTER_DEVICEID, jsonSendTestLogin, null, "BindGameCenterAndDeviceId_Response");
	}
	
	//return data
	public void BindGameCenterAndDeviceId_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("BindGameCenterAndDeviceIdStatus", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			try
			{
				if (returnJSON.ContainsKey("code"))
				{
					int code = (int)returnJSON.GetNumber("code");
					if (code == 0)
					{
						sProp.SetProp("BindGameCenterAndDeviceIdStatus", (int)GetServerDataStatus.Done);
					}
					else
					{
					}
				}
			}
			catch(System.Exception)
			{
			}
		}
	}
	
	//-------------------------------------------------------------
	//GetRankArray
	public void GetRankArray()
	{
		sProp.SetProp("GetRankArray_Status", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
	
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GETRANKARRAY, jsonSendTestLogin, null, "GetRankArray_Response");
	}
	
	//return data
	public void GetRankArray_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetRankArray_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			RankUserList_Result = new GetRankUserList_Result();
			RankUserList_Result.code = (int)returnJSON.GetNumber("code");
			RankUserList_Result.myrank = (int)returnJSON.GetNumber("myrank");
			RankUserList_Result.myscore = (int)returnJSON.GetNumber("myscore");
			RankUserList_Result.endTime = (long)returnJSON.GetNumber("endTime");
			
			List<RankUserInfo> leaderboardsTemp = new List<RankUserInfo>();
			Boomlagoon.JSON.JSONArray jsonArray = returnJSON.GetArray("leaderboards");
			for (int i = 0; i < jsonArray.Length; i++)
			{
				Boomlagoon.JSON.JSONValue obj = jsonArray[i];
				RankUserInfo rankUserInfo = new RankUserInfo();
				rankUserInfo.deviceid = obj.Obj.GetString("deviceid");
				rankUserInfo.username = obj.Obj.GetString("username");
				rankUserInfo.score = (int)obj.Obj.GetNumber("score");
				rankUserInfo.avatarid = obj.Obj.GetString("avatarid");
				leaderboardsTemp.Add(rankUserInfo);
			}
			RankUserList_Result.leaderboards = leaderboardsTemp;
			if (RankUserList_Result != null)
			{
				if (RankUserList_Result.code == 0)
				{
					sProp.SetProp("GetRankArray_Status", (int)GetServerDataStatus.Done);
				}
				else
				{
					sProp.SetProp("GetRankArray_Status", (int)GetServerDataStatus.Error);
				}
			}
			else
			{
				sProp.SetProp("GetRankArray_Status", (int)GetServerDataStatus.Error);
			}
		}
	}
	
	public void GetDayKillRankArray()
	{
		sProp.SetProp("GetDayKillRankArray_Status", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
	
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_DAYKILL_RANKARRAY, jsonSendTestLogin, null, "GetDayKillRankArray_Response");
	}
	
	//return data
	public void GetDayKillRankArray_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetDayKillRankArray_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetDayKillRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetDayKillRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			DayKillRankUserList_Result = new GetRankUserList_Result();
			DayKillRankUserList_Result.code = (int)returnJSON.GetNumber("code");
			DayKillRankUserList_Result.myrank = (int)returnJSON.GetNumber("myrank");
			DayKillRankUserList_Result.myscore = (int)returnJSON.GetNumber("myscore");
			DayKillRankUserList_Result.endTime = (long)returnJSON.GetNumber("endTime");
			
			List<RankUserInfo> leaderboardsTemp = new List<RankUserInfo>();
			Boomlagoon.JSON.JSONArray jsonArray = returnJSON.GetArray("leaderboards");
			for (int i = 0; i < jsonArray.Length; i++)
			{
				Boomlagoon.JSON.JSONValue obj = jsonArray[i];
				RankUserInfo rankUserInfo = new RankUserInfo();
				rankUserInfo.deviceid = obj.Obj.GetString("deviceid");
				rankUserInfo.username = obj.Obj.GetString("username");
				rankUserInfo.score = (int)obj.Obj.GetNumber("score");
				rankUserInfo.avatarid = obj.Obj.GetString("avatarid");
				rankUserInfo.mykdvalue = (float)obj.Obj.GetNumber("kdvalue");
				leaderboardsTemp.Add(rankUserInfo);
			}
			DayKillRankUserList_Result.leaderboards = leaderboardsTemp;
			if (DayKillRankUserList_Result != null)
			{
				if (DayKillRankUserList_Result.code == 0)
				{
					sProp.SetProp("GetDayKillRankArray_Status", (int)GetServerDataStatus.Done);
				}
				else
				{
					sProp.SetProp("GetDayKillRankArray_Status", (int)GetServerDataStatus.Error);
				}
			}
			else
			{
				sProp.SetProp("GetDayKillRankArray_Status", (int)GetServerDataStatus.Error);
			}
		}
	}
	
	//-------------------------------
	public void GetWeekKillRankArray()
	{
		sProp.SetProp("GetWeekKillRankArray_Status", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
	
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_WEEKKILL_RANKARRAY, jsonSendTestLogin, null, "GetWeekKillRankArray_Response");
	}
	
	//return data
	public void GetWeekKillRankArray_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetWeekKillRankArray_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetWeekKillRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetWeekKillRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			WeekKillRankUserList_Result = new GetRankUserList_Result();
			WeekKillRankUserList_Result.code = (int)returnJSON.GetNumber("code");
			WeekKillRankUserList_Result.myrank = (int)returnJSON.GetNumber("myrank");
			WeekKillRankUserList_Result.myscore = (int)returnJSON.GetNumber("myscore");
			WeekKillRankUserList_Result.endTime = (long)returnJSON.GetNumber("endTime");
			
			List<RankUserInfo> leaderboardsTemp = new List<RankUserInfo>();
			Boomlagoon.JSON.JSONArray jsonArray = returnJSON.GetArray("leaderboards");
			for (int i = 0; i < jsonArray.Length; i++)
			{
				Boomlagoon.JSON.JSONValue obj = jsonArray[i];
				RankUserInfo rankUserInfo = new RankUserInfo();
				rankUserInfo.deviceid = obj.Obj.GetString("deviceid");
				rankUserInfo.username = obj.Obj.GetString("username");
				rankUserInfo.score = (int)obj.Obj.GetNumber("score");
				rankUserInfo.avatarid = obj.Obj.GetString("avatarid");
				rankUserInfo.mykdvalue = (float)obj.Obj.GetNumber("kdvalue");
				leaderboardsTemp.Add(rankUserInfo);
			}
			WeekKillRankUserList_Result.leaderboards = leaderboardsTemp;
			if (WeekKillRankUserList_Result != null)
			{
				if (WeekKillRankUserList_Result.code == 0)
				{
					sProp.SetProp("GetWeekKillRankArray_Status", (int)GetServerDataStatus.Done);
				}
				else
				{
					sProp.SetProp("GetWeekKillRankArray_Status", (int)GetServerDataStatus.Error);
				}
			}
			else
			{
				sProp.SetProp("GetWeekKillRankArray_Status", (int)GetServerDataStatus.Error);
			}
		}
	}	
	
	//-------------------------------
	public void GetTrainRankArray()
	{
		sProp.SetProp("GetTrainRankArray_Status", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
	
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_TRAIN_RANKARRAY, jsonSendTestLogin, null, "GetTrainRankArray_Response");
	}
	
	//return data
	public void GetTrainRankArray_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetTrainRankArray_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetTrainRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetTrainRankArray_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			TrainRankUserList_Result = new GetRankUserList_Result();
			TrainRankUserList_Result.code = (int)returnJSON.GetNumber("code");
			TrainRankUserList_Result.myrank = (int)returnJSON.GetNumber("myrank");
			TrainRankUserList_Result.myscore = (int)returnJSON.GetNumber("myscore");
			TrainRankUserList_Result.endTime = (long)returnJSON.GetNumber("endTime");
			
			List<RankUserInfo> leaderboardsTemp = new List<RankUserInfo>();
			Boomlagoon.JSON.JSONArray jsonArray = returnJSON.GetArray("leaderboards");
			for (int i = 0; i < jsonArray.Length; i++)
			{
				Boomlagoon.JSON.JSONValue obj = jsonArray[i];
				RankUserInfo rankUserInfo = new RankUserInfo();
				rankUserInfo.deviceid = obj.Obj.GetString("deviceid");
				rankUserInfo.username = obj.Obj.GetString("username");
				rankUserInfo.score = (int)obj.Obj.GetNumber("score");
				rankUserInfo.avatarid = obj.Obj.GetString("avatarid");
				leaderboardsTemp.Add(rankUserInfo);
			}
			TrainRankUserList_Result.leaderboards = leaderboardsTemp;
			if (TrainRankUserList_Result != null)
			{
				if (TrainRankUserList_Result.code == 0)
				{
					sProp.SetProp("GetTrainRankArray_Status", (int)GetServerDataStatus.Done);
				}
				else
				{
					sProp.SetProp("GetTrainRankArray_Status", (int)GetServerDataStatus.Error);
				}
			}
			else
			{
				sProp.SetProp("GetTrainRankArray_Status", (int)GetServerDataStatus.Error);
			}
		}
	}

	//-----------------------------------------
	public void SendBuyIapEvent(string id)
	{
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["itemId"] = id;

		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.SEND_BUY_IAP, jsonSendTestLogin, null, null);
	}

	//--------------------------------------------
	public int GetLimitBuyLeftCount(int itemId)
	{
		int leftCount = 0;
		object limitBuyInfo = sProp.GetObject("IapLimitBuyInfo");
		//[{"id":10002,"count":9,"statue":0},{"id":10003,"count":19,"statue":0}]
		if (limitBuyInfo != null)
		{
			JSONArray jsonArray = limitBuyInfo as JSONArray;
			foreach (JSONValue obj in jsonArray)
			{
				JSONObject jsonObj = JSONObject.Parse(obj.ToString());
				int tmpId = (int)jsonObj.GetNumber("id");
				
				if (tmpId == itemId)
				{
					int failed_count = (int)jsonObj.GetNumber("count");
					int success_count = (int)jsonObj.GetNumber("statue");
					leftCount = Mathf.Max(failed_count, success_count);
					leftCount = (leftCount <= 0)?0:leftCount;
					break ;
				}
			}
		}
		return leftCount;
	}

	//-------------------------------------------------------------
	public void GetAllRankLastResult()
	{
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_ALL_RANK_LAST_RESULT, jsonSendTestLogin, null, "GetAllRankLastResult_Response");
	}
	
	//return data
	public void GetAllRankLastResult_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetAllRankLastResult_Code", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetAllRankLastResult_Code", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetAllRankLastResult_Code", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetAllRankLastResult_Code", (int)GetServerDataStatus.Done);
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			
			try
			{
			
				int code = (int)returnJSON.GetNumber("code");
				if (code == 0)
				{
					if (returnJSON.ContainsKey("dayrank"))
					{
						int dayRank = (int)returnJSON.GetNumber("dayrank");
						sProp.SetProp("DayRank", dayRank);
					}
					
					if (returnJSON.ContainsKey("weekrank"))
					{
						int weekRank = (int)returnJSON.GetNumber("weekrank");
						sProp.SetProp("WeakRank", weekRank);
					}

					if (returnJSON.ContainsKey("weekscore"))
					{
						int weekScore = (int)returnJSON.GetNumber("weekscore");
						sProp.SetProp("WeakScore", weekScore); 
					}

					if (returnJSON.ContainsKey("killrank"))
					{
						int killRank = (int)returnJSON.GetNumber("killrank");
						sProp.SetProp("DayKillRank", killRank);
					}

					if (returnJSON.ContainsKey("killrankscore"))
					{
						int killScore = (int)returnJSON.GetNumber("killrankscore");
						sProp.SetProp("DayKillRankScore", killScore); 
					}

					if (returnJSON.ContainsKey("weekkillrank"))
					{
						int weekkillrank = (int)returnJSON.GetNumber("weekkillrank");
						sProp.SetProp("WeekKillRank", weekkillrank);
					}

					if (returnJSON.ContainsKey("weekkillrankscore"))
					{
						int weekKillScore = (int)returnJSON.GetNumber("weekkillrankscore");
						sProp.SetProp("WeekKillRankScore", weekKillScore);  
					}
					
					if (returnJSON.ContainsKey("killmonsterrank"))
					{
						int killmonsterrank = (int)returnJSON.GetNumber("killmonsterrank");
						sProp.SetProp("TrainRank", killmonsterrank); 
					}

					if (returnJSON.ContainsKey("killmonsterscore"))
					{
						int killmonsterscore = (int)returnJSON.GetNumber("killmonsterscore");
						sProp.SetProp("TrainRankScore", killmonsterscore); 
					}

					if (returnJSON.ContainsKey("nowTime"))
					{
					    double server_time = returnJSON.GetNumber("nowTime");
						long serverTime = (long)server_time / 1000;
						long nowTime = Utils.getNowIntervalSeconds ();
		                double diffSec = serverTime - nowTime;
						PlayerPrefs.SetInt("DiffTime", (int)diffSec);  
					}
					
					string strGameCenterID = string.Empty;
					if (returnJSON.ContainsKey("gamecenterid"))
					{
						strGameCenterID = returnJSON.GetString("gamecenterid");
						sProp.SetProp("UserGameCenterID", strGameCenterID);  
					}

					if (returnJSON.ContainsKey( "score"))
					{
						int   myscore   = (int)returnJSON.GetNumber( "score");
						sProp.SetProp( "MyScore", myscore);
					}
				}
				else
				{
					sProp.SetProp("GetAllRankLastResult_Code", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
				sProp.SetProp("GetAllRankLastResult_Code", (int)GetServerDataStatus.Error);
			}
		}
	}

	//-------------------------------------------------------------
	public void SendMail(string deviceId, Mail.Type mailType, string groupId, string jsonData)
	{
        SendJsonToGameServer(Protocol.SEND_MAIL, jsonData, null, "SendMail_Response");
	}
	
	public void SendMail_Response(int taskId, int result, string server, string action, string response, string param)
	{
		
	}

    public void SetReceiveMailCallback(System.Action<List<Mail>> receiveMailCallback)
    {
        this.receiveMailCallback = receiveMailCallback;
    }

    public void ReceiveMail(string deviceId)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToGameServer(Protocol.RECEIVE_MAIL, jsonRequest, null, "ReceiveMail_Response");
    }

    public void MarkMailsAsRead(string deviceId, List<string> idList)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        jsBasicHashtable.Add("mailIdList", idList);
        string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToGameServer(Protocol.MARK_AS_READ, jsonRequest, null, "MarkMailsAsRead_Response");
    }

    public void MarkMailsAsRead_Response(int taskId, int result, string server, string action, string response, string param)
    {

    }

    // return data
    public void ReceiveMail_Response(int taskId, int result, string server, string action, string response, string param)
    {
        if (result == (int)NetErrorCode.Timeout)
        {
            sProp.SetProp("cntPS_ReceiveMail", (int)GetServerDataStatus.Timeout);
        }
        else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
        {
            sProp.SetProp("cntPS_ReceiveMail", (int)GetServerDataStatus.Error);
        }
        else
        {
            JSONObject returnJson = JSONObject.Parse(response);
            JSONArray mails = returnJson.GetArray("Mails");
            List<Mail> mailList = new List<Mail>();
            for (int i = 0; i < mails.Length; i++) {
                mailList.Add(Mail.FromJson(mails[i]));
            }
            if (receiveMailCallback != null)
            {
                receiveMailCallback(mailList);
            }
        }
    }
    public void DeleteMail(string deviceId, string mailId, bool broadcast)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("MailId", mailId);
        jsBasicHashtable.Add("broadcast", broadcast ? 1 : 0);
        string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToGameServer(Protocol.DELETE_MAIL, jsonRequest, mailId, "DeleteMail_Response");

        if (deleteMailCallback != null)
        {
            deleteMailCallback(mailId);
        }
    }

    public void ChangeUserName(string deviceid,string userName)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceid);
        jsBasicHashtable.Add("userName", userName);
        string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToGameServer(Protocol.CHANGE_USER_NAME, jsonRequest, userName, "ChangeUserName_Response");
    }

    public void ChangeUserName_Response(int taskId, int result, string server, string action, string response, string param)
    {
    }

    public void DeleteMail_Response(int taskId, int result, string server, string action, string response, string param)
    {
        if (result == (int)NetErrorCode.Timeout)
        {
        }
        else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
        {
        }
        else
        {
            JsonData returnJson = JsonMapper.ToObject(response);
            string code = returnJson["code"].ToString();
            if ("0".Equals(code))
            {
                if (deleteMailCallback != null)
                {
                    deleteMailCallback(param);
                }
            }
        }
    }

    public System.Action<string> deleteMailCallback;

	//-------------------------------------------------------------
    public void Chat(ChatRoomType chatRoom, string deviceId, string content, string data=null)
    {
    	System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        jsBasicHashtable.Add("message", content);
        jsBasicHashtable.Add("guild", (int)chatRoom);
        jsBasicHashtable.Add("data", string.IsNullOrEmpty(data) ? string.Empty : data);
    	string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
    	SendJsonToChatServer(Protocol.CHAT, jsonRequest, null, "Chat_Response");
    }
    
    public void Chat_Response(int taskId, int result, string server, string action, string response, string param)
    {
    }

	//----------------------------
	// platoon recruit message
    public void SendRecruitBattleMsg(string deviceid, string room_num, string message, string data)
    {
    	System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceid);
        jsBasicHashtable.Add("data", data);
        jsBasicHashtable.Add("roomNo", room_num);
        jsBasicHashtable.Add("message", message);
    	string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
    	SendJsonToChatServer(Protocol.SEND_RECRUIT_BATTLE_MSG, jsonRequest, null, "SendRecruitBattleMsg_Response");
    }
    
    public void SendRecruitBattleMsg_Response(int taskId, int result, string server, string action, string response, string param)
    {
    }

    public void ReadRecruitBattleMsg(string deviceid)
    {
    	System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceid);
    	string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
    	SendJsonToChatServer(Protocol.READ_RECRUIT_BATTLE_MSG, jsonRequest, null, "ReadRecruitBattleMsg_Response");
    }
    
    public void ReadRecruitBattleMsg_Response(int taskId, int result, string server, string action, string response, string param)
    {
    }

	//--------------------------------------------
	//receive

    public void SetReceiveBattleMsgCallback(System.Action<List<ChatData>> receiveBattleMsgCallback)
    {
        this.receiveBattleMsgCallback = receiveBattleMsgCallback;
    }
    
    private System.Action<List<ChatData>> receiveBattleMsgCallback;
    
    public void ReceiveBattleMsg(string deviceId)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToChatServer(Protocol.RECEIVE_RECRUIT_BATTLE_MSG, jsonRequest, null, "ReceiveBattleMsg_Response");
    }

    //[{"deviceid":..,"content":"..","time":1380034194752},{"deviceid":"..","content":"..","time":1380034331885}]
    // return data
    public void ReceiveBattleMsg_Response(int taskId, int result, string server, string action, string response, string param)
    {
        if (result == (int)NetErrorCode.Timeout)
        {
            sProp.SetProp("cntPS_ReceiveReceiveRecruitBattleMsg", (int)GetServerDataStatus.Timeout);
        }
        else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
        {
            sProp.SetProp("cntPS_ReceiveReceiveRecruitBattleMsg", (int)GetServerDataStatus.Error);
        }
        else
        {
        	try
        	{
	            JSONObject returnJson = JSONObject.Parse(response);
	            int code = (int)returnJson.GetNumber("code");
	            if (code == 0)
	            {
		            JSONArray battleMessages = returnJson.GetArray("battleMessages");
		            List<ChatData> battleMessageList = new List<ChatData>();
		            for (int i = 0; i < battleMessages.Length; i++) 
		            {
		            	ChatData chatData =new ChatData();
		            	chatData.deviceId = battleMessages[i].Obj.GetString("deviceid");
		            	chatData.name = battleMessages[i].Obj.GetString("userName");
                        chatData.data = battleMessages[i].Obj.GetString("data");
		            	chatData.data = battleMessages[i].Obj.GetString("roomNo");
		            	chatData.content = battleMessages[i].Obj.GetString("message");
		            	chatData.time= (long)battleMessages[i].Obj.GetNumber("time");
		                battleMessageList.Add(chatData);
		            }
		            if (receiveBattleMsgCallback != null)
		            {
		                receiveBattleMsgCallback(battleMessageList);
		            }
		        }
			}
        	catch (System.Exception )
        	{
        		sProp.SetProp("cntPS_ReceiveReceiveRecruitBattleMsg", (int)GetServerDataStatus.Error);
			}
        }
    }

    //--------------------------------------------
    public void SetReceiveChatCallback(System.Action<List<ChatData>, List<ChatData>> receiveChatCallback)
    {
        this.receiveChatCallback = receiveChatCallback;
    }
    
    private System.Action<List<ChatData>, List<ChatData>> receiveChatCallback;
    
    public void ReceiveChat(string deviceId)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToChatServer(Protocol.RECEIVE_CHAT, jsonRequest, null, "ReceiveChat_Response");
    }

    //[{"deviceid":..,"content":"..","time":1380034194752},{"deviceid":"..","content":"..","time":1380034331885}]
    // return data
    public void ReceiveChat_Response(int taskId, int result, string server, string action, string response, string param)
    {
        if (result == (int)NetErrorCode.Timeout)
        {
            sProp.SetProp("cntPS_ReceiveChat", (int)GetServerDataStatus.Timeout);
        }
        else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
        {
            sProp.SetProp("cntPS_ReceiveChat", (int)GetServerDataStatus.Error);
        }
        else
        {
			try
			{
				JSONObject returnJson = JSONObject.Parse(response);
				JSONArray worldMessages = returnJson.GetArray("worldMessages");
				List<ChatData> worldMessageList = new List<ChatData>();
				for (int i = 0; i < worldMessages.Length; i++) {
					worldMessageList.Add(ChatData.FromJson(worldMessages[i]));
				}
				worldMessages = returnJson.GetArray("guildMessages");
				List<ChatData> guildMessageList = new List<ChatData>();
				for (int i = 0; i < worldMessages.Length; i++) {
					guildMessageList.Add(ChatData.FromJson(worldMessages[i]));
				}
				if (receiveChatCallback != null)
				{
					receiveChatCallback(worldMessageList, guildMessageList);
				}
			}
			catch (System.Exception )
			{
			}
        }
    }

	//------------------------------------
	// 获取联盟排行榜
	public void GetGuildRank(string deviceId, GuildRankType type)
	{
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        jsBasicHashtable.Add("rankType", type);
		string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToGameServer(Protocol.GET_GUILD_RANK, jsonRequest, type.ToString(), "GetGuildRank_Response");
	}

    public delegate void GetGuildRankCallback(GuildRankType type, List<GuildRankData> listTop20, List<GuildRankData> listNear, GuildRankData myGuild, long leftTime);
	public GetGuildRankCallback getGuildRankCallback;
    public void GetGuildRank_Response(int taskId, int result, string server, string action, string response, string param)
    {
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("cntPS_GetGuildRank", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("cntPS_GetGuildRank", (int)GetServerDataStatus.Error);
		}
		else
		{
			try
			{
				JSONObject returnJson = JSONObject.Parse(response);

				JSONArray topGuildsData = returnJson["guilds"].Array;
				List<GuildRankData> listTop20 = new List<GuildRankData>();
				for (int i = 0; i < topGuildsData.Length; i++) 
				{
					listTop20.Add(GuildRankData.FromJson(topGuildsData[i]));
				}
				topGuildsData = returnJson["nearGuilds"].Array;
				List<GuildRankData> listNear = new List<GuildRankData>();
				for (int i = 0; i < topGuildsData.Length; i++) 
				{
					listNear.Add(GuildRankData.FromJson(topGuildsData[i]));
				}
				GuildRankData myGuild = null;
				if(returnJson.ContainsKey("myGuild"))
				{
					myGuild=GuildRankData.FromJson(returnJson["myGuild"]);
				}

				long leftTime = 0;
				if(returnJson.ContainsKey("endTime"))
				{
					leftTime=(long)returnJson["endTime"].Number;
				}

				if ( getGuildRankCallback != null )
				{
					getGuildRankCallback((GuildRankType)System.Enum.Parse(typeof(GuildRankType), param), listTop20, listNear, myGuild, leftTime);
				}
			}
			catch (System.Exception )
			{
			}
		}
    }
	
	//-------------------------------------------------------------
    public void ManageJoinGuild(string deviceId, string targetId, bool pass, string mailId)
    {
        System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
        jsBasicHashtable.Add("deviceid", deviceId);
        jsBasicHashtable.Add("targetId", targetId);
        jsBasicHashtable.Add("pass", pass ? 1 : 0);
		string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
        SendJsonToGameServer(Protocol.MANAGE_JOIN_GUILD, jsonRequest, mailId, "ManageJoinGuild_Response");
    }

    public delegate void ManageJoinGuildCallback(string mailId,string code);
    public ManageJoinGuildCallback manageJoinGuildCallback;

    // return data
    public void ManageJoinGuild_Response(int taskId, int result, string server, string action, string response, string param)
    {
        if (result == (int)NetErrorCode.Timeout)
        {
        }
        else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
        {
        }
        else
        {
            try
            {
                JSONObject returnJson = JSONObject.Parse(response);
                string code = returnJson["code"].Str;
                if (manageJoinGuildCallback != null)
                {
                    manageJoinGuildCallback(param, code);
                }
                else
                {
                    DeleteMail(GameApp.GetInstance().GetGameData().DeviceID, param, true);
                }
            }
            catch (System.Exception )
            {
            }
        }
    }

	//-------------------------------------------------------------
	public void UpdateBattlePoint(string deviceId, int delta)
	{
		if (delta == 0)
		{
			return ;
		}
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable.Add("deviceid", deviceId);
		jsBasicHashtable.Add("force", delta);
		string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.UPDATE_BATTLE_POINT, jsonRequest, null, "UpdateBattlePoint_Response");
	}
	
	public void UpdateBattlePoint_Response(int taskId, int result, string server, string action, string response, string param)
	{
		
	}
	
	//-------------------------------------------------------------
	public void GetBattlePointRank(string deviceId)
	{
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable.Add("deviceid", deviceId);
		string jsonRequest = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToBPRankServer(Protocol.GET_BATTLE_POINT_RANK, jsonRequest, null, "GetBattlePointRank_Response");
	}
	
	public void GetBattlePointRank_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
		}
		else
		{
			try
			{
				JSONObject returnJson = JSONObject.Parse(response);
				string code = returnJson["code"].Str;
				if (code.Equals("0"))
				{
					JSONArray ranks = returnJson["ranks"].Array;
					List<BattlePointRankData> rankList = new List<BattlePointRankData>();
					for (int i = 0; i < ranks.Length; i++)
					{
						rankList.Add(BattlePointRankData.FromJson(ranks[i]));
					}
					BattlePointRankData myRank = null;
					if (returnJson.ContainsKey("myRank"))
					{
						myRank = BattlePointRankData.FromJson(returnJson["myRank"]);
					}
					if (getBattlePointRankCallback != null)
					{
						getBattlePointRankCallback(rankList, myRank);
					}
				}
			}
			catch (System.Exception )
			{
			}
		}
	}

	//-------------------------------------------------------------
	public void AddChallengeCount(string other_guild_uuid)
	{
		sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["other_guild_uuid"] = other_guild_uuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.ADD_CHALLENGE_COUNT, jsonSendTestLogin, null, "AddChallengeCount_Response");	
	}	
	
	// return data
	public void AddChallengeCount_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("AddChallengeCount_Code", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							GameCollectionInfo.Instance().OfficerBuyChallengeCount(GameApp.GetInstance().GetGameData());
							
							ChallengeGuildInfo challengeGuildInfo = new ChallengeGuildInfo();
							challengeGuildInfo.otherGuildUUID = returnJSON.GetString("other_guild_uuid");
							challengeGuildInfo.iPlayMode = (int)returnJSON.GetNumber("play_mode");
							challengeGuildInfo.iScoreRule = (int)returnJSON.GetNumber("score_rule");
							challengeGuildInfo.iOurScore = (int)returnJSON.GetNumber("ourScore");
							challengeGuildInfo.iOtherScore = (int)returnJSON.GetNumber("otherScore");
							challengeGuildInfo.lEndTime = (long)returnJSON.GetNumber("endTime");							
							challengeGuildInfo.iMaxChallengeCount = (int)returnJSON.GetNumber("ourChallengeCount");							
	
							sProp.SetProp("ChallengeGuildInfo_AfterAdd", challengeGuildInfo);
						}
						else if (code == ProtocolCode.CodeResult.CODE_AddChallengeCount_ChallengeEnd
							|| code == ProtocolCode.CodeResult.CODE_AddChallengeCount_ChallengeCountFull)
						{
							// do nothing
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("AddChallengeCount_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	

	//-------------------------------------------------------------
	public void AddChallengeScore(string other_guild_uuid, int score)
	{
		sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["other_guild_uuid"] = other_guild_uuid;
		jsBasicHashtable["score"] = score;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.ADD_CHALLENGE_SCORE, jsonSendTestLogin, null, "AddChallengeScore_Response");	
	}	
	
	// return data
	public void AddChallengeScore_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							ChallengeGuildInfo challengeGuildInfo = new ChallengeGuildInfo();
							challengeGuildInfo.otherGuildUUID = returnJSON.GetString("other_guild_uuid");
							challengeGuildInfo.iPlayMode = (int)returnJSON.GetNumber("play_mode");
							challengeGuildInfo.iScoreRule = (int)returnJSON.GetNumber("score_rule");
							challengeGuildInfo.iOurScore = (int)returnJSON.GetNumber("ourScore");
							challengeGuildInfo.iOtherScore = (int)returnJSON.GetNumber("otherScore");
							challengeGuildInfo.lEndTime = (long)returnJSON.GetNumber("endTime");							
							challengeGuildInfo.iMaxChallengeCount = (int)returnJSON.GetNumber("ourChallengeCount");							
	
							sProp.SetProp("ChallengeGuildInfo_AfterAddScore", challengeGuildInfo);
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("AddChallengeScore_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void AddGuildPlayerCount(int count = 1)
	{
		sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_expansion_count"] = count;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.ADD_GUILD_PLAYER_COUNT, jsonSendTestLogin, null, "AddGuildPlayerCount_Response");	
	}	
	
	// return data
	public void AddGuildPlayerCount_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("AddExpansionCount_Code", code);
	
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							GameCollectionInfo.Instance().ExpandGuild(GameApp.GetInstance().GetGameData());

							return ;
						}
						else if(code == ProtocolCode.CodeResult.CODE_AddExpansionCount_MaxCount)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("AddGuildPlayerCount_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	

	//-------------------------------------------------------------
	public void AddGuildScore(int score, bool bAddUserScore = true)
	{
		sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["score"] = score;
		jsBasicHashtable["addUserScore"] = (bAddUserScore ? 1: 0);
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.ADD_GUILD_SCORE, jsonSendTestLogin, null, "AddGuildScore_Response");	
	}	
	
	// return data
	public void AddGuildScore_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Done);
							return ;
						}
						else
						{
							sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("AddGuildScore_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}		
	
	//-------------------------------------------------------------
	public void BuyGuildShield(int days)
	{
		sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["days"] = days;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.BUY_GUILD_SHIELD, jsonSendTestLogin, null, "BuyGuildShield_Response");	
	}	
	
	// return data
	public void BuyGuildShield_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("BuyGuildShieldCode", code);

						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							long newEndTime = (long)returnJSON.GetNumber("protectTime");
							
							sProp.SetProp("ShieldEndTime", newEndTime);

							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_BuyGuildShield_Challenging)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("BuyGuildShield_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void CreateGuild(string strGuildName, Guild.enGuildOpenType openType, int guildIconIndex,
		int guildIconColorIndex, int guildIconBgIndex, int guildIconBgColorIndex, string guildOuterDesc, string masterName, int guildLevel = 1, int maxMemberCount = 12)
	{
		sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		//不用参数传递了，现在用存储的昵称
		jsBasicHashtable["guild_master_name"] = GameApp.GetInstance().GetGameData().NetPlayerName;
		jsBasicHashtable["guild_name"] = strGuildName;
		jsBasicHashtable["guild_open_type"] = ((int)openType).ToString();
		jsBasicHashtable["guild_icon_index"] = guildIconIndex;
		jsBasicHashtable["guild_icon_color_index"] = guildIconColorIndex;
		jsBasicHashtable["guild_iconbg_index"] = guildIconBgIndex;
		jsBasicHashtable["guild_iconbg_color_index"] = guildIconBgColorIndex;
		jsBasicHashtable["guild_level"] = guildLevel;
		jsBasicHashtable["guild_max_member_count"] = maxMemberCount;
		jsBasicHashtable["guild_expansion_count"] = 0;
		jsBasicHashtable["guild_inner_desc"] = string.Empty;
		
		if (string.IsNullOrEmpty(guildOuterDesc))
		{
			jsBasicHashtable["guild_outer_desc"] = string.Empty;
		}
		else
		{
			byte[] descNameBytes = System.Text.Encoding.UTF8.GetBytes(guildOuterDesc);
			if (descNameBytes == null)
			{
				jsBasicHashtable["guild_outer_desc"] = string.Empty;
			}
			else
			{
				jsBasicHashtable["guild_outer_desc"] = System.Convert.ToBase64String(descNameBytes);
			}
		}
		
		jsBasicHashtable["score"] = 0;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.CREATE_GUILD, jsonSendTestLogin, null, "CreateGuild_Response");	
	}	
	
	// return data
	public void CreateGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("CreateGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							if (returnJSON.ContainsKey("guild_uuid"))
							{
								string guildUUID = returnJSON.GetString("guild_uuid");
								sProp.SetProp("CreateGuildRetID", guildUUID);
							}
						}
						else if (code == ProtocolCode.CodeResult.CODE_CreateGuild_AlreadyHaveGuild
							|| code == ProtocolCode.CodeResult.CODE_CreateGuild_NameExist)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("CreateGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void GetAdsGuildList()
	{
		sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Loading);
		sProp.SetProp("GotAdsGuildList", null);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_ADS_GUILD_LIST, jsonSendTestLogin, null, "GetAdsGuildList_Response");	
	}	
	
	// return data
	public void GetAdsGuildList_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							List<Guild> guilds = new List<Guild>();
							
							JSONArray jsonArray = returnJSON.GetArray("guilds");
							for (int i = 0; i < jsonArray.Length; ++i)
							{
								JSONObject jsonObj = jsonArray[i].Obj;
								string guildUUID = jsonObj.GetString("guild_uuid");
								
								if (!string.IsNullOrEmpty(guildUUID))
								{
									Guild guild = new Guild();
									guild.Name = jsonObj.GetString("guild_name");
									guild.ID = guildUUID;
									guild.Level = (int)jsonObj.GetNumber("guild_level");
									guild.m_openType = jsonObj.ContainsKey("guild_open_type") ?
										(Guild.enGuildOpenType)(int)jsonObj.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
									guild.m_MasterName = jsonObj.ContainsKey("guild_master_name") ? 
										jsonObj.GetString("guild_master_name") : string.Empty;
									guild.m_iGuildIconIndex = jsonObj.ContainsKey("guild_icon_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_index")) : 0;
									guild.m_iGuildIconColorIndex = jsonObj.ContainsKey("guild_icon_color_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_color_index")) : 0;
									guild.m_iGuildIconBgIndex = jsonObj.ContainsKey("guild_iconbg_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_index")) : 0;
									guild.m_iGuildIconBgColorIndex = jsonObj.ContainsKey("guild_iconbg_color_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_color_index")) : 0;
									guild.ExpansionCount = (int)jsonObj.GetNumber("guild_expansion_count");
									guild.Score = (int)jsonObj.GetNumber("score");
									guild.RecruitEndTime = (long)jsonObj.GetNumber("adTime");
									guild.miMemberCount = (int)jsonObj.GetNumber("memberCount");		
									guild.m_lsMembers = new List<Guild.GuildMemberInfo>();
									guild.Challenges = new List<Guild.Task>();
									
									guilds.Add(guild);
								}
								else
								{
									sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Error);
								}
							}
							
							sProp.SetProp("GotAdsGuildList", guilds);
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("GetAdsGuildList_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}		
	
	//-------------------------------------------------------------
	public void GetGuild(string deviceid)
	{
		sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Loading);
		sProp.SetProp("GotGuild", null);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = deviceid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_GUILD, jsonSendTestLogin, deviceid, "GetGuild_Response");	
	}	
	
	// return data
	public void GetGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("GetGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							string strGuildUUID = returnJSON.GetString("guild_uuid");
							if (!string.IsNullOrEmpty(strGuildUUID))
							{
								Guild guild = new Guild();
								
								guild.Name = returnJSON.GetString("guild_name");
								guild.ID = strGuildUUID;
								guild.Level = (int)returnJSON.GetNumber("guild_level");
								guild.m_openType = returnJSON.ContainsKey("guild_open_type") ?
									(Guild.enGuildOpenType)(int)returnJSON.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
								guild.m_MasterName = returnJSON.ContainsKey("guild_master_name") ? 
									returnJSON.GetString("guild_master_name") : string.Empty;
								guild.m_iGuildIconIndex = returnJSON.ContainsKey("guild_icon_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_index")) : 0;
								guild.m_iGuildIconColorIndex = returnJSON.ContainsKey("guild_icon_color_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_color_index")) : 0;
								guild.m_iGuildIconBgIndex = returnJSON.ContainsKey("guild_iconbg_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_index")) : 0;
								guild.m_iGuildIconBgColorIndex = returnJSON.ContainsKey("guild_iconbg_color_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_color_index")) : 0;
							    string tempDesc = string.Empty;
							    string tempOuter = string.Empty;
							    GetInnerAndOuterDesc(returnJSON, out tempDesc, out tempOuter);
							    guild.InnerDesc = tempDesc;
							    guild.OuterDesc = tempOuter;
								guild.ExpansionCount = (int)returnJSON.GetNumber("guild_expansion_count");
								guild.Score = (int)returnJSON.GetNumber("score");
								guild.RecruitEndTime = (long)returnJSON.GetNumber("adTime");
								guild.ShieldEndTime = (long)returnJSON.GetNumber("protectTime");
								guild.miMemberCount = (int)returnJSON.GetNumber("memberCount");
								guild.TotalScoreToNextLevel = (int)returnJSON.GetNumber("upgradeScore");
								
								List<Guild.GuildMemberInfo> memberList = new List<Guild.GuildMemberInfo>();
								JSONArray jsonArray = returnJSON.GetArray("guild_members");
								for (int i = 0; i < jsonArray.Length; ++i)
								{
									Guild.GuildMemberInfo memberInfo = new Guild.GuildMemberInfo();
									memberInfo.uuid = jsonArray[i].Obj.GetString("memberId");
									memberInfo.name = jsonArray[i].Obj.GetString("memberName");
									memberInfo.type = (Guild.enMemberType)(int)jsonArray[i].Obj.GetNumber("memberType");
									memberInfo.score = (int)jsonArray[i].Obj.GetNumber("score");    // 排行用score，跟个人积分统一

									memberInfo.avtType = BrariVex.Avatar.AvatarType.Avatar_001;
									if (jsonArray[i].Obj.ContainsKey("avatorId"))
									{
										string strAvatarId = jsonArray[i].Obj.GetString("avatorId");
										if (!string.IsNullOrEmpty(strAvatarId))
										{
											memberInfo.avtType = (BrariVex.Avatar.AvatarType)int.Parse(strAvatarId);
										}
									}									
									memberInfo.country = jsonArray[i].Obj.GetString("country");
									
									memberList.Add(memberInfo);
								}	
								guild.Members = memberList;
								guild.Members.Sort(Guild.CompareScore);
								
								List<Guild.Task> challenges = new List<Guild.Task>();
								JSONArray challengesJSONArray = returnJSON.GetArray("challenges");
								for (int i = 0; i < challengesJSONArray.Length; ++i)
								{
									Guild.Task task = new Guild.Task();
									
									task.mTargetId = challengesJSONArray[i].Obj.GetString("other_guild_uuid");
									task.mEndTime = (long)challengesJSONArray[i].Obj.GetNumber("endTime");
									int playMode1 = (int)challengesJSONArray[i].Obj.GetNumber("play_mode");
									task.mPlayMode = (GamePlayMode)playMode1;
									int ruleValue = (int)challengesJSONArray[i].Obj.GetNumber("score_rule");
									task.mRule = (Guild.TaskRule)ruleValue;
									task.mMyScore = (int)challengesJSONArray[i].Obj.GetNumber("ourScore");
									task.mOtherScore = (int)challengesJSONArray[i].Obj.GetNumber("otherScore");
									task.mMyMaxChallengeCount = (int)challengesJSONArray[i].Obj.GetNumber("ourChallengeCount");
									task.challengeGuildId =  challengesJSONArray[i].Obj.GetString("challengeGuildId");
									
									challenges.Add(task);
								}
								guild.Challenges = challenges;
								
								sProp.SetProp("GotGuild", guild);
	
								if( getGuildCallback != null )
								{
									getGuildCallback( param, guild);
								}
							}
							else
							{
								// 这个时候Guild，返回是空的，我想代表没有Guild，
								sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
							}
						}
						else if (code == ProtocolCode.CodeResult.CODE_GetGuild_NoGuild)
						{
							//初始化设定是无工会
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}		

	//-------------------------------------------------------------
	public void GetGuildChallengeList()
	{
		sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_GUILD_CHALLENGE_LIST	, jsonSendTestLogin, null, "GetGuildChallengeList_Response");	
	}	
	
	// return data
	public void GetGuildChallengeList_Response(int taskId, int result, string server, string action, string response, string param)	
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							List<Guild> guilds = new List<Guild>();
							
							JSONArray jsonArray = returnJSON.GetArray("guilds");
							for (int i = 0; i < jsonArray.Length; ++i)
							{
								JSONObject jsonObj = jsonArray[i].Obj;
								string guildUUID = jsonObj.GetString("guild_uuid");
								
								if (!string.IsNullOrEmpty(guildUUID))
								{
									Guild guild = new Guild();
									guild.Name = jsonObj.GetString("guild_name");
									guild.ID = guildUUID;
									guild.Level = (int)jsonObj.GetNumber("guild_level");
									guild.m_openType = jsonObj.ContainsKey("guild_open_type") ?
										(Guild.enGuildOpenType)(int)jsonObj.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
									guild.m_MasterName = jsonObj.ContainsKey("guild_master_name") ? 
										jsonObj.GetString("guild_master_name") : string.Empty;
									guild.m_iGuildIconIndex = jsonObj.ContainsKey("guild_icon_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_index")) : 0;
									guild.m_iGuildIconColorIndex = jsonObj.ContainsKey("guild_icon_color_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_color_index")) : 0;
									guild.m_iGuildIconBgIndex = jsonObj.ContainsKey("guild_iconbg_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_index")) : 0;
									guild.m_iGuildIconBgColorIndex = jsonObj.ContainsKey("guild_iconbg_color_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_color_index")) : 0;
									guild.ExpansionCount = (int)jsonObj.GetNumber("guild_expansion_count");
									guild.Score = (int)jsonObj.GetNumber("score");
									guild.RecruitEndTime = (long)jsonObj.GetNumber("adTime");
									guild.miMemberCount = (int)jsonObj.GetNumber("memberCount");		
									guild.m_lsMembers = new List<Guild.GuildMemberInfo>();
									guild.Challenges = new List<Guild.Task>();
									
									guilds.Add(guild);
								}
								else
								{
									sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Error);
								}
							}
							
							sProp.SetProp("GotGuildChallengeList", guilds);
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("getGuildChallengeList_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}
	
	//-------------------------------------------------------------
	public void GetGuildInfo(string guildUuid)
	{
		sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Loading);
		sProp.SetProp("GotGuildInfo", null);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["guild_uuid"] = guildUuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_GUILD_INFO, jsonSendTestLogin, null, "GetGuildInfo_Response");	
	}	
	
	// return data
	public void GetGuildInfo_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("GetGuildInfoCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							string strGuildUUID = returnJSON.GetString("guild_uuid");
							if (!string.IsNullOrEmpty(strGuildUUID))
							{
								Guild guild = new Guild();
								
								guild.Name = returnJSON.GetString("guild_name");
								guild.ID = strGuildUUID;
								guild.Level = (int)returnJSON.GetNumber("guild_level");
								guild.m_openType = returnJSON.ContainsKey("guild_open_type") ?
									(Guild.enGuildOpenType)(int)returnJSON.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
								guild.m_MasterName = returnJSON.ContainsKey("guild_master_name") ? 
									returnJSON.GetString("guild_master_name") : string.Empty;
								guild.m_iGuildIconIndex = returnJSON.ContainsKey("guild_icon_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_index")) : 0;
								guild.m_iGuildIconColorIndex = returnJSON.ContainsKey("guild_icon_color_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_color_index")) : 0;
								guild.m_iGuildIconBgIndex = returnJSON.ContainsKey("guild_iconbg_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_index")) : 0;
								guild.m_iGuildIconBgColorIndex = returnJSON.ContainsKey("guild_iconbg_color_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_color_index")) : 0;
							    string tempDesc = string.Empty;
							    string tempOuter = string.Empty;
							    GetInnerAndOuterDesc(returnJSON, out tempDesc, out tempOuter);
							    guild.InnerDesc = tempDesc;
							    guild.OuterDesc = tempOuter;
								guild.ExpansionCount = (int)returnJSON.GetNumber("guild_expansion_count");
								guild.Score = (int)returnJSON.GetNumber("score");
								guild.RecruitEndTime = (long)returnJSON.GetNumber("adTime");
								guild.ShieldEndTime = (long)returnJSON.GetNumber("protectTime");
								guild.miMemberCount = (int)returnJSON.GetNumber("memberCount");
								guild.TotalScoreToNextLevel = (int)returnJSON.GetNumber("upgradeScore");
								
								List<Guild.GuildMemberInfo> memberList = new List<Guild.GuildMemberInfo>();
								JSONArray jsonArray = returnJSON.GetArray("guild_members");
								for (int i = 0; i < jsonArray.Length; ++i)
								{
									Guild.GuildMemberInfo memberInfo = new Guild.GuildMemberInfo();
									memberInfo.uuid = jsonArray[i].Obj.GetString("memberId");
									memberInfo.name = jsonArray[i].Obj.GetString("memberName");
									memberInfo.type = (Guild.enMemberType)(int)jsonArray[i].Obj.GetNumber("memberType");
									memberInfo.score = (int)jsonArray[i].Obj.GetNumber("score");

									memberInfo.avtType = BrariVex.Avatar.AvatarType.Avatar_001;
									if (jsonArray[i].Obj.ContainsKey("avatorId"))
									{
										string strAvatarId = jsonArray[i].Obj.GetString("avatorId");
										if (!string.IsNullOrEmpty(strAvatarId))
										{
											memberInfo.avtType = (BrariVex.Avatar.AvatarType)int.Parse(strAvatarId);
										}
									}
									
									memberInfo.country = jsonArray[i].Obj.GetString("country");
									
									memberList.Add(memberInfo);
								}	
								guild.Members = memberList;

								guild.Members.Sort(Guild.CompareScore);
								
								List<Guild.Task> challenges = new List<Guild.Task>();
								JSONArray challengesJSONArray = returnJSON.GetArray("challenges");
								for (int i = 0; i < challengesJSONArray.Length; ++i)
								{
									Guild.Task task = new Guild.Task();
									
									task.mTargetId = challengesJSONArray[i].Obj.GetString("other_guild_uuid");
									task.mEndTime = (long)challengesJSONArray[i].Obj.GetNumber("endTime");
									int playMode1 = (int)challengesJSONArray[i].Obj.GetNumber("play_mode");
									task.mPlayMode = (GamePlayMode)playMode1;
									int ruleValue = (int)challengesJSONArray[i].Obj.GetNumber("score_rule");
									task.mRule = (Guild.TaskRule)ruleValue;
									task.mMyScore = (int)challengesJSONArray[i].Obj.GetNumber("ourScore");
									task.mOtherScore = (int)challengesJSONArray[i].Obj.GetNumber("otherScore");
									task.mMyMaxChallengeCount = (int)challengesJSONArray[i].Obj.GetNumber("ourChallengeCount");
									task.challengeGuildId =  challengesJSONArray[i].Obj.GetString("challengeGuildId");
									
									challenges.Add(task);
								}
								guild.Challenges = challenges;
								
								if( getGuildInfoCallback != null )
								{
									getGuildInfoCallback(guild);
								}
								
								sProp.SetProp("GotGuildInfo", guild);
							}
							else
							{
								// 这个时候Guild，返回是空的，我想代表没有Guild，
								sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Error);
							}
						}
						else if (code == ProtocolCode.CodeResult.CODE_GetGuild_NoGuild)
						{
							//初始化设定是无工会
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("GetGuildInfo_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	

	//-------------------------------------------------------------
	public void GetGuildInfo_ForSearchedGuild(string guildUuid)
	{
		sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Loading);
		sProp.SetProp("GotGuildInfo", null);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["guild_uuid"] = guildUuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_GUILD_INFO, jsonSendTestLogin, null, "GetGuildInfo_ForSearchedGuild_Response");	
	}	
	
	// return data
	public void GetGuildInfo_ForSearchedGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("GetGuildInfoCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							string strGuildUUID = returnJSON.GetString("guild_uuid");
							if (!string.IsNullOrEmpty(strGuildUUID))
							{
								Guild guild = new Guild();
								
								guild.Name = returnJSON.GetString("guild_name");
								guild.ID = strGuildUUID;
								guild.Level = (int)returnJSON.GetNumber("guild_level");
								guild.m_openType = returnJSON.ContainsKey("guild_open_type") ?
									(Guild.enGuildOpenType)(int)returnJSON.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
								guild.m_MasterName = returnJSON.ContainsKey("guild_master_name") ? 
									returnJSON.GetString("guild_master_name") : string.Empty;
								guild.m_iGuildIconIndex = returnJSON.ContainsKey("guild_icon_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_index")) : 0;
								guild.m_iGuildIconColorIndex = returnJSON.ContainsKey("guild_icon_color_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_color_index")) : 0;
								guild.m_iGuildIconBgIndex = returnJSON.ContainsKey("guild_iconbg_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_index")) : 0;
								guild.m_iGuildIconBgColorIndex = returnJSON.ContainsKey("guild_iconbg_color_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_color_index")) : 0;
								guild.ExpansionCount = (int)returnJSON.GetNumber("guild_expansion_count");
								guild.Score = (int)returnJSON.GetNumber("score");
								guild.RecruitEndTime = (long)returnJSON.GetNumber("adTime");
								
								List<Guild.GuildMemberInfo> memberList = new List<Guild.GuildMemberInfo>();
								JSONArray jsonArray = returnJSON.GetArray("guild_members");
								for (int i = 0; i < jsonArray.Length; ++i)
								{
									Guild.GuildMemberInfo memberInfo = new Guild.GuildMemberInfo();
									memberInfo.uuid = jsonArray[i].Obj.GetString("memberId");
									memberInfo.name = jsonArray[i].Obj.GetString("memberName");
									memberInfo.type = (Guild.enMemberType)(int)jsonArray[i].Obj.GetNumber("memberType");
									memberInfo.score = (int)jsonArray[i].Obj.GetNumber("score");// 排行用score，跟个人积分统一
									
									memberList.Add(memberInfo);
								}	
								guild.m_lsMembers = memberList;
								
								List<Guild.Task> challenges = new List<Guild.Task>();
								
								guild.Challenges = challenges;
								
								sProp.SetProp("GotGuildInfo_ForSearchedGuild", guild);
							}
							else
							{
								// 这个时候Guild，返回是空的，我想代表没有Guild，
								sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Error);
							}
						}
						else if (code == ProtocolCode.CodeResult.CODE_GetGuild_NoGuild)
						{
							//初始化设定是无工会
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("GetGuildInfo_ForSearchedGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}			
	
	//-------------------------------------------------------------
	public void GetServerGuild()
	{
		sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Loading);
		sProp.SetProp("GotServerGuildList", null);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_SERVER_GUILD, jsonSendTestLogin, null, "GetServerGuild_Response");	
	}	
	
	// return data
	public void GetServerGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							List<Guild> guilds = new List<Guild>();
							
							JSONArray jsonArray = returnJSON.GetArray("guilds");
							for (int i = 0; i < jsonArray.Length; ++i)
							{
								JSONObject jsonObj = jsonArray[i].Obj;
								string guildUUID = jsonObj.GetString("guild_uuid");
								
								if (!string.IsNullOrEmpty(guildUUID))
								{
									Guild guild = new Guild();
									guild.Name = jsonObj.GetString("guild_name");
									guild.ID = guildUUID;
									guild.Level = (int)jsonObj.GetNumber("guild_level");
									guild.m_openType = jsonObj.ContainsKey("guild_open_type") ?
										(Guild.enGuildOpenType)(int)jsonObj.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
									guild.m_MasterName = jsonObj.ContainsKey("guild_master_name") ? 
										jsonObj.GetString("guild_master_name") : string.Empty;
									guild.m_iGuildIconIndex = jsonObj.ContainsKey("guild_icon_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_index")) : 0;
									guild.m_iGuildIconColorIndex = jsonObj.ContainsKey("guild_icon_color_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_color_index")) : 0;
									guild.m_iGuildIconBgIndex = jsonObj.ContainsKey("guild_iconbg_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_index")) : 0;
									guild.m_iGuildIconBgColorIndex = jsonObj.ContainsKey("guild_iconbg_color_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_color_index")) : 0;
									guild.ExpansionCount = (int)jsonObj.GetNumber("guild_expansion_count");
									guild.Score = (int)jsonObj.GetNumber("score");
									guild.RecruitEndTime = (long)jsonObj.GetNumber("adTime");
									guild.miMemberCount = (int)jsonObj.GetNumber("memberCount");	
									guild.m_lsMembers = new List<Guild.GuildMemberInfo>();
									guild.Challenges = new List<Guild.Task>();
									
									guilds.Add(guild);
								}
								else
								{
									sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Error);
								}
							}
							
							sProp.SetProp("GotServerGuildList", guilds);
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("GetServerGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void JoinGuild(string guild_uuid)
	{
		sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = guild_uuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.JOIN_GUILD, jsonSendTestLogin, null, "JoinGuild_Response");	
	}		
	
	// return data
	public void JoinGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("JoinGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_JoinGuild_Closed
							|| code == ProtocolCode.CodeResult.CODE_JoinGuild_NeedVerify
							|| code == ProtocolCode.CodeResult.CODE_JoinGuild_OverMaxMembers
							|| code == ProtocolCode.CodeResult.CODE_JoinGuild_AlreadyHaveGuild1
							|| code == ProtocolCode.CodeResult.CODE_JoinGuild_AlreadyHaveGuild2
							|| code == ProtocolCode.CodeResult.CODE_JoinGuild_NeedVerify2)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("JoinGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void JoinNewGuild(string new_guild_uuid)
	{
		sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = new_guild_uuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.JOIN_NEW_GUILD, jsonSendTestLogin, null, "JoinNewGuild_Response");	
	}		
	
	// return data
	public void JoinNewGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("JoinNewGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_JoinNewGuild_NewGuildClosed
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_NewGuildNeedVeriry
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_OverMaxMembers
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_AlreadyHaveGuild1
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_AlreadyHaveGuild2
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_NeedVerify2
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_IsLeader
							|| code == ProtocolCode.CodeResult.CODE_JoinNewGuild_IsLeaderAndChallenging)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("JoinNewGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void LeaveGuild(string guild_uuid)
	{
		sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = guild_uuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.LEAVE_GUILD, jsonSendTestLogin, null, "LeaveGuild_Response");	
	}		
	
	// return data
	public void LeaveGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("LeaveGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_LeaveGuild_NoGuild
							|| code == ProtocolCode.CodeResult.CODE_LeaveGuild_IsMaster
							|| code == ProtocolCode.CodeResult.CODE_LeaveGuild_Challenging)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("LeaveGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	

	//-------------------------------------------------------------
	public void PublicGuildAnnouncement(string guild_uuid, string my_device_id, string manager_device_id)
	{
		sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = guild_uuid;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.PUBLIC_GUILD_ANNOUNCEMENT, jsonSendTestLogin, null, "PublicGuildAnnouncement_Response");	
	}		
	
	// return data
	public void PublicGuildAnnouncement_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Done);
							
							return ;
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("PublicGuildAnnouncement_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	

	//-------------------------------------------------------------
	public void PublishRecruitAds(string guild_uuid, string my_device_id, int recruit_add_days)
	{
		sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = guild_uuid;
		jsBasicHashtable["recruit_add_days"] = recruit_add_days;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.PUBLISH_RECRUIT_ADS, jsonSendTestLogin, null, "PublishRecruitAds_Response");	
	}		
	
	// return data
	public void PublishRecruitAds_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Done);
							
							long newRecruitEndTime = (long)returnJSON.GetNumber("adTime");
							sProp.SetProp("RecruitEndTim", newRecruitEndTime);
							return ;
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("PublishRecruitAds_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	

	//-------------------------------------------------------------
	public void RemoveManager(string guild_uuid, string my_device_id, string manager_device_id)
	{
		sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = guild_uuid;
		jsBasicHashtable["targetId"] = manager_device_id;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.REMOVE_MANAGER, jsonSendTestLogin, null, "RemoveManager_Response");	
	}		
	
	// return data
	public void RemoveManager_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("RemoveManagerCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_RemoveManager_NotMaster
							|| code == ProtocolCode.CodeResult.CODE_RemoveManager_TargetNotInGuild
							|| code == ProtocolCode.CodeResult.CODE_RemoveManager_TargetIsNotManager
							|| code == ProtocolCode.CodeResult.CODE_RemoveManager_Self
							)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("RemoveManager_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void RemoveMember(string guild_uuid, string my_device_id, string member_device_id)
	{
		sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["targetId"] = member_device_id;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.REMOVE_MEMBER, jsonSendTestLogin, null, "RemoveMember_Response");	
	}		
	
	// return data
	public void RemoveMember_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");

						sProp.SetProp("RemoveMemberCode", code);

						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_RemoveMember_RightLimit
							|| code == ProtocolCode.CodeResult.CODE_RemoveMember_CannotRemoveSelf
							|| code == ProtocolCode.CodeResult.CODE_RemoveMember_TargetIsNotInGuild
							)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("RemoveMember_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void SearchGuild(string guild_str)
	{
		sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_str"] = guild_str;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.SEARCH_GUILD, jsonSendTestLogin, null, "SearchGuild_Response");	
	}		
	
	// return data
	public void SearchGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						string code = returnJSON.GetString("code");
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Done);
							
							List<Guild> guilds = new List<Guild>();
							
							JSONArray jsonArray = returnJSON.GetArray("guilds");
							for (int i = 0; i < jsonArray.Length; ++i)
							{
								JSONObject jsonObj = jsonArray[i].Obj;
								string guildUUID = jsonObj.GetString("guild_uuid");
								
								if (!string.IsNullOrEmpty(guildUUID))
								{
									Guild guild = new Guild();
									guild.Name = jsonObj.GetString("guild_name");
									guild.ID = guildUUID;
									guild.Level = (int)jsonObj.GetNumber("guild_level");
									guild.m_openType = jsonObj.ContainsKey("guild_open_type") ?
										(Guild.enGuildOpenType)(int)jsonObj.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
									guild.m_MasterName = jsonObj.ContainsKey("guild_master_name") ? 
										jsonObj.GetString("guild_master_name") : string.Empty;
									guild.m_iGuildIconIndex = jsonObj.ContainsKey("guild_icon_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_index")) : 0;
									guild.m_iGuildIconColorIndex = jsonObj.ContainsKey("guild_icon_color_index") ? 
										int.Parse(jsonObj.GetString("guild_icon_color_index")) : 0;
									guild.m_iGuildIconBgIndex = jsonObj.ContainsKey("guild_iconbg_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_index")) : 0;
									guild.m_iGuildIconBgColorIndex = jsonObj.ContainsKey("guild_iconbg_color_index") ? 
										int.Parse(jsonObj.GetString("guild_iconbg_color_index")) : 0;
									guild.ExpansionCount = (int)jsonObj.GetNumber("guild_expansion_count");
									guild.Score = (int)jsonObj.GetNumber("score");
									guild.RecruitEndTime = (long)jsonObj.GetNumber("adTime");
									guild.miMemberCount = (int)jsonObj.GetNumber("memberCount");		
									guild.m_lsMembers = new List<Guild.GuildMemberInfo>();
									guild.Challenges = new List<Guild.Task>();
									
									guilds.Add(guild);
								}
								else
								{
								}
							}
							
							sProp.SetProp("SearchGuildList", guilds);
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("SearchGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void SetChallengeGuild(
		string other_guild_uuid, GamePlayMode playMode, Guild.TaskRule taskRule)
	{
		sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["other_guild_uuid"] = other_guild_uuid;
		jsBasicHashtable["play_mode"] = (int)playMode;
		jsBasicHashtable["score_rule"] = (int)taskRule;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.SET_CHALLENGE_GUILD, jsonSendTestLogin, null, "SetChallengeGuild_Response");	
	}			
	
	// return data
	public void SetChallengeGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("SetChallengeGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							long newShieldEndTime = (long)returnJSON.GetNumber("protectTime");
							sProp.SetProp("ShieldEndTime_AfterSetChallengeGuild", newShieldEndTime);
							
							ChallengeGuildInfo challengeGuildInfo = new ChallengeGuildInfo();
							challengeGuildInfo.otherGuildUUID = returnJSON.GetString("other_guild_uuid");
							challengeGuildInfo.iPlayMode = (int)returnJSON.GetNumber("play_mode");
							challengeGuildInfo.iScoreRule = (int)returnJSON.GetNumber("score_rule");
							challengeGuildInfo.iOurScore = (int)returnJSON.GetNumber("ourScore");
							challengeGuildInfo.iOtherScore = (int)returnJSON.GetNumber("otherScore");
							challengeGuildInfo.lEndTime = (long)returnJSON.GetNumber("endTime");							
							challengeGuildInfo.iMaxChallengeCount = (int)returnJSON.GetNumber("ourChallengeCount");							
							// 因为target是用的guild相对唯一的编号，不是这个UUID
							challengeGuildInfo.challengeGuildId = returnJSON.GetString("challengeGuildId");					
	
							sProp.SetProp("ChallengeGuildInfo", challengeGuildInfo);
	
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_SetChallengeGuild_BeChallenged
							|| code == ProtocolCode.CodeResult.CODE_SetChallengeGuild_Protecting
							|| code == ProtocolCode.CodeResult.CODE_SetChallengeGuild_ToBusy
							|| code == ProtocolCode.CodeResult.CODE_SetChallengeGuild_TooWeak
							)
						{

						}
						else
						{
							//服务端状态错误
							sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("setChallengeGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void SetManager(string guild_uuid, string my_device_id, string manager_device_id)
	{
		sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["guild_uuid"] = guild_uuid;
		jsBasicHashtable["targetId"] = manager_device_id;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.SET_MANAGER, jsonSendTestLogin, null, "SetManager_Response");	
	}		
	
	// return data
	public void SetManager_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("SetManagerCode", code);

						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_SetManager_NotMastsr
							|| code == ProtocolCode.CodeResult.CODE_SetManager_NotInGuild
							|| code == ProtocolCode.CodeResult.CODE_SetManager_AlreadyBeen
							|| code == ProtocolCode.CodeResult.CODE_SetManager_ManagerFull)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("SetManager_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void SetMaster(string guild_uuid, string my_device_id, string target_device_id)
	{
		sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Loading);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
		jsBasicHashtable["targetId"] = target_device_id;
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.SET_MASTER, jsonSendTestLogin, null, "SetMaster_Response");	
	}		
	
	// return data
	public void SetMaster_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("SetMasterCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							return ;
						}
						else if (code == ProtocolCode.CodeResult.CODE_SetMaster_NotMaster
							|| code == ProtocolCode.CodeResult.CODE_SetMaster_TargetIsNotInGuild
							|| code == ProtocolCode.CodeResult.CODE_SetMaster_TargetIsSelf)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("SetMaster_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}	
	
	//-------------------------------------------------------------
	public void UpdateGuild(string guild_id, string my_device_id, Guild.enGuildOpenType openType, 
		int guildIconIndex, int guildIconColorIndex, int guildIconBgIndex, int guildIconBgColorIndex, 
		string guildOuterDesc, int maxMemberCount, string guildInnerDesc, int expansionCount)
	{
		sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Loading);
		sProp.SetProp("GotGuild_Update", null);
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["guild_uuid"] = guild_id;
		jsBasicHashtable["deviceid"] = my_device_id;
		jsBasicHashtable["guild_open_type"] = ((int)openType).ToString();
		jsBasicHashtable["guild_icon_index"] = guildIconIndex;
		jsBasicHashtable["guild_icon_color_index"] = guildIconColorIndex;
		jsBasicHashtable["guild_iconbg_index"] = guildIconBgIndex;
		jsBasicHashtable["guild_iconbg_color_index"] = guildIconBgColorIndex;
        jsBasicHashtable["guild_max_member_count"] = maxMemberCount;
		jsBasicHashtable["guild_expansion_count"] = expansionCount;
		
		if (string.IsNullOrEmpty(guildInnerDesc))
		{
			jsBasicHashtable["guild_inner_desc"] = string.Empty;
		}
		else
		{
			byte[] desc_Bytes = System.Text.Encoding.UTF8.GetBytes(guildInnerDesc);
			if (desc_Bytes == null)
			{
				jsBasicHashtable["guild_inner_desc"] = string.Empty;
			}
			else
			{
				jsBasicHashtable["guild_inner_desc"] = System.Convert.ToBase64String(desc_Bytes);
			}
		}
		
		if (string.IsNullOrEmpty(guildOuterDesc))
		{
			jsBasicHashtable["guild_outer_desc"] = string.Empty;
		}
		else
		{
			byte[] desc_Bytes = System.Text.Encoding.UTF8.GetBytes(guildOuterDesc);
			if (desc_Bytes == null)
			{
				jsBasicHashtable["guild_outer_desc"] = string.Empty;
			}
			else
			{
				jsBasicHashtable["guild_outer_desc"] = System.Convert.ToBase64String(desc_Bytes);
			}
		}
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.UPDATE_GUILD, jsonSendTestLogin, null, "UpdateGuild_Response");	
	}	
	
	// return data
	public void UpdateGuild_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Done);
			
			if(string.IsNullOrEmpty(response))  //服务端没有数据？
			{
				sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Error);
			}
			else
			{
				try
				{
					JSONObject returnJSON = JSONObject.Parse(response);
					
					if(returnJSON == null)
					{
						sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Error);
					}
					else
					{
						sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Done);
						
						string code = returnJSON.GetString("code");
						
						sProp.SetProp("UpdateGuildCode", code);
						
						if (code == ProtocolCode.CodeResult.CODE_OK)
						{
							string strGuildUUID = returnJSON.GetString("guild_uuid");
							if (!string.IsNullOrEmpty(strGuildUUID))
							{
								Guild guild = new Guild();
								
								guild.Name = returnJSON.GetString("guild_name");
								guild.ID = strGuildUUID;
								guild.Level = (int)returnJSON.GetNumber("guild_level");
								guild.m_openType = returnJSON.ContainsKey("guild_open_type") ?
									(Guild.enGuildOpenType)(int)returnJSON.GetNumber("guild_open_type") : Guild.enGuildOpenType.GuildOpenType_NeedVerify;
								guild.m_MasterName = returnJSON.ContainsKey("guild_master_name") ? 
									returnJSON.GetString("guild_master_name") : string.Empty;
								guild.m_iGuildIconIndex = returnJSON.ContainsKey("guild_icon_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_index")) : 0;
								guild.m_iGuildIconColorIndex = returnJSON.ContainsKey("guild_icon_color_index") ? 
									int.Parse(returnJSON.GetString("guild_icon_color_index")) : 0;
								guild.m_iGuildIconBgIndex = returnJSON.ContainsKey("guild_iconbg_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_index")) : 0;
								guild.m_iGuildIconBgColorIndex = returnJSON.ContainsKey("guild_iconbg_color_index") ? 
									int.Parse(returnJSON.GetString("guild_iconbg_color_index")) : 0;
							    string tempDesc = string.Empty;
							    string tempOuter = string.Empty;
							    GetInnerAndOuterDesc(returnJSON, out tempDesc, out tempOuter);
							    guild.InnerDesc = tempDesc;
							    guild.OuterDesc = tempOuter;
								guild.ExpansionCount = (int)returnJSON.GetNumber("guild_expansion_count");
								guild.Score = (int)returnJSON.GetNumber("score");
								guild.RecruitEndTime = (long)returnJSON.GetNumber("adTime");
								guild.miMemberCount = (int)returnJSON.GetNumber("memberCount");
								guild.TotalScoreToNextLevel = (int)returnJSON.GetNumber("upgradeScore");
								
								List<Guild.GuildMemberInfo> memberList = new List<Guild.GuildMemberInfo>();
								JSONArray jsonArray = returnJSON.GetArray("guild_members");
								for (int i = 0; i < jsonArray.Length; ++i)
								{
									Guild.GuildMemberInfo memberInfo = new Guild.GuildMemberInfo();
									memberInfo.uuid = jsonArray[i].Obj.GetString("memberId");
									memberInfo.name = jsonArray[i].Obj.GetString("memberName");
									memberInfo.type = (Guild.enMemberType)(int)jsonArray[i].Obj.GetNumber("memberType");
									memberInfo.score = (int)jsonArray[i].Obj.GetNumber("score");    // 排行用score，跟个人积分统一
									
									memberInfo.avtType = BrariVex.Avatar.AvatarType.Avatar_001;
									if (jsonArray[i].Obj.ContainsKey("avatorId"))
									{
										string strAvatarId = jsonArray[i].Obj.GetString("avatorId");
										if (!string.IsNullOrEmpty(strAvatarId))
										{
											memberInfo.avtType = (BrariVex.Avatar.AvatarType)int.Parse(strAvatarId);
										}
									}									
									memberInfo.country = jsonArray[i].Obj.GetString("country");
									
									memberList.Add(memberInfo);
								}	
								guild.Members = memberList;
								guild.Members.Sort(Guild.CompareScore);
								
								List<Guild.Task> challenges = new List<Guild.Task>();
								JSONArray challengesJSONArray = returnJSON.GetArray("challenges");
								for (int i = 0; i < challengesJSONArray.Length; ++i)
								{
									Guild.Task task = new Guild.Task();
									
									task.mTargetId = challengesJSONArray[i].Obj.GetString("other_guild_uuid");
									task.mEndTime = (long)challengesJSONArray[i].Obj.GetNumber("endTime");
									int playMode1 = (int)challengesJSONArray[i].Obj.GetNumber("play_mode");
									task.mPlayMode = (GamePlayMode)playMode1;
									int ruleValue = (int)challengesJSONArray[i].Obj.GetNumber("score_rule");
									task.mRule = (Guild.TaskRule)ruleValue;
									task.mMyScore = (int)challengesJSONArray[i].Obj.GetNumber("ourScore");
									task.mOtherScore = (int)challengesJSONArray[i].Obj.GetNumber("otherScore");
									task.mMyMaxChallengeCount = (int)challengesJSONArray[i].Obj.GetNumber("ourChallengeCount");
									task.challengeGuildId =  challengesJSONArray[i].Obj.GetString("challengeGuildId");
									
									challenges.Add(task);
								}
								guild.Challenges = challenges;
								
								sProp.SetProp("GotGuild_Update", guild);
							}
							else
							{
								// 这个时候Guild，返回是空的，我想代表没有Guild，
								sProp.SetProp("GetGuild_Status", (int)GetServerDataStatus.Error);
							}
						}
						else if (code == ProtocolCode.CodeResult.CODE_UpdateGuild_NoGuild
							|| code == ProtocolCode.CodeResult.CODE_UpdateGuild_NoRight
							|| code == ProtocolCode.CodeResult.CODE_UpdateGuild_NotMineGuild)
						{
						}
						else
						{
							//服务端状态错误
							sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Error);
						}
					}
				}
				catch(System.Exception)
				{
					sProp.SetProp("UpdateGuild_Status", (int)GetServerDataStatus.Error);
				}
			}			
		}
	}		
	
	//--------------------------------------------------------------
	public static void GetInnerAndOuterDesc(Boomlagoon.JSON.JSONObject jsonData, 
		out string strInnerDesc, out string strOuterDesc)
	{
		try
		{
		    if (jsonData.ContainsKey("guild_inner_desc"))
		    {
		        string base64Desc = jsonData.GetString("guild_inner_desc");
		        if (string.IsNullOrEmpty(base64Desc))
		        {
					strInnerDesc = string.Empty;
		        }
		        else
		        {
		        	try
		        	{
		        		byte[] descBytes = System.Convert.FromBase64String(base64Desc);
						strInnerDesc = System.Text.Encoding.UTF8.GetString(descBytes, 0, descBytes.Length);
					}
					catch (System.Exception)
					{
                          strInnerDesc = base64Desc;
					}
		        }
		    }
		    else
		    {
				strInnerDesc = string.Empty;
		    }
		}
		catch (System.Exception)
		{
			strInnerDesc = string.Empty;
	    }
	    
	    try
		{
		    if (jsonData.ContainsKey("guild_outer_desc"))
		    {
		        string base64Desc = jsonData.GetString("guild_outer_desc");
		        if (string.IsNullOrEmpty(base64Desc))
		        {
		            strOuterDesc = string.Empty;
		        }
		        else
		        {
		        	try
		        	{
		        		byte[] descBytes = System.Convert.FromBase64String(base64Desc);
		        		strOuterDesc = System.Text.Encoding.UTF8.GetString(descBytes);
					}
					catch (System.Exception)
					{
                        strOuterDesc = base64Desc;
					}
		        }
		    }
		    else
		    {
				strOuterDesc = string.Empty;
		    }
		}
		catch (System.Exception)
		{
            strOuterDesc = string.Empty;
	    }
	}

	//-------------------------------------------------------------
	//注意协议名的大小写
	public void GetDeviceId_Repair(string device_id, string device_id2)
	{
		sProp.SetProp("GetDeviceIdStatus_Repair", 0);   //Sending;

		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceId"] = device_id;
		jsBasicHashtable["deviceId2"] = device_id2;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GET_DEVICE_ID, jsonSendTestLogin, null, "GetDeviceId_Repair_Response");
	}
	
	public void GetDeviceId_Repair_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetDeviceIdStatus_Repair", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetDeviceIdStatus_Repair", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetDeviceIdStatus_Repair", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("GetDeviceIdStatus_Repair", (int)GetServerDataStatus.Done);
			JSONObject returnJSON = JSONObject.Parse(response);
			
			try
			{
				int code = (int)returnJSON.GetNumber("code");

				if (code == 0)
				{
					string oldDeviceId = returnJSON.GetString("oldDeviceId");
					
					m_ServerDeviceID = oldDeviceId;
				}
				else
				{
					sProp.SetProp("GetDeviceIdStatus_Repair", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
				sProp.SetProp("GetDeviceIdStatus_Repair", (int)GetServerDataStatus.Error);
			}
		}
	}
	
	//-------------------------------------------------------------
	//GetUserData
	public void GetUserData_Repair(string strDeviceID)
	{
		sProp.SetProp("GetUserDataStatus_Repair", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = strDeviceID;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.GETUSERDATA, jsonSendTestLogin, null, "GetUserData_Repair_Response");
	}
	
	//return data
	public void GetUserData_Repair_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("GetUserDataStatus_Repair", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("GetUserDataStatus_Repair", (int)GetServerDataStatus.Error);
		}
		else if(string.IsNullOrEmpty(response))  //服务端没有数据？
		{
			sProp.SetProp("GetUserDataStatus_Repair", (int)GetServerDataStatus.Error);
		}
		else
		{
			Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
			sProp.SetProp("GetUserDataStatus_Repair", (int)GetServerDataStatus.Done);
			try
			{
				int code = (int)returnJSON.GetNumber("code");
				if (code == 0)
				{
					string strGameCenterID = string.Empty;
					if (returnJSON.ContainsKey("gamecenterid"))
					{
						strGameCenterID = returnJSON.GetString("gamecenterid");
						sProp.SetProp("UserGameCenterID_Repair", strGameCenterID);  
					}
					
					string userData = returnJSON.GetString( "data");
					sProp.SetProp("UserData_Repair", userData);
					
					try
					{
						string out_text = Utils.DecryptData(userData, 
							ConfigManager.Instance().GetDataConfig().GetGameDataEncryptKey());						
					}
					catch (System.Exception)
					{
					}
				}
				else
				{
					sProp.SetProp("GetUserDataCode_Repair", code);
					
					if (code == 2) //用户不存在
					{
					}
					
					sProp.SetProp("GetUserDataStatus_Repair", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
			}
		}
	}
	
	//-------------------------------------------------------------
	//SetUserData
	public void SetUserData_Repair(string strDeviceID, string strNickName, int level,int avatar_id, string strUserData, int glory)
	{
		sProp.SetProp("SetUserDataStatus_Repair", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["tdev"] = 0;
		jsBasicHashtable["deviceid"] = strDeviceID;
		jsBasicHashtable["nickname"] = strNickName;
		jsBasicHashtable["level"] = level;
		jsBasicHashtable["avatarid"] = avatar_id;
		jsBasicHashtable["score"] = glory;
		jsBasicHashtable["data"] = strUserData;
		
		string jsonSingleUserData = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer(Protocol.SETUSERDATA, jsonSingleUserData, null, "SetUserData_Repair_Response");
	}
	
	//return data
	public void SetUserData_Repair_Response(int taskId, int result, string server, string action, string response, string param)
	{
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("SetUserDataStatus_Repair", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("SetUserDataStatus_Repair", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("SetUserDataStatus_Repair", (int)GetServerDataStatus.Done);
			try
			{
				Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
				int code = (int)returnJSON.GetNumber("code");
				if (code == 0)
				{
					sProp.SetProp("SetUserDataStatus_Repair", (int)GetServerDataStatus.Done);
				}
				else
				{
					sProp.SetProp("SetUserDataStatus_Repair", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
				sProp.SetProp("SetUserDataStatus_Repair", (int)GetServerDataStatus.Error);
			}
		}
	}
	
	//-------------------------------------------------------------
	//
	public void CheckUserOnline_Repair(string strDeviceID)
	{
		sProp.SetProp("CheckUserOnline_Repair", 0);   //Sending;
		
		System.Collections.Hashtable jsBasicHashtable = new System.Collections.Hashtable();
		jsBasicHashtable["deviceid"] = strDeviceID;
		
		string jsonSendTestLogin = JsonMapper.ToJson(jsBasicHashtable);
		SendJsonToGameServer("Infinity/dev/DHasData", jsonSendTestLogin, null, "CheckUserOnline_Repair_Response");
	}
	
	//return data
	public void CheckUserOnline_Repair_Response(int taskId, int result, string server, string action, string response, string param)
	{
		//{"has":true,"msg":"success","code":0}
		
		if (result == (int)NetErrorCode.Timeout)
		{
			sProp.SetProp("CheckUserOnline_Repair", (int)GetServerDataStatus.Timeout);
		}
		else if (result == (int)NetErrorCode.Exception || result == (int)NetErrorCode.Interruption)
		{
			sProp.SetProp("CheckUserOnline_Repair", (int)GetServerDataStatus.Error);
		}
		else
		{
			sProp.SetProp("CheckUserOnline_Repair", (int)GetServerDataStatus.Done);
			try
			{
				Boomlagoon.JSON.JSONObject returnJSON = Boomlagoon.JSON.JSONObject.Parse(response);
				int code = (int)returnJSON.GetNumber("code");
				if (code == 0)
				{
					sProp.SetProp("CheckUserOnline_Repair", (int)GetServerDataStatus.Done);

					bool has = returnJSON.GetBoolean("has");
					sProp.SetProp("CheckUserOnline_OnlineResult", has); 
				}
				else
				{
					sProp.SetProp("CheckUserOnline_Repair", (int)GetServerDataStatus.Error);
				}
			}
			catch(System.Exception)
			{
			}
		}
	}
}
