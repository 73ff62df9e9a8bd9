using UnityEngine;
using BrariVex;

/// <summary>
/// Root of every weapon a player holds: the model object built from the weapon prefab, its config
/// row, its owner and the aim points the owner's camera ray feeds in. Firing, ammo and reload rules
/// live in the subclasses.
/// </summary>
public abstract class Weapon : Object
{
	public enum enAimTargetType
	{
		Aim_Normal = 0,
		Aim_Enemy,
		Aim_Team,
	}

	protected GameObject m_gameObject;
	protected Transform m_transform;
	protected WeaponInfo m_WeaponInfo;
	protected WeaponCategory m_category;
	protected WeaponType m_type;
	protected IWeaponOwner m_weaponOwner;
	protected TAudioController m_audioController;

	public Vector3 AimTargetPos { get; set; }
	public Vector3 AimBodyLookPos { get; set; }
	public enAimTargetType CurWeaponAimType { get; set; }
	// Set by each shot actually fired; the holder reads and clears it.
	public bool ShotOnce { get; set; }

	public WeaponType GetWeaponType() { return m_type; }
	public WeaponCategory GetWeaponCategory() { return m_category; }
	public WeaponInfo GetWeaponInfo() { return m_WeaponInfo; }
	public IWeaponOwner GetWeaponOwner() { return m_weaponOwner; }
	public GameObject GetGameObject() { return m_gameObject; }
	public string GetWeaponAnimSuffix() { return m_WeaponInfo.animSuffix; }

	/// <summary>
	/// Builds the model from the prefab; it stays hidden until SetActive(true).
	/// </summary>
	public virtual void Initialize(GameObject prefab, WeaponInfo weaponInfo)
	{
		m_WeaponInfo = weaponInfo;
		m_category = weaponInfo.category;
		m_type = weaponInfo.type;
		name = weaponInfo.name;
		m_gameObject = (GameObject)Instantiate(prefab);
		m_gameObject.name = weaponInfo.model;
		m_transform = m_gameObject.transform;
		m_audioController = m_gameObject.GetComponent<TAudioController>();
		if (m_audioController == null)
		{
			m_audioController = m_gameObject.AddComponent<TAudioController>();
		}
		m_gameObject.SetActive(false);
	}

	public virtual void SetWeaponOwner(IWeaponOwner weapon_owner)
	{
		m_weaponOwner = weapon_owner;
	}

	public void SetActive(bool active = true)
	{
		m_gameObject.SetActive(active);
		if (active)
		{
			OnActive();
		}
		else
		{
			StopFire();
			OnDeactive();
		}
	}

	/// <summary>
	/// Hangs the model on the given bone of the holder, with no offset.
	/// </summary>
	public void Mount(Transform holder, Transform bone)
	{
		m_transform.parent = bone != null ? bone : holder;
		m_transform.localPosition = Vector3.zero;
		m_transform.localRotation = Quaternion.identity;
	}

	public virtual void WeaponControl(string command, string value)
	{
	}

	public virtual void ShowDebugInfo()
	{
	}

	public abstract void PreStart();
	public abstract void Reload();
	public abstract void StartFire(bool useScreenAimTarget = true);
	public abstract void StopFire();
	public abstract void UpdateFire(bool useScreenAimTarget = true);
	public abstract bool NeedReload();
	public abstract bool ShouldReload();
	public abstract bool CouldMakeNextShoot();
	public abstract float GetFireIntervalTime();
	public abstract void SetFireIntervalTime(float value);
	public abstract void SetHitTimePer(float hitTimePer);
	public abstract float GetHitTimePer();
	public abstract int GetAmmoTotal();
	public abstract int GetAmmoCapacity();
	public abstract int GetAmmoCurrentAmount();
	public abstract void OnUpdate(float deltaTime);
	protected abstract void OnActive();
	protected abstract void OnDeactive();
}
