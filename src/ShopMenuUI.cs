/*
 * Drives the shop's main menu for one equip slot: it shows that slot's content panel, refreshes
 * its cells and writes the player's damage, shield and HP summary. Toggle handlers switch slots by
 * setting the main shop's slot and calling Reset again, and click handlers hand off to other shop
 * pages through FadeOut. Unlock buttons fill the shared unlock popup and start a transaction.
 * Click_Unlock_Yes finishes it and refreshes only the cell or toggles affected by the returned
 * transaction type. CheckEquipSlotButtonState sets the lock, price or owned look of the two
 * profession slot toggles.
 */
using UnityEngine;
using BrariVex;

public class ShopMenuUI : MonoBehaviour
{
    public MainShopUI m_mainShopUI;
    public UnlockPopPanel m_unlockPopPanel;
    public UILabel m_playerInfo;
    /// <summary>
    /// One content root per equip slot, indexed by the slot's enum value.
    /// </summary>
    public Transform[] m_contentTrans;
    public UIToggle[] m_toggles;

    private ShopUITransaction mTransaction;
    private BrariVex.EquipSetSlot mEquipSlot;

    /// <summary>
    /// Cells of the active content panel only; replaced on each Reset.
    /// </summary>
    private ShopDataUI[] mShopDatas;

    /// <summary>
    /// Activates only the content panel whose index equals the slot's int value and hides the
    /// others. The unlock popup callbacks are registered again on every call.
    /// </summary>
    public void Reset(BrariVex.EquipSetSlot slot)
    {
        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;

        UpdatePlayerInfo();

        Transform curTrans = null;
        
        for (int i = 0; i < m_contentTrans.Length; i++)
        {

            // current
            if (i == (int)mEquipSlot)
            {
                m_contentTrans[i].gameObject.SetActive(true);
                curTrans = m_contentTrans[i].transform;
                mShopDatas = curTrans.GetComponentsInChildren<ShopDataUI>();
                for (int j = 0; j < mShopDatas.Length; j++)
                {
                    mShopDatas[j].UpdateData(mTransaction, slot);
                }
            }
            else
            {
                m_contentTrans[i].gameObject.SetActive(false);
            }
        }
        m_unlockPopPanel.RegisterEvent(Click_Unlock_Yes, Click_Unlock_No);
    }
	
    /// <summary>
    /// Searches only the active panel's cells; returns null when none has the given slot.
    /// </summary>
    private ShopDataUI GetShopDataUI(MainShopUI.ShopType slotName)
    {
        foreach (ShopDataUI item in mShopDatas)
        {
            if (item.m_Slot == slotName)
            {
                return item;
            }
        }

        return null;
    }
	
