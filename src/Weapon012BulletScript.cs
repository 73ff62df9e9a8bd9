/*
 * Runs an automatic turret that picks the nearest living enemy player within m_Radius, keeps its
 * fire point aimed at them and fires at a fixed interval. Each shot spawns a visual bullet and,
 * separately, resolves damage with an instant raycast, so the hit comes from the ray and not from
 * the spawned bullet. Init must supply the owning player before targets can be found or damage
 * dealt. Targets are searched only in a non-local net play mode; otherwise the turret finds no
 * target and does not fire.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

public class Weapon012BulletScript : MonoBehaviour
{
    protected BrariVex.Player m_Player = null;
    public GameObject m_BulletPrefab = null;
    public GameObject m_BulletHitParticle = null;
    GameObject m_GunFire;
    protected TAudioController m_audioController;
    Transform m_FirePoint = null;
    BrariVex.Player m_CurPlayerTarget = null;
    /// <summary>
    /// This is the search and keep radius in world units. It is compared against squared distances,
    /// so 30 becomes 900.
    /// </summary>
    public float m_Radius = 30.0f;
    /// <summary>
    /// Raw damage placed in each shot's hit info; the Damage property lets other code set it.
    /// </summary>
    float m_Damage = 20.0f;
    float m_AttackInterval = 0.2f;
    /// <summary>
    /// Starting at -1 lets the first interval check pass as soon as play begins.
    /// </summary>
    float m_LastAttackTime = -1.0f;
    public Weapon012BulletScript()
    {

    }

    public float Damage
    {
        set
        {
            m_Damage = value;
        }
        get
        {
            return m_Damage;
        }
    }

    public void Init(BrariVex.Player player)
    {
        m_Player = player;
    }

    void ShootBullet()
    {
        // The visual bullet starts 0.3 units ahead of the fire point, pitched 270 degrees about X
        // and turned to the turret's yaw.
        GameObject bullet = Instantiate(m_BulletPrefab, m_FirePoint.position + m_FirePoint.forward * 0.3f, Quaternion.Euler(new Vector3(270.0f, transform.eulerAngles.y, 0.0f))) as GameObject;
        
        if (Utils.SoundOn && null != m_audioController)
        {
            m_audioController.PlayAudio("Fire");
        }

        WeaponBulletScript script = bullet.GetComponent<WeaponBulletScript>();
		if (script != null) 
		{
			// Direction, range 100 and speed 100 are set on the spawned bullet before its Init is
			// called.
			script.MoveDir = m_FirePoint.forward;
            script.AttackRange = 100;
			script.Speed = 100.0f;
			script.Init();	    
		}

        ShowGunFire();

        // Damage is decided by this raycast, which reaches 100 units and tests only the layers in
        // this mask.
        int mask1 = 988672;
        Ray ray = new Ray(m_FirePoint.position, m_FirePoint.forward);

        
        Vector3 target_position = m_FirePoint.position + m_FirePoint.forward * 10.0f;
        GameObject rayHitObject = null;
        RaycastHit hit;
        float radius = 100.0f;
        if (Physics.Raycast(ray, out hit, radius, mask1))
        {
            target_position = hit.point;
            rayHitObject = hit.transform.gameObject;
            if (script != null)
            {
                // The spawned bullet is told where the ray landed.
                script.SetFastAimTargetPos(target_position);
            }
            // 子弹击中了物体 0 ，就产生击中效果
            if (m_BulletHitParticle != null)
            {
                GameObject bullet1 = Instantiate(m_BulletHitParticle, target_position, Quaternion.identity) as GameObject;

                // The impact effect lives 1 second, or for the particle system's duration when it
                // has one.
                TimerDestroyScript t_destroy = bullet1.AddComponent<TimerDestroyScript>();
                t_destroy.m_Life = 1;

                ParticleSystem ps = bullet1.GetComponent<ParticleSystem>();

                if (ps != null)
                {
                    ps.Play(true);
                    t_destroy.m_Life = ps.duration;
                }
            }

            //处理碰撞到物体的情况
            WeaponHitInfo info = new WeaponHitInfo();
            // Each hit builds fresh info: fixed weapon and skill types, normal knockback of 1 unit
            // along the fire direction, and the turret's current damage.
            info.weaponType = WeaponType.Shotgun;
            info.skillType = BrariVex.Skill.enSkillType.Skill_Roll;
            info.skillLevel = 0;
            info.damage = m_Damage;
            info.hitDir = m_FirePoint.forward;
            info.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Normal;
            info.hitBackDistance = 1.0f;
            info.weaponCategory = WeaponCategory.Weapon_012;
            int weaponLevel = 0;

            // The weapon level is read from the owner's current weapon and stays 0 when the owner
            // holds none.
            Weapon weapon = m_Player.GetWeapon();
            if(weapon != null)
            {
                weaponLevel = weapon.GetWeaponInfo().m_WeaponLevel;
            }

            info.weaponLevel = weaponLevel;

            // The recipient is looked up by the root of the struck object, since the collider may
            // sit on a child.
            Transform rayHitElement = rayHitObject.transform.root;
            if (BrariVex.PhysicsLayer.CollisionWithPlayer(rayHitObject.gameObject))
            {
                // Player damage is applied only where the turret's owner is the master; the item
                // branch below has no such check.
                if (BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
                {
                    BrariVex.Player recipientPlayer = PlayerManager.Instance.GetRecipientByObj(rayHitElement.gameObject);

                    if (recipientPlayer != null)
                    {
                        recipientPlayer.NPlayerOnHitted(info);
                        if (recipientPlayer != null && recipientPlayer.GetTransform() != null)
                        {
                            BrariVex.PlayerHitProperty hitProperty = recipientPlayer.OnHit(info);
                            if (hitProperty != null)
                            {
                                BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, recipientPlayer.GetTransform().position + new Vector3(0, 2.1f, 0));
                            }
                        }
                    }
                }
            }
            else if (BrariVex.PhysicsLayer.CollisionWithItems(rayHitObject.gameObject))
            {
                // 碰撞到物体
                ItemScript item = rayHitObject.gameObject.GetComponent<ItemScript>();
                if (item != null)
                {
                    item.OnHit(info, m_Player);
                }
            }
        }
    }

    void ShowGunFire()
    {
        if (m_GunFire != null)
        {
            m_GunFire.SetActive(true);

            ParticleSystem t_ps = m_GunFire.GetComponent<ParticleSystem>();
            if (t_ps != null)
            {
                t_ps.loop = false;
                t_ps.Clear();

                t_ps.playOnAwake = false;
                t_ps.Play(true);
            }
        }
    }

    void Awake()
    {
        m_FirePoint = transform.Find("FirePoint");
        m_GunFire = transform.FindChild("FirePoint/GunFire").gameObject;
        if (m_GunFire != null)
        {
            m_GunFire.SetActive(false);
        }
        m_audioController = gameObject.GetComponent<TAudioController>();
    }
	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_CurPlayerTarget != null && m_CurPlayerTarget.GetTransform() != null)
        {
            // Keeps the current target while it stays within the radius and re-aims at a point 1
            // unit above its pivot. Once the target moves outside, it is dropped and a new one is
            // sought at the next firing check.
            float distance = (transform.position - m_CurPlayerTarget.GetTransform().position).sqrMagnitude;
            if (distance > m_Radius * m_Radius)
            {
                m_CurPlayerTarget = null;
            }
            else
            {
                m_FirePoint.LookAt(m_CurPlayerTarget.GetTransform().position + new Vector3(0, 1, 0));
            }
        }

        // Firing is limited by m_AttackInterval, so 0.2 seconds allows at most five shots per
        // second. The timer resets only when a shot is fired, so while there is no target a search
        // runs every frame.
        if (Time.time - m_LastAttackTime >= m_AttackInterval)
        {
            // 搜索当前是否还有攻击的成员
            if (m_CurPlayerTarget != null && m_CurPlayerTarget.GetTransform() != null)
            {
                // A dead target is not fired at; a new target is searched instead.
                if (m_CurPlayerTarget.HP > 0)
                {
                    // The fire point is aimed again right before shooting so the ray uses the
                    // target's latest position.
                    m_FirePoint.LookAt(m_CurPlayerTarget.GetTransform().position + new Vector3(0, 1, 0));
                    m_LastAttackTime = Time.time; 
                    ShootBullet();
                }
                else
                {
                    FindNextTarget();
                }
                
            }
            else
            {
                FindNextTarget();
            }
        }
	}

    void FindNextTarget()
    {
        // The old target is cleared first, so outside net play modes, or with no candidate in
        // range, the turret ends up with no target.
        m_CurPlayerTarget = null;
        float min_distance = m_Radius;

        if (GameApp.GetInstance().GetGameData().CurPlayMode 
            != GamePlayMode.Local 
            && GameApp.GetInstance().GetGameData().IsNetPlayMode)
        {
            List<BrariVex.Player> player_list = new List<BrariVex.Player>();

            // Candidates must belong to another group, be alive and be strictly closer than
            // m_Radius; members of the owner's group are skipped.
            foreach (BrariVex.Player p in PlayerManager.Instance.GetRecipientPlayerList())
            {
                if (p != null && m_Player != null && p.GetTransform() != null && m_Player.GetTransform() != null)
                {
                    if (p.m_iNGroupID == m_Player.m_iNGroupID)
                    {
                        continue;
                    }

                    float distance = (transform.position - p.GetTransform().position).sqrMagnitude;
                    if (distance < min_distance * min_distance && p.HP > 0)
                    {
                        player_list.Add(p);
                    }
                }
            }

			// 玩家是主角
			BrariVex.Player player = GameApp.GetInstance().GetGameScene().GetPlayer();
			// The scene's own player faces the same group, range and health tests, unless it is
			// the turret owner itself.
			if(m_Player != null && player.GetTransform() != null && m_Player.GetTransform() != null && m_Player != player)
			{
				if(m_Player.m_iNGroupID != player.m_iNGroupID)
				{
                    float distance = (transform.position - player.GetTransform().position).sqrMagnitude;
                    if (distance < min_distance * min_distance && player.HP > 0)
                    {
                        player_list.Add(player);
                    }
				}
			}

            //比较距离
            float dis_min = m_Radius * m_Radius;
            // The closest candidate wins, and because the test is strict, a tie keeps the earlier
            // one in the list. For example, candidates at squared distances 400 and 100 leave the
            // one at 100, which is 10 units away.
            foreach (BrariVex.Player p in player_list)
            {
                if (p != null && p.GetTransform() != null)
                {
                    float distance = (transform.position - p.GetTransform().position).sqrMagnitude;
                    if (distance < dis_min)
                    {
                        m_CurPlayerTarget = p;
                        dis_min = distance;
                    }
                }
            }
        }
        
    }
}
