using UnityEngine;
using BrariVex;

/// <summary>
/// Each shot also plants the weapon's turret bullet where the shot landed; the turret shoots the
/// nearest enemy for the weapon's extra damage and lasts the configured bullet duration.
/// </summary>
public class WeaponPlayer012 : WeaponPlayer
{
	// The shot itself is instant; the bullet prefab is the turret.
	public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
	{
		return null;
	}

	protected override void Fire(bool useScreenAimTarget = true)
	{
		base.Fire(useScreenAimTarget);
		if (m_weaponOwner == null || string.IsNullOrEmpty(m_WeaponInfo.strWeaponBullet))
		{
			return;
		}
		GameObject turretObj = Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + m_WeaponInfo.strWeaponBullet), AimTargetPos, Quaternion.identity) as GameObject;
		Weapon012BulletScript turret = turretObj.GetComponent<Weapon012BulletScript>();
		if (turret != null)
		{
			turret.Init(m_weaponOwner.GetOwnerPlayer());
			turret.Damage = m_WeaponInfo.attrDmgEx;
		}
		if (m_WeaponInfo.attrBulletDuration > 0)
		{
			Destroy(turretObj, m_WeaponInfo.attrBulletDuration);
		}
	}
}

/// <summary>
/// Bow: the arrow homes on the enemy under the crosshair when the shot was aimed at one.
/// </summary>
public class WeaponPlayer019 : WeaponPlayer
{
	public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
	{
		GameObject arrow = base.CreateBullet(pos, rotation);
		if (arrow != null)
		{
			arrow.GetComponent<HunterArrowBulletScript>();
		}
		return arrow;
	}

	protected override void OnBulletCreated(GameObject bulletObj, GameObject aimedObj, Vector3 aimTargetPos)
	{
		HunterArrowBulletScript arrow = bulletObj.GetComponent<HunterArrowBulletScript>();
		if (arrow == null || aimedObj == null || m_weaponOwner == null || !PhysicsLayer.CollisionWithPlayer(aimedObj))
		{
			return;
		}
		Player target = PlayerManager.Instance.GetRecipientByObj(aimedObj.transform.root.gameObject, false);
		if (target != null && target.m_iNGroupID != m_weaponOwner.GetOwnerPlayer().m_iNGroupID)
		{
			arrow.SetTargetPlayer(target);
		}
	}
}

public class WeaponPlayer020 : WeaponPlayer
{
}

public class WeaponPlayer102 : WeaponPlayer
{
}
