/*
 * Plain data holders for a player being hit and a player dying; all fields are public with
 * defaults, so callers set only what applies.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerHitProperty
    {
        public bool m_bEvasion = false;
        public float m_Damage = 0.0f;
        public bool m_bCrit = false;
        public bool m_bHeadShot = false;
        /// <summary>
        /// With no initializer this holds the enum's zero value.
        /// </summary>
        public WeaponCategory m_weaponCat;
        public bool m_bHitBeyondInvisible = false;
    }

    public class PlayerDeadProperty
    {
        public int m_iNetID = 0;
        public WeaponHitInfo.enHitBackType hitBackType = WeaponHitInfo.enHitBackType.HitBack_Normal;
        public Vector3 hitDir = Vector3.zero;
        public float hitBackDistance = 2f;
        /// <summary>
        /// Also left at the enum's zero value unless set.
        /// </summary>
        public WeaponCategory m_weaponCat;
        public bool m_bSeckill = false;
        public bool m_bCrit = false;
        public bool m_bHeadShot = false;
        public bool m_bDeadOnShield = false;
        public int m_AttackerID = 0;
    }
}
