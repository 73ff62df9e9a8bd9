/*
 * Shared helpers for building UI objects. CreateObject clones a prefab, names and parents it, then
 * fills it through its IDataSetter component. The GameData overload of CreateModel chooses an
 * equip slot and collects the avatar, weapon and props. The other overload instantiates the
 * PlayerShow root, mounts those parts and loops an upper-body idle animation.
 */
using BrariVex;
using static PlayerUIShow;
using UnityEngine;

public class BrariVexTools
{
    public const int AUTO_NUMBER_LENGTH = 9;

    public static TDataSetter CreateObject<TDataSetter, T>(
        T data,
        GameObject prefab,
        string name,
        Transform parent = null,
        bool localScale = true) where TDataSetter : MonoBehaviour, IDataSetter<T>
    {
        GameObject gob = GameObject.Instantiate(prefab) as GameObject;
        gob.SetActive(true);
        gob.name = name;
        // Setting Transform.parent keeps the world transform, which changes local scale under a
        // scaled parent; restoring the saved value keeps the prefab's local scale.
        Vector3 scale = gob.transform.localScale;
        gob.transform.parent = parent;
        if (localScale)
        {
            gob.transform.localScale = scale;
        }

        // Precondition: the prefab root must carry a TDataSetter component, because Set is called
        // on the result directly.
        TDataSetter setter = gob.GetComponent<TDataSetter>();
        setter.Set(data);
        return setter;
    }

    /// <summary>
    /// 对应界面生成模型
    /// </summary>
    public static GameObject CreateModel(GameData data)
    {
        EquipSetSlot equipSetSlot = data.CurrentEquipSlot;
        BrariVex.Avatar.AvatarType avatarType = data.GetEquippedAvatar(data.CurrentEquipSlot);
        // If the current slot has no avatar, the whole display, including weapon and props, is
        // taken from the Normal slot.
        if (avatarType == BrariVex.Avatar.AvatarType.None)
        {
            equipSetSlot = EquipSetSlot.Normal;
        }
        PlayerUIShowData uiShowData = new PlayerUIShowData
        {
            AvatarType = data.GetEquippedAvatar(equipSetSlot),
            WeaponCategory = data.GetEquippedWeapon(equipSetSlot, WeaponSlot.First),
            PropsTypes = data.GetEquippedProps(equipSetSlot)
        };
        return CreateModel(uiShowData);
    }

    /// <summary>
    /// 传入参数的UIShowData，生成UI界面的模型
    /// </summary>
    public static GameObject CreateModel(PlayerUIShowData uiShowData)
    {
        GameObject modelRoot = GameObject.Instantiate(Resources.Load("Player/PlayerShow")) as GameObject;
        BrariVex.Avatar avatar = new BrariVex.Avatar(uiShowData.AvatarType);
        GameObject avatarPrefab = avatar.CreateGameObject(BrariVex.Avatar.BattleTypeForAvatar.Normal);
        AvatarMounter.MountMultiSkinnedMesh(modelRoot, avatarPrefab, avatar.AvtName);
        // The avatar object only supplies meshes for the mount and is discarded afterwards.
        GameObject.Destroy(avatarPrefab);

        Weapon weapon = WeaponBuilder.CreateWeapon(uiShowData.WeaponCategory);
        weapon.SetActive();
        Transform weaponAnchor = modelRoot.transform.Find("Bip01/UpBodyRotate/Bip01 Prop1");
        weapon.Mount(modelRoot.transform, weaponAnchor);
        weapon.SetWeaponOwner(null);

        foreach (Props.enPropsType propsType in uiShowData.PropsTypes)
        {
            Props.MountProps(modelRoot.transform, uiShowData.AvatarType, propsType, Props.PropsMountType.ShowPanel);
        }

        WeaponInfo wi = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(uiShowData.WeaponCategory);
        string animSuffix = wi.animSuffix;
        // The clip name is built from the weapon's suffix, so suffix "_A" gives
        // "Idle01_A_UpperBody"; the root's Animation must hold that clip.
        string strIdleAnim = "Idle01" + animSuffix + "_UpperBody";
        modelRoot.GetComponent<Animation>()[strIdleAnim].wrapMode = WrapMode.Loop;
        modelRoot.GetComponent<Animation>().Play(strIdleAnim);

        return modelRoot;
    }

}
