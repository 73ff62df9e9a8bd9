/*
 * A bomb bullet flies like the base bullet until it touches something. A player or item sets it
 * off at once. Any other surface stops it in place, moves it to layer 21 and starts a countdown of
 * m_Time seconds that Update checks. Explode applies falloff damage within the configured TimeBomb
 * radius, but only for the owner's master in a non-local network game. It then spawns the
 * explosion particle with its sound and destroys the bomb.
 */
using UnityEngine;

public class WeaponBulletTimeBombScript : WeaponBulletScript
{
	/// <summary>
	/// A value of -1 means no countdown is running; Trigger stores the current time to start one.
	/// </summary>
	private float m_StartTime = -1.0f;
	private float m_Time = 3.0f;
	public BrariVex.Player m_Player;
	private bool m_bCanFly = true;
	private bool m_bExploded;
	public GameObject m_ExplosionParticleObj;

	public void Trigger()
	{
		// start countdown
		m_StartTime = Time.time;
		m_bExploded = false;
	}
	
	public void SetCanFly(bool bCanFly)
	{
		m_bCanFly = bCanFly;
	}
	
	protected override void Update()
    {
		if (m_bCanFly)
		{
			transform.Translate(MoveDir * flySpeed * Time.deltaTime, Space.World);
			if ((Time.time - startTime) * flySpeed > AttackRange) // Distance=time* speed
			{
				DestroyBullet();
				return;
			}
		}
		
		// With the default 3 s, a bomb stopped at time 10 explodes at 13; clearing m_StartTime
		// first keeps the timer from firing again.
		if (m_StartTime > 0 && Time.time - m_StartTime >= m_Time)
		{		
			m_StartTime = -1;
			// explode
			Explode();
		}
	}

	private void Explode()
	{
		m_bExploded = true;
		// m_Player is overwritten here with the weapon owner's player, whatever was assigned to
		// the public field.
		m_Player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();

		// Only the master client in network play deals the explosion damage.
		if (BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode != BrariVex.GamePlayMode.Local
		    && BrariVex.GameApp.GetInstance().GetGameData().IsNetPlayMode == true && m_Player != null
		    && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
		{
			// Calculate the collisions around the bomb and deal damage
			int mask = BrariVex.PhysicsLayer.LayerMasks_BulletHit;
			
			BrariVex.DataConfig.ExplosionConfigData explodeData = BrariVex.ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.TimeBomb);
			Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, explodeData.m_MaxAttackRange, mask);
			float baseDamage = m_WeaponHitInfo.damage;
			for (int i = 0; i < hitColliders.Length; ++i)
			{
				// As in the shell, CalcDamage scales the current damage, so it is restored before
				// each collider and again after the loop.
				m_WeaponHitInfo.damage = baseDamage;

				// if is Player Layer
				if (BrariVex.PhysicsLayer.CollisionWithPlayer(hitColliders[i].gameObject))
				{
					// Check teammate, and calculate the real damage
					GameObject targetPlayerObj = hitColliders[i].transform.gameObject;
					if (targetPlayerObj != m_Player.PlayerObject && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
					{
						float damage = this.CalcDamage(targetPlayerObj.transform.position);
						if (damage > 0.0f)
						{
							m_WeaponHitInfo.damage = damage;

							m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
							m_WeaponHitInfo.hitDir = new Vector3((targetPlayerObj.transform.position.x - this.transform.position.x),
							                                     0.0f,
							                                     (targetPlayerObj.transform.position.z - this.transform.position.z));
							
							BrariVex.Player to = PlayerManager.Instance.GetRecipientByObj(targetPlayerObj);
							// Colliders that do not resolve to a player, or whose group matches
							// the bomb owner's, take no damage.
							if (to != null && to.m_iNGroupID != m_Player.m_iNGroupID)
							{
								// 受击玩家将受击信息保存起来可供解算受击反馈
								to.NPlayerOnHitted(m_WeaponHitInfo);
								
								// 玩家被击处理计算
								BrariVex.PlayerHitProperty hitProperty = to.OnHit(m_WeaponHitInfo);
								
								if (hitProperty != null)
								{
									// 处理被攻击后伤害反馈，如：显示暴击等信息，伤害飘字，头部标记及小地图标记
									BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, to.GetTransform().position + new Vector3(0, 2.1f, 0));
								}
							}
						}
					}
				}
				else if (BrariVex.PhysicsLayer.CollisionWithItems(hitColliders[i].gameObject))
				{
					GameObject itemObj = hitColliders[i].transform.gameObject;
					
					float damage = this.CalcDamage(itemObj.transform.position);
					if (damage > 0.0f)
					{
						m_WeaponHitInfo.headShot = false;
						m_WeaponHitInfo.damage = damage;
						m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
						m_WeaponHitInfo.hitDir = new Vector3((itemObj.transform.position.x - this.transform.position.x),
						                                                 0.0f,
						                                                 (itemObj.transform.position.z - this.transform.position.z));
						
						ItemScript item = itemObj.GetComponent<ItemScript>();   // Items here do not have parents
						if (item != null)
						{
							item.OnHit(m_WeaponHitInfo, m_Weapon.GetWeaponOwner().GetOwnerPlayer());
						}
					}
				}
			}
			m_WeaponHitInfo.damage = baseDamage;
		}

        // The effect is spawned whether or not damage was dealt; the sound sits on the particle
        // object and is removed with it after explosionDuration.
        GameObject particle = GameObject.Instantiate(m_ExplosionParticleObj, transform.position, transform.rotation) as GameObject;

        if (Utils.SoundOn)
        {
            TAudioController audioControl = particle.AddComponent<TAudioController>();
            audioControl.useAuidoEvent = true;
            audioControl.PlayAudio("Weap_explo");
        }

        float explosionDuration =1.0f;
        ParticleSystem ps = particle.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            ps.playOnAwake = false;
            ps.loop = false;
            ps.Clear();
            ps.enableEmission = true;
            ps.Play();
        }
        
		Destroy(particle, explosionDuration);
		// Destroy takes effect at the end of the frame; until then, m_bExploded makes further
		// trigger contacts return early.
		Destroy(this.gameObject);
    }

	private float CalcDamage(Vector3 pos)
	{
		float damage = 0.0f;
		BrariVex.DataConfig.ExplosionConfigData explodeData = BrariVex.ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.TimeBomb);
		float dist = Vector3.Distance(this.transform.position, pos);
		if (dist < explodeData.m_MaxAttackRange)
		{
			// Linear falloff: radius 6 and min percent 0.5 at distance 3 give rate 1 - 0.5 × 0.5 =
			// 0.75, so 200 damage becomes 150.
			float rate = 1.0f - (dist/explodeData.m_MaxAttackRange) * (1.0f - explodeData.m_MaxRangeDamageMinPercent);
			damage = m_WeaponHitInfo.damage * rate;
		}

		return damage;
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if (m_bExploded) return;
		
		if (BrariVex.PhysicsLayer.CollisionWithPlayer(collider.gameObject) || BrariVex.PhysicsLayer.CollisionWithItems(collider.gameObject))
		{
			Explode();
		}
		else // Hit Wall
		{
			// Only the first wall contact stops the bomb and starts the countdown; later
			// non-player contacts while it sits are ignored.
			if (m_bCanFly)
			{
				SetCanFly(false);
				Trigger();
				this.gameObject.layer = 21; // so that it is rendered
				return;
			}
		}
	}
}
