/*
 * Fires handgun bursts. The first shot loads a burst count from the owner, and each later update
 * fires again until the count runs out. A count of 3, for example, gives the first shot plus one
 * more on each of the next two updates.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemyHandgun : WeaponEnemyShootWeapon
{
    protected int m_CurShootBulletCount;
    protected override void OnDoFire(bool useScreenAimTarget = true)
    {
        base.OnDoFire(useScreenAimTarget);
        if (m_CurShootBulletCount <= 0 && m_weaponOwner != null)
        {
            m_CurShootBulletCount = m_weaponOwner.GetFireBulletCountOfHandGun();
        }
        m_CurShootBulletCount--;
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);

        if (m_CurShootBulletCount > 0)
        {
            OnDoFire(true);
        }
    }
}
