/*
 * Implements the firing, magazine and aiming logic shared by weapons built on Weapon. Initialize
 * copies stats from a WeaponInfo, and SetWeaponOwner then rescales damage and magazine size
 * through the owner. A caller drives firing with StartFire, then UpdateFire once per shot, then
 * StopFire. UpdateFire spends a round when the owner allows it and calls OnDoFire; subclasses
 * supply OnStartFire and OnStopFire. When continuous fire is off, m_ShotContinusousCounter latches
 * after the first StartFire, so holding fire gives one shot until StopFire clears it. OnUpdate
 * refreshes the aim target from a camera raycast every third frame, but only for the scene
 * player's current weapon.
 */
using UnityEngine;
using BrariVex;

// 武器基础类
public abstract class WeaponBase : Weapon
{
	protected int m_attrDMG;	
	protected int m_attrRPM;	
	protected int m_attrACC;
	protected float m_DMGMinRangePer;	
	protected float m_DMGMaxRangePer;
	protected int m_ammoCapacity;		// 弹药容量
	protected int m_ammoCurrentAmount;	// 当前剩余弹药
	protected int m_ammoTotal;			// 弹药总数
	protected int m_attrBulletSpeed;	//子弹速度
	/// <summary>
	/// Number of StartFire presses since the last StopFire, used only when m_attrShotContinusous is
	/// false; a nonzero value blocks both StartFire and CouldMakeNextShoot.
	/// </summary>
	protected int m_ShotContinusousCounter = 0;	
	
	/// <summary>
	/// When false, the weapon fires once per StartFire/StopFire pair instead of repeating while
	/// held.
	/// </summary>
	protected bool m_attrShotContinusous = true;	
	
	
	/// <summary>
	/// Set by StartFire and cleared by StopFire or an empty magazine; UpdateFire does nothing while
	/// it is false.
	/// </summary>
	protected bool m_fire;
	protected float  m_intervalTime;	// 射击两发子弹的时间间隔
	protected float  m_hitTimePer;	// 每颗子弹命中率
	
	/// <summary>
	/// Time.time of the latest OnDoFire; CouldMakeNextShoot measures m_intervalTime from it.
	/// </summary>
	protected float m_LastFireTime;
	
	private GameObject m_aimTargetPosObj = null;
	
	private Vector3 m_aimStartPos = Vector3.zero;

	protected WeaponBase()
	{

	}

