/*
 * Drives a ghost-pumpkin projectile through a timed life that ends in a radius blast. Init ties it
 * to its owner and records its offset in the owner's local space. Trigger starts the clock and
 * parks it at height 20000. Update then runs three phases from that start: 1.0 s parked, 1.2 s
 * riding with the owner at the recorded offset, then up to 3.0 s of flight that homes on
 * TargetObject if set, or goes straight along MoveDir otherwise. Explode ends it after flight or
 * on any trigger contact, applying falloff damage on the owner's master side in net play.
 */
using UnityEngine;
using BrariVex;
using static BrariVex.DataConfig;

public class WeaponBulletHalloween012PumpkinScript : ItemScript
{
    private const float MoveSpeed = 12.0f;
    private const float Damage = 400f;
    public enum GhostPumpkinID
    {
        First,
        Second,
        
    }
    /// <summary>
    /// Setting the id also resolves TargetObject. The player is looked up through PlayerManager; if
    /// one is found with a transform, TargetObject becomes its PlayerObject, and otherwise it
    /// becomes null, which makes the flight phase go straight instead of homing.
    /// </summary>
    public int TargetPlayerID
    {
        get { return mTargetPlayerId; }
        set
        {
            mTargetPlayerId = value;
            Player p = PlayerManager.Instance.GetRecipient(mTargetPlayerId, false);
            if (p != null && p.GetTransform() != null)
            {
                TargetObject = p.PlayerObject;
                Debug.LogError(TargetObject.name);
            }
            else
            {
                TargetObject = null;
            }
            Debug.LogError(TargetObject == null);
        }
    }
    int mTargetPlayerId = -1;
    /// <summary>
    /// When this is non-null during the flight phase, Update steers toward a point one unit along
    /// this object's up from its position.
    /// </summary>
    public GameObject TargetObject
    {
        get;
        set;
    }

    /// <summary>
    /// Prefab copied at the blast position by Explode; the copy is destroyed after 1 s.
    /// </summary>
    public GameObject m_ExplosionParticleObj;

