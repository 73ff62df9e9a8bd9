/*
 * Places a linked pair of portals near the player. CanUse probes four horizontal directions for a
 * clear spot and stores it, and each Start plants the next portal there through PlantPortal. The
 * first placement drops the skill's use interval to 0.1. The second restores the configured
 * interval and makes the two portals partners. A use with two portals already planted kills both
 * and clears the list before planting a new first portal. CheckAutoTriggerCD spots the 0.1
 * interval, restores the real cooldown, shows it on the UI for the master player and forgets the
 * pair.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BrariVex
{
    public class SkillPortal : Skill
    {
        /// <summary>
        /// Returns the first planted portal, or null while none is planted; GetSkillItem exposes it
        /// as the skill's item.
        /// </summary>
        public PortalScript FirstPortal
        {
            get
            {
                if (portalPair.Count > 0)
                {
                    return portalPair[0];
                }
                return null;
            }
        }

        public float PortalLife
        {
            get
            {
                return this.portalLife;
            }
        }

        public float PortalHp
        {
            get
            {
                return this.portalHp;
            }
        }

        //传送门列表，限制同时只能有2个传送门放置
        private List<PortalScript> portalPair;

        //传送门放置的位置
        private Vector3 portalPlantPosition = Vector3.zero;

        //传送门LIFE属性
        private float portalLife;

        //传送门HP属性
        private float portalHp;

        /// <summary>
        /// Configured use interval from the skill info, kept so it can be restored after
        /// PlantPortal replaces the interval with 0.1 for the first portal.
        /// </summary>
        private float cdTime;

        /// <summary>
        /// Copies life, HP and use interval from skill_info; the list starts empty, so the first
        /// Start plants a First portal.
        /// </summary>
        public SkillPortal(Skill.SkillInfo skill_info) : base(skill_info)
        {
            this.portalLife = skill_info.m_Life;
            this.portalHp = skill_info.m_Hp;
            this.cdTime = skill_info.m_UseTimeInterval;
            this.portalPair = new List<PortalScript>();
        }

        #region 检查是否需要CD，第一个传送门做特殊处理。因为两个传送门计数器时用的一个CD
        /// <summary>
        /// Acts only while the interval equals the 0.1 set after the first portal, compared with a
        /// 0.0001 tolerance because it is a float. It restores the configured cooldown, shows it on
        /// the UI only for the master player, and empties the list so the next use starts a new
        /// pair.
        /// </summary>
        public void CheckAutoTriggerCD()
        {
            if (Math.Abs(this.m_UseTimeInterval - 0.1f) < 0.0001f)
            {
                this.m_UseTimeInterval = this.cdTime;

                //检查是都需要客户端表现CD
                if (GameApp.GetInstance().GetGameScene().IsMaster(this.m_Player))
                {
                    GameApp.GetInstance().GetGameScene().GameUI.OnAutoTriggerSkillCD(SkillType);
                }
                
                this.portalPair.Clear();
            }
        }
        #endregion

        #region CanUse
        /// <summary>
        /// Fails while the player is jumping. Otherwise it casts a sphere of radius 0.4 up to 6
        /// units along forward, then 90, 180 and 270 degrees about the up axis. It takes the first
        /// direction with no hit and stores a point 2.5 units along it as the plant position. If
        /// all four are blocked, it returns false and leaves the stored position unchanged.
        /// </summary>
        public override bool CanUse()
        {
            bool ret = base.CanUse();

            if (ret)
            {
                if (this.m_Player.Jump)
                {
                    ret = false;
                }
            }

            if (ret)
            {
                // 计算最适合放置的位置
                ret = false;
                
                Transform tran = this.m_Player.GetTransform();

                float calNear = 2.5f;
                float calFar = 6f;
                float calRadius = 0.4f;
                int calLayer = -2147269120;

                for (int i = 0; i < 4; ++i)
                {
                    Vector3 dir = Quaternion.AngleAxis(i * 90, tran.up) * tran.forward;
                    // Raising the origin by the radius plus 0.01 puts the bottom of the sphere
                    // just above the player's position.
                    Vector3 org = tran.position + (calRadius + 0.01f) * tran.up;
                    Ray ray = new Ray(org, dir);

                    if (!Physics.SphereCast(ray, calRadius, calFar, calLayer))
                    {
                        this.portalPlantPosition = tran.position + calNear * dir;
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }
        #endregion

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                this.Start();
            }
        }

        public override ItemScript GetSkillItem()
        {
            return this.FirstPortal;
        }

        #region 放置传送门
        /// <summary>
        /// Instantiates the portal prefab at the position CanUse stored and registers it with the
        /// scene. With an empty list, the new portal is First and the interval becomes 0.1. With
        /// one portal, it is Second, the configured interval returns and both portals point at each
        /// other as Partner. With two, it returns null and plants nothing, so Start clears the pair
        /// first.
        /// </summary>
        public GameObject PlantPortal()
        {
            //放置第一个传送门
            if (this.portalPair.Count == 0)
            {
                this.m_UseTimeInterval = 0.1f;
                GameObject e = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Portal"));
                e.transform.position = this.portalPlantPosition;
                e.transform.rotation = Quaternion.identity;
                PortalScript ps = e.GetComponent<PortalScript>();
                ps.Init(this.m_Player, PortalScript.PortalIndex.First);
                this.portalPair.Add(ps);
                // 保存到场景中，用于场景所有传送门管理
                GameApp.GetInstance().GetGameScene().AddPortal(ps);
                return e;
            }
            //放置第二个传送门
            else if (this.portalPair.Count == 1)
            {
                this.m_UseTimeInterval = this.cdTime;
                GameObject e = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Portal"));
                e.transform.position = this.portalPlantPosition;
                e.transform.rotation = Quaternion.identity;
                PortalScript ps = e.GetComponent<PortalScript>();
                ps.Init(this.m_Player, PortalScript.PortalIndex.Second);
                this.portalPair.Add(ps);
                // 设置伙伴传送门
                this.portalPair[0].Partner = this.portalPair[1];
                this.portalPair[1].Partner = this.portalPair[0];
                // 保存到场景中，用于场景所有传送门管理
                GameApp.GetInstance().GetGameScene().AddPortal(ps);
                return e;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// With a full pair, each non-null portal gets OnDead and the list is cleared, so
        /// PlantPortal always has room. The release sound then plays.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // 放置传送门
            if (this.portalPair.Count == 2)
            {
                foreach (PortalScript ps in this.portalPair)
                {
                    if (ps != null)
                    {
                        ps.OnDead();
                    }
                }
                this.portalPair.Clear();
            }
            PlantPortal();
            // 播放传送门声音
            m_Player.PlayAudio("sfx_portal_release");
        }

        protected override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// The skill is instantaneous: the first update after Start stops it.
        /// </summary>
        public override void Update(float delta_time)
        {
            if (m_bStarted)
            {
                Stop();
            }
        }
    }
}
