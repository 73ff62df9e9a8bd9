/*
 * Runs the carryable bomb of the team bomb mode and keeps it in step across clients through one
 * room variable. Behaviour is delegated to a BombState object, and Update and OnTriggerEnter
 * forward to it; Idle, Pickuped, Explode and the drop-out handlers swap that object and set or
 * clear Owner. Picking up goes through a network lock: TryPickup requests it, OnLockSthResponse
 * applies the pickup and broadcasts it, and other clients replay it in OnRoomVariablesUpdate.
 * While the bomb is carried and open, BombAttackUpdate picks nearby opposing players and
 * ShootBullet damages them by raycast. The small event classes carry death, idle-wait and
 * state-change notices through EventCenter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

//玩家死亡事件
public class PlayerDeadEvent {
	/// <summary>
	/// Bomb.HandlePlayerDeadEvent compares this with the bomb's Owner to decide whether the carried
	/// bomb must drop.
	/// </summary>
	public BrariVex.Player Player {
		get;
		private set;
	}

	public PlayerDeadEvent(BrariVex.Player player) {
		Player = player;
	}
}

//显示黑店闲置时间事件(等待闲置时间过后,重新允许拾取黑店)
public class ShowBombIdleWaittingTimeEvent {
	/// <summary>
	/// Seconds left before the idle bomb can be picked up again, already shortened by network delay
	/// in BombStateIdle.Enter.
	/// </summary>
	public float Time {
		get;
		private set;
	}
	
	public ShowBombIdleWaittingTimeEvent(float time) {
		Time = time;
	}
}

//为了合并网络同步逻辑而添加
public class BombStateChangeEvent {
	/// <summary>
	/// Published from BombState.Enter on every state entry, so listeners see both local changes and
	/// changes replayed from the network.
	/// </summary>
	public BombState State {
		get;
		private set;
	}

	public BombStateChangeEvent(BombState state) {
		this.State = state;
	}
}

/// <summary>
/// Needs an Animation component in its children, read in Awake, and a Collider on the same object,
/// which Idle and BombStateIdle switch on and off.
/// </summary>
public class Bomb : MonoBehaviour {
	/// <summary>
	/// Name of the room-wide lock that decides which client gets the bomb; TryPickup requests it,
	/// and Explode and HandlePlayerDeadEvent release it.
	/// </summary>
	private const string BOMB_LOCK_KEY = "_Bomb_";
	/// <summary>
	/// Current behaviour object; Idle sets it first from Start, and it is then replaced on every
	/// transition, whether local or received from a broadcast.
	/// </summary>
	private BombState state;
	
	/// <summary>
	/// Player carrying the bomb, or null while it lies idle or dropped; every path that replaces or
	/// clears it first clears the old owner's carriedBomb.
	/// </summary>
	public BrariVex.Player Owner {
		get;
		private set;
	}
	
	//守卫特效Prefab
	public Guard guardPrefab;
	//实例化后的Prefab的引用
	public Guard Guard {
		get;
		private set;
	}
	
	//出生位置节点
	public Transform bornPosition;
	//护盾放下后,护盾物体的出生位置
	public Transform shieldPosition;
	//护盾Prefab
	public GameObject shieldPrefab;
	//护盾破坏特效Prefab
	public GameObject shieldDestroyPrefab;
	
	public Transform firePoint;
	public GameObject bulletPrefab;
	public GameObject bulletHitParticle;

	public Transform bombEffectPoint;
	public GameObject bombEffectPrefab;

	public GameObject bombBeamPrefab;

	public NameTextScript nameTextPrefab;


	
	private GameObject bombEffect;
	private GameObject bombBeam;

	//搜寻范围
	private float m_Radius = 30f;
	//攻击间隔
	private float m_AttackInterval = 0.25f;
	//最后一次攻击时间
	private float m_LastAttackTime = -1f;
	//锁定的敌人
	private Enemy m_CurEnemyTarget = null;
	//锁定的玩家
	private BrariVex.Player m_CurPlayerTarget = null;

	/// <summary>
	/// Set true by DoPlayOpenAnim once the open animation has run 1.8 s, and set false again on
	/// entering idle; BombAttackUpdate does nothing while it is false.
	/// </summary>
	public bool CanAttack = false;

	private Animation anim;
	private GameObject shield;
	private NameTextScript nameText;
	
	/// <summary>
	/// Creates the floating name label on first use and points it at this bomb's transform; later
	/// calls only rename and recolour it.
	/// </summary>
	public void SetName(string name, Color color) {
		if (null == this.nameText) {
			this.nameText = GameObject.Instantiate(this.nameTextPrefab.gameObject).GetComponent<NameTextScript>();
			this.nameText.TargetTransform = this.gameObject.transform;
		}
		
		this.nameText.SetName(name, color, -1);
	}
	
	/// <summary>
	/// Destroys the label's object without clearing the field; Unity's overloaded null comparison
	/// treats the destroyed component as null, so the next SetName builds a new label.
	/// </summary>
	public void HideName() {
		if (null != this.nameText) {
			GameObject.Destroy(this.nameText.gameObject);
		}
	}

	/// <summary>
	/// The beam is not parented, so each call moves it to the bomb's current position; it is
	/// created once and afterwards only toggled.
	/// </summary>
	public void ShowBeam() {
		if (bombBeam == null) {
			bombBeam = Object.Instantiate(bombBeamPrefab);
		}
		bombBeam.SetActive(true);
		bombBeam.transform.position = transform.position;
	}

	public void HideBeam() {
		if (bombBeam != null) {
			bombBeam.SetActive(false);
		}
	}



	/// <summary>
	/// Unlike the beam, the effect is parented to bombEffectPoint, so once created it follows the
	/// bomb.
	/// </summary>
	public void ShowEffect() {
		if (bombEffect == null) {
			bombEffect = Instantiate(bombEffectPrefab, bombEffectPoint.position, Quaternion.identity) as GameObject;
			bombEffect.transform.parent = bombEffectPoint;
		}
		bombEffect.SetActive(true);
	}

	public void HideEffect() {
		if (bombEffect != null) {
			bombEffect.SetActive(false);
		}
	}
	#region 寻找目标
	//寻找目标方法
	private void FindNextTarget () {
		//清除目标引用
		m_CurEnemyTarget = null;
		m_CurPlayerTarget = null;

		//搜索目标半径
		float radius = m_Radius;
		// Targets are only sought in the team modes listed below; in any other mode both targets
		// stay null and the turret stays quiet.
		GamePlayMode gamePlayMode = GameApp.GetInstance().GetGameData().CurPlayMode;

		//非生存模式
		if(gamePlayMode != GamePlayMode.SurvivalMode)
		{
			//小队竞技模式
			if (gamePlayMode == GamePlayMode.DeathMatch_Team || gamePlayMode == GamePlayMode.DeathMatch_Team_ShaLu ||
			    gamePlayMode == GamePlayMode.DeathMatch_Team_DouNiu || gamePlayMode == GamePlayMode.DeathMatch_Team_KOH 
			    		|| gamePlayMode == GamePlayMode.DeathMatch_Team_BOMB)
			{
				// Candidates are living players of another group within m_Radius; squared
				// distances are compared, so no square root is needed (30 becomes 900).
				List<Player> OtherGroupPlayerList = new List<Player>();
				
				foreach (Player player in PlayerManager.Instance.GetRecipientPlayerList()) {
					if (player != null && this.Owner != null && player.GetTransform() != null && this.Owner.GetTransform() != null &&
					    player.m_iNGroupID != this.Owner.m_iNGroupID) {
						if ((this.transform.position - player.GetTransform().position).sqrMagnitude < radius * radius &&
						    player.HP > 0f) {
							OtherGroupPlayerList.Add(player);
						}
					}
				}
			
				// The local player is checked on its own and added when it is not the owner and
				// belongs to another group, with the same range and HP tests.
				Player player1 = GameApp.GetInstance().GetGameScene().GetPlayer();
				//如果拥有着不是人类玩家
				if (this.Owner != null && player1.GetTransform() != null && this.Owner.GetTransform() != null && this.Owner != player1 &&
				    this.Owner.m_iNGroupID != player1.m_iNGroupID) {
					if ((this.transform.position - player1.GetTransform().position).sqrMagnitude < radius * radius &&
					    player1.HP > 0f) {
						OtherGroupPlayerList.Add(player1);
					}
				}

				//分组后寻找最近目标
				float minSqrMag = m_Radius;
				// Every candidate already passed the same 30-unit test, so the first entry meets
				// sqrMag < 900 and the break takes it; the first candidate in list order becomes
				// the target.
				foreach (Player player in OtherGroupPlayerList) {
					//首先遍历所有玩家，寻找范围内的玩家
					if (player != null && player.GetTransform() != null) {
						float sqrMag = (this.transform.position - player.GetTransform().position).sqrMagnitude;
						//判断是否小于搜索半径
						if (sqrMag < minSqrMag * minSqrMag) {
							//小于半径则作为自动瞄准目标
							m_CurPlayerTarget = player;
							minSqrMag = sqrMag;//设置最小值
							break;
						}
					}
				}
			}
		}
	}
	#endregion
	/// <summary>
	/// Spawns a visual bullet aimed one unit above the target's origin, then settles the hit
	/// separately by a raycast along the same direction, so damage does not wait for the bullet's
	/// flight.
	/// </summary>
	private void ShootBullet(GameObject target) {
		//生成子弹
		GameObject bulletInst = Object.Instantiate(bulletPrefab, firePoint.position, Quaternion.identity) as GameObject;
		//指定子弹朝向
		bulletInst.transform.LookAt(target.transform.position + new Vector3(0f, 1f, 0f));
		Vector3 targetDir = target.transform.position + new Vector3(0f, 1f, 0f) - firePoint.position;
		//播放音效
		if (Utils.SoundOn) {
			// A short-lived object carries the fire sound and is destroyed after 1 s.
			GameObject audioObj = new GameObject("_TowerFire");
			audioObj.transform.position = bulletInst.transform.position;
			TAudioController audioCtrl = audioObj.AddComponent<TAudioController>();
			audioCtrl.useAuidoEvent = true;
			audioCtrl.PlayAudio("skill_turret_fire");
			Object.Destroy(audioObj, 1f);
		}
		
		
		// Bullet motion is set up only when the prefab has a WeaponBulletScript; its range of 100
		// matches the 100-unit raycast below.
		WeaponBulletScript p = bulletInst.GetComponent<WeaponBulletScript>();
		if (p != null) {
			p.MoveDir = targetDir;
			p.AttackRange = 100f;
			
			p.Speed = 20f;
			
			p.Init();
		}
		
		//子弹有可能无法击中目标造成误伤，设置子弹直接指向目标位置
		int mask = 988672;
		//撞击点坐标
		Vector3 collisionPoint = firePoint.position + targetDir * 10f;
		GameObject collisionObj = null;
		Ray ray = new Ray(firePoint.position, targetDir);
		RaycastHit hitInfo;
		float attackRange = 100;
		
		// On a hit within 100 units on the masked layers, the bullet is re-aimed at the exact hit
		// point and a hit effect is spawned; a miss does nothing more.
		if (Physics.Raycast(ray, out hitInfo, attackRange, mask)) {
			//有命中目标
			collisionPoint = hitInfo.point;
			collisionObj = hitInfo.transform.gameObject;
			//更新子弹飞行方向
			if (p != null) {
				p.SetFastAimTargetPos(collisionPoint);
			}
			
			//命中特效
			if(bulletHitParticle != null)
			{
			
				GameObject bulletHitFlash = Object.Instantiate(bulletHitParticle, collisionPoint, Quaternion.identity) as GameObject;
				// The hit effect lives 1 s, or for its particle system's duration when it has one.
				TimerDestroyScript timerDes = bulletHitFlash.AddComponent<TimerDestroyScript>();
				timerDes.m_Life = 1f;
				ParticleSystem particle = bulletHitFlash.GetComponent<ParticleSystem>();
				if (particle != null) {
					particle.Play(true);
					timerDes.m_Life = particle.duration;
				}
			}
			//判断命中目标
			//raycast for hitting player or robot
			WeaponHitInfo hitInfoEx = new WeaponHitInfo();
			// Damage comes from MiscData.BombMode_BombDamage; the skill level comes from the
			// owner's AutomaticFire skill, or 0 when the owner lacks that skill.
			hitInfoEx.skillType = Skill.enSkillType.Skill_Bomb;
			hitInfoEx.damage = MiscData.BombMode_BombDamage;
			hitInfoEx.hitDir = targetDir;
			hitInfoEx.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Normal;
			hitInfoEx.hitBackDistance = 1f;
			
			int skillLevel = 0;
			Skill turretSkill = Owner.GetSkill(Skill.enSkillType.Skill_AutomaticFire);
			if (turretSkill != null) {
				skillLevel = turretSkill.SkillLevel;
			}
			hitInfoEx.skillLevel = skillLevel;
			
			// The hit player is looked up from the root object of the collider that was hit.
			Transform hitTrans = collisionObj.transform.root;
			if (PhysicsLayer.CollisionWithPlayer(collisionObj.gameObject)) {
				// Player damage is applied only on the client that the scene reports as master of
				// the owner, while items are hit on whichever client runs this.
				if (GameApp.GetInstance().GetGameScene().IsMaster(Owner)) {
					Player p1 = PlayerManager.Instance.GetRecipientByObj(hitTrans.gameObject);
					if (p1 != null) {
						p1.NPlayerOnHitted(hitInfoEx);
					}
				}
			} else if (PhysicsLayer.CollisionWithItems(collisionObj.gameObject)) {		
				ItemScript tmpItemScript = collisionObj.gameObject.GetComponent<ItemScript>();
				if (tmpItemScript != null) {
					tmpItemScript.OnHit(hitInfoEx, Owner);
				}
			}
		}
	}
	public void PlayIdleAnim() {
		StartCoroutine(DoPlayIdleAnim());
	}

	/// <summary>
	/// Returns at once if Close is already running; otherwise it swaps the open effect for the beam
	/// and, if the bomb was open, plays Close and waits 1.5 s before blending into Idle.
	/// </summary>
	IEnumerator DoPlayIdleAnim() {
		if (anim.IsPlaying("Close")) {
			yield break;
		}
		HideEffect();
		ShowBeam();
		if (anim.IsPlaying("Open") || anim.IsPlaying("Open_idle")) {
			anim.Play("Close", PlayMode.StopAll);
			yield return new WaitForSeconds(1.5f);
		}
		anim.CrossFade("Idle", 0.1f);
	}

	public void PlayOpenAnim() {
		StartCoroutine(DoPlayOpenAnim());
	}

	/// <summary>
	/// CanAttack turns true only after the 1.8 s open animation, so a freshly picked-up bomb cannot
	/// fire during it.
	/// </summary>
	IEnumerator DoPlayOpenAnim() {
		anim.CrossFade("Open", 0.1f);
		ShowEffect();
		HideBeam();
		yield return new WaitForSeconds(1.8f);
		anim.CrossFade("Open_idle", 0.1f);
		CanAttack = true;
	}

	/// <summary>
	/// Called each frame by BombStatePickup.OnUpdate. It first drops a player target that has left
	/// the radius or is now the owner or a team mate. Then, once m_AttackInterval (0.25 s) has
	/// passed, it fires at a living target or searches for a new one. Searching does not update
	/// m_LastAttackTime, so a search runs every frame until a target is found.
	/// </summary>
	public void BombAttackUpdate() {
		if (Owner != null && CanAttack) {
			if (m_CurPlayerTarget != null) {
				if (m_CurPlayerTarget.GetTransform() != null) {
					float sqrMag = (this.transform.position - m_CurPlayerTarget.GetTransform().position).sqrMagnitude;
					if (sqrMag > m_Radius * m_Radius || m_CurPlayerTarget == this.Owner || m_CurPlayerTarget.m_iNGroupID == Owner.m_iNGroupID) {
						m_CurPlayerTarget = null;
					}
				}
			}
			//如果攻击间隔已到
			if (Time.time - m_LastAttackTime >= m_AttackInterval) {
				//如果有锁定 敌人 目标
				if (m_CurEnemyTarget != null) {
					//如果目标未死
					if (m_CurEnemyTarget.HP > 0) {
						//更新攻击时间
						m_LastAttackTime = Time.time;
						//生成弹丸,造成伤害
						ShootBullet(m_CurEnemyTarget.enemyObject);
					} 
					//如果目标已死
					else {
						//搜寻新的目标
						FindNextTarget();
					}
				} else if (m_CurPlayerTarget != null && m_CurPlayerTarget.GetTransform() != null) {
					//如果目标未死
					if (m_CurPlayerTarget.HP > 0) {
						//更新攻击时间
						m_LastAttackTime = Time.time;
						//生成弹丸,造成伤害
						ShootBullet(m_CurPlayerTarget.PlayerObject);
					} else {
						//搜寻新的目标
						FindNextTarget();
					}
				} else {
					//搜寻新的目标
					FindNextTarget();
				}
			}
		}
	}

	/// <summary>
	/// Only one shield exists at a time; repeated calls are ignored while it lives.
	/// </summary>
	public void CreateShield() {
		if (null == this.shield) {
			this.shield = (GameObject) GameObject.Instantiate(this.shieldPrefab, this.shieldPosition.position, this.shieldPosition.rotation);
		}
	}

	/// <summary>
	/// Replaces the shield with a destruction effect that removes itself after 2 s, and clears the
	/// field so CreateShield can build a new shield.
	/// </summary>
	public void DestroyShield() {
		if (null != this.shield) {
			Object.Destroy(this.shield);

			GameObject shieldDestroyProp = (GameObject) GameObject.Instantiate(this.shieldDestroyPrefab, this.shieldPosition.position, this.shieldPosition.rotation);
			GameObject.Destroy(shieldDestroyProp, 2f);
			this.shield = null;
		}
	}

	public void CreateGuards() {
		DestroyGuards();
	}

	public void DestroyGuards() {
		if (null != this.Guard) {
			Object.Destroy(this.Guard);
			this.Guard = null;
		}
	}

	/// <summary>
	/// Returns the bomb to its spawn point in the idle state: it reactivates the bomb, clears the
	/// owner and lets the room owner broadcast the change. waittingTime is passed as state data,
	/// boxed as a float, which BombStateIdle.Enter unboxes as the pickup delay.
	/// </summary>
	public void Idle(float waittingTime = 0f, bool isStart = false) {
		gameObject.SetActive(true);
		gameObject.GetComponent<Collider>().enabled = true;
		
		state = new BombStateIdle();
		state.Enter(this, TNetManager.Instance().Connection.TimeManager.NetworkTime, waittingTime);
		if (Owner != null)
		{
			Owner.carriedBomb = false;
			Owner = null;
		}
		this.transform.parent = null;
		this.transform.position = bornPosition.position;
		
		//主机负责所有黑店状态切换
		if (RoomOwnerIsMe) {
			// The first broadcast from Start uses sender -1 instead of the local NetID, so the
			// receiver-side check that skips a client's own messages compares against -1.
			if (isStart) {
				SendBombInfo(-1, state.GetType().Name, TNetManager.Instance().Connection.TimeManager.NetworkTime, Owner != null ? Owner.NetID : -1, waittingTime);
			} else {
				SendBombInfo(waittingTime);
			}
		}
	}
	/// <summary>
	/// Detaches the bomb before moving it, so it no longer follows a former carrier's parent.
	/// </summary>
	public void ToBornPosition() {
		this.transform.parent = null;
		this.transform.position = bornPosition.position;
	}

	public void DropOut() {
	}

	/// <summary>
	/// Called from BombStatePickup when the carrier touches an enemy Stronghold on the owner's
	/// master client. It broadcasts the explosion with the owner's NetID and releases the pickup
	/// lock. It then adds a point to the owner's team (group 1 is blue, any other group red),
	/// grants the local rewards, publishes the scores, enters the explode state and finally frees
	/// the owner.
	/// </summary>
	public void Explode() {
		SendBombInfo(GameApp.GetInstance().GetGameScene().GetPlayer().NetID,
			typeof(BombStateExplode).Name, 
			TNetManager.Instance().Connection.TimeManager.NetworkTime, Owner.NetID);
		
		TNetManager.Instance().SendUnLockSthRequest(BOMB_LOCK_KEY);

		if (Owner.m_iNGroupID == 1) {
			GameSetup.Instance.BlueTeamBombScore++;
		} else {
			GameSetup.Instance.RedTeamBombScore++;
		}

		MakeBonus();
		SendBombScore();
		
		// The explode state is entered while Owner is still set, which matches the replay in
		// OnRoomVariablesUpdate.
		state = new BombStateExplode();
		state.Enter(this, TNetManager.Instance().Connection.TimeManager.NetworkTime);
		
		if (Owner != null)
		{
			Owner.carriedBomb = false;
			Owner.ReCalcHpAndShield();
			Owner = null;
		}
		
		GameData gameData = GameApp.GetInstance().GetGameData();
		//判断每日任务-拥有黑店成功
		if (gameData.m_CurDailyTask != null)
			gameData.m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_GotBomb);
	}

	/// <summary>
	/// Adds every configured reward to the local game data and shows one floating text per
	/// dictionary entry, stacked 50 units apart: the first entry at y 0, the second at y 50.
	/// yOffset also grows for unhandled types, which leaves a gap.
	/// </summary>
	private void MakeBonus() {
		GameScene gameScene = GameApp.GetInstance().GetGameScene();
		int yOffset = 0;
		foreach (PickupItemScript.enItemType type in MiscData.BombMode_Reward.Keys) {
			int value = MiscData.BombMode_Reward[type];
			switch (type) {
			case PickupItemScript.enItemType.Gold:
				GameApp.GetInstance().GetGameData().AddGold(value, true);
				gameScene.CreateUI2DText(value.ToString(), 
				                         new Vector3(-50f, 50f * 1.0f * yOffset, 1f), UI2DTextContainer.enUI2DTextType.TYPE_ADDMONYE);
				break;
			case PickupItemScript.enItemType.Crystal:
				GameApp.GetInstance().GetGameData().AddCrystal(value, true);
				gameScene.CreateUI2DText(value.ToString(),
				                         new Vector3(-50f, 50f * 1.0f * yOffset, 1f), UI2DTextContainer.enUI2DTextType.TYPE_ADDCRYSTAL);
				break;
			case PickupItemScript.enItemType.Voucher:
				GameApp.GetInstance().GetGameData().AddVoucher(value, true);
				gameScene.CreateUI2DText(value.ToString(),
				                         new Vector3(-50f, 50f * 1.0f * yOffset, 1f), UI2DTextContainer.enUI2DTextType.TYPE_ADDVOUCHER);
				break;
			case PickupItemScript.enItemType.HalloweenCake:
				GameApp.GetInstance().GetGameData().AddHalloweenCake(value, true);
				gameScene.CreateUI2DText(value.ToString(),
				                         new Vector3(-50f, 50f * 1.0f * yOffset, 1f), UI2DTextContainer.enUI2DTextType.TYPE_ADDHalloweenCake);
				break;
			default:
				break;
			}
			yOffset++;
		}
	}

	/// <summary>
	/// Transfers ownership: the previous carrier loses carriedBomb and has HP and shield
	/// recalculated, and the new one gains both before the pickup state starts. It serves both the
	/// local winner of the lock and pickups replayed from other clients.
	/// </summary>
	public void Pickuped(Player player) {
		//脱下原有物主身上的黑店
		if (Owner != null)
		{
			Owner.carriedBomb = false;
			Owner.ReCalcHpAndShield();
		}
		
		Owner = player;
		Owner.carriedBomb = true;
		Owner.ReCalcHpAndShield();
		state = new BombStatePickup();
		state.Enter(this, TNetManager.Instance().Connection.TimeManager.NetworkTime);
	}

	/// <summary>
	/// Only requests the room lock; the pickup itself happens in OnLockSthResponse once the lock is
	/// granted. Nothing is sent while someone already carries the bomb.
	/// </summary>
	public void TryPickup(Player player) {
		if (Owner == null) {
			TNetManager.Instance().SendLockSthRequest(BOMB_LOCK_KEY);
		}
	}
	void Awake() {
		// The network listeners and EventCenter handlers added here are removed in OnDestroy.
		TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.LOCK_STH, OnLockSthResponse);
		TNetManager.Instance().Connection.AddEventListener(TNetSdk.TNetEventRoom.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
		EventCenter.Instance.Register<PlayerDeadEvent>(HandlePlayerDeadEvent);
		EventCenter.Instance.Register<UserLeaveRoomEvent>(HandleUserLeaveRoomEvent);
		anim = GetComponentInChildren<Animation>();
	}

	void OnDestroy() {
		TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.LOCK_STH, OnLockSthResponse);
		TNetManager.Instance().Connection.RemoveEventListener(TNetSdk.TNetEventRoom.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
		EventCenter.Instance.Unregister<PlayerDeadEvent>(HandlePlayerDeadEvent);
		EventCenter.Instance.Unregister<UserLeaveRoomEvent>(HandleUserLeaveRoomEvent);
	}

	// Use this for initialization
	void Start () {
		// Sets the first state, which Update and OnTriggerEnter forward to.
		Idle(0, true);
	}

	// Update is called once per frame
	void Update () {
		state.OnUpdate(Time.deltaTime);
	}

	void OnTriggerEnter(Collider collider) {
		state.OnTriggerEnter(collider);
	}

	/// <summary>
	/// A result of 0 for BOMB_LOCK_KEY means this client won the lock. The local player then picks
	/// up the bomb, and the pickup is broadcast with the local NetID as both sender and owner. Any
	/// exception while reading the response is caught and ignored.
	/// </summary>
	private void OnLockSthResponse(TNetSdk.TNetEventData evt) {
		try {
			if ((int)evt.data["result"] == 0) {
				string key = (string) evt.data["key"];
				if (key.Equals(BOMB_LOCK_KEY)) {
					Player curPlayer = GameApp.GetInstance().GetGameScene().GetPlayer();
					Pickuped(curPlayer);
					SendBombInfo(GameApp.GetInstance().GetGameScene().GetPlayer().NetID,
						state.GetType().Name, 
						TNetManager.Instance().Connection.TimeManager.NetworkTime, curPlayer.NetID);
				}
			}
		} catch (System.Exception) {
		
		}
	}

    /// <summary>
    /// Replays bomb changes broadcast by other clients. A client's own messages are skipped by
    /// comparing the sender with the local NetID. The state name is resolved with Type.GetType and
    /// rejected unless it names a BombState; since only Type.Name is sent, this depends on the
    /// state classes having no namespace.
    /// </summary>
    public void OnRoomVariablesUpdate(TNetSdk.TNetEventData evt)
    {
        TNetSdk.TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        TNetSdk.TNetRoomVarType key = (TNetSdk.TNetRoomVarType)(int)evt.data["key"];
        if (TNetManager.Instance().Connection.Myself.IsJoinedInRoom(room) && key == TNetSdk.TNetRoomVarType.R_BombInfo)
        {
            TNetSdk.SFSObject sfsData = room.GetVariable(TNetSdk.TNetRoomVarType.R_BombInfo);

            int sender = sfsData.GetInt("sender");

            if (sender == GameApp.GetInstance().GetGameScene().GetPlayer().NetID)
            {
                return;
            }

            System.Type stateType = System.Type.GetType(sfsData.GetUtfString("state"));
            if (stateType == null || !typeof(BombState).IsAssignableFrom(stateType))
            {
                return;
            }

            BombState state = System.Activator.CreateInstance(stateType) as BombState;
            int ownerNetId = sfsData.GetInt("ownerNetId");
            double networkTime = sfsData.GetDouble("networkTime");
            object data = null;
            if (sfsData.ContainsKey("data"))
            {
                //sfs的类型castError,后端基本类型不能使用C#的object类型 所以增加了SerializableSFSObjectData
                data = (sfsData.GetClass("data") as SerializableSFSObjectData).data;
            }

            //当broadcast 来的数据是pickup的时候就直接执行
            if (state is BombStatePickup)
            {
                // A pickup reuses Pickuped, which builds its own BombStatePickup timed by the
                // local network clock, so the state created above and the received networkTime go
                // unused here.
                Player player = PlayerManager.Instance.GetRecipient(ownerNetId);
                if (player != null)
                {
                    Pickuped(player);
                }
            }
            else if (state is BombStateExplode)
            {
                // For an explosion, the scorer is made Owner only while the state's Enter runs,
                // then released with carriedBomb cleared, as Explode does locally.
                Player p = PlayerManager.Instance.GetRecipient(ownerNetId, true);
                if (Owner != null)
                {
                    Owner.carriedBomb = false;
                    Owner.ReCalcHpAndShield();
                    Owner = null;
                }

                Owner = p;
                this.state = state;
                this.state.Enter(this, networkTime, data);

                if (Owner != null)
                {
                    Owner.carriedBomb = false;
                    Owner.ReCalcHpAndShield();
                    Owner = null;
                }
            }
            else
            {
                // Any other state, such as idle or drop-out, frees the current owner before
                // entering.
                if (Owner != null)
                {
                    Owner.carriedBomb = false;
                    Owner.ReCalcHpAndShield();
                    Owner = null;
                }

                this.state = state;
                this.state.Enter(this, networkTime, data);
            }
        }
    }

	/// <summary>
	/// True when this client's user id equals the current room's master id; Idle and
	/// HandleUserLeaveRoomEvent use it so that only that client broadcasts.
	/// </summary>
	public static bool RoomOwnerIsMe {
		get {
			if (TNetManager.Instance().Connection.CurRoom.RoomMasterID == TNetManager.Instance().Connection.Myself.Id) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Broadcasts the current state with the local player as sender and the owner's NetID, or -1
	/// when nobody carries the bomb.
	/// </summary>
	private void SendBombInfo(object data = null) {
		SendBombInfo(GameApp.GetInstance().GetGameScene().GetPlayer().NetID,
			state.GetType().Name, 
			TNetManager.Instance().Connection.TimeManager.NetworkTime,
			Owner != null ? Owner.NetID : -1, data);
	}

	/// <summary>
	/// Writes the whole bomb record into the R_BombInfo room variable, replacing the previous
	/// record. Optional data is wrapped in SerializableSFSObjectData because the backend cannot
	/// store a bare object.
	/// </summary>
	private void SendBombInfo( int senderId, string state,  double networkTime,  int ownerNetId, object data = null) {
		TNetSdk.SFSObject updateInfo = new TNetSdk.SFSObject();
		updateInfo.PutInt("sender", senderId);
		updateInfo.PutUtfString("state", state);
		updateInfo.PutDouble("networkTime", networkTime);
		updateInfo.PutInt("ownerNetId", ownerNetId);

		if (data != null) {
			//sfs的类型castError,后端基本类型不能使用C#的object类型 所以增加了SerializableSFSObjectData
			SerializableSFSObjectData sfsData = new SerializableSFSObjectData();
			sfsData.data = data;
			updateInfo.PutClass("data", sfsData);
		}
		
		TNetManager.Instance().SetRoomVariable(TNetSdk.TNetRoomVarType.R_BombInfo, updateInfo);
	}

	/// <summary>
	/// Publishes both team totals in a separate room variable after each explosion.
	/// </summary>
	private void SendBombScore() {
		TNetSdk.SFSObject updateInfo = new TNetSdk.SFSObject();
		updateInfo.PutInt("blue", GameSetup.Instance.BlueTeamBombScore);
		updateInfo.PutInt("red", GameSetup.Instance.RedTeamBombScore);
		TNetManager.Instance().SetRoomVariable(TNetSdk.TNetRoomVarType.R_BombModeTeamScore, updateInfo);
	}

	/// <summary>
	/// Only the master client of the dead owner drops the bomb, releases the lock so another pickup
	/// can be granted, and broadcasts; other clients follow through the room variable.
	/// </summary>
	private void HandlePlayerDeadEvent(object sender, PlayerDeadEvent evt) {
		if (evt.Player == Owner && GameApp.GetInstance().GetGameScene().IsMaster(evt.Player)) {
			state = new BombStateDropOut();
			state.Enter(this, TNetManager.Instance().Connection.TimeManager.NetworkTime);
			Owner.carriedBomb = false;
			Owner = null;
			TNetManager.Instance().SendUnLockSthRequest(BOMB_LOCK_KEY);
			SendBombInfo();	
		}
	}

	/// <summary>
	/// Every client whose Owner is the leaving user drops the bomb locally, but only the room owner
	/// broadcasts; nothing happens when the network manager is missing or disconnected.
	/// </summary>
	private void HandleUserLeaveRoomEvent(object sender, UserLeaveRoomEvent evt) {
		if (null == TNetManager.Instance() || !TNetManager.Instance().IsConnected) {
			return;
		}

		if (Owner == evt.User) {
			state = new BombStateDropOut();
			state.Enter(this, TNetManager.Instance().Connection.TimeManager.NetworkTime);
			if (Owner != null)
			{
				Owner.carriedBomb = false;
				Owner = null;
			}
			if (RoomOwnerIsMe) {
				SendBombInfo();
			}
		}
	}
}	
