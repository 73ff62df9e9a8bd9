using UnityEngine;
using BrariVex;

/// <summary>
/// Player weapons below category 1000: a magazine that each shot empties by one round and that
/// Reload fills from the reserve. A shot is an instant ray when the bullet is fast (over 100) and
/// has no collider, otherwise the bullet object flies and its script applies the hit.
/// </summary>
public abstract class WeaponPlayer : WeaponBase
{
	protected GameObject m_GunFireObj = null;

	public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
	{
		base.Initialize(prefab, weaponInfo);
		SetHitTimePer(0.3f);

		if (m_transform.Find("GunFire") != null)
		{
			m_GunFireObj = m_transform.Find("GunFire").gameObject;
			m_GunFireObj.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the magazine from the reserve, e.g. 7 left of 30 takes 23.
	/// </summary>
	public override void Reload()
	{
		int take = Mathf.Min(m_ammoCapacity - m_ammoCurrentAmount, m_ammoTotal);
		if (take > 0)
		{
			m_ammoCurrentAmount += take;
			m_ammoTotal -= take;
		}
	}

	protected override void OnStartFire(bool useScreenAimTarget = true)
	{
	}

	protected override void OnStopFire()
	{
	}

	protected override void OnDoFire(bool useScreenAimTarget = true)
	{
		base.OnDoFire(useScreenAimTarget);
		Fire(useScreenAimTarget);
	}

	protected bool IsLocalPlayerWeapon()
	{
		return GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this;
	}

	protected Transform GetFirePoint()
	{
		Transform firePoint = m_transform.Find("Bone_Weapon/FirePoint");
		return firePoint != null ? firePoint : m_transform;
	}

	/// <summary>
	/// The local player's weapon aims along the screen centre; a remote copy aims at the point its
	/// owner sent; without the screen the fire point's forward is used.
	/// </summary>
	protected Vector3 GetShotTarget(Transform firePoint, bool useScreenAimTarget, out GameObject hitObj)
	{
		if (!useScreenAimTarget)
		{
			return GetWeaponAimTargetPosition(new Ray(firePoint.position, firePoint.forward), out hitObj, PhysicsLayer.LayerMasks_BulletAimTarget, 300f);
		}
		if (IsLocalPlayerWeapon())
		{
			return GetScreenAimTargetPosition(out hitObj, PhysicsLayer.LayerMasks_BulletAimTarget, 300f);
		}
		GetWeaponAimTargetPosition(new Ray(firePoint.position, AimTargetPos - firePoint.position), out hitObj, PhysicsLayer.LayerMasks_BulletAimTarget, 300f);
		return AimTargetPos;
	}

	protected WeaponHitInfo CreateHitInfo(Vector3 dir)
	{
		WeaponHitInfo hitInfo = new WeaponHitInfo();
		hitInfo.weaponCategory = m_category;
		hitInfo.weaponLevel = m_WeaponInfo.m_WeaponLevel;
		hitInfo.weaponType = m_type;
		hitInfo.damage = GetAttrDMG();
		hitInfo.headShot = false;
		hitInfo.hitDir = dir;
		hitInfo.hitBackType = m_WeaponInfo.m_HitBackType;
		hitInfo.hitBackDistance = m_WeaponInfo.GetHitBackDistance();
		return hitInfo;
	}

	protected override void Fire(bool useScreenAimTarget = true)
	{
		base.Fire(useScreenAimTarget);

		Transform firePoint = GetFirePoint();
		GameObject hitObj;
		Vector3 aimTargetPos = GetShotTarget(firePoint, useScreenAimTarget, out hitObj);
		Vector3 forward = (aimTargetPos - firePoint.position).normalized;

		WeaponHitInfo hitInfo = CreateHitInfo(forward);
		hitInfo.hitPoint = aimTargetPos;

		if (null != m_audioController)
		{
			m_audioController.PlayAudio("Fire");
		}

		GameObject bulletObj = CreateBullet(firePoint.position, Quaternion.LookRotation(forward));
		WeaponBulletScript bullet = null;
		bool hasCollider = false;
		if (bulletObj != null)
		{
			bulletObj.transform.forward = forward;
			hasCollider = bulletObj.GetComponent<Collider>() != null;
			bullet = bulletObj.GetComponent<WeaponBulletScript>();
			if (bullet != null)
			{
				bullet.m_Weapon = this;
				bullet.Speed = m_attrBulletSpeed;
				bullet.MoveDir = forward;
				bullet.AttackRange = 100f;
			}
			OnBulletCreated(bulletObj, hitObj, aimTargetPos);
		}

		bool handled = false;
		if (bulletObj == null || (m_attrBulletSpeed > 100 && !hasCollider))
		{
			if (bullet != null)
			{
				bullet.SetFastAimTargetPos(aimTargetPos);
			}
			if (hitObj != null)
			{
				handled = ApplyHit(hitObj, aimTargetPos, hitInfo);
			}
		}
		if (!handled && m_weaponOwner != null)
		{
			m_weaponOwner.HandleHitInfo(hitInfo);
		}

		if (bullet != null)
		{
			bullet.HitInfo = hitInfo;
			bullet.Init();
		}

		ShowGunFire();

		if (m_weaponOwner != null)
		{
			m_weaponOwner.OneShoot();
		}
	}

	/// <summary>
	/// Applies an instant shot to what the ray met. Only the local player's weapon deals damage;
	/// the owner scales the hit before the target takes it. Returns whether the owner saw the hit.
	/// </summary>
	protected bool ApplyHit(GameObject hitObj, Vector3 hitPos, WeaponHitInfo hitInfo)
	{
		bool handled = false;
		int particleLayer = hitObj.layer;
		SceneHitParticleManager.enSceneHitParticleType particleType = SceneHitParticleManager.enSceneHitParticleType.None;

		if (PhysicsLayer.CollisionWithPlayer(hitObj))
		{
			particleLayer = PhysicsLayer.PLAYER;
			Player p = PlayerManager.Instance.GetRecipientByObj(hitObj.transform.root.gameObject, false);
			if (p != null)
			{
				particleType = p.GetShield() <= 0 ? SceneHitParticleManager.enSceneHitParticleType.PlayerHit_NoShield
					: SceneHitParticleManager.enSceneHitParticleType.PlayerHit_WithShield;

				if (IsLocalPlayerWeapon() && GameApp.GetInstance().GetGameData().IsNetPlayMode
					&& p.m_iNGroupID != PlayerManager.Instance.GetPlayerClass().m_iNGroupID && m_weaponOwner != null)
				{
					handled = true;
					hitInfo.headShot = hitObj.layer == PhysicsLayer.PLAYER_HEAD;
					hitInfo.targetBeCritFacPer = p.GetBeCritFacPer();
					m_weaponOwner.HandleHitInfo(hitInfo);

					p.NPlayerOnHitted(hitInfo);
					PlayerHitProperty hitProperty = p.OnHit(hitInfo, -1);
					if (hitProperty != null)
					{
						GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, p.GetTransform().position + new Vector3(0f, 2.1f, 0f));
					}
				}
			}
		}
		else if (PhysicsLayer.CollisionWithFloor(hitObj))
		{
			particleType = SceneHitParticleManager.enSceneHitParticleType.GroundHit_Metal;
		}
		else if (PhysicsLayer.CollisionWithWall(hitObj))
		{
			particleType = SceneHitParticleManager.enSceneHitParticleType.WallHit;
		}
		else if (PhysicsLayer.CollisionWithItems(hitObj))
		{
			particleLayer = PhysicsLayer.ITEMS;
			particleType = SceneHitParticleManager.enSceneHitParticleType.WallHit;
			ItemScript item = hitObj.GetComponent<ItemScript>();
			if (item != null && m_weaponOwner != null)
			{
				handled = true;
				m_weaponOwner.HandleHitInfo(hitInfo);
				item.OnHit(hitInfo, m_weaponOwner.GetOwnerPlayer());
			}
		}
		else if (PhysicsLayer.CollisionWithShield(hitObj))
		{
			particleType = SceneHitParticleManager.enSceneHitParticleType.AdvancingShieldHit;
		}

		OnBulletHit(hitPos, particleLayer, particleType);
		return handled;
	}

	public override void OnBulletHit(Vector3 hitPos, int layerMask, SceneHitParticleManager.enSceneHitParticleType hitParticleType)
	{
		base.OnBulletHit(hitPos, layerMask, hitParticleType);
		CreateSceneHitParticle(hitParticleType, hitPos);
	}

	public override void CreateSceneHitParticle(SceneHitParticleManager.enSceneHitParticleType hitParticleType, Vector3 pos)
	{
		if (hitParticleType != SceneHitParticleManager.enSceneHitParticleType.None)
		{
			SceneHitParticleManager.Instance().CreateHitParticle(hitParticleType, pos);
		}
	}

	/// <summary>
	/// The configured bullet prefab, or none when the weapon has no bullet.
	/// </summary>
	public virtual GameObject CreateBullet(Vector3 pos, Quaternion rotation)
	{
		if (string.IsNullOrEmpty(m_WeaponInfo.strWeaponBullet))
		{
			return null;
		}
		return Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + m_WeaponInfo.strWeaponBullet), pos, rotation) as GameObject;
	}

	protected virtual void OnBulletCreated(GameObject bulletObj, GameObject aimedObj, Vector3 aimTargetPos)
	{
	}

	protected void ShowGunFire()
	{
		if (m_GunFireObj != null)
		{
			// Each shot gets its own copy so rapid shots overlap; the template stays hidden.
			GameObject gunFire = Instantiate(m_GunFireObj, m_GunFireObj.transform.position, m_GunFireObj.transform.rotation) as GameObject;
			gunFire.transform.parent = m_GunFireObj.transform.parent;
			gunFire.SetActive(true);
			ParticleSystem ps = gunFire.GetComponent<ParticleSystem>();
			Destroy(gunFire, ps != null ? ps.duration : 0.5f);
		}
	}
}

