/*
 * Plays a shield-building clip from the Sniper_Skill01 skill, stretched to m_BuildTime seconds,
 * while the weapon is hidden. The player can keep walking: the lower body switches between looping
 * run and idle clips as movement starts and stops, tracked by m_bMove. Holding fire leaves at once
 * for shoot or run-and-shoot. Otherwise the state ends after m_BuildTime into run or idle. OnExit
 * stops the build clip and shows the weapon again, whichever way the state ends.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerSniperShieldState : PlayerState
    {
        /// <summary>
        /// The last movement state seen; the lower-body clip is cross-faded only when this changes.
        /// </summary>
        private bool m_bMove;

        private float m_fBuildStartTime;

        private string m_BuildAnim = string.Empty;

        /// <summary>
        /// Build duration in seconds. OnEnter derives the clip speed from it, and OnUpdate waits on
        /// it.
        /// </summary>
        private float m_BuildTime = 2.5f;

        public PlayerSniperShieldState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            // The cast with as yields null for another skill type, which would throw at the
            // skill_anim_list read below. The skill must also have at least one clip name.
            SpecialSkillSniperShield specialSkillSniperShield = (this.m_player.GetSkill(Skill.enSkillType.Sniper_Skill01) as SpecialSkillSniperShield);
            // Both leg clips use CalcMoveSpeedAnimFac(WalkSpeed / 7.5) without the Avatar_015
            // reduction used elsewhere.
            float num = this.m_player.WalkSpeed / 7.5f;
            float num3 = this.m_player.CalcMoveSpeedAnimFac(num);
            bool isMove = this.m_player.IsMove;
            this.m_bMove = isMove;
            if (isMove)
            {
                string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].wrapMode = WrapMode.Loop;
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 0;
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3;
                this.m_player.AnimationCrossFade(text, WrapMode.Loop, 0.3f);
            }
            else
            {
                string text2 = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].wrapMode = WrapMode.Loop;
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].layer = 0;
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].speed = num3;
                this.m_player.AnimationCrossFade(text2, WrapMode.Loop, 0.3f);
            }
            this.m_BuildAnim = specialSkillSniperShield.skill_anim_list[0];
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_BuildAnim].wrapMode = WrapMode.Once;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_BuildAnim].layer = 4;
            // Clip length over 2.5 s. For example, a 5 s clip plays at 2 and a 1.25 s clip at 0.5,
            // so it always ends at m_BuildTime.
            float speed = this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_BuildAnim].length / this.m_BuildTime;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_BuildAnim].speed = speed;
            this.m_player.AnimationCrossFade(this.m_BuildAnim, WrapMode.Once, 0.3f);
            this.m_fBuildStartTime = Time.time;
            // Hidden for the whole state; OnExit calls SetActive(true).
            this.m_player.GetWeapon().SetActive(false);
        }

        protected override void OnExit()
        {
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>().Stop(this.m_BuildAnim);
            this.m_player.GetWeapon().SetActive(true);
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = this.m_player.IsFire;
            bool isMove = this.m_player.IsMove;
            // Moving applies (direction + gravity) scaled by deltaTime times WalkSpeed; standing
            // applies only gravity times deltaTime, not scaled by walk speed.
            if (isMove)
            {
                this.m_player.Move((this.m_player.MoveDirection + Physics.gravity) * (deltaTime * this.m_player.WalkSpeed));
            }
            else
            {
                this.m_player.Move(Physics.gravity * deltaTime);
            }
            if (this.m_bMove != isMove)
            {
                this.m_bMove = isMove;
                float num = this.m_player.WalkSpeed / 7.5f;
                float speed = this.m_player.CalcMoveSpeedAnimFac(num);
                if (isMove)
                {
                    string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].wrapMode = WrapMode.Loop;
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 0;
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = speed;
                    this.m_player.AnimationCrossFade(text, WrapMode.Loop, 0.3f);
                }
                else
                {
                    string text2 = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].wrapMode = WrapMode.Loop;
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].layer = 0;
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].speed = speed;
                    this.m_player.AnimationCrossFade(text2, WrapMode.Loop, 0.3f);
                }
            }
            // Without fire, the state waits out the full build time before returning to run or
            // idle.
            if (!isFire)
            {
                if (Time.time - this.m_fBuildStartTime >= this.m_BuildTime)
                {
                    if (isMove)
                    {
                        this.m_player.SetState(this.m_player.RUN_STATE);
                    }
                    else
                    {
                        this.m_player.SetState(this.m_player.IDLE_STATE);
                    }
                }
            }
            else
            {
                // Fire input leaves immediately, cutting the build short; OnExit then stops the
                // clip.
                if (isFire && !isMove)
                {
                    this.m_player.SetState(this.m_player.SHOOT_STATE);
                }
                else if (isFire && isMove)
                {
                    this.m_player.SetState(this.m_player.RUNSHOOT_STATE);
                }
            }
        }
    }
}
