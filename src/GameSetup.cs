using System.Collections.Generic;
using UnityEngine;
using TNetSdk;
using BrariVex;

public class GameSetup : MonoBehaviour
{
	public enum NPlayerDataType
	{
		E_HP,
		E_MaxHP,
		E_Hitted,
		E_HittedColorChanged,
		E_Fire,
		E_PlayerALive,
		E_PlayerDeath,
		E_Skill_Vertigo,
		E_Skill_VertigoEffect,
		E_Skill_RunFast,
		E_Skill_HailMary,
		E_Skill_FancyFootwork,
		E_Statistics_Killed,
		E_Statistics_Death,
		E_BattleStart,
		E_BattleEnd,
		E_BattleEndReward,
		E_SkillStart,
		E_SkillStop,
		E_UseKnifeAndAttack,
		E_SpawnRainstormCannon,
		E_SpawnPilgrimsSpy,
		E_HitResult,
		E_ShieldBroken,
		E_ItemHitted,
		E_ItemDestroy,
		E_GamerTimer,
		E_IceGun_FreezeResult,
		E_MechEye_Attack,
		E_DoPortal,
		E_MedicalStationAddHP,
		E_NinjaFenshenTarget,
		E_ProtossWeaponTarget,
		E_PropsBuffItem,
		E_KillerPropsBuffItem,
		E_HalloweenPet_Attack,
		E_Halloween012GhostPumpkinTarget,
		E_HandleSkillSlot,
		E_HunterMarkAimTarget,
		E_HunterMarkTarget,
	}

	private static GameSetup instance = null;
	
	#region Fields

	private GameData m_GameData = null;
	
	private PVPBattleDataRecord m_PVPBattleDataRecord = null;
	protected float startTime;

	private float m_fGameStartTimer = -1.0f;
	private float m_fGameStartTime = 2.0f;
	private string m_strLastAnimationName = string.Empty;
	
	public bool m_bIsSendBattleEndMsg = false;

	protected float m_CurBattleTime;
	public double m_BattleStartNetTime;
	public bool m_BattleTimeout;

	private int m_RedTeamGold = 600;
	private int m_BlueGroupGold = 600;
	private int m_RedTeamHeadCount = 15;
	private int m_BlueTeamHeadCount = 15;
	private string m_strGameMessage = string.Empty;

	public float m_fCountDownTime = 300.0f;
	#endregion
	
	#region Members
	
	private bool m_bBattleStart = false;//V 战斗或教程开始
		
	private NetworkEventCallBackInterface m_NetworkEventCallBack = null;

	private bool m_roomClosed = false;

	#endregion
	
	/// <summary>
	/// You can call this property an everywhere! :)
	/// </summary>
	public static GameSetup Instance
	{
		get { return instance; }
	}
	#region Getter/Setter
	/// <summary>
	///获得和设置RedTeamGold
	/// </summary>
	public int RedTeamGold { get => m_RedTeamGold; set => m_RedTeamGold = value; }
	/// <summary>
	///获得和设置BlueGroupGold
	/// </summary>
	public int BlueTeamGold { get => m_BlueGroupGold; set => m_BlueGroupGold = value; }
	/// <summary>
	///获得和设置RedTeamHeadCount
	/// </summary>
	public int RedTeamHeadCount { get => m_RedTeamHeadCount; set => m_RedTeamHeadCount = value; }
	/// <summary>
	///获得和设置BlueTeamHeadCount
	/// </summary>
	public int BlueTeamHeadCount { get => m_BlueTeamHeadCount; set => m_BlueTeamHeadCount = value; }

	public int BlueTeamBombScore { get; set; } = 0;

	// A death costs its team one head (ShaLu, DouNiu: the dead player's program and each that gets its E_Statistics_Death)
	// and, in the team deathmatch, up to TEAM_GOLD_PER_DEATH of its gold, which the other team gets: both start at 600 and
	// the room closes at 1000 (a chosen number: the code gives none).
	public const int TEAM_GOLD_PER_DEATH = 20;
	public void LoseTeamHead(int groupId)
	{
		if (groupId == 1) BlueTeamHeadCount--; else if (groupId == 2) RedTeamHeadCount--;
		if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team && (groupId == 1 || groupId == 2))
		{
			int gold = Mathf.Min(TEAM_GOLD_PER_DEATH, groupId == 1 ? BlueTeamGold : RedTeamGold);
			BlueTeamGold += groupId == 1 ? -gold : gold;
			RedTeamGold += groupId == 2 ? -gold : gold;
		}
	}

	public int RedTeamBombScore { get; set; } = 0;

	public string DebugMsg
	{
		get => m_strGameMessage;

		set
		{
			m_strGameMessage = value;
			if (m_strGameMessage != string.Empty)
			{
			}
		}
	}
	#endregion

	#region Public Methods
	public void SetNetworkEventCallBack(NetworkEventCallBackInterface callback)
	{
		m_NetworkEventCallBack = callback;
	}
	public double BattleStartNetTime
	{
		get { return m_BattleStartNetTime; }
	}

	//当前是否房主
	public bool RoomOwnerIsMe
	{
		get
		{
			if (TNetManager.Instance().Connection.CurRoom.RoomMasterID == TNetManager.Instance().Connection.Myself.Id)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 通过ID获取用户
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TNetUser GetUserByID(int id)
	{
		return TNetManager.Instance().Connection.CurRoom.GetUserById(id);
	}

	/// <summary>
	/// 获取房间所有用户
	/// </summary>
	/// <returns></returns>
	public List<TNetUser> GetRoomUserList()
	{
		return TNetManager.Instance().Connection.CurRoom.UserList;
	}

	private void SubscribeDelegates()
	{
		if (TNetManager.Instance().Connection != null)
		{
			TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.CONNECTION_KILLED, OnConnectionKilled);
			TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.DISCONNECT, OnConnectionLost);
			TNetManager.Instance().Connection.AddEventListener(TNetEventSystem.REVERSE_HEART_TIMEOUT, OnHeartBeatTimeOut);

			//PLAYER
			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.USER_EXIT_ROOM, OnUserLeaveRoom);
			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.ROOM_MASTER_CHANGE, OnMasterChanged);
			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, OnNetworkMessage);

			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.LOCK_STH, OnLockSthResponse);
		}
	}

	public void UnsubscribeDelegates()
	{
		if (TNetManager.Instance().Connection != null)
		{
			TNetManager.Instance().Connection.RemoveAllEventListeners();
		}
	}

	public void UnsubscribeDelegates(TNetEventSystem eventType, EventListenerDelegate listener)
	{
		if (TNetManager.Instance().Connection != null)
        {
			TNetManager.Instance().Connection.RemoveEventListener(eventType, listener);
		}

        DebugMsg = "UnsubscribeDelegates|Time" + Time.time;
    }

    public void UnsubscribeDelegates(TNetEventRoom eventType, EventListenerDelegate listener)
    {
		if (TNetManager.Instance().Connection != null)
		{
			TNetManager.Instance().Connection.RemoveEventListener(eventType, listener);
		}

        DebugMsg = "UnsubscribeDelegates|Time" + Time.time;
    }	
 
	void Awake()
	{		
		instance = this;
		m_bBattleStart = false;
		m_bDailyTask_Win1v1_Get = false; 

		m_GameData = GameApp.GetInstance().GetGameData();		
		ApplicationOnPause.Instance.useful = false;
	}

	void OnDestroy()
	{
		ApplicationOnPause.Instance.useful = true;		
	}

	void Start()
    {
        if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team)
        {
            m_fCountDownTime = 240;
            RedTeamGold = 600;
            BlueTeamGold = 600;
        }
        //勇者闯关
		else if(m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu)
        {
            m_fCountDownTime = 240;
            RedTeamGold = 0;
            BlueTeamGold = 0;
            BlueTeamHeadCount = 20;
            RedTeamHeadCount = 20;
        }
		else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu)
		{
			m_fCountDownTime = 180;
			RedTeamGold = 0;
			BlueTeamGold = 0;
			BlueTeamHeadCount = 5;
			RedTeamHeadCount = 5;
		}
		else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH)
		{
			m_fCountDownTime = 240;
			RedTeamGold = 0;
			BlueTeamGold = 0;
		}
		else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
		{
			m_fCountDownTime = 240;
			BlueTeamBombScore = 0;
			RedTeamBombScore = 0;
		}

		m_PVPBattleDataRecord = new PVPBattleDataRecord();
		m_PVPBattleDataRecord.Init(m_GameData.GetPVPKillBreakTime());
		SubscribeDelegates();
        m_fGameStartTimer = 0.0f;
	}

	void Update()
	{
		if (TNetManager.Instance().Connection != null && RoomOwnerIsMe)
		{
			TNetRoom room = TNetManager.Instance().Connection.CurRoom;
			if (!room.ContainsVariable(TNetRoomVarType.R_BeginBattleInfo) && m_fGameStartTimer >= 0.0f)
			{
				m_fGameStartTimer += Time.deltaTime;
				if (m_fGameStartTimer > m_fGameStartTime)
				{
					m_fGameStartTimer = -1.0f;
					SetBattleStartRoomVariable();
					NetworkTransformSender ntSend = (PlayerManager.Instance.GetPlayerObject().GetComponent(typeof(NetworkTransformSender))) as NetworkTransformSender;
					ntSend.StartSendTransform();
				}
			}
		}

		CheckRoomVarialbe_BattleStart();
		CheckRoomVarialbe_RoomClosed();

		if (m_bBattleStart)
		{
			float battleTime = GetBattleTime();
			if (battleTime <= 0.0f)
			{
				if (!m_bIsSendBattleEndMsg)
				{
					ReqBattleEnd();
				}
			}
			else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu)
			{
				bool teamOut = false;
				if (RedTeamHeadCount <= 0)
				{
					teamOut = true;
				}
				else if (BlueTeamHeadCount <= 0)
				{
					teamOut = true;
				}

				if (teamOut)
				{
					if (!m_bIsSendBattleEndMsg)
					{
						ReqBattleEnd();
					}

					if (!m_bDailyTask_Win1v1_Get)
					{
						m_bDailyTask_Win1v1_Get = true;
						Player player = PlayerManager.Instance.GetPlayerClass();
						if (player != null)
						{
							if ((player.m_iNGroupID == 1 && RedTeamHeadCount <= 0) || (player.m_iNGroupID == 2 && BlueTeamHeadCount <= 0))
							{
								if (GameApp.GetInstance().GetGameData().m_CurDailyTask != null && GameApp.GetInstance().GetGameData().IsHaveDailyTaskLimitWeapon())
								{
									GameApp.GetInstance().GetGameData().m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_Win1v1);
								}
							}
						}
					}
				}
			}
			else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
			{
				bool bombEnd = RedTeamBombScore >= 3 || BlueTeamBombScore >= 3;
				if (bombEnd && !m_bIsSendBattleEndMsg)
				{
					ReqBattleEnd();
				}
			}

			JudgeWinnerOfUserLeave();
		}
	}
	