public class WeaponPlayerHandgun : WeaponPlayer
{
	// Shots still owed of the current burst; the owner decides the burst size (one unless a talent
	// adds more), and the extra shots cost no rounds.
	protected int m_CurShootBulletCount;

	protected override void OnDoFire(bool useScreenAimTarget = true)
	{
		base.OnDoFire(useScreenAimTarget);
		if (m_CurShootBulletCount <= 0 && m_weaponOwner != null)
		{
			m_CurShootBulletCount = m_weaponOwner.GetFireBulletCountOfHandGun();
		}
		m_CurShootBulletCount--;
	}

	// The rest of a burst fires one shot per frame.
	public override void OnUpdate(float deltaTime)
	{
		base.OnUpdate(deltaTime);
		if (m_CurShootBulletCount > 0)
		{
			OnDoFire(true);
		}
	}
}

public class WeaponPlayerMachineGun : WeaponPlayer
{
}

public class WeaponPlayerSubmachineGun : WeaponPlayer
{
}

public class WeaponPlayerSniperRifle : WeaponPlayer
{
}

public class WeaponPlayerRPG : WeaponPlayer
{
}

/// <summary>
/// One blast per shot along the aim ray; no bullet object flies.
/// </summary>
public class WeaponPlayerShotgun : WeaponPlayer
{
	public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
	{
		return null;
	}
}
