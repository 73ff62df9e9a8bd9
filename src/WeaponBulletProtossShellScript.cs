/*
 * Fires a shell that flies straight at 8 units per second and bursts four times along its path.
 * The fourth burst destroys it. Init sets the hit info to the fixed shell damage and creates one
 * reusable particle effect. Update moves the shell and calls Explode each time the wait since
 * startTime runs out. Each Explode moves and replays the particle and plays a sound. Only where
 * the owner's player is master does it apply distance-scaled damage to players of other groups and
 * to items inside the configured explosion radius.
 */
using UnityEngine;

public class WeaponBulletProtossShellScript : WeaponBulletScript
{
    private const float	ShellDamage = 1000.0f;
    private const float ShellFlySpeed = 8f;
    private const float ExplodeInterval = 1f;
    private const int ExplodeTotalCount = 4;

    private Transform shellTransform = null;
    private ParticleSystem explodeParticle = null;

    private int explodeCount = 0;
    private float explodeInterval = 0f;

	public override void Init()
    {
		base.Init();

		flySpeed = ShellFlySpeed;
        shellTransform = transform;

        explodeCount = 0;
        // The first burst waits 0.5 s after Init, because base Init set startTime. Explode then
        // resets the wait to 1 s, so bursts land at 0.5, 1.5, 2.5 and 3.5 s, which is about 4, 12,
        // 20 and 28 units out at 8 units per second.
        explodeInterval = 0.5f;

        // One particle object serves all four bursts; it is stopped and emptied here so nothing
        // shows until Explode moves it to the shell and plays it.
        GameObject go = GameObject.Instantiate<GameObject>(PrefabCache.Load<GameObject>("SkillEffect/Protoss_Energy_Cannon_Boom"));
        explodeParticle = go.GetComponent<ParticleSystem>();
        if (explodeParticle != null)
        {
            explodeParticle.transform.rotation = Quaternion.identity;		

			explodeParticle.playOnAwake = false;
			explodeParticle.loop = false;
			explodeParticle.Clear();
			explodeParticle.enableEmission = false;
			explodeParticle.Stop();
		}

		m_WeaponHitInfo = new WeaponHitInfo();
		m_WeaponHitInfo.skillType = BrariVex.Skill.enSkillType.Skill_ProtossFuChouTianShi;
		m_WeaponHitInfo.damage = ShellDamage;
		m_Weapon.GetWeaponOwner().GetOwnerPlayer().HandleHitInfo(m_WeaponHitInfo);
    }

    protected override void Update()
    {
		// Translate as normal
        shellTransform.Translate(MoveDir * ShellFlySpeed * Time.deltaTime, Space.World);

        // Explode up to 4 times during the flight
        if (explodeCount < ExplodeTotalCount && Time.time - startTime >= explodeInterval)
        {
            Explode();
        }
    }