    public override ItemScript.ItemObjType GetItemType()
    {
        return ItemScript.ItemObjType.GhostPumpkin;
    }
    GhostPumpkinID mID;
    /// <summary>
    /// Must run before Trigger and Update, which read m_Player, bulletTransform and oriRelativePos.
    /// The target is also reset here through the TargetPlayerID setter.
    /// </summary>
    public void Init(Player player, GhostPumpkinID id)
    {
        bulletTransform = transform;
        this.m_Player = player;
        mID = id;
        TargetPlayerID = -1;
        // The spawn point is stored in the owner's local space so the riding phase follows the
        // owner's moves and turns; a point 1 unit to the owner's right stays on the right after
        // the owner turns.
        oriRelativePos = m_Player.PlayerObject.transform.InverseTransformPoint(this.gameObject.transform.position);
        MoveDir = m_Player.PlayerObject.transform.forward;
    }
    /// <summary>
    /// A negative value means not running. Update does nothing until Trigger sets this to the
    /// current time, and it goes back to -1 just before Explode.
    /// </summary>
    float m_StartTime = -1.0f;
    /// <summary>
    /// Phase lengths in seconds are 1.0 parked, 1.2 riding and 3.0 flying, so Explode comes 5.2 s
    /// after Trigger unless a contact comes first.
    /// </summary>
    float m_TransparentTime = 1.0f;
    const float mIdleTime = 1.2f;
    float m_Time = 3.0f;
    /// <summary>
    /// Call after Init. Clearing m_bExploded re-arms both Explode and OnTriggerEnter. The pumpkin
    /// stays on the Default layer until the flight phase switches it to layer 13.
    /// </summary>
    public void Trigger()
    {
        m_StartTime = Time.time;
        m_bExploded = false;
        gameObject.layer = PhysicsLayer.Default;
        gameObject.transform.position = new Vector3(0, 20000f, 0);
    }
    Vector3 oriRelativePos = Vector3.one;
    void Update()
    {
        if (m_StartTime > 0)
        {
            if ((Time.time - m_StartTime) < m_TransparentTime)
            {
                // Parked phase: held at the far position for the first m_TransparentTime seconds.
                gameObject.transform.position = new Vector3(0, 20000f, 0);
            }
            else if (((Time.time - m_StartTime) - m_TransparentTime) < mIdleTime)
            {
                // 这段时间内，和玩家处理在一起
                transform.position = m_Player.PlayerObject.transform.TransformPoint(oriRelativePos);
                // Keeping MoveDir in step with the owner means a pumpkin with no target flies off
                // along the owner's last facing.
                MoveDir = m_Player.PlayerObject.transform.forward;
            }
                
            else if (((Time.time - m_StartTime) - m_TransparentTime - mIdleTime) < m_Time)
            {
                // Layer 13 is written once, on the first flight frame, and the check skips it
                // afterwards.
                if (gameObject.layer != 13)
                {
                    gameObject.layer = 13;
                }
                if (TargetObject != null)
                {
                    // The pumpkin moves first and then turns, so each frame's step uses the
                    // heading from the previous frame.
                    bulletTransform.Translate(bulletTransform.forward * MoveSpeed * Time.deltaTime, Space.World);

                    Vector3 target = Vector3.Normalize(TargetObject.transform.position  + TargetObject.transform.up- bulletTransform.position);
                    Vector3 axis = Vector3.Cross(bulletTransform.forward, target);
                    // Dot is clamped to ±1 so rounding just past it cannot make Acos return NaN.
                    float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(target, bulletTransform.forward), -1f, 1f)) * Mathf.Rad2Deg;

                    // Turning by half the remaining angle each frame closes the gap quickly but
                    // smoothly: a 60° error becomes 30°, then 15°.
                    bulletTransform.Rotate(axis, angle * 0.5f, Space.World);
                    // Saved so that a target lost mid-flight leaves the pumpkin going straight on
                    // its last heading.
                    MoveDir = bulletTransform.forward;
                }
                else
                {
                    bulletTransform.Translate(MoveDir * MoveSpeed * Time.deltaTime, Space.World);
                }
            }
            else
            {
                // Reset first so that Update stops reaching this branch on later frames before the
                // deferred Destroy takes effect.
                m_StartTime = -1;
                Explode();
                 
            }
        }
    }
    
    private void Explode()
    {
        // Makes the blast happen once, even if the timer and a contact both reach here.
        if (m_bExploded)
        {
            return;
        }
        m_bExploded = true;
         // Damage is worked out only outside editor test mode, only in net play, and only on the
         // owner's master side. The effect and destruction below still run on every peer.
         if ( (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.PLAY_MODE_EDITOR_TEST) && GameApp.GetInstance().GetGameData().IsNetPlayMode)
         {
             if (m_Player != null && GameApp.GetInstance().GetGameScene().IsMaster(m_Player) )
             {
                 int layerMask = PhysicsLayer.LayerMasks_BulletHit;
                 ExplosionConfigData explisionConfigData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.Halloween012Skill2);
                 // Every collider on the bullet-hit layers within the configured radius is a
                 // candidate; players and items are told apart by layer.
                 Collider[] colliders = Physics.OverlapSphere(transform.position, explisionConfigData.m_MaxAttackRange, layerMask);
                 for (int i = 0; i < colliders.Length; i++)
                 {
                     if (PhysicsLayer.CollisionWithPlayer(colliders[i].gameObject))    // 玩家
                     {
                         GameObject player = colliders[i].transform.gameObject;
                         // The owner is skipped here, and players in the owner's group are skipped
                         // at the group-id check below.
                         if (player == m_Player.PlayerObject)
                         {
                             continue;
                         }
                         if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))  // 主机结算
                         {
                             // Damage falls off with distance from the blast. At or past the
                             // radius it is 0, and the target is passed over.
                             float damage = CalcDamage(player.transform.position);

                             if (damage > 0)
                             {
                                 // A fresh hit info is made for each target, so one target's
                                 // values never carry into the next.
                                 WeaponHitInfo weaponHitInfo = new WeaponHitInfo();
                                 weaponHitInfo.skillType = BrariVex.Skill.enSkillType.Skill_Halloween012GhostPumpkin;
                                 weaponHitInfo.damage = damage;
                                 weaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                 // Knockback points horizontally from the blast to the target; the
                                 // y part is zeroed.
                                 weaponHitInfo.hitDir = new Vector3(player.transform.position.x - transform.position.x, 0, player.transform.position.z - transform.position.z);
                                 Player recipientPlayer = PlayerManager.Instance.GetRecipientByObj(player, false);
                                 if (null != recipientPlayer && recipientPlayer.m_iNGroupID != m_Player.m_iNGroupID) // 暂时不处理队友、自己受伤
                                 {
                                     recipientPlayer.NPlayerOnHitted(weaponHitInfo);
                                     PlayerHitProperty hitProperty = recipientPlayer.OnHit(weaponHitInfo, -1);
                                     if (null != hitProperty)
                                     {
                                         // The hit result is reported 2.1 units above the
                                         // recipient's position.
                                         GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, recipientPlayer.GetTransform().position + new Vector3(0f, 2.1f, 0f));
                                     }
                                 }
                             }
                         }
                     }
                     else if (PhysicsLayer.CollisionWithItems(colliders[i].gameObject))  // Item
                     {
                         // 这里会是出生点，目前不对出生点做伤害处理
                         GameObject item = colliders[i].transform.gameObject;
                         float damage = CalcDamage(item.transform.position);

                         if (damage > 0)
                         {
                             WeaponHitInfo weaponHitInfo = new WeaponHitInfo();
                             weaponHitInfo.skillType = BrariVex.Skill.enSkillType.Skill_Halloween012GhostPumpkin;
                             weaponHitInfo.headShot = false;
                             weaponHitInfo.damage = damage;
                             weaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                             weaponHitInfo.hitDir = new Vector3(item.transform.position.x - transform.position.x, 0, item.transform.position.z - transform.position.z);
                             ItemScript itemScript = colliders[i].transform.gameObject.GetComponent<ItemScript>();
                             if (itemScript != null)
                             {
                                 // Items are hit with the owner as attacker and, unlike players,
                                 // get no group check.
                                 itemScript.OnHit(weaponHitInfo, m_Player);
                             }
                         }
                     }
                 }
             }
        }
        // Spawns the effect at the blast point; sound is added only when sound is on.
        GameObject particle = Instantiate(m_ExplosionParticleObj, transform.position, transform.rotation) as GameObject;
        if(BrariVex.Utils.SoundOn)
        {
            TAudioController audiocontroller = particle.AddComponent<TAudioController>();
            audiocontroller.useAuidoEvent = true;		
		    audiocontroller.PlayAudio("Weap_explo");	
        }
        float duration = 1.0f;
        ParticleSystem ps = particle.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            // The copy is reset to play once without looping, then removed after duration seconds.
            ps.playOnAwake = false;
            ps.loop = false;
            ps.Clear(true);
            ps.enableEmission = true;
            ps.Play(true);
        }
        Destroy(particle, duration);        
		
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Falls off linearly from the config's m_Damage at the centre to m_Damage ×
    /// m_MaxRangeDamageMinPercent at the edge. For example, range 6, min 0.4 and distance 3 give
    /// ratio 1 − 0.5 × 0.6 = 0.7, so 100 becomes 70. A range of 0 yields 0, since no distance is
    /// below it.
    /// </summary>
    float CalcDamage(Vector3 pos)
    {
        float damage = 0;
        ExplosionConfigData explisionConfigData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.Halloween012Skill2);
        float distance = Vector3.Distance(transform.position, pos);
        if (distance < explisionConfigData.m_MaxAttackRange)
        {
            float ratio = 1 - distance / explisionConfigData.m_MaxAttackRange * (1 - explisionConfigData.m_MaxRangeDamageMinPercent);
            damage = explisionConfigData.m_Damage * ratio;
        }
        return damage;
    }
    void OnTriggerEnter(Collider collider)
    {
        if (m_bExploded)
        {
            return;
        }
        
        // Both branches explode, so contact with any trigger ends the pumpkin, and only the
        // m_bExploded guard stops repeats.
        if (PhysicsLayer.CollisionWithPlayer(collider.gameObject) || PhysicsLayer.CollisionWithItems(collider.gameObject))
        {
            Explode();
     	}
         else
         {
             //色块的时候去掉了一些障碍物层 导致子弹还在碰撞后继续前进的问题 可考虑恢复障碍物层，那边使用的层objectframe与PhysicsLayer.OBSTACLE不一样
             Explode();      
         }
    }

    /// <summary>
    /// Flight direction used when there is no target; it is set by Init, by the riding phase and by
    /// each homing step.
    /// </summary>
    Vector3 MoveDir;

    /// <summary>
    /// Cached in Init. The flight phase moves it, so Init must come first.
    /// </summary>
    Transform bulletTransform;
    bool m_bExploded = false;
}
