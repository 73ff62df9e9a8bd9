/*
 * Drives a jump-and-glide move as a small step machine. Start pushes the player upward with a
 * decaying vertical speed, Gliding moves with input, GlidingShoot does the same while firing, and
 * Landing falls under the same boosted gravity until the character controller is grounded, then
 * switches to idle. OnUpdate turns the player each frame and calls the handler for curStep. Upper
 * and lower body clips are played separately, upper on layer 2 and lower on layer 0. For players
 * this client is not master of, network position updates are switched off during the climb and the
 * landing, and back on when gliding starts and on exit.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// owner of shaped add fly skill
    /// </summary>
    public class PlayerRollState_Protoss : PlayerRollState
    {
        private const string StartAnim = "JumpStar01_Protoss";
        private const string GlidingAnim = "JumpIdle01_Protoss";
        private const string LandingAnim = "JumpEnd01_Protoss";
        private const string ShootAnim = "Fire01_Protoss";
        private const string PreShootAnim = "PreFire01_Protoss";

        /// <summary>
        /// Phases of the jump. None is held outside the state, between OnExit and the next OnEnter.
        /// </summary>
        public enum Step
        { 
            None,
            Start,
            Gliding,
            Landing,
            GlidingShoot,
        }
        //CurStep 应该作为属性来设置才是，但遇到状态切换出现卡住问题， 为了找出这个设置代码位置， 所以先改为私有变量。
        private Step curStep;
        /// <summary>
        /// Initial upward speed in units per second; Step_Start shows how it decays.
        /// </summary>
        private const float YStartSpeed = 15.3f;//start Jump Up's init speed
        /// <summary>
        /// Vertical speed carried from Start into Landing. Gliding and GlidingShoot leave it
        /// untouched, so Landing begins from the slightly negative value left when the climb ended.
        /// </summary>
        private float YSpeed;
        /// <summary>
        /// True while a shot's fire clip is treated as running. GlidingShoot returns to Gliding
        /// only when this flag and the fire input are both false.
        /// </summary>
        private bool m_animIsFire = false;

        public PlayerRollState_Protoss(Player player) : base(player) 
        {
            curStep = Step.None;
        }

        /// <summary>
        /// Setting Landing through this property starts the landing clips and turns off network
        /// movement. Inside this class curStep is otherwise assigned directly and never to Landing,
        /// so the landing phase is entered only through this setter.
        /// </summary>
        public Step CurStep
        {
            get { return curStep; }
            set 
            { 
                curStep = value;
                if (curStep == Step.Landing)
                {
                    m_player.PlayerObject.GetComponent<Animation>()[LandingAnim + "_UpperBody"].layer = 2;
                    m_player.AnimationCrossFade(LandingAnim + "_UpperBody", WrapMode.ClampForever, 0.3f);
                    m_player.PlayerObject.GetComponent<Animation>()[LandingAnim + "_LowerBody"].layer = 0;
                    m_player.AnimationCrossFade(LandingAnim + "_LowerBody", WrapMode.ClampForever, 0.3f);

                    //离座接收位移
                    ReceiveNetworkTransform(false);
                }
            }
        }

        private void SetFireAnim(bool bFire)
        {
            m_animIsFire = bFire;
        }

        protected override void OnEnter()
        {
            // Set directly rather than through CurStep, so no landing side effects run.
            curStep = Step.Start;

            YSpeed = YStartSpeed;

            m_player.PlayerObject.GetComponent<Animation>()[StartAnim + "_UpperBody"].layer = 2;
            m_player.AnimationCrossFade(StartAnim + "_UpperBody", WrapMode.ClampForever, 0.3f);
            m_player.PlayerObject.GetComponent<Animation>()[StartAnim + "_LowerBody"].layer = 0;
            m_player.AnimationCrossFade(StartAnim + "_LowerBody", WrapMode.ClampForever, 0.3f);

            //离座接收位移
            ReceiveNetworkTransform(false);
        }

        protected override void OnExit()
        {
            curStep = Step.None;
            ReceiveNetworkTransform(true);
        }

        protected override void OnUpdate(float deltaTime)
        {
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();

            if (curStep == Step.Start)
            {
                Step_Start(deltaTime);
            }
            else if (curStep == Step.Gliding)
            {
                Step_Gliding(deltaTime);
            }
            else if (curStep == Step.GlidingShoot)
            {
                Step_GlidingShoot(deltaTime);
            }
            else if (curStep == Step.Landing)
            {
                Step_Landing(deltaTime);
            }
        }

        private void Step_Start(float deltaTime)
        {
            m_player.Move(new Vector3(0f, YSpeed, 0f) * deltaTime);

            float JumpGravity = 2.5f;
            // Gravity is scaled by 2.5. With gravity at -9.81 that removes about 24.5 units per
            // second each second, so 15.3 reaches zero after roughly 0.62 seconds.
            YSpeed += Physics.gravity.y * deltaTime * JumpGravity;
            // Once the speed turns negative the climb ends at its peak: the gliding clips loop and
            // network movement is turned back on.
            if (YSpeed < 0)
            {
                curStep = Step.Gliding;
                m_player.PlayerObject.GetComponent<Animation>()[GlidingAnim + "_UpperBody"].layer = 2;
                m_player.AnimationCrossFade(GlidingAnim + "_UpperBody", WrapMode.Loop, 0.3f);
                m_player.PlayerObject.GetComponent<Animation>()[GlidingAnim + "_LowerBody"].layer = 0;
                m_player.AnimationCrossFade(GlidingAnim + "_LowerBody", WrapMode.Loop, 0.3f);

                ReceiveNetworkTransform(true);
            }
        }

        private void Step_Gliding(float deltaTime)
        {
            // No YSpeed or gravity is added here, unlike Start and Landing.
            Vector3 vMoveDir = m_player.MoveDirection * m_player.WalkSpeed;
            m_player.Move(vMoveDir * deltaTime);

            if (m_player.IsFire)
            {
                curStep = Step.GlidingShoot;
                // FireSlowDown is set on entering the shooting sub-step and cleared when it
                // returns to Gliding.
                m_player.FireSlowDown = true;
            }
        }

        private void Step_GlidingShoot(float deltaTime)
        {
            Vector3 vMoveDir = m_player.MoveDirection * m_player.WalkSpeed;
            m_player.Move(vMoveDir * deltaTime);

            Weapon weapon = m_player.GetWeapon();
            // A shot is taken only when the weapon allows the next one. Both upper-body fire clips
            // are stopped before the fire clip is played again.
            if (weapon.CouldMakeNextShoot())
            {
                if (m_player.IsFire)
                {
                    m_player.AnimationStop(ShootAnim + "_UpperBody");
                    m_player.AnimationStop(PreShootAnim + "_UpperBody");

                    m_player.Fire(deltaTime);
                    m_player.PlayAnim(ShootAnim + "_UpperBody", WrapMode.ClampForever);
                    ((WeaponEnemyProtoss)weapon).PlayFireAnim();
                    SetFireAnim(true);
                }
                else
                {
                    SetFireAnim(false);
                }
            }
            else
            {
                if (m_animIsFire)
                {
                    if (AnimationUtil.IsPlayingAnimation(m_player.PlayerObject, ShootAnim + "_UpperBody"))
                    {
                        // While the weapon cools down, once the fire clip passes 68 percent the
                        // upper body falls back to the looping pre-fire clip and the flag clears.
                        // This lets the stop check below run.
                        if (AnimationUtil.IsAnimationPlayedPercentage(m_player.PlayerObject, ShootAnim + "_UpperBody", 0.68f))
                        {
                            SetFireAnim(false);

                            m_player.PlayerObject.GetComponent<Animation>()[PreShootAnim + "_UpperBody"].layer = 2;
                            m_player.AnimationCrossFade(PreShootAnim + "_UpperBody", WrapMode.Loop, 0.3f);

                            ((WeaponEnemyProtoss)weapon).PlayIdleAnim();
                        }
                    }
                }
            }

            // Leaving shooting needs both the clip flag and the fire input off. Then firing stops
            // and only the upper body cross-fades to gliding, since this sub-step never changed
            // the lower body clip.
            if (!m_animIsFire && !m_player.IsFire)//停止
            {
                m_player.FireSlowDown = false;
                m_player.StopFire();
                curStep = Step.Gliding;
                m_player.PlayerObject.GetComponent<Animation>()[GlidingAnim + "_UpperBody"].layer = 2;
                m_player.AnimationCrossFade(GlidingAnim + "_UpperBody", WrapMode.Loop, 0.3f);
            }
        }

        private void Step_Landing(float deltaTime)
        {
            m_player.Move(new Vector3(0f, YSpeed, 0f) * deltaTime);

            float JumpGravity = 2.5f;
            YSpeed += Physics.gravity.y * deltaTime * JumpGravity;
            // CharacterController.isGrounded reflects the Move call just made, so landing resolves
            // on the frame the move reaches the ground.
            if (m_player.GetCharacterController().isGrounded)
            {
                m_player.SetState(m_player.IDLE_STATE);
            }
        }

        private void ReceiveNetworkTransform(bool enable)
        {
            // Only applies to players this client is not master of; the master's movement is never
            // switched here.
            if (!GameApp.GetInstance().GetGameScene().IsMaster(m_player))
            {
                NetworkTransformReceiver receiver = m_player.PlayerObject.GetComponent<NetworkTransformReceiver>();
                if (receiver != null)
                {
                    receiver.SetReceive(enable);
                    // SetMoveFromNetwork is toggled only when the receiver component exists.
                    m_player.SetMoveFromNetwork(enable);
                }

                if (enable)
                {
                    // Held waypoints are cleared only when receiving is turned back on, not when
                    // it is turned off.
                    NetworkTransformInterpolation networkTransformInterpolation = (NetworkTransformInterpolation)m_player.PlayerObject.GetComponent(typeof(NetworkTransformInterpolation));
                    if (networkTransformInterpolation != null)
                    {
                        networkTransformInterpolation.ClearWaypoints();
                    }
                }
            }
        }
    }

}
