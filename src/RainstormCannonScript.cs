/*
 * Runs a drivable twin-gun turret with regenerating hit points. Awake finds the fire points and
 * four particle effects by child name and hides the effects. Outside local play mode, a trigger
 * contact from a root object on layer 11 seats the scene's player through SetDriver, which also
 * raises the turret. Update then turns the turret and fire points with the player's view, and
 * fires both guns at most every 0.2 s while the player fires. OnHit lowers hit points and shows
 * light or heavy damage; heavy damage sets m_bRestoreToFull, which blocks driving until
 * regeneration refills the hit points.
 */
using UnityEngine;

public class RainstormCannonScript : ItemScript
{
    /// <summary>
    /// Hit points run from 0 to 1000. OnHit compares them with 500 and 100 to choose the damage
    /// effect.
    /// </summary>
    private float m_MaxHp = 1000f;
    private float m_Hp = 1000f;
    BrariVex.Player m_player;

    /// <summary>
    /// Starting at -1, Time.time - (-1) &gt;= 3 holds once Time.time reaches 2, so regeneration can
    /// run from two seconds in.
    /// </summary>
    float m_LastHittedTime = -1f;
    ParticleSystem m_LeftGunFireEffect;
    ParticleSystem m_RightGunFireEffect;
    ParticleSystem m_BrokenLevel1Effect;
    ParticleSystem m_BrokenLevel2Effect;

    public GameObject m_BulletPrefab;
    GameObject m_FirePoint1;
    GameObject m_FirePoint2;

    /// <summary>
    /// Set when hit points fall to 100 or below. While it is set, CanBeDrived refuses a driver;
    /// Update clears it once hit points are full again and hides the heavy damage effect.
    /// </summary>
    bool m_bRestoreToFull = false;

    /// <summary>
    /// With -1 and a 0.2 s interval, the first volley can fire at once.
    /// </summary>
    float m_LastFireTime = -1f;
    float m_FireInterval = 0.2f;

    void Awake()
    {
        // These child names must exist on the turret, as .gameObject is read on each find result.
        m_FirePoint1 = transform.FindChild("FirePoint1").gameObject;
        m_FirePoint2 = transform.FindChild("FirePoint2").gameObject;
        GameObject leftGunFireObj = transform.FindChild("GunFire1").gameObject;
        m_LeftGunFireEffect = leftGunFireObj.GetComponent<ParticleSystem>();
        GameObject rightGunFireObj = transform.FindChild("GunFire2").gameObject;
        m_RightGunFireEffect = rightGunFireObj.GetComponent<ParticleSystem>();
        GameObject highBrokenObj = transform.FindChild("HighDamageParticle").gameObject;
        m_BrokenLevel1Effect = highBrokenObj.GetComponent<ParticleSystem>();
        GameObject lowBrokenObj = transform.FindChild("LowDamageParticle").gameObject;
        m_BrokenLevel2Effect = lowBrokenObj.GetComponent<ParticleSystem>();

        ShowGunFire(false);
        ShowBrokenLevel1Effect(false);
        ShowBrokenLevel2Effect(false);
    }

    // Use this for initialization
    void Start ()
    {
	
	}

