/*
 * Runs a held, timed volley of homing arrows. Pressing enters the strafe state, and releasing,
 * dying or passing StrafeTime ends it, while Update spaces the shots by the interval and
 * ShootArrow builds each arrow. Each arrow gets its own hit info and picks its target at the
 * moment it is fired, so a mark placed mid-strafe redirects the later arrows. Nothing here checks
 * for the master, so every copy of the player fires its own arrows.
 */
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Hunter's strafe: for StrafeTime seconds the hunter, in the strafe state, looses a homing
    /// arrow every m_DamageInterval seconds for m_Damage each (with the hunter's damage buffs).
    /// Arrows home on the marked player, else on the enemy under the crosshair, else fly to the
    /// aim point; an arrow striking its target heals the hunter by the damage.
    /// </summary>
    public class SpecialSkillHunterStrafe : Skill
    {
        private const float StrafeTime = 2.0f;
        private const float ArrowSpeed = 40.0f;
        private const float ArrowRange = 60.0f;
        private const float AimAngle = 15.0f;

        private float m_fDamage;
        private float m_fInterval;
        private float m_fLastArrowTime;
        private float ori_CDTime;

        public SpecialSkillHunterStrafe(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fDamage = skill_info.m_Damage;
            // A non-positive interval falls back to 0.25 s.
            m_fInterval = skill_info.m_DamageInterval > 0f ? skill_info.m_DamageInterval : 0.25f;
            ori_CDTime = skill_info.m_UseTimeInterval;
        }

        public override void KillCD()
        {
            base.KillCD();
            // The interval stays zero only until the next Start, which restores it from
            // ori_CDTime.
            m_UseTimeInterval = 0f;
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                GameApp.GetInstance().GetGameScene().GameUI.OnAutoStopSkillCD(SkillType);
            }
        }

        public override bool CanUse()
        {
            return base.CanUse() && !m_bStarted && !m_Player.Jump;
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        protected override void Start()
        {
            if (m_bStarted)
            {
                return;
            }
            base.Start();
            m_UseTimeInterval = ori_CDTime;
            // The first arrow leaves on the first update.
            m_fLastArrowTime = -100f;
            m_Player.SetState(m_Player.hunter_strafe_state_);
        }

        protected override void Stop()
        {
            if (!m_bStarted)
            {
                return;
            }
            base.Stop();
            // Idle replaces only the strafe state, leaving any state set meanwhile by other code.
            if (m_Player.GetState() == m_Player.hunter_strafe_state_)
            {
                m_Player.SetState(m_Player.IDLE_STATE);
            }
        }

        public override void Update(float delta_time)
        {
            if (!m_bStarted)
            {
                return;
            }
            // With the default 0.25 s interval and a 2 s strafe, this fires about eight or nine
            // arrows, and fewer when frames are long.
            if (m_Player.HP <= 0 || Time.time - m_LastStartTime > StrafeTime)
            {
                Stop();
            }
            else if (Time.time - m_fLastArrowTime >= m_fInterval)
            {
                m_fLastArrowTime = Time.time;
                ShootArrow();
            }
        }

        private void ShootArrow()
        {
            WeaponBase weapon = m_Player.GetWeapon() as WeaponBase;
            Transform trans = m_Player.GetTransform();
            Vector3 from = trans.position + trans.forward * 0.5f + new Vector3(0f, 1.5f, 0f);

            // A marked player that is dead or has no transform is passed over for the enemy within
            // 15 degrees and 60 units of the aim; target stays null when neither exists.
            Player target = m_Player.marked_player;
            if (target == null || target.HP <= 0 || target.GetTransform() == null)
            {
                target = SkillHelper.FindAimedEnemy(m_Player, AimAngle, ArrowRange);
            }
            // Arrows aim one unit above the target's position; with no target they head for the
            // weapon's aim point, or straight ahead without a weapon.
            Vector3 dir = target != null ? target.GetTransform().position + new Vector3(0f, 1f, 0f) - from
                : (weapon != null ? weapon.AimTargetPos - from : trans.forward);
            // Guards Normalize, which would leave a zero vector and give the arrow no direction.
            if (dir == Vector3.zero)
            {
                dir = trans.forward;
            }
            dir.Normalize();

            WeaponHitInfo hitInfo = new WeaponHitInfo();
            hitInfo.skillType = SkillType;
            hitInfo.skillLevel = SkillLevel;
            hitInfo.damage = m_fDamage;
            if (weapon != null)
            {
                hitInfo.weaponCategory = weapon.GetWeaponCategory();
            }
            // Each arrow gets a new hit info, passed through HandleHitInfo before the arrow takes
            // it.
            m_Player.HandleHitInfo(hitInfo);

            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/HunterStrafeArrow"), from, Quaternion.LookRotation(dir)) as GameObject;
            HunterArrowBulletScript arrow = obj.GetComponent<HunterArrowBulletScript>();
            if (arrow == null)
            {
                // The script is added when the prefab lacks it, so the fields below always have a
                // component to go to.
                arrow = obj.AddComponent<HunterArrowBulletScript>();
            }
            arrow.m_Weapon = weapon;
            arrow.MoveDir = dir;
            arrow.Speed = ArrowSpeed;
            arrow.AttackRange = ArrowRange;
            arrow.HitInfo = hitInfo;
            arrow.SetTargetPlayer(target);
            // Init runs last, after speed, range, hit info and target are all set.
            arrow.Init();
        }
    }
}
