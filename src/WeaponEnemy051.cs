/*
 * An NPC handgun that switches to a big shot on shots 6, 11, 16 and so on, giving that shot the
 * "Weapon_051_Bullet_Big" bullet and the "GunFire_Big" muzzle effect. OnDoFire sets m_bBigFire
 * before the base shot runs, and CreateBullet and ShowGunFire read it afterwards. Double damage
 * and the m_BigFireEnengy cost depend on a separate flag, m_bIsBigFireDamage.
 */
using System;
using UnityEngine;
using BrariVex;

/// <summary>
/// 敌方051玩家机器人武器
/// </summary>
public class WeaponEnemy051 : WeaponEnemyHandgun
{
	bool m_bIsFireBtnHold = false;
	bool m_bBigFire = false;
	bool m_bIsBigFireDamage = false;
	
	private GameObject m_GunFireObj_BigFire = null; 
	int m_FireCounter = 0;
	
	float m_BigFireTime = 1.2f;
	/// <summary>
	/// Energy charged per shot in place of the normal cost while m_bIsBigFireDamage is set.
	/// </summary>
	int m_BigFireEnengy = 35;
	float m_FireBtnHoldStartTime = -1.0f;
	

	public override void Initialize (GameObject prefab, WeaponInfo weaponInfo)
	{
		base.Initialize (prefab, weaponInfo);
		m_FireCounter = 0;
		
		// The big muzzle effect is optional. When it exists, it gets a DisactiveTimerScript whose
		// activeTime is the particle duration, and it starts stopped and inactive, like the normal
		// template.
		if (m_transform.Find ("GunFire_Big") != null)
		{
			m_GunFireObj_BigFire = m_transform.Find("GunFire_Big").gameObject;
			
			DisactiveTimerScript dlyScript = m_GunFireObj_BigFire.GetComponent<DisactiveTimerScript>();
			if(null == dlyScript)
			{
				dlyScript = m_GunFireObj_BigFire.AddComponent<DisactiveTimerScript>();
			}

			
			ParticleSystem ps = m_GunFireObj_BigFire.GetComponent<ParticleSystem>();
			if(null != ps)
			{
				ps.playOnAwake = false;
				ps.loop = false;
				
				ps.Clear();
				ps.enableEmission = false;
				ps.Stop();
				
				dlyScript.activeTime = ps.duration;
			}
			
			dlyScript.Init();
			
			m_GunFireObj_BigFire.SetActive(false);
		}
	}
	 
	protected override void OnActive()
    { 
		base.OnActive();
		
		m_GunFireObj_BigFire.SetActive(false);
    }
	
	protected override void OnStartFire(bool useScreenAimTarget = true)
	{	
	}
	
	protected override void OnStopFire()
    {
    }
	
	protected override void OnDoFire(bool useScreenAimTarget = true)
    {
		// Tests the count before incrementing it: the first shot sees 0 and is normal, and the
		// sixth sees 5 and is big, so every fifth shot after the first is big.
		if( m_FireCounter > 0 && (m_FireCounter%5)==0 )
		{
			m_bBigFire = true;
		}
		else
		{
			m_bBigFire = false;
		}
		m_FireCounter ++;
        base.OnDoFire(useScreenAimTarget);
    }

    public override void OnUpdate(float deltaTime)
    {
		base.OnUpdate(deltaTime);
    }
	
	
    public override bool CouldMakeNextShoot()
    {
        return base.CouldMakeNextShoot();
    }
	
	public override float GetAttrDMG()
	{
		float dmg = base.GetAttrDMG();
		if( m_bIsBigFireDamage )
		{
			// For example, a rolled damage of 50 becomes 100.
			dmg *= 2.0f;
		}
		return dmg;
	}
	public override int GetShotEnergyAmount()
	{
		int amgConsume = base.GetShotEnergyAmount();
		if( m_bIsBigFireDamage )
		{
			amgConsume = m_BigFireEnengy;
		}
		return amgConsume;
	}
	
	// 创建子弹
	public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
	{
		// Reflects whether the most recent OnDoFire chose a big shot.
		if( m_bBigFire )
		{
			GameObject bullet = UnityEngine.Object.Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/Weapon_051_Bullet_Big"), pos, rotation) as GameObject;
			
			ParticleSystem ps = bullet.GetComponent<ParticleSystem>();
			if(null != ps)
			{
				ps.Clear();
				ps.enableEmission = true;
				ps.Play();
			}
			return bullet;
		}
		
		return base.CreateBullet( pos, rotation );
	}
	
	public override void ShowGunFire(bool bShow)
	{
		// Clones the big effect with the same lifetime rule as WeaponEnemy.ShowGunFire; otherwise
		// it falls back to the normal muzzle effect.
		if( m_bBigFire )
		{
			if(null != m_GunFireObj_BigFire && bShow)
			{	
				GameObject gunFire = UnityEngine.Object.Instantiate(m_GunFireObj_BigFire, m_GunFireObj_BigFire.transform.position, m_GunFireObj_BigFire.transform.rotation) as GameObject;
				gunFire.transform.parent = m_GunFireObj_BigFire.transform.parent;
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
		else
		{
			base.ShowGunFire( bShow );
		}
	}
}