    private void Explode()
    {
        if (explodeCount >= ExplodeTotalCount) return;

        ++explodeCount;
        if (explodeCount == ExplodeTotalCount)
        {
            // Unity defers Destroy to the end of the frame, so this last burst still plays its
            // effect and sound and deals damage. The particle, created without a parent, gets 1.5
            // s more to finish.
            Destroy(this.gameObject); // Destroy the actual shell on the last explosion
            Destroy(explodeParticle.gameObject, 1.5f); // On the last explosion, also destroy the particle system after a bit
        }

        // Re-initialize explosion parameters
		startTime = Time.time;
        explodeInterval = 1.0f;

        // Play Explode Particle
        explodeParticle.transform.position = shellTransform.position;
        
        explodeParticle.Clear();
        explodeParticle.enableEmission = true;
        explodeParticle.Play();

        // Play Sound start
        if (Utils.SoundOn)
        {
            GameObject audioObj = new GameObject("_ProtossShellExplodeAudio");
            audioObj.transform.position = this.transform.position;
            
            TAudioController audioControl = audioObj.AddComponent<TAudioController>();
            audioControl.useAuidoEvent = true;
            audioControl.PlayAudio("Lentiwhisperer_Skill_Lv6_3");
            
            Destroy(audioObj, 1.0f);
        }
        // Play Sound End

		BrariVex.Player p = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
		// Damage is worked out only where the owner's player is master in the game scene;
		// elsewhere only the effect and sound play.
		if (p != null && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(p))
		{
			// Calculate the collisions around the explosion and deal damage
			int mask = BrariVex.PhysicsLayer.LayerMasks_BulletHit;

			BrariVex.DataConfig.ExplosionConfigData explodeData = BrariVex.ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.ProtossShell);
			Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, explodeData.m_MaxAttackRange, mask);
			float baseDamage = m_WeaponHitInfo.damage;
			for (int i = 0; i < hitColliders.Length; ++i)
			{
				// CalcDamage scales m_WeaponHitInfo.damage, which the previous target overwrote,
				// so it is reset to the base for every collider. The reset after the loop restores
				// it for the next burst.
				m_WeaponHitInfo.damage = baseDamage;

				// if is Player Layer
				if (BrariVex.PhysicsLayer.CollisionWithPlayer(hitColliders[i].gameObject))
				{
					// Check teammate, and calculate the real damage
					GameObject targetPlayerObj = hitColliders[i].transform.gameObject;
					if (targetPlayerObj != p.PlayerObject && BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(p))
					{
						float damage = this.CalcDamage(targetPlayerObj.transform.position, explodeData);
						if (damage > 0.0f)
						{
							m_WeaponHitInfo.damage = damage;

							m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
							// Knockback runs from the burst centre to the target on the horizontal
							// plane; it is not normalised, so its length grows with distance.
							m_WeaponHitInfo.hitDir = new Vector3((targetPlayerObj.transform.position.x - this.transform.position.x),
							                                     0.0f,
							                                     (targetPlayerObj.transform.position.z - this.transform.position.z));
							
							BrariVex.Player to = PlayerManager.Instance.GetRecipientByObj(targetPlayerObj);
							// Targets that do not resolve to a player, or that share the owner's
							// group id, take no damage.
							if (to != null && to.m_iNGroupID != p.m_iNGroupID)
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
				
					// Items get the same falloff but no group check, and headShot is cleared.
					float damage = this.CalcDamage(itemObj.transform.position, explodeData);
					if (damage > 0.0f)
					{
						m_WeaponHitInfo.headShot = false;
						m_WeaponHitInfo.damage = damage;
						m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
						m_WeaponHitInfo.hitDir = new Vector3((itemObj.transform.position.x - this.transform.position.x),
						                                                 0.0f,
						                                                 (itemObj.transform.position.z - this.transform.position.z));
						
						ItemScript item = itemObj.GetComponent<ItemScript>();
						if (item != null)
						{
							item.OnHit(m_WeaponHitInfo, p);
						}
					}
				}
			}
			m_WeaponHitInfo.damage = baseDamage;
		}
    }

	private float CalcDamage(Vector3 pos, BrariVex.DataConfig.ExplosionConfigData explosionConfigData)
	{
		float damage = 0.0f;
		float dist = Vector3.Distance(this.transform.position, pos);
		if (dist < explosionConfigData.m_MaxAttackRange)
		{
			// Damage falls linearly from the full base at the centre to m_MaxRangeDamageMinPercent
			// of it at the radius, and is zero at or beyond the radius. Example: radius 10, min
			// percent 0.3 and distance 5 give rate 1 - 0.5 × 0.7 = 0.65, so 1000 becomes 650.
			float rate = 1.0f - (dist/explosionConfigData.m_MaxAttackRange) * (1.0f - explosionConfigData.m_MaxRangeDamageMinPercent);
			damage = m_WeaponHitInfo.damage * rate;
		}
		
		return damage;
	}
};
