/*
 * Drives a homing arrow that steers toward one assigned player each frame and, on reaching them,
 * applies the hit and adds the hit's damage to the shooter's health. SetTargetPlayer must be
 * called for homing to happen; with no target, or once the target's object is gone, the arrow
 * flies straight along MoveDir. In both cases it is destroyed once its flown distance passes
 * AttackRange.
 */
using UnityEngine;
using BrariVex;

public class HunterArrowBulletScript : WeaponBulletScript
{
    BrariVex.Player target_player_;
	
	public HunterArrowBulletScript ()
    {
	}

    public void SetTargetPlayer(BrariVex.Player player)
    {
        target_player_ = player;
    }

    public void HitTargetPlayer(BrariVex.Player hit_player)
    {
        // Heals only when the given player is the assigned target, adding the full damage from
        // m_WeaponHitInfo to the owner's HP, so a 30 damage hit gives the owner 30 HP.
        if(target_player_ != null && target_player_ == hit_player)
        {
            m_Weapon.GetWeaponOwner().GetOwnerPlayer().HP += m_WeaponHitInfo.damage;
        }
    }

    protected override void Update () 
	{            
        if(gameObject == null)
        {
            return;
        }

        if (target_player_ != null && target_player_.PlayerObject != null)
        {
            transform.Translate(transform.forward * flySpeed * Time.deltaTime, Space.World);
            // Aims at the target's position plus its up vector, one unit above its pivot, rather
            // than at its feet.
            Vector3 target_dir = Vector3.Normalize(target_player_.PlayerObject.transform.position + target_player_.PlayerObject.transform.up - transform.position);
            Vector3 axis = Vector3.Cross(transform.forward, target_dir);
            float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(target_dir, transform.forward), -1.0f, 1.0f)) * Mathf.Rad2Deg;
            // Turning by half the remaining angle each frame makes the arrow curve in instead of
            // snapping: a 60 degree offset becomes 30, then 15.
            transform.Rotate(axis, angle * 0.5f, Space.World);
            MoveDir = transform.forward;
            // The reach test ignores height, so only the horizontal XZ distance must fall under 1
            // unit.
            if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z), 
                new Vector2(target_player_.PlayerObject.transform.position.x, target_player_.PlayerObject.transform.position.z)) < 1.0f)
            {
                DestroyBullet();
                // The arrow is destroyed on every client, but damage and the owner's heal are
                // applied only where the owner's player is the master.
                if (GameApp.GetInstance().GetGameScene().IsMaster(m_Weapon.GetWeaponOwner().GetOwnerPlayer()))
                {
                    target_player_.NPlayerOnHitted(HitInfo);
                    BrariVex.PlayerHitProperty hitProperty = target_player_.OnHit(HitInfo, -1);
                    if (hitProperty != null)
                    {
                        GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, target_player_.GetTransform().position + new Vector3(0, 2.1f, 0));
                    }
                    //生命偷取
                    HitTargetPlayer(target_player_);
                }
            }
        }
        else
        {
            //子弹的位移
            transform.Translate(MoveDir * flySpeed * Time.deltaTime, Space.World);
        }
	
		//统计飞行通过的距离
		if(((Time.time - startTime) * flySpeed) > AttackRange)
		{
			// Distance flown is estimated as elapsed time times flySpeed; for example, a speed of
			// 20 for 3 seconds gives 60, which destroys the arrow when AttackRange is below 60.
			DestroyBullet();	
		}
	}
}
