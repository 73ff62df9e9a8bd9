/*
 * Drives firing while standing. On entry it prepares the fire clips and fits their timing to the
 * weapon's fire interval, going straight to reload if the weapon needs it. Each update moves the
 * character, then follows the weapon's cycle: reload when needed, fall back to idle clips once the
 * fire time or interval has passed, or fire a new shot when triggered. State changes from input
 * happen only while m_animIsFire is false, so a shot's clip runs for m_fireTime before the player
 * can switch. The timing fields and flow mirror the run-and-shoot state; the clips and the trigger
 * rule differ.
 */
using System;
using UnityEngine;

namespace BrariVex
{
    public class PlayerShootState : PlayerState
    {
        /// <summary>
        /// Weapon fire interval, one shot cycle in seconds.
        /// </summary>
        protected float m_totalTime;

        /// <summary>
        /// Fire clip length clamped to the range 0 to m_totalTime; the point in a cycle where the
        /// fire clip is stopped.
        /// </summary>
        protected float m_fireTime;

        protected float m_hitTime;

        /// <summary>
        /// Seconds since the last shot.
        /// </summary>
        protected float m_time;

        protected int m_count;

        protected bool m_updateFireFinish;

        protected string m_fireAnimation;

        /// <summary>
        /// True from a shot until its clip is stopped; it blocks input-driven state changes.
        /// </summary>
        protected bool m_animIsFire;

        public PlayerShootState(Player player) : base(player)
        {
        }

