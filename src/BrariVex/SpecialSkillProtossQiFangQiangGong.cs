using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Protoss volley: the energy rifle fires VolleyCount homing energy bullets, one every
    /// m_DamageInterval seconds, fanned from -45 to +45 degrees around the aim and each homing on
    /// the enemy under the crosshair when there is one; each deals m_Damage (with the Protoss
    /// damage buffs). It needs the Protoss energy weapon in hand.
    /// </summary>
    public class SpecialSkillProtossQiFangQiangGong : Skill
    {
        private const int VolleyCount = 7;
        private const float FanAngle = 90.0f;
        private const float BulletSpeed = 30.0f;
        private const float BulletDuration = 3.0f;
        private const float AimAngle = 20.0f;
        private const float AimRange = 60.0f;

        private float m_fDamage;
        private float m_fInterval;
        private float m_fLastShotTime;
        private int m_iShots;

        public SpecialSkillProtossQiFangQiangGong(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fDamage = skill_info.m_Damage;
            m_fInterval = skill_info.m_DamageInterval > 0f ? skill_info.m_DamageInterval : 0.2f;
        }

        public override bool CanUse()
        {
            return base.CanUse() && !m_bStarted && m_Player.GetWeapon() is WeaponEnemyProtoss;
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
            }
        }

        protected override void Start()
        {
            base.Start();
            m_iShots = 0;
            // The first bullet leaves on the first update.
            m_fLastShotTime = -100f;
        }

        public override void Update(float delta_time)
        {
            if (!m_bStarted)
            {
                return;
            }
            WeaponEnemyProtoss weapon = m_Player.GetWeapon() as WeaponEnemyProtoss;
            // Dying or putting the rifle away ends the volley.
            if (m_iShots >= VolleyCount || weapon == null || m_Player.HP <= 0)
            {
                Stop();
            }
            else if (Time.time - m_fLastShotTime >= m_fInterval)
            {
                m_fLastShotTime = Time.time;
                Shoot(weapon, m_iShots);
                m_iShots++;
            }
        }

        private void Shoot(WeaponEnemyProtoss weapon, int index)
        {
            Transform trans = m_Player.GetTransform();
            Vector3 from = trans.position + trans.forward * 0.8f + new Vector3(0f, 1.5f, 0f);
            Vector3 aim = weapon.AimTargetPos - from;
            if (aim == Vector3.zero)
            {
                aim = trans.forward;
            }
            // Bullets 0..6 sweep from the left edge of the fan to the right: -45, -30, ... +45.
            float angle = -FanAngle * 0.5f + FanAngle * index / (VolleyCount - 1);
            Vector3 dir = (Quaternion.AngleAxis(angle, trans.up) * aim).normalized;

            WeaponHitInfo hitInfo = new WeaponHitInfo();
            hitInfo.weaponCategory = weapon.GetWeaponCategory();
            hitInfo.skillType = SkillType;
            hitInfo.skillLevel = SkillLevel;
            hitInfo.damage = m_fDamage;
            m_Player.HandleHitInfo(hitInfo);

            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + weapon.GetWeaponInfo().strWeaponBullet), from, Quaternion.LookRotation(dir)) as GameObject;
            WeaponBulletProtossScript bullet = obj.GetComponent<WeaponBulletProtossScript>();
            bullet.m_Weapon = weapon;
            bullet.Speed = BulletSpeed;
            bullet.MoveDir = dir;
            bullet.AttackRange = AimRange;
            bullet.Duration = BulletDuration;
            bullet.HitInfo = hitInfo;
            Player target = SkillHelper.FindAimedEnemy(m_Player, AimAngle, AimRange);
            bullet.TargetObject = target != null ? target.PlayerObject : null;
            bullet.Init();
        }
    }
}
