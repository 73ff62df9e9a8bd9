/*
 * Delays a skateboard explosion by half a second after the object starts. It then spawns the
 * explosion effect. On the owner's master client it also applies falloff damage to nearby enemy
 * players and items, and then the object removes itself. Init must supply the owner before the
 * delay ends; without an owner only the visual effect appears. One sphere overlap finds the
 * targets, and each gets a WeaponHitInfo tagged with the owner's GingerMan_Skill01 level, with
 * CalcDamage choosing the amount from distance.
 */
using UnityEngine;
using System.Collections;

namespace BrariVex
{
    public class GingerManSkateBoardSubExplodeScript : MonoBehaviour
    {
        private Player m_Player;

        public void Init(Player player)
        {
            m_Player = player;
        }

        /// <summary>
        /// Start runs as a coroutine, so the half-second wait does not block; Destroy runs only
        /// after Explode has finished its damage pass.
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForSeconds(0.5f);
            Explode();

            Destroy(gameObject);
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        private void Explode()
        {
			// The effect is placed one unit along this object's local up axis, keeps this
			// rotation, and is removed after 3 seconds on its own timer.
			GameObject explodeObj = Instantiate(PrefabCache.Load<GameObject>("SkillEffect/GingerManSkateBoardExplode"), transform.position + transform.up*1.0f, transform.rotation) as GameObject;
			Destroy (explodeObj, 3f );
            if (m_Player != null)
            {
                // Damage is only computed where the owner is the master, so each explosion is
                // counted on one client.
                if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                {
                    // The query uses the same items, enemy and player mask as the grenades, and each
                    // collider is then classified by PhysicsLayer.
                    int layerMask = 0x10000 | (1 << 12) | (1 << PhysicsLayer.PLAYER) | (1 << PhysicsLayer.PLAYER_HEAD) | (1 << PhysicsLayer.PLAYER_BODY);
                    DataConfig.ExplosionConfigData configData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.GingerManSkateboardExplode);
                    // The radius is the configured maximum range, and CalcDamage returns zero at
                    // or beyond that range, so colliders merely touching the sphere edge fall out
                    // at the damage > 0 check.
                    Collider[] attackCollides = Physics.OverlapSphere(transform.position, configData.m_MaxAttackRange, layerMask);
                    for (int a = 0; a < attackCollides.Length; a++)
                    {
                        if (PhysicsLayer.CollisionWithPlayer(attackCollides[a].gameObject))
                        {
                            GameObject playerObj = attackCollides[a].transform.gameObject;
                            // The owner's own object is excluded here; teammates are excluded
                            // further down by comparing group IDs.
                            if (playerObj != m_Player.PlayerObject)
                            {
                                if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))//Only master count the damage
                                {
                                    float damage = CalcDamage(playerObj.transform.position);
                                    if (damage > 0)
                                    {
                                        int skillLevel = 0;
                                        Skill skill = m_Player.GetSkill(Skill.enSkillType.GingerMan_Skill01);
                                        if (skill != null)
                                        {
                                            skillLevel = skill.SkillLevel;
                                        }

                                        WeaponHitInfo hitInfo = new WeaponHitInfo();
                                        hitInfo.skillType = Skill.enSkillType.GingerMan_Skill01;
                                        hitInfo.skillLevel = skillLevel;
                                        hitInfo.damage = damage;
                                        hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                        // Knock-back direction is the flat x/z offset from the
                                        // explosion to the target, with no vertical part.
                                        hitInfo.hitDir = new Vector3(playerObj.transform.position.x - (transform.position.x), 0, playerObj.transform.position.z - (transform.position.z));

                                        // A recipient is only hit when one is found and it is in a
                                        // different group from the owner.
                                        Player recipient = PlayerManager.Instance.GetRecipientByObj(playerObj, false);
                                        if (recipient != null && m_Player.m_iNGroupID != recipient.m_iNGroupID)
                                        {
                                            recipient.NPlayerOnHitted(hitInfo);
                                        }
                                    }
                                }
                            }
                        }
                        else if (PhysicsLayer.CollisionWithItems(attackCollides[a].gameObject))
                        {
                            // Items get no team check here; ItemScript.OnHit compares the item
                            // owner's group with m_Player in network play.
                            GameObject itemObj = attackCollides[a].transform.gameObject;
                            float damage = CalcDamage(itemObj.transform.position);
                            if (damage > 0)
                            {
                                int skillLevel = 0;
                                Skill skill = m_Player.GetSkill(Skill.enSkillType.GingerMan_Skill01);
                                if (skill != null)
                                {
                                    skillLevel = skill.SkillLevel;
                                }

                                WeaponHitInfo hitInfo = new WeaponHitInfo();
                                hitInfo.skillType = Skill.enSkillType.GingerMan_Skill01;
                                hitInfo.skillLevel = skillLevel;
                                hitInfo.damage = damage;
                                hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                hitInfo.hitDir = new Vector3(itemObj.transform.position.x - (transform.position.x), 0, itemObj.transform.position.z - (transform.position.z));

                                ItemScript itemscript = attackCollides[a].transform.gameObject.GetComponent<ItemScript>();
                                if (itemscript != null)
                                {
                                    itemscript.OnHit(hitInfo, m_Player);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Damage falls linearly from full at the centre to m_MaxRangeDamageMinPercent of full at
        /// the range edge, is then scaled by 0.7, and is doubled for avatar level 6 or above. With
        /// m_Damage 100, range 5 and min percent 0.2, a target 2.5 away gets percent 1 - 0.5 × 0.8
        /// = 0.6, so 100 × 0.6 × 0.7 = 42, or 84 at level 6. Out of range it stays 0, since
        /// doubling zero keeps it zero.
        /// </summary>
        private float CalcDamage(Vector3 pos)
        {
            float damage = 0;
            DataConfig.ExplosionConfigData configData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.GingerManSkateboardExplode);
            float percentage = 0.7f;
            float distance = Vector3.Distance(transform.position, pos);
            if (distance < configData.m_MaxAttackRange)
            {
                float percent = 1.0f - (distance / configData.m_MaxAttackRange) * (1.0f - configData.m_MaxRangeDamageMinPercent);
                damage = configData.m_Damage * percent * percentage;
            }

            // m_Player is dereferenced here, which holds because Explode only calls this after its
            // null check.
            if (m_Player.GetAvatar().AvtLevel >= 6)
            {
                damage *= 2.0f;
            }

            Debug.LogError("CalcDamage()() - " + distance + " | " + damage);

            return damage;
        }
    }
}
