/*
 * Handles a candy trail bullet that is destroyed on its first trigger contact with anything except
 * its owner's object, leaving a hit particle and a sound. On the master of the weapon owner, it
 * then damages a player of another group in net play mode, or hits an item.
 */
using UnityEngine;
using BrariVex;

public class WeaponBulletCandyTrailScript : WeaponBulletScript
{
    private bool isDestroyed = false;
    public WeaponBulletCandyTrailScript()
    {
    }

    //销毁
    public override void DestroyBullet(bool bDestoyGameObject = true)
    {
        // The flag means that repeated calls, such as several triggers before the object is gone,
        // spawn the effect only once.
        if (isDestroyed)
        {
            return;
        }

        Destroy(gameObject);

        // The hit particle is loaded through PrefabCache and removed 1 second later. Its position
        // is read from the bullet, which stays usable for the rest of this frame after the Destroy
        // call above.
        GameObject hitPatcicle = GameObject.Instantiate(PrefabCache.Load<GameObject>("WeaponBulletHitParticles/Weapon_011_BulletHitParticle")) as GameObject;
        hitPatcicle.transform.position = transform.position;
        hitPatcicle.transform.rotation = Quaternion.identity;
        if (Utils.SoundOn)
        {
            TAudioController audioCtl = hitPatcicle.AddComponent<TAudioController>();
            audioCtl.useAuidoEvent = true;
            audioCtl.PlayAudio("Weap_alien_suger_atk");
        }

        float TimeLengthBlastDelay = 1f;

        Object.Destroy(hitPatcicle, TimeLengthBlastDelay);
        
        isDestroyed = true;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (m_Weapon != null && m_Weapon.GetWeaponOwner() != null && m_Weapon.GetWeaponOwner().GetOwnerGameObject() == collider.transform.root.gameObject)
        {
            return;
        }

        if (isDestroyed)
        {
            return;
        }

        // Destroying before the master check means every client shows the impact, while only the
        // master applies damage.
        DestroyBullet(); 

        if(m_Weapon == null || m_Weapon.GetWeaponOwner() == null || GameApp.GetInstance().GetGameScene().IsMaster(m_Weapon.GetWeaponOwner().GetOwnerPlayer()) == false)
        {
            return;
        }

        BrariVex.Player owner_player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
        if(BrariVex.PhysicsLayer.CollisionWithPlayer(collider.gameObject))
        {
            BrariVex.Player hitPlayer = PlayerManager.Instance.GetRecipientByObj(collider.transform.root.gameObject);
            if(hitPlayer != null)
            {
                if(hitPlayer.m_iNGroupID != owner_player.m_iNGroupID)
                {
                    if (GameApp.GetInstance().GetGameData().IsNetPlayMode == true)
                    {
                        hitPlayer.NPlayerOnHitted(HitInfo);
                        BrariVex.PlayerHitProperty hitProperty = hitPlayer.OnHit(HitInfo);
                        if (hitProperty != null)
                        {
                            GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, hitPlayer.GetTransform().position + new Vector3(0, 2.1f, 0));
                        }
                    }
                }
            }
        }
        else if(BrariVex.PhysicsLayer.CollisionWithItems(collider.gameObject))
        {
            // Items receive m_WeaponHitInfo with the owner as the source, while the player branch
            // passes HitInfo.
            ItemScript Item = collider.gameObject.GetComponent<ItemScript>();
            if(Item != null)
            {
                Item.OnHit(m_WeaponHitInfo, owner_player);
            }
        }
    }

}
