/*
 * Builds a preview model of a player for a UI camera. Init clears any earlier model and skips
 * invalid avatar or weapon choices. It then creates the model, applies the avatar's skinned
 * meshes, mounts the default weapon, starts its looping upper-body idle and mounts props. The
 * model is a clone of a prefab loaded once from Resources and then cached. ChangeAvatar,
 * ChangeWeapon and MountProps all rely on that prefab and on m_PlayerPosition. Showing or hiding
 * the player toggles only the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

public class PlayerUIShow : MonoBehaviour
{
	public class PlayerUIShowData
	{
		public Avatar.AvatarType AvatarType;
		public WeaponCategory WeaponCategory;
		public List<Props.enPropsType> PropsTypes;
	}

	public Camera m_Camera;
	public Transform m_PlayerPosition;
	private GameObject m_PlayerPrefab;
	private GameObject m_PlayerShow;
	private Avatar.AvatarType m_AvatarTypeShow = Avatar.AvatarType.Avatar_001;
	private WeaponCategory m_WeaponCategoryShow = WeaponCategory.Weapon_001;
	private List<Props.enPropsType> m_PropsTypes;
	private GameObject m_WeaponGameObject;
	private List<GameObject> m_PropObjects;
	protected bool m_bHaveWeekRankWing = false;

    public void SetWeekRankWing(bool bHave)
    {
        m_bHaveWeekRankWing = bHave;
    }

	public void Init(PlayerUIShowData uiShowData)
	{
		if(m_PlayerShow != null)
		{
			Destroy(m_PlayerShow);
		}

		// Returning here leaves the old model destroyed and nothing new built, so later calls that
		// touch m_PlayerShow need a successful Init first.
		if(uiShowData.AvatarType == Avatar.AvatarType.Invalid
		|| uiShowData.WeaponCategory == WeaponCategory.NoWeapon)
		{
			return;
		}

		if(m_PlayerPrefab == null)
		{
			m_PlayerPrefab = Resources.Load("Player/PlayerShow") as GameObject;
		}

		m_PlayerShow = Instantiate(m_PlayerPrefab) as GameObject;
		m_PlayerShow.transform.parent = transform;
		m_PlayerShow.transform.position = m_PlayerPosition.position;

		m_AvatarTypeShow = uiShowData.AvatarType;
		ChangeAvatar(m_AvatarTypeShow);

		m_WeaponCategoryShow = uiShowData.WeaponCategory;
		ChangeWeapon(m_WeaponCategoryShow);


        // Props are copied into a new list, so later edits to the caller's list do not change what
        // MountProps mounts.
        m_PropsTypes = new List<BrariVex.Props.enPropsType>();

		if(uiShowData.PropsTypes != null)
		{
            foreach (BrariVex.Props.enPropsType p in uiShowData.PropsTypes)
            {
                m_PropsTypes.Add(p);
            }
		}

		MountProps();
	}

	public void ShowPlayer(bool bShow)
	{
		m_Camera.enabled = bShow;
	}

	public bool IsShowPlayer()
	{
		return m_Camera.enabled;
	}
	
	public void RotatePlayer(float deltaAngle)
	{
        if (m_PlayerShow != null)
        {
            m_PlayerShow.transform.Rotate(Vector3.up, deltaAngle);
        }
	}
	
	/// <summary>
	/// Turns the model about the world up axis by the negated horizontal delta, so it turns
	/// opposite to the sign of delta.x.
	/// </summary>
	public void RotatePlayer(Vector2 delta)
	{
        if (m_PlayerShow != null)
        {
            m_PlayerShow.transform.Rotate(Vector3.up, -delta.x, Space.World);
        }
	}
	
	public void PlayIdleAnimation(string weaponAnimSuffix)
	{
		// Uses the same naming as the UPPERBODY case of PlayerAnimationController, so a suffix S
		// gives "Idle01S_UpperBody". That clip must exist on the model's Animation.
		string idleAnim = "Idle01" + weaponAnimSuffix + "_UpperBody";
		m_PlayerShow.GetComponent<Animation>()[idleAnim].wrapMode = WrapMode.Loop;
		m_PlayerShow.GetComponent<Animation>().Play(idleAnim);
	}

	public void ChangeWeapon(WeaponCategory weapon_category)
	{
		if(m_WeaponCategoryShow != weapon_category)
		{
			Destroy(m_WeaponGameObject);
		}

		m_WeaponCategoryShow = weapon_category;
		//生成配置表中默认武器
		Weapon m_Weapon = WeaponBuilder.CreateWeapon(m_WeaponCategoryShow, 0);
		m_Weapon.SetActive(true);
		Transform tranWeaponBone = m_PlayerShow.transform.Find("Bip01/UpBodyRotate/Bip01 Prop1");
		m_Weapon.Mount(m_PlayerShow.transform, tranWeaponBone);
		m_Weapon.SetWeaponOwner(null);
    
		m_WeaponGameObject = m_Weapon.GetGameObject();
    
    WeaponInfo weaponInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(m_WeaponCategoryShow, 0);

    string weaponAnimSuffix = weaponInfo.animSuffix;
    PlayIdleAnimation(weaponAnimSuffix);
	}

    public void ChangeAvatar(Avatar.AvatarType avt_type)
	{
		if(m_AvatarTypeShow != avt_type)
		{
			Destroy(m_PlayerShow);
		}
		m_AvatarTypeShow = avt_type;

		Destroy(m_PlayerShow);
		m_PlayerShow = Instantiate(m_PlayerPrefab) as GameObject;
		m_PlayerShow.transform.parent = transform;
		m_PlayerShow.transform.position = m_PlayerPosition.position;
		// Each avatar change builds a new model turned 140 degrees about Y.
		m_PlayerShow.transform.localRotation = Quaternion.Euler(0,140,0);

		Avatar avt = new Avatar(m_AvatarTypeShow, 1);
		// The avatar's object serves only as a source of meshes: its skinned meshes are mounted
		// onto the preview model, and then it is destroyed.
		GameObject avt_gameObject = avt.CreateGameObject(Avatar.BattleTypeForAvatar.Normal);

		AvatarMounter.MountMultiSkinnedMesh(m_PlayerShow, avt_gameObject ,avt.AvtName);

		Destroy(avt_gameObject);
	}

	public void MountProps()
	{
		if(m_PropObjects != null)
		{
            for (int i = 0; i < m_PropObjects.Count; i++)
            {
                Destroy(m_PropObjects[i]);
            }

            m_PropObjects.Clear();
		}
		else
		{
			m_PropObjects = new List<GameObject>();
		}

		// Each prop type is mounted with the shop mount type. A null result is not kept, so
		// m_PropObjects can hold fewer entries than m_PropsTypes.
		if(m_PropsTypes.Count > 0)
		{
			foreach(BrariVex.Props.enPropsType propsType in m_PropsTypes)
			{
                GameObject propObject = BrariVex.Props.MountProps(m_PlayerShow.transform, m_AvatarTypeShow, propsType, BrariVex.Props.PropsMountType.Shop);
                if (propObject != null)
                {
                    m_PropObjects.Add(propObject);
                }
			}
		}
	}

	public void UnMountProps()
	{
		if(m_PropObjects != null)
		{
            for (int i = 0; i < m_PropObjects.Count; i++)
            {
                Destroy(m_PropObjects[i]);
            }
            m_PropObjects.Clear();
		}

		//清理伙伴安装的头盔
        for (int i = 0; i < m_PlayerShow.transform.childCount; i++)
        {
            Transform child = m_PlayerShow.transform.GetChild(i);
            if(child.name.StartsWith("helmet_"))
            {
	                SkinnedMeshRenderer helMesh = child.GetComponent<SkinnedMeshRenderer>();
	                if(helMesh != null && !helMesh.enabled)
	                {
	                    helMesh.enabled = true;
	                }
	        }
		}
	}
}
