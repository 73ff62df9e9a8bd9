/*
 * An enemy shotgun that spawns each bullet from the prefab named in the weapon info's
 * strWeaponBullet, under WeaponBullets, and restarts that bullet's particle system from a cleared
 * state.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemy055 : WeaponEnemyShotgun
{
    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);
    }

    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        GameObject objBullet = Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + m_WeaponInfo.strWeaponBullet), pos, rotation) as GameObject;

        ParticleSystem component = objBullet.GetComponent<ParticleSystem>();
        if (null != component)
        {
            component.Clear(true);
            component.enableEmission = true;
            component.Play(true);
        }

        return objBullet;
    }
}
