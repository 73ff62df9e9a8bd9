/*
 * Controls a thrown grenade that explodes when its fuse runs out or, on the owner's master client,
 * when a living enemy comes within 2.5 units. Start records the throw time, and Update checks the
 * fuse each frame and proximity every second frame. Explode is guarded to run once. In the listed
 * team deathmatch modes it applies falloff damage to nearby enemy players and items on the master
 * client only. In every mode it spawns the explosion effect and a short-lived sound object.
 */
using UnityEngine;
using BrariVex;

public class GingerManGrenadeItem : MonoBehaviour
{
	private Player m_Player;
	/// <summary>
	/// Stays -1 until Start; Unity runs Start before the first Update, so the fuse is measured from
	/// the first frame the grenade is active.
	/// </summary>
	protected float m_StartTime = -1;
	/// <summary>
	/// Fuse length in seconds; Update reads it every frame, so changing ExplodeTime before the fuse
	/// ends moves the explosion.
	/// </summary>
	private float m_ExplodeTime = 8;
    public GameObject m_ExplodeObj;

    /// <summary>
    /// Set by the first Explode call so any later call from Update or DetectCollision does nothing.
    /// </summary>
    private bool mbDestroy = false;

    private float DetectRadius = 2.5f;
    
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
        if (Time.time - m_StartTime > m_ExplodeTime)
        {
            Explode();
        }
        else
        {
            // On non-master clients DetectCollision returns at once, so there the grenade only
            // goes off on its fuse.
            if (Time.frameCount % 2 == 0)
            {
                DetectCollision();
            }
        }
    }

    private void Explode()
    {
        if (mbDestroy)
        {
            return;
        }

        mbDestroy = true;
        // Destroy only takes effect at the end of the frame, so transform.position stays valid for
        // the damage pass and effect placement below.
        Destroy(gameObject);

        // Damage is dealt only outside zombie mode and only in the five team deathmatch modes
        // listed; in other modes the grenade still shows its explosion but hurts no one.
        if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.ZombieMode)
        {
            if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_KOH || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
            {
                //calc damage on players
                if (m_Player != null)
                {
                    if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                    {
                        // The overlap queries the items, enemy and player layers. PhysicsLayer then decides
                        // whether each hit is a player or an item.
                        int layerMask = 0x10000 | (1 << 12) | (1 << PhysicsLayer.PLAYER) | (1 << PhysicsLayer.PLAYER_HEAD) | (1 << PhysicsLayer.PLAYER_BODY);
                        DataConfig.ExplosionConfigData configData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.GingerManGrenade);
                        // The radius is the configured maximum attack range for this grenade type.
                        Collider[] attackCollides = Physics.OverlapSphere(transform.position, configData.m_MaxAttackRange, layerMask);
                        for (int a = 0; a < attackCollides.Length; a++)
                        {
                            if (PhysicsLayer.CollisionWithPlayer(attackCollides[a].gameObject))
                            {
                                GameObject playerObj = attackCollides[a].transform.gameObject;
                                // The thrower is skipped here, and teammates are skipped by the
                                // group ID check further down.
                                if (playerObj != m_Player.PlayerObject)
                                {
                                    if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                                    {
                                        float damage = CalcDamage(playerObj.transform.position);
                                        if (damage > 0)
                                        {
                                            int skillLevel = 0;
                                            Skill skill = m_Player.GetSkill(Skill.enSkillType.GingerMan_Skill02);
                                            if (skill != null)
                                            {
                                                skillLevel = skill.SkillLevel;
                                            }
                                            WeaponHitInfo hitInfo = new WeaponHitInfo();
                                            hitInfo.skillType = Skill.enSkillType.GingerMan_Skill02;
                                            hitInfo.skillLevel = skillLevel;
                                            hitInfo.damage = damage;
                                            hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                            // Knock-back points from the grenade to the target
                                            // along the ground plane.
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
                                    Skill skill = m_Player.GetSkill(Skill.enSkillType.GingerMan_Skill02);
                                    if (skill != null)
                                    {
                                        skillLevel = skill.SkillLevel;
                                    }

                                    WeaponHitInfo hitInfo = new WeaponHitInfo();
                                    hitInfo.skillType = Skill.enSkillType.GingerMan_Skill02;
                                    hitInfo.skillLevel = skillLevel;
                                    hitInfo.damage = damage;
                                    hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                                    hitInfo.hitDir = new Vector3(itemObj.transform.position.x - (transform.position.x), 0, itemObj.transform.position.z - (transform.position.z));

                                    // Items are reached through their ItemScript, whose OnHit
                                    // applies the damage locally or sends it on in network play.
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
        }

        if (m_ExplodeObj != null)
        {
            // The explosion effect sits one unit above the grenade with no rotation and lasts one
            // second.
            GameObject explodeObj = Instantiate(m_ExplodeObj, transform.position + Vector3.up * 1.0f, Quaternion.identity) as GameObject;
            // The sound plays from its own object so it is not cut off when the grenade is
            // destroyed; that object is removed after one second.
            if (Utils.SoundOn)
            {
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
    }

    /// <summary>
    /// Linear falloff runs from m_Damage at the centre to m_MaxRangeDamageMinPercent of it at the
    /// edge, doubled for avatar level 6 or above. With m_Damage 80, range 4, min percent 0.5 and a
    /// target 2 away, percent = 1 - 0.5 × 0.5 = 0.75, giving 60, or 120 at level 6.
    /// </summary>
    private float CalcDamage(Vector3 pos)
    {
        float damage = 0;
        DataConfig.ExplosionConfigData configData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.GingerManGrenade);
        float distance = Vector3.Distance(transform.position, pos);
        if (distance < configData.m_MaxAttackRange)
        {
            float percent = 1.0f - (distance / configData.m_MaxAttackRange) * (1.0f - configData.m_MaxRangeDamageMinPercent);
            damage = configData.m_Damage * percent;
        }

        if (m_Player.GetAvatar().AvtLevel >= 6)
        {
            damage *= 2.0f;
        }

        return damage;
    }

    public void DetectCollision()
    {
    	if(m_Player == null)
    	{
    		return;
    	}

		if( !GameApp.GetInstance().GetGameScene().IsMaster( m_Player ) )
		{
			return;
		}

		// Only living enemies with a transform are measured; the first one closer than
		// DetectRadius triggers the explosion and ends the scan.
		var enemyList =  PlayerManager.Instance.GetRecipientPlayerList_DifferentTeam();
		foreach(var enemy in enemyList )
		{
			if(enemy.GetState() != enemy.DEAD_STATE && enemy.GetTransform () != null)
			{
				float dis = Vector3.Distance (this.transform.position, enemy.GetTransform ().position);
				if( dis < DetectRadius )
				{
					Explode();
					break;
				}
			}
		}
	}
}
