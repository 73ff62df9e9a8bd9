/*
 * Flies a lobbed candy missile under its own gravity; it may bounce once off scenery and explodes
 * on a second contact, on touching a player, or when its duration runs out. The explosion damages
 * enemy players and items inside a configured radius, with damage falling off over distance.
 * Damage is dealt only on the client that is master for the weapon owner, while the effect and
 * destruction happen on every client. Init must run before Update so the launch velocity is set.
 */
using UnityEngine;
using BrariVex;

public class WeaponBulletCandyMissileScript : WeaponBulletScript
{
	/// <summary>
	/// Tracks how many scenery contacts the missile has had; the second contact explodes it.
	/// </summary>
	enum CollisionState
	{
		noCollision,
		firstCollision,
		secondCollision,
	};
	
	CollisionState collisionState;
	
	// 重力
	Vector3 velocityGravity = Vector3.zero;
	
	/// <summary>
	/// These are the downward acceleration in units per second squared and the launch speed along
	/// MoveDir.
	/// </summary>
	float gravity = 14.0f;
	float startSpeed = 36.0f;

    public GameObject m_ExplosionParticleObj = null;

    /// <summary>
    /// Guards Explode so damage and effects happen only once, even if a collision and the timeout
    /// both trigger it.
    /// </summary>
    bool m_bExploded = false;

    float m_Damage;
    float m_AttackRadius = 5.0f;

    public override void Init()
    {
        base.Init();
        // A unit-length MoveDir gives a launch speed of 36 units per second.
        velocityGravity = MoveDir * startSpeed;
		collisionState = CollisionState.noCollision;
    }

    protected override void Update()
    {
        // Moves by the current velocity, then adds gravity, so each second the vertical speed
        // drops by 14; for example, 10 upward becomes 4 downward.
        transform.Translate(velocityGravity * Time.deltaTime, Space.World);
        velocityGravity = velocityGravity + Vector3.down * gravity * Time.deltaTime;

        // The missile explodes in mid-air once it has lived longer than duration.
        if (Time.time - startTime > duration)
        {
            Explode();
        }
    }

