/*
 * Drives the player while the automatic-fire skill plays its build animation. On entry it loops a
 * lower-body run or idle clip, plays the skill's first animation once on layer 4, records that
 * clip's length and start time, and hides the weapon. Each update moves the player and swaps the
 * lower-body clip when movement starts or stops. Pressing fire leaves the state at once for
 * shooting or run-shooting; otherwise it returns to run or idle only after the build clip's length
 * has passed. Exit shows the weapon again and stops the build clip.
 */
using System;
using UnityEngine;

namespace BrariVex
{
    public class PlayerAutomaticFireState : PlayerState
    {
        string m_BuildAnim = string.Empty;
        bool m_bMove;

        /// <summary>
        /// OnEnter overwrites this with the build clip's length whenever the skill is found, so the
        /// 3.5 default only holds until then.
        /// </summary>
        float m_BuildTime = 3.5f; // 建造需要的时间
        float m_fBuildStartTime;  // 建造开始的时间

        public PlayerAutomaticFireState(Player player) : base(player) { }

        protected override void OnEnter()
        {
            SkillAutomaticFire skill = m_player.GetSkill(Skill.enSkillType.Skill_AutomaticFire) as SkillAutomaticFire;

            if (null != skill)
            {
                // WalkSpeed is divided by 7.5 before conversion, so a walk speed of 7.5 hands 1.0
                // to CalcMoveSpeedAnimFac and 15 hands it 2.0.
                float moveSpeed = m_player.WalkSpeed / 7.5f;
                float moveSpeedAnimFac = 1.0f;
                moveSpeedAnimFac = m_player.CalcMoveSpeedAnimFac(moveSpeed);

                // Caches the movement flag so that OnUpdate crossfades the lower body only when
                // this value changes.
                m_bMove = m_player.IsMove;
                if (m_bMove)
                {
                    String LowAnimName = "Run01" + m_player.WeaponNameEnd + "_LowerBody";
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].wrapMode = WrapMode.Loop;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].layer = 0;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].speed = moveSpeedAnimFac;
                    m_player.AnimationCrossFade(LowAnimName, WrapMode.Loop, 0.3f);
                }
                else
                {
                    String LowAnimName = "Idle01" + m_player.WeaponNameEnd + "_LowerBody";
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].wrapMode = WrapMode.Loop;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].layer = 0;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].speed = moveSpeedAnimFac;
                    m_player.AnimationCrossFade(LowAnimName, WrapMode.Loop, 0.3f);
                }

                

                // Layer 4 sits above the layer-0 lower-body loop, so Unity's layer priority lets
                // the build clip override what it animates while the legs keep cycling.
                m_BuildAnim = skill.skill_anim_list[0];
                m_player.PlayerObject.GetComponent<Animation>()[m_BuildAnim].layer = 4;
                m_player.AnimationCrossFade(m_BuildAnim, WrapMode.Once, 0.3f);
                // The clip length becomes the timeout that OnUpdate compares against the elapsed
                // time since entry.
                m_BuildTime = m_player.PlayerObject.GetComponent<Animation>()[m_BuildAnim].length;
                m_fBuildStartTime = Time.time;

                // The weapon stays hidden until OnExit, whichever state follows.
                m_player.GetWeapon().SetActive(false);
            }
            else
            {
            }
        }

        protected override void OnExit()
        {
            // Runs on every exit, even when OnEnter found no skill and never hid the weapon.
            m_player.GetWeapon().SetActive(true);

            m_player.PlayerObject.GetComponent<Animation>().Stop(m_BuildAnim);
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = m_player.IsFire;
            bool isMove = m_player.IsMove;

            if (isMove)
            {
                // Gravity is added to the direction before the WalkSpeed scale, so the downward
                // pull also grows with walk speed; standing still applies plain gravity per
                // second.
                m_player.Move((m_player.MoveDirection + Physics.gravity) * deltaTime * m_player.WalkSpeed);
            }
            else
            {
                m_player.Move(Physics.gravity * deltaTime);
            }

            // Same clip setup as OnEnter, repeated only on a start/stop transition so a running
            // loop isn't restarted every frame.
            if (m_bMove != isMove)
            {
                m_bMove = isMove;

                float moveSpeed = m_player.WalkSpeed / 7.5f;
                float moveSpeedAnimFac = 1.0f;
                moveSpeedAnimFac = m_player.CalcMoveSpeedAnimFac(moveSpeed);

                if (isMove)
                {
                    String LowAnimName = "Run01" + m_player.WeaponNameEnd + "_LowerBody";
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].wrapMode = WrapMode.Loop;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].layer = 0;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].speed = moveSpeedAnimFac;
                    m_player.AnimationCrossFade(LowAnimName, WrapMode.Loop, 0.3f);
                }
                else
                {
                    String LowAnimName = "Idle01" + m_player.WeaponNameEnd + "_LowerBody";
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].wrapMode = WrapMode.Loop;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].layer = 0;
                    m_player.PlayerObject.GetComponent<Animation>()[LowAnimName].speed = moveSpeedAnimFac;
                    m_player.AnimationCrossFade(LowAnimName, WrapMode.Loop, 0.3f);
                }
            }

            // Without fire input, the state ends only once the build clip has had its full length,
            // e.g. 2 s after entry for a 2 s clip.
            if (!isFire)
            {
                if (Time.time - m_fBuildStartTime >= m_BuildTime)
                {
                    if (isMove)
                        m_player.SetState(m_player.RUN_STATE);
                    else
                        m_player.SetState(m_player.IDLE_STATE);
                }
            }
            else
            {
                // Fire input takes priority over the build timer and switches state immediately.
                if (isFire && !isMove) //原地射击
                {
                    m_player.SetState(m_player.SHOOT_STATE);
                }
                else if (isFire && isMove) //移动射击
                {
                    m_player.SetState(m_player.RUNSHOOT_STATE);
                }
            }
        }
    }
}
