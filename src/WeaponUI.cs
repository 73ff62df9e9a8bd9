/*
 * Runs the shop's weapon page for one weapon slot. Reset fills a scroll view with rows of three
 * weapon cells, selects the equipped or first weapon and hooks the upgrade and buy-all pop-ups;
 * BackToMenu tears the rows down again. The selected weapon is kept in curWeapon, and every buy,
 * upgrade and equip action works on it through the shared ShopUITransaction with StartTransaction
 * followed by FinishTransaction. Direct actions finish at once, while upgrade and buy-all finish
 * or stop only when their pop-up is confirmed or dismissed. A result keyed None is ignored,
 * success refreshes the affected cells and the left panel, and a money shortfall opens the shop's
 * insufficient-money dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;
using static Hola_UIDataCenter;
using Hello.Base;

public class WeaponUI : MonoBehaviour, IShopUI
{
    public MainShopUI m_mainShopUI;
    public LeftGeneralUI m_leftGeneral;
    public UIScrollView m_scrollView;

    public UILabel m_weaponSlot;

    public UpgradePopPanel m_upgradePopPanel;
    public WeaponBuyAllPopPanel m_weaponBuyAllPopPanel;

    /// <summary>
    /// Taken from the main shop on each Reset, together with the equip set the page shows.
    /// </summary>
    ShopUITransaction mTransaction;
    EquipSetSlot mEquipSlot;

    public WeaponCategory CurWeapon {
        get {
            return curWeapon;
        }
    }

    /// <summary>
    /// Rows start at y 150 and step down by 170, so row 0 sits at 150, row 1 at -20 and row 2 at
    /// -190.
    /// </summary>
    const float ScrollStartY = 150;
    const float ScrollCellHeight = 170;

    /// <summary>
    /// The shop page type that opened this view; subtracting ShopType.Weapon1 turns it into the
    /// zero-based weapon slot.
    /// </summary>
    MainShopUI.ShopType weaponSlot;

    /// <summary>
    /// mWeapons holds the valid weapons in display order and mWeaponDataUIs the cells that show
    /// them; Reset rebuilds both and BackToMenu sets them to null.
    /// </summary>
    List<WeaponCategory> mWeapons;
    List<WeaponDataUI> mWeaponDataUIs;

    // New Gift 
    public LeftGeneral2 leftGeneral2;
    public GameObject playerShowPanel;

    public void Reset(EquipSetSlot slot)
    {
        weaponSlot = m_mainShopUI.CurShopType;
        // Shown one-based, e.g. the page one past Weapon1 reads "WEAPON 2".
        m_weaponSlot.text = "WEAPON " + ((int)weaponSlot - (int)MainShopUI.ShopType.Weapon1 + 1);

        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;

        m_scrollView.ResetPosition();

        mWeapons = mTransaction.GetValidWeaponList();
        mWeaponDataUIs = new List<WeaponDataUI>();

        // Rounds the row count up: 7 weapons give 7 / 3 = 2 full rows plus a remainder of 1, so 3
        // rows, the last with one active cell.
        int groupCount = mWeapons.Count / 3;
        int left = mWeapons.Count % 3;
        if(left != 0)
        {
            groupCount += 1;
        }
        for (int i = 0; i < groupCount; ++i)
        {
            GameObject go = GameObject.Instantiate(PrefabCache.Load<GameObject>("DataGroup_Weapon")) as GameObject;

            go.transform.parent = m_scrollView.transform;

            go.transform.localPosition = new Vector3(0, ScrollStartY - i * ScrollCellHeight, 0);
            go.transform.localScale = Vector3.one;

            DataGroup dg = go.GetComponent<DataGroup>();
            // Cells past the weapon count in the last row are hidden rather than destroyed, so
            // each row keeps its full layout.
            int dgActiveCount = dg.m_dataGroup.Length;
            if(i == groupCount - 1 && left != 0)
            {
                dgActiveCount = left;
            }
            for (int j = 0; j < dg.m_dataGroup.Length; ++j)
            {
                if(j < dgActiveCount)
                {
                    // Three weapons per row, so the cell at row 2, position 1 shows weapon index
                    // 7.
                    int weaponIndex = i * 3 + j;
                    WeaponCategory weaponCat = mWeapons[weaponIndex];
                    // Each cell is registered with this view and its weapon, refreshed for the
                    // given equip set, and listed for lookup by GetWeaponDataUI.
                    dg.m_dataGroup[j].GetComponent<WeaponDataUI>().Register(this, weaponCat);
                    dg.m_dataGroup[j].GetComponent<WeaponDataUI>().UpdateData(mTransaction, slot);
                    mWeaponDataUIs.Add(dg.m_dataGroup[j].GetComponent<WeaponDataUI>());
                }
                else
                {
                    dg.m_dataGroup[j].SetActive(false);
                }
            }
        }

        // Reset again after the rows exist, since ShowFirst next reads the scroll view bounds to
        // place the scrollbar.
        m_scrollView.ResetPosition();
        ShowFirst();

        // Reset registers the pop-up handlers and BackToMenu unregisters them, so the two calls
        // stay paired.
        m_upgradePopPanel.RegisterEvent(new UIEventListener.VoidDelegate(Click_Upgrade_OK), new UIEventListener.VoidDelegate(Click_Upgrade_No));
        m_weaponBuyAllPopPanel.RegisterEvent(new UIEventListener.VoidDelegate(Click_WeaponBuyAll_OK), new UIEventListener.VoidDelegate(Click_WeaponBuyAll_No));
    }

    public void BackToMenu()
    {
        playerShowPanel.SetActive(true);
        gameObject.SetActive(false);
        m_upgradePopPanel.UnRegisterEvent();
        m_weaponBuyAllPopPanel.UnRegisterEvent();

        // Rows are destroyed only when cells were built. Looping by index works because Unity's
        // Destroy takes effect at frame end, so childCount does not shrink during the loop.
        if (mWeaponDataUIs != null && mWeaponDataUIs.Count > 0)
        {
            for (int i = 0; i < m_scrollView.transform.childCount; ++i)
            {
                GameObject.Destroy(m_scrollView.transform.GetChild(i).gameObject);
            }

            mWeapons.Clear();
            mWeapons = null;

            mWeaponDataUIs.Clear();
            mWeaponDataUIs = null;
        }
    }

    public void ShowFirst()
    {
        // Requires at least one valid weapon, since index 0 is read first.
        WeaponCategory cat = mWeapons[0];

        // The field is read through this because the local of the same name shadows it.
        WeaponSlot weaponSlot = (WeaponSlot)(this.weaponSlot - MainShopUI.ShopType.Weapon1);
        WeaponCategory equippedWeapon = mTransaction.GetEquippedWeapon(weaponSlot, mEquipSlot);
        // A weapon already equipped in this slot takes precedence over the first one in the list.
        if(equippedWeapon != WeaponCategory.NoWeapon)
        {
            cat = equippedWeapon;
        }

        WeaponDataUI wdui = GetWeaponDataUI(cat);
        wdui.SetSelected();
        curWeapon = cat;

        Transform t = wdui.transform;
        // A row below the origin gives its distance from it; rows at or above 0 give 0, leaving
        // the bar at the top.
        float ret = 0;
        if (t.parent.localPosition.y < 0)
        {
            ret = Mathf.Abs(t.parent.localPosition.y);
        }

        // Scrolls only when the content is taller than the panel; e.g. a row at -190 with 700
        // units of content in a 320-unit panel sets the bar to 190 / 380 = 0.5.
        if (m_scrollView.bounds.size.y > m_scrollView.panel.height)
        {
            float scrollHeight = Mathf.Abs(m_scrollView.bounds.size.y - m_scrollView.panel.height) ;
            m_scrollView.verticalScrollBar.value = ret / scrollHeight;
        }
    }

    /// <summary>
    /// Linear search over the built cells; returns null when no cell shows the weapon, which is why
    /// several callers check the result.
    /// </summary>
    WeaponDataUI GetWeaponDataUI(WeaponCategory wCat)
    {
        foreach (var item in mWeaponDataUIs) {
            if(item.WeaponCat == wCat)
            {
                return item;
            }
        }
        return null;
    }

    public void SelectWeapon(WeaponCategory wCat)
    {
        WeaponDataUI wDataUI = GetWeaponDataUI(wCat);

        foreach (var item in mWeaponDataUIs)
        {
            // Every cell is told whether it is the chosen one, so the effect moves off the
            // previous selection.
            item.PlaySelectedEffect(item.WeaponCat == wDataUI.WeaponCat);
        }

        curWeapon = wDataUI.WeaponCat;

        #region New Gift

        List<NewbieGiftData> listWeaponNewGift = NewbieGift.GetGifts(NewbieGiftData.GfitType.Weapon);
        // Gifts are matched by comparing their giftValue string with the weapon's enum number,
        // e.g. a weapon with value 12 matches "12".
        NewbieGiftData newGift = listWeaponNewGift.Find((NewbieGiftData data) => data.giftValue.Equals(((int)wCat).ToString()));

        // The gift panel replaces the usual left panel and player preview only while the weapon
        // has a gift entry and is not yet owned.
        if(newGift == null || GameApp.GetInstance().GetGameData().ContainsWeapon(wCat)){
        	m_leftGeneral.gameObject.SetActive(true);
        	leftGeneral2.gameObject.SetActive(false);
            playerShowPanel.SetActive(true);
            m_leftGeneral.UpdateData(wDataUI.WeaponData, wDataUI.WeaponDataInfo);
        }else{
            m_leftGeneral.gameObject.SetActive(false);
            leftGeneral2.gameObject.SetActive(true);
            playerShowPanel.SetActive(false);
            leftGeneral2.UpdateData(wDataUI.WeaponData, wDataUI.WeaponDataInfo, newGift);
        }
        #endregion

        m_mainShopUI.CheckUpdatePreviewPlayer();
    }

    /// <summary>
    /// The selected weapon; ShowFirst and SelectWeapon set it, and every transaction on this page
    /// targets it.
    /// </summary>
    WeaponCategory curWeapon;

    public void Click_Buy()
    {
        WeaponDataUI wdui = GetWeaponDataUI(curWeapon);
        // A locked weapon opens the buy-all pop-up instead of being bought directly;
        // Click_WeaponBuyAll_OK finishes the transaction started here and Click_WeaponBuyAll_No
        // stops it.
        if (wdui.WeaponData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            // Buy All
            List<WeaponCategory> buyWeaponList = new List<WeaponCategory>();
            // Fills buyWeaponList through ref with the weapons the price covers; the message
            // counts all but one of them as free, so a list of 4 reads "get 3 FREE".
            int buyPrice = mTransaction.GetLockedWeaponsPriceTotal(curWeapon, ref buyWeaponList);

            string info = "Spend " + buyPrice.ToString() + " tCrystals to buy this weapon and get " + (buyWeaponList.Count - 1) + " FREE?";

            List<string> iconList = new List<string>();
            foreach (var item in buyWeaponList)
            {
                // Each listed weapon needs a cell, since its icon is read without a null check.
                WeaponDataUI temp = GetWeaponDataUI(item);
                iconList.Add(temp.WeaponData.iconName);
            }

            m_weaponBuyAllPopPanel.SetParam(wdui.WeaponData.iconName, info, buyPrice, iconList);
            // The pop-up keeps the list so the OK handler and the voucher retry can refresh every
            // bought cell.
            m_weaponBuyAllPopPanel.BuyWeaponList = buyWeaponList;

            mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_Weapon);
        }
        else
        {
            // Buy Single
            mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Weapon);

            KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curWeapon);
            if (result.Key != ShopUITransaction.TransactionType.None)
            {
                if (result.Value == ShopUITransaction.TransactionResult.Success)
                {
                    // After a purchase the cell is refreshed and selected, and the cell for the
                    // weapon returned by GetNextWeapon is refreshed too when one exists.
                    wdui.UpdateData(mTransaction, mEquipSlot);
                    wdui.Select_Weapon();
                    m_leftGeneral.UpdateData(wdui.WeaponData, wdui.WeaponDataInfo);

                    WeaponCategory nextWeapon = wdui.GetNextWeapon(mTransaction);
                    WeaponDataUI nextwdui = GetWeaponDataUI(nextWeapon);
                    if (nextwdui != null)
                    {
                        nextwdui.UpdateData(mTransaction, mEquipSlot);
                    }
                }
                else if(result.Value == ShopUITransaction.TransactionResult.LackVoucher)
                {
                    // Hands the dialog the voucher cost and BuyWithVoucherAndCrystal as its
                    // callback.
                    m_mainShopUI.ShowInsufficientMoneyUIWeapon(result.Value, wdui.WeaponDataInfo.costVoucher, BuyWithVoucherAndCrystal);
                }
                else 
                {
                    m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as a single buy in Click_Buy, but under the voucher-and-crystal transaction type;
    /// on another voucher shortfall it passes itself as the callback again.
    /// </summary>
    void BuyWithVoucherAndCrystal()
    {
        WeaponDataUI wdui = GetWeaponDataUI(curWeapon);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Weapon_VoucherAndCrystal);

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curWeapon);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                wdui.UpdateData(mTransaction, mEquipSlot);
                wdui.Select_Weapon();
                m_leftGeneral.UpdateData(wdui.WeaponData, wdui.WeaponDataInfo);

                WeaponCategory nextWeapon = wdui.GetNextWeapon(mTransaction);
                WeaponDataUI nextwdui = GetWeaponDataUI(nextWeapon);
                if (nextwdui != null)
                {
                    nextwdui.UpdateData(mTransaction, mEquipSlot);
                }
            }
            else if (result.Value == ShopUITransaction.TransactionResult.LackVoucher)
            {
                m_mainShopUI.ShowInsufficientMoneyUIWeapon(result.Value, wdui.WeaponDataInfo.costVoucher, BuyWithVoucherAndCrystal);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    /// <summary>
    /// Repeats the buy-all finish of Click_WeaponBuyAll_OK under the voucher-and-crystal type,
    /// using the list and price the pop-up still holds from Click_Buy.
    /// </summary>
    void BuyAllWithVoucherAndCrystal()
    {
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_All_Weapon_VoucherAndCrystal);

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curWeapon);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                // Stays NoWeapon unless curWeapon is in the bought list; if no cell matches the
                // lookup below, nothing further is refreshed.
                WeaponCategory nextWeapon = WeaponCategory.NoWeapon;
                foreach (var item in m_weaponBuyAllPopPanel.BuyWeaponList)
                {
                    WeaponDataUI temp = GetWeaponDataUI(item);
                    temp.UpdateData(mTransaction, mEquipSlot);

                    if (item == curWeapon)
                    {
                        temp.SetSelected();

                        m_leftGeneral.UpdateData(temp.WeaponData, temp.WeaponDataInfo);

                        nextWeapon = temp.GetNextWeapon(mTransaction);
                    }
                }

                WeaponDataUI nextwdui = GetWeaponDataUI(nextWeapon);
                if (nextwdui != null)
                {
                    nextwdui.UpdateData(mTransaction, mEquipSlot);
                }
            }
            else if (result.Value == ShopUITransaction.TransactionResult.LackVoucher)
            {
                m_mainShopUI.ShowInsufficientMoneyUIWeapon(result.Value, m_weaponBuyAllPopPanel.Price, BuyAllWithVoucherAndCrystal);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    /// <summary>
    /// Builds the upgrade pop-up's comparison text from the owned weapon's current level and the
    /// config entry one level higher, then starts the upgrade transaction that Click_Upgrade_OK
    /// finishes.
    /// </summary>
    public void Click_Upgrade()
    {
        string upDelta = " + ";

        WeaponInfo curInfo = mTransaction.TGameData.GetWeapon(curWeapon);
        // A weapon the player does not own has no current info, so no text is built and no
        // transaction starts.
        if (curInfo == null)
        {
            return;
        }
        WeaponInfo upInfo = mTransaction.TDataConfig.GetWeaponInfo(curWeapon, curInfo.m_WeaponLevel + 1);

        Hola_UIDataCenter.WeaponUpdate data = new Hola_UIDataCenter.WeaponUpdate();

        data.icon = upInfo.m_IconName;
        data.level = upInfo.m_WeaponLevel;

        if(upInfo.type == WeaponType.Knife)
        {
            // NGUI colour markup: [RRGGBB] switches colour and [-] restores the previous one,
            // giving a blue label, the white current value and a green increase.
            data.value1 = "[65AEFD]DAMAGE: ";
            data.value1 = data.value1 + "[FFFFFF]" + curInfo.attrDMG;
            data.value1 = data.value1 + "[00C561]" + upDelta + (upInfo.attrDMG - curInfo.attrDMG) + "[-]";

            if(upInfo.category != WeaponCategory.Weapon_010)
            {
                // Percentages are scaled by 100 and rounded to one decimal, e.g. 0.1234 becomes
                // 12.3, and the increase shown is the difference of the two rounded values.
                double currLevelPercent = System.Math.Round(DataConfig.GetWeaponKnifeSeckillPer(curInfo.m_WeaponLevel) * 100, 1);
                double nextLevelPercent = System.Math.Round(DataConfig.GetWeaponKnifeSeckillPer(upInfo.m_WeaponLevel) * 100, 1);

                data.value2 = "[65AEFD]Seckill Change: ";
                data.value2 = data.value2 + "[FFFFFF]" + currLevelPercent + "%";
                data.value2 = data.value2 + "[00C561]" + upDelta + (nextLevelPercent - currLevelPercent) + "%[-]";
            }
            else
            {
                data.value2 = string.Empty;
            }
        }
        else if(upInfo.type == WeaponType.Handgun)
        {
            data.value1 = "[65AEFD]DAMAGE: ";
            data.value1 = data.value1 + "[FFFFFF]" + curInfo.attrDMG;
            data.value1 = data.value1 + "[00C561]" + upDelta + (upInfo.attrDMG - curInfo.attrDMG) + "[-]";

            data.value2 = "[65AEFD]AMMO: ";
            // Weapons from Weapon_050 onward show energy capacity instead of ammo capacity, for
            // both the current value and the increase.
            data.value2 = data.value2 + "[FFFFFF]" + (curWeapon >= WeaponCategory.Weapon_050 ? curInfo.ammoEnergyCapacity : curInfo.ammoCapacity);
            data.value2 = data.value2 + "[00C561]" + upDelta;
            data.value2 += (curWeapon >= WeaponCategory.Weapon_050 ? upInfo.ammoEnergyCapacity - curInfo.ammoEnergyCapacity : upInfo.ammoCapacity - curInfo.ammoCapacity);
            data.value2 += "[-]";

            double value1 = System.Math.Round(DataConfig.GetWeaponHandgunCritPercent(curInfo.m_WeaponLevel) * 100, 1);
            double value2 = System.Math.Round(DataConfig.GetWeaponHandgunCritPercent(upInfo.m_WeaponLevel) * 100, 1);
            data.value3 = "[65AEFD]Critical Hit Chance: ";
            data.value3 = data.value3 + "[FFFFFF]" + value1 + "%";
            data.value3 = data.value3 + "[00C561]" + upDelta + (value2 - value1) + "%[-]";

            value1 = System.Math.Round(DataConfig.GetWeaponHandgunCritDamagePercent(curInfo.m_WeaponLevel) * 100, 1);
            value2 = System.Math.Round(DataConfig.GetWeaponHandgunCritDamagePercent(upInfo.m_WeaponLevel) * 100, 1);
            data.value4 = "[65AEFD]Critical Hit Damage: ";
            data.value4 = data.value4 + "[FFFFFF]" + value1 + "%";
            data.value4 = data.value4 + "[00C561]" + upDelta + (value2 - value1) + "%[-]";
        }
        else
        {
            data.value1 = "[65AEFD]DAMAGE: ";
            data.value1 = data.value1 + "[FFFFFF]" + curInfo.attrDMG;
            data.value1 = data.value1 + "[00C561]" + upDelta + (upInfo.attrDMG - curInfo.attrDMG) + "[-]";

            data.value2 = "[65AEFD]AMMO: ";
            data.value2 = data.value2 + "[FFFFFF]" + (curWeapon >= WeaponCategory.Weapon_050 ? curInfo.ammoEnergyCapacity : curInfo.ammoCapacity);
            data.value2 = data.value2 + "[00C561]" + upDelta;
			data.value2 += (curWeapon >= WeaponCategory.Weapon_050 ? upInfo.ammoEnergyCapacity - curInfo.ammoEnergyCapacity : upInfo.ammoCapacity - curInfo.ammoCapacity);
			data.value2 += "[-]";

            // Weapon_052 also shows hold damage per second, swapped into the second line so that
            // ammo moves to the third.
            if(upInfo.category == WeaponCategory.Weapon_052)
            {
                data.value3 = "[65AEFD]HOLD DAMAGE: ";
                data.value3 = data.value3 + "[FFFFFF]" + curInfo.attrDmgEx + "/s";
                data.value3 = data.value3 + "[00C561]" + upDelta + (upInfo.attrDmgEx - curInfo.attrDmgEx) + "/s[-]";

                string temp = data.value2;
                data.value2 = data.value3;
                data.value3 = temp;
            }
        }

        m_upgradePopPanel.SetUpdateData(data);

        // The pop-up's OK and No handlers finish or stop this transaction.
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Weapon);
    }

    public void Click_Equip()
    {
        WeaponSlot weaponSlot = (WeaponSlot)(this.weaponSlot - MainShopUI.ShopType.Weapon1);

        // The weapon equipped before the change is looked up first so its cell can be refreshed
        // after the swap.
        WeaponCategory oldWeapon = mTransaction.GetEquippedWeapon(weaponSlot, mEquipSlot);
        WeaponDataUI oldWdui = GetWeaponDataUI(oldWeapon);

        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Equip_Weapon);
        // Passes both the weapon and the zero-based slot number.
        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curWeapon, (int)weaponSlot);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                // oldWdui is null when GetWeaponDataUI finds no cell for the previous weapon.
                if (oldWdui != null)
                {
                    oldWdui.UpdateData(mTransaction, mEquipSlot);
                }

                WeaponDataUI wdui = GetWeaponDataUI(curWeapon);
                wdui.UpdateData(mTransaction, mEquipSlot);
                wdui.SetSelected();
                m_leftGeneral.UpdateData(wdui.WeaponData, wdui.WeaponDataInfo);
            }
        }
    }

    #region PopPanel
    public void Click_Upgrade_OK(GameObject go)
    {
        // The pop-up closes before the result is handled, so any insufficient-money dialog appears
        // on its own.
        m_upgradePopPanel.Close();

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curWeapon);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                WeaponDataUI wdui = GetWeaponDataUI(curWeapon);
                wdui.UpdateData(mTransaction, mEquipSlot);
                m_leftGeneral.UpdateData(wdui.WeaponData, wdui.WeaponDataInfo);
            }
            else
            {
                // Every failure, including a lack of vouchers, goes to the plain
                // insufficient-money dialog, with no voucher retry here.
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    public void Click_Upgrade_No(GameObject go)
    {
        m_upgradePopPanel.Close();

        // Cancels the upgrade transaction Click_Upgrade started.
        mTransaction.StopTransaction();
    }

    public void Click_WeaponBuyAll_OK(GameObject go)
    {
        m_weaponBuyAllPopPanel.Close();

        // Finishes the Unlock_Weapon transaction that Click_Buy started for curWeapon.
        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curWeapon);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                WeaponCategory nextWeapon = WeaponCategory.NoWeapon;
                foreach (var item in m_weaponBuyAllPopPanel.BuyWeaponList)
                {
                    WeaponDataUI temp = GetWeaponDataUI(item);
                    temp.UpdateData(mTransaction, mEquipSlot);

                    if(item == curWeapon)
                    {
                        temp.SetSelected();

                        m_leftGeneral.UpdateData(temp.WeaponData, temp.WeaponDataInfo);

                        nextWeapon = temp.GetNextWeapon(mTransaction);
                    }
                }

		WeaponDataUI nextwdui = GetWeaponDataUI(nextWeapon);
                if (nextwdui != null)
                {
                    nextwdui.UpdateData(mTransaction, mEquipSlot);
                }
            }
            else if(result.Value == ShopUITransaction.TransactionResult.LackVoucher)
            {
                // A voucher shortfall offers BuyAllWithVoucherAndCrystal as the retry, with the
                // total price the pop-up holds.
                m_mainShopUI.ShowInsufficientMoneyUIWeapon(result.Value, m_weaponBuyAllPopPanel.Price, BuyAllWithVoucherAndCrystal);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    public void Click_WeaponBuyAll_No(GameObject go)
    {
        m_weaponBuyAllPopPanel.Close();

        // Stops the Unlock_Weapon transaction that Click_Buy left open.
        mTransaction.StopTransaction();
    }
    #endregion
}