    /// <summary>
    /// Toggle 1 reflects Profession_First and toggle 2 reflects Profession_Second. A disabled
    /// collider blocks clicks on a locked or unpaid slot. States without a branch, such as
    /// STATE_UNLOCK for the first slot, leave that toggle as it was.
    /// </summary>
    public void CheckEquipSlotButtonState(ShopUITransaction transaction)
    {
        // check own
        Hola_UIDataCenter.CommonState state = transaction.CheckEquipSlotState(BrariVex.EquipSetSlot.Profession_First);
        if (state == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            m_toggles[1].gameObject.GetComponent<BoxCollider>().enabled = true;
            m_toggles[1].transform.Find("Lock").gameObject.SetActive(false);
            m_toggles[1].transform.Find("Own").gameObject.SetActive(true);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            m_toggles[1].gameObject.GetComponent<BoxCollider>().enabled = false;
            m_toggles[1].transform.Find("Lock").gameObject.SetActive(true);
            // A locked slot shows the player level needed to open it.
            m_toggles[1].transform.Find("Lock/Label").GetComponent<UILabel>().text = "Lv " + BrariVex.MiscData.EquipSlot2UnlockLevel;
            m_toggles[1].transform.Find("Own").gameObject.SetActive(false);
        }

        state = transaction.CheckEquipSlotState(BrariVex.EquipSetSlot.Profession_Second);
        if (state == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            m_toggles[2].gameObject.GetComponent<BoxCollider>().enabled = true;
            m_toggles[2].transform.Find("Lock").gameObject.SetActive(false);
            m_toggles[2].transform.Find("Unlock").gameObject.SetActive(false);
            m_toggles[2].transform.Find("Own").gameObject.SetActive(true);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            m_toggles[2].gameObject.GetComponent<BoxCollider>().enabled = false;
            m_toggles[2].transform.Find("Lock").gameObject.SetActive(false);
            m_toggles[2].transform.Find("Unlock").gameObject.SetActive(true);
            // An unlockable slot shows its crystal price, and the click goes to
            // Click_EquipSlot3_Unlock instead of the toggle.
            PriceUI priceUi = m_toggles[2].transform.Find("Unlock").GetComponent<PriceUI>();
            priceUi.SetPrice("SJ", "X " + BrariVex.MiscData.EquipSlot3UnlockCrystal);
            m_toggles[2].transform.Find("Own").gameObject.SetActive(false);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            m_toggles[2].gameObject.GetComponent<BoxCollider>().enabled = false;
            m_toggles[2].transform.Find("Lock").gameObject.SetActive(true);
            m_toggles[2].transform.Find("Lock/Label").GetComponent<UILabel>().text = "Lv " + BrariVex.MiscData.EquipSlot3UnlockLevel;
            m_toggles[2].transform.Find("Unlock").gameObject.SetActive(false);
            m_toggles[2].transform.Find("Own").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes three lines: DAMAGE, SHIELD and HP. An unequipped slot shows zeros.
    /// </summary>
    private void UpdatePlayerInfo()
    {
        string tmp = string.Empty;

        if (mTransaction.TGameData.GetEquipSet(mEquipSlot).isEquipped == true)
        {
            // The normal slot reads its first weapon and its avatar by type and level. Profession
            // slots read both through the profession info: the weapon at eLevel2 and the avatar at
            // eLevel1.
            if (mEquipSlot == BrariVex.EquipSetSlot.Normal)
            {
                BrariVex.EquipElement<WeaponCategory> weaponElement = mTransaction.TGameData.GetEquipSet(mEquipSlot).Weapons[0];
                WeaponInfo weaponInfo = mTransaction.TDataConfig.GetWeaponInfo(weaponElement.eType, weaponElement.eLevel);
                tmp += "DAMAGE -- " + weaponInfo.attrDMG;
                // Extra damage is appended only when it is positive, so 120 and 30 show as "DAMAGE
                // -- 120 + 30". Shield and HP are rounded to whole numbers.
                if (weaponInfo.attrDmgEx > 0)
                {
                    tmp += " + " + weaponInfo.attrDmgEx + "";
                }
                tmp += "\n";
                BrariVex.EquipElement<BrariVex.Avatar.AvatarType> avtElement = mTransaction.TGameData.GetEquipSet(mEquipSlot).Avatar;
                BrariVex.Avatar.AvatarInfo avatarInfo = mTransaction.TDataConfig.GetAvatarInfo(avtElement.eType, avtElement.eLevel);
                tmp += "SHIELD -- " + Mathf.RoundToInt(avatarInfo.m_Shield) + "\n";
                tmp += "HP -- " + Mathf.RoundToInt(avatarInfo.m_Hp);
            }
            else
            {
                BrariVex.EquipElement2<BrariVex.Profession.ProfessionType> profElement = mTransaction.TGameData.GetEquipSet(mEquipSlot).Profession;
                BrariVex.Profession.ProfessionInfo profInfo = mTransaction.TDataConfig.GetProfessionInfo(profElement.eType);
                WeaponInfo weaponInfo = profInfo.GetWeaponInfo(profElement.eLevel2);
                tmp += "DAMAGE -- " + weaponInfo.attrDMG;
                if (weaponInfo.attrDmgEx > 0)
                {
                    tmp += " + " + weaponInfo.attrDmgEx + "";
                }
                tmp += "\n";
                BrariVex.Avatar.AvatarInfo avatarInfo = profInfo.GetAvatarInfo(profElement.eLevel1);
                tmp += "SHIELD -- " + Mathf.RoundToInt(avatarInfo.m_Shield) + "\n";
                tmp += "HP -- " + Mathf.RoundToInt(avatarInfo.m_Hp);
            }
        }
        else
        {
            tmp += "DAMAGE -- 0\n";
            tmp += "SHIELD -- 0\n";
            tmp += "HP -- 0";
        }

        m_playerInfo.text = tmp;
    }

    void Update()
    {
		
    }
	
    #region Equip

    /// <summary>
    /// A toggle change event also arrives for the toggle being switched off. The value check makes
    /// only the newly selected slot set the slot, show the player and rebuild the menu.
    /// </summary>
    public void Select_Normal()
    {
        if (m_toggles[0].value)
        {
            m_mainShopUI.CurEquipSlot = BrariVex.EquipSetSlot.Normal;
            m_mainShopUI.ShowPlayer(true);
            Reset(BrariVex.EquipSetSlot.Normal);
        }
    }

    public void Select_Profession1()
    {
        if (m_toggles[1].value)
        {
            m_mainShopUI.CurEquipSlot = BrariVex.EquipSetSlot.Profession_First;
            m_mainShopUI.ShowPlayer(true);
            Reset(BrariVex.EquipSetSlot.Profession_First);
        }
    }

    public void Select_Profession2()
    {
        if (m_toggles[2].value)
        {
            m_mainShopUI.CurEquipSlot = BrariVex.EquipSetSlot.Profession_Second;
            m_mainShopUI.ShowPlayer(true);
            Reset(BrariVex.EquipSetSlot.Profession_Second);
        }
    }

    /// <summary>
    /// Fills the popup with the slot's crystal price and then starts the transaction that
    /// Click_Unlock_Yes finishes or Click_Unlock_No stops.
    /// </summary>
    public void Click_EquipSlot3_Unlock()
    {
        m_unlockPopPanel.SetUnlockData("Unlock Equip Slot", "Do you want to unlock this equip slot?", 0, BrariVex.MiscData.EquipSlot3UnlockCrystal);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_EquipSlot3);
    }

    /// <summary>
    /// Hands off to the weapon page through the main shop's fade; other Click_ handlers do the same
    /// for their pages.
    /// </summary>
    public void Click_Weapon1()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Weapon1);
    }

    public void Click_Weapon2()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Weapon2);
    }

    public void Click_Weapon2_Unlock()
    {
        m_unlockPopPanel.SetUnlockData("Unlock Weapon Slot", "Do you want to unlock this weapon slot?", 0, mTransaction.UnlockWeaponSlot2_Crystal.Get());
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_WeaponSlot2);
    }

    public void Click_Weapon3()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Weapon3);
    }

    public void Click_Weapon3_Unlock()
    {
        m_unlockPopPanel.SetUnlockData("Unlock Weapon Slot", "Do you want to unlock this weapon slot?", 0, mTransaction.UnlockWeaponSlot3_Crystal.Get());
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_WeaponSlot3);
    }
    
    public void Click_Avatar()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Avatar);
    }

    public void Click_Profession()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Profession);
    }

    public void Click_Item()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Item);
    }

    public void Click_Skill1()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Skill1);
    }

    public void Click_Skill2()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Skill2);
    }

    public void Click_Skill2_Unlock()
    {
        m_unlockPopPanel.SetUnlockData("Unlock Skill Slot", "Do you want to unlock this skill slot?", 0, mTransaction.UnlockSkillSlot2_Crystal.Get());
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_SkillSlot2);
    }
	
    public void Click_Talent()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Talent);
    }

    public void Click_Evolve()
    {
        m_mainShopUI.FadeOut(MainShopUI.ShopType.Evolve);
    }
    #endregion


    #region Unlock

    /// <summary>
    /// The transaction type is read back from the result to pick what to refresh. Weapon and skill
    /// slot unlocks redraw one cell of the active panel; an equip slot unlock redraws the slot
    /// toggles. Any result other than Success shows the insufficient-money dialog.
    /// </summary>
    public void Click_Unlock_Yes(GameObject go)
    {
        m_unlockPopPanel.Close();
        var result = mTransaction.FinishTransaction();

        if (result.Key != ShopUITransaction.TransactionType.INVALID_ITEM_TYPE)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                switch (result.Key)
                {
                    case ShopUITransaction.TransactionType.Unlock_WeaponSlot2:
                        ShopDataUI weaponData2 = GetShopDataUI(MainShopUI.ShopType.Weapon2);
                        weaponData2.UpdateData(mTransaction, mEquipSlot);
                        break;
                    case ShopUITransaction.TransactionType.Unlock_WeaponSlot3:
                        ShopDataUI weaponData3 = GetShopDataUI(MainShopUI.ShopType.Weapon3);
                        weaponData3.UpdateData(mTransaction, mEquipSlot);
                        break;
                    case ShopUITransaction.TransactionType.Unlock_SkillSlot2:
                        ShopDataUI skillData2 = GetShopDataUI(MainShopUI.ShopType.Skill2);
                        skillData2.UpdateData(mTransaction, mEquipSlot);
                        break;
                    case ShopUITransaction.TransactionType.Unlock_EquipSlot3:
                        CheckEquipSlotButtonState(mTransaction);
                        break;
                }
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value);
            }
        }
    }

    /// <summary>
    /// Closes the popup and stops the pending unlock so that nothing is charged.
    /// </summary>
    public void Click_Unlock_No(GameObject go)
    {
        m_unlockPopPanel.Close();
        mTransaction.StopTransaction();
    }

    #endregion
}
