/*
 * Implements the two firing states used with this weapon, one while moving and one while standing.
 * Each frame, if the weapon can fire and the input matches the state, it fires, restarts the
 * upper-body fire clip and the weapon's fire animation, and marks the clip as running. While the
 * weapon cools down, passing 68 percent of that clip swaps to a looping pre-fire clip and clears
 * the mark. A state hands off to idle, run or the other firing state only while the mark is clear.
 * Both set FireSlowDown on entry and clear it on exit.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// owner of shaped speed up skill
    /// </summary>
    public class PlayerRunAndShootState_Protoss : PlayerRunAndShootState
    {
        private float m_shootAnimTime;
        private float m_preShootAnimTime;

        private string m_shootAnim;
        private string m_preShootAnim;

        // Running animation for LowerBody
        private string m_runAnim_Lower;

        public PlayerRunAndShootState_Protoss(Player player) : base(player)
        {
            m_shootAnim = "Fire01_Protoss_UpperBody";
            m_preShootAnim = "PreFire01_Protoss_UpperBody";

            m_runAnim_Lower = "Run01_Protoss_LowerBody";
        }

        protected override void OnEnter()
        {
            SetFireAnim(false);

            // WalkSpeed is normalized against 7.5, so a walk speed of 7.5 gives 1 and 15 gives 2
            // before CalcMoveSpeedAnimFac turns it into the clip speed.
            float vaule = m_player.WalkSpeed / 7.5f;//这个速度可以为人物的速度
            float moveSpeedAnimFac = m_player.CalcMoveSpeedAnimFac(vaule);
            m_player.PlayerObject.GetComponent<Animation>()[m_runAnim_Lower].layer = 0;
            m_player.PlayerObject.GetComponent<Animation>()[m_runAnim_Lower].speed = moveSpeedAnimFac;

            // The fire clip is the starting value so that the 68 percent check can match the first
            // shot's clip.
            m_fireAnimation = m_shootAnim;

            m_player.PlayerObject.GetComponent<Animation>()[m_shootAnim].layer = 2;
            m_player.PlayerObject.GetComponent<Animation>()[m_preShootAnim].layer = 2;

            // Splits the weapon's fire interval two-thirds to the shot and one-third to the
            // pre-fire phase. An interval of 0.3 seconds gives 0.2 and 0.1.
            m_totalTime = m_player.GetWeapon().GetFireIntervalTime();
            m_shootAnimTime = m_totalTime * 0.6666667f;
            m_preShootAnimTime = m_totalTime * 0.33333334f;
            m_time = 0;

            // Stays on for the whole state and is cleared in OnExit.
            m_player.FireSlowDown = true;

            // Ninja Speed UP skill
            GameObject wingGO = m_player.GetPropsObject(Props.enPropsType.Prop_Ninja_Wing);
            if (wingGO != null)
            {
                // The wing prop's flag clip plays at double speed while running and shooting, and
                // is set back to 1 in OnExit.
                wingGO.transform.Find("role_021_flag").GetComponent<Animation>()["role_021_flag_idle"].speed = 2;
            }
        }

        protected override void OnExit()
        {
            ((WeaponEnemyProtoss)m_player.GetWeapon()).PlayIdleAnim();
            if (m_animIsFire)
            {
                SetFireAnim(false);
            }

            // StopFire is skipped when the exit happens with fire still held, as in the hand-off
            // to the standing shoot state.
            bool bFire = m_player.IsFire;
            if (!bFire)
            {
                m_player.StopFire();
            }

            m_player.FireSlowDown = false;

            // Ninja Speed UP skill
            GameObject wingGO = m_player.GetPropsObject(Props.enPropsType.Prop_Ninja_Wing);
            if (wingGO != null)
            {
                wingGO.transform.Find("role_021_flag").GetComponent<Animation>()["role_021_flag_idle"].speed = 1;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            Weapon weapon = m_player.GetWeapon();
            // Without a weapon the state does nothing this frame: no turning, movement or state
            // change.
            if (weapon == null)
            {
                return;
            }

            bool bFire = m_player.IsFire;
            bool bMove = m_player.IsMove;

            m_player.PitchRotate();
            m_player.SyncPlayerRotation();

            Vector3 vMoveDir = m_player.MoveDirection;
            // Gravity is added before multiplying by WalkSpeed. With gravity at -9.81 and
            // WalkSpeed 5, the downward part is about 49 units per second.
            if (!m_player.Jump)
            {
                vMoveDir = m_player.MoveDirection + Physics.gravity;
                m_player.Move(vMoveDir * deltaTime * m_player.WalkSpeed);
            }

            float vaule = m_player.WalkSpeed / 7.5f;//这个速度可以为人物的速度
            float moveSpeedAnimFac = m_player.CalcMoveSpeedAnimFac(vaule);
            // Layer and speed are reapplied every frame, so WalkSpeed changes during the state
            // reach the run clip.
            m_player.PlayerObject.GetComponent<Animation>()[m_runAnim_Lower].layer = 0;
            m_player.PlayerObject.GetComponent<Animation>()[m_runAnim_Lower].speed = moveSpeedAnimFac;

            if (!weapon.CouldMakeNextShoot())
            {
                // The fire-clip comparison stops this branch from repeating once the clip has been
                // switched to pre-fire.
                if (m_animIsFire && m_fireAnimation == m_shootAnim)
                {
                    if (AnimationUtil.IsPlayingAnimation(m_player.PlayerObject, m_shootAnim))
                    {
                        // At 68 percent the upper body cross-fades to the looping pre-fire clip.
                        // The method then returns early, skipping the m_time update and the
                        // hand-off for this frame.
                        if (AnimationUtil.IsAnimationPlayedPercentage(m_player.PlayerObject, m_shootAnim, 0.68f))//to prevent callback error
                        {
                            SetFireAnim(false);

                            m_fireAnimation = m_preShootAnim;
                            AnimationUtil.CrossAnimate(m_player.PlayerObject, m_fireAnimation, WrapMode.Loop);
                            ((WeaponEnemyProtoss)weapon).PlayIdleAnim();
                            return;
                        }
                    }
                }
            }
            else
            {
                // Firing here needs both fire and move. If either is missing, the mark clears and
                // the hand-off below picks the matching state.
                if (bFire && bMove)
                {
                    AnimationUtil.Stop(m_player.PlayerObject, m_shootAnim);
                    AnimationUtil.Stop(m_player.PlayerObject, m_preShootAnim);

                    m_player.Fire(deltaTime);
                    m_fireAnimation = m_shootAnim;
                    AnimationUtil.PlayAnimate(m_player.PlayerObject, m_fireAnimation, WrapMode.ClampForever);
                    // The run clip is only cross-faded in when it is not already playing, so a
                    // shot does not restart the legs.
                    if (!AnimationUtil.IsPlayingAnimation(m_player.PlayerObject, m_runAnim_Lower))
                    {
                        AnimationUtil.CrossAnimate(m_player.PlayerObject, m_runAnim_Lower, WrapMode.Loop, 0.3f);
                    }
                    ((WeaponEnemyProtoss)weapon).PlayFireAnim();
                    // m_time counts seconds since the last shot.
                    m_time = 0;
                    SetFireAnim(true);
                }
                else
                {
                    SetFireAnim(false);
                }
            }
            m_time += deltaTime;

            // Holding both fire and move stays in this state. The other three combinations leave,
            // and StopFire is called only where fire is released.
            if (!m_animIsFire)
            {
                if (!bFire && !bMove)
                {
                    m_player.StopFire();
                    m_player.SetState(m_player.IDLE_STATE);
                }
                else if (!bFire && bMove)
                {
                    m_player.StopFire();
                    m_player.SetState(m_player.RUN_STATE);
                }
                else if (bFire && !bMove)
                {
                    m_player.SetState(m_player.SHOOT_STATE);
                }
            }
        }
    }

    /// <summary>
    /// Standing version of the firing state. The lower body plays its own fire and pre-fire clips
    /// on layer 0 instead of the run clip, and the player is not moved.
    /// </summary>
    public class PlayerShootState_Protoss : PlayerShootState
    {
        private float m_shootAnimTime;
        private float m_preShootAnimTime;

        private string m_shootAnim;
        private string m_preShootAnim;

        private string m_shootAnim_Lower;
        private string m_preShootAnim_Lower;

        public PlayerShootState_Protoss(Player player) : base(player)
        {
            m_shootAnim = "Fire01_Protoss_UpperBody";
            m_preShootAnim = "PreFire01_Protoss_UpperBody";

            m_shootAnim_Lower = "Fire01_Protoss_LowerBody";
            m_preShootAnim_Lower = "PreFire01_Protoss_LowerBody";
        }

        protected override void OnEnter()
        {
            SetFireAnim(false);

            // The lower-body clips go on layer 0, under the upper-body clips on layer 2.
            m_player.PlayerObject.GetComponent<Animation>()[m_preShootAnim_Lower].layer = 0;
            m_player.PlayerObject.GetComponent<Animation>()[m_shootAnim_Lower].layer = 0;

            m_fireAnimation = m_shootAnim;

            m_player.PlayerObject.GetComponent<Animation>()[m_shootAnim].layer = 2;
            m_player.PlayerObject.GetComponent<Animation>()[m_preShootAnim].layer = 2;

            m_totalTime = m_player.GetWeapon().GetFireIntervalTime();
            m_shootAnimTime = m_totalTime * 0.6666667f;
            m_preShootAnimTime = m_totalTime * 0.33333334f;
            m_time = 0;

            m_player.FireSlowDown = true;
        }

        protected override void OnExit()
        {
            ((WeaponEnemyProtoss)m_player.GetWeapon()).PlayIdleAnim();
            // Unlike the moving version, StopFire below runs on every exit, whether or not fire is
            // still held.
            if (m_animIsFire)
            {
                SetFireAnim(false);
            }

            //bug 鬼符游戏开始，点击下屏幕，开枪es子弹一次，然后停止开枪很久还有子弹出来-  子弹一直打。
            m_player.StopFire();
            m_player.FireSlowDown = false;
        }

        protected override void OnUpdate(float deltaTime)
        {
            Weapon weapon = m_player.GetWeapon();
            if (weapon == null)
            {
                return;
            }

            bool bFire = m_player.IsFire;
            bool bMove = m_player.IsMove;

            if (!weapon.CouldMakeNextShoot())
            {
                if (m_animIsFire && m_fireAnimation == m_shootAnim)
                {
                    if (AnimationUtil.IsPlayingAnimation(m_player.PlayerObject, m_shootAnim))
                    {
                        if (AnimationUtil.IsAnimationPlayedPercentage(m_player.PlayerObject, m_shootAnim, 0.68f))//to prevent callback error
                        {
                            SetFireAnim(false);

                            m_fireAnimation = m_preShootAnim;
                            AnimationUtil.CrossAnimate(m_player.PlayerObject, m_fireAnimation, WrapMode.Loop);
                            // The lower body also moves to its looping pre-fire clip here, whereas
                            // in the moving state the legs keep running.
                            AnimationUtil.CrossAnimate(m_player.PlayerObject, m_preShootAnim_Lower, WrapMode.Loop);
                            ((WeaponEnemyProtoss)weapon).PlayIdleAnim();
                            return;
                        }
                    }
                }
            }
            else
            {
                if (bFire && !bMove)
                {
                    // Unlike the moving state, Stop is called without a clip name before the upper
                    // and lower fire clips are played.
                    AnimationUtil.Stop(m_player.PlayerObject);

                    m_player.Fire(deltaTime);
                    m_fireAnimation = m_shootAnim;
                    AnimationUtil.PlayAnimate(m_player.PlayerObject, m_fireAnimation, WrapMode.ClampForever);
                    AnimationUtil.PlayAnimate(m_player.PlayerObject, m_shootAnim_Lower, WrapMode.ClampForever);
                    ((WeaponEnemyProtoss)weapon).PlayFireAnim();
                    m_time = 0;
                    SetFireAnim(true);
                }
                else
                {
                    SetFireAnim(false);
                }
            }
            m_time += deltaTime;

            // Turning happens after the fire handling and is skipped on frames that returned early
            // above.
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();

            // Standing still with fire held stays in this state. The other combinations go to
            // idle, run-and-shoot or run.
            if (!m_animIsFire)
            {
                if (!bFire && !bMove)
                {
                    m_player.SetState(m_player.IDLE_STATE);
                }
                else if (bFire && bMove)
                {
                    m_player.SetState(m_player.RUNSHOOT_STATE);
                }
                else if (!bFire && bMove)
                {
                    m_player.SetState(m_player.RUN_STATE);
                }
            }
        }
    }
}