    protected void Explode()
    {
        if (m_bExploded)
        {
            return;
        }

        BrariVex.Player owner_player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();

        if (owner_player != null && GameApp.GetInstance().GetGameScene().IsMaster(owner_player))
        {
            int mask1 = PhysicsLayer.LayerMasks_BulletHit;
            // The base damage is cached before the loop because m_WeaponHitInfo.damage is
            // overwritten with each target's reduced value; reading it again would shrink the
            // damage for later targets.
            m_Damage = m_WeaponHitInfo.damage;

            DataConfig.ExplosionConfigData data = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Missile);
            // Every collider in the bullet-hit layers within the configured maximum range is
            // considered.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, data.m_MaxAttackRange, mask1);
            for (int i = 0; i < hitColliders.Length; ++i)
            {
                if (BrariVex.PhysicsLayer.CollisionWithPlayer(hitColliders[i].gameObject))
                {
                    GameObject hitObject = hitColliders[i].transform.gameObject;

                    // Skips the owner's own object; the recipient's group is checked below so
                    // allies take no damage.
                    if (hitObject != owner_player.PlayerObject
                        && GameApp.GetInstance().GetGameScene().IsMaster(owner_player))
                    {
                        float damage = CalcDamage(hitObject.transform.position);
                        if (damage > 0)
                        {
                            m_WeaponHitInfo.damage = damage;
                            m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                            
                            // Knockback points horizontally away from the blast centre.
                            m_WeaponHitInfo.hitDir = new Vector3(hitObject.transform.position.x - transform.position.x, 0, hitObject.transform.position.z - transform.position.z);

                            BrariVex.Player recipientPlayer = PlayerManager.Instance.GetRecipientByObj(hitObject);

                            if(recipientPlayer != null && recipientPlayer.m_iNGroupID != owner_player.m_iNGroupID)// 不能自己碰撞恢复, 这样不合理
                            {
                                recipientPlayer.NPlayerOnHitted(m_WeaponHitInfo);
                                BrariVex.PlayerHitProperty hitProperty = recipientPlayer.OnHit(m_WeaponHitInfo);

                                if (hitProperty != null)
                                {
                                    BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, recipientPlayer.GetTransform().position + new Vector3(0, 2.1f, 0));
                                }
                            }
                        }
                        
                    }
                }
                else if (BrariVex.PhysicsLayer.CollisionWithItems(hitColliders[i].gameObject))
                {
                    // Items take the same falloff damage with headShot cleared and the owner as
                    // the source, with no group check.
                    GameObject hitObject = hitColliders[i].transform.gameObject;

                    float damage = CalcDamage(hitObject.transform.position);

                    if (damage > 0)
                    {
                        m_WeaponHitInfo.headShot = false;
                        m_WeaponHitInfo.damage = damage;
                        m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;

                        m_WeaponHitInfo.hitDir = new Vector3(hitObject.transform.position.x - transform.position.x, 0, hitObject.transform.position.z - transform.position.z);

                        ItemScript item = hitColliders[i].transform.gameObject.GetComponent<ItemScript>();

                        if (item != null)
                        {
                            item.OnHit(m_WeaponHitInfo, owner_player);
                        }
                    }
                }
            }
        }

        // This runs on every client after the damage pass, so non-master copies also show the
        // blast and vanish.
        m_bExploded = true;

        ShowExplodeEffect();
        Destroy(gameObject);
        return;
    }

    protected void ShowExplodeEffect()
    {
        GameObject burst = Instantiate(m_ExplosionParticleObj, transform.position, transform.rotation) as GameObject;

        if (Utils.SoundOn)
        {
            TAudioController explosionAudioController = burst.AddComponent<TAudioController>();
            explosionAudioController.useAuidoEvent = true;
            explosionAudioController.PlayAudio("Weap_alien_suger_atk");
        }

        float TimeLengthBlastDelay = 1f;

        ParticleSystem ps = burst.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            ps.playOnAwake = false;
            ps.loop = false;
            ps.Clear(true);
            ps.enableEmission = true;
            ps.Play(true);
        }

        // The burst object is removed 1 second later, however long its particles would run.
        Object.Destroy(burst, TimeLengthBlastDelay);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (m_bExploded)
        {
            return;
        }

		switch(collisionState)
		{
			case CollisionState.noCollision:
                // Touching a player on the first contact explodes the missile at once.
                if (PhysicsLayer.CollisionWithPlayer(collision.gameObject))
                {
                    Explode();
                }
                else
                {
                    if (m_Weapon != null && m_Weapon.GetWeaponOwner() != null)
                    {
                        BrariVex.Player owner_player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
                        if (owner_player != null)
                        {
                            // On a first scenery contact, it looks within m_AttackRadius for
                            // colliders in mask 2048 other than the owner's object. For each one
                            // found, the missile is redirected at a point 2.5 units above it at
                            // 60% of its current speed, so with several matches the last one in
                            // the array sets the direction.
                            Collider[] hitColliders = Physics.OverlapSphere(transform.position, m_AttackRadius, 2048);
                            for (int i = 0; i < hitColliders.Length; ++i)
                            {
                                GameObject hitObject = hitColliders[i].transform.gameObject;

                                if (hitObject != owner_player.PlayerObject)
                                {
                                    Vector3 dir = (hitObject.transform.position + new Vector3(0, 2.5f, 0) - transform.position).normalized;
                                    velocityGravity = 0.6f * velocityGravity.magnitude * dir;
                                    collisionState = CollisionState.firstCollision;
                                }
                            }
                        }
                    }

                    if (collisionState != CollisionState.firstCollision)
                    {
                        // When no collider redirected it, the missile bounces: the velocity is
                        // mirrored about the first contact's normal and halved. For example,
                        // falling at (0,-10,0) onto a normal of (0,1,0) gives (0,10,0), then
                        // (0,5,0). A collision with no contacts leaves the state unchanged, so the
                        // next contact counts as a first one again.
                        if (collision.contacts.Length > 0)
                        {
                            Vector3 normal = collision.contacts[0].normal;
                            Vector3 originalForwardVector = -velocityGravity;

                            Vector3 newForwardVector = Vector3.Dot(originalForwardVector, normal) * normal * 2 - originalForwardVector;
                            velocityGravity = 0.5f * newForwardVector;
                            collisionState = CollisionState.firstCollision;
                        }
                    }
                }
				break;
			// Any contact after the bounce or redirect, player or not, explodes the missile.
			case CollisionState.firstCollision:
				collisionState = CollisionState.secondCollision;
                Explode();
				break;
		}
    }

    float CalcDamage(Vector3 pos)
    {
        float damage = 0.0f;

        DataConfig.ExplosionConfigData data = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Missile);
        float distance = Vector3.Distance(transform.position, pos);

        if (distance < data.m_MaxAttackRange)
        {
            // Damage falls linearly from full at the centre to m_MaxRangeDamageMinPercent at the
            // edge, and is 0 at or beyond the range. For example, a range of 10, a minimum of 0.2
            // and a distance of 5 give 1 - 0.5 × 0.8 = 0.6 of the base damage.
            float fDamagePer = 1 - distance / data.m_MaxAttackRange * (1 - data.m_MaxRangeDamageMinPercent);
            damage = m_Damage * fDamagePer;
        }

        return damage;
    }
}
