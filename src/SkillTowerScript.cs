/*
 * A buildable turret item that shoots at nearby enemy players. Init links it to its owning player,
 * reads the fire rate from config and the missile interval from a talent, and hides its muzzle
 * effects. Update then runs a short build phase, a warm-up of m_AttackDelayTime (2 s) after
 * spawning, and a fire loop. The loop aims the Dummy01 child at the current target and fires a
 * missile instead of a bullet whenever the missile interval has passed on a cannon-built tower.
 * FindNextTarget chooses targets, ShootBullet resolves damage by an instant raycast, and missiles
 * are handed to SkillTower_MissileScript.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

public class SkillTowerScript : ItemScript {
	
	ItemObjType				item_obj_type_ = ItemObjType.SkillTower;
	
	float					m_MaxHp = 320;
	float					m_Hp = 320;
	
	float					m_Radius = 30.0f;
	float					m_Damage = 20.0f;
	
	public GameObject	 	m_BulletPrefab = null;
	public GameObject	 	m_MissilePrefab = null;
	
	/// <summary>
	/// Seconds between shots. Init overwrites the 0.25 default with 60 / m_AutoFireAttackFreq, so a
	/// config value of 240 gives 0.25 s.
	/// </summary>
	float					m_AttackInterval = 0.25f;
	float					m_LastAttackTime = -1;
	
	Transform				m_FirePoint = null;
	Transform				m_FirePoint_Missile = null;
	
	public GameObject		m_BulletHitParticle;
	
	float					m_MissileTimeInterval = -1; 		// 导弹发射的时间间隔
	
	public bool				m_bBuildWithCannon = false;
	
	/// <summary>
	/// Reset when the build phase ends and on every missile, so the first missile waits a full
	/// m_MissileTimeInterval after building.
	/// </summary>
	float					m_LastMissileShootTime;
	float					m_MissileDamage = 100;
	float					m_MissileFlySpeed = 20;
	float					m_MissileDamageRadius = 5;
	
	GameObject				m_GunFire = null;
	GameObject				m_GunFireMissile = null;
	
	float					m_BuildTimeTotal = 0.01f;
	/// <summary>
	/// A value of 0 or more marks the build phase. Update sets it to -1 once m_BuildTimeTotal has
	/// passed.
	/// </summary>
	float					m_BuildStartTime = -1;
	/// <summary>
	/// Kept apart from m_BuildStartTime because that one is cleared after building, while this one
	/// still holds the spawn time for the m_AttackDelayTime warm-up.
	/// </summary>
	float					m_BornStartTime = -1;
	
	float					m_AttackDelayTime = 2.0f;
	
	Enemy					m_CurEnemyTarget = null;
	Player					m_CurPlayerTarget = null;
	
	/// <summary>
	/// Once true, Update returns at once and OnDead skips its teardown.
	/// </summary>
	bool					isDead = false;
	
	public override ItemObjType GetItemType()
	{
		return item_obj_type_;
	}
	
	public float MaxHP
	{
		get{ return m_MaxHp; }
		set{ m_MaxHp = value; }
	}
	
	public float HP
	{
		get{ return m_Hp; }
		set{ m_Hp = value; }
	}
	
	public float Damage
	{
		get{ return m_Damage; }
		set{ m_Damage = value; }
	}
	
	/// <summary>
	/// Silences the tower without effects, messages or destruction, because OnDead will then do
	/// nothing.
	/// </summary>
	public	void SetDead()
	{
		isDead = true;
	}
	
	/// <summary>
	/// Must run after the prefab is instantiated and before the first Update, because Update reads
	/// m_Player and the build and spawn times set here.
	/// </summary>
	public void Init(Player player, ItemObjType item_obj_type)
	{
		m_Player = player;
		
		item_obj_type_ = item_obj_type;
		
		// 初始设置成满血
		HP = m_MaxHp;
		
		m_BuildStartTime = Time.time;
		m_BornStartTime = Time.time;
		// The config value is divided into 60 to give seconds per shot. For example, 120 gives 0.5
		// s.
		m_AttackInterval = 60.0f / ConfigManager.Instance().GetDataConfig().GetMiscConfigData().m_AutoFireAttackFreq;
		
		// The spawn effect is parented to the tower, so it follows it and goes with it. Its
		// TimerDestroyScript lifetime is the particle duration when a ParticleSystem is present,
		// otherwise 1 s.
		GameObject objBorn = Instantiate(PrefabCache.Load<GameObject>("SkillEffect/BuildTowerBornEffect"), transform.position, Quaternion.identity) as GameObject;
		objBorn.transform.parent = transform;
		
		TimerDestroyScript tds = objBorn.AddComponent<TimerDestroyScript>();
		tds.m_Life = 1.0f;
		ParticleSystem particleSys = objBorn.GetComponent<ParticleSystem>();
		
		if(particleSys != null)
		{
			tds.m_Life = particleSys.duration;
		}
		
		m_FirePoint = transform.Find("Dummy01/FirePoint");
		
		// Only cannon-built towers look up the missile fire point. Others delete the cannon model,
		// and Update never calls ShootMissile for them.
		if(m_bBuildWithCannon)
		{
			m_FirePoint_Missile = transform.Find("Dummy01/FirePoint_Missile");
		}
		else
		{
			// 删除掉炮管
			Transform cannon = transform.FindChild("machine_004_01");
			if(cannon != null)
			{
				Object.Destroy(cannon.gameObject);
			}
		}
		
		// 确定导弹间隔
		m_MissileTimeInterval = 100000000;
		
		// Without the talent, the 100000000 s interval keeps missiles from ever firing in
		// practice. With the talent, TalentValue is the number of seconds between missiles.
		Talent talent = m_Player.GetTalent(Talent.enTalentType.enTalent_GongChengShi);
		if(talent != null)
		{
			m_MissileTimeInterval = talent.TalentValue;
		}
		
		// Repeats the lookup done in Awake and hides both muzzle effects again before the first
		// shot.
		m_GunFire = transform.FindChild("Dummy01/GunFire").gameObject;
		if (m_GunFire != null)
		{
			m_GunFire.SetActive(false);
		}
		
		m_GunFireMissile = transform.FindChild("Dummy01/GunFire_Missile").gameObject;
		if (m_GunFireMissile != null)
		{
			m_GunFireMissile.SetActive(false);
		}
	}
	
	/// <summary>
	/// Subtracts the raw damage. HP is clamped to zero and OnDead runs once HP falls below zero.
	/// </summary>
	public override void GotHit(ItemOnHitInfo hitInfo)
	{
		m_Hp -= hitInfo.Damage;
		
		if (m_Hp < 0)
		{
			m_Hp = 0;
			OnDead();
		}
	}
	
	public override void OnDead()
	{
		if(!isDead)
		{
			// This guard makes the teardown run once, even if GotHit and Update's build-phase
			// check both reach it.
			isDead = true;
			
			SendItemDestroy();
			
			// The sound plays from a new, unparented GameObject so it keeps going after the tower
			// is destroyed below. It removes itself after 1 s.
			if(Utils.SoundOn)
			{
				// 方法二：创建一个GAMEOBJECT来挂载组件
				GameObject audioSource = new GameObject("_TowerDestroyAudio");
				audioSource.transform.position = transform.position;
				TAudioController taudio = audioSource.AddComponent<TAudioController>();
				taudio.useAuidoEvent = true;
				taudio.PlayAudio("skill_turrent_explo");
				Destroy(audioSource, 1);
			}
			
			ShowDisappearEffect();
			
			UnityEngine.Object.Destroy(gameObject);
			
			// UnityEngine.Object.Destroy only takes effect at the end of the frame, so the tower
			// still exists while the owner's engineer skill runs CheckDestroyAllTowers. The cast
			// expects Skill_EngineerLv2 to be a SpecialSkillAutomaticFireEngineer.
			if(m_Player != null)
			{
				Skill skill = m_Player.GetSkill(Skill.enSkillType.Skill_EngineerLv2);
				if(skill != null)
				{
					((SpecialSkillAutomaticFireEngineer)skill).CheckDestroyAllTowers();
				}
			}
		}
	}
	
	///------------------------------------------------------
	/// <summary>
	/// Shoots the bullet.
	/// </summary>
	void ShootBullet()
	{
		// Pitched 270 on X and following the tower's yaw. In this method, damage comes from the
		// raycast below, and the spawned bullet is only told the hit point through
		// SetFastAimTargetPos.
		GameObject obj = Instantiate(m_BulletPrefab, m_FirePoint.position, Quaternion.Euler(new Vector3(270, transform.eulerAngles.y, 0))) as GameObject;
		
		if(Utils.SoundOn)
		{
			// 方法二：创建一个GAMEOBJECT来挂载组件
			GameObject tempAudio = new GameObject("_TowerFire");
			tempAudio.transform.position = obj.transform.position;
			TAudioController taudio = tempAudio.AddComponent<TAudioController>();
			taudio.useAuidoEvent = true;
			taudio.PlayAudio("skill_turret_fire");
			Destroy(tempAudio, 1);
		}
		
		WeaponBulletScript script = obj.GetComponent<WeaponBulletScript>();
		if (script != null)
		{
			script.MoveDir 			= m_FirePoint.forward;
			script.AttackRange 		= 100;
			script.Speed 			= 100;
			
			script.Init ();
		}
		
		ShowGunFire();
		
		int layerMask = 988672;
		
		Vector3			hitPoint = m_FirePoint.position + m_FirePoint.forward * 10;
		GameObject		hitObject = null;
		
		Ray ray = new Ray(m_FirePoint.position, m_FirePoint.forward);
		RaycastHit hit;
		float maxDistance = 100;
		// A 100-unit ray from the fire point. A miss ends the shot with no hit effect and no
		// damage.
		if(Physics.Raycast(ray, out hit, maxDistance, layerMask))
		{
			hitPoint = hit.point;
			hitObject = hit.transform.gameObject;
			
			if(script != null)
			{
				script.SetFastAimTargetPos(hitPoint);
			}
			
			if(m_BulletHitParticle != null)
			{
				GameObject go = Instantiate(m_BulletHitParticle, hitPoint, Quaternion.identity) as GameObject;
				
				TimerDestroyScript tds = go.AddComponent<TimerDestroyScript>();
				tds.m_Life = 1.0f;
				
				ParticleSystem particleSys = go.GetComponent<ParticleSystem>();
				
				if(particleSys != null)
				{
					particleSys.Play(true);
					tds.m_Life = particleSys.duration;
				}
			}
			
			WeaponHitInfo wepHitInfo 	= new WeaponHitInfo();
			// A plain SkillTower reports its hits as Skill_AutomaticFire and any other item type
			// as Skill_EngineerLv2. The skill level below is taken from the matching skill of the
			// owner and stays 0 if the owner lacks it.
			wepHitInfo.skillType		= (Skill.enSkillType)(GetItemType() == ItemObjType.SkillTower ? Skill.enSkillType.Skill_AutomaticFire : Skill.enSkillType.Skill_EngineerLv2);
			wepHitInfo.damage 			= m_Damage;
			wepHitInfo.hitDir 			= m_FirePoint.forward;
			wepHitInfo.hitBackType 		= WeaponHitInfo.enHitBackType.HitBack_Normal;
			wepHitInfo.hitBackDistance 	= 1.0f;
			
			int skillLevel = 0;
			
			Skill skill = null;
			if(GetItemType() == ItemObjType.SkillTower)
			{
				skill = m_Player.GetSkill(Skill.enSkillType.Skill_AutomaticFire);
			}
			else if(GetItemType() == ItemObjType.SkillTowerEngineer)
			{
				skill = m_Player.GetSkill(Skill.enSkillType.Skill_EngineerLv2);
			}
			
			if(skill != null)
			{
				skillLevel = skill.SkillLevel;
			}
			
			wepHitInfo.skillLevel 		= skillLevel;
			
			Transform tempTrans = hitObject.transform.root;
			
			// Player damage is applied only where IsMaster(m_Player) holds, and the Player is
			// looked up from the root of the hit object. Item hits below are applied without that
			// check.
			if(PhysicsLayer.CollisionWithPlayer(hitObject))
			{
				// single mode or master
				if(GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
				{
					// Damage the enemy player
					Player targetPlayer = PlayerManager.Instance.GetRecipientByObj(tempTrans.gameObject, false);
					if(targetPlayer != null)
					{
						targetPlayer.NPlayerOnHitted(wepHitInfo);
					}
				}
			}
			else if (PhysicsLayer.CollisionWithItems(hitObject))
			{
				ItemScript item = hitObject.gameObject.GetComponent<ItemScript>();
				if (item != null)
				{
					item.OnHit(wepHitInfo, m_Player);
				}
			}
		}
	}
	
	/// <summary>
	/// Stamping the time first restarts Update's missile interval from this shot.
	/// </summary>
	void ShootMissile()
	{
		m_LastMissileShootTime = Time.time;
		
		GameObject obj = Instantiate(m_MissilePrefab, m_FirePoint_Missile.position, Quaternion.Euler(new Vector3(270, transform.eulerAngles.y, 0))) as GameObject;
		
		// Replaces the spawn rotation with the missile fire point's forward, which is the axis
		// SkillTower_MissileScript flies along.
		obj.transform.forward = m_FirePoint_Missile.transform.forward;
		
		SkillTower_MissileScript script = obj.GetComponent<SkillTower_MissileScript>();
		if (script != null)
		{
			// The missile needs m_Player to decide where its explosion deals damage, and Init to
			// start its range timer.
			script.m_Player 		= m_Player;
			script.AttackRange 		= 100;
			script.Damage 			= m_MissileDamage;
			script.Speed 			= 20;
			
			script.Init ();
		}
		
		if(Utils.SoundOn)
		{
			// 方法二：创建一个GAMEOBJECT来挂载组件
			GameObject tempAudio = new GameObject("_TowerFireMissile");
			tempAudio.transform.position = obj.transform.position;
			TAudioController taudio = tempAudio.AddComponent<TAudioController>();
			taudio.useAuidoEvent = true;
			taudio.PlayAudio("skill_turret_missile_fire");
			Destroy(tempAudio, 1);
		}
		
		ShowMissileGunFire();
	}
	
	/// <summary>
	/// Restarts the muzzle flash on each shot. Looping and play-on-awake are turned off, old
	/// particles are cleared, and the system replays together with its children. The object is left
	/// active afterwards.
	/// </summary>
	void ShowGunFire()
	{
		if (m_GunFire != null)
		{
			m_GunFire.SetActive(true);
			
			ParticleSystem particleSys = m_GunFire.GetComponent<ParticleSystem>();
			if(particleSys != null)
			{
				particleSys.loop = false;
				particleSys.Clear();
				particleSys.playOnAwake = false;
				particleSys.Play(true);
			}
		}
	}
	
	/// <summary>
	/// Same restart as ShowGunFire, for the missile muzzle.
	/// </summary>
	void ShowMissileGunFire()
	{
		if (m_GunFireMissile != null)
		{
			m_GunFireMissile.SetActive(true);
			
			ParticleSystem particleSys = m_GunFireMissile.GetComponent<ParticleSystem>();
			if(particleSys != null)
			{
				particleSys.loop = false;
				particleSys.Clear();
				particleSys.playOnAwake = false;
				particleSys.Play(true);
			}
		}
	}
	
	// 显示消失的效果
	void ShowDisappearEffect()
	{
		// Spawned at the tower's position but not parented to it, so it outlives the tower. It is
		// removed after 1 s.
		GameObject obj = Instantiate(PrefabCache.Load<GameObject>("SkillEffect/BuildTowerDestroy"), gameObject.transform.position, Quaternion.identity) as GameObject;
		TimerDestroyScript tds = obj.AddComponent<TimerDestroyScript>();
		tds.m_Life = 1.0f;
	}
	
	/// <summary>
	/// Hides both muzzle effects as soon as the prefab is created, before Init runs.
	/// </summary>
	void Awake()
	{
		m_GunFire = transform.FindChild("Dummy01/GunFire").gameObject;
		if (m_GunFire != null)
		{
			m_GunFire.SetActive(false);
		}
		
		m_GunFireMissile = transform.FindChild("Dummy01/GunFire_Missile").gameObject;
		if (m_GunFireMissile != null)
		{
			m_GunFireMissile.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isDead)
		{
			return;
		}
		
		// 如果正在建造的话就不用判断
		if(m_BuildStartTime >= 0)
		{
			// During the build phase the tower is torn down if its owner's HP reaches zero.
			if(m_Player.HP <= 0)
			{
				m_BuildStartTime = -1;
				
				OnDead();
				return;
			}
			
			
			// With m_BuildTimeTotal at 0.01 s, building usually ends on the next frame. That frame
			// refills HP and starts the missile timer, but neither aims nor shoots.
			if( (Time.time - m_BuildStartTime) < m_BuildTimeTotal)
			{
			}
			else
			{
				m_BuildStartTime = -1;
				m_LastMissileShootTime = Time.time;
				m_Hp = m_MaxHp;
			}
			
			return;
		}
		
		if(m_CurPlayerTarget != null)
		{
			if(m_CurPlayerTarget.GetTransform() != null)
			{
				float distance = (transform.position - m_CurPlayerTarget.GetTransform().position).sqrMagnitude;
				
				// Squared distances are compared to skip a square root. With a radius of 30 the
				// limit is 900, so a target 25 units away (625) is kept. A target still in range
				// keeps Dummy01 aimed 1 unit above its transform every frame.
				if(distance > m_Radius * m_Radius)
				{
					m_CurPlayerTarget = null;
				}
				else
				{
					transform.FindChild("Dummy01").LookAt(m_CurPlayerTarget.GetTransform().position + new Vector3(0,1.0f,0));
				}
			}
		}
		
		// 延长期
		if((Time.time - m_BornStartTime) <= m_AttackDelayTime)
		{
			
		}
		else
		{
			// 判断攻击频率
			if( (Time.time - m_LastAttackTime) >= m_AttackInterval)
			{
				// Reached only after the warm-up from spawning and once m_AttackInterval has
				// passed since the last shot.
				bool shootMissile = false;
				// A missile replaces the bullet for one shot when m_MissileTimeInterval has passed
				// since the last missile. This decision only matters for cannon-built towers.
				if((Time.time - m_LastMissileShootTime) >= m_MissileTimeInterval)
				{
					shootMissile = true;
				}
				
				// Enemy targets are checked before player targets. A dead target, or no target,
				// makes this tick call FindNextTarget instead of shooting.
				if(m_CurEnemyTarget != null)
				{
					if(m_CurEnemyTarget.HP > 0)
					{
						transform.FindChild("Dummy01").LookAt(m_CurEnemyTarget.GetTransform().position + new Vector3(0,1.0f,0));
						
						// m_LastAttackTime changes only when a shot is fired, so target searches
						// are retried every frame until a target is found.
						m_LastAttackTime = Time.time;
						
						if(m_bBuildWithCannon && shootMissile)
						{
							ShootMissile ();
						}
						else
						{
							ShootBullet();
						}
					}
					else
					{
						FindNextTarget();
					}
				}
				else if(m_CurPlayerTarget != null && m_CurPlayerTarget.GetTransform() != null)
				{
					// A dead player target is dropped and the next target in range is sought.
					if(m_CurPlayerTarget.HP > 0)
					{
						transform.FindChild("Dummy01").LookAt(m_CurPlayerTarget.GetTransform().position + new Vector3(0,1.0f,0));
						
						m_LastAttackTime = Time.time;
						
						if(m_bBuildWithCannon && shootMissile)
						{
							ShootMissile ();
						}
						else
						{
							ShootBullet();
						}
					}
					else
					{
						FindNextTarget();
					}
				}
				else
				{
					FindNextTarget();
				}
			}
		}
		
	}
	
	/// <summary>
	/// Clears both targets. Only in the five team deathmatch modes does it then pick the nearest
	/// living player of another group within m_Radius; in every other mode the tower is left with
	/// no target.
	/// </summary>
	void FindNextTarget()
	{
		m_CurEnemyTarget = null;
		m_CurPlayerTarget = null;
		
		float curDistance = m_Radius;
		
		if(GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Climb_Tower)
		{
			if( GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
				|| GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_KOH || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
			{
				List<Player> players = new List<Player>();
				
				// Candidates come from the recipient list plus the local player below, each
				// filtered by group, range and HP above 0.
				foreach(Player p in PlayerManager.Instance.GetRecipientPlayerList(false))
				{
					if(p != null && m_Player != null && p.GetTransform() != null && m_Player.GetTransform() != null && p.m_iNGroupID != m_Player.m_iNGroupID)
					{
						float distance = (transform.position - p.GetTransform().position).sqrMagnitude;
						if(distance < (curDistance * curDistance) && p.HP > 0)
						{
							players.Add(p);
						}
					}
				}
				
				// The local player is added separately unless it owns the tower or shares the
				// owner's group.
				Player player0 = GameApp.GetInstance().GetGameScene().GetPlayer();
				
				if(m_Player != null && player0.GetTransform() != null && m_Player.GetTransform() != null && m_Player != player0 && m_Player.m_iNGroupID != player0.m_iNGroupID)
				{
					float distance = (transform.position - player0.GetTransform().position).sqrMagnitude;
					if(distance < (curDistance * curDistance) && player0.HP > 0)
					{
						players.Add(player0);
					}
				}
				
				// 取最近的一個
				float dist = m_Radius * m_Radius;
				// The nearest candidate wins by squared distance, starting from the radius
				// squared. A duplicate entry cannot change the result.
				foreach(Player p in players)
				{
					if(p != null && p.GetTransform() != null)
					{
						float distance = (transform.position - p.GetTransform().position).sqrMagnitude;
						
						if(distance < dist)
						{
							m_CurPlayerTarget = p;
							dist = distance;
						}
					}
				}
			}
		}
	}
}