#region private function
	/// <summary>
	/// 获取游戏当前时间
	/// </summary>
	/// <returns></returns>
	public float GetBattleTime()
	{
		if (m_bBattleStart)
		{
			if (TNetManager.Instance().Connection != null)
			{
				double curTime = TNetManager.Instance().Connection.TimeManager.NetworkTime;
				float time = (float)(curTime - m_BattleStartNetTime) / 1000;
				
				if (time > m_fCountDownTime)
				{
					m_CurBattleTime = -1.0f;
				}
				else
				{
					m_CurBattleTime = time;
					
					if (m_CurBattleTime <= 0.0f)
					{
						m_CurBattleTime = 0.01f;
					}
				}
			}
		}
		else
		{
			m_CurBattleTime = 0.0f;
		}
		return m_CurBattleTime;
	}

	public int GetGroupId(int userId, bool IsMine = false)
	{
		TNetUser user;
		if(IsMine)
		{
			user = TNetManager.Instance().Connection.Myself;
		}
		else
		{
			user = GetUserByID(userId);
		}

		int groupID = 0;
		int seatID = 0;
		if (user != null)
		{
			seatID = user.SitIndex;
		}
		else
		{
			return -1;
		}

		if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
			|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
		{
			MiscData.enTeam enGroupId = GetTeamGroupOfSeat(seatID);
			switch (enGroupId)
			{
				case MiscData.enTeam.Blue:
					groupID = 1;
					break;
				case MiscData.enTeam.Red:
					groupID = 2;
					break;
				default:
					groupID = 1;
					break;
			}
		}
		else
		{
			groupID = 0;
		}

		DebugMsg = "GetGroupId() | GroupID:" + groupID + "|SeatID|" + seatID;
		return groupID;
	}

	public int GetPosId(int groupId)
	{
		int posId = 0;

		if (TNetManager.Instance().Connection != null)
		{
			int Myid = TNetManager.Instance().Connection.Myself.SitIndex;
			if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
				|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
			{
				if (groupId == 1)
				{
					posId = Myid;
				}
				else if (groupId == 2)
				{
					posId = Myid;
				}
				else
				{
					DebugMsg = "Error GetPosId Function | groupId:" + groupId;
				}
			}
			else
			{				
				DebugMsg = "Error GetPosId Function | groupId:" + groupId;
			}
		}
		return posId;
	}

	#endregion

	
	#region 游戏战斗统计

	/// <summary>
	/// 死亡统计
	/// </summary>
	/// <param name="AttackeerID">攻击者</param>
	/// <param name="deadProperty">死亡信息</param>
	public void BattleStatisticsOfDeath(int AttackeerID, PlayerDeadProperty deadProperty)
	{
		TNetUser me = TNetManager.Instance().Connection.Myself;
		TNetUser attacker = TNetManager.Instance().Connection.CurRoom.GetUserById(AttackeerID);
		if (me.ContainsVariable(TNetUserVarType.E_StatisticsInfo))
		{
			//Calculate DeathCount and Battle point of Deader.
			SFSObject sfsObjBKillDeath = me.GetVariable(TNetUserVarType.E_StatisticsInfo);
			int deathCount = sfsObjBKillDeath.GetInt("DeathCount");
			sfsObjBKillDeath.PutInt("DeathCount", (deathCount + 1));

			int BP = sfsObjBKillDeath.GetInt("BP");

			if (attacker != null)
			{
				int DeaderLevel = BattlePoint.GetCurrentLevelByBP(m_GameData.bp).level;
				int AttackerLevel = BattlePoint.GetCurrentLevelByBP(attacker.GetVariable(TNetUserVarType.E_PlayerInfo).GetInt("BP")).level;

				sfsObjBKillDeath.PutInt("BP", (BP - BattlePoint.GetDecrease(DeaderLevel, AttackerLevel)));
			}

			TNetManager.Instance().SetUserVariable(TNetUserVarType.E_StatisticsInfo, sfsObjBKillDeath);
			DebugMsg = "[Require UserVariables] -||Time:" + Time.time;

			ReqSyncPlayerData(NPlayerDataType.E_Statistics_Death);
			LoseTeamHead(GetGroupId(me.Id, true));
			if (attacker != null)
			{
				SendPlayerKilledToKiller(attacker.Id, deadProperty);
				SendPlayerKilledInfo(attacker.Id);
				string text = GameApp.GetInstance().GetGameData().GetNName(attacker.Name) + "[De!ath#Msg%]" + GameApp.GetInstance().GetGameData().GetNName(me.Name);
				ReqChatMsg(text, NetWorkMessageInfo.E_NetCMD.CMD_StruckInformation);
			}
            GameApp.GetInstance().GetGameData().AddNBattleStatisticsOnce(NetworkGameData.NBattleStatistics.E_NBATTLEDEATHS);

            //PVP统计数据
            m_PVPBattleDataRecord.DeadOnce();
        }
	}

	/// <summary>
	/// Kill数统计
	/// </summary>
	public void BattleStatisticsOfKill(PlayerDeadProperty deadProperty)
	{
		TNetUser me = TNetManager.Instance().Connection.Myself;
		if (me.ContainsVariable(TNetUserVarType.E_StatisticsInfo))
		{
			SFSObject sfsObjBKillDeath = me.GetVariable(TNetUserVarType.E_StatisticsInfo);
			int killCount = sfsObjBKillDeath.GetInt("KillCount");
			sfsObjBKillDeath.PutInt("KillCount", (killCount + 1));

			TNetUser user = TNetManager.Instance().Connection.CurRoom.GetUserById(deadProperty.m_iNetID);
			Player recipientPlayer = PlayerManager.Instance.GetRecipient(deadProperty.m_iNetID);
			if (recipientPlayer != null && m_GameData.m_CurDailyTask != null)
			{
				m_GameData.m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillPlayerWithBomb);
			}

			if(user != null)
            {
				if (user.ContainsVariable(TNetUserVarType.E_PlayerInfo))
				{
					SFSObject sfsObjPInfo = user.GetVariable(TNetUserVarType.E_PlayerInfo);
					if (sfsObjPInfo.ContainsKey("Level"))
					{
						int otherLevel = sfsObjPInfo.GetInt("Level");
						int killExpCount = GameData.GetKillExpCount((int)m_GameData.Level, otherLevel);
						if (m_GameData.m_CurDailyTask != null && m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_2 && m_GameData.IsHaveDailyTaskLimitWeapon())
						{
							killExpCount *= 2;
						}

						int killGetExpCount = 0;
						int killGoldCount = 0;
						int bpIncrease = 0;

						if (m_GameData.PrivateRoom == false)
						{
							int killGetGoldCount = GameData.GetKillGoldCount((int)m_GameData.Level, otherLevel);//勇者第４阶  预料的平均金币收益是 9～11

							if (m_GameData.m_CurDailyTask != null)
							{
								if (m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_3)
								{
									if (m_GameData.IsHaveDailyTaskLimitWeapon())
									{
										killGetGoldCount = Mathf.CeilToInt((float)killGetGoldCount * 1.5f);
									}
								}
								else if (m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_6)
								{
									if (m_GameData.IsHaveDailyTaskLimitWeapon())
									{
										killGetGoldCount = Mathf.CeilToInt((float)killGetGoldCount * 1.5f);
									}
								}
								else if (m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_9)
								{
									if (m_GameData.IsHaveDailyTaskLimitWeapon())
									{
										killGetGoldCount = Mathf.CeilToInt((float)killGetGoldCount * 2);
									}
								}
								else if (m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_10)
								{
									if (m_GameData.IsHaveDailyTaskLimitWeapon())
									{
										killGetGoldCount = Mathf.CeilToInt((float)killGetGoldCount * 2);
									}
								}
								else if (m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_11)
								{
									if (m_GameData.IsHaveDailyTaskLimitWeapon())
									{
										killGetGoldCount = Mathf.CeilToInt((float)killGetGoldCount * 2);
									}
								}
								else if (m_GameData.m_CurDailyTask.m_TaskType == DailyTask.enDailyTaskType.DailyTaskType_12)
								{
									if (m_GameData.IsHaveDailyTaskLimitWeapon())
									{
										killGetGoldCount = Mathf.CeilToInt((float)killGetGoldCount * 2);
									}
								}
							}

							killGoldCount = m_GameData.CollectKillGold(killGetGoldCount);
							killGetExpCount = m_GameData.CollectKillExp(killExpCount);

							int DeaderLevel = BattlePoint.GetCurrentLevelByBP(m_GameData.bp).level;
							int AttackerLevel = BattlePoint.GetCurrentLevelByBP(sfsObjPInfo.GetInt("BP")).level;

							bpIncrease = BattlePoint.GetIncrease(DeaderLevel, AttackerLevel);
						}

						GameApp.GetInstance().GetGameScene().CreateUI2DText(killGoldCount.ToString(), Camera.main.transform.position + Camera.main.transform.forward * 10.0f, UI2DTextContainer.enUI2DTextType.TYPE_ADDMONYE, true);

						int killTotalKillGold = sfsObjBKillDeath.GetInt("TotalKillGold");
						sfsObjBKillDeath.PutInt("TotalKillGold", (killTotalKillGold + killGoldCount));

						int killTotalKillExp = sfsObjBKillDeath.GetInt("TotalKillExp");
						sfsObjBKillDeath.PutInt("TotalKillExp", (killTotalKillExp + killGetExpCount));

						int BP = sfsObjBKillDeath.GetInt("BP");
						sfsObjBKillDeath.PutInt("BP", (BP + bpIncrease));
					}
				}
			}			

			TNetManager.Instance().SetUserVariable(TNetUserVarType.E_StatisticsInfo, sfsObjBKillDeath);

			float hp = GameApp.GetInstance().GetGameScene().GetPlayer().HP;
			float maxHP = GameApp.GetInstance().GetGameScene().GetPlayer().GetMaxHp();
			if (hp > 0.0f && (hp / maxHP) < 0.25f)
			{
				m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_KillOnceBeyond25PerHp);
			}

			WeaponInfo info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(deadProperty.m_weaponCat, 0);
			if (info != null && (int)info.type == (int)WeaponType.Knife)
			{
				m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_KillOnceWithKnife);
			}

            if (deadProperty.m_bSeckill)
            {
                m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_Seckill);
            }

            if (deadProperty.m_bHeadShot)
            {
                m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_HeadshotKill);
            }

            if (deadProperty.m_bDeadOnShield)
            {
                m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_KillOnceOnShield);
            }

            //PVP统计数据
            double netTime = TNetManager.Instance().Connection.TimeManager.NetworkTime;
            PVPBattleDataRecord.enKillType kill = m_PVPBattleDataRecord.KillOnce(netTime/1000.0f);
            switch(kill)
            {
                case PVPBattleDataRecord.enKillType.Kill_One:

                    break;
                case PVPBattleDataRecord.enKillType.Kill_DoubleKill:
                    m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_DoubleKill);
                    Player p = PlayerManager.Instance.GetPlayerClass();
                    if (p != null)
                    {
                        p.PlayAudio("UI_doublekill");
                    }
                    break;
                case PVPBattleDataRecord.enKillType.Kill_TripleKill:
                    m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_TripleKill);
                    if (m_GameData.m_CurDailyTask != null && GameApp.GetInstance().GetGameData().IsHaveDailyTaskLimitWeapon())
                    {
                        m_GameData.m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_TripleKill);
                    }
                    Player p2 = PlayerManager.Instance.GetPlayerClass();
                    if (p2 != null)
                    {
                        p2.PlayAudio("UI_triplekill");
                    }
					break;
                case PVPBattleDataRecord.enKillType.Kill_QuadraKill:
                    m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_QuadraKill);
                    Player p3 = PlayerManager.Instance.GetPlayerClass();
                    if (p3 != null)
                    {
                        p3.PlayAudio("UI_quadrakill");
                    }
					break;
                case PVPBattleDataRecord.enKillType.Kill_MegaKill:
                    m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_MegaKill);
                    Player p4 = PlayerManager.Instance.GetPlayerClass();
                    if (p4 != null)
                    {
                        p4.PlayAudio("UI_megakill");
                    }
					break;
                case PVPBattleDataRecord.enKillType.Kill_MegaKillAgain:
                    m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_MegaKillAgain);
                    Player p5 = PlayerManager.Instance.GetPlayerClass();
                    if (p5 != null)
                    {
                        p5.PlayAudio("UI_monsterkill");
                    }
					break;
                default:
                    break;
            }

            m_GameData.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_KillOnce);
            if (m_GameData.m_CurDailyTask != null)
            {
                m_GameData.m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillOnce);
            }

        }
	}

	#endregion

	#region 向服务器发送游戏数据
	public void ReqSpawnPlayer(int posId)
	{
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SpawnPlayer);

		if (TNetManager.Instance().Connection.CurRoom.ContainsVariable(TNetRoomVarType.R_BeginBattleInfo))
		{ 
			data.AddBool(true);
		}
		else
		{
			data.AddBool(false);
		}
		message.PutSFSArray("Game", data);

		TNetManager.Instance().BroadcastMessage(message);
	}

	public void ReqPlayerChangeEquip(string strEquip)
    {
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_ChangeEquip);
		data.AddUtfString(strEquip);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	public void SetBattleStartRoomVariable()
	{
		SFSObject sfsObjGStatus = new SFSObject();
		sfsObjGStatus.PutDouble("BeginBattleTime", TNetManager.Instance().Connection.TimeManager.NetworkTime);
		sfsObjGStatus.PutDouble("BattleTime", m_fCountDownTime);
		TNetManager.Instance().SetRoomVariable(TNetRoomVarType.R_BeginBattleInfo, sfsObjGStatus);
	}

    public void ReqBattleEnd()
    {
        if (TNetManager.Instance().Connection != null && RoomOwnerIsMe)
        {
			if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
				|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
			{
				if (m_bIsSendBattleEndMsg == false)
				{
					int iRoomWinner = PlayerManager.Instance.CalWinner(m_GameData.CurPlayMode);

					Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_BattleEnd, iRoomWinner);

					m_bIsSendBattleEndMsg = true;
				}
			}
		}
    }

	public void JudgeWinnerOfUserLeave()
	{
		if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
			|| m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH || m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
		{
			if (TNetManager.Instance().Connection != null && RoomOwnerIsMe)
			{
				bool judgeBattleEnd = true;

				if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team)
				{
					judgeBattleEnd = !IsOneTeamInRoomAllMiss(8);//房间里是否有一方全部退出
				}
				else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu)
				{
					judgeBattleEnd = !IsOneTeamInRoomAllMiss(8);//房间里是否有一方全部退出
				}
				else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu)
				{
					judgeBattleEnd = !IsOneTeamInRoomAllMiss(2);//房间里是否有一方全部退出
				}
				else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH)
				{
					judgeBattleEnd = !IsOneTeamInRoomAllMiss(8);//房间里是否有一方全部退出
				}
				else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
				{
					judgeBattleEnd = !IsOneTeamInRoomAllMiss(8);//房间里是否有一方全部退出
				}

				if (judgeBattleEnd == false)
				{
					ReqBattleEnd();
				}
			}
		}
	}
	
	/// <summary>
	/// 判断房间里是否有一方全部退出了
	/// </summary>
	/// <returns></returns>
	private bool IsOneTeamInRoomAllMiss(int max_user_count)
	{
		if (TNetManager.Instance().Connection != null)
		{
			//根据GroupID统计每方人数
			int group1_user_count = 0;
			int group2_user_count = 0;

			List<TNetUser> userList = TNetManager.Instance().Connection.CurRoom.UserList;

			for (int i = 0; i < userList.Count; i++)
			{
                MiscData.enTeam enGroupId = GetTeamGroupOfSeat(userList[i].SitIndex);
                if (enGroupId == MiscData.enTeam.Blue)
                {
					group1_user_count++;
				}
				else
				{
					group2_user_count++;
				}
			}

			if (group1_user_count == 0 || group2_user_count == 0)
			{
				return true;
			}
		}


		return false;
	}

	public void ReqChangeWeapon(int weaponTypeID)
	{
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_PlayerChangeWeapon);
		data.AddInt(weaponTypeID);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	/// <summary>
	/// 同步玩家的位置和武器瞄准方向
	/// </summary>
	public void SendTransform(NetworkTransform ntransform, int targetId)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}

		if (PlayerManager.Instance.GetPlayerClass().HP <= 0 && targetId == -1)
		{
			return;
		}
		SFSObject sfsObject = new SFSObject();

		SFSArray sfsArray = new SFSArray();
		sfsArray = ntransform.ToSFSArray();

		sfsObject.PutSFSArray("trans", sfsArray);

		sfsObject.PutFloat("PlayerPitchAngle", PlayerManager.Instance.GetPlayerClass().CameraPitchAngle);

		float[] aimTarget = new float[3];
		aimTarget[0] = PlayerManager.Instance.GetPlayerClass().GetWeapon().AimTargetPos.x;
		aimTarget[1] = PlayerManager.Instance.GetPlayerClass().GetWeapon().AimTargetPos.y;
		aimTarget[2] = PlayerManager.Instance.GetPlayerClass().GetWeapon().AimTargetPos.z;
		sfsObject.PutFloatArray("PlayerAimTargetPos", aimTarget);

		float[] weaponAimBodyLook = new float[3];
		weaponAimBodyLook[0] = PlayerManager.Instance.GetPlayerClass().GetWeapon().AimBodyLookPos.x;
		weaponAimBodyLook[1] = PlayerManager.Instance.GetPlayerClass().GetWeapon().AimBodyLookPos.y;
		weaponAimBodyLook[2] = PlayerManager.Instance.GetPlayerClass().GetWeapon().AimBodyLookPos.z;
		sfsObject.PutFloatArray("PlayerAimUpBodyLookPos", weaponAimBodyLook);

		SFSArray gameType = new SFSArray();
		gameType.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncTransform);
		gameType.AddInt(targetId);//-1 发给所有人  >0发给指定人
		sfsObject.PutSFSArray("Game", gameType);

		TNetManager.Instance().BroadcastMessage(sfsObject);

	}

	private void HandleTransform(TNetUser sender, SFSObject obj)
	{
		try
		{
			if (obj == null || sender == null)
			{
				return;
			}
			int userId = sender.Id;
			if (userId == TNetManager.Instance().Connection.Myself.Id)
			{
				return;
			}

			NetworkTransform nt = NetworkTransform.FromSFSArray(obj.GetSFSArray("trans"));
			float playerPitchAngle = obj.GetFloat("PlayerPitchAngle");
			float[] weaponAimTarget = obj.GetFloatArray("PlayerAimTargetPos");
			float[] weaponAimBodyLook = obj.GetFloatArray("PlayerAimUpBodyLookPos");
			int gameType = obj.GetSFSArray("Game").GetInt(1);
			if (gameType == -1)//gameType -1 代表发送Transform
			{
				CheckPlayer(sender);
				Player netPlayer = PlayerManager.Instance.GetRecipient(userId);
				netPlayer.CameraPitchAngle = playerPitchAngle;
				netPlayer.GetWeapon().AimBodyLookPos = new Vector3(weaponAimBodyLook[0], weaponAimBodyLook[1], weaponAimBodyLook[2]);
				netPlayer.GetWeapon().AimTargetPos = new Vector3(weaponAimTarget[0], weaponAimTarget[1], weaponAimTarget[2]);
				NetworkTransformReceiver ntr = netPlayer.PlayerObject.GetComponent(typeof(NetworkTransformReceiver)) as NetworkTransformReceiver;
				if (ntr != null)
				{
					ntr.ReceiveTransform(nt);
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	public void SendTransformOfItem(NetworkTransform ntransform, int targetId)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}

		if (PlayerManager.Instance.GetPlayerClass().HP <= 0 && targetId == -1)
		{
			return;
		}
		SFSObject sfsObject = new SFSObject();

		SFSArray sfsArray = new SFSArray();
		sfsArray = ntransform.ToSFSArray();

		sfsObject.PutSFSArray("trans", sfsArray);

		SFSArray targetInfo = new SFSArray();
		targetInfo.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncTransform_Item);
		targetInfo.AddInt(targetId);//-1 发给所有人  >0发给指定人
		sfsObject.PutSFSArray("Game", targetInfo);

		TNetManager.Instance().BroadcastMessage(sfsObject);
	}

	private void HandleTransformOfItem(TNetUser sender, SFSObject obj)
	{
		try
		{
			if (obj == null || sender == null)
			{
				return;
			}
			int userId = sender.Id;
			if (userId == TNetManager.Instance().Connection.Myself.Id)
			{
				return;
			}

			NetworkTransform nt = NetworkTransform.FromSFSArray(obj.GetSFSArray("trans"));
			int gameType = obj.GetSFSArray("Game").GetInt(1);
			if (gameType == -1)//gameType -1 代表发送Transform
			{
				CheckPlayer(sender);
				Player netPlayer = PlayerManager.Instance.GetRecipient(userId);
				System.Collections.Generic.List<Skill> itemList = netPlayer.GetAllSkills();
				foreach (Skill sk in itemList)
				{
					sk.ReceiveTransform(nt);
				}
			}
		}
		catch (System.Exception)
		{
		}
	}


	public void SendPlayerKilledToKiller(int killerId, PlayerDeadProperty deadProperty)
	{
		if (TNetManager.Instance().Connection == null
		    || !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int) NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)NPlayerDataType.E_Statistics_Killed);
		data.AddInt(deadProperty.m_iNetID);
        data.AddInt((int)deadProperty.m_weaponCat);
        data.AddBool(deadProperty.m_bSeckill);
        data.AddBool(deadProperty.m_bCrit);
        data.AddBool(deadProperty.m_bHeadShot);
        data.AddBool(deadProperty.m_bDeadOnShield);
        message.PutSFSArray("Game", data);
		TNetManager.Instance().SendObjectMessage(killerId, message);
	}

	public void SendPlayerKilledInfo(int killerId)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_StruckInformation);
		data.AddInt(killerId);
		data.AddInt(TNetManager.Instance().Connection.Myself.Id);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	/// <summary>
	/// 请求服务器同步玩家数据
	/// </summary>
	/// <param name="dataType"></param>
	public void ReqSyncPlayerData(NPlayerDataType dataType)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)dataType);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	/// <summary>
	/// 请求更新某一个玩家数据[V2]
	/// 调试接口
	/// </summary>
	/// <param name="dataType"></param>
	/// <param name="us"></param>
	public void ReqSyncPlayerData(NPlayerDataType dataType, TNetUser us)
	{
		try
		{
			if (TNetManager.Instance().Connection == null
	            || !TNetManager.Instance().Connection.IsContected())
			{
				return;
			}
			SFSObject message = new SFSObject();
			SFSArray data = new SFSArray();
			data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
			data.AddInt((int)dataType);
			message.PutSFSArray("Game", data);
			TNetManager.Instance().SendObjectMessage(us.Id, message);
		}
		catch (System.Exception)
		{

		}
	}

	/// <summary>
	/// 请求服务器同步玩家数据
	/// </summary>
	/// <param name="infoType"></param>
	/// <param name="value"></param>
	/// <param name="userID">-1 发给所有人  >0发给指定人</param>
	public void ReqSyncPlayerInfo(NPlayerDataType infoType, string value, int userID = -1)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		if (infoType == NPlayerDataType.E_BattleEnd)
		{
			if (m_bIsSendBattleEndMsg)
			{
				return;
			}
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)infoType);
		data.AddUtfString(value);
		message.PutSFSArray("Game", data);
        if (userID == -1)
		{
			TNetManager.Instance().BroadcastMessage(message);
		}
		else
		{
			TNetManager.Instance().SendObjectMessage(userID, message);
		}
	}
	public void ReqSyncPlayerInfo(NPlayerDataType infoType, float value, int userID = -1)
	{
		if (TNetManager.Instance().Connection == null
		    || !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		if (infoType == NPlayerDataType.E_BattleEnd) {
			if (m_bIsSendBattleEndMsg) {
				return;
			}
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int) NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int) infoType);
		data.AddFloat(value);
		message.PutSFSArray("Game", data);
        if (userID == -1)
		{
			TNetManager.Instance().BroadcastMessage(message);
		}
		else
		{
			TNetManager.Instance().SendObjectMessage(userID, message);
		}
	}

	/// <summary>
	/// 有两个float类型的value
	/// </summary>
	/// <param name="infoType"></param>
	/// <param name="value1"></param>
	/// <param name="value2"></param>
	/// <param name="userID"></param>
	public void ReqSyncPlayerInfo2Value(NPlayerDataType infoType, float value1, float value2, int userID = -1)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)infoType);
		data.AddFloat(value1);
		data.AddFloat(value2);
		message.PutSFSArray("Game", data);
        if (userID == -1)
		{
			TNetManager.Instance().BroadcastMessage(message);
		}
		else
		{
			TNetManager.Instance().SendObjectMessage(userID, message);
		}
	}

	/// <summary>
	/// 发送一个Double类型的值 并且增加了一个int类型的值为0
	/// </summary>
	/// <param name="infoType"></param>
	/// <param name="value"></param>
	/// <param name="userID"></param>
	public void ReqSyncPlayerInfo_ObjDouble(NPlayerDataType infoType, double value, int userID = -1)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)infoType);
		data.AddDouble(value);
		data.AddInt(0);//int
		message.PutSFSArray("Game", data);
        if (userID == -1)
		{
			TNetManager.Instance().BroadcastMessage(message);
		}
		else
		{
			TNetManager.Instance().SendObjectMessage(userID, message);
		}
	}

	/// <summary>
	/// 发送List<KeyValuePair<int, int>>值
	/// </summary>
	/// <param name="infoType"></param>
	/// <param name="ls"></param>
	/// <param name="damage"></param>
	/// <param name="userID"></param>
	public void ReqSyncPlayerInfoListIntValue(NPlayerDataType infoType, List<KeyValuePair<int, int>> ls, int damage, int userID = -1)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)infoType);
		data.AddInt(damage);
		data.AddInt(ls.Count);
		message.PutSFSArray("Game", data);

		ISFSObject obj = new SFSObject();
		int[] ks = new int[ls.Count];
		int[] vs = new int[ls.Count];
		int idx = 0;
		foreach (KeyValuePair<int, int> itr in ls)
		{
			ks[idx] = itr.Key;
			vs[idx] = itr.Value;
			++idx;
		}
		obj.PutIntArray("k", ks);
		obj.PutIntArray("v", vs);
		message.PutSFSObject("ObjLs", obj);

		if (userID == -1)
		{
			TNetManager.Instance().BroadcastMessage(message);
		}
		else
		{
			TNetManager.Instance().SendObjectMessage(userID, message);
		}
	}

	/// <summary>
	/// 发送玩家的输入控制信号
	/// </summary>
	public void ReqSyncPlayerInputSignal(Vector3 inputMoveDir, bool inputIsFire)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		bool fire = false;
		bool fireOfMouse = false;
		Vector3 dirOfKey = Vector3.zero;
		Vector3 dirOfMouse = Vector3.zero;

		if (PlayerManager.Instance.GetPlayerClass().InputController == null)
		{
			//鼠标操作
			fire = false;
			dirOfKey = Vector3.zero;
			fireOfMouse = inputIsFire;
			dirOfMouse = inputMoveDir;
		}
		else
		{
			fire = inputIsFire;
			dirOfKey = inputMoveDir;
			fireOfMouse = false;
			dirOfMouse = Vector3.zero;
		}

		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerInputSignal);
		data.AddBool(fire);
		float[] moveDirOfKeyArray = new float[3];
		moveDirOfKeyArray[0] = dirOfKey.x;
		moveDirOfKeyArray[1] = dirOfKey.y;
		moveDirOfKeyArray[2] = dirOfKey.z;
		data.AddFloatArray(moveDirOfKeyArray);

		data.AddBool(fireOfMouse);
		float[] moveDirOfMouseArray = new float[3];
		moveDirOfMouseArray[0] = dirOfMouse.x;
		moveDirOfMouseArray[1] = dirOfMouse.y;
		moveDirOfMouseArray[2] = dirOfMouse.z;
		data.AddFloatArray(moveDirOfMouseArray);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	#region 打击结果＼死亡通知

	public void SendHitResult(int attackerId, PlayerHitProperty hit_property)
	{
		if (TNetManager.Instance().Connection == null ||
			!TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)NPlayerDataType.E_HitResult);
		data.AddInt((int)hit_property.m_weaponCat);
		data.AddBool(hit_property.m_bEvasion);
		data.AddFloat(hit_property.m_Damage);
		data.AddBool(hit_property.m_bCrit);
        data.AddBool(hit_property.m_bHeadShot);
        data.AddBool(hit_property.m_bHitBeyondInvisible);

        message.PutSFSArray("Game", data);
		TNetManager.Instance().SendObjectMessage(attackerId, message);
	}

	public void SendPlayerDead(PlayerDeadProperty dead_property, Vector3 deadPosition)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)NPlayerDataType.E_PlayerDeath);
		data.AddInt((int)dead_property.hitBackType);
		float[] hitDirArray = new float[] { dead_property.hitDir.x, dead_property.hitDir.y, dead_property.hitDir.z };
		data.AddFloatArray(hitDirArray);
		data.AddFloat(dead_property.hitBackDistance);

        message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);

		//Spawn Random pickup Item
		if (!m_GameData.PrivateRoom)
        {
			CheckSpawnPickupItem(deadPosition, dead_property.m_AttackerID);
		}
	}

	public void SendPropsBuffItem(Props.enPropsType propsType, Vector3 position)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)NPlayerDataType.E_PropsBuffItem);
		data.AddInt((int)propsType);
		float[] shootPointArray = new float[] { position.x, position.y, position.z };
		data.AddFloatArray(shootPointArray);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	/// <summary>
	/// 发给杀死我的那个人
	/// </summary>
	/// <param name="propsType"></param>
	/// <param name="otherParam"></param>
	public void SendOwenPropsBuffItem(Props.enPropsType propsType, int otherParam)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo);
		data.AddInt((int)NPlayerDataType.E_KillerPropsBuffItem);
		data.AddInt((int)propsType);
		data.AddInt(otherParam);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}

	public void SendLockPickupItem(int itemID)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}
		TNetManager.Instance().SendLockSthRequest(itemID.ToString());
	}

	public void ReqChatMsg(string msg, NetWorkMessageInfo.E_NetCMD type)
	{
		SFSObject message = new SFSObject();
		SFSArray data = new SFSArray();
		data.AddInt((int)type);
		data.AddUtfString(msg);
		message.PutSFSArray("Game", data);
		TNetManager.Instance().BroadcastMessage(message);
	}
	#endregion
	#endregion

