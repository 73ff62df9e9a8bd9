/*
 * Shows one skill slot's shop page. Reset fills a scroll view with rows of three skill tiles from
 * the transaction's valid-skill list, selects the equipped skill (or the first one) and scrolls to
 * it. SelectSkill moves the selection to another tile, sets curSkill and feeds the left detail
 * panel, and every purchase button then acts on curSkill. Buy and equip start and finish their
 * ShopUITransaction at once. Unlock and upgrade start one, fill a popup, and finish or stop it in
 * that popup's Yes/No handlers. BackToMenu undoes Reset by destroying the rows and unregistering
 * the popup handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class SkillUI : MonoBehaviour, IShopUI
{
    /// <summary>
    /// Row i of tiles is placed at y = ScrollStartY - i * ScrollCellHeight in the scroll view's
    /// local space, so row 0 sits at 0 and row 2 at -340; ShowFirst relies on rows below the first
    /// having negative y.
    /// </summary>
    const float ScrollStartY = 0f;
    const float ScrollCellHeight = 170f;

    public MainShopUI m_mainShopUI;
    public LeftGeneralUI m_leftGeneral;

    public UIScrollView m_scrollView;

    public UILabel m_skillSlot;

    public UnlockPopPanel m_unlockPopPanel;
    public UpgradePopPanel m_upgradePopPanel;

    ShopUITransaction mTransaction;
    EquipSetSlot mEquipSlot;

    /// <summary>
    /// Shop page this panel was opened for, read from MainShopUI in Reset; its offset from
    /// ShopType.Skill1 gives both the number in the title and the SkillSlot index passed to the
    /// transaction.
    /// </summary>
    MainShopUI.ShopType skillSlot;

    /// <summary>
    /// Skill types in display order as returned by the transaction; grid tile k shows mSkills[k].
    /// Null after BackToMenu until the next Reset.
    /// </summary>
    List<Skill.enSkillType> mSkills;

    /// <summary>
    /// Tile components created by Reset, searched linearly by skill type in GetSkillDataUI.
    /// </summary>
    List<SkillDataUI> mSkillDataUIs;

    /// <summary>
    /// Skill the purchase buttons act on; set by ShowFirst and SelectSkill and passed as the id to
    /// FinishTransaction.
    /// </summary>
    Skill.enSkillType curSkill;
    public Skill.enSkillType CurSkill { get { return curSkill; } }

    /// <summary>
    /// Builds the page for the given equip set and must run before the other methods, since every
    /// handler reads the transaction, list and tiles set here. Rows are added under the scroll view
    /// without removing existing children, so BackToMenu is expected between two calls.
    /// </summary>
    public void Reset(EquipSetSlot slot)
    {
        skillSlot = m_mainShopUI.CurShopType;
        // With CurShopType equal to Skill1 the label reads "SKILL 1"; one step after Skill1 it
        // reads "SKILL 2".
        m_skillSlot.text = "SKILL " + ((int)skillSlot - (int)MainShopUI.ShopType.Skill1 + 1);

        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;

        m_scrollView.ResetPosition();

        mSkills = mTransaction.GetValidSkillList();

        mSkillDataUIs = new List<SkillDataUI>();

        // Rows of three, rounded up: 7 skills give 7 / 3 = 2 full rows plus a remainder of 1, so
        // count becomes 3.
        int count = mSkills.Count / 3;
        int remainCount = mSkills.Count % 3;
        if (remainCount != 0)
        {
            count++;
        }
        for (int i = 0; i < count; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("DataGroup_Skill")) as GameObject;
            obj.transform.parent = m_scrollView.transform;
            // Set after parenting, because assigning a parent keeps the world position;
            // localPosition then places the row in scroll view space.
            obj.transform.localPosition = new Vector3(0f, ScrollStartY - i * ScrollCellHeight, 0f);
            obj.transform.localScale = Vector3.one;

            DataGroup datagroup = obj.GetComponent<DataGroup>();
            // Only the last row can be partial; in the 7-skill example row 2 keeps one tile
            // active, and its other slots are hidden rather than destroyed.
            int activeCount = datagroup.m_dataGroup.Length;
            if (i == count - 1 && remainCount != 0)
            {
                activeCount = remainCount;
            }
            for (int j = 0; j < datagroup.m_dataGroup.Length; j++)
            {
                if (j < activeCount)
                {
                    // The index uses a fixed stride of three, matching the row count above, so the
                    // prefab's group is expected to hold three slots; row 2, slot 0 maps to
                    // mSkills[6].
                    int index = i * 3 + j;
                    Skill.enSkillType skill = mSkills[index];
                    // Register binds the tile to this panel and its skill before UpdateData draws
                    // it from transaction state for the equip set.
                    datagroup.m_dataGroup[j].GetComponent<SkillDataUI>().Register(this, skill);
                    datagroup.m_dataGroup[j].GetComponent<SkillDataUI>().UpdateData(mTransaction, slot);

                    mSkillDataUIs.Add(datagroup.m_dataGroup[j].GetComponent<SkillDataUI>());
                }
                else
                {
                    datagroup.m_dataGroup[j].SetActive(false);
                }
            }
        }

        // Reset again once the rows exist, so the scroll view's bounds cover the new content;
        // ShowFirst reads those bounds to set the scroll bar.
        m_scrollView.ResetPosition();

        ShowFirst();

        // The popups' callbacks are bound here and unbound in BackToMenu, so they only call into
        // this panel while it is open.
        m_unlockPopPanel.RegisterEvent(Click_Unlock_Yes, Click_Unlock_No);
        m_upgradePopPanel.RegisterEvent(Click_Upgrade_OK, Click_Upgrade_No);

        PlayerPrefs.DeleteKey("UIShop_SkillParent");
    }

    /// <summary>
    /// Hides the panel and tears down what Reset built. Unity defers Destroy to the end of the
    /// frame, so childCount stays fixed while the loop walks the children by index. When no tiles
    /// exist the lists are left as they are.
    /// </summary>
    public void BackToMenu()
    {
        gameObject.SetActive(false);
        m_unlockPopPanel.UnRegisterEvent();
        m_upgradePopPanel.UnRegisterEvent();

        if (mSkillDataUIs != null && mSkillDataUIs.Count > 0)
        {
            for (int i = 0; i < m_scrollView.transform.childCount; i++)
            {
                GameObject.Destroy(m_scrollView.transform.GetChild(i).gameObject);
            }
            mSkills.Clear();
            mSkills = null;
            mSkillDataUIs.Clear();
            mSkillDataUIs = null;
        }
    }

    /// <summary>
    /// Selects the skill equipped in this slot for the current equip set, or mSkills[0] when
    /// GetEquippedSkill returns None, then scrolls to its row. An empty list makes mSkills[0]
    /// throw. The chosen skill must have a tile, because SetSelected is called on the lookup result
    /// directly.
    /// </summary>
    public void ShowFirst()
    {
        Skill.enSkillType skillType = mSkills[0];

        // Same slot index as in Click_Equip: the ShopType offset from Skill1, cast to SkillSlot.
        SkillSlot skillSlots = (SkillSlot)((int)skillSlot - (int)MainShopUI.ShopType.Skill1);
        Skill.enSkillType equippedSkill = mTransaction.GetEquippedSkill(skillSlots, mEquipSlot);
        if(equippedSkill != Skill.enSkillType.None){
            skillType = equippedSkill;
        }

        SkillDataUI skilldataUI = GetSkillDataUI(skillType);
        skilldataUI.SetSelected();
        curSkill = skillType;
        Transform trans = skilldataUI.transform;
        float offsetY = 0f;
        // The row's distance below the top, with rows at or above zero giving 0. The bar value is
        // that distance over the scrollable range: a row at -340 with content 900 high in a
        // 400-high panel gives 340 / 500 = 0.68. When the content fits the panel, the bar is left
        // untouched.
        if (trans.parent.localPosition.y < 0f)
        {
            offsetY = Mathf.Abs(trans.parent.localPosition.y);
        }
        if (m_scrollView.bounds.size.y > m_scrollView.panel.height)
        {
            float totalHeight = Mathf.Abs(m_scrollView.bounds.size.y - m_scrollView.panel.height);
            m_scrollView.verticalScrollBar.value = offsetY / totalHeight;
        }
    }

    /// <summary>
    /// Linear search; returns null when no tile shows sType, for example None.
    /// </summary>
    private SkillDataUI GetSkillDataUI(Skill.enSkillType sType)
    {
        foreach (SkillDataUI skilldataUI in mSkillDataUIs)
        {
            if (skilldataUI.SkillType == sType)
            {
                return skilldataUI;
            }
        }
        return null;
    }

    /// <summary>
    /// Highlights sType's tile, clears the effect on all others, and makes sType the target of the
    /// purchase buttons while the left panel shows its data. sType is expected to have a tile,
    /// since its SkillType is read without a null check.
    /// </summary>
    public void SelectSkill(Skill.enSkillType sType)
    {
        SkillDataUI skilldataUI = GetSkillDataUI(sType);

        foreach (SkillDataUI skillui in mSkillDataUIs)
        {
            if (skillui.SkillType == skilldataUI.SkillType)
            {
                skillui.PlaySelectedEffect(true);
            }
            else
            {
                skillui.PlaySelectedEffect(false);
            }
        }

        curSkill = skilldataUI.SkillType;
        m_leftGeneral.UpdateData(skilldataUI.SkillData, skilldataUI.SkillDataInfo);
    }

    /// <summary>
    /// Fills the unlock popup with the current skill's gold and crystal prices and starts an
    /// Unlock_Skill transaction, which Click_Unlock_Yes finishes or Click_Unlock_No stops.
    /// </summary>
    public void Click_Unlock()
    {
        SkillDataUI skilldataUI = GetSkillDataUI(curSkill);

        m_unlockPopPanel.SetUnlockData("Early Unlock", "Do you want to unlock this skill early?",
                                        skilldataUI.SkillDataInfo.unlockGold, skilldataUI.SkillDataInfo.unlockCrystal);

        // 开始购买交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_Skill);
    }

    /// <summary>
    /// Buying has no popup: the transaction is started and finished in one step with curSkill as
    /// its id. A Key of None leaves the UI unchanged; any other result that is not Success goes to
    /// ShowInsufficientMoneyUI.
    /// </summary>
    public void Click_Buy()
    {
        // 开始购买交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Skill);
        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curSkill);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                // Redraw the tile from the transaction so it shows the bought state, and keep it
                // selected.
                SkillDataUI skilldataUI = GetSkillDataUI(curSkill);
                skilldataUI.UpdateData(mTransaction, mEquipSlot);
                skilldataUI.SetSelected();
                m_leftGeneral.UpdateData(skilldataUI.SkillData, skilldataUI.SkillDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    /// <summary>
    /// Fills the upgrade popup for curSkill and starts an Upgrade_Skill transaction, which
    /// Click_Upgrade_OK finishes or Click_Upgrade_No stops. Each preview line shows the current
    /// value in white and the gain in green, rounded to one decimal; damage going from 12.34 to
    /// 15.0 reads "DAMAGE: 12.3 + 2.7". Skills outside the switch get only an icon and a level.
    /// </summary>
    public void Click_Upgrade()
    {
        string addStr = " + ";

        // 获取当前等级
        KeyValuePair<Skill.enSkillType, int> skillInfo = mTransaction.TGameData.GetSkill(curSkill);
        int nextLevel = skillInfo.Value + 1;

        #region 升级后技能信息

        // skillDataPre is the info at the stored level, skillData at the level the upgrade would
        // reach.
        Skill.SkillInfo skillDataPre = mTransaction.TDataConfig.GetSkillInfo(curSkill, nextLevel - 1, false);
        Skill.SkillInfo skillData = mTransaction.TDataConfig.GetSkillInfo(curSkill, nextLevel, false);

        Hola_UIDataCenter.WeaponUpdate dataUpdate = new Hola_UIDataCenter.WeaponUpdate();
        dataUpdate.icon = skillData.m_IconName + "-2";
        dataUpdate.level = skillData.m_Level;
        // The same blue as the [65AEFD] label tag: 0x65 = 101, 0xAE = 174, 0xFD = 253.
        dataUpdate.iconAndBgColor = new Color(101f / 255, 174 / 255f, 253f / 255, 1f);

        switch (curSkill)
        {
            case Skill.enSkillType.Skill_FragGrenade:

                dataUpdate.value1 = "[65AEFD]DAMAGE: ";
                dataUpdate.value1 += "[FFFFFF]" + Math.Round(skillDataPre.m_Damage, 1);
                dataUpdate.value1 += "[00C561]" + addStr + Math.Round(skillData.m_Damage - skillDataPre.m_Damage, 1) + "[-]";

                // Grenade counts come from an array indexed by level, so both levels must lie
                // within its length.
                int grenadeCountPre = SkillFragGrenade.GetThrowGrenadeCount()[skillDataPre.m_Level];
                int grenadeCount = SkillFragGrenade.GetThrowGrenadeCount()[skillData.m_Level];
                dataUpdate.value2 = "[65AEFD]GRENADES: ";
                dataUpdate.value2 += "[FFFFFF]" + grenadeCountPre;
                dataUpdate.value2 += "[00C561]" + addStr + (grenadeCount - grenadeCountPre) + "[-]";

                break;
            case Skill.enSkillType.Skill_AutomaticFire:
                dataUpdate.value1 = "[65AEFD]DAMAGE: ";
                dataUpdate.value1 += "[FFFFFF]" + Math.Round(skillDataPre.m_Damage, 1);
                dataUpdate.value1 += "[00C561]" + addStr + Math.Round(skillData.m_Damage - skillDataPre.m_Damage, 1) + "[-]";

                dataUpdate.value2 = "[65AEFD]HP: ";
                dataUpdate.value2 += "[FFFFFF]" + Math.Round(skillDataPre.m_Hp, 1);
                dataUpdate.value2 += "[00C561]" + addStr + Math.Round(skillData.m_Hp - skillDataPre.m_Hp, 1) + "[-]";

                break;
            case Skill.enSkillType.Skill_AdvancingShield:

                dataUpdate.value1 = "[65AEFD]SHIELD HP: ";
                dataUpdate.value1 += "[FFFFFF]" + Math.Round(skillDataPre.m_Hp, 1);
                dataUpdate.value1 += "[00C561]" + addStr + Math.Round(skillData.m_Hp - skillDataPre.m_Hp, 1) + "[-]";

                break;

            case Skill.enSkillType.Skill_Invisible:

                // The duration is computed here instead of read from the config: level 2 gives 3 +
                // 2 * 0.5 = 4 s, and every upgrade is shown as a fixed + 0.5 s.
                float durationPre = 3f + skillDataPre.m_Level * 0.5f;
                dataUpdate.value1 = "[65AEFD]DURATION: ";
                dataUpdate.value1 += "[FFFFFF]" + Math.Round(durationPre, 1) + " s";
                dataUpdate.value1 += "[00C561]" + addStr + Math.Round(0.5, 1) + " s[-]";

                break;

            case Skill.enSkillType.Skill_Portal:

                dataUpdate.value1 = "[65AEFD]DURATION: ";
                dataUpdate.value1 += "[FFFFFF]" + Math.Round(skillDataPre.m_Life, 1) + " s";
                dataUpdate.value1 += "[00C561]" + addStr + Math.Round(skillData.m_Life - skillDataPre.m_Life, 1) + " s[-]";

                dataUpdate.value2 = "[65AEFD]COOL DOWN: ";
                dataUpdate.value2 += "[FFFFFF]" + Math.Round(skillDataPre.m_UseTimeInterval, 1) + " s";
                // Cool down falls with level, so the change is pre minus next behind a minus sign:
                // 10 s going to 8.5 s reads "- 1.5 s".
                dataUpdate.value2 += "[00C561] - " + Math.Round(skillDataPre.m_UseTimeInterval - skillData.m_UseTimeInterval, 1) + " s[-]";

                dataUpdate.value3 = "[65AEFD]HP: ";
                dataUpdate.value3 += "[FFFFFF]" + Math.Round(skillDataPre.m_Hp, 1);
                dataUpdate.value3 += "[00C561]" + addStr + Math.Round(skillData.m_Hp - skillDataPre.m_Hp, 1) + "[-]";

                break;

            case Skill.enSkillType.Skill_MedicalStation:

                dataUpdate.value1 = "[65AEFD]HP: ";
                dataUpdate.value1 += "[FFFFFF]" + Math.Round(skillDataPre.m_Hp, 1);
                dataUpdate.value1 += "[00C561]" + addStr + Math.Round(skillData.m_Hp - skillDataPre.m_Hp, 1) + "[-]";

                dataUpdate.value3 = "[65AEFD]DURATION: ";
                dataUpdate.value3 += "[FFFFFF]" + Math.Round(skillDataPre.m_Life, 1) + " s";
                dataUpdate.value3 += "[00C561]" + addStr + Math.Round(skillData.m_Life - skillDataPre.m_Life, 1) + " s[-]";

                dataUpdate.value2 = "[65AEFD]Heal: ";
                // Heal is the damage field shown as a percentage per second: 0.05 reads "5%/s".
                dataUpdate.value2 += "[FFFFFF]" + Math.Round(skillDataPre.m_Damage * 100, 1) + "%/s";
                dataUpdate.value2 += "[00C561]" + addStr + Math.Round(skillData.m_Damage * 100 - skillDataPre.m_Damage * 100, 1) + "%/s";

                break;

            default:
                break;
        }

        #endregion

        m_upgradePopPanel.SetUpdateData(dataUpdate);

        // 开始升级交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Skill);
    }

    /// <summary>
    /// Equips curSkill into this panel's slot for the current equip set and finishes the
    /// transaction at once. The previously equipped skill's tile is looked up before the
    /// transaction, so it can be redrawn afterwards; with nothing equipped the lookup is null and
    /// skipped. A failed or None result changes nothing on screen.
    /// </summary>
    public void Click_Equip()
    {
        SkillSlot skillSlots = (SkillSlot)((int)skillSlot - (int)MainShopUI.ShopType.Skill1);

        Skill.enSkillType equippedSkill = mTransaction.GetEquippedSkill(skillSlots, mEquipSlot);

        SkillDataUI eqippedSkillData = GetSkillDataUI(equippedSkill);

        // 开始装备交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Equip_Skill);
        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curSkill, (int)skillSlots, (int)mEquipSlot);

        if (result.Key != ShopUITransaction.TransactionType.None && result.Value == ShopUITransaction.TransactionResult.Success)
        {
            if (eqippedSkillData != null)
            {
                eqippedSkillData.UpdateData(mTransaction, mEquipSlot);
            }
            SkillDataUI skilldataUI = GetSkillDataUI(curSkill);
            skilldataUI.UpdateData(mTransaction, mEquipSlot);
            skilldataUI.SetSelected();
            m_leftGeneral.UpdateData(skilldataUI.SkillData, skilldataUI.SkillDataInfo);
        }
    }

    #region 事件响应

    /// <summary>
    /// Finishes the Unlock_Skill transaction started in Click_Unlock; results are handled as in
    /// Click_Buy.
    /// </summary>
    public void Click_Unlock_Yes(GameObject go)
    {
        m_unlockPopPanel.Close();

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curSkill);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                SkillDataUI skilldataUI = GetSkillDataUI(curSkill);
                skilldataUI.UpdateData(mTransaction, mEquipSlot);
                skilldataUI.SetSelected();
                m_leftGeneral.UpdateData(skilldataUI.SkillData, skilldataUI.SkillDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    /// <summary>
    /// Closes the popup and stops the open transaction, so no unlock is left pending.
    /// </summary>
    public void Click_Unlock_No(GameObject go)
    {
        m_unlockPopPanel.Close();
        mTransaction.StopTransaction();
    }

    /// <summary>
    /// Finishes the Upgrade_Skill transaction started in Click_Upgrade and redraws the tile and the
    /// left panel with the new level; failures go to ShowInsufficientMoneyUI.
    /// </summary>
    public void Click_Upgrade_OK(GameObject go)
    {
        m_upgradePopPanel.Close();

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curSkill);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                SkillDataUI skilldataUI = GetSkillDataUI(curSkill);
                skilldataUI.UpdateData(mTransaction, mEquipSlot);
                m_leftGeneral.UpdateData(skilldataUI.SkillData, skilldataUI.SkillDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    /// <summary>
    /// Closes the popup and stops the pending upgrade transaction.
    /// </summary>
    public void Click_Upgrade_No(GameObject go)
    {
        m_upgradePopPanel.Close();
        mTransaction.StopTransaction();
    }

    #endregion
}
