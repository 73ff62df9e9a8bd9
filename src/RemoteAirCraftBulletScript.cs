/*
 * Resolves a remote aircraft bullet's impact on its first trigger contact. The bullet is destroyed
 * at once, the struck collider is sorted into player, floor, wall, item or shield, and a hit
 * particle is spawned at the impact point. SetPlayer supplies the firing player, and without one
 * the bullet vanishes with no damage or effect. Player damage is applied only in net play on the
 * master of that player, while items are hit with no mode or master check.
 */
using UnityEngine;
using BrariVex;

public class RemoteAirCraftBulletScript : WeaponBulletScript
{
    BrariVex.Player mPlayer;
    private bool isDestroyed = false;
    public RemoteAirCraftBulletScript()
    {
    }

    public void SetPlayer(BrariVex.Player player)
    {
        mPlayer = player;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Colliders under the firing player's root are skipped so the bullet cannot hit its
        // shooter.
        if (mPlayer != null && mPlayer.PlayerObject == collider.transform.root)
        {
            return;
        }

        if (isDestroyed)
        {
            return;
        }

        Destroy(gameObject);
        // The flag is set right after Destroy because the object lives until the frame ends, and
        // further triggers could otherwise run the hit again.
        isDestroyed = true;

        if (mPlayer == null)
        {
            return;
        }

        int nHitColliderLayer = collider.gameObject.layer;
        SceneHitParticleManager.enSceneHitParticleType hitType = SceneHitParticleManager.enSceneHitParticleType.None;

        Transform collider_root = collider.gameObject.transform.root;

        if (BrariVex.PhysicsLayer.CollisionWithPlayer(collider.gameObject))
        {
            nHitColliderLayer = 11;
            // 碰撞到玩家 ，网络联机模式，玩家造成伤害
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
                BrariVex.Player hitPlayer = PlayerManager.Instance.GetRecipientByObj(collider_root.gameObject);
                if (hitPlayer != null)
                {
                    // A shield value of zero or less picks the no-shield hit effect, and any
                    // positive shield picks the shielded one.
                    if (hitPlayer.GetShield() <= 0.0f)
                    {
                        hitType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_NoShield;
                    }
                    else
                    {
                        hitType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_WithShield;
                    }

                    if (GameApp.GetInstance().GetGameScene().IsMaster(mPlayer))
                    {
                        // Friendly fire is filtered against the group of PlayerManager's own
                        // player class, not against mPlayer's group.
                        if (hitPlayer.m_iNGroupID != PlayerManager.Instance.GetPlayerClass().m_iNGroupID)
                        {
                            // Layer 18 sets headShot and layer 19 clears it; any other layer keeps
                            // whatever headShot value the info already held.
                            if (collider.gameObject.layer == 18)
                            {
                                m_WeaponHitInfo.headShot = true;
                            }
                            else if (collider.gameObject.layer == 19)
                            {
                                m_WeaponHitInfo.headShot = false;
                            }
                            // Records the target's crit factor. The knockback direction that
                            // follows uses the bullet's own height for the target point, so the
                            // push is horizontal.
                            m_WeaponHitInfo.targetBeCritFacPer = hitPlayer.GetBeCritFacPer();

                            //子弹击退
                            m_WeaponHitInfo.hitDir = new Vector3(hitPlayer.GetTransform().position.x, gameObject.transform.position.y, hitPlayer.GetTransform().position.z) - gameObject.transform.position;

                            hitPlayer.NPlayerOnHitted(m_WeaponHitInfo);

                            BrariVex.PlayerHitProperty hitProperty = hitPlayer.OnHit(m_WeaponHitInfo);
                            if(hitProperty != null)
                            {
                                BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, hitPlayer.GetTransform().position + new Vector3(0, 2.1f, 0));
                            }                          
                            
                        }
                    }
                }
            }
        }
        else if (BrariVex.PhysicsLayer.CollisionWithFloor(collider.gameObject))
        {
            hitType = SceneHitParticleManager.enSceneHitParticleType.GroundHit_Metal;
        }
        else if (BrariVex.PhysicsLayer.CollisionWithWall(collider.gameObject))
        {
            hitType = SceneHitParticleManager.enSceneHitParticleType.WallHit;
        }
        else if (BrariVex.PhysicsLayer.CollisionWithItems(collider.gameObject))
        {
            // 碰撞到物体
            m_WeaponHitInfo.headShot = false;
            nHitColliderLayer = 16;
            hitType = SceneHitParticleManager.enSceneHitParticleType.WallHit;
            // Items take the hit with headShot forced off and the weapon owner's player as the
            // source.
            ItemScript item = collider.gameObject.GetComponent<ItemScript>();
            if (item != null)
            {
                item.OnHit(m_WeaponHitInfo, m_Weapon.GetWeaponOwner().GetOwnerPlayer());
            }
        }
        else if (BrariVex.PhysicsLayer.CollisionWithShield(collider.gameObject))
        {
            hitType = SceneHitParticleManager.enSceneHitParticleType.AdvancingShieldHit;
        }

        
        Vector3 HitPointPos = transform.position;

        RaycastHit raycastHit = new RaycastHit();
        // The exact impact point comes from a ray cast at most 2 units forward against the struck
        // collider alone; if that ray misses, the bullet's own position is used.
        bool hasHit = collider.Raycast(new Ray(transform.position, transform.forward), out raycastHit, 2.0f);

        if(hasHit)
        {
            HitPointPos = raycastHit.point;
        }
        else
        {
            HitPointPos = transform.position;
        }
        // The particle is requested for the Weapon_001 category at that point, whatever surface
        // was struck.
        BulletHitParticleManager.Instance().CreateHitParticle(WeaponCategory.Weapon_001, HitPointPos);
    }

}
