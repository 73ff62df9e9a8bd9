/*
 * Runs a spinning melee attack. Start does nothing if the spin is already running; otherwise it
 * gives a master player a walk speed buff, attaches a spin effect and enters the spin state. While
 * the spin is active, the master side strikes every attackInterval seconds within a 4 unit sphere
 * centred 1 unit above the player. Enemy players take the hit through their hit handling, with the
 * result shown above them, and items take it through their own OnHit. The spin ends after 3
 * seconds or on input release, which removes the effect and returns the player to idle.
 */
using UnityEngine;

namespace BrariVex
{
    public class SpecialSkillAvatar014 : Skill
    {
        private const float skillDuration = 3.0f;
        private float attackTimer = -1;
        private float attackInterval = 0.2f;
        private GameObject spinParticle;
        private float damagePercent = 0.8f;

        public SpecialSkillAvatar014(Skill.SkillInfo skillInfo) : base(skillInfo)
        {
            // Interval and damage fraction come from the skill info, replacing the 0.2 and 0.8
            // defaults.
            attackInterval = skillInfo.m_DamageInterval;
            damagePercent = skillInfo.m_Damage;
            this.skill_anim_list.Clear();
            this.skill_anim_list.Add("Spin01_Knife");
        }

        #region CanUse
        /// <summary>
        /// Cannot start while the roll skill is running.
        /// </summary>
        public override bool CanUse()
        {
            bool ret = base.CanUse();
            Skill skill = this.m_Player.GetSkill(Skill.enSkillType.Skill_Roll);
            if (null != skill && skill.Started)
            {
                ret = false;
            }
            return ret;
        }
        #endregion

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
            if (this.m_bStarted)
            {
                return;
            }

            base.Start();

            // Only the master player's instance applies the speed buff.
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                m_Player.AddWalkSpeedBuff(0.5f, 3);
            }

            spinParticle = (GameObject)GameObject.Instantiate(
                                    PrefabCache.Load<GameObject>("SkillEffect/Skill_Spin"));
            spinParticle.transform.parent = m_Player.GetTransform();
            spinParticle.transform.localPosition = Vector3.zero;
            spinParticle.transform.rotation = Quaternion.identity;
            // Timer starts at 0, so the first strike lands once attackInterval has passed, e.g. at
            // 0.2 seconds with that interval.
            attackTimer = 0.0f;

            m_Player.SetState(m_Player.SPIN_STATE);            
        }

        public override void Update(float delta_time)
        {
            if (this.m_bStarted)
            {
                float dif_start = Time.time - this.m_LastStartTime;

                if (dif_start > skillDuration)
                {
                    this.Stop();
                }
                else if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                {
                    // Each strike resets the timer to 0 instead of subtracting the interval, so
                    // leftover time is dropped; a 0.2 interval gives at most 15 strikes in 3
                    // seconds.
                    attackTimer += delta_time;

                    if (attackTimer >= attackInterval)
                    {                        
                        attackTimer = 0f;

                        // Layer mask covering players and items.
                        int lineCast = (1 << (int)PhysicsLayer.PLAYER)
                                     | (1 << (int)PhysicsLayer.ITEMS);

                        Collider[] cols = Physics.OverlapSphere(m_Player.GetTransform().position + Vector3.up, 4,
                                                                lineCast);
                        foreach (Collider col in cols)
                        {
                            Transform tran = col.transform;
                            // Skips a collider on the caster's own root transform.
                            if (tran == m_Player.GetTransform())
                            {
                                continue;
                            }

                            WeaponHitInfo hitInfo = new WeaponHitInfo();
                            hitInfo.skillType = Skill.enSkillType.Skill_Avatar014;
                            // Damage is the knife's attribute damage times damagePercent, e.g. 100
                            // × 0.8 = 80; the cast requires the held weapon to be a
                            // WeaponPlayerKnife.
                            hitInfo.damage = ((WeaponPlayerKnife)m_Player.GetWeapon()).GetAttrDMG() * damagePercent;
                            hitInfo.headShot = false;
                            hitInfo.hitPoint = Vector3.zero;

                            if (PhysicsLayer.CollisionWithPlayer(tran.gameObject))
                            {
                                Player player = PlayerManager.Instance.GetRecipientByObj(tran.gameObject, false);
                                
                                // Only a player found for the object and belonging to a different
                                // group is hit.
                                if (null != player && player.m_iNGroupID != m_Player.m_iNGroupID)
                                {
                                    player.NPlayerOnHitted(hitInfo);

                                    //单机或者服务器端计算伤害
                                    {
                                        // A non-null result is passed to the scene, which shows
                                        // the HP change 2.1 units above the target.
                                        PlayerHitProperty refreshInfo = player.OnHit(hitInfo, -1);
                                        if (refreshInfo != null)
                                        {
                                            //显示血量
                                            GameApp.GetInstance().GetGameScene().HandleHitResult(
                                                refreshInfo,
                                                player.GetTransform().position + new Vector3(0, 2.1f, 0)
                                            );
                                        }
                                    }
                                }
                            }
                            else if (PhysicsLayer.CollisionWithItems(tran.gameObject))
                            {
                                ItemScript targetEquipment = tran.gameObject.GetComponent<ItemScript>();
                                if (targetEquipment != null)
                                {
                                    // Items receive the hit with the caster as its source.
                                    targetEquipment.OnHit(hitInfo, m_Player);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void Stop()
        {
            base.Stop();
            if (spinParticle != null)
            {
                GameObject.Destroy(spinParticle);
            }

            // Stopping always returns the player to idle, whether by timeout or input release.
            m_Player.SetState(m_Player.IDLE_STATE);
        }
    }
}
