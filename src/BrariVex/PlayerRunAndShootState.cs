/*
 * Drives firing while moving. On entry it loops the lower-body run clip at a speed derived from
 * walk speed and fits the upper-body fire clip into the weapon's fire interval. Each update moves
 * the character, refreshes the run clip speed, then asks the weapon whether it needs a reload, is
 * still between shots, or can shoot again. A shot plays the fire clip and sets m_animIsFire. State
 * changes from fire and move input happen only while m_animIsFire is false, so that flag links the
 * firing cycle to the exits.
 */
using System;
using UnityEngine;

namespace BrariVex
{
    public class PlayerRunAndShootState : PlayerState
    {
        /// <summary>
        /// Weapon fire interval, the length of one shot cycle in seconds.
        /// </summary>
        protected float m_totalTime;

        /// <summary>
        /// Fire clip length clamped into the range 0 to m_totalTime. After this much time within a
        /// cycle, the fire clip is stopped.
        /// </summary>
        protected float m_fireTime;

        protected float m_hitTime;

        /// <summary>
        /// Seconds since the last shot, reset to 0 by each shot.
        /// </summary>
        protected float m_time;

        protected int m_count;

        private bool m_updateFireFinish;

        protected string m_fireAnimation;

        /// <summary>
        /// True from a shot until its fire clip is stopped. While true, OnUpdate does not switch
        /// states on input.
        /// </summary>
        protected bool m_animIsFire;

        public PlayerRunAndShootState(Player player) : base(player)
        {
        }

        /// <summary>
        /// Records whether the fire clip counts as playing. This flag is what OnUpdate and OnExit
        /// read.
        /// </summary>
        protected void SetFireAnim(bool bFire)
        {
            if (this.m_animIsFire != bFire)
            {
            }
            this.m_animIsFire = bFire;
        }

