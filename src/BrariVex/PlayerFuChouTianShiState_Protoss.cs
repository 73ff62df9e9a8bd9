/*
 * Runs a timed special state. On entry it marks the player invincible, loops a charge clip on
 * layer 4 and attaches an effect to the player. OnUpdate keeps the player turning and walking
 * until more than three seconds have passed, then clears invincibility and plays the throw clip
 * once. ThrowEnergyShell spawns the projectile only while that throw clip is playing, aiming it at
 * whatever the camera's center ray hits. Once the throw clip passes 95 percent, OnUpdate stops it
 * and hands control to the shoot, run-and-shoot, run or idle state, chosen from the current fire
 * and move input.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// 扶雠天使无敌状态，蓄能后发射能量弹 Protoss_Energy_Cannon。
    /// </summary>
    public class PlayerFuChouTianShiState_Protoss : PlayerState
    {
        private const string JuNengAnim = "SkillJuNeng_Protoss";
        private const string ThrowAnim = "Skill_Protoss";
        /// <summary>
        /// Seconds measured from startTime against Time.time. The check is strictly greater, so
        /// entering at 10.0 ends invincibility on the first frame after 13.0.
        /// </summary>
        private const float InvincibleTime = 3f;//无敌时间

        /// <summary>
        /// True from OnEnter until the timeout or OnExit. The state can still be active while this
        /// is false, during the throw clip.
        /// </summary>
        private bool isInvincible;
        private float startTime;
        /// <summary>
        /// Effect instance parented to the player in OnEnter and destroyed in OnExit.
        /// </summary>
        private GameObject particle;

        public PlayerFuChouTianShiState_Protoss(Player player) : base(player)
        {
        }

        public bool IsInvincible()
        {
            return isInvincible;
        }

        protected override void OnEnter()
        {
            startTime = Time.time;
            isInvincible = true;

            // Both clips get layer 4 up front, so the later cross-fade to the throw clip plays on
            // the same high layer as the charge clip.
            m_player.PlayerObject.GetComponent<Animation>()[JuNengAnim].layer = 4;
            m_player.PlayerObject.GetComponent<Animation>()[ThrowAnim].layer = 4;
            m_player.AnimationCrossFade(JuNengAnim, WrapMode.Loop, 0.3f);

            particle = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Protoss_Shaped")) as GameObject;
            // Parenting with zeroed local position and rotation makes the effect follow the
            // player's transform.
            particle.transform.parent = m_player.GetTransform();
            particle.transform.localPosition = Vector3.zero;
            particle.transform.localRotation = Quaternion.identity;

            if (Utils.SoundOn)
            {
                m_player.PlayAudio("Lentiwhisperer_Skill_Lv6_1");
            }
        }

        protected override void OnExit()
        {
            isInvincible = false;

            if (particle != null)
                GameObject.Destroy(particle);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (null != m_player.PlayerObject)
            {
                if (isInvincible)
                {
                    m_player.PitchRotate();
                    m_player.SyncPlayerRotation();

                    Vector3 vMoveDir = m_player.MoveDirection;
                    if (!m_player.Jump)
                    {
                        // Gravity is added before scaling, so the downward part is also multiplied
                        // by WalkSpeed. This only runs while the player is not jumping.
                        vMoveDir = m_player.MoveDirection + Physics.gravity;
                        m_player.Move(vMoveDir * deltaTime * m_player.WalkSpeed);
                    }

                    if (Time.time - startTime > InvincibleTime)
                    {
                        // Clearing the flag here means this branch runs once, so the throw clip is
                        // started a single time.
                        isInvincible = false;
                        m_player.AnimationCrossFade(ThrowAnim, WrapMode.Once, 0.3f);
                    }
                }

                if (AnimationUtil.IsPlayingAnimation(m_player.PlayerObject, ThrowAnim))
                {
                    // Switching at 95 percent leaves the state before the clip ends. The pair of
                    // fire and move flags then picks one of four next states.
                    if (AnimationUtil.IsAnimationPlayedPercentage(m_player.PlayerObject, ThrowAnim, 0.95f))//to prevent callback error
                    {
                        m_player.PlayerObject.GetComponent<Animation>().Stop(ThrowAnim);

                        bool bFire = m_player.IsFire;
                        bool bMove = m_player.IsMove;
                        if (bFire && !bMove)
                        {
                            m_player.SetState(m_player.SHOOT_STATE);
                        }
                        else if (bFire && bMove)
                        {
                            m_player.SetState(m_player.RUNSHOOT_STATE);
                        }
                        else if (!bFire && bMove)
                        {
                            m_player.SetState(m_player.RUN_STATE);
                        }
                        else
                        {
                            m_player.SetState(m_player.IDLE_STATE);
                        }
                    }
                }
            }
        }

        //兼容在动画中调用到此函数去创建炸弹
        public void ThrowEnergyShell()
        {
            // Calls made outside the throw clip do nothing, so the shell can only be spawned
            // during that phase.
            if (AnimationUtil.IsPlayingAnimation(m_player.PlayerObject, ThrowAnim))
            {
                Weapon mWeapon = m_player.GetWeapon();
                Transform fireBone = mWeapon.GetGameObject().transform.Find("Bone_Weapon/FirePoint");

                Vector3 vBullekDir = fireBone.forward;
                Vector3 target;
                //计算命中点位置
                Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
                // The raycast only considers the layers in this mask, up to 1000 units away.
                int layerMask = 988672;
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1000f, layerMask))
                {
                    target = hit.point;
                }
                else
                {
                    // With no hit, the shell aims at the point 1000 units along the camera ray, so
                    // it still flies toward screen center.
                    target = ray.GetPoint(1000);
                }

                //计算方向
                vBullekDir = Vector3.Normalize(target - fireBone.position);
                // The shell spawns half a unit ahead of the fire point along the aim direction.
                Vector3 bulletP = fireBone.position + vBullekDir * 0.5f;

                GameObject go = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Protoss_Energy_Cannon")) as GameObject;
                go.transform.position = bulletP;
                go.transform.rotation = Quaternion.identity;
                WeaponBulletProtossShellScript script = go.GetComponent<WeaponBulletProtossShellScript>();
                // The 'as' cast leaves m_Weapon null if the current weapon is not a
                // WeaponEnemyProtoss.
                script.m_Weapon = m_player.GetWeapon() as WeaponEnemyProtoss;
                script.MoveDir = vBullekDir;
                script.Init();

                if (Utils.SoundOn)
                {
                    m_player.PlayAudio("Lentiwhisperer_Skill_Lv6_2");
                }
            }
        }
    }
}
