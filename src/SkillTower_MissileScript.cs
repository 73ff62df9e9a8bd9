/*
 * A tower missile that flies along its forward axis until it has travelled about AttackRange, or
 * explodes on its first trigger contact. Damage is dealt only in team deathmatch modes and only
 * where the game scene reports IsMaster for the owner. The explosion then hits players of other
 * groups, and items, inside the TowerMissile explosion config's range, scaling the damage down
 * with distance through CalcDamage. Every explosion shows its effect and destroys the missile,
 * whatever the mode.
 */
using UnityEngine;

public class SkillTower_MissileScript : MonoBehaviour {
	
	public BrariVex.Player						m_Player = null;
	
	private float						m_Speed = 2;
	float								m_AttackRange = 7.5f;
	
	/// <summary>
	/// Set by Init. The range check multiplies elapsed time by speed, so Init must run at launch,
	/// or the distance is counted from the game's start.
	/// </summary>
	float								m_StartTime;
	
	float								m_Damage = 10.0f;
	
	public GameObject		 m_MissileExplodeObj = null;			// 导弹爆炸粒子
	
	bool					m_bExploded = false;
	
	public float Speed
	{
		get { return m_Speed; }
		set { m_Speed = value; }
	}
	
	public float AttackRange
	{
		get { return m_AttackRange; }
		set { m_AttackRange = value; }
	}
	
	public float Damage
	{
		get { return m_Damage; }
		set { m_Damage = value; }
	}
	
	public void Init()
	{
		m_StartTime = Time.time;
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(transform.forward * m_Speed * Time.deltaTime, Space.World);
		// Travel is estimated from elapsed time times speed rather than measured. With Speed 20
		// and AttackRange 100, the missile lives 5 s.
		if( ((Time.time - m_StartTime) * m_Speed) > AttackRange)
		{
			DestroyBullet();
			
			return;
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Stops a second trigger contact from exploding again before the deferred Destroy takes
		// effect.
		if(m_bExploded)
		{
			return;
		}
		
		if(BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode != BrariVex.GamePlayMode.Climb_Tower)
		{
			if(BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team || BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_ShaLu || BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_DouNiu
				|| BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_KOH || BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.DeathMatch_Team_BOMB)
			{
				// Damage is computed only where IsMaster(m_Player) holds. Elsewhere, the missile
				// only shows the explosion.
				if(m_Player != null && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
				{
					int layerMask = BrariVex.PhysicsLayer.LayerMasks_BulletHit;
					
					// The same config entry supplies the overlap radius here and the falloff in
					// CalcDamage, so the two agree.
					BrariVex.DataConfig.ExplosionConfigData data = BrariVex.ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.TowerMissile);
					
					// 最大伤害范围
					Collider[] cols = Physics.OverlapSphere(transform.position, data.m_MaxAttackRange, layerMask);
					for(int i = 0; i < cols.Length; ++i)
					{
						if(BrariVex.PhysicsLayer.CollisionWithPlayer(cols[i].gameObject))
						{
							GameObject target = cols[i].transform.gameObject;
							
							// The owner's own object is skipped. Players in the owner's group are
							// filtered out later by m_iNGroupID, after the Player is resolved.
							if(target != m_Player.PlayerObject && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
							{
								float damage = CalcDamage(target.transform.position);
								if(damage > 0)
								{
									int skillLevel = 0;
									// The skill level comes from the owner's Skill_AutomaticFire,
									// or 0 if the owner lacks it.
									BrariVex.Skill skill = m_Player.GetSkill(BrariVex.Skill.enSkillType.Skill_AutomaticFire);
									if(skill != null)
									{
										skillLevel = skill.SkillLevel;
									}
									
									WeaponHitInfo hitInfo = new WeaponHitInfo();
									hitInfo.skillType = BrariVex.Skill.enSkillType.Skill_AutomaticFire;
									hitInfo.skillLevel = skillLevel;
									hitInfo.damage = damage;
									hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
									// The knockback direction is the horizontal offset from the
									// blast centre to the target, with Y flattened to 0.
									hitInfo.hitDir = new Vector3(target.transform.position.x - transform.position.x, 0, target.transform.position.z - transform.position.z);
									
									// Damage the enemy player
									BrariVex.Player targetPlayer = PlayerManager.Instance.GetRecipientByObj(target, false);
									if(targetPlayer != null && targetPlayer.m_iNGroupID != m_Player.m_iNGroupID)
									{
										targetPlayer.NPlayerOnHitted(hitInfo);
									}
								}
							}
						}
						else if(BrariVex.PhysicsLayer.CollisionWithItems(cols[i].gameObject))
						{
							// Items get the same falloff damage with no group check.
							if(BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
							{
								GameObject target = cols[i].gameObject;
								
								float damage = CalcDamage(target.transform.position);
								if(damage > 0)
								{
									int skillLevel = 0;
									BrariVex.Skill skill = m_Player.GetSkill(BrariVex.Skill.enSkillType.Skill_AutomaticFire);
									if(skill != null)
									{
										skillLevel = skill.SkillLevel;
									}
									
									WeaponHitInfo hitInfo = new WeaponHitInfo();
									hitInfo.skillType = BrariVex.Skill.enSkillType.Skill_AutomaticFire;
									hitInfo.skillLevel = skillLevel;
									hitInfo.damage = damage;
									hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
									hitInfo.hitDir = new Vector3(target.transform.position.x - transform.position.x, 0, target.transform.position.z - transform.position.z);
									
									ItemScript item = cols[i].transform.gameObject.GetComponent<ItemScript>();
									if(item != null)
									{
										item.OnHit(hitInfo, m_Player);
									}
								}
							}
						}
					}
				}
			}
		}
		
		// Reached in every mode, so the missile explodes visually whether or not any damage was
		// dealt.
		m_bExploded = true;
		
		ShowExolodeEffect();
		DestroyBullet();
	}
	
	float CalcDamage(Vector3 pos)
	{
		float damage = 0.0f;
		
		BrariVex.DataConfig.ExplosionConfigData data = BrariVex.ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.TowerMissile);
		
		float distance = Vector3.Distance(transform.position, pos);
		if(distance < data.m_MaxAttackRange)
		{
			// Falls off linearly from full damage at the centre to m_MaxRangeDamageMinPercent of
			// it at the edge. For example, Damage 100, range 5, minimum 0.4 and distance 2.5 give
			// 1 - 0.5 × 0.6 = 0.7, so 70. At or beyond the range the damage is 0, and callers skip
			// it.
			float xBei = 1.0f - (distance / data.m_MaxAttackRange * (1.0f - data.m_MaxRangeDamageMinPercent));
			damage = Damage * xBei;
		}
		
		return damage;
	}
	
	private void ShowExolodeEffect()
	{
		if(m_MissileExplodeObj != null)
		{
			// The audio controller is attached to the effect itself, so the sound plays at the
			// blast position, and Destroy(obj, 1.0) removes both after 1 s.
			GameObject obj = Instantiate(m_MissileExplodeObj, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			
			if(Utils.SoundOn)
			{
				TAudioController taudio = obj.AddComponent<TAudioController>();
				taudio.useAuidoEvent = true;
				taudio.PlayAudio("Weap_explo");
			}
			
			float life = 1.0f;
			
			Destroy(obj, life);
		}
	}
	
	private void DestroyBullet()
	{
		Destroy(gameObject);
	}
}
