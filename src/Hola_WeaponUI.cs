/*
 * Drives the weapon shop screen along the same flow as the skill screen. Reset binds the pop-up
 * and panel buttons, pulls parallel weapon data and info lists from m_weaponForUser, builds a
 * three-per-row grid whose cells share those indexes, and selects a starting weapon. Buying splits
 * three ways: a locked weapon is bought for crystals together with the weapons before it through a
 * confirm pop-up, a rental is hired for gold or crystal, and a normal purchase also pays obsidian
 * and screwcaps from the level-0 config. Every change ends in RefreshAll, and while a hired rental
 * is selected, Update redraws its countdown each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// TUI weapon shop screen for the slot in Hola_WeaponUI_ForUser.sWeaponSelectedSlot: the grid,
/// the left panel, and buy (a locked weapon with the ones before it), rent, upgrade and equip
/// through m_weaponForUser. The data list, info list and cell list share indexes.
/// </summary>
public class Hola_WeaponUI : MonoBehaviour
{
    public Halo_MainShopUI m_mainShopUI;
    public TUIScrollList m_weaponScrollList;
    public GameObject m_weaponPrefab;
    public TUIRect m_weaponRect;
    public Hola_CommonBGUI m_commonBG;

    /// <summary>
    /// Shared prompt for obsidian or screwcap shortfalls; its Yes button leads to the bank.
    /// </summary>
    public Hola_CommonPopPanel m_commonPopPanel;
    public Hola_TopGeneralUI m_topGeneral;
    public Hola_LeftGeneralUI m_leftGeneral;
    public Halo_WeaponUpdatePopPanel m_updatePopPanel;
    /// <summary>
    /// Confirm pop-up for buying a locked weapon together with the ones before it.
    /// </summary>
    public Halo_WeaponBuyAllPopPanel m_buyAllPopPanel;

    public Hola_WeaponUI_ForUser m_weaponForUser;

    private List<Hola_UIDataCenter.WeaponData> m_weaponDataList;
    private List<Hola_UIDataCenter.WeaponDataInfo> m_weaponInfoList;
    /// <summary>
    /// Cells in data order, so cell i shows weapon i; padding cells are not added.
    /// </summary>
    private List<Hola_WeaponDataUI> m_weaponDataUIList = new List<Hola_WeaponDataUI>();

    /// <summary>
    /// -1 until ShowFirstWeapon or a selection.
    /// </summary>
    private int m_iCurrentIndex = -1;

    /// <summary>
    /// The last calls must keep their order: SetWeaponList reads the fetched lists, the background
    /// then gets the filled scroll list, and ShowFirstWeapon indexes the built cells.
    /// </summary>
    public void Reset()
    {
        m_iCurrentIndex = -1;

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.gameObject, true);
        m_leftGeneral.Reset();
        m_updatePopPanel.m_cancelButton.SetClickAudio("UI_back");

        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_yesButton, gameObject, GetType().Name, "Click_YesButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_noButton, gameObject, GetType().Name, "Click_NoButton");
        // The common pop-up's OK closes it exactly as No does; only Yes moves on to the bank.
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_okButton, gameObject, GetType().Name, "Click_NoButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_buyButton, gameObject, GetType().Name, "Click_BuyButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_equipButton, gameObject, GetType().Name, "Click_EquipButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_updateButton, gameObject, GetType().Name, "Click_UpdateButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_okButton, gameObject, GetType().Name, "Click_UpdateOKButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_cancelButton, gameObject, GetType().Name, "Click_UpdateCancelButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_buyAllPopPanel.m_okButton, gameObject, GetType().Name, "Click_BuyAllOKButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_buyAllPopPanel.m_cancelButton, gameObject, GetType().Name, "Click_BuyAllCancelButton");

        m_commonPopPanel.Close();
        m_buyAllPopPanel.Close();

        InitializeData();
        SetWeaponList();
        m_commonBG.SetScrollList(m_weaponScrollList);
        ShowFirstWeapon();
    }

    /// <summary>
    /// Runs every frame but acts only for a selected weapon in Rent_HaveRent; the -1 guard keeps it
    /// idle until Reset picks a weapon. The time comes from the ForUser without an index. At 0 the
    /// cell label is blanked, while the panel still receives 0.
    /// </summary>
    void Update()
    {
        if (m_iCurrentIndex >= 0 && m_weaponDataList[m_iCurrentIndex].specialState == Hola_UIDataCenter.SpecialState.Rent_HaveRent)
        {
            int time = m_weaponForUser.GetDurationTime();
            m_leftGeneral.SetDurationTime(time);
            m_weaponDataUIList[m_iCurrentIndex].SetDurationTime(time > 0 ? Utils.TimeLeftFullShow(time) : string.Empty);
        }
    }

    /// <summary>
    /// Reads the current selection, so it is valid only after Reset has set m_iCurrentIndex.
    /// </summary>
    public WeaponCategory GetCurrentPreviewWeaponCategory()
    {
        return m_weaponDataList[m_iCurrentIndex].wCat;
    }

    /// <summary>
    /// Replaces both lists with the ForUser's current ones. The grid is not rebuilt, so each index
    /// must keep pointing at the same weapon.
    /// </summary>
    void InitializeData()
    {
        m_weaponDataList = m_weaponForUser.GetWeaponData();
        m_weaponInfoList = m_weaponForUser.GetWeaponInformation();
    }

    /// <summary>
    /// One row prefab per three weapons; the last row hides its unused cells.
    /// </summary>
    void SetWeaponList()
    {
        m_weaponScrollList.Clear(true);
        m_weaponDataUIList = new List<Hola_WeaponDataUI>();
        // With 4 weapons, row 0 holds cells 0 to 2 and row 1 holds cell 3, with its other two
        // cells hidden and disabled.
        for (int row = 0; row * 3 < m_weaponDataList.Count; row++)
        {
            GameObject tempObj = Instantiate(m_weaponPrefab) as GameObject;
            Hola_DataGroup dataGroup = tempObj.GetComponent<Hola_DataGroup>();
            m_weaponScrollList.Add(dataGroup);
            for (int i = 0; i < 3; ++i)
            {
                Hola_WeaponDataUI dataUI = dataGroup.m_dataGroup[i].GetComponent<Hola_WeaponDataUI>();
                if (m_weaponRect != null)
                {
                    dataUI.GetComponent<TUIClipBinder>().SetClipRect(m_weaponRect);
                }
                int dataIndex = row * 3 + i;
                if (dataIndex < m_weaponDataList.Count)
                {
                    // The index rides on the button and returns as control.data in
                    // Select_WeaponButton.
                    CommonModule_TUIMisc.AddInvokeEvent(dataUI.m_selectButton, gameObject, GetType().Name, "Select_WeaponButton", dataIndex);
                    // Added before SetWeaponDataUI, which looks the cell up by this index.
                    m_weaponDataUIList.Add(dataUI);
                    SetWeaponDataUI(dataIndex);
                }
                else
                {
                    CommonModule_TUIMisc.ShowGameObjectRecursively(dataUI.gameObject, false);
                    dataUI.m_selectButton.Disable(true);
                }
            }
        }
    }

    void SetWeaponDataUI(int index)
    {
        Hola_WeaponDataUI dataUI = m_weaponDataUIList[index];
        Hola_UIDataCenter.WeaponData data = m_weaponDataList[index];
        Hola_UIDataCenter.WeaponDataInfo info = m_weaponInfoList[index];

        dataUI.SetIconImage(data.iconName);
        dataUI.ShowLock(data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK);
        dataUI.SetStateImage(data.currentState, data.currentEquipNum);
        // A locked cell shows the unlock level of the level-0 config entry, so an unlockLevel of
        // 12 reads "Lv 12".
        dataUI.SetLevelText(data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK ? "Lv " + GetInfo0(index).unlockLevel : string.Empty);
        // The price shows for weapons open to buy and for rentals not yet hired. Gold wins when it
        // is above 0; otherwise the crystal cost shows, even at 0. Skill cells do the reverse.
        if (data.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK || data.specialState == Hola_UIDataCenter.SpecialState.Rent_NotRent)
        {
            if (info.costGold > 0)
            {
                dataUI.SetGold(info.costGold);
            }
            else
            {
                dataUI.SetCrystal(info.costCrystal);
            }
        }
        // The countdown text is a snapshot from the info list; Update refreshes only the selected
        // rental each frame.
        dataUI.SetDurationTime(info.durationTime > 0 ? Utils.TimeLeftFullShow(info.durationTime) : string.Empty);
        dataUI.ShowDiscountImage(info.isDiscount, info.strDiscount);
    }

    /// <summary>
    /// Gift weapons not owned show no action. A rental is hired (again) with buy; an owned weapon
    /// equips when it is not in this slot and upgrades below the top level; a locked one is bought
    /// with the ones before it.
    /// </summary>
    void ShowButtonState()
    {
        // Hides all actions first so that none from the previous weapon remains. Unlock is never
        // shown here, because locked weapons are bought through Buy.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_buyButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_equipButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_unlockButton.gameObject, false);
        m_leftGeneral.ShowUpdateButton(false);

        Hola_UIDataCenter.WeaponData data = m_weaponDataList[m_iCurrentIndex];
        Hola_UIDataCenter.WeaponDataInfo info = m_weaponInfoList[m_iCurrentIndex];
        if (data.specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave)
        {
            return;
        }
        bool owned = data.currentState == Hola_UIDataCenter.CommonState.STATE_OWN || data.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP;
        // Gift_NotHave has already returned, so this is a rental state, and an owned rental shows
        // Buy to hire it again. Example: STATE_OWN with Rent_HaveRent, currentEquipNum 0 and slot
        // 0 shows both Buy and Equip, since 0 - 1 is not 0.
        bool rental = data.specialState != Hola_UIDataCenter.SpecialState.None;
        if (!owned || rental)
        {
            ShowButton(m_leftGeneral.m_buyButton);
        }
        if (owned && data.currentEquipNum - 1 != Hola_WeaponUI_ForUser.sWeaponSelectedSlot)
        {
            ShowButton(m_leftGeneral.m_equipButton);
        }
        // With MAXWEAPONLEVEL at 6, a starCount of 6 never shows Upgrade, and neither does an
        // upgrade whose gold and crystal prices are both 0.
        if (owned && info.starCount < Hola_UIDataCenter.MAXWEAPONLEVEL && (info.updateGold > 0 || info.updateCrystal > 0))
        {
            m_leftGeneral.SetUpdateText(info.updateGold, info.updateCrystal);
            m_leftGeneral.ShowUpdateButton(true);
        }
    }

    void ShowButton(TUIButtonClick button)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(button.gameObject, true);
        button.Show();
    }

    void UpdateWeaponInfo()
    {
        Hola_UIDataCenter.WeaponData data = m_weaponDataList[m_iCurrentIndex];
        Hola_UIDataCenter.WeaponDataInfo info = m_weaponInfoList[m_iCurrentIndex];
        for (int i = 0; i < m_leftGeneral.m_starImage.Length; ++i)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_starImage[i].gameObject, i < info.starCount);
        }
        CommonModule_TUIMisc.SetImage(m_leftGeneral.m_iconImage, data.iconName);
        // The attribute panel gets the info, the icon and the special state. The duration label
        // keeps the info's snapshot until Update overwrites it for a hired rental.
        m_leftGeneral.SetWeaponAtrribute(info, data.iconName, data.specialState);
        m_leftGeneral.SetDurationTime(info.durationTime);
        // Only gift weapons not yet held get this label; every other state clears it.
        CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_specialDesc, data.specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave ? "Lucky Spin Reward" : string.Empty);
    }

    /// <summary>
    /// Rebuilds the lists and every cell (a buy may open the next weapon, an equip moves the
    /// equipped mark), then the left panel.
    /// </summary>
    void RefreshAll()
    {
        InitializeData();
        for (int i = 0; i < m_weaponDataUIList.Count && i < m_weaponDataList.Count; i++)
        {
            SetWeaponDataUI(i);
        }
        ShowButtonState();
        UpdateWeaponInfo();
    }

    /// <summary>
    /// Selects the weapon in this slot, else the first one.
    /// </summary>
    void ShowFirstWeapon()
    {
        // Falls back to index 0, so an empty weapon list makes the cell lookup below throw.
        m_iCurrentIndex = 0;
        for (int i = 0; i < m_weaponDataList.Count; ++i)
        {
            if (m_weaponDataList[i].currentEquipNum - 1 == Hola_WeaponUI_ForUser.sWeaponSelectedSlot)
            {
                m_iCurrentIndex = i;
                break;
            }
        }
        m_weaponForUser.SelectButton(m_iCurrentIndex);
        m_weaponDataUIList[m_iCurrentIndex].m_selectButton.SetSelected(true);
        ShowButtonState();
        UpdateWeaponInfo();
    }

    /// <summary>
    /// Level-0 config for the weapon's category; it supplies the unlock level and the obsidian and
    /// screwcap buy prices.
    /// </summary>
    WeaponInfo GetInfo0(int index)
    {
        return ConfigManager.Instance().GetDataConfig().GetWeaponInfo(m_weaponDataList[index].wCat, 0);
    }

    /// <summary>
    /// The shop lists only gold and crystal; a weapon also priced in obsidian or screwcaps pays
    /// those here, or is refused.
    /// </summary>
    bool PayOtherCurrencies(WeaponInfo info0, bool charge)
    {
        GameData gameData = GameApp.GetInstance().GetGameData();
        // Checking and charging are split. Called with false, it only tests; the buy handler calls
        // it again with true once the gold and crystal check passes, so nothing is taken unless
        // every currency suffices. When both currencies fall short, the obsidian message wins.
        if (gameData.Obsidian < info0.buyObsidian || gameData.Voucher < info0.buyVoucher)
        {
            m_commonPopPanel.Open(true);
            m_commonPopPanel.SetTitle(gameData.Obsidian < info0.buyObsidian ? "Insufficient Obsidian!" : "Insufficient Screwcaps!");
            m_commonPopPanel.SetDescription(gameData.Obsidian < info0.buyObsidian ? "Participate in EVENT or GUILD CHALLENGE to get more!" : "Visit the bank now to get more!");
            return false;
        }
        if (charge)
        {
            // Obsidian is taken by adding the negative price, and screwcaps through ReduceVoucher.
            gameData.AddObsidian(-info0.buyObsidian);
            gameData.ReduceVoucher(info0.buyVoucher);
        }
        return true;
    }

    bool CheckMoney(Hola_UIDataCenter.MoneyState state)
    {
        // Only STATE_ENOUGH passes. A gold or crystal shortfall opens the main shop's prompt, with
        // the flag true for gold; any other state fails without a prompt.
        if (state == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD || state == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
        {
            m_mainShopUI.ShowInsufficientGoldCrystalUI(state == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD);
            return false;
        }
        return state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
    }

    /// <summary>
    /// GetMoneyState of the ForUser reports enough when both currencies are short: crystal is
    /// reported then.
    /// </summary>
    Hola_UIDataCenter.MoneyState MoneyState(int gold, int crystal)
    {
        GameData gameData = GameApp.GetInstance().GetGameData();
        // Gold is tested first, so when both fall short the result is LACKGOLD: with 100 gold
        // against a price of 200 and 5 crystal against 10, LACKGOLD is returned.
        if (gameData.Gold < gold) return Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
        if (gameData.Crystal < crystal) return Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
        return Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
    }

    #region Invoke Event

    void Select_WeaponButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        // Selection reacts to event type 1, while the click handlers react to 3.
        if (eventType == 1)
        {
            m_iCurrentIndex = (int)control.data;
            m_weaponForUser.SelectButton(m_iCurrentIndex);
            CommonModule_TUIMisc.ResetButtonSelectState(m_weaponScrollList.gameObject, (TUIButtonSelect)control, false);
            InitializeData();
            ShowButtonState();
            UpdateWeaponInfo();
            // Also asks the main shop to refresh its preview; this comes after m_iCurrentIndex is
            // set, so the new category is already readable.
            m_mainShopUI.CheckUpdatePreviewPlayer();
        }
    }

    void Click_BuyButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType != 3)
        {
            return;
        }
        Hola_UIDataCenter.WeaponData weapon = m_weaponDataList[m_iCurrentIndex];
        Hola_UIDataCenter.WeaponDataInfo info = m_weaponInfoList[m_iCurrentIndex];
        // Branch order matters: a locked weapon is handled here first, even if it also carries a
        // special state.
        if (weapon.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            // The crystal price and the image list come from the ForUser. The pop-up text counts
            // images.Count - 1 as free, so 4 images read "get 3 FREE".
            int price = m_weaponForUser.GetLockedWeaponBuyPriceCrystal(m_iCurrentIndex);
            List<string> images = m_weaponForUser.GetWeaponsDonotHaveBeforeImages(m_iCurrentIndex);
            if (price <= 0)
            {
                // only weapons priced in crystals are bought before their level
                return;
            }
            // No money is checked yet; Click_BuyAllOKButton checks and pays when the player
            // confirms.
            m_buyAllPopPanel.Open();
            m_buyAllPopPanel.SetParam(weapon.iconName, "Spend " + price + " tCrystals to buy this weapon and get " + (images.Count - 1) + " FREE?", price, images);
        }
        else if (weapon.specialState != Hola_UIDataCenter.SpecialState.None)
        {
            // Rentals pay only gold or crystal; obsidian and screwcap prices are not applied on
            // this path.
            if (CheckMoney(MoneyState(info.costGold, info.costCrystal)))
            {
                m_weaponForUser.OnClickRentButton(info.costGold, info.costCrystal);
                m_weaponForUser.UpdateAfterClickRentButton(m_iCurrentIndex);
                RefreshAll();
            }
        }
        else if (PayOtherCurrencies(GetInfo0(m_iCurrentIndex), false) && CheckMoney(MoneyState(info.costGold, info.costCrystal)))
        {
            // Reached only when both checks have passed. A failing first PayOtherCurrencies call
            // skips the gold and crystal check, so only one prompt shows at a time. Obsidian and
            // screwcaps are charged here, then gold and crystal, before the ForUser records the
            // purchase.
            PayOtherCurrencies(GetInfo0(m_iCurrentIndex), true);
            m_weaponForUser.OnClickBuyButton(info.costGold, info.costCrystal);
            m_weaponForUser.UpdateAfterClickBuyButton(m_iCurrentIndex);
            RefreshAll();
        }
    }

    void Click_BuyAllOKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_buyAllPopPanel.Close();
            // The price is read again at confirm time and is paid in crystal only, with gold 0.
            int price = m_weaponForUser.GetLockedWeaponBuyPriceCrystal(m_iCurrentIndex);
            if (CheckMoney(MoneyState(0, price)))
            {
                m_weaponForUser.OnClickBuyButton(0, price);
                m_weaponForUser.UpdateAfterClickBuyAllWeaponBeforeButton(m_iCurrentIndex);
                RefreshAll();
            }
        }
    }

    void Click_BuyAllCancelButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_buyAllPopPanel.Close();
        }
    }

    void Click_UpdateButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.WeaponDataInfo info = m_weaponInfoList[m_iCurrentIndex];
            if (CheckMoney(MoneyState(info.updateGold, info.updateCrystal)))
            {
                // The balance is checked before the upgrade pop-up shows the data the ForUser
                // returns for this index; obsidian and screwcap upgrade prices are not checked.
                m_updatePopPanel.SetUpdateData(m_weaponForUser.UpdateAfterClickUpdateButton(m_iCurrentIndex));
            }
        }
    }

    void Click_UpdateOKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            // The pop-up closes whether or not the money check then passes.
            m_updatePopPanel.Close();
            Hola_UIDataCenter.WeaponDataInfo info = m_weaponInfoList[m_iCurrentIndex];
            // the ForUser upgrades whatever the balance, so it is checked again here
            if (CheckMoney(MoneyState(info.updateGold, info.updateCrystal)))
            {
                m_weaponForUser.OnClickUpdateOKButton(m_iCurrentIndex, info.updateGold, info.updateCrystal);
                RefreshAll();
            }
        }
    }

    void Click_UpdateCancelButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_updatePopPanel.Close();
        }
    }

    void Click_EquipButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            // Equipping costs nothing, so no check runs first.
            m_weaponForUser.UpdateAfterClickEquipButton(m_iCurrentIndex);
            RefreshAll();
        }
    }

    void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_commonPopPanel.Close();
            // Closes the prompt, then calls the top bar's FadeOut with "BankUI".
            m_topGeneral.FadeOut("BankUI", true);
        }
    }

    void Click_NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_commonPopPanel.Close();
        }
    }

    #endregion
}
