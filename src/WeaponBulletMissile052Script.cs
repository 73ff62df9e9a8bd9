/*
 * Explodes a missile-type bullet on its first trigger contact and applies radius damage with
 * distance falloff from the Weapon052Bullet explosion config. Explode does the damage work only on
 * the owner's master side, hitting enemy players and items inside the radius. Then, on every peer,
 * it shows the effect and destroys the bullet. CalcDamage reads the current
 * m_WeaponHitInfo.damage, so Explode restores the base value before each target.
 */
using UnityEngine;
using BrariVex;
using static BrariVex.DataConfig;

public class WeaponBulletMissile052Script : WeaponBulletScript
{
    public GameObject m_ExplosionParticleObj;
    /// <summary>
    /// Guards Explode so that repeat contacts before the deferred Destroy do nothing.
    /// </summary>
    private bool m_bExploded = false;

    protected void Explode()
    {
        if (m_bExploded)
        {
            return;
        }

        // The owner comes through the weapon, so m_Weapon and its owner must be set before any
        // contact.
        Player player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
        if (null != player && GameApp.GetInstance().GetGameScene().IsMaster(player))   // 主机结算
        {
            int layerMask = PhysicsLayer.LayerMasks_BulletHit;
            ExplosionConfigData explisionConfigData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.Weapon052Bullet);
            // Every collider on the bullet-hit layers inside the configured radius is a candidate.
            Collider[] colliders = Physics.OverlapSphere(transform.position, explisionConfigData.m_MaxAttackRange, layerMask);
            float baseDamage = m_WeaponHitInfo.damage;
            for (int i = 0; i < colliders.Length; i++)
            {
                // CalcDamage scales whatever value is here. Without this reset, falloff would
                // compound across targets: with base 100 and two targets at ratio 0.5, the second
                // would get 25 instead of 50.
                m_WeaponHitInfo.damage = baseDamage;
                if (PhysicsLayer.CollisionWithPlayer(colliders[i].gameObject))    // 玩家
                {
                    GameObject recipient = colliders[i].transform.gameObject;
                    // The owner is skipped here, and players in the owner's group are skipped at
                    // the group-id check below.
                    if (recipient == player.PlayerObject)
                    {
                        continue;
                    }
                    if (GameApp.GetInstance().GetGameScene().IsMaster(player))  // 主机结算
                    {
                        float damage = CalcDamage(recipient.transform.position);

                        if (damage > 0)
                        {
                            // Overwrites the shared hit info; the base damage is restored at
                            // the start of each iteration.
                            m_WeaponHitInfo.damage = damage;
                            m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                            // Knockback points horizontally from the blast to the target.
                            m_WeaponHitInfo.hitDir = new Vector3(recipient.transform.position.x - transform.position.x, 0, recipient.transform.position.z - transform.position.z);
                            Player recipientPlayer = PlayerManager.Instance.GetRecipientByObj(recipient, false);
                            if (null != recipientPlayer && recipientPlayer.m_iNGroupID != player.m_iNGroupID) // 暂时不处理队友、自己受伤
                            {
                                recipientPlayer.NPlayerOnHitted(m_WeaponHitInfo);
                                PlayerHitProperty hitProperty = recipientPlayer.OnHit(m_WeaponHitInfo, -1);
                                if (null != hitProperty)
                                {
                                    // The hit result is reported 2.1 units above the recipient's
                                    // position.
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
                        // Items never count as headshots and get no group check.
                        m_WeaponHitInfo.headShot = false;
                        m_WeaponHitInfo.damage = damage;
                        m_WeaponHitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                        m_WeaponHitInfo.hitDir = new Vector3(item.transform.position.x - transform.position.x, 0, item.transform.position.z - transform.position.z);
                        ItemScript itemScript = colliders[i].transform.gameObject.GetComponent<ItemScript>();
                        if (null != itemScript)
                        {
                            itemScript.OnHit(m_WeaponHitInfo, player);
                        }
                    }
                }
            }
        }
        // Set only after the damage pass. The effect and Destroy then run on every peer, master or
        // not.
        m_bExploded = true;
        ShowExplodeEffect();
        Destroy(this.gameObject);
    }
    protected void ShowExplodeEffect()
    {
        // Places the effect at the bullet's final position and rotation, with sound only when
        // sound is on.
        GameObject particle = Instantiate(m_ExplosionParticleObj, transform.position, transform.rotation) as GameObject;
        if (BrariVex.Utils.SoundOn)
        {
            TAudioController audiocontroller = particle.AddComponent<TAudioController>();
            audiocontroller.useAuidoEvent = true;
            audiocontroller.PlayAudio("Weap_explo");
        }
        float duration = 1.0f;
        ParticleSystem ps = particle.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            // The copy is reset to play once without looping and is removed after duration
            // seconds.
            ps.playOnAwake = false;
            ps.loop = false;
            ps.Clear(true);
            ps.enableEmission = true;
            ps.Play(true);
        }
        Destroy(particle, duration);
    }
    protected void OnTriggerEnter(Collider collider)
    {
        // Every trigger contact starts Explode, and the flag turns repeats into no-ops.
        Explode();
    }

    /// <summary>
    /// The ratio falls linearly from 1 at the centre to m_MaxRangeDamageMinPercent at the edge. For
    /// example, damage 80, range 5, min 0.2 and distance 2.5 give 1 − 0.5 × 0.8 = 0.6, so 48.
    /// Positions at or past the range give 0.
    /// </summary>
    private float CalcDamage(Vector3 pos)
    {
        float damage = 0;
        ExplosionConfigData explisionConfigData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.Weapon052Bullet);
        float distance = Vector3.Distance(transform.position, pos);
        if (distance < explisionConfigData.m_MaxAttackRange)
        {
            float ratio = 1 - distance / explisionConfigData.m_MaxAttackRange * (1 - explisionConfigData.m_MaxRangeDamageMinPercent);
            damage = m_WeaponHitInfo.damage * ratio;
        }
        return damage;
    } 
}
