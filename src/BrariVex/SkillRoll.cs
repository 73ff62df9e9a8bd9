/*
 * Drives a short jumping roll. Start records the start position, sets a horizontal speed of 3
 * units per second along the move direction or, with no input, the facing, and an upward speed of
 * 15.3. It also marks the player as jumping and hides the shadow. Each Update while started
 * applies tripled gravity to the vertical speed and moves the player by the combined velocity.
 * Once the character controller is grounded more than 0.1 seconds after start, the roll switches
 * to the landing state and stops. Stop clears the jump flag and shows the shadow again, and a dead
 * player stops the roll at once.
 */
using UnityEngine;


namespace BrariVex
{
    public class SkillRoll : Skill
    {
        /// <summary>
        /// Highest rise above the start position seen during this roll; reset to 0 by Start.
        /// </summary>
        protected float m_MaxHeight;
        /// <summary>
        /// Set on the first update where the player's height drops, meaning the peak has passed.
        /// </summary>
        protected bool m_bArriveTop;
        protected bool m_bMove;
        protected bool isProtossSkillRoll;

        //速度
        protected float m_fJumpDistance = 3.0f;
        
        // character controller y 方向初速度， 实际上跳跃方向为正y轴
        protected float m_fCharControllerYStartSpeed = 15.3f;
        protected float m_fCharControllerYSpeed = 10.0f;
        protected Vector3 m_v3JumpDirection = Vector3.zero;
        protected Vector3 m_StartPos = Vector3.zero;
        /// <summary>
        /// Hold time after the peak, and the Time.time the peak was reached (-1 until then).
        /// </summary>
        protected float m_fArriveTopKeepTime = 2.0f;
        protected float m_fArriveTopStartTime = -1;
        /// <summary>
        /// Position at the previous update, used to detect the first descent.
        /// </summary>
        protected Vector3 m_v3LastPos = Vector3.zero;

        public SkillRoll(Skill.SkillInfo skill_info) : base(skill_info)
        {
            // Replaces the inherited animation list with the lower and upper body roll animations.
            this.skill_anim_list.Clear();
            this.skill_anim_list.Add("JumpStar01_HandGun_LowerBody");
            this.skill_anim_list.Add("JumpStar01_HandGun_UpperBody");
        }

        /// <summary>
        /// Starts from the base result; an active roll, an active snowman skill whose UnlockLimit
        /// is false, or an ice gun freeze each force it to false.
        /// </summary>
        public override bool CanUse()
        {
            bool ret = base.CanUse();

            if (m_bStarted)
            {
                ret = false;
            }

            Skill snowManSkill = m_Player.GetSkill(Skill.enSkillType.Skill_SnowMan);
            if (null != snowManSkill && snowManSkill.Started)
            {
                if (!(snowManSkill as SpecialSkillSnowMan).UnlockLimit())
                {
                    ret = false;
                }
            }

            // 被冰冻枪控制时无法滚
            if (m_Player.CheckFreezedByIceGun())
            {
                ret = false;
            }

            return ret;
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                this.Start();                
                this.m_Player.SetState(this.m_Player.ROLL_STATE);
            }
        }
        
        protected override void Start()
        {            
            base.Start();

            this.m_StartPos = this.m_Player.GetTransform().position;
            this.m_MaxHeight = 0.0f;
            this.m_bArriveTop = false;
            this.m_bMove = true;
            this.m_v3LastPos = this.m_Player.GetTransform().position;
            // Direction is normalized, then scaled to the jump speed, e.g. (2,0,0) becomes
            // (3,0,0).
            this.m_v3JumpDirection = this.m_Player.MoveDirection.normalized;
            this.m_v3JumpDirection *= m_fJumpDistance;
                        
            // With no horizontal input, the normalized direction gives no horizontal motion, so
            // the player's facing is used instead.
            if (this.m_Player.MoveDirection.x == 0 && this.m_Player.MoveDirection.z == 0)
            {
                this.m_v3JumpDirection = this.m_Player.GetTransform().forward.normalized;
                this.m_v3JumpDirection *= m_fJumpDistance;
            }

            // Each roll begins with the full upward speed.
            this.m_fCharControllerYSpeed = this.m_fCharControllerYStartSpeed;

            // Player跳跃置为true，使能进行hit检测
            this.m_Player.Jump = true;

            ShowPlayerShadow(false);
        }

        protected override void Stop()
        {
            base.Stop();

            this.m_Player.Jump = false;

            ShowPlayerShadow(true);
        }

        public override void Update(float delta_time)
        {
            if (Started)
            {
                if (this.m_Player.GetState() == this.m_Player.DEAD_STATE)
                {
                    this.Stop();
                    return;
                }

                float charControllerYDif = this.m_Player.GetTransform().position.y - this.m_StartPos.y;

                if (this.m_MaxHeight < charControllerYDif)
                {
                    this.m_MaxHeight = charControllerYDif;
                }

                float diff_y;

                // Before the peak, the height change since the last update is checked; the first
                // negative change records the peak time.
                if (!this.m_bArriveTop)
                {
                    diff_y = this.m_Player.GetTransform().position.y - this.m_v3LastPos.y;
                    this.m_v3LastPos = this.m_Player.GetTransform().position;

                    if (diff_y < 0.0f)
                    {
                        this.m_bArriveTop = true;
                        this.m_fArriveTopStartTime = Time.time;
                        this.m_bMove = false;
                    }
                }
                // 到达顶点后原地2秒
                else
                {
                    if (Time.time - this.m_fArriveTopStartTime > this.m_fArriveTopKeepTime)
                    {
                        this.m_bMove = true;
                    }
                }

                this.m_bMove = true;
                
                if (this.m_bMove)
                {
                    float gravityColor = 3;

                    // Vertical speed drops by gravity times three each second. With gravity at
                    // -9.81 that is about 29.4 per second, so 15.3 reaches zero after about 0.52
                    // seconds.
                    if (Mathf.Abs(this.m_fCharControllerYSpeed) > this.m_fCharControllerYStartSpeed * 0.2f)
                    {
                        gravityColor = 3;
                        this.m_fCharControllerYSpeed += Physics.gravity.y * delta_time * gravityColor;
                    }
                    else
                    {
                        gravityColor = 3;
                        this.m_fCharControllerYSpeed += Physics.gravity.y * delta_time * gravityColor;
                    }
                    // Move takes this frame's displacement, so the velocity is scaled by
                    // delta_time.
                    m_Player.Move(new Vector3(this.m_v3JumpDirection.x, m_fCharControllerYSpeed, this.m_v3JumpDirection.z) * delta_time);

                    // 这里要CharaController的主要原因是跳跃时防止过早结束跳跃状态
                    if (Time.time - this.m_LastStartTime > 0.1f   
                        && this.m_Player.GetCharacterController().isGrounded)
                    {
                        this.m_Player.SetState(this.m_Player.JUMPGROUNDSTATE);
                        this.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the first renderer in the player's hierarchy that is named _Shadow and has no
        /// ParticleSystem, then stops searching.
        /// </summary>
        protected void ShowPlayerShadow(bool bShow)
        {
            Renderer[] renderers = m_Player.PlayerObject.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                ParticleSystem ps = renderer.GetComponent<ParticleSystem>();

                if (renderer != null && ps == null && renderer.gameObject.name == "_Shadow")
                {

                    renderer.enabled = bShow;
                    break;
                }
            }
        }
    }
}
