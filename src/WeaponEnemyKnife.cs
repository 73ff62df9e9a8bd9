/*
 * A melee enemy weapon with no projectile and no hit particle. Its readiness depends on a time
 * interval alone, and it calls Reload after each start and each swing.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemyKnife : WeaponEnemy
{
    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);
        // A very large ammo count, so melee attacks do not run out.
        m_ammoCurrentAmount = 100000000;//Melee attack
        SetHitTimePer(0.3f);
    }

    public override bool NeedReload()
    {
        return false;
    }

    #region IWeapon Members

    public override bool CouldMakeNextShoot()
    {
        bool bVal = false;
        // Ready only once strictly more than m_intervalTime seconds have passed since the last
        // attack. Ammo is not checked here.
        if (Time.time - m_LastFireTime > m_intervalTime)
        {
            bVal = true;
        }

        return bVal;
    }

    protected override void OnStartFire(bool useScreenAimTarget = true)
    {
        base.OnStartFire(useScreenAimTarget);

        Reload();
    }
    protected override void OnDoFire(bool useScreenAimTarget = true)
    {
        base.OnDoFire(useScreenAimTarget);
        Reload();
    }

    #endregion

    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        return null;
    }

    public override GameObject CreateBulletHitParticle(Vector3 pos)
    {
        return null;
    }
}