	public override void ShowDebugInfo()
	{
		if(null == m_aimTargetPosObj)
		{
			// The debug cube is created on the first call only and then reused.
			m_aimTargetPosObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			m_aimTargetPosObj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		}
		m_aimTargetPosObj.transform.position = base.AimTargetPos;
		Debug.DrawLine(m_gameObject.transform.position, base.AimTargetPos);
	}


    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);
		        
        // 获取该武器相应属性
        m_attrDMG = weaponInfo.attrDMG;
        // The rate of fire is turned into seconds per shot as 60 / RPM, so 600 RPM gives a 0.1 s
        // interval.
        m_attrRPM = weaponInfo.attrRPM;
        m_attrACC = weaponInfo.attrACC;
		
        m_ammoCapacity = weaponInfo.ammoCapacity;
        // The magazine starts empty, so StartFire refuses to fire until it is refilled;
        // WeaponBuilder.CreateWeapon calls Reload right after Initialize for this reason.
        m_ammoCurrentAmount = 0;
        // A very large reserve keeps the m_ammoTotal > 0 part of NeedReload true; nothing in this
        // class lowers it.
        m_ammoTotal = 10000000;
        m_attrBulletSpeed = weaponInfo.attrBulletSpeed;
		m_attrShotContinusous = weaponInfo.attrWeaponShotContinuous;	
		m_DMGMinRangePer = weaponInfo.attrDMGMinRangePer;
		m_DMGMaxRangePer = weaponInfo.attrDMGMaxRangePer;
				
        // 枪械本身的射击速度(秒/颗)
        m_intervalTime = 60.0f / weaponInfo.attrRPM;
        
        // 初始化射击状态为false
        m_fire = false;
    }
	
    /**
	 * @brief 设置武器拥有者
	 */
	public override void SetWeaponOwner( IWeaponOwner weapon_owner )
	{
		base.SetWeaponOwner( weapon_owner );
        if (null != m_weaponOwner)
        {
            // Overrides the raw damage set by Initialize, floored to an int. Because Initialize
            // resets m_attrDMG and m_ammoCapacity to raw config values, the owner must be set
            // after Initialize.
            m_attrDMG = Mathf.FloorToInt(m_weaponOwner.CalcWeaponDamage(m_WeaponInfo.attrDMG));

            // For example, a base capacity of 30 plus an owner bonus of 5 gives 35. The current
            // round count is left alone, so the larger size only matters at the next refill.
            m_ammoCapacity = m_WeaponInfo.ammoCapacity + m_weaponOwner.GetWeaponAmmoCapacityAdditive();

            // Gives the body a look point 300 units ahead of the owning player before any
            // camera-based aim update runs.
            AimBodyLookPos = m_weaponOwner.GetOwnerPlayer().GetTransform().position + m_weaponOwner.GetOwnerPlayer().GetTransform().forward * 300;
        }
	}

    // 当射击武器时，调用此函数
    public override void StartFire(bool useScreenAimTarget = true)
    {
		if( m_ammoCurrentAmount > 0 )
        {
			if( !m_attrShotContinusous )
			{
				// On the first press the counter goes from 0 to 1 and the weapon fires. Another
				// StartFire before StopFire takes the else branch and only clears m_fire.
				if( 0 == m_ShotContinusousCounter )
				{
					m_ShotContinusousCounter ++;
					m_fire = true;
					
		            OnStartFire(useScreenAimTarget);	
				}
				else
				{
					m_fire = false;
				}
			}
			else
			{
				m_fire = true;
				
       			OnStartFire(useScreenAimTarget);
			}
        }
		else
		{
			// With an empty magazine the weapon neither fires nor calls OnStartFire.
			m_fire = false;
		}
    }

    public override void StopFire()
    {
		// Guarding on m_fire means repeated StopFire calls run OnStopFire only once per burst.
		if( m_fire )
		{
			if( m_ShotContinusousCounter>0 )
			{
				m_ShotContinusousCounter = 0;	
			}
			
			m_fire = false;
		
			OnStopFire();
		}
    }

	/// <summary>
	/// No timing check is made here, so callers pace shots with CouldMakeNextShoot.
	/// </summary>
	public override void UpdateFire(bool useScreenAimTarget = true)
    {
        if (!m_fire)
        {
            return;
        }

        if (m_ammoCurrentAmount > 0)
        {
            // 减子弹
			bool UseMag = true;
			if( m_weaponOwner != null )
			{
				// The owner can let a shot go without consuming a round; OnDoFire still runs
				// either way.
				UseMag = m_weaponOwner.CheckSpendBullet();
			}
			if( UseMag )
			{
            	m_ammoCurrentAmount -= 1;
			}
			
            OnDoFire(useScreenAimTarget);
        }
        else
        {
	        // The magazine ran dry mid-burst, so firing ends exactly as if StopFire had been
	        // called.
	        m_fire = false;
			
			OnStopFire();
        }
    }

    public override bool NeedReload()
    {
        return m_ammoCurrentAmount <= 0 && m_ammoTotal > 0;
    }

    public override bool ShouldReload()
    {
        // Uses 10% of capacity as the threshold: with a capacity of 30 this is true for 0, 1 or 2
        // rounds left.
        return m_ammoCurrentAmount < (m_ammoCapacity * 0.1f);
    }

    public override float GetFireIntervalTime()
    {
        return m_intervalTime;
    }
    
    public override void SetFireIntervalTime(float value)
    {
        m_intervalTime = value;
    }
	
	public override void SetHitTimePer( float hitTimePer )
	{
        m_hitTimePer = hitTimePer;
	}
	public override float GetHitTimePer()
	{
		return m_hitTimePer;
	}
	
    public override int GetAmmoTotal()
    {
        return m_ammoTotal;
    }

    public override int GetAmmoCapacity()
    {
        return m_ammoCapacity;
    }

    public override int GetAmmoCurrentAmount()
    {
        return m_ammoCurrentAmount;
    }
    
    public virtual float GetAttrDMG()
    {
        float dmg = m_attrDMG;
        // When the min is not above the max, damage is scaled by 1 plus a random fraction. For
        // example, base 100 with a range of -0.1 to 0.2 gives 90 to 120. Otherwise the flat base
        // value is returned.
        if( m_DMGMinRangePer <= m_DMGMaxRangePer )
		{
	        dmg = m_attrDMG * (1.0f+Random.Range(m_DMGMinRangePer, m_DMGMaxRangePer));
		}
        return dmg;
    }

    protected override void OnActive()
    {
        // 激活武器时的声音
		if(null != m_audioController )
		{
			m_audioController.PlayAudio("Weap_charge");
		}
    }
    protected override void OnDeactive()
    {
    }
    protected abstract void OnStartFire(bool useScreenAimTarget = true);   
    protected abstract void OnStopFire();
	protected virtual void OnDoFire(bool useScreenAimTarget = true)
	{
		// Records the shot time that CouldMakeNextShoot compares against.
		m_LastFireTime = Time.time;
	}
	
	public override void OnUpdate( float deltaTime )
    {
		// Limits the raycast to the scene player's equipped weapon and to one frame in three
		// (frameCount % 3 == 1).
		if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this && Time.frameCount % 3 == 1)
		{
			UpdateAimTargetInfo();
		}
	}

    // 是否可以进行下一次射击
    public override bool CouldMakeNextShoot()
    {
        bool result = false;
		// The comparison is strict: with a 0.1 s interval and a last shot at 5.0, the next shot is
		// allowed only once Time.time passes 5.1.
		if( ( Time.time - m_LastFireTime ) > m_intervalTime )
		{
            result = true;
		}
		
		// A non-continuous weapon that has already fired this press stays blocked until StopFire
		// resets the counter.
		if( !m_attrShotContinusous && m_ShotContinusousCounter>0 )
		{
			result = false;
		}
		
        return result;
    }
	
	//fire
	protected virtual void Fire(bool useScreenAimTarget = true)
	{
		ShotOnce = true;
	}

    //子弹击中什么东西
    public virtual void OnBulletHit( Vector3 hitPos, int layerMask, SceneHitParticleManager.enSceneHitParticleType hitParticleType )
    {

    }
    public virtual void CreateSceneHitParticle(SceneHitParticleManager.enSceneHitParticleType hitParticleType, Vector3 pos)
    {
    }
	
	public virtual Vector3 GetScreenAimTargetPosition(out GameObject hitObj, int layerMask,float max_range=300.0f)
    {
		// 瞄准点为屏幕中心
        hitObj = null;
        // Jitters the aim point uniformly within crosshairRange around the screen center; for
        // example, an x range of 40 gives ±20 pixels.
        float startX = Screen.width/2f + Random.Range(-m_WeaponInfo.crosshairRange.x/2, m_WeaponInfo.crosshairRange.x/2);
		float startY = Screen.height/2f + Random.Range(-m_WeaponInfo.crosshairRange.y/2, m_WeaponInfo.crosshairRange.y/2);
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(startX, startY, 0.0f));
		
        Vector3 targetPoint = ray.GetPoint(max_range); 

		
		TPSSimpleCameraScript camera_cs = Camera.main.GetComponent<TPSSimpleCameraScript>();
		if( camera_cs != null )
		{
			// 射线的实际起点
			float distToPlayer = camera_cs.GetCameraDistanceFromPlayerXZ();
			
			// Moves the ray origin forward by the camera's horizontal distance from the player, so
			// nothing between the camera and that distance can be hit.
			Vector3 startPoint = ray.GetPoint(distToPlayer);
			
			ray = new Ray(startPoint, ray.direction);
		}
		
        RaycastHit hit;
		float dist = max_range;
		// The cast reaches only max_range, but on a miss the target is placed 1000 units along the
		// (possibly shifted) ray.
		if( Physics.Raycast(ray, out hit, (float)dist, (int)layerMask) ) 
		{
            targetPoint = hit.point;
            hitObj = hit.transform.gameObject;
		}
		else
		{
			float range = 1000.0f;
			targetPoint = ray.GetPoint(range);
		}
		// Stores the result in AimTargetPos, which ShowDebugInfo also draws.
		AimTargetPos = targetPoint;
        return targetPoint;
    }

    // 根据角色需要修正枪的方向
    public Vector3 GetWeaponAimTargetPosition(Ray weapon_ray, out GameObject hitObj, int layerMask = (1 << 9) + (1 << 10), float max_range = 300.0f)
    {
        hitObj = null;

        // 射击目标点计算
        Vector3 targetPoint;
        Ray ray = weapon_ray;
        RaycastHit hit;
        float dist = max_range;
        // Uses the same hit/miss rule as GetScreenAimTargetPosition, but on the caller's ray, with
        // no spread and no update of AimTargetPos.
        if (Physics.Raycast(ray, out hit, (float)dist, (int)layerMask))
        {
            targetPoint = hit.point;
            hitObj = hit.transform.gameObject;
        }
        else
        {
            float range = 1000.0f;
            targetPoint = ray.GetPoint(range);
        }
        return targetPoint;
    }

    public virtual void UpdateAimTargetInfo()
    {
		//大相机射线
		Ray bodyRay = new Ray(Camera.main.transform.position, Camera.main.transform.forward*1000);
        // Ray normalizes its direction, so this point is 300 units in front of the camera.
        AimBodyLookPos = bodyRay.GetPoint( 300 );
		
		//默认
		CurWeaponAimType = enAimTargetType.Aim_Normal;

		m_aimStartPos = bodyRay.origin;
        RaycastHit hit;
		GameObject hitObj = null;
		
		float max_range = 300.0f;
		int layerMask = (1 << 9) + (1 << 10) + (1 << 12) + (1 << 16) + (1 << 17) + (1 << 18) + (1 << 19);
		if (Physics.Raycast(bodyRay, out hit, (float)max_range, (int)layerMask))
        {
			AimTargetPos = hit.point;

			// Hits on layers 18 or 19 count as enemies; the root object of the hit is passed to
			// the owner's team check, which can downgrade the result to Aim_Team.
			if( hit.transform.gameObject.layer == 18 
			   || hit.transform.gameObject.layer == 19 )
			{
				hitObj = hit.transform.root.gameObject;
				CurWeaponAimType = enAimTargetType.Aim_Enemy;
				
				//判断是否为当前武器所有者的队友
				if (m_weaponOwner != null)
				{
					bool isTeam = m_weaponOwner.GetAimTargetIsTeam(hitObj);
					if (isTeam)
					{
						CurWeaponAimType = enAimTargetType.Aim_Team;
					}
				}
			}
        }
		else
		{
			// On a miss, the aim point is 1000 units along the camera's forward.
			CurWeaponAimType = enAimTargetType.Aim_Normal;
			float range = 1000.0f;
			AimTargetPos = bodyRay.GetPoint(range);
		}
    }
	
	public override void PreStart()
	{
	}
}
