/*
 * Builds the profession shop page and runs its buy, equip and upgrade actions. Reset fetches the
 * valid professions from the shared shop transaction, fills three-cell group prefabs inside the
 * scroll view, then ShowFirst selects and scrolls to the equipped or first profession. Selecting a
 * cell refreshes the left panel and the preview player. Each purchase starts a transaction and
 * later finishes it for the current profession. Upgrades are split in two: UpgradeAvatar or
 * UpgradeWeapon fills the popup and starts the transaction, and the popup's OK or No callback
 * finishes or stops it. BackToMenu destroys the generated groups and clears both lists, so Reset
 * must run again before any other method.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using BrariVex;


public class ProfessionUI : MonoBehaviour, IShopUI
{
    /// <summary>
    /// Local Y of the first group in the scroll view; each later group sits one cell height lower.
    /// </summary>
    private const float ScrollStartY = 150f;
    private const float ScrollCellHeight = 170f; // one data group height

    public MainShopUI m_mainShopUI;
    public LeftGeneralUI_Profession m_leftGeneral;
    public UIScrollView m_scrollView;
    public UpgradePopPanel m_upgradePopPanel;

    public ProfessionSkillPreviewPanel skill_preview_panel_;

    private ShopUITransaction mTransaction;

    private BrariVex.EquipSetSlot mEquipSlot;
    /// <summary>
    /// Professions in display order; entry i*3+j is shown in cell j of group i.
    /// </summary>
    private List<BrariVex.Profession.ProfessionType> mProfessions;
    /// <summary>
    /// Cell components in the same order as mProfessions; every lookup by profession goes through
    /// this list.
    /// </summary>
    private List<ProfessionDataUI> mProfessionDataUIs;

    /// <summary>
    /// Profession that buy, equip and upgrade act on; set by ShowFirst and SelectProfession.
    /// </summary>
    private BrariVex.Profession.ProfessionType curProfession;
    public BrariVex.Profession.ProfessionType CurProfession { get { return curProfession; } }


    /// <summary>
    /// Rebuilds the whole list for the given equip slot. It expects BackToMenu to have cleared the
    /// previous groups, because this method only adds children to the scroll view.
    /// </summary>
    public void Reset(BrariVex.EquipSetSlot slot)
    {
        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;

        m_scrollView.ResetPosition();
        
		
        mProfessions = mTransaction.GetValidProfessionList();
        mProfessionDataUIs = new List<ProfessionDataUI>();
        // Ceiling division into groups of three, for example 7 professions give 2 full groups plus
        // remainder 1, so groupNum becomes 3.
        int groupNum = mProfessions.Count / 3;
        int groupRem = mProfessions.Count % 3;
        if (groupRem != 0) groupNum++;
        for (int i = 0; i < groupNum; i++)
        {
            GameObject dataGroupObj = GameObject.Instantiate(PrefabCache.Load<GameObject>("DataGroup_Profession")) as GameObject;
            dataGroupObj.transform.parent = m_scrollView.transform;
            // Stacks groups downward: group 0 at y 150, group 1 at -20, group 2 at -190.
            dataGroupObj.transform.localPosition = new Vector3(0f, ScrollStartY - i * ScrollCellHeight, 0f);
            dataGroupObj.transform.localScale = Vector3.one;
			
            DataGroup dataGroup = dataGroupObj.GetComponent<DataGroup>();
            int showNum = dataGroup.m_dataGroup.Length;
            // Only the last group can be partial; with remainder 1 it shows one cell and hides the
            // rest. The index below uses 3 as the stride, so this math assumes the prefab has
            // three cells.
            if (i == (groupNum - 1) && groupRem != 0) showNum = groupRem;
            for (int j = 0; j < dataGroup.m_dataGroup.Length; j++)
            {
                if (j < showNum)
                {
                    int index = i * 3 + j;
                    BrariVex.Profession.ProfessionType profType = mProfessions[index];
                    
                    // Register must come before UpdateData so the cell knows which profession to
                    // load.
                    dataGroup.m_dataGroup[j].GetComponent<ProfessionDataUI>().Register(this, profType);
                    dataGroup.m_dataGroup[j].GetComponent<ProfessionDataUI>().UpdateData(mTransaction, slot);
                    mProfessionDataUIs.Add(dataGroup.m_dataGroup[j].GetComponent<ProfessionDataUI>());
                }
                else
                {
                    dataGroup.m_dataGroup[j].SetActive(false);
                }
            }
        }
        
        // The left panel calls back into Click_Skill_Prerview, which opens the preview panel that
        // was hidden just below.
        m_leftGeneral.SetSkillPreviewFunc(Click_Skill_Prerview);

        ShowSkillPreviewPanel(false);
        
        // The scroll view is reset again now that the new groups change its bounds, so ShowFirst
        // measures against the filled content.
        m_scrollView.ResetPosition();
        ShowFirst();
    }

    /// <summary>
    /// Hides the page and detaches the upgrade popup callbacks. Groups are destroyed only when a
    /// list was built, so calling this twice does nothing the second time.
    /// </summary>
    public void BackToMenu()
    {
        this.gameObject.SetActive(false);
        m_upgradePopPanel.UnRegisterEvent();
		
        // destroy all datagroup
        if (mProfessionDataUIs != null && mProfessionDataUIs.Count > 0)
        {
            for (int i = 0; i < m_scrollView.transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount stays constant while
                // this loop walks the children.
                GameObject.Destroy(m_scrollView.transform.GetChild(i).gameObject);
            }

            mProfessions.Clear();
            mProfessions = null;
            mProfessionDataUIs.Clear();
            mProfessionDataUIs = null;
        }
    }

    /// <summary>
    /// Prefers the profession equipped in the current slot and falls back to the first valid one.
    /// It expects mProfessions to hold at least one entry. It also expects the equipped profession
    /// to be in the list, because the returned cell is used without a null check.
    /// </summary>
    public void ShowFirst()
    {
        BrariVex.Profession.ProfessionType profType = mProfessions[0];
        BrariVex.Profession.ProfessionType equipedType = mTransaction.GetEquippedProfession(mEquipSlot);
        if (equipedType != BrariVex.Profession.ProfessionType.None) profType = equipedType;

        ProfessionDataUI dataUI = GetProfessionDataUI(profType);
        dataUI.SetSelected();
        curProfession = profType;
        SelectProfession(curProfession);

        Transform dataTransform = dataUI.transform;
        float offset = 0;
        // Only groups below the origin add scroll distance; a group at y -190 gives offset 190,
        // and groups at or above zero give 0.
        if (dataTransform.parent.localPosition.y < 0)
        {
            offset = Mathf.Abs(dataTransform.parent.localPosition.y);
        }
        // The scroll bar moves only when the content is taller than the panel. For example,
        // content 700 high in a 500 panel gives a range of 200, and offset 190 sets the bar to
        // 0.95.
        if (m_scrollView.bounds.size.y > m_scrollView.panel.height)
        {
            float height = Mathf.Abs(m_scrollView.bounds.size.y - m_scrollView.panel.height);
            m_scrollView.verticalScrollBar.value = (offset) / height;
        }
    }

    /// <summary>
    /// Returns null when no cell matches, for example for ProfessionType.None.
    /// </summary>
    private ProfessionDataUI GetProfessionDataUI(BrariVex.Profession.ProfessionType profType)
    {
        return mProfessionDataUIs.FirstOrDefault(dataUI =>
        {
            return dataUI.ProfType == profType;
        });
    }

    /// <summary>
    /// Turns the highlight effect on for the matching cell and off for every other cell. It then
    /// loads that profession into the left panel and refreshes the preview player.
    /// </summary>
    public void SelectProfession(BrariVex.Profession.ProfessionType profType)
    {
        ProfessionDataUI dataUI = GetProfessionDataUI(profType);

        foreach (var item in mProfessionDataUIs)
        {
            item.PlaySelectedEffect(item.ProfType == profType);
        }

        curProfession = profType;
        m_leftGeneral.UpdateData(dataUI.ProfData, dataUI.ProfDataInfo, false, true);
        m_mainShopUI.CheckUpdatePreviewPlayer();
    }

    private void ShowSkillPreviewPanel(bool show)
    {
        skill_preview_panel_.gameObject.SetActive(show);
    }

    /// <summary>
    /// Buys the current profession in one step. A result keyed INVALID_ITEM_TYPE is ignored without
    /// any message; any result other than Success is shown through the insufficient-money dialog.
    /// </summary>
    public void Click_Buy()
    {
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Profession);
        var result = mTransaction.FinishTransaction((int)curProfession);

        if (result.Key != ShopUITransaction.TransactionType.INVALID_ITEM_TYPE)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                ProfessionDataUI dataUI = GetProfessionDataUI(curProfession);
                dataUI.UpdateData(mTransaction, mEquipSlot);
                dataUI.SetSelected();
                m_leftGeneral.UpdateData(dataUI.ProfData, dataUI.ProfDataInfo, false, false);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value);
            }
        }
    }

    /// <summary>
    /// Only starts the avatar or weapon flow, based on which tab the left panel has selected; does
    /// nothing when neither is selected.
    /// </summary>
    public void Click_Upgrade()
    {
        if (m_leftGeneral.IsSelectedAvatar())
        {
            UpgradeAvatar();
        }
        else if (m_leftGeneral.IsSelectedWeapon())
        {
            UpgradeWeapon();
        }
    }

    public void UpgradeAvatar()
    {
        // Builds a current-plus-increase preview of HP and shield for the next avatar level. Text
        // uses NGUI color tags, where [-] closes the last color. For example, HP 100 rising to
        // 112.5 shows "HP: 100 + 12.5".
        string plus = " + ";

        BrariVex.Profession prof = mTransaction.TGameData.GetProfession(curProfession);
        BrariVex.Profession.ProfessionInfo profInfo = mTransaction.TDataConfig.GetProfessionInfo(curProfession);
        BrariVex.Avatar.AvatarInfo avatarInfo = profInfo.GetAvatarInfo(prof.AvatarLevel);
        BrariVex.Avatar.AvatarInfo avatarInfoNext = profInfo.GetAvatarInfo(prof.AvatarLevel + 1);

        Hola_UIDataCenter.WeaponUpdate weaponUpdate = new Hola_UIDataCenter.WeaponUpdate();
        weaponUpdate.icon = profInfo.IconImageAvatar;
        weaponUpdate.level = avatarInfoNext.m_AvtLevel;
        weaponUpdate.value1 = "[65AEFD]HP: ";
        weaponUpdate.value1 += "[FFFFFF]" + System.Math.Round(avatarInfo.m_Hp, 1);
        weaponUpdate.value1 += "[00C561]" + plus + System.Math.Round(avatarInfoNext.m_Hp - avatarInfo.m_Hp, 1) + "[-]";
        weaponUpdate.value2 = "[65AEFD]SHIELD: ";
        weaponUpdate.value2 += "[FFFFFF]" + System.Math.Round(avatarInfo.m_Shield, 1);
        weaponUpdate.value2 += "[00C561]" + plus + System.Math.Round(avatarInfoNext.m_Shield - avatarInfo.m_Shield, 1) + "[-]";
        m_upgradePopPanel.SetUpdateData(weaponUpdate);
        // Callbacks are registered before the transaction starts. Click_Upgrade_Avatar_OK then
        // finishes the transaction, and Click_Upgrade_Avatar_No stops it.
        m_upgradePopPanel.RegisterEvent(Click_Upgrade_Avatar_OK, Click_Upgrade_Avatar_No);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Profession_Avatar);
    }

    public void UpgradeWeapon()
    {
        string plus = " + ";

        BrariVex.Profession prof = mTransaction.TGameData.GetProfession(curProfession);
        BrariVex.Profession.ProfessionInfo profInfo = mTransaction.TDataConfig.GetProfessionInfo(curProfession);
        // Weapon category comes from the player's profession data and decides below whether ammo
        // shows energy capacity (Weapon_050 and above) or normal capacity.
        WeaponCategory category = prof.WeaponCategory;
        WeaponInfo weaponInfo = profInfo.GetWeaponInfo(prof.WeaponLevel);
        WeaponInfo weaponInfoNext = profInfo.GetWeaponInfo(prof.WeaponLevel + 1);

        string tmp;
        Hola_UIDataCenter.WeaponUpdate weaponUpdate = new Hola_UIDataCenter.WeaponUpdate();
        weaponUpdate.icon = weaponInfoNext.m_IconName;
        weaponUpdate.level = weaponInfoNext.m_WeaponLevel;

        // The next level's weapon type picks the stats shown. A knife shows damage plus a seckill
        // percentage, except for category Weapon_010, which leaves the second line empty.
        // Percentages are multiplied by 100 and rounded to one decimal, so 0.125 shows as 12.5%.
        if (weaponInfoNext.type == WeaponType.Knife)
        {
            weaponUpdate.value1 = "[65AEFD]DAMAGE: ";
            weaponUpdate.value1 += "[FFFFFF]" + weaponInfo.attrDMG;
            weaponUpdate.value1 += "[00C561]" + plus + (weaponInfoNext.attrDMG - weaponInfo.attrDMG) + "[-]";
            if (weaponInfoNext.category != WeaponCategory.Weapon_010)
            {
                double seckillChance = System.Math.Round(BrariVex.DataConfig.GetWeaponKnifeSeckillPer(weaponInfo.m_WeaponLevel) * 100f, 1);
                double seckillChanceNext = System.Math.Round(BrariVex.DataConfig.GetWeaponKnifeSeckillPer(weaponInfoNext.m_WeaponLevel) * 100f, 1);
                weaponUpdate.value2 = "[65AEFD]Seckill Change: ";
                weaponUpdate.value2 += "[FFFFFF]" + seckillChance + "%";
                weaponUpdate.value2 += "[00C561]" + plus + (seckillChanceNext - seckillChance) + "%[-]";
            }
            else
            {
                weaponUpdate.value2 = string.Empty;
            }
        }
        else if (weaponInfoNext.type == WeaponType.Handgun)
        {
            weaponUpdate.value1 = "[65AEFD]DAMAGE: ";
            weaponUpdate.value1 += "[FFFFFF]" + weaponInfo.attrDMG;
            weaponUpdate.value1 += "[00C561]" + plus + (weaponInfoNext.attrDMG - weaponInfo.attrDMG) + "[-]";
            weaponUpdate.value2 = "[65AEFD]AMMO: ";
            weaponUpdate.value2 += "[FFFFFF]" + (category >= WeaponCategory.Weapon_050 ? weaponInfo.ammoEnergyCapacity : weaponInfo.ammoCapacity);
            weaponUpdate.value2 += "[00C561]" + plus + (category >= WeaponCategory.Weapon_050 ? weaponInfoNext.ammoEnergyCapacity - weaponInfo.ammoEnergyCapacity : weaponInfoNext.ammoCapacity - weaponInfo.ammoCapacity) + "[-]";
            double cc = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritPercent(weaponInfo.m_WeaponLevel) * 100f, 1);
            double ccn = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritPercent(weaponInfoNext.m_WeaponLevel) * 100f, 1);
            weaponUpdate.value3 = "[65AEFD]Critical Hit Chance: ";
            weaponUpdate.value3 += "[FFFFFF]" + cc + "%";
            weaponUpdate.value3 += "[00C561]" + plus + (ccn - cc) + "%[-]";
            cc = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritDamagePercent(weaponInfo.m_WeaponLevel) * 100f, 1);
            ccn = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritDamagePercent(weaponInfoNext.m_WeaponLevel) * 100f, 1);
            weaponUpdate.value4 = "[65AEFD]Critical Hit Damage: ";
            weaponUpdate.value4 += "[FFFFFF]" + cc + "%";
            weaponUpdate.value4 += "[00C561]" + plus + (ccn - cc) + "%[-]";
        }
        else
        {
            weaponUpdate.value1 = "[65AEFD]DAMAGE: ";
            weaponUpdate.value1 += "[FFFFFF]" + weaponInfo.attrDMG;
            weaponUpdate.value1 += "[00C561]" + plus + (weaponInfoNext.attrDMG - weaponInfo.attrDMG) + "[-]";
            weaponUpdate.value2 = "[65AEFD]AMMO: ";
            weaponUpdate.value2 += "[FFFFFF]" + (category >= WeaponCategory.Weapon_050 ? weaponInfo.ammoEnergyCapacity : weaponInfo.ammoCapacity);
            weaponUpdate.value2 += "[00C561]" + plus + (category >= WeaponCategory.Weapon_050 ? weaponInfoNext.ammoEnergyCapacity - weaponInfo.ammoEnergyCapacity : weaponInfoNext.ammoCapacity - weaponInfo.ammoCapacity) + "[-]";
            // For Weapon_012, turret damage is built in value3 and then swapped with ammo, so
            // turret damage shows on the second line and ammo on the third.
            if (weaponInfoNext.category == WeaponCategory.Weapon_012)
            {
                weaponUpdate.value3 = "[65AEFD]TURRET DAMAGE: ";
                weaponUpdate.value3 += "[FFFFFF]" + weaponInfo.attrDmgEx;
                weaponUpdate.value3 += "[00C561]" + plus + (weaponInfoNext.attrDmgEx - weaponInfo.attrDmgEx) + "[-]";
                tmp = weaponUpdate.value2;
                weaponUpdate.value2 = weaponUpdate.value3;
                weaponUpdate.value3 = tmp;
            }
        }

        m_upgradePopPanel.SetUpdateData(weaponUpdate);
        // The same two-step pattern as the avatar upgrade, using the weapon callbacks and
        // transaction type.
        m_upgradePopPanel.RegisterEvent(Click_Upgrade_Weapon_OK, Click_Upgrade_Weapon_No);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Profession_Weapon);
    }

    public void Click_Equip()
    {
        // The previously equipped cell is looked up before the transaction so that, after a
        // successful equip, it can redraw without its equipped state. It is null when nothing was
        // equipped.
        BrariVex.Profession.ProfessionType preEquipedType = mTransaction.GetEquippedProfession(mEquipSlot);
        ProfessionDataUI dataUI = GetProfessionDataUI(preEquipedType);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Equip_Profession);
        // The equip transaction needs both the profession and the target slot.
        var result = mTransaction.FinishTransaction((int)curProfession, (int)mEquipSlot);

        if (result.Key != ShopUITransaction.TransactionType.INVALID_ITEM_TYPE && result.Value == ShopUITransaction.TransactionResult.Success)
        {
            if (dataUI != null)
                dataUI.UpdateData(mTransaction, mEquipSlot);

            ProfessionDataUI curdataUI = GetProfessionDataUI(this.CurProfession);
            curdataUI.UpdateData(mTransaction, mEquipSlot);
            curdataUI.SetSelected();
            // Passes the left panel's own avatar-tab state back in, unlike the buy and upgrade
            // paths, which pass fixed values.
            m_leftGeneral.UpdateData(curdataUI.ProfData, curdataUI.ProfDataInfo, m_leftGeneral.IsSelectedAvatar(), false);
        }
    }

    /// <summary>
    /// Closes the popup first and then finishes the transaction that UpgradeAvatar started. It
    /// refreshes the cell and reloads the left panel with true as the third argument, which only
    /// this path passes.
    /// </summary>
    public void Click_Upgrade_Avatar_OK(GameObject go)
    {
        m_upgradePopPanel.Close();

        var result = mTransaction.FinishTransaction((int)curProfession);

        if (result.Key != ShopUITransaction.TransactionType.INVALID_ITEM_TYPE)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                ProfessionDataUI dataUI = GetProfessionDataUI(curProfession);
                dataUI.UpdateData(mTransaction, mEquipSlot);
                m_leftGeneral.UpdateData(dataUI.ProfData, dataUI.ProfDataInfo, true, false);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value);
            }
        }
    }

    /// <summary>
    /// Stops the pending upgrade transaction so that no charge is made.
    /// </summary>
    public void Click_Upgrade_Avatar_No(GameObject go)
    {
        m_upgradePopPanel.Close();
        mTransaction.StopTransaction();
    }

    /// <summary>
    /// Same as the avatar OK path, except the left panel is reloaded with false as the third
    /// argument.
    /// </summary>
    public void Click_Upgrade_Weapon_OK(GameObject go)
    {
        m_upgradePopPanel.Close();

        var result = mTransaction.FinishTransaction((int)curProfession);

        if (result.Key != ShopUITransaction.TransactionType.INVALID_ITEM_TYPE)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                ProfessionDataUI dataUI = GetProfessionDataUI(curProfession);
                dataUI.UpdateData(mTransaction, mEquipSlot);
                m_leftGeneral.UpdateData(dataUI.ProfData, dataUI.ProfDataInfo, false, false);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value);
            }
        }
    }

    public void Click_Upgrade_Weapon_No(GameObject go)
    {
        m_upgradePopPanel.Close();
        mTransaction.StopTransaction();
    }

    /// <summary>
    /// Opens the preview panel and then shows the skills for the avatar type and level passed in by
    /// the left panel.
    /// </summary>
    public void Click_Skill_Prerview(BrariVex.Avatar.AvatarType avt_type, int avt_level)
    {
        ShowSkillPreviewPanel(true);

        skill_preview_panel_.PreviewSkill(avt_type, avt_level);
    }
}