    // Update is called once per frame
    void Update()
    {
        // Regeneration starts 3 s after the last hit, at 50 hit points per second, so going from
        // 100 to 1000 takes 18 s.
        if (Time.time - m_LastHittedTime >= 3f)
        {
            float prevHp = m_Hp;
            m_Hp += 50f * Time.deltaTime;
            if (m_Hp >= m_MaxHp)
            {
                // The light damage effect is hidden only on the frame in which hit points first
                // reach the maximum.
                if (prevHp < m_MaxHp)
                {
                    ShowBrokenLevel1Effect(false);
                }
                m_Hp = m_MaxHp;
            }
        }

        // This runs after regeneration, so the frame that fills the hit points also unlocks the
        // turret and hides heavy damage.
        if (m_bRestoreToFull && m_Hp >= m_MaxHp)
        {
            m_Hp = m_MaxHp;
            m_bRestoreToFull = false;
            ShowBrokenLevel2Effect(false);
        }

        if(null != m_player)
        {
            // player control rotation
            float pitchAngle = m_player.CameraPitchAngle;
            float horiAngle = m_player.GetTransform().eulerAngles.y;
            // The player's yaw goes to the turret's local z rotation, and the camera pitch, plus
            // 90 degrees, goes to each fire point's x rotation.
            transform.localRotation = Quaternion.Euler(0f, 0f, horiAngle);
            m_FirePoint1.transform.localRotation = Quaternion.Euler(90f + pitchAngle, 0f, 0f);
            m_FirePoint2.transform.localRotation = Quaternion.Euler(90f + pitchAngle, 0f, 0f);

            if(m_player.IsFire)
            {
                // At 0.2 s this allows up to 5 volleys of two bullets per second; a slower frame
                // rate gives fewer.
                if (Time.time - m_LastFireTime >= m_FireInterval)
                {
                    Fire();
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.Local)
        {
            bool bCanBeDrived = CanBeDrived();
            if (bCanBeDrived && null == m_player)
            {
                if (collider.transform.root.gameObject.layer == 11)
                {
                }
            }
        }
        else
        {
            bool bCanBeDrived = CanBeDrived();
            if (bCanBeDrived && null == m_player)
            {
                // The driver seated is the scene's player, whichever layer-11 object touched the
                // trigger.
                if (collider.transform.root.gameObject.layer == 11)
                {
                    SetDriver(BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer());
                }
            }
        }
    }

    public override void OnHit(WeaponHitInfo hitInfo, BrariVex.Player playerCauseHit)
    {
        // The old value lets each effect change happen only on the hit that crosses a threshold.
        float old_hp = m_Hp;
        m_Hp -= hitInfo.damage;

        // Hit points stop at 0. The turret only locks and regenerates; nothing here destroys it.
        if (m_Hp < 0f)
        {
            m_Hp = 0f;
        }

        // Every hit, even one of zero damage, restarts the 3 s regeneration delay.
        m_LastHittedTime = Time.time;

        // Thresholds: falling from above 500 to between 100 and 500 shows light damage. Falling to
        // 100 or below shows heavy damage, in place of light damage if that showed, and locks the
        // turret until full.
        if (old_hp > 500f)
        {
            // From 600, a hit of 200 leaves 400 and shows light damage, and a hit of 550 leaves 50
            // and shows heavy damage. Landing exactly on 500 shows neither.
            if (m_Hp < 500f && m_Hp > 100f)
            {
                ShowBrokenLevel1Effect(true);
            }
            else if (m_Hp <= 100f)
            {
                ShowBrokenLevel2Effect(true);

                m_bRestoreToFull = true;
            }
            else
            {
                // normal
                
            }
        }
        else if( old_hp > 100f)
        {
            // Dropping from the light band to 100 or below swaps light damage for heavy damage.
            if (m_Hp <= 100f)
            {
                ShowBrokenLevel1Effect(false);
                ShowBrokenLevel2Effect(true);

                m_bRestoreToFull = true;
            }
        }
    }

    public void Init()
    {
        // Refills hit points and unlocks driving, but leaves any damage effect as it is.
        m_Hp = m_MaxHp;
        m_bRestoreToFull = false;
    }

    public void SetDriver(BrariVex.Player player)
    {
        m_player = player;
        m_player.Drive = true;

        // set player position to driver position
        Vector3 driverpos = transform.position + transform.forward * 1.5f + transform.up * 0.15f;
        m_player.GetTransform().position = driverpos;
        float horiAngle = m_player.GetTransform().eulerAngles.y;
        // This is the same yaw mapping as in Update, so the turret faces the player's heading at
        // once.
        transform.localRotation = Quaternion.Euler(0f, 0f, horiAngle);

        // rise action
        Rise();
    }

    public void KickDriver()
    {
        // set the player pos
        m_player.PlayerObject.transform.position = transform.position + transform.forward * 1.5f;
        m_player.Drive = false;
        m_player = null;

        // decline action
        Decline();
    }

    /// <summary>
    /// check whether is meet the driven condition
    /// </summary>
    bool CanBeDrived()
    {
        // The turret can be driven only when it has no current driver and no heavy-damage lock.
        bool bResult = true;
        if (null == m_player)
        {
            if (m_bRestoreToFull)
            {
                bResult = false;
            }
            else
            {
                bResult = true;
            }
        }
        else
        {
            bResult = false;
        }

        return bResult;
    }

    public void Fire()
    {
        // left fire
        GameObject bullet_obj = GameObject.Instantiate(m_BulletPrefab, m_FirePoint1.transform.position, Quaternion.identity) as GameObject;
		if (null != bullet_obj)
		{
			Vector3 attackDir = m_FirePoint1.transform.forward;
			bullet_obj.transform.forward = attackDir;
			// The bullet model faces along the fire point, but the bullet travels along the main
			// camera's forward, so shots go where the view looks.
			attackDir = Camera.main.transform.forward;

            WeaponHitInfo hit_info = new WeaponHitInfo();
            hit_info.weaponCategory = WeaponCategory.NoWeapon;
            // Each bullet deals 30, so a full volley of two deals up to 60.
            hit_info.damage = 30f;
            hit_info.headShot = false;
            WeaponBulletScript bullet_script = bullet_obj.GetComponent<WeaponBulletScript>();
            bullet_script.m_Weapon = null;
            bullet_script.Speed = 25f;
            bullet_script.MoveDir = attackDir;
            bullet_script.AttackRange = 100f;
            bullet_script.HitInfo = hit_info;
            bullet_script.Init();
		}

        // right fire
        GameObject r_bullet_object = GameObject.Instantiate(m_BulletPrefab, m_FirePoint2.transform.position, Quaternion.identity) as GameObject;
        if (null != r_bullet_object)
        {
            Vector3 attackDir = m_FirePoint2.transform.forward;
            r_bullet_object.transform.forward = attackDir;
            attackDir = Camera.main.transform.forward;

            WeaponHitInfo hit_info = new WeaponHitInfo();
            hit_info.weaponCategory = WeaponCategory.NoWeapon;
            hit_info.damage = 30f;
            hit_info.headShot = false;
            WeaponBulletScript bullet_script = r_bullet_object.GetComponent<WeaponBulletScript>();
            bullet_script.m_Weapon = null;
            bullet_script.Speed = 25f;
            bullet_script.MoveDir = attackDir;
            bullet_script.AttackRange = 100f;
            bullet_script.HitInfo = hit_info;
            bullet_script.Init();
        }

        // Each volley restarts both muzzle flashes and records the time for the interval check.
        ShowGunFire(true);
        m_LastFireTime = Time.time;
    }

    /// <summary>
    /// Casts up to 100 units against layerMask. On a hit it returns the hit point and object;
    /// otherwise it returns the point 100 units along the ray, with hitObj null.
    /// </summary>
    public Vector3 GetWeaponAimTargetPosition(Ray weapon_ray, int layerMask, out GameObject hitObj)
    {
        hitObj = null;
        Vector3 target_pos;
        Ray ray = weapon_ray;
        RaycastHit hit;
        float maxDistance = 100f;
        if (Physics.Raycast(ray, out hit, maxDistance, layerMask))
        {
            target_pos = hit.point;
            hitObj = hit.transform.gameObject;
        }
        else
        {
            float distance = 100f;
            target_pos = ray.GetPoint(distance);
        }

        return target_pos;
    }

    void Rise()
    {
		// MoveBy is relative: the turret moves 0.3 units along z over 0.5 s. Decline moves -0.3,
		// so a rise followed by a decline returns the turret to its start.
		iTween.MoveBy(gameObject, iTween.Hash("z", .3f, "time", .5f, "easetype", "easeinoutexpo",
		                                       "onstart", "segmentStarted", "onstartparams", "Rise started...",
		                                       "onupdate", "segmentUpdated", "onupdateparams", "move", //move the model
		                                       "oncomplete", "segmentComplete", "oncompleteparams", "Rise stopped.")); 
    }

    void Decline()
    {
		iTween.MoveBy(gameObject, iTween.Hash("z", -.3f, "time", .5f, "easetype", "easeinoutexpo",
		                                       "onstart", "segmentStarted", "onstartparams", "Rise started...",
		                                       "onupdate", "segmentUpdated", "onupdateparams", "move", //move the model
		                                       "oncomplete", "segmentComplete", "oncompleteparams", "Rise stopped."));
    }

    void ShowGunFire(bool bShow)
    {
        if (bShow)
        {
            if (null != m_LeftGunFireEffect)
            {
                // Clear before Play drops leftover particles, so each show restarts the effect
                // from the beginning.
                m_LeftGunFireEffect.Clear(true);
                m_LeftGunFireEffect.enableEmission = true;
                m_LeftGunFireEffect.Play(true);
            }
            
            if(null != m_RightGunFireEffect)
            {
                m_RightGunFireEffect.Clear(true);
                m_RightGunFireEffect.enableEmission = true;
                m_RightGunFireEffect.Play(true);
            }
        }
        else
        {
            if (null != m_LeftGunFireEffect)
            {
                m_LeftGunFireEffect.Clear(true);
                m_LeftGunFireEffect.enableEmission = false;
                m_LeftGunFireEffect.Stop(true);
            }

            if (null != m_RightGunFireEffect)
            {
                m_RightGunFireEffect.Clear(true);
                m_RightGunFireEffect.enableEmission = false;
                m_RightGunFireEffect.Stop(true);
            }
        }
    }

    void ShowBrokenLevel1Effect(bool bShow)
    {
        if (null != m_BrokenLevel1Effect)
        {
            if (bShow)
            {
                // The object is activated before playing, and on hiding it is stopped before being
                // deactivated.
                m_BrokenLevel1Effect.gameObject.SetActiveRecursively(true);
                m_BrokenLevel1Effect.Clear(true);
                m_BrokenLevel1Effect.enableEmission = true;
                m_BrokenLevel1Effect.Play(true);
            }
            else
            {
                m_BrokenLevel1Effect.Clear(true);
                m_BrokenLevel1Effect.enableEmission = false;
                m_BrokenLevel1Effect.Stop(true);
                m_BrokenLevel1Effect.gameObject.SetActiveRecursively(false);
            }
        }
    }

    void ShowBrokenLevel2Effect(bool bShow)
    {
        if (null != m_BrokenLevel2Effect)
        {
            if (bShow)
            {
                m_BrokenLevel2Effect.gameObject.SetActiveRecursively(true);
                m_BrokenLevel2Effect.Clear(true);
                m_BrokenLevel2Effect.enableEmission = true;
                m_BrokenLevel2Effect.Play(true);
            }
            else
            {
                m_BrokenLevel2Effect.Clear(true);
                m_BrokenLevel2Effect.enableEmission = false;
                m_BrokenLevel2Effect.Stop(true);
                m_BrokenLevel2Effect.gameObject.SetActiveRecursively(false);
            }
        }
    }
}
