/*
 * Handles an ice bullet's contact. A direct hit on a player damages and slows only that player,
 * while hitting anything else sets off an area blast that scales damage and slow by distance.
 * OnTriggerEnter picks the branch. Each branch marks the bullet destroyed and queues its
 * destruction, and only the owner's master side applies hits. Both branches write into
 * m_WeaponHitInfo, and CalcRatio supplies the distance falloff from the BulletIce explosion
 * config.
 */
using BrariVex;
using static BrariVex.DataConfig;
using UnityEngine;

public class WeaponBulletIceScript : WeaponBulletScript {
    /// <summary>
    /// Set only on a direct player hit, for OnFreeze to read; the lookup can give null, and then
    /// nothing is applied.
    /// </summary>
    protected Player freezePlayer = null;
    /// <summary>
    /// Set by either branch so that further contacts before the deferred Destroy are ignored.
    /// </summary>
    protected bool isDestroyed = false;
    void OnTriggerEnter(Collider collider)
    {
        // Contacts whose root is the owner's own object are ignored, so the bullet never hits its
        // shooter.
        if (m_Weapon != null && m_Weapon.GetWeaponOwner() != null &&
            m_Weapon.GetWeaponOwner().GetOwnerGameObject() == collider.transform.root.gameObject)
        {
            return;
        }

        if (isDestroyed)
            return;
        if (PhysicsLayer.CollisionWithPlayer(collider.gameObject))
        {
            freezePlayer = PlayerManager.Instance.GetRecipientByObj(collider.transform.root.gameObject, false);
             OnFreeze();
		} 
        else
        {
            // Any contact that is not a player, including walls and items, goes to the area blast.
            OnExplosion();
        }

        // The hit effect plays at the contact point on every peer, whichever branch ran.
        GameObject particlePrefab = PrefabCache.Load<GameObject>("WeaponBulletHitParticles/" + "Weapon_009_BulletHitParticle");
        GameObject particle = Instantiate(particlePrefab, transform.position, transform.rotation) as GameObject;
        if (BrariVex.Utils.SoundOn)
        {
            TAudioController audiocontroller = particle.AddComponent<TAudioController>();
            audiocontroller.useAuidoEvent = true;
            audiocontroller.PlayAudio("Weap_explo");
        }
            
    }

    private void OnFreeze()
    {      
        isDestroyed = true;
        // Unity defers Destroy to the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);       
        Player player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
        // Non-master peers stop here, so the hit is applied once, by the master.
        if (null == player || !GameApp.GetInstance().GetGameScene().IsMaster(player))   // 主机计算
        {
            return;
        }
        if (null != freezePlayer && freezePlayer.m_iNGroupID != player.m_iNGroupID)    // 受攻击人与攻击人不相同，暂时不处理队友、自己受伤
        {
            ExplosionConfigData explisionConfigData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.BulletIce);
            // Even a direct hit is scaled by the distance from the bullet to the player's
            // position, so it may land slightly under full damage.
            m_WeaponHitInfo.damage = m_WeaponHitInfo.damage * CalcRatio(freezePlayer.GetTransform().position, explisionConfigData);
            // A direct hit always applies the full slow, 1.
            m_WeaponHitInfo.iceGunSpeedDebuff = 1f;

            freezePlayer.NPlayerOnHitted(m_WeaponHitInfo);
            PlayerHitProperty hitProperty = freezePlayer.OnHit(m_WeaponHitInfo, -1);
            if (null != hitProperty)
            {
                GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, freezePlayer.GetTransform().position + new Vector3(0f, 2.1f, 0f));
            }
        }
    }

    private void OnExplosion()
    {
        isDestroyed = true;
        Destroy(gameObject);
        Player player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
        if (null == player || !GameApp.GetInstance().GetGameScene().IsMaster(player))   // 主机计算
        {
            return;
        }

        // Area blast: every collider on the bullet-hit layers within the configured radius.
        int layerMask = PhysicsLayer.LayerMasks_BulletHit;
        ExplosionConfigData explisionConfigData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(BrariVex.DataConfig.ExplosionConfigData.enExplisionType.BulletIce);
        Collider[] colliders = Physics.OverlapSphere(transform.position, explisionConfigData.m_MaxAttackRange, layerMask);
        float baseDamage = m_WeaponHitInfo.damage;
        float baseSpeedDebuff = m_WeaponHitInfo.iceGunSpeedDebuff;
        foreach (Collider collider in colliders)
        {
            if (PhysicsLayer.CollisionWithPlayer(collider.gameObject))    // 玩家
            {
                GameObject recipient = collider.transform.gameObject;
                // The owner is skipped here, and players in the owner's group are skipped at the
                // group-id check below.
                if (recipient == player.PlayerObject)   // 不对自己伤害
                {
                    continue;
                }
                
                float ratio = CalcRatio(recipient.transform.position, explisionConfigData);
                // m_WeaponHitInfo is overwritten for each target, so each target's damage and
                // slow are scaled from the values taken before the loop.
                float damage = baseDamage * ratio;
                float speedDebuff = baseSpeedDebuff * ratio;
                // A target is hit if either part is non-zero, so a round with no damage can still
                // slow. For example, base damage 50, slow 0.8 and ratio 0.75 give 37.5 damage and
                // slow 0.6.
                if (damage > 0 || Mathf.Abs(speedDebuff) > 0)
                {
                    m_WeaponHitInfo.damage = damage;
                    m_WeaponHitInfo.iceGunSpeedDebuff = speedDebuff;
                    Player recipientPlayer = PlayerManager.Instance.GetRecipientByObj(recipient, false);
                    if (null != recipientPlayer && recipientPlayer.m_iNGroupID != player.m_iNGroupID) // 暂时不处理队友、自己受伤
                    {
                        recipientPlayer.NPlayerOnHitted(m_WeaponHitInfo);
                        PlayerHitProperty hitProperty = recipientPlayer.OnHit(m_WeaponHitInfo, -1);
                        if (null != hitProperty)
                        {
                            // The hit result is reported 2.1 units above the recipient's position.
                            GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, recipientPlayer.GetTransform().position + new Vector3(0f, 2.1f, 0f));
                        }
                    }
                }
            }
            else if (PhysicsLayer.CollisionWithItems(collider.gameObject))  // Item
            {
                // 这里会是出生点，目前不对出生点做伤害处理
                GameObject item = collider.transform.gameObject;
                float ratio = CalcRatio(item.transform.position, explisionConfigData);
                float damage = baseDamage * ratio;

                // Items take scaled damage and, unlike players, get no group check.
                if (damage > 0)
                {
                    m_WeaponHitInfo.damage = damage;
                    m_WeaponHitInfo.headShot = false;
                    ItemScript itemScript = collider.transform.gameObject.GetComponent<ItemScript>();
                    if (null != itemScript)
                    {
                        itemScript.OnHit(m_WeaponHitInfo, player);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 when distance is at or past the range, so far targets get no effect.
    /// Example: range 4, min 0.5, distance 2 gives 1 − 0.5 × 0.5 = 0.75.
    /// </summary>
    private float CalcRatio(Vector3 hitPosition, ExplosionConfigData explisionConfigData)
    {
        float ratio = 0f;
        float distance = Vector3.Distance(base.transform.position, hitPosition);
        if (distance < explisionConfigData.m_MaxAttackRange)
        {
            ratio = 1 - distance / explisionConfigData.m_MaxAttackRange * (1 - explisionConfigData.m_MaxRangeDamageMinPercent);
        }
        return ratio;
    }
}
