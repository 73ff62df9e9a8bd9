using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BrariVex;
using TNetSdk;

/// <summary>
/// The players of the current battle: the local (master) player of the game scene and the remote
/// players ("recipients") spawned for the other users of the room, by their connection id. It ticks
/// the remote players every frame and applies what the other clients report about themselves.
/// It lives on its own object in the battle scene, so a new battle starts with an empty list.
/// </summary>
public class PlayerManager : MonoBehaviour
{
	public class NetPlayerInitializeInfo
	{
		public int Id;
		public string Name;
		public string DeviceId;
		public int PosId;
		public EquipSet EquipSet;
	}

	private static PlayerManager s_instance = null;

	public static PlayerManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("PlayerManager").AddComponent<PlayerManager>();
			}
			return s_instance;
		}
	}

	private Dictionary<int, Player> m_Recipients = new Dictionary<int, Player>();

	private static int MyId
	{
		get
		{
			TNetObject connection = TNetManager.Instance().Connection;
			return connection != null && connection.IsContected() ? connection.Myself.Id : -1;
		}
	}

	void Update()
	{
		foreach (Player player in new List<Player>(m_Recipients.Values))
		{
			if (player.PlayerObject != null)
			{
				player.DoLogic(Time.deltaTime);
			}
		}
	}

	public Player GetPlayerClass()
	{
		GameScene scene = GameApp.GetInstance().GetGameScene();
		return scene != null ? scene.GetPlayer() : null;
	}

	public GameObject GetPlayerObject()
	{
		Player player = GetPlayerClass();
		return player != null ? player.PlayerObject : null;
	}

	/// <summary>
	/// The remote player of that connection id; with includeSelf the local player answers to its
	/// own id too.
	/// </summary>
	public Player GetRecipient(int id, bool includeSelf = false)
	{
		Player player;
		if (m_Recipients.TryGetValue(id, out player))
		{
			return player;
		}
		if (includeSelf && id != -1 && id == MyId)
		{
			return GetPlayerClass();
		}
		return null;
	}

	/// <summary>
	/// Connection id of a player, -1 when it has none.
	/// </summary>
	public int GetRecipientId(Player player)
	{
		if (player == null)
		{
			return -1;
		}
		foreach (KeyValuePair<int, Player> pair in m_Recipients)
		{
			if (pair.Value == player)
			{
				return pair.Key;
			}
		}
		return player == GetPlayerClass() ? MyId : -1;
	}

	/// <summary>
	/// The player whose root object this is.
	/// </summary>
	public Player GetRecipientByObj(GameObject obj, bool includeSelf = true)
	{
		if (obj == null)
		{
			return null;
		}
		foreach (Player player in m_Recipients.Values)
		{
			if (player.PlayerObject != null && player.PlayerObject == obj)
			{
				return player;
			}
		}
		Player self = GetPlayerClass();
		if (includeSelf && self != null && self.PlayerObject != null && self.PlayerObject == obj)
		{
			return self;
		}
		return null;
	}

	public List<Player> GetRecipientPlayerList(bool includeSelf = true)
	{
		List<Player> list = new List<Player>();
		foreach (Player player in m_Recipients.Values)
		{
			if (player.PlayerObject != null)
			{
				list.Add(player);
			}
		}
		Player self = GetPlayerClass();
		if (includeSelf && self != null && self.PlayerObject != null)
		{
			list.Add(self);
		}
		return list;
	}

	/// <summary>
	/// Remote players of another team than the local player's.
	/// </summary>
	public List<Player> GetRecipientPlayerList_DifferentTeam()
	{
		List<Player> list = new List<Player>();
		Player self = GetPlayerClass();
		foreach (Player player in GetRecipientPlayerList(false))
		{
			if (self == null || player.m_iNGroupID != self.m_iNGroupID)
			{
				list.Add(player);
			}
		}
		return list;
	}

	/// <summary>
	/// Spawn points are the scene objects tagged "PlayerRespawn"; one whose name holds "Blue" serves
	/// group 1 only, "Red" group 2 only, any other every group. They are taken in name order: posId
	/// picks one (wrapping), or a random one; away from enemies picks the one whose nearest living
	/// enemy is farthest.
	/// </summary>
	public Transform GetPlayerSpawnPoint(GamePlayMode mode, int groupId, int posId, bool bRandom, bool bAwayFromEnemy)
	{
		List<Transform> points = new List<Transform>();
		List<Transform> all = new List<Transform>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("PlayerRespawn"))
		{
			all.Add(go.transform);
			bool blue = go.name.Contains("Blue");
			bool red = go.name.Contains("Red");
			if ((!blue && !red) || (blue && groupId == 1) || (red && groupId == 2))
			{
				points.Add(go.transform);
			}
		}
		if (points.Count == 0)
		{
			points = all;
		}
		if (points.Count == 0)
		{
			return null;
		}
		points.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		if (bAwayFromEnemy)
		{
			Transform best = null;
			float bestDistance = -1f;
			foreach (Transform point in points)
			{
				float nearest = float.MaxValue;
				foreach (Player player in GetRecipientPlayerList(true))
				{
					if (player.m_iNGroupID != groupId && player.HP > 0)
					{
						nearest = Mathf.Min(nearest, Vector3.Distance(point.position, player.GetTransform().position));
					}
				}
				if (nearest > bestDistance)
				{
					bestDistance = nearest;
					best = point;
				}
			}
			if (!bRandom || bestDistance < float.MaxValue)
			{
				return best;
			}
		}
		if (bRandom)
		{
			return points[Random.Range(0, points.Count)];
		}
		return points[Mathf.Abs(posId) % points.Count];
	}

	/// <summary>
	/// Builds the remote player of another user from its equip set, on its team's spawn point. On
	/// an equip change the caller has destroyed the old copy, and the statistics row is kept.
	/// </summary>
	public void SpawnPlayer(NetPlayerInitializeInfo info, bool bChangeEquip = false)
	{
		Player old;
		if (m_Recipients.TryGetValue(info.Id, out old))
		{
			if (old.PlayerObject != null)
			{
				old.Destroy();
			}
			m_Recipients.Remove(info.Id);
		}

		Player player = new Player();
		player.SetEquipSet(info.EquipSet);
		player.m_iNGroupID = GameSetup.Instance.GetGroupId(info.Id);
		m_Recipients[info.Id] = player;
		player.Init(PrefabCache.Load<GameObject>("Player/Player"), "Player_" + info.Id, true, bChangeEquip);

		Transform spawn = GetPlayerSpawnPoint(GameApp.GetInstance().GetGameData().CurPlayMode, player.m_iNGroupID, info.PosId, false, false);
		if (spawn != null)
		{
			player.PlayerObject.transform.position = spawn.position;
			player.PlayerObject.transform.rotation = spawn.rotation;
		}

		if (!bChangeEquip)
		{
			NetworkGameData.NetworkPlayerStatistics profile = new NetworkGameData.NetworkPlayerStatistics();
			profile.m_strName = info.Name;
			profile.m_strDeviceId = info.DeviceId;
			profile.m_iNGroup = player.m_iNGroupID;
			profile.m_avatarType = player.GetAvatar().AvtType;
			GameApp.GetInstance().GetGameData().InitPlayerStatistics(info.Id, profile);
		}
	}

	/// <summary>
	/// A user left: its remote player and the things it placed go away.
	/// </summary>
	public void RemovePlayer(int id)
	{
		Player player;
		if (m_Recipients.TryGetValue(id, out player))
		{
			m_Recipients.Remove(id);
			if (player.PlayerObject != null)
			{
				player.Destroy();
			}
		}
	}

	public void SyncWeapon(int senderId, int weaponCategory)
	{
		Player player = GetRecipient(senderId);
		if (player != null && player.PlayerObject != null)
		{
			player.ChangeWeapon((WeaponCategory)weaponCategory);
		}
	}

	/// <summary>
	/// Another user's stick and trigger: key input, or mouse input when it has no controller.
	/// </summary>
	public void SyncPlayerInputSignal(int senderId, int myId, SFSObject dt)
	{
		Player player = GetRecipient(senderId);
		if (senderId == myId || player == null || player.PlayerObject == null)
		{
			return;
		}
		ISFSArray data = dt.GetSFSArray("Game");
		bool fire = data.GetBool(1);
		float[] keyDir = data.GetFloatArray(2);
		bool fireOfMouse = data.GetBool(3);
		float[] mouseDir = data.GetFloatArray(4);
		Vector3 dir = new Vector3(keyDir[0], keyDir[1], keyDir[2]);
		if (dir == Vector3.zero)
		{
			dir = new Vector3(mouseDir[0], mouseDir[1], mouseDir[2]);
		}
		player.MoveDirection = dir;
		player.IsFire = fire || fireOfMouse;
	}

	/// <summary>
	/// Messages whose data is more than one or two numbers.
	/// </summary>
	public void SyncPlayerDataInfo(int senderId, int myId, GameSetup.NPlayerDataType info, SFSObject data)
	{
		ISFSArray values = data.GetSFSArray("Game");
		Player sender = GetRecipient(senderId);
		switch (info)
		{
			case GameSetup.NPlayerDataType.E_HitResult:
			{
				// The player I hit reports what the hit did.
				if (sender == null || sender.GetTransform() == null)
				{
					break;
				}
				PlayerHitProperty hitProperty = new PlayerHitProperty();
				hitProperty.m_weaponCat = (WeaponCategory)values.GetInt(2);
				hitProperty.m_bEvasion = values.GetBool(3);
				hitProperty.m_Damage = values.GetFloat(4);
				hitProperty.m_bCrit = values.GetBool(5);
				hitProperty.m_bHeadShot = values.GetBool(6);
				hitProperty.m_bHitBeyondInvisible = values.GetBool(7);
				GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, sender.GetTransform().position + new Vector3(0f, 2.1f, 0f));
				break;
			}
			case GameSetup.NPlayerDataType.E_PlayerDeath:
			{
				if (sender == null || sender.PlayerObject == null)
				{
					break;
				}
				float[] dir = values.GetFloatArray(3);
				sender.m_HitBackType = (WeaponHitInfo.enHitBackType)values.GetInt(2);
				sender.m_HitBackDir = new Vector3(dir[0], dir[1], dir[2]);
				sender.m_HitBackDistance = values.GetFloat(4);
				sender.ShowNPlayerDead();
				break;
			}
			case GameSetup.NPlayerDataType.E_Statistics_Killed:
			{
				// I killed the player named in the message.
				PlayerDeadProperty deadProperty = new PlayerDeadProperty();
				deadProperty.m_iNetID = values.GetInt(2);
				deadProperty.m_weaponCat = (WeaponCategory)values.GetInt(3);
				deadProperty.m_bSeckill = values.GetBool(4);
				deadProperty.m_bCrit = values.GetBool(5);
				deadProperty.m_bHeadShot = values.GetBool(6);
				deadProperty.m_bDeadOnShield = values.GetBool(7);
				deadProperty.m_AttackerID = myId;
				GameSetup.Instance.BattleStatisticsOfKill(deadProperty);
				Player self = GetPlayerClass();
				if (self != null && self.PlayerObject != null)
				{
					self.KillOther();
					self.CreateKillOtherBuff(deadProperty.m_iNetID);
				}
				break;
			}
			case GameSetup.NPlayerDataType.E_SkillStart:
			{
				if (sender != null && sender.PlayerObject != null)
				{
					sender.SkillStart((Skill.enSkillType)(int)values.GetFloat(2));
				}
				break;
			}
			case GameSetup.NPlayerDataType.E_PropsBuffItem:
			{
				// A buff item another player dropped, for everyone to pick up.
				Props.enPropsType propsType = (Props.enPropsType)values.GetInt(2);
				float[] pos = values.GetFloatArray(3);
				GameObject obj = (GameObject)Instantiate(PrefabCache.Load<GameObject>("PropsEffect/" + propsType));
				obj.transform.position = new Vector3(pos[0], pos[1], pos[2]);
				obj.transform.rotation = Quaternion.identity;
				PropsBuffScript buff = obj.GetComponent<PropsBuffScript>();
				if (buff != null)
				{
					buff.Init(senderId);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Messages carrying a text.
	/// </summary>
	public void SyncPlayerDataInfo(int senderId, int myId, GameSetup.NPlayerDataType info, string content)
	{
		if (senderId == myId)
		{
			return;
		}
		Player sender = GetRecipient(senderId);
		Player self = GetPlayerClass();
		switch (info)
		{
			case GameSetup.NPlayerDataType.E_Hitted:
			{
				// Another player hit me: my client applies the damage and reports death.
				if (self == null || self.PlayerObject == null)
				{
					break;
				}
				WeaponHitInfo hitInfo = new WeaponHitInfo();
				hitInfo.ParseFromString(content);
				self.OnHit(hitInfo, senderId);
				break;
			}
			case GameSetup.NPlayerDataType.E_ItemHitted:
			{
				ItemOnHitInfo hitInfo = new ItemOnHitInfo();
				hitInfo.ParseFromString(content);
				ItemScript item = null;
				if (hitInfo.ItemType == ItemScript.ItemObjType.SceneShield)
				{
					item = GameApp.GetInstance().GetGameScene().GetSceneShield(hitInfo.ID);
				}
				else if (self != null)
				{
					item = self.GetPlayerSkillItem(hitInfo.ItemType, false);
				}
				if (item != null)
				{
					item.GotHit(hitInfo);
				}
				break;
			}
			case GameSetup.NPlayerDataType.E_PlayerALive:
			{
				if (sender == null || sender.PlayerObject == null)
				{
					break;
				}
				string[] xyz = content.Split(',');
				sender.ShowNPlayerALive(new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture)));
				break;
			}
			case GameSetup.NPlayerDataType.E_ProtossWeaponTarget:
			{
				if (sender != null && sender.GetWeapon() is WeaponEnemyProtoss)
				{
					((WeaponEnemyProtoss)sender.GetWeapon()).OnReceiveRemoteTarget(content);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Messages carrying up to two numbers; a number not sent reads -99.9.
	/// </summary>
	public void SyncPlayerDataInfo(int senderId, int myId, GameSetup.NPlayerDataType info, float valueForOne, float valueForTwo)
	{
		if (info == GameSetup.NPlayerDataType.E_BattleEnd)
		{
			// valueForOne is the winning group, 0 for a draw.
			Player self = GetPlayerClass();
			bool myselfWin = self != null && (int)valueForOne == self.m_iNGroupID;
			GameSetup.Instance.BattleEnd(myselfWin, GameSetup.Instance.GetBattleTime() < 0f);
			return;
		}
		if (info == GameSetup.NPlayerDataType.E_ItemDestroy && (int)valueForOne == (int)ItemScript.ItemObjType.SceneShield)
		{
			SceneShieldScript shield = GameApp.GetInstance().GetGameScene().GetSceneShield((int)valueForTwo);
			if (shield != null && senderId != myId)
			{
				shield.OnDead();
			}
			return;
		}

		Player sender = GetRecipient(senderId);
		if (senderId == myId || sender == null || sender.PlayerObject == null)
		{
			return;
		}
		switch (info)
		{
			case GameSetup.NPlayerDataType.E_Statistics_Death:
				GameSetup.Instance.LoseTeamHead(sender.m_iNGroupID);
				break;
			case GameSetup.NPlayerDataType.E_HP:
				sender.HP = valueForOne;
				sender.SetShield(valueForTwo);
				break;
			case GameSetup.NPlayerDataType.E_MaxHP:
				sender.SetMaxHp(valueForOne);
				break;
			case GameSetup.NPlayerDataType.E_ShieldBroken:
				sender.ShieldBroken();
				break;
			case GameSetup.NPlayerDataType.E_SkillStop:
				sender.SkillStop((Skill.enSkillType)(int)valueForOne);
				break;
			case GameSetup.NPlayerDataType.E_IceGun_FreezeResult:
				sender.OnIceGunFreeze(false);
				break;
			case GameSetup.NPlayerDataType.E_MedicalStationAddHP:
				// The health itself arrives with E_HP; only the effect is shown.
				sender.GetHealed(0, "SkillEffect/Skill_SantaHeal");
				break;
			case GameSetup.NPlayerDataType.E_DoPortal:
			{
				PortalScript portal = GameApp.GetInstance().GetGameScene().GetPortal((int)valueForOne);
				if (portal != null)
				{
					StartCoroutine(sender.OnPortal(portal));
				}
				break;
			}
			case GameSetup.NPlayerDataType.E_MechEye_Attack:
				PetAttack(sender, Props.enPropsType.Prop_MechanicalEye, (int)valueForOne);
				break;
			case GameSetup.NPlayerDataType.E_HalloweenPet_Attack:
				PetAttack(sender, Props.enPropsType.Prop_HalloweenPet, (int)valueForOne);
				break;
			case GameSetup.NPlayerDataType.E_ItemDestroy:
			{
				ItemScript item = sender.GetPlayerSkillItem((ItemScript.ItemObjType)(int)valueForOne, false);
				if (item != null)
				{
					item.OnDead();
				}
				break;
			}
			case GameSetup.NPlayerDataType.E_NinjaFenshenTarget:
				foreach (Skill skill in sender.GetAllSkills())
				{
					if (skill is SpecialSkillFenshen)
					{
						((SpecialSkillFenshen)skill).DecideFenshenTarget((int)valueForOne, (int)valueForTwo);
					}
				}
				break;
			case GameSetup.NPlayerDataType.E_HandleSkillSlot:
				// a stop button pressed on the owner's program
				foreach (Skill skill in sender.GetAllSkills())
				{
					if (skill.Started)
					{
						skill.HandleItemSkill((Skill.ItemSkillSlot)(int)valueForOne);
					}
				}
				break;
			case GameSetup.NPlayerDataType.E_Halloween012GhostPumpkinTarget:
			{
				SpecialSkillHalloween012GhostPumpkin pumpkin = sender.GetSkill(Skill.enSkillType.Skill_Halloween012GhostPumpkin) as SpecialSkillHalloween012GhostPumpkin;
				if (pumpkin != null)
				{
					pumpkin.DecideGhostPumpkinTarget((int)valueForOne, (int)valueForTwo);
				}
				break;
			}
			case GameSetup.NPlayerDataType.E_HunterMarkAimTarget:
			case GameSetup.NPlayerDataType.E_HunterMarkTarget:
			{
				SpecialSkillHunterMark mark = sender.GetSkill(Skill.enSkillType.Hunter_Skill01) as SpecialSkillHunterMark;
				if (mark != null && info == GameSetup.NPlayerDataType.E_HunterMarkAimTarget)
				{
					mark.SetAimTarget((int)valueForOne);
				}
				else if (mark != null)
				{
					mark.MarkTarget((int)valueForOne);
				}
				break;
			}
		}
	}

	void PetAttack(Player owner, Props.enPropsType petType, int targetId)
	{
		GameObject pet = owner.GetPropsObject(petType);
		if (pet == null)
		{
			return;
		}
		MechanicalEyeScript eye = pet.GetComponent<MechanicalEyeScript>();
		Player target = GetRecipient(targetId, true);
		if (eye != null && target != null)
		{
			eye.TargetPlayer = target;
			eye.SetState(eye.AttackState);
		}
	}

	/// <summary>
	/// The winning group of a team battle, 0 for a draw: the most gold in the gold race and the
	/// hill, the most heads left in the head-count modes, the most bombs in the bomb mode.
	/// </summary>
	public int CalWinner(GamePlayMode mode)
	{
		GameSetup setup = GameSetup.Instance;
		int blue = 0;
		int red = 0;
		if (mode == GamePlayMode.DeathMatch_Team || mode == GamePlayMode.DeathMatch_Team_KOH)
		{
			blue = setup.BlueTeamGold;
			red = setup.RedTeamGold;
		}
		else if (mode == GamePlayMode.DeathMatch_Team_ShaLu || mode == GamePlayMode.DeathMatch_Team_DouNiu)
		{
			blue = setup.BlueTeamHeadCount;
			red = setup.RedTeamHeadCount;
		}
		else if (mode == GamePlayMode.DeathMatch_Team_BOMB)
		{
			blue = setup.BlueTeamBombScore;
			red = setup.RedTeamBombScore;
		}
		if (blue == red)
		{
			return 0;
		}
		return blue > red ? 1 : 2;
	}
}
