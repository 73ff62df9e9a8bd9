using BrariVex;

/// SkillSlot
namespace BrariVex
{
    public enum SkillSlot
    {
        First = 0,
		Second,	//暂时无用
    }

	//游戏状态 - 正在进行/游戏胜利/游戏失败
	public enum PlayingState
	{
		GamePlaying = 0,
		GameWin,
		GameLose,
	}

	//游戏玩法
	public enum GamePlayMode
	{
		/// <summary>
		/// The value 1 is unused, so existing values must keep their numbers.
		/// </summary>
		Local = 0,		//本地无硝烟
		DeathMatch_Team = 2,
		DeathMatch_Team_ShaLu = 3,
		DeathMatch_Team_DouNiu = 4,
		DeathMatch_Team_KOH = 5,
		DeathMatch_Team_BOMB = 6,
		None = -1, ZombieMode = 100, Climb_Tower, SurvivalMode, PVE, GP_Campaign, PLAY_MODE_EDITOR_TEST,	// modes of other versions, never set here
	}

	//游戏关卡
	public enum GameMapType
	{
		/// <summary>
		/// Numbering starts at 1.
		/// </summary>
		MapType_001 = 1,
		MapType_002,
		MapType_003,
		MapType_004,
		MapType_005,
		MapType_006,
		MapType_007,
		MapType_008,
		MapType_009,
	}
	//Enemy Type
	/*
	Key:1
	Content:zombie
	
	Key:2
	Content:enemy02
	 * */
	public enum EnemyType{
		E_ZOMBIE = 1,
		E_ENEMY02 = 2
		

	};
	public interface ITrainEnemyCallback
	{
		void EnemyKilled(TrainEnemyScript tes, float delta_score, float delta_energy);
		void EnemyAutoDisappear();
	}

	// weapon slot
	public enum WeaponSlot
	{
		/// <summary>
		/// Cast from Hola_WeaponUI_ForUser.sWeaponSelectedSlot.
		/// </summary>
		First = 0,
		Second,
		Third,		// third weapon is prop	Sudden Impact
	}

	//装备列表方案 - 普通方案, 主职业方案，副业方案
	public enum EquipSetSlot
	{
		/// <summary>
		/// The shop reads only Normal when finding equipped weapons.
		/// </summary>
		Normal = 0,
		Profession_First,
		Profession_Second,
	}

	/// <summary>
	/// Contravariant in T, so a manager for a base buff type can be used where a derived buff type
	/// is expected.
	/// </summary>
	public interface IPlayerBuffManager<in T>
	{
		void Init(Player m_player);

		void AddBuff(T buff);
		void RemoveBuff(T buff);
	}

	// team
	public enum Team
	{
		Blue = 1,
		Red = 2,
	}

	/// ClientCrackState
	public enum ClientCrackState
	{
		/// <summary>
		/// Negative value means cracked, zero means unknown, and positive means normal.
		/// </summary>
		Cracked = -1,
		None = 0,
		Normal = 1
	}

}
/// WeaponCategory
public enum WeaponCategory
{	
	/// <summary>
	/// Values below 1000 are treated as melee and values of 1000 or more as guns with energy ammo.
	/// Keep new entries on the correct side of 1000.
	/// </summary>
	NoWeapon = 0,
	
	// 刀
	Weapon_001 =1,
	Weapon_002 =2,
	Weapon_003 =3,
	Weapon_004 =4,
	Weapon_005 =5,
	Weapon_006 =6,
	Weapon_007 =7,
	Weapon_008 =8,
	Weapon_009 =9,
	Weapon_010 =10,
	Weapon_011 =11,
	Weapon_012 =12,
	Weapon_013 =13,
	Weapon_014 =14,
	Weapon_015 =15,	
	/// <summary>
	/// These names are out of numeric order; code relies on the values, so do not renumber them.
	/// </summary>
	Weapon_102 =16,
	Weapon_103 =17,

	Weapon_016 =18,
	Weapon_017 =19,
	Weapon_018 =20,
	Weapon_019 =21,
	Weapon_020 =22,
	
	// 枪
	Weapon_050 =1000,															// Deagle
	Weapon_051 =1001,															// Machine Pistol
	Weapon_052 =1002,															// Mini Gun
	Weapon_053 =1003,															// AK-47
	Weapon_054 =1004,															// Steyr AUG
	Weapon_055 =1005,															// Desert Eagle
	Weapon_056 =1006,															// M82
	Weapon_057 =1007,															// SPAS
	Weapon_058 =1008,															// M200
	Weapon_059 =1009,															// M4
	/// <summary>
	/// Weapon_060 is the only category of 1000 or more that the earlier-weapons bulk purchase
	/// includes.
	/// </summary>
	Weapon_060 =1010,															// New weapon!0709
	Weapon_068 =1018,															// NEW weapon!camouflage
	Weapon_NPC_Lightspeeder =100000,										// NPC weapons of other versions start here; no category of this version reaches it

	
	


}

/// GuildHeadship
public enum GuildHeadship
{
	Commander = 1,
	Officer = 2,
	Member = 3
}

/// GuildRankType
public enum GuildRankType
{
	/// <summary>
	/// Numbered from 1010, unlike the other enums.
	/// </summary>
	TwoWeek = 1010,
	All = 1011
}

/// ChatRoomType
public enum ChatRoomType
{
	Global = 0,
	Guild = 1,
	BattleMsg = 2
}

/// DataSetter
public interface DataSetter<TData>
{
	TData Data { get ;}
	void Set(TData data);
}

/// IDataSetter
public interface IDataSetter<TData>
{
	TData Data { get ;}
	void Set(TData data);
}

/// IDataUI
public interface IDataUI
{
	void UpdateData(ShopUITransaction transaction, BrariVex.EquipSetSlot slot);
	void UpdateIconShow();
	bool IsShowNotice();
	void ResetNotice();
	void SetSelected();
	void PlaySelectedEffect(bool play);
}

/// IEventClosure
public interface IEventClosure
{
	bool IsValid { get;}
	void Excute();
}

/// IFSM
public interface IFSM<T>
{
	T Actor { get ;}
	State<T> Current { get ;}
	State<T> Previous { get ;}
	
	void ChangeState(State<T> newState);
}

/// IShopUI
public interface IShopUI
{
	void Reset(BrariVex.EquipSetSlot slot);
	void BackToMenu();
	void ShowFirst();
}

/// NetworkEventCallBackInterface
public interface NetworkEventCallBackInterface
{
	void ConnectFailed();						//没有连接到服务器
	void LoginFailed();							//登陆失败
	void LoginTimeout();						//登陆超时
	void JoinRoomError();						//加入房间错误
	void StartGame(int id);					//开始游戏
	void BattleEnd(bool bMyselfWin, bool bTimeUp);				//战场结束

}

/// PathfindingImpl
public interface PathfindingImpl
{
	UnityEngine.Vector4[] FindPath(UnityEngine.Vector3 begin, UnityEngine.Vector3 end);
}

// CameraType
public enum CameraType
{
	TPSCamera = 0,
	TopWatchingCamera,	// 观察所有
	
}
