/*
 * Builds engineer turrets on top of SkillAutomaticFire. CanUse finds a clear direction around the
 * player and stores three plant positions along it, one unit apart. Start sends OnDead to the
 * first tracked turret and builds one turret per position. The next update stops the skill. Init
 * turns on the three-turret mode and sets turret damage to 50, plus 2 at avatar level 4 or above.
 * Turrets are kept in towerList, and Tower and GetSkillItem expose the first one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrariVex
{
    public class SpecialSkillAutomaticFireEngineer : SkillAutomaticFire
    {
        //炮台数量  大于1为测试模式
        private List<SkillTowerScript> towerList;

        //炮台放置的位置
        private Vector3[] towerPlantPosition = new Vector3[3];

        //是否是测试模式
        private bool isPlantThreeTowers;

        public override SkillTowerScript Tower
        {
            get { 
                if(towerList.Count > 0)
                {
                    return towerList[0];
                }
                return null;
            }
        }

        public SpecialSkillAutomaticFireEngineer(Skill.SkillInfo skill_info) : base(skill_info)
        {
            this.towerList = new List<SkillTowerScript>();
            this.isEngineerSkill = true;
        }

        public override void Init(Player player)
        {
            base.Init(player);
            this.m_TowerDamage = 50;

            if (this.m_Player.GetAvatar().AvtLevel >= 4)
            {
                this.m_TowerDamage += 2;
            }

            isPlantThreeTowers = true;
        }

        /// <summary>
        /// Acts only when more than one turret is tracked. Each turret is marked dead and its
        /// GameObject destroyed, then the list is cleared; a single turret is left in place.
        /// </summary>
        public override void CheckDestroyAllTowers()
        {
            if (this.towerList.Count > 1)
            {
                for (int i = 0; i < towerList.Count; i++)
                {
                    towerList[i].SetDead();
                    GameObject.Destroy(towerList[i].gameObject);
                }
                this.towerList.Clear();
            }
        }


        #region CanUse
        /// <summary>
        /// Casts a sphere of radius 0.4 along forward, then 90, 180 and 270 degrees, up to 4 units
        /// in three-turret mode or 2 otherwise. The first clear direction gives positions 1, 2 and
        /// 3 units from the player. For example, standing at the origin with +z clear gives
        /// (0,0,1), (0,0,2) and (0,0,3).
        /// </summary>
        public override bool CanUse()
        {
            bool ret = base.CanUse();

            if (ret)
            {
                // 计算最适合放置的位置
                ret = false;

                Transform tran = this.m_Player.GetTransform();

                float calNear = 1;
                float calFar = isPlantThreeTowers ? 4 : 2;
                float calRadius = 0.4f;
                int calLayer = -2147269120;

                for (int i = 0; i < 4; ++i)
                {
                    Vector3 dir = Quaternion.AngleAxis(i * 90, tran.up) * tran.forward;
                    Vector3 org = tran.position + (calRadius + 0.01f) * tran.up;
                    Ray ray = new Ray(org, dir);

                    if (!Physics.SphereCast(ray, calRadius, calFar, calLayer))
                    {
                        this.towerPlantPosition[0] = tran.position + calNear * dir;
                        this.towerPlantPosition[1] = this.towerPlantPosition[0] + calNear * dir;
                        this.towerPlantPosition[2] = this.towerPlantPosition[1] + calNear * dir;
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }
        #endregion

        public override ItemScript GetSkillItem()
        {
            return this.Tower;
        }

        protected override void Start()
        {
            base.Start();
            //移除已经在场景中的炮台
            if (this.towerList.Count > 0)
            {
                this.towerList[0].OnDead();
            }

            // Prefab name gets a team suffix: group 1 uses _Blue, group 2 _Red, and any other
            // group the plain prefab.
            string FX_name = "SkillEffect/BuildTower";
            if (m_Player.m_iNGroupID == 1)
            {
                FX_name += "_Blue";
            }
            else if (m_Player.m_iNGroupID == 2)
            {
                FX_name += "_Red";
            }

            int maxCount = isPlantThreeTowers ? 3 : 1;
            for (int i = 0; i < maxCount; ++i)
            {
                GameObject e = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>(FX_name));
                SkillTowerScript stScript = e.GetComponent<SkillTowerScript>();
                
                // Turrets are built with a cannon only when the player has the GongChengShi
                // talent.
                Talent talent = m_Player.GetTalent(Talent.enTalentType.enTalent_GongChengShi);
                if (null != talent)
                {
                    stScript.m_bBuildWithCannon = true;
                }
                else
                {
                    stScript.m_bBuildWithCannon = false;
                }
                // Turret i goes to towerPlantPosition[i], so maxCount must not exceed the array's
                // 3 entries.
                stScript.transform.position = towerPlantPosition[i];
                stScript.Init(this.m_Player, ItemScript.ItemObjType.SkillTowerEngineer);
                // Damage comes from Init, and HP is filled to its maximum, m_TowerHp.
                stScript.Damage = this.m_TowerDamage;
                stScript.MaxHP = this.m_TowerHp;
                stScript.HP = this.m_TowerHp;
                towerList.Add(stScript);

            }


            m_Player.PlayAudio("skill_turrent_active");
        }        

        protected override void Stop()
        {            
            base.Stop();
        }        

        public override void Update(float delta_time)
        {
            if (m_bStarted)
            {
                Stop();
            }
        }
    }
}
