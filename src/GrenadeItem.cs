/*
 * Runs a frag grenade whose fuse starts in Start and is checked each frame in Update. When the
 * fuse passes, Update does the whole explosion in place and destroys the grenade. Damage to
 * players and items happens only on the thrower's master client and only in the listed team
 * deathmatch modes. It uses the Grenade explosion config for range and falloff but this object's
 * Damage value as the base. The explosion effect and sound appear in every mode when an effect
 * prefab is assigned.
 */
using UnityEngine;
using BrariVex;

public class GrenadeItem : MonoBehaviour
{
    /// <summary>
    /// Set in Start; Update compares the elapsed time against m_ExplodeTime.
    /// </summary>
    protected float m_StartTime;
    private Player m_Player;
    public GameObject m_ExplodeObj;
    /// <summary>
    /// Fuse in seconds; since Update reads it every frame, changing ExplodeTime before the fuse
    /// ends moves the explosion time.
    /// </summary>
    private float m_ExplodeTime = 1.5f;

	/// <summary>
	/// Base damage before distance falloff; being public, a prefab or caller can replace the
	/// default of 20, and CalcDamage reads it through Damage.
	/// </summary>
	public float m_Damage = 20;

	
	public float ExplodeTime
	{
		get
		{
			return m_ExplodeTime;
		}
		set
		{
			m_ExplodeTime = value;
		}
	}

	public float Damage
	{
		get
		{
			return m_Damage;
		}
		set
		{
			m_Damage = value;
		}
	}
    public void SetPlayer(Player player)
    {
        m_Player = player;
    }

    // Use this for initialization
    void Start()
    {
        m_StartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Everything below runs in the frame the fuse passes; the Destroy at the end takes effect
        // at frame end, so this block runs for that frame only.
        if (Time.time - m_StartTime > m_ExplodeTime)
        {
            // Outside the five team deathmatch modes listed no damage is dealt, but the effect
            // below still plays.
            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.ZombieMode)
            {
                if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_KOH || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
                {
                    //calc damage on players
                    if (m_Player != null)
                    {
                        if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                        {
                            // The overlap covers the items, enemy and player layers. Each collider is then
                            // routed to the player path or the item path.
                            int layerMask = 0x10000 | (1 << 12) | (1 << PhysicsLayer.PLAYER) | (1 << PhysicsLayer.PLAYER_HEAD) | (1 << PhysicsLayer.PLAYER_BODY);
                            DataConfig.ExplosionConfigData configData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Grenade);
                            Collider[] attackCollides = Physics.OverlapSphere(transform.position, configData.m_MaxAttackRange, layerMask);
                            for (int a = 0; a < attackCollides.Length; a++)
                            {
                                if (PhysicsLayer.CollisionWithPlayer(attackCollides[a].gameObject))
                                {
                                    GameObject playerObj = attackCollides[a].transform.gameObject;
                                    // The thrower's own object is skipped; teammates are skipped
                                    // by the group check before NPlayerOnHitted.
                                    if (playerObj != m_Player.PlayerObject)
                                    {
                                        if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                                        {
                                            float damage = CalcDamage(playerObj.transform.position);
                                            if (damage > 0)
                                            {
                                                int skillLevel = 0;
                                                // The hit carries the thrower's Skill_FragGrenade
                                                // level, or 0 if the thrower has no such skill.
                                                Skill skill = m_Player.GetSkill(Skill.enSkillType.Skill_FragGrenade);
                                                if (skill != null)
                                                {
                                                    skillLevel = skill.SkillLevel;
                                                }

                                                WeaponHitInfo hitInfo = new WeaponHitInfo();
                                                hitInfo.skillType = Skill.enSkillType.Skill_FragGrenade;
                                                hitInfo.skillLevel = skillLevel;
                                                hitInfo.damage = damage;
                                                hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                                // Knock-back is the flat x/z offset from the grenade
                                                // to the target.
                                                hitInfo.hitDir = new Vector3(playerObj.transform.position.x - (transform.position.x), 0, playerObj.transform.position.z - (transform.position.z));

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
                                    GameObject itemObj = attackCollides[a].transform.gameObject;
                                    float damage = CalcDamage(itemObj.transform.position);
                                    if (damage > 0)
                                    {
                                        int skillLevel = 0;
                                        Skill skill = m_Player.GetSkill(Skill.enSkillType.Skill_FragGrenade);
                                        if (skill != null)
                                        {
                                            skillLevel = skill.SkillLevel;
                                        }

                                        WeaponHitInfo hitInfo = new WeaponHitInfo();
                                        hitInfo.skillType = Skill.enSkillType.Skill_FragGrenade;
                                        hitInfo.skillLevel = skillLevel;
                                        hitInfo.damage = damage;
                                        hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                        hitInfo.hitDir = new Vector3(itemObj.transform.position.x - (transform.position.x), 0, itemObj.transform.position.z - (transform.position.z));

                                        ItemScript itemscript = attackCollides[a].transform.gameObject.GetComponent<ItemScript>();
                                        if (itemscript != null)
                                        {
                                            // Passing m_Player lets ItemScript.OnHit compare teams
                                            // and master status in network play.
                                            itemscript.OnHit(hitInfo, m_Player);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (m_ExplodeObj != null)
            {
                // The effect is placed one unit above the grenade with no rotation and removed
                // after one second.
                GameObject explodeObj = Instantiate(m_ExplodeObj, transform.position + Vector3.up * 1.0f, Quaternion.identity) as GameObject;
                if (Utils.SoundOn)
                {
                    // A separate audio object keeps the sound playing after the grenade is
                    // destroyed; it is removed after one second.
                    GameObject audioObj = new GameObject("_GrenadeExplodeAudio");
                    audioObj.transform.position = explodeObj.transform.position;
                    TAudioController scp = audioObj.AddComponent<TAudioController>();
                    scp.useAuidoEvent = true;

                    scp.PlayAudio("Weap_explo");

                    Destroy(audioObj, 1.0f);
                }

                float timer = 1.0f;
                Destroy(explodeObj, timer);
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Falloff is linear from Damage at the centre to m_MaxRangeDamageMinPercent of it at the
    /// configured range, and at or beyond range the result is 0. With Damage 20, range 6, min
    /// percent 0.25 and a target 3 away, percent = 1 - 0.5 × 0.75 = 0.625, giving 12.5. No
    /// avatar-level bonus applies here.
    /// </summary>
    private float CalcDamage(Vector3 pos)
    {
        float damage = 0;
        DataConfig.ExplosionConfigData configData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Grenade);
        float distance = Vector3.Distance(transform.position, pos);
        if (distance < configData.m_MaxAttackRange)
        {
            float percent = 1.0f - (distance / configData.m_MaxAttackRange) * (1.0f - configData.m_MaxRangeDamageMinPercent);
            damage = Damage * percent;
        }

        return damage;
    }
}
