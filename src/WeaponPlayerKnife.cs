using System.Collections.Generic;
using UnityEngine;
using BrariVex;

/// <summary>
/// Melee weapon: it never runs out, and each swing hits every enemy and item in a cone in front of
/// the holder. A swing can kill at once with the holder's seckill chance.
/// </summary>
public class WeaponPlayerKnife : WeaponPlayer
{
	const int MeleeAmmo = 100000000;
	const float AttackRange = 3.0f;
	// Cosine of the cone's half angle (60 degrees).
	const float AttackConeCos = 0.5f;

	public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
	{
		base.Initialize(prefab, weaponInfo);
		m_ammoCurrentAmount = MeleeAmmo;
	}

	public override void Reload()
	{
		m_ammoCurrentAmount = MeleeAmmo;
	}

	public override bool NeedReload()
	{
		return false;
	}

	public override bool ShouldReload()
	{
		return false;
	}

	/// <summary>
	/// Base chance of a one-hit kill for this knife's level (0.30 at level 0, 0.60 at level 6).
	/// </summary>
	public float GetSecKillPercent()
	{
		return DataConfig.GetWeaponKnifeSeckillPer(m_WeaponInfo.m_WeaponLevel);
	}

	/// <summary>
	/// The swing trail: the configured bullet prefab, following the holder for half a second.
	/// </summary>
	public void CreateKnifeTrail()
	{
		if (string.IsNullOrEmpty(m_WeaponInfo.strWeaponBullet))
		{
			return;
		}
		GameObject trail = Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + m_WeaponInfo.strWeaponBullet), m_transform.position, m_transform.rotation) as GameObject;
		if (m_weaponOwner != null)
		{
			trail.transform.parent = m_weaponOwner.GetOwnerPlayer().GetTransform();
		}
		Destroy(trail, 0.5f);
	}

	protected override void Fire(bool useScreenAimTarget = true)
	{
		ShotOnce = true;
		Reload();
		if (null != m_audioController)
		{
			m_audioController.PlayAudio("Fire");
		}
		if (m_weaponOwner == null)
		{
			return;
		}

		Player owner = m_weaponOwner.GetOwnerPlayer();
		// Only the local player's swing deals damage; copies of others only play it.
		if (IsLocalPlayerWeapon())
		{
			Transform ownerTrans = owner.GetTransform();
			int mask = (1 << PhysicsLayer.PLAYER) | (1 << PhysicsLayer.PLAYER_HEAD) | (1 << PhysicsLayer.PLAYER_BODY) | (1 << PhysicsLayer.ITEMS);
			Collider[] cols = Physics.OverlapSphere(ownerTrans.position + Vector3.up, AttackRange, mask);
			List<Object> struck = new List<Object>();
			foreach (Collider col in cols)
			{
				GameObject root = col.transform.root.gameObject;
				if (root == owner.PlayerObject)
				{
					continue;
				}
				Vector3 toTarget = root.transform.position - ownerTrans.position;
				toTarget.y = 0;
				if (toTarget.sqrMagnitude > 0.01f && Vector3.Dot(ownerTrans.forward, toTarget.normalized) < AttackConeCos)
				{
					continue;
				}

				WeaponHitInfo hitInfo = CreateHitInfo(toTarget.normalized);
				hitInfo.hitPoint = col.transform.position;
				if (Random.Range(0f, 1f) < owner.GetSecKillPercent())
				{
					// Over 1000 counts as a one-hit kill in the death statistics.
					hitInfo.damage = 10000;
				}

				if (PhysicsLayer.CollisionWithPlayer(col.gameObject))
				{
					Player p = PlayerManager.Instance.GetRecipientByObj(root, false);
					if (p == null || struck.Contains(p.PlayerObject) || p.m_iNGroupID == owner.m_iNGroupID)
					{
						continue;
					}
					struck.Add(p.PlayerObject);
					hitInfo.targetBeCritFacPer = p.GetBeCritFacPer();
					m_weaponOwner.HandleHitInfo(hitInfo);
					p.NPlayerOnHitted(hitInfo);
					PlayerHitProperty hitProperty = p.OnHit(hitInfo, -1);
					if (hitProperty != null)
					{
						GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, p.GetTransform().position + new Vector3(0f, 2.1f, 0f));
					}
				}
				else if (PhysicsLayer.CollisionWithItems(col.gameObject))
				{
					ItemScript item = col.gameObject.GetComponent<ItemScript>();
					if (item == null || struck.Contains(item))
					{
						continue;
					}
					struck.Add(item);
					m_weaponOwner.HandleHitInfo(hitInfo);
					item.OnHit(hitInfo, owner);
				}
			}
		}
		m_weaponOwner.OneShoot();
	}
}