        /// <summary>
        /// Records whether the fire clip counts as playing, for OnUpdate and OnExit.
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
            // For Weapon_015, the upper-body run clip is stopped on entry.
            if (this.m_player.GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_015)
            {
                this.m_player.AnimationStop("Run01" + this.m_player.WeaponNameEnd + "_UpperBody");
            }
            string text = "Fire01" + this.m_player.WeaponNameEnd + "_LowerBody";
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 0;
            this.m_fireAnimation = "Fire01" + this.m_player.WeaponNameEnd + "_UpperBody";
            // Weapon_060 uses the upper-body idle clip as its fire clip.
            if (this.m_player.GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_060)
            {
                this.m_fireAnimation = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
            }
            this.m_totalTime = this.m_player.GetWeapon().GetFireIntervalTime();
            // For example, a 0.5 s interval with a 0.8 s clip gives 0.5, and with a 0.3 s clip
            // gives 0.3.
            this.m_fireTime = Mathf.Clamp(this.m_player.AnimationLength(this.m_fireAnimation), 0f, this.m_totalTime);
            this.m_hitTime = this.m_fireTime * this.m_player.GetWeapon().GetHitTimePer();
            this.m_time = 0f;
            this.m_updateFireFinish = false;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].wrapMode = WrapMode.Once;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].layer = 4;
            // A clip longer than the interval is sped up to fit, e.g. 0.8 s over 0.5 s plays at
            // 1.6.
            if (this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].length > this.m_totalTime)
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].speed = this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_fireAnimation].length / this.m_totalTime;
            }
            Weapon weapon = this.m_player.GetWeapon();
            if (weapon != null)
            {
                // Idle clips are cross-faded before any decision, so the standing pose is set even
                // if the state leaves at once.
                string actionName = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                this.m_player.AnimationCrossFade(actionName, WrapMode.Loop, 0.3f);
                string actionName2 = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
                this.m_player.AnimationCrossFade(actionName2, WrapMode.Loop, 0.3f);
                if (weapon.NeedReload())
                {
                    // The return skips setting FireSlowDown below.
                    this.m_player.SetState(this.m_player.RELOAD_STATE);
                    return;
                }
                // Between shots the idle clips stay; if the weapon is ready, the lower-body fire
                // clip starts looping instead.
                if (!weapon.CouldMakeNextShoot())
                {
                    string actionName3 = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                    this.m_player.AnimationCrossFade(actionName3, WrapMode.Loop, 0.3f);
                    string actionName4 = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
                    this.m_player.AnimationCrossFade(actionName4, WrapMode.Loop, 0.3f);
                }
                else
                {
                    this.m_player.AnimationCrossFade(text, WrapMode.Loop, 0.3f);
                }
            }
            this.m_player.FireSlowDown = true;
        }

        protected override void OnExit()
        {
            if (this.m_animIsFire)
            {
                this.SetFireAnim(false);
            }
            // StopFire is always called here, unlike the run-and-shoot state, which calls it only
            // when fire is released.
            this.m_player.StopFire();
            this.m_count = 0;
            this.m_player.FireSlowDown = false;
            // For Weapon_060 the fire clip is an upper-body idle clip, which is stopped explicitly
            // here.
            if (this.m_player.GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_060)
            {
                this.m_player.AnimationStop(this.m_fireAnimation);
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = this.m_player.IsFire;
            bool isMove = this.m_player.IsMove;
            Vector3 vector = this.m_player.MoveDirection;
            if (!this.m_player.Jump)
            {
                vector = this.m_player.MoveDirection + Physics.gravity;
                this.m_player.Move(vector * (deltaTime * this.m_player.WalkSpeed));
            }
            this.m_time += deltaTime;
            Weapon weapon = this.m_player.GetWeapon();
            if (weapon != null)
            {
                if (weapon.NeedReload())
                {
                    this.m_player.SetState(this.m_player.RELOAD_STATE);
                    // Returning skips the rotation and exit checks below for this update.
                    return;
                }
                // Same cooldown rule as run-and-shoot, but it falls back to the idle clips rather
                // than the run clip.
                if (!weapon.CouldMakeNextShoot())
                {
                    if (this.m_time < this.m_totalTime)
                    {
                        if (this.m_time >= this.m_fireTime && this.m_animIsFire)
                        {
                            this.m_player.AnimationStop(this.m_fireAnimation);
                            this.SetFireAnim(false);
                            string actionName = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                            this.m_player.AnimationCrossFade(actionName, WrapMode.Loop, 0.3f);
                            string actionName2 = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
                            this.m_player.AnimationCrossFade(actionName2, WrapMode.Loop, 0.3f);
                            if (weapon.NeedReload())
                            {
                                this.m_player.SetState(this.m_player.RELOAD_STATE);
                                return;
                            }
                        }
                    }
                    else if (this.m_animIsFire)
                    {
                        this.m_player.AnimationStop(this.m_fireAnimation);
                        this.SetFireAnim(false);
                        string actionName3 = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                        this.m_player.AnimationCrossFade(actionName3, WrapMode.Loop, 0.3f);
                        string actionName4 = "Idle01" + this.m_player.WeaponNameEnd + "_UpperBody";
                        this.m_player.AnimationCrossFade(actionName4, WrapMode.Loop, 0.3f);
                        if (weapon.NeedReload())
                        {
                            this.m_player.SetState(this.m_player.RELOAD_STATE);
                            return;
                        }
                    }
                }
                else
                {
                    // A shot fires if a knife use is pending (the flag is consumed here) or if
                    // fire is held without moving.
                    bool flag = false;
                    if (this.m_player.UsingKnifeWeapon)
                    {
                        this.m_player.UsingKnifeWeapon = false;
                        flag = true;
                    }
                    else if (isFire && !isMove)
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        this.m_player.Fire(deltaTime);
                        string text = this.m_fireAnimation;
                        if (this.m_player.GetWeapon().GetWeaponType() == WeaponType.Knife)
                        {
                            float secKillPercent = this.m_player.GetSecKillPercent();
                            // With a kill percentage p above 0, a random draw below p swaps in
                            // Fire02_Knife on layer 5. For example, p = 0.25 picks it on about one
                            // strike in four.
                            if (secKillPercent > 0f && UnityEngine.Random.Range(0f, 1f) < secKillPercent)
                            {
                                text = "Fire02_Knife";
                                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 5;
                            }
                        }
                        this.m_player.AnimationStop(this.m_fireAnimation);
                        // ClampForever holds the last frame until the cooldown branch stops the
                        // clip at m_fireTime.
                        this.m_player.AnimationPlay(text, WrapMode.ClampForever);
                        // The lower-body fire clip plays on layer 0 alongside the upper-body clip.
                        string text2 = "Fire01" + this.m_player.WeaponNameEnd + "_LowerBody";
                        this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].layer = 0;
                        this.m_player.AnimationPlay(text2, WrapMode.ClampForever);
                        this.m_time = 0f;
                        this.SetFireAnim(true);
                    }
                    else
                    {
                        this.SetFireAnim(false);
                    }
                }
            }
            this.m_player.PitchRotate();
            this.m_player.SyncPlayerRotation();
            // Fire without moving stays here; every other input combination leaves once no fire
            // clip is active.
            if (!this.m_animIsFire)
            {
                if (!isFire && !isMove)
                {
                    this.m_player.SetState(this.m_player.IDLE_STATE);
                }
                else if (isFire && isMove)
                {
                    this.m_player.SetState(this.m_player.RUNSHOOT_STATE);
                }
                else if (!isFire && isMove)
                {
                    this.m_player.SetState(this.m_player.RUN_STATE);
                }
            }
        }
    }
}
