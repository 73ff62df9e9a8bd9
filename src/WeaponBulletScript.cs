/*
 * Update moves a fired bullet along MoveDir at flySpeed and destroys it once elapsed time times
 * speed passes AttackRange. Elapsed time counts from the startTime that Init sets, so Init must
 * run when the bullet is launched. On trigger contact the bullet ignores its shooter and sorts the
 * collider by physics layer. For players in network play, only the owner's master applies damage
 * through the target's hit handlers; items are damaged directly. Each hit is then reported to the
 * weapon with a hit point and particle type, may spawn split bullets, and ends by destroying or
 * keeping the bullet.
 */
using UnityEngine;

public class WeaponBulletScript : MonoBehaviour
{
	// the direction of each bullet
	Vector3 m_MoveDir;
	public WeaponBase m_Weapon;
	/// <summary>
	/// One hit info is reused for every contact and edited in place, so fields such as headShot and
	/// hitDir keep the last hit's values unless overwritten.
	/// </summary>
	protected WeaponHitInfo m_WeaponHitInfo;
	private bool m_bSplitBullet;
	// save startTime
	protected float startTime;
	protected float duration;
	// attackRange:Limit the maximum attack range of bullet move
	float attackRange = 100.0f;
	protected float flySpeed = 2.6f;
	bool hitAndDestroy = true;
	public Vector3 MoveDir
	{
		get { return m_MoveDir; }
		set { m_MoveDir = value; }
	}

	public WeaponHitInfo HitInfo
	{
		get { return m_WeaponHitInfo; }
		set { m_WeaponHitInfo = value; }
	}

	public float Speed
	{
		get { return flySpeed; }
		set { flySpeed = value; }
	}

	public float Duration
	{
		get { return duration; }
		set { duration = value; }
	}

	public float AttackRange
	{
		get { return attackRange; }
		set { attackRange = value; }
	}

	public bool HitAndDestroy
    {
        get { return hitAndDestroy; }
		set { hitAndDestroy = value; }
	}

	public bool SplitBullet
    {
		get { return m_bSplitBullet; }
		set { m_bSplitBullet = value; }
	}

	public void SetFastAimTargetPos(Vector3 fastAimTargetPos)
	{
		// Makes the bullet expire on reaching the aim point: with the target 25 units away and
		// speed 2.6, it is removed after about 9.6 s.
		attackRange = Vector3.Distance(fastAimTargetPos, transform.position);
	}

	public virtual void Init()
	{
		startTime = Time.time;
	}
	
	public void Awake()
    {
        HitAndDestroy = true;
    }
    
	protected virtual void Update()
    {
		transform.Translate(MoveDir * flySpeed * Time.deltaTime, Space.World);
		// Distance is derived, not measured: with the default range 100 and speed 2.6, the bullet
		// lives about 38.5 s.
		if ((Time.time - startTime) * flySpeed > AttackRange) // Distance=time* speed
		{
			DestroyBullet();
        }
    }

	/// <summary>
	/// Passing false keeps the object: its own particle system is emptied and stopped, and the
	/// object is deactivated instead of destroyed.
	/// </summary>
	public virtual void DestroyBullet(bool bDestoyGameObject = true)
    {
		// virtual
		if (bDestoyGameObject)
		{
			Destroy(this.gameObject);
		}
		else
		{
			// clear particle
			ParticleSystem ps = this.gameObject.GetComponent<ParticleSystem>();
			if (ps != null)
			{
				ps.Clear();
				ps.enableEmission = false;
				ps.Stop();
			}
		
			this.gameObject.SetActive(false);
		}
	}

