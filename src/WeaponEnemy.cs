/*
 * Replaces magazine ammo with a regenerating energy pool for NPC weapons. Each fired shot spends
 * GetShotEnergyAmount, clamped at zero. Stopping fire or running dry turns on regeneration, and
 * OnUpdate refills energy once m_fCommonEnergyRestoreInterval seconds have passed, at a per-second
 * rate chosen by whether the pool had emptied. An emptied pool blocks CouldMakeNextShoot until it
 * is full again. The ammo getters report energy values, and NeedReload is always false. Subclasses
 * supply bullets and hit particles, while ShowGunFire spawns a short-lived copy of the "GunFire"
 * child.
 */
using UnityEngine;
using BrariVex;

public abstract class WeaponEnemy : WeaponBase
{
    // 射击准确率
    public float m_shotRate;
    // 爆头率
    public float m_headShotRate;
	
	protected GameObject m_GunFireObj = null; 
	
	protected int m_ammoEnergyCapacity;
    protected int m_ammoEnergyCurrentAmount;
    protected int m_ammoEnergyTotal;
	protected int m_ammoEnergyShotAmount;
	/// <summary>
	/// True when regeneration started from an empty pool; while it is set and regeneration is on,
	/// CouldMakeNextShoot refuses.
	/// </summary>
	protected bool m_bEnergyRestoreToFull;
	