        protected override void OnEnter()
        {
            // For Weapon_015, the upper-body run clip is replaced with a looping upper-body idle
            // clip on layer 2.
            if (this.m_player.GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_015)
            {
                this.m_player.AnimationStop("Run01" + this.m_player.WeaponNameEnd + "_UpperBody");
                string actionName = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[actionName].layer = 2;
                this.m_player.PlayAnim(actionName, WrapMode.Loop);
            }
            // The speed factor is WalkSpeed / 7.5 passed through CalcMoveSpeedAnimFac. For
            // example, a WalkSpeed of 15 passes in 2. Avatar_015 plays the legs at three quarters
            // of the factor.
            float num = this.m_player.WalkSpeed / 7.5f;
            float num2 = this.m_player.CalcMoveSpeedAnimFac(num);
            string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].wrapMode = WrapMode.Loop;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 0;
            if (this.m_player.GetAvatar().AvtType == Avatar.AvatarType.Avatar_015)
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num2 * 0.75f;
            }
            else
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num2;
            }
            this.m_player.AnimationCrossFade(text, WrapMode.Loop, 0.3f);
            this.m_fireAnimation = "Fire01" + this.m_player.WeaponNameEnd + "_UpperBody";
            // Weapon_060 uses the upper-body idle clip in place of a fire clip.
            if (this.m_player.GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_060)
            {
                this.m_fireAnimation = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
            }
            this.m_totalTime = this.m_player.GetWeapon().GetFireIntervalTime();
            // For example, with a 0.5 s interval, a 0.8 s clip gives m_fireTime 0.5, while a 0.3 s
            // clip gives 0.3.
            this.m_fireTime = Mathf.Clamp(this.m_player.AnimationLength(this.m_fireAnimation), 0f, this.m_totalTime);
            // Fire time scaled by the weapon's hit-time fraction, e.g. 0.4 s times 0.5 is 0.2 s.
            this.m_hitTime = this.m_fireTime * this.m_player.GetWeapon().GetHitTimePer();
            this.m_time = 0f;
            this.m_updateFireFinish = false;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].layer = 4;
            // Only a clip longer than the interval is sped up. For example, a 0.8 s clip with a
            // 0.5 s interval plays at 1.6, so it fits in one cycle.
            if (this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].length > this.m_totalTime)
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].speed = this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].length / this.m_totalTime;
            }
            this.m_player.FireSlowDown = true;
            // The ninja-wing flag idle clip plays at double speed while in this state and is set
            // back to 1 in OnExit.
            GameObject propsObject = this.m_player.GetPropsObject(Props.enPropsType.Prop_Ninja_Wing);
            if (propsObject != null)
            {
                propsObject.transform.Find("role_021_flag").GetComponent<UnityEngine.Animation>()["role_021_flag_idle"].speed = 2f;
            }
        }

        protected override void OnExit()
        {
            if (this.m_animIsFire)
            {
                this.SetFireAnim(false);
            }
            bool isFire = this.m_player.IsFire;
            // StopFire runs only when fire is released; with fire still held, firing is left to
            // whichever state comes next.
            if (!isFire)
            {
                this.m_player.StopFire();
            }
            this.m_player.FireSlowDown = false;
            GameObject propsObject = this.m_player.GetPropsObject(Props.enPropsType.Prop_Ninja_Wing);
            if (propsObject != null)
            {
                propsObject.transform.Find("role_021_flag").GetComponent<UnityEngine.Animation>()["role_021_flag_idle"].speed = 1f;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = this.m_player.IsFire;
            bool isMove = this.m_player.IsMove;
            this.m_player.PitchRotate();
            this.m_player.SyncPlayerRotation();
            Vector3 vector = this.m_player.MoveDirection;
            if (!this.m_player.Jump)
            {
                vector = this.m_player.MoveDirection + Physics.gravity;
                this.m_player.Move(vector * (deltaTime * this.m_player.WalkSpeed));
            }
            // Recomputed every update, so a change in WalkSpeed shows up in the run clip at once.
            float num = this.m_player.WalkSpeed / 7.5f;
            float num3 = this.m_player.CalcMoveSpeedAnimFac(num);
            string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
            if (this.m_player.GetAvatar().AvtType == Avatar.AvatarType.Avatar_015)
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3 * 0.75f;
            }
            else
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3;
            }
            this.m_time += deltaTime;
            Weapon weapon = this.m_player.GetWeapon();
            if (weapon != null)
            {
                // There is no return after this SetState, so the exit checks at the end of the
                // update still run in the same call.
                if (weapon.NeedReload())
                {
                    this.m_player.SetState(this.m_player.RELOAD_STATE);
                }
                else if (!weapon.CouldMakeNextShoot())
                {
                    if (this.m_time < this.m_totalTime)
                    {
                        if (this.m_time >= this.m_fireTime && this.m_animIsFire)
                        {
                            this.m_player.AnimationStop(this.m_fireAnimation);
                            this.SetFireAnim(false);
                            string text2 = "Run01" + this.m_player.WeaponNameEnd + "_UpperBody";
                            if (this.m_player.IsPlayingAnimation(text2))
                            {
                                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].speed = num3;
                            }
                            if (weapon.NeedReload())
                            {
                                this.m_player.SetState(this.m_player.RELOAD_STATE);
                            }
                        }
                    }
                    else if (this.m_animIsFire)
                    {
                        this.m_player.AnimationStop(this.m_fireAnimation);
                        this.SetFireAnim(false);
                        string text3 = "Run01" + this.m_player.WeaponNameEnd + "_UpperBody";
                        if (this.m_player.IsPlayingAnimation(text3))
                        {
                            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text3].speed = num3;
                        }
                        if (weapon.NeedReload())
                        {
                            this.m_player.SetState(this.m_player.RELOAD_STATE);
                        }
                    }
                }
                else
                {
                    // A shot fires if a knife use is pending (the flag is consumed here) or if
                    // fire and move are both held.
                    bool flag = false;
                    if (this.m_player.UsingKnifeWeapon)
                    {
                        this.m_player.UsingKnifeWeapon = false;
                        flag = true;
                    }
                    else if (isFire && isMove)
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        this.m_time = 0f;
                        this.SetFireAnim(true);
                        this.m_player.Fire(deltaTime);
                        string text4 = this.m_fireAnimation;
                        if (this.m_player.GetWeapon().GetWeaponType() == WeaponType.Knife)
                        {
                            // With a kill percentage p above 0, Random.Range(0, 1) < p picks
                            // Fire02_Knife on layer 5. For example, p = 0.25 picks it on about one
                            // knife strike in four.
                            float secKillPercent = this.m_player.GetSecKillPercent();
                            if (secKillPercent > 0f && UnityEngine.Random.Range(0f, 1f) < secKillPercent)
                            {
                                text4 = "Fire02_Knife";
                                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text4].layer = 5;
                            }
                        }
                        // The standard fire clip is stopped first, so the chosen clip plays from
                        // its start.
                        this.m_player.AnimationStop(this.m_fireAnimation);
                        this.m_player.AnimationPlay(text4, WrapMode.Once);
                        this.m_time = 0f;
                        this.SetFireAnim(true);
                    }
                    else
                    {
                        // The weapon is ready but nothing triggered a shot, so the flag is cleared
                        // and the exits below can run.
                        this.SetFireAnim(false);
                    }
                }
            }
            // Holding both fire and move keeps this state; any other input leaves it, with
            // StopFire called when fire is released.
            if (!this.m_animIsFire)
            {
                if (!isFire && !isMove)
                {
                    this.m_player.StopFire();
                    this.m_player.SetState(this.m_player.IDLE_STATE);
                }
                else if (!isFire && isMove)
                {
                    this.m_player.StopFire();
                    this.m_player.SetState(this.m_player.RUN_STATE);
                }
                else if (isFire && !isMove)
                {
                    this.m_player.SetState(this.m_player.SHOOT_STATE);
                }
            }
        }
    }
}