#region 接收服务器网络消息的回调

	private void OnUserLeaveRoom(TNetEventData evt)
	{
		try
		{
			TNetUser user = (TNetUser)evt.data["user"];
			DebugMsg = "[OnUserLeaveRoom]  |UserID:" + user.Id ;

            EventCenter.Instance.Publish<UserLeaveRoomEvent>(null, new UserLeaveRoomEvent(PlayerManager.Instance.GetRecipient(user.Id)));
			PlayerManager.Instance.RemovePlayer(user.Id);

			//Set In Room IsOnLine false
			foreach (var itrPlayerStatistag in GameApp.GetInstance().GetGameData().m_NetworkGameData.m_PlayersStatistics)
            {
				if (user.Id == itrPlayerStatistag.Key)
                {
					itrPlayerStatistag.Value.m_bIsOnline = false;
					break;
				}
			}
            if (m_bBattleStart)
            {
                JudgeWinnerOfUserLeave();
            }
        }
		catch (System.Exception)
		{
		}
	}

	public void OnUserVariableUpdate(TNetEventData evt)
	{
		try
		{
			TNetUser user = (TNetUser)evt.data["user"];
			TNetUserVarType el = (TNetUserVarType)evt.data["key"];
			if (user.ContainsVariable(TNetUserVarType.E_StatisticsInfo))
			{
				SFSObject sfsObjBKillDeath = user.GetVariable(TNetUserVarType.E_StatisticsInfo);
				int killCount = sfsObjBKillDeath.GetInt("KillCount");
				int deathCount = sfsObjBKillDeath.GetInt("DeathCount");
				int totalKillGold = sfsObjBKillDeath.GetInt("TotalKillGold");
				int totalKillExp = sfsObjBKillDeath.GetInt("TotalKillExp");
				int BP = sfsObjBKillDeath.GetInt("BP");
				GameApp.GetInstance().GetGameData().ChangeNPlayerStatistics(user.Id, killCount, deathCount, totalKillGold, totalKillExp, BP);
			}
		}
		catch (System.Exception)
		{
		}
	}

	private void OnLockSthResponse(TNetEventData evt)
	{
		//lock type: 0==lock successfully 1==lock failed
		try
		{
			if ((int)evt.data["result"] == 0)// lock success
			{
				int itemId = 0;
				if (int.TryParse((string)evt.data["key"], out itemId))
				{
					PickupItemScript script = GameApp.GetInstance().GetGameScene().GetItem(itemId);
					script.MakeBonus();
					GameApp.GetInstance().GetGameScene().Items.Remove(script);
					UnityEngine.Object.Destroy(script.gameObject);

					UpdateSpawnPickupItems();
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	public void OnRoomVariablesUpdate(TNetEventData evt)
	{
		try
		{
			TNetRoom room = TNetManager.Instance().Connection.CurRoom;
			TNetRoomVarType varType = (TNetRoomVarType)evt.data["key"];

			if (TNetManager.Instance().Connection.Myself.IsJoinedInRoom(room))
			{
				if (varType == TNetRoomVarType.R_BeginBattleInfo)
				{
					CheckRoomVarialbe_BattleStart();
				}
				else if (varType == TNetRoomVarType.R_PickupItem)
				{
					OnUpdateSpawnPickupItems();
				}
				else if (varType == TNetRoomVarType.R_KOHInfo)
				{
					OnUpdateKOHInfo();
				}
				else if (varType == TNetRoomVarType.R_BombModeTeamScore)
				{
					BlueTeamBombScore = room.GetVariable(varType).GetInt("blue");
					RedTeamBombScore = room.GetVariable(varType).GetInt("red");
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	public void OnMasterChanged(TNetEventData evt)
	{
		try
		{
			TNetRoom room = TNetManager.Instance().Connection.CurRoom;
			if (TNetManager.Instance().Connection != null && RoomOwnerIsMe)
			{
				if (room.ContainsVariable(TNetRoomVarType.R_BeginBattleInfo))
				{
					if (m_bBattleStart)
					{
						JudgeWinnerOfUserLeave();
					}
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	public void OnNetworkMessage(TNetEventData evt)
	{
		try
		{
			if (!TNetManager.Instance().IsConnected)
			{
				return;
			}
			TNetUser sender = (TNetUser)evt.data["user"];
			SFSObject dt = (SFSObject)evt.data["message"];

			int gameType = dt.GetSFSArray("Game").GetInt(0);
			bool DebugSwitchOn = false;

			if (gameType != (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncTransform
                && gameType != (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerInputSignal
                && gameType != (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo
                && gameType != (int)NetWorkMessageInfo.E_NetCMD.CMD_StruckInformation
                && gameType != (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncTransform_Item)
			{
				DebugSwitchOn = true;
				if (gameType == (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo)
				{
					NPlayerDataType ndataTypePros = (NPlayerDataType)dt.GetSFSArray("Game").GetInt(1);
					if (ndataTypePros == NPlayerDataType.E_GamerTimer)
					{
						DebugSwitchOn = false;
					}
				}
			}

			if (DebugSwitchOn)
            {
                string nName = GameApp.GetInstance().GetGameData().GetNName(sender.Name);
            }
			
			switch (gameType)
			{
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_SpawnPlayer:
					HandleSyncPlayerSpawn(sender, dt);
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_ChangeEquip:
					HandleSyncPlayerChangeEquip(sender, dt);
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_PlayerChangeWeapon:
					if (sender.Id != TNetManager.Instance().Connection.Myself.Id)
					{
						HandleSyncPlayerWeapon(sender, dt);
					}
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncTransform:
					HandleTransform(sender, dt);
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncTransform_Item:
					HandleTransformOfItem(sender, dt);
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo:
					HandleSyncPlayerDataInfo(sender, dt);
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerInputSignal:
					HandleSyncPlayerInputSignal(sender, dt);
					break;
				case (int)NetWorkMessageInfo.E_NetCMD.CMD_PlayerInfo_ForLaterComePlayer:
					HandleSyncPlayerInfoForLaterComingPlayer(sender, dt);
					break;
				default:
					DebugMsg = "";
					break;
			}
		}
		catch (System.Exception)
		{

		}
	}

	private void TimeOut()
	{
		UnsubscribeDelegates();

		TNetManager.Instance().DisConnect();

		try
		{
			var m_PlayerGameObject = PlayerManager.Instance.GetPlayerObject();
			if (m_PlayerGameObject != null)
			{
				m_PlayerGameObject.GetComponent<NetworkTransformSender>().StopSendTransform();
			}
		}
		catch (System.Exception)
		{
			throw;
		}
	}

	private void InstantiatePlayer(TNetUser netUser, int posId)
	{		
		try
		{
			string strDeviceID = string.Empty;
			string strName = GameApp.GetInstance().GetGameData().GetNName(netUser.Name);
			EquipSet equipSet = new EquipSet(EquipSetSlot.Normal);
			if (netUser.ContainsVariable(TNetUserVarType.E_PlayerInfo))
			{
				SFSObject otherInfo = netUser.GetVariable(TNetUserVarType.E_PlayerInfo);
				string temp = otherInfo.GetUtfString("EquipSet");
				equipSet.StringToData(temp);
				strDeviceID = otherInfo.GetUtfString("DeviceID");
			}
			PlayerManager.NetPlayerInitializeInfo info = new PlayerManager.NetPlayerInitializeInfo()
			{
				Id = netUser.Id,
				Name = netUser.Name,
				DeviceId = strDeviceID,
                PosId = posId,
                EquipSet = equipSet
			};
			PlayerManager.Instance.SpawnPlayer(info);
		}
		catch (System.Exception)
		{
		}
	}

	private void CheckPlayer(TNetUser sender)
	{
		try
		{
			if (!TNetManager.Instance().IsConnected)
			{
				return;
			}
			Player player = PlayerManager.Instance.GetRecipient(sender.Id);
			if (player == null && sender.Id != TNetManager.Instance().Connection.Myself.Id)
			{
				InstantiatePlayer(sender, sender.SitIndex);
			}
		}
		catch (System.Exception)
		{
		}
	}

	private void HandleSyncPlayerSpawn(TNetUser sender, SFSObject dt)
	{
		if (!TNetManager.Instance().IsConnected)
		{
			return;
		}
		CheckPlayer(sender);
		//send Self Property
		if (sender.Id != TNetManager.Instance().Connection.Myself.Id && (bool)dt.GetSFSArray("Game").GetBool(1) && GameApp.GetInstance().GetGameScene().GetPlayer() != null)
		{
			SFSObject playerUpdatedInfo = GameApp.GetInstance().GetGameScene().GetPlayer().SendPlayerUpdatedInfo();
			SFSObject message = new SFSObject();
			SFSArray data = new SFSArray();
			data.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_PlayerInfo_ForLaterComePlayer);
			data.AddSFSObject(playerUpdatedInfo);
			message.PutSFSArray("Game", data);

			TNetManager.Instance().SendObjectMessage(sender.Id, message);
		}
	}

	private void HandleSyncPlayerChangeEquip(TNetUser sender, SFSObject dt)
    {
		if (!TNetManager.Instance().IsConnected)
		{
			return;
		}

		if(sender.Id != TNetManager.Instance().Connection.Myself.Id)
        {
			EquipSet equipSet = new EquipSet(EquipSetSlot.Normal);
			string equipString = dt.GetSFSArray("Game").GetUtfString(1);
			equipSet.StringToData(equipString);

			Player player = PlayerManager.Instance.GetRecipient(sender.Id);
			if(player != null)
            {
				player.Destroy();

				NetworkGameData.NetworkPlayerStatistics nps = GameApp.GetInstance().GetGameData().GetPlayerStatistics(sender.Id);
				if (nps != null)
				{
					nps.m_avatarType = equipSet.Avatar.eType;

					//重新实例化这个Player
					PlayerManager.NetPlayerInitializeInfo info = new PlayerManager.NetPlayerInitializeInfo()
					{
						Id = sender.Id,
						Name = sender.Name,
						DeviceId = nps.m_strDeviceId,
						PosId = sender.SitIndex,
						EquipSet = equipSet
					};
					PlayerManager.Instance.SpawnPlayer(info,true);
				}
			}
		}
	}

	private void HandleSyncPlayerInfoForLaterComingPlayer(TNetUser sender, SFSObject dt)
	{
		if (sender.Id != TNetManager.Instance().Connection.Myself.Id)
		{
			CheckPlayer(sender);
			SFSObject message = dt.GetSFSArray("Game").GetSFSObject(1) as SFSObject;
			if (message != null)
			{				
				Player player = PlayerManager.Instance.GetRecipient(sender.Id);
				if (player != null)
				{
					player.ReceivePlayerUpdatedInfo(message);
				}
			}
		}
	}

	private void HandleSyncPlayerWeapon(TNetUser sender, SFSObject dt)
	{
		try
		{
			int weaponType = (int)dt.GetSFSArray("Game").GetInt(1);
			PlayerManager.Instance.SyncWeapon(sender.Id, weaponType);
		}
		catch (System.Exception)
		{
		}
	}

	private void HandleSyncPlayerDataInfo(TNetUser sender, SFSObject data)
	{
		try
		{
			float valueForOne = -99.9f;
			float valueForTwo = -99.9f;

			ISFSArray receiveData = data.GetSFSArray("Game");
			NPlayerDataType info = (NPlayerDataType)receiveData.GetInt(1);

			CheckPlayer(sender);
			//rightNow Play Animation
			if (info == NPlayerDataType.E_HitResult || info == NPlayerDataType.E_PlayerDeath || info == NPlayerDataType.E_BattleEndReward
				|| info == NPlayerDataType.E_Statistics_Killed || info == NPlayerDataType.E_SkillStart || info == NPlayerDataType.E_PropsBuffItem)
			{
				PlayerManager.Instance.SyncPlayerDataInfo(sender.Id, TNetManager.Instance().Connection.Myself.Id, info, data);
			}
			else if (info == NPlayerDataType.E_Hitted || info == NPlayerDataType.E_ItemHitted
                || info == NPlayerDataType.E_PlayerALive || info == NPlayerDataType.E_ProtossWeaponTarget)
			{
				string strContect = receiveData.GetUtfString(2);
				PlayerManager.Instance.SyncPlayerDataInfo(sender.Id, TNetManager.Instance().Connection.Myself.Id, info, strContect);
			}
			else
			{
				if (receiveData.Size() > 2)
				{
					valueForOne = info == NPlayerDataType.E_KillerPropsBuffItem ? receiveData.GetInt(2) : receiveData.GetFloat(2);
				}
				if (receiveData.Size() > 3)
				{
					valueForTwo = info == NPlayerDataType.E_KillerPropsBuffItem ? receiveData.GetInt(3) : receiveData.GetFloat(3);
				}
				PlayerManager.Instance.SyncPlayerDataInfo(sender.Id, TNetManager.Instance().Connection.Myself.Id, info, valueForOne, valueForTwo);
			}
		}
		catch (System.Exception)
		{
		}
	}


	private void HandleSyncPlayerInputSignal(TNetUser sender, SFSObject dt)
	{
		try
		{
			if (dt == null || sender == null)
			{
				return;
			}
			int userId = sender.Id;
			if (userId == TNetManager.Instance().Connection.Myself.Id)
			{
				return;
			}

			PlayerManager.Instance.SyncPlayerInputSignal(sender.Id, TNetManager.Instance().Connection.Myself.Id, dt);
		}
		catch (System.Exception)
		{
		}
	}
	#endregion 接收服务器网络消息的回调

	#region 固定时间请求回调

	private bool m_bDailyTask_Win1v1_Get = false;

	/// <summary>
	/// 检查房间变量，判断战斗是否已经开始
	/// 收到战斗开始的Variable后开始同步位置
	/// </summary>
	private void CheckRoomVarialbe_BattleStart()
	{
		try
		{
			if (!m_bBattleStart)
			{
				if (TNetManager.Instance().IsConnected)
				{
					TNetRoom room = TNetManager.Instance().Connection.CurRoom;
					SFSObject dataReceived = room.GetVariable(TNetRoomVarType.R_BeginBattleInfo);
					if (dataReceived != null)
					{
						m_BattleStartNetTime = dataReceived.GetDouble("BeginBattleTime");
						m_fCountDownTime = (float)dataReceived.GetDouble("BattleTime");
						float diffSeconds = Mathf.Max(0.0f, (float)(TNetManager.Instance().Connection.TimeManager.NetworkTime - m_BattleStartNetTime) / 1000);

						NetworkTransformSender ntSend = (PlayerManager.Instance.GetPlayerObject().GetComponent(typeof(NetworkTransformSender))) as NetworkTransformSender;
						ntSend.StartSendTransform();

						m_bBattleStart = true;
						GameApp.GetInstance().GetGameScene().ClearItems();
						OnUpdateSpawnPickupItems();
					}
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Kill房间
	/// </summary>
	private void CheckRoomVarialbe_RoomClosed()
	{
		if (TNetManager.Instance().IsConnected)
		{
			TNetRoom room = TNetManager.Instance().Connection.CurRoom;
			if (!m_roomClosed)
			{
                if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team)
                {
                    if (RedTeamGold >= 1000 || BlueTeamGold >= 1000)
                    {
                        m_roomClosed = true;
                    }
                }
                //勇者闯关
				else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu)
				{
					if (RedTeamHeadCount <= 6 || BlueTeamHeadCount <= 6)
					{
						m_roomClosed = true;
					}
				}
				else if (m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_KOH)
				{
					if (RedTeamGold >= 210 || BlueTeamGold >= 210)
					{
						m_roomClosed = true;
					}
				}
				else if(m_GameData.CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu)
                {
                    m_roomClosed = true;
                }
                if (!m_roomClosed)
				{
					//战斗持续时间超过两分钟  则Kill房间
					if (room.ContainsVariable(TNetRoomVarType.R_GameStart))
					{
						double dastamptSample = room.GetVariable(TNetRoomVarType.R_GameStart).GetDouble("StartTime");
						if (TNetManager.Instance().CurNetworkTime - dastamptSample > 120)
						{
							m_roomClosed = true;
						}
					}
					else
					{
						double dastamptSample = BattleStartNetTime / 1000.0f - m_fGameStartTime;
						if (TNetManager.Instance().CurNetworkTime - dastamptSample > 120)
						{
							m_roomClosed = true;
						}
					}
				}

				//第一次Kill房间　记录Comment
				if (m_roomClosed)
				{
					RoomComment commentInfo = new RoomComment();
					commentInfo.ParseComment(room.Commnet);
					commentInfo.mbClosed = true;
					TNetManager.Instance().SetRoomComment(room.Id, commentInfo.ToString());
				}
			}
		}

	}
	#endregion

	#region 金币掉落物
	void CheckSpawnPickupItem(Vector3 spawnPos, int attackerID)
	{
		if (TNetManager.Instance().Connection == null
			|| !TNetManager.Instance().Connection.IsContected())
		{
			return;
		}

		//devil use skill don't spawn item
		bool specialAvatar = false;
		if (attackerID != -1)
		{
			Player attacker = PlayerManager.Instance.GetRecipient(attackerID);
			if (attacker != null)
			{
				specialAvatar = Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_010, (int)Avatar.AvatarSpecilProperty.eBornItemRate, attacker.GetAvatar().AvtType, attacker.GetAvatar().AvtLevel);
			}
		}

		//发掉落物
		PickupItemScript.enItemType type = PickupItemScript.enItemType.None;
		if (!specialAvatar)
		{
			float condition = 0;
			float random = UnityEngine.Random.Range(0, 1000) / 1000.0f;
			for (int i = 0; i < 4; ++i)
            {
				condition += PickupItemScript.ItemProbabilities[i];
				if (random < condition)
				{
					type = (PickupItemScript.enItemType)i;
					break;
				}
			}
		}
		else
        {
			float random = UnityEngine.Random.Range(0, 100) / 100.0f;
			if (random < PickupItemScript.CandyBagProbability)
            {
				type = PickupItemScript.enItemType.CandyBag;
			}
		}

		if (((int)type > -1 && (int)type < 4) || type == PickupItemScript.enItemType.CandyBag)
        {
			GameObject bagPrefab = PrefabCache.Load<GameObject>("Misc/Pickup_" + type.ToString());
            GameObject pickUpScript = UnityEngine.Object.Instantiate(bagPrefab, spawnPos, Quaternion.Euler(-90.0f, 0.0f, 0.0f)) as GameObject;
            PickupItemScript scriptPickup = pickUpScript.GetComponent<PickupItemScript>();
            scriptPickup.ID = GameApp.GetInstance().GetGameScene().GetSpawnItemIndex(TNetManager.Instance().Connection.Myself.SitIndex);
            scriptPickup.Type = type;
            GameApp.GetInstance().GetGameScene().Items.Add(scriptPickup);

			UpdateSpawnPickupItems();
        }
    }

	public void UpdateSpawnPickupItems(int owner = 0)
    {
		SFSObject message = new SFSObject();
		SFSArray items = new SFSArray();
		foreach (var item in GameApp.GetInstance().GetGameScene().Items)
        {
			SFSArray data = new SFSArray();
			data.AddInt(item.ID);
			data.AddInt((int)item.Type);
			if (item.Type != PickupItemScript.enItemType.KOHBag)
			{
				data.AddFloat(item.transform.position.x);
				data.AddFloat(item.transform.position.y);
				data.AddFloat(item.transform.position.z);
			}
			else
			{
				data.AddFloat(item.FlySpeed.x);
				data.AddFloat(item.FlySpeed.y);
				data.AddFloat(item.FlySpeed.z);
				data.AddInt(owner);
			}
			items.AddSFSArray(data);
		}
		message.PutSFSArray("Item", items);
		TNetManager.Instance().SetRoomVariable(TNetRoomVarType.R_PickupItem, message);
	}

	private void OnUpdateSpawnPickupItems()
	{
		SFSObject message = TNetManager.Instance().Connection.CurRoom.GetVariable(TNetRoomVarType.R_PickupItem);
        if (message != null)
        {
			ISFSArray items = (ISFSArray)message.GetSFSArray("Item");
			List<int> ids = new List<int>();
			for (int i = 0; i < items.Count; ++i)
			{
				SFSArray item = items.GetSFSArray(i) as SFSArray;
				ids.Add(item.GetInt(0));
				if (!GameApp.GetInstance().GetGameScene().ContainsItem(ids[i]))
				{
					PickupItemScript.enItemType type = (PickupItemScript.enItemType)item.GetInt(1);
					Vector3 spawnPos = new Vector3(item.GetFloat(2), item.GetFloat(3), item.GetFloat(4));
					if (type == PickupItemScript.enItemType.KOHBag)
					{
						int owner = item.GetInt(5);
                        EventCenter.Instance.Publish<UpdateSpawnPickupItemEvent>(null, new UpdateSpawnPickupItemEvent(spawnPos, ids[i], owner));
					}
					else
					{
						GameObject bagPrefab = PrefabCache.Load<GameObject>("Misc/Pickup_" + type.ToString());
						GameObject pickUpScript = UnityEngine.Object.Instantiate(bagPrefab, spawnPos, Quaternion.Euler(-90.0f, 0.0f, 0.0f)) as GameObject;
						PickupItemScript scriptPickup = pickUpScript.GetComponent<PickupItemScript>();
						scriptPickup.ID = ids[i];
						scriptPickup.Type = type;
						GameApp.GetInstance().GetGameScene().Items.Add(scriptPickup);
					}
				}
			}
			foreach (var item in GameApp.GetInstance().GetGameScene().GetItemIDs())
            {
				if (!ids.Contains(item))
                {
					PickupItemScript script = GameApp.GetInstance().GetGameScene().GetItem(item);
					GameApp.GetInstance().GetGameScene().Items.Remove(script);
					UnityEngine.Object.Destroy(script.gameObject);
				}
			}
		}
	}

	#endregion 金币掉落物

	#region 系统事件回调

	/// <summary>
	/// Connection Lost
	/// </summary>
	/// <param name="evt"></param>
	public void OnConnectionLost(TNetEventData evt)
	{
		try
		{
			DebugMsg = "[Receive OnConnectionLost]  ||Time:" + Time.time;
			UnsubscribeDelegates();
			TNetManager.Instance().DisConnect();
		}
		catch (System.Exception)
		{
			
		}
	}

	/// <summary>
	/// Server Kill Connection
	/// </summary>
	/// <param name="evt"></param>
	public void OnConnectionKilled(TNetEventData evt)
	{
		try
		{
			UnsubscribeDelegates();
			TNetManager.Instance().DisConnect();
		}
		catch (System.Exception)
		{
			
		}
	}

	public void OnHeartBeatTimeOut(TNetEventData evt)
	{
		try
		{
			UnsubscribeDelegates();
			DisConnect();
		}
		catch (System.Exception)
		{
		}
	}
	#endregion

	#region Public Methods
	public void DisConnect()
	{
		TNetManager.Instance().DisConnect();
	}

	/// <summary>
	/// 战斗结束
	/// </summary>
	public void BattleEnd(bool bMyselfWin, bool bTimeUp)
	{
        if (TNetManager.Instance().Connection != null)
        {
			TNetManager.Instance().Connection.RemoveAllEventListeners();
			TNetManager.Instance().DisConnect();
		}
		if (m_NetworkEventCallBack != null)
		{
			m_NetworkEventCallBack.BattleEnd(bMyselfWin, bTimeUp);
		}
	}

	void OnApplicationQuit()
	{
		UnsubscribeDelegates();
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			#region ADS 广告处理
			#if (UNITY_IOS || UNITY_ANDROID) && UNITY_EDITOR == false
			if (SyrolorAdAndroidPlugin.Instance().isadshow)
			{
				return;
			}
			#endif
			#endregion


			DisConnect();
		}
		else
		{
			SyrolorAdAndroidPlugin.Instance().isadshow = false;
			TimeOut();
		}
	}

	private void OnUpdateKOHInfo()
	{
		try
		{
			SFSObject dataReceived = TNetManager.Instance().Connection.CurRoom.GetVariable(TNetRoomVarType.R_KOHInfo);
            if (dataReceived != null)
            {
				int state = dataReceived.GetInt("state");
				int BlueTeamGold = dataReceived.GetInt("blue");
				int RedTeamGold = dataReceived.GetInt("red");
				int index = dataReceived.GetInt("index");

				EventCenter.Instance.Publish<UpdateKOHInfoEvent>(null, new UpdateKOHInfoEvent(state, index, BlueTeamGold, RedTeamGold));
			}
		}
		catch (System.Exception)
		{
		}
	}

	public static MiscData.enTeam GetTeamGroupOfSeat(int seatId)
    {
		MiscData.enTeam enGroupId = MiscData.enTeam.Blue;
		TNetRoom room = TNetManager.Instance().Connection.CurRoom;
		if (room != null)
		{
			RoomComment commentInfo = new RoomComment();
			commentInfo.ParseComment(room.Commnet);
			if (commentInfo.HavePrivateProperty())
			{
				if (commentInfo.IsPrivate())
				{
					//奇数蓝队　　偶数红队
					enGroupId = MiscData.CheckTeamGroupByOddEven(seatId);
				}
				else
				{
					//0 - 3蓝队　　4 - 7红队
					enGroupId = MiscData.GetTeamGroupByRange(seatId, Hola_UIDataCenter.COUNTPERROWINROOM * 2);
				}
			}
			else
			{
				//奇数蓝队　　偶数红队
				enGroupId = MiscData.CheckTeamGroupByOddEven(seatId);
			}
		}
		return enGroupId;
	}
	#endregion
	#endregion
}