	/// <summary>
	/// Time.time when firing last stopped; regeneration waits m_fCommonEnergyRestoreInterval
	/// seconds after it.
	/// </summary>
	protected float m_fLastStopFireTime;
	protected bool m_bEnergyRestoreEnable = false;
	/// <summary>
	/// Despite its name, OnUpdate uses this as energy per second, multiplying it by deltaTime.
	/// </summary>
	protected float m_ammoEnergyRestoreInterval;
	protected float m_ammoEnergyRestoreToFullInterval;
	/// <summary>
	/// Holds fractional regenerated energy between frames until at least one whole unit can be
	/// added.
	/// </summary>
	protected float m_CurEnergyRestoreAmount=0;
	protected float m_fCommonEnergyRestoreInterval = 3;	
	
	
	public float AmmoEnergyRestoreInterval
	{
		get{ return m_ammoEnergyRestoreInterval; }
		set{ m_ammoEnergyRestoreInterval = value; }
	}
	public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);
        m_ammoEnergyCapacity = weaponInfo.ammoEnergyCapacity;
        // The pool starts full.
        m_ammoEnergyCurrentAmount = m_ammoEnergyCapacity;
        m_ammoEnergyTotal = weaponInfo.ammoEnergyAmount;
        m_ammoEnergyShotAmount = weaponInfo.ammoEnergyShotAmount;
		
        // This is the partial-refill rate; StopFire later switches between it and the to-full
        // rate.
        m_ammoEnergyRestoreInterval = weaponInfo.ammoEnergyRestoreAmount;
        m_ammoEnergyRestoreToFullInterval = weaponInfo.ammoEnergyRestoreToFullAmount;
		m_ammoEnergyRestoreInterval = weaponInfo.ammoEnergyRestoreAmount / 1.0f;
		
		m_CurEnergyRestoreAmount = 0.0f;
		m_bEnergyRestoreToFull = false;
		m_bEnergyRestoreEnable = false;
		
		// The optional "GunFire" child is kept as an inactive template with auto-play and looping
		// off; ShowGunFire clones it for each shot.
		if (m_transform.Find ("GunFire") != null)
		{
			m_GunFireObj = m_transform.Find("GunFire").gameObject;
			ParticleSystem ps = m_GunFireObj.GetComponent<ParticleSystem>();
			if(null != ps)
			{
				ps.playOnAwake = false;
				ps.loop = false;
			}
			m_GunFireObj.SetActive(false);
		}
    }
	
	// 当射击武器时，调用此函数
    public override void StartFire(bool useScreenAimTarget = true)
    {
		// Unlike WeaponBase, the counter here is only incremented and nothing in this class blocks
		// on it, so repeated presses keep firing.
		if( m_ammoEnergyCurrentAmount > 0 )
        {
			// Starting to fire cancels any regeneration in progress.
			m_bEnergyRestoreEnable = false;
			
			if( !m_attrShotContinusous )
			{
       			m_ShotContinusousCounter++;
				m_fire = true;
				OnStartFire(useScreenAimTarget);	
			}
			else
			{
				m_fire = true;
       			OnStartFire(useScreenAimTarget);
			}
        }
		else
		{
			m_fire = false;
		}
    }

    // 武器键抬起时，调用此函数
    public override void StopFire()
    {
	    if(m_fire)
		{
			m_fire = false;
		
			if( m_ShotContinusousCounter > 0 )
			{
				m_ShotContinusousCounter = 0;	
			}
			
			m_fLastStopFireTime = Time.time;
			
			// The rate is chosen only when regeneration is not already running. An empty pool
			// selects the to-full rate and locks shooting until the pool is full.
			if( m_bEnergyRestoreEnable == false )
			{
				m_bEnergyRestoreEnable = true;
				
				if( m_ammoEnergyCurrentAmount <= 0.0f )
				{
					m_bEnergyRestoreToFull = true;
					m_ammoEnergyRestoreInterval = m_WeaponInfo.ammoEnergyRestoreToFullAmount;
				}
				else
				{
					m_bEnergyRestoreToFull = false;
					m_ammoEnergyRestoreInterval = m_WeaponInfo.ammoEnergyRestoreAmount;
				}
			}
			
       		OnStopFire();
		}
    }

    public override void UpdateFire(bool useScreenAimTarget = true)
    {
        if (!m_fire)
        {
            return;
        }

        if (m_ammoEnergyCurrentAmount > 0)
        {
            // 减能量
			bool UseMag = true;
			if( m_weaponOwner != null )
			{
				UseMag = m_weaponOwner.CheckSpendBullet();
			}
			if( UseMag )
			{
            	// Subtracts the shot cost, then clamps the result to 0..capacity; for example, 10
            	// energy with a cost of 35 leaves 0.
            	m_ammoEnergyCurrentAmount -= GetShotEnergyAmount();
				m_ammoEnergyCurrentAmount = Mathf.Clamp(m_ammoEnergyCurrentAmount, 0, m_ammoEnergyCapacity);
			}
			
            OnDoFire(useScreenAimTarget);
        }
        else
        {
	        // Running dry mid-burst starts to-full regeneration at once, timed from now.
	        m_fire = false;
			m_fLastStopFireTime = Time.time;
			m_bEnergyRestoreEnable = true;
			m_bEnergyRestoreToFull = true;
			m_ammoEnergyRestoreInterval = m_WeaponInfo.ammoEnergyRestoreToFullAmount;
		
			OnStopFire();
        }
    }
	
	public override void OnUpdate( float deltaTime )
    {
		base.OnUpdate( deltaTime );
		
		// For example, at a rate of 20/s and deltaTime 0.016, each frame adds 0.32; after four
		// frames the accumulator holds 1.28, so 1 unit is added and 0.28 is carried over. A value
		// of exactly 1.0 waits one more frame because the check is strict.
		if( m_bEnergyRestoreEnable && (Time.time - m_fLastStopFireTime) > m_fCommonEnergyRestoreInterval )
		{
			m_CurEnergyRestoreAmount += m_ammoEnergyRestoreInterval * deltaTime;
			
			if( m_CurEnergyRestoreAmount > 1.0f )
			{
				int restoreValue = Mathf.FloorToInt(m_CurEnergyRestoreAmount);
				m_CurEnergyRestoreAmount -= restoreValue;
				
            	m_ammoEnergyCurrentAmount += restoreValue;
				m_ammoEnergyCurrentAmount = Mathf.Clamp(m_ammoEnergyCurrentAmount, 0, m_ammoEnergyCapacity);
			}
			
			// Reaching full turns regeneration off and clears the remainder, which also lifts the
			// to-full lock in CouldMakeNextShoot.
			if( m_ammoEnergyCurrentAmount>=m_ammoEnergyCapacity )
			{
				m_bEnergyRestoreEnable = false;
				m_CurEnergyRestoreAmount = 0;
			}
		}
	}
	
    public override bool NeedReload()
    {
		return false;// don't use reload for weapon npc
    }

    public override int GetAmmoTotal()
    {
        return m_ammoEnergyTotal;
    }

    public override int GetAmmoCapacity()
    {
        return m_ammoEnergyCapacity;
    }

    public override int GetAmmoCurrentAmount()
    {
        return m_ammoEnergyCurrentAmount;
    }


    public override void WeaponControl(string command, string value)
    {
    }

    public override void Reload()
    {
        // Fills only the inherited magazine count; firing in this class checks energy instead.
        m_ammoCurrentAmount = m_ammoCapacity;
    }

    protected override void OnActive()
    {
        base.OnActive();
    }
    protected override void OnDeactive()
    {

    }

    protected override void OnStartFire(bool useScreenAimTarget = true)
    {
    }
	
    protected override void OnStopFire()
    {
    }
    protected override void OnDoFire(bool useScreenAimTarget = true)
    {
        base.OnDoFire( useScreenAimTarget );
    }
	
	
    // 是否可以进行下一次射击
    public override bool CouldMakeNextShoot()
    {
        bool result = false;
        if ((Time.time - m_LastFireTime) > m_intervalTime)
        {
            result = true;
        }
        
        // Besides the timing check, an empty pool or a pending to-full refill also blocks the
        // shot; the non-continuous counter is not consulted.
        if( m_ammoEnergyCurrentAmount <= 0 )
        {
        	result = false;
        }
		
		if( m_bEnergyRestoreEnable && m_bEnergyRestoreToFull )
		{
			result = false;
		}
		
        return result;
    }
	
	//fire
	protected override void Fire(bool useScreenAimTarget = true)
	{
		base.Fire(useScreenAimTarget);
	}
	
	//子弹击中什么东西
	public override void OnBulletHit(Vector3 hitPos, int layerMask, SceneHitParticleManager.enSceneHitParticleType hitParticleType  )
    {
		base.OnBulletHit(hitPos, layerMask, hitParticleType);
		
		CreateBulletHitParticle( hitPos );
    }
	
	public abstract GameObject CreateBullet(Vector3 pos, Quaternion rotation);

	public abstract GameObject CreateBulletHitParticle(Vector3 pos);
	
	public virtual void ShowGunFire(bool bShow)
	{
		if(null != m_GunFireObj && bShow)
		{	
			// The clone is parented next to the template and destroyed after its particle
			// duration, or after 0.5 s if it has no particle system.
			GameObject gunFire = UnityEngine.Object.Instantiate(m_GunFireObj, m_GunFireObj.transform.position, m_GunFireObj.transform.rotation) as GameObject;
			gunFire.transform.parent = m_GunFireObj.transform.parent;
			gunFire.SetActive(true);
			
			float destroyTime = 0.5f;
			ParticleSystem ps = gunFire.GetComponent<ParticleSystem>();
			if(null != ps)
			{
				ps.Clear();
				ps.time = 0;
				ps.enableEmission = true;
				ps.Play();
			
				destroyTime = ps.duration;
			}
			UnityEngine.Object.Destroy(gunFire, destroyTime);
		}
	}
	
	public virtual int GetShotEnergyAmount()
	{
		// Virtual so subclasses can change the cost per shot, as WeaponEnemy051 does.
		int ammoConsume = m_ammoEnergyShotAmount;
		
		return ammoConsume;
	}

	void HitByRate()
	{
	}
}
