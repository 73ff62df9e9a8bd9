/*
 * Handles the mechanical eye's projectile, which destroys itself on its first trigger contact with
 * anything other than the eye owner's own object. When the owner is the master in net play mode,
 * it also damages a player of another group.
 */
using UnityEngine;

public class MechEyeBulletScript : WeaponBulletScript
{
	
	public MechanicalEyeScript MechEye;
    private bool isDestroyed = false;
    public MechEyeBulletScript()
    {

    }

    private void OnTriggerEnter(Collider collider)
    {
        // Contacts with the owner's own object are ignored so the shot cannot hit its shooter.
        if (MechEye != null && MechEye.OwnerPlayer != null && MechEye.OwnerPlayer.PlayerObject == collider.transform.root)
        {
            return;
        }

        if (isDestroyed)
        {
            return;
        }
        DestroyObject(this.gameObject);
        // The object stays alive until the frame ends, so this flag stops later triggers in the
        // same frame from repeating the hit.
        isDestroyed = true;
        if (MechEye == null || MechEye.OwnerPlayer == null || BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(MechEye.OwnerPlayer) == false)
        {
            return;
        }

        // Damage needs a player collider whose root maps to a recipient with a different group ID
        // from the eye's owner.
        if (BrariVex.PhysicsLayer.CollisionWithPlayer(collider.gameObject))
        {
            BrariVex.Player OwnerPlayer = PlayerManager.Instance.GetRecipientByObj(collider.transform.root.gameObject);
            if (OwnerPlayer != null)
            {
                if (OwnerPlayer.m_iNGroupID != MechEye.OwnerPlayer.m_iNGroupID)
                {
                    if (BrariVex.GameApp.GetInstance().GetGameData().IsNetPlayMode == true)
                    {
                        OwnerPlayer.NPlayerOnHitted(HitInfo);
                        BrariVex.PlayerHitProperty hitProperty = OwnerPlayer.OnHit(HitInfo, -1);

                        if (hitProperty != null)
                        {
                            BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, OwnerPlayer.GetTransform().position + new Vector3(0, 2.1f, 0));
                        }
                    }
                }
            }
        }
    }

}