    // 告知管理器子弹击中效果，管理器播放特效与声音，以及不同击中类型的其他表现，由此类分担客户端的压力
    private void OnTriggerEnter(Collider collider)
    {
        // 排除自己
        if (m_Weapon != null)
        {
            IWeaponOwner owner = m_Weapon.GetWeaponOwner();
            if (owner != null)
            {
                GameObject ownerObj = owner.GetOwnerGameObject();
                // Comparing roots means any child collider of the shooter is ignored, not only its
                // top object.
                if (ownerObj != null && collider.transform.root == ownerObj.transform)
                    return;
            }
        }

        // type starts as the collider's layer and is replaced by 11 for players and 16 for items;
        // it is passed to OnBulletHit.
        int type = collider.gameObject.layer;
        SceneHitParticleManager.enSceneHitParticleType particleType = SceneHitParticleManager.enSceneHitParticleType.None;

        Transform root = collider.gameObject.transform.root;
		
		if (BrariVex.PhysicsLayer.CollisionWithPlayer(collider.gameObject))
		{
            type = 11;
			// Outside network play, a player hit applies no damage and leaves particleType at
			// None.
			if (BrariVex.GameApp.GetInstance().GetGameData().IsNetPlayMode)
			{
				BrariVex.Player p = PlayerManager.Instance.GetRecipientByObj(root.gameObject);
				bool canHit = false;
				// reset
				if (p == null)
				{
					canHit = false;
				}
				else
				{
					canHit = true;

					// 命中了NPC
					if (p.GetShield() <= 0.0f)
					{
                        particleType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_NoShield;
					}
					else
					{
                        particleType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_WithShield;
					}

                    bool isMasterPlayer = false;
                    // Damage is applied only when the weapon owner's player is master; other
                    // clients only pick the particle.
                    if (m_Weapon.GetWeaponOwner() != null && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Weapon.GetWeaponOwner().GetOwnerPlayer()))
			        {
                        isMasterPlayer = true;
			        }

                    if (isMasterPlayer)
                    {
						// The group compared here is that of
						// PlayerManager.Instance.GetPlayerClass(), not the bullet owner's player.
						if (p.m_iNGroupID == PlayerManager.Instance.GetPlayerClass().m_iNGroupID)
						{
							// NGROUP相同不受伤害
							canHit = false;
						}
						else
						{
								// 爆头判断
							if (collider.gameObject.layer == 18)
							{
								m_WeaponHitInfo.headShot = true;
							}
							else if (collider.gameObject.layer == 19)
							{
								m_WeaponHitInfo.headShot = false;
							}

							canHit = true;
							
							// 目标玩家的暴击力
							m_WeaponHitInfo.targetBeCritFacPer = p.GetBeCritFacPer();
							
							// 确定方向 y轴受子弹高度的影响
							m_WeaponHitInfo.hitDir = new Vector3(p.GetTransform().position.x, base.gameObject.transform.position.y, p.GetTransform().position.z) - base.gameObject.transform.position;
							
							// 受击玩家将受击信息保存起来可供解算受击反馈
							p.NPlayerOnHitted(m_WeaponHitInfo);
							
							// 玩家被击处理计算
							BrariVex.PlayerHitProperty hitProperty = p.OnHit(m_WeaponHitInfo);
							
							if (hitProperty != null)
							{
								// 处理被攻击后伤害反馈，如：显示暴击等信息，伤害飘字，头部标记及小地图标记
								BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty,p.GetTransform().position + new Vector3(0, 2.1f, 0));
							}
								
							if (m_Weapon.GetWeaponCategory() == WeaponCategory.Weapon_019)
							{
								// the hunter's arrow hit the target player. Need to cancel the invisible state of the target.
								HunterArrowBulletScript aBullet = this as HunterArrowBulletScript;
								// The cast gives null if this bullet is not a
								// HunterArrowBulletScript, so other bullets of that category skip
								// the call.
								if (aBullet != null)
								{
									aBullet.HitTargetPlayer(p);
								}
							}
						} 
                    }
				}
			}
		}
		else if (BrariVex.PhysicsLayer.CollisionWithFloor(collider.gameObject))
		{
			particleType = SceneHitParticleManager.enSceneHitParticleType.GroundHit_Metal;
		}
		else if (BrariVex.PhysicsLayer.CollisionWithWall(collider.gameObject))
		{
			particleType = SceneHitParticleManager.enSceneHitParticleType.WallHit;
		}
		else if (BrariVex.PhysicsLayer.CollisionWithItems(collider.gameObject))
		{
			m_WeaponHitInfo.headShot = false;
			type = 16; // 命中了道具
            particleType = SceneHitParticleManager.enSceneHitParticleType.WallHit;

            ItemScript item = collider.gameObject.GetComponent<ItemScript>();   // Items here do not have parents
            if (item != null)
            {
                item.OnHit(m_WeaponHitInfo, m_Weapon.GetWeaponOwner().GetOwnerPlayer());
            }
		}
		else if (BrariVex.PhysicsLayer.CollisionWithShield(collider.gameObject))
		{
			particleType = SceneHitParticleManager.enSceneHitParticleType.AdvancingShieldHit;
		}
		
		if(m_Weapon != null)
		{
			Vector3 hitPosition = transform.position;
		
			// need to cal the dist of part A of the Box.
			RaycastHit raycastHit;
			raycastHit = new RaycastHit();
			// A 2-unit ray along the bullet's forward axis finds the hit point on the collider. On
			// a miss, and always for Weapon_053, the bullet's own position is used.
			bool isRayIntect = collider.Raycast(new Ray(transform.position, transform.forward), out raycastHit, 2.0f);
			if(isRayIntect)
			{
				hitPosition = raycastHit.point;
				if (m_Weapon.GetWeaponCategory() == WeaponCategory.Weapon_053)
				{
					hitPosition = transform.position;
				}
			}
			else
			{
				hitPosition = transform.position;
			}
			
			m_Weapon.OnBulletHit(hitPosition, type, particleType);
			if(m_Weapon.GetWeaponCategory() == WeaponCategory.Weapon_055 && SplitBullet)
			{
				// Five children spread forward: local x from -1 to 1 and z from 0.8 to 1 put each
				// up to about 51 degrees off forward. Each flies at a third of the speed for 8
				// units with 70% of the damage (100 becomes 70). SplitBullet false stops them
				// splitting again.
				for(int i = 0; i < 5; i++)
				{
					Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(0.8f, 1.0f));
					Vector3 bulletdir = transform.TransformDirection(dir);
					GameObject bulletClone = GameObject.Instantiate<GameObject>(PrefabCache.Load<GameObject>("WeaponBullets/Weapon_051_Bullet"));
					bulletClone.transform.forward = bulletdir;
					bulletClone.transform.position = hitPosition + bulletClone.transform.forward * 1.0f;
					WeaponBulletScript bullet = bulletClone.GetComponent<WeaponBulletScript>();
					bullet.Init();
					bullet.enabled = true;
					bullet.MoveDir = bulletClone.transform.forward;
					bullet.m_Weapon = m_Weapon;
					bullet.Speed = Speed/3.0f;
					bullet.HitInfo = m_WeaponHitInfo.Clone();
					bullet.HitInfo.damage = m_WeaponHitInfo.damage * 0.7f;
					bullet.AttackRange = 8f;
					bullet.SplitBullet = false;
				}
			}
		}
		
		// Awake sets HitAndDestroy true, so by default every trigger contact ends the bullet. When
		// it is false, the bullet passes through only colliders whose root is on layer 12.
		if(HitAndDestroy)
		{
			DestroyBullet();
		}
		else
		{
			// destroy unless the collider transform root is a player.
			if (collider.transform.root.gameObject.layer != 12)
			{
				DestroyBullet();
			}
		}
    }
}
