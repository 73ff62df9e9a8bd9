/*
 * Two enemy submachine guns. WeaponEnemy050 counts the shots fired since fire last started or
 * stopped, and raises its damage by 5% for each shot of that burst. WeaponEnemy057 looks up a
 * laser line child under its fire point during Initialize.
 */
using UnityEngine;

namespace BrariVex
{    
    public class WeaponEnemy050 : WeaponEnemySubmachineGun
    {
        private int m_FireContinuousCounter = 0;

        protected override void OnStartFire(bool useScreenAimTarget = true)
        {
            m_FireContinuousCounter = 0;
        }

        protected override void OnStopFire()
        {
            m_FireContinuousCounter = 0;
        }

        protected override void OnDoFire(bool useScreenAimTarget = true)
        {
            base.OnDoFire(useScreenAimTarget);
            m_FireContinuousCounter++;
        }

        public override float GetAttrDMG()
        {
            float damage = base.GetAttrDMG();
            // After 4 shots in a burst the factor is 1 + 0.05 * 4 = 1.2, so a base damage of 10
            // reads as 12.
            damage *= (1f + 0.05f * m_FireContinuousCounter);
            return damage;
        }
    }

    public class WeaponEnemy057 : WeaponEnemySubmachineGun
    {
        private GameObject m_LaserLineObj;

        public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
        {
            base.Initialize(prefab, weaponInfo);
            // Initialize needs this child path to exist in the weapon object.
            m_LaserLineObj = m_gameObject.transform.Find("Bone_Weapon/FirePoint/LaserLine").gameObject;
            LogMgr.Log((object)("WeaponEnemy057.Initialize()"));
        }

        public override void OnBulletHit(Vector3 hitPos, int layerMask, SceneHitParticleManager.enSceneHitParticleType hitParticleType)
        {

            base.OnBulletHit(hitPos, layerMask, hitParticleType);
        }
    }

}
