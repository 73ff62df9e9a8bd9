/*
 * Runs the equipment page of the shop: builds a scrolling grid of cells three to a row, tracks the
 * selected entry, and shows its details and action buttons in the left panel. Data comes from
 * m_equipmentForUser as two parallel lists, fetched again after any action that can change them.
 * The cell list built here follows the same order, so the single index m_iCurrentIndex addresses
 * all three lists. Buttons and popups call back through invoke events registered in Reset.
 * Purchase, upgrade, unlock and cooldown actions first get a money check, then either show the
 * shortfall dialog or apply the change and redraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hola_EquipmentUI : MonoBehaviour
{
    public Halo_MainShopUI m_mainShopUI;
    public TUIScrollList m_equipmentScrollList;
    public GameObject m_equipmentPrefab;
    /// <summary>
    /// Cells in data order: entry k of the data lists is drawn by element k here, because
    /// SetEquipmentData adds cells row by row and left to right.
    /// </summary>
    private List<Hola_EquipmentDataUI> m_equipmentDataUIList = new List<Hola_EquipmentDataUI>();

    public TUIRect m_equipmentRect;
    public TUIMeshSprite m_leftUnlockPriceImage;
    public TUILabel m_leftUnlockPriceText;

    public Hola_CommonBGUI m_commonBG;

    public Hola_CommonPopPanel m_commonPopPanel;
    public Halo_UnlockPopPanel m_unlockPopPanel;
    public Hola_TopGeneralUI m_topGeneral;
    public Hola_LeftGeneralUI m_leftGeneral;
    public Halo_WeaponUpdatePopPanel m_updatePopPanel;
    public Halo_ColdTimePopPanel m_coldTimePopPanel;
    public Halo_RentExpirationPopPanel m_rentExpirationPopPanel;

    /// <summary>
    /// Per-entry display state (icon, level text, current and special state, avatar type). It is
    /// replaced wholesale by InitializeData, never edited in place.
    /// </summary>
    private List<Hola_UIDataCenter.AvatarData> m_equipmentDataList;
    /// <summary>
    /// Per-entry prices, star count, notice and discount flags, kept index-aligned with
    /// m_equipmentDataList.
    /// </summary>
    private List<Hola_UIDataCenter.AvatarDataInfo> m_equipmentInfoList;

    public Hola_EquipmentUI_ForUser m_equipmentForUser;

    /// <summary>
    /// Index of the selected entry, or -1 before ShowFirstEquipment picks one. Every getter and
    /// most handlers index the three lists with it unchecked, so they need a valid selection.
    /// </summary>
    int m_iCurrentIndex = -1;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// The order matters here. Callbacks are wired first, then the data is loaded, the grid is
    /// built, and only then is an entry selected. ShowButtonState(STATE_NONE) runs while the index
    /// is still -1, which works only because STATE_NONE matches no branch and so never indexes the
    /// lists.
    /// </summary>
    public void Reset()
    {
        m_iCurrentIndex = -1;

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.gameObject, true);

        m_leftGeneral.Reset();
        m_leftGeneral.m_buyButton.SetClickAudio("UI_buy");
        m_leftGeneral.m_equipButton.SetClickAudio("UI_weapon_equip");
        m_updatePopPanel.m_cancelButton.SetClickAudio("UI_back");

        CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_yesButton, gameObject, this.GetType().Name, "Click_UnlockYesButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_noButton, gameObject, this.GetType().Name, "Click_UnlockNoButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_yesButton, gameObject, this.GetType().Name, "Click_YesButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_noButton, gameObject, this.GetType().Name, "Click_NoButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_buyButton, gameObject, this.GetType().Name, "Click_BuyButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_equipButton, gameObject, this.GetType().Name, "Click_EquipButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_updateButton, gameObject, this.GetType().Name, "Click_UpdateButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_unlockButton, gameObject, this.GetType().Name, "Click_UnlockButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_okButton, gameObject, this.GetType().Name, "Click_UpdateOKButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_cancelButton, gameObject, this.GetType().Name, "Click_UpdateCancelButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_coldTimePopPanel.m_okButton, gameObject, this.GetType().Name, "Click_ColdTimeOKButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_coldTimePopPanel.m_cancelButton, gameObject, this.GetType().Name, "Click_ColdTimeCancelButton");

        m_commonPopPanel.Close();

        m_rentExpirationPopPanel.Close();

        InitializeData();

        SetEquipmentList();
        ShowButtonState(Hola_UIDataCenter.CommonState.STATE_NONE);

        m_commonBG.SetScrollList(m_equipmentScrollList);

        ShowFirstEquipment();
    }

    void Update()
    {
        UpdateColdTime();
        UpdateDurationTime();
    }

    void UpdateDurationTime()
    {
    }

    void UpdateColdTime()
    {
    }

    void SetColdState()
    {
    }

    /// <summary>
    /// Crystal takes precedence: with gold 200 and crystal 10 the panel shows the crystal icon and
    /// "X 10". If both are zero, only visibility changes and the previous icon and text stay.
    /// </summary>
    void SetUnlockGoldCrsytal(bool bShow, int gold, int crystal)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftUnlockPriceImage.gameObject, bShow);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftUnlockPriceText.gameObject, bShow);

        if (crystal > 0)
        {
            CommonModule_TUIMisc.SetImage(m_leftUnlockPriceImage, "SJ");
            CommonModule_TUIMisc.SetLabel(m_leftUnlockPriceText, "X "+crystal);
        }
        else if (gold > 0)
        {
            CommonModule_TUIMisc.SetImage(m_leftUnlockPriceImage, "JB");
            CommonModule_TUIMisc.SetLabel(m_leftUnlockPriceText, "X " +gold);
        }
    }

    /// <summary>
    /// Every action button and the unlock price are hidden first, then shown again according to
    /// state. For a Gift_NotHave entry nothing is shown at all. The default rentState lets callers
    /// that have just bought or unlocked an item skip the special state.
    /// </summary>
    void ShowButtonState(Hola_UIDataCenter.CommonState state,Hola_UIDataCenter.SpecialState rentState = Hola_UIDataCenter.SpecialState.None)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_buyButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_equipButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_unlockButton.gameObject, false);
        m_leftGeneral.ShowUpdateButton(false);
        SetUnlockGoldCrsytal(false, 0, 0);


        if (rentState != Hola_UIDataCenter.SpecialState.Gift_NotHave)
        {
            if (state == Hola_UIDataCenter.CommonState.STATE_OWN)
            {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_equipButton.gameObject, true);
                m_leftGeneral.m_equipButton.Show();
                // The upgrade button appears only while the entry has fewer than six stars; at six
                // it stays hidden.
                if (m_equipmentInfoList[m_iCurrentIndex].starCount < 6)
                {
                    m_leftGeneral.SetUpdateText(m_equipmentInfoList[m_iCurrentIndex].updateGold, m_equipmentInfoList[m_iCurrentIndex].updateCrystal);
                    m_leftGeneral.ShowUpdateButton(true);
                }
            }
            else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
            {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_buyButton.gameObject, true);
                m_leftGeneral.m_buyButton.Show();
            }
            else if (state == Hola_UIDataCenter.CommonState.STATE_EQUIP)
            {
                // An equipped entry offers only the upgrade; the equip button remains hidden
                // because it is already in use.
                if (m_equipmentInfoList[m_iCurrentIndex].starCount < 6)
                {
                    m_leftGeneral.SetUpdateText(m_equipmentInfoList[m_iCurrentIndex].updateGold, m_equipmentInfoList[m_iCurrentIndex].updateCrystal);
                    m_leftGeneral.ShowUpdateButton(true);
                }
            }
            else if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
            {
                SetUnlockGoldCrsytal(true, m_equipmentInfoList[m_iCurrentIndex].unlockGold, m_equipmentInfoList[m_iCurrentIndex].unlockCrystal);
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_unlockButton.gameObject, true);
                m_leftGeneral.m_unlockButton.Show();
            }
        }
    }

    /// <summary>
    /// Both lists are fetched together so they stay aligned. Callers run this after any
    /// m_equipmentForUser action so that state and prices read afterwards are current.
    /// </summary>
    void InitializeData()
    {
        m_equipmentDataList = m_equipmentForUser.GetEquipmentData();
        m_equipmentInfoList = m_equipmentForUser.GetEquipmentInformation();
    }

    /// <summary>
    /// Builds full rows for count / 3, then one partial row for the remainder. With 7 entries, rows
    /// 0 and 1 hold three cells each and row 2 shows one. With 6 entries the last call gets 0 and
    /// adds no row.
    /// </summary>
    void SetEquipmentList()
    {
        m_equipmentDataUIList = new List<Hola_EquipmentDataUI>();

        int count = m_equipmentDataList.Count;

        for (var i = 0; i < count / 3; i++)
        {
            SetEquipmentData(i, 3);
        }

        SetEquipmentData(count / 3, count % 3);
    }

    /// <summary>
    /// multiple is the row number and index is how many of its three cells are used (1 to 3). Any
    /// other count returns before a prefab is created.
    /// </summary>
    void SetEquipmentData(int multiple, int index)
    {
        if (index <= 0 || index > 3)
        {
            return;
        }

        GameObject tempObj = Instantiate(m_equipmentPrefab) as GameObject;
        if (tempObj != null)
        {
            Hola_DataGroup dataGroup = tempObj.GetComponent<Hola_DataGroup>();
            if (dataGroup != null)
            {
                m_equipmentScrollList.Add(dataGroup);
                for (int i = 0; i < 3; ++i)
                {
                    // The prefab always holds three cell slots; slots at or past index are hidden
                    // and disabled instead of removed, so the grid keeps its row layout.
                    Hola_EquipmentDataUI dataUI = dataGroup.m_dataGroup[i].GetComponent<Hola_EquipmentDataUI>();
                    if (m_equipmentRect != null)
                    {
                        dataUI.GetComponent<TUIClipBinder>().SetClipRect(m_equipmentRect);
                    }
                    if (dataUI != null)
                    {
                        if (i < index)
                        {
                            // The data index travels with the button as event data. In row 2, cell
                            // 1 gets 7, which Select_EquipmentButton reads back from control.data.
                            int dataIndex = multiple * 3 + i;
                            CommonModule_TUIMisc.AddInvokeEvent(dataUI.m_selectButton, gameObject, this.GetType().Name, "Select_EquipmentButton", dataIndex);
                            SetEquipmentDataUI(dataUI, m_equipmentDataList[dataIndex], m_equipmentInfoList[dataIndex]);
                            m_equipmentDataUIList.Add(dataUI);
                        }
                        else
                        {
                            CommonModule_TUIMisc.ShowGameObjectRecursively(dataUI.gameObject, false);
                            dataUI.ShowLock(false);
                            dataUI.SetLevelText(string.Empty);
                            dataUI.ShowNotice(false);
                            dataUI.m_selectButton.Disable(true);
                            CommonModule_TUIMisc.SetImage(dataUI.m_selectButton.m_DisableObj.GetComponent<TUIMeshSprite>(), "huisekuang");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lock overlay and price only apply to particular states: the lock only for STATE_LOCK, and
    /// the price only for STATE_UNLOCK. Gold wins when it is positive. For example, costGold 0 with
    /// costCrystal 20 shows the crystal icon and "X 20".
    /// </summary>
    void SetEquipmentDataUI(Hola_EquipmentDataUI data, Hola_UIDataCenter.AvatarData equipmentData, Hola_UIDataCenter.AvatarDataInfo equipmentInfo)
    {
        data.SetIconImage(equipmentData.iconName);
        data.SetLevelText(equipmentData.levelText);
        data.ShowLock(equipmentData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK ? true : false);
        data.SetStateImage(equipmentData.currentState);
        data.ShowNotice(equipmentInfo.bShowNotice);

        if (equipmentData.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            if (equipmentInfo.costGold > 0)
            {
                data.SetGold(equipmentInfo.costGold);
            }
            else
            {
                data.SetCrystal(equipmentInfo.costCrystal);
            }
        }
        
        data.ShowDiscountImage(equipmentInfo.isDiscount,equipmentInfo.strDiscount);
    }

    void UpdateEquipmentInfo()
    {
        Hola_UIDataCenter.AvatarDataInfo data = m_equipmentInfoList[m_iCurrentIndex];

        UpdateStarImage(data.starCount);

        m_leftGeneral.SetEquipmentAtrribute(data,m_equipmentDataList[m_iCurrentIndex].iconName, m_equipmentDataList[m_iCurrentIndex].specialState);
    }

    /// <summary>
    /// Hides every star, then shows the first count of them; count 3 lights slots 0 to 2. count
    /// must not exceed the number of star images, since the second loop indexes by i - 1.
    /// </summary>
    void UpdateStarImage(int count)
    {
        for (int i = 0; i < m_leftGeneral.m_starImage.Length; ++i)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_starImage[i].gameObject, false);
        }

        for (int i = 1; i <= count; ++i)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_starImage[i - 1].gameObject, true);
        }
    }

    /// <summary>
    /// Pass true when one action can change other entries too. Equipping one item changes which
    /// cell carries the EQUIPPED badge, so every cell is redrawn; otherwise only the selected cell
    /// is.
    /// </summary>
    void UpdateEquipmentData(bool needAllUpdate = false)
    {
        if (needAllUpdate)
        {
            for (int i = 0; i < m_equipmentDataList.Count; ++i)
            {
                m_equipmentDataUIList[i].SetStateImage(m_equipmentDataList[i].currentState);
            }
        }
        else
        {
            m_equipmentDataUIList[m_iCurrentIndex].SetStateImage(m_equipmentDataList[m_iCurrentIndex].currentState);
        }
    }

    /// <summary>
    /// Entries with no special state are priced in gold, and special ones in crystals. The price is
    /// redrawn only while the entry is in STATE_UNLOCK.
    /// </summary>
    void UpdateGoldCrystalData()
    {
        if(m_equipmentDataList[m_iCurrentIndex].specialState == Hola_UIDataCenter.SpecialState.None)
        {
            if (m_equipmentDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
            {
                m_equipmentDataUIList[m_iCurrentIndex].SetGold(m_equipmentInfoList[m_iCurrentIndex].costGold);
            }
        }
        else
        {
            if (m_equipmentDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
            {
                m_equipmentDataUIList[m_iCurrentIndex].SetCrystal(m_equipmentInfoList[m_iCurrentIndex].costCrystal);
            }
        }
    }

    /// <summary>
    /// Falls back to entry 0 unless a cell's select sprite matches the saved EquipmentName, which
    /// Click_EquipButton stores as the icon name. Cells with an empty texture are skipped. The grid
    /// needs at least one entry, since index 0 is used unchecked.
    /// </summary>
    void ShowFirstEquipment()
    {
        m_iCurrentIndex = 0;
        //Set the current selected icon
        for (int i = 0; i < m_equipmentDataUIList.Count; ++i)
        {
            if (m_equipmentDataUIList[i].m_selectButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>().m_texture != string.Empty && m_equipmentDataUIList[i].m_selectButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>().m_texture == UISaveData.Instance().EquipmentName)
            {
                m_iCurrentIndex = i;
                break;
            }
        }

        m_equipmentDataUIList[m_iCurrentIndex].m_selectButton.SetSelected(true);
        ShowButtonState(m_equipmentDataList[m_iCurrentIndex].currentState,m_equipmentDataList[m_iCurrentIndex].specialState);
        UpdateEquipmentInfo();
    }

    int GetGold()
    {
        return m_equipmentInfoList[m_iCurrentIndex].costGold;
    }

    int GetCrystal()
    {
        return m_equipmentInfoList[m_iCurrentIndex].costCrystal;
    }

    int GetUpdateGold()
    {
        return m_equipmentInfoList[m_iCurrentIndex].updateGold;
    }

    int GetUpdateCrystal()
    {
        return m_equipmentInfoList[m_iCurrentIndex].updateCrystal;
    }

    int GetUnlockGold()
    {
        return m_equipmentInfoList[m_iCurrentIndex].unlockGold;
    }

    int GetUnlockCrystal()
    {
        return m_equipmentInfoList[m_iCurrentIndex].unlockCrystal;
    }

    public BrariVex.Avatar.AvatarType GetCurrentPreviewAvatarType()
    {
        return m_equipmentDataList[m_iCurrentIndex].type;
    }

    #region Invoke Event

    /// <summary>
    /// Selection reacts to event type 1, while the click handlers below react to 3.
    /// </summary>
    void Select_EquipmentButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 1)
        {
            m_iCurrentIndex = (int)control.data;

            // m_equipmentForUser is told about the selection before the data is fetched again, so
            // the refreshed lists reflect it.
            m_equipmentForUser.SelectButton(m_iCurrentIndex);

            CommonModule_TUIMisc.ResetButtonSelectState(m_equipmentScrollList.gameObject, (TUIButtonSelect)control,false);

            InitializeData();
            ShowButtonState(m_equipmentDataList[m_iCurrentIndex].currentState, m_equipmentDataList[m_iCurrentIndex].specialState);
            UpdateEquipmentInfo();

            CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_specialDesc, string.Empty);
            // Special entries never offer a purchase here. Two gift avatar types get a text saying
            // how they are obtained; any other Gift_NotHave type shows an empty description.
            if (m_equipmentDataList[m_iCurrentIndex].specialState != Hola_UIDataCenter.SpecialState.None)
            {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_buyButton.gameObject, false);
                if (m_equipmentDataList[m_iCurrentIndex].specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave)
                {
                    if (m_equipmentDataList[m_iCurrentIndex].type == BrariVex.Avatar.AvatarType.Avatar_007)
                    {
                        CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_specialDesc, "Buy tCrystals for the first time, and get this avatar for FREE.");
                    }
                    else if (m_equipmentDataList[m_iCurrentIndex].type == BrariVex.Avatar.AvatarType.Avatar_011)
                    {
                        CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_specialDesc, "Lucky Spin Reward");
                    }
                }
            }

            m_mainShopUI.CheckUpdatePreviewPlayer();
        }
    }

    /// <summary>
    /// Each money check maps its result the same way: lacking gold opens the shortfall dialog with
    /// true, lacking crystals with false, and only STATE_ENOUGH applies the change.
    /// </summary>
    void Click_BuyButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.MoneyState moneyState = m_equipmentForUser.OnClickBuyButton(GetGold(), GetCrystal());
            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
            {
                m_equipmentForUser.UpdateAfterClickBuyButton(m_iCurrentIndex);

                InitializeData();
                UpdateEquipmentData(false);
                // The data is fetched again before the redraw, so the cell badge and left panel
                // show the entry as owned.
                ShowButtonState(Hola_UIDataCenter.CommonState.STATE_OWN);
                UpdateEquipmentInfo();
            }
        }
    }

    void Click_UpdateButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.MoneyState moneyState = m_equipmentForUser.OnClickUpdateButton(GetUpdateGold(), GetUpdateCrystal());
            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
            {
                // Enough money only opens the upgrade popup with the result data; the upgrade is
                // carried out and charged in Click_UpdateOKButton.
                m_updatePopPanel.SetUpdateData(m_equipmentForUser.UpdateAfterClickUpdateButton(m_iCurrentIndex));
            }
        }
    }

    void Click_EquipButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_equipmentForUser.UpdateAfterClickEquipButton(m_iCurrentIndex);
            InitializeData();

            // All cells are redrawn so the entry equipped before this one loses its badge.
            UpdateEquipmentData(true);
            ShowButtonState(Hola_UIDataCenter.CommonState.STATE_EQUIP, m_equipmentDataList[m_iCurrentIndex].specialState);
            UpdateEquipmentInfo();

            // Saved so that ShowFirstEquipment selects this item the next time Reset runs.
            UISaveData.Instance().EquipmentName = m_equipmentDataList[m_iCurrentIndex].iconName;
        }
    }

    void Click_UnlockButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            // Only opens the confirmation popup with the unlock prices; the money check and unlock
            // happen in Click_UnlockYesButton.
            m_unlockPopPanel.SetUnlockData("Early Unlock", "Do you want to unlock this armor early?", GetUnlockGold(), GetUnlockCrystal());
        }
    }

    void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_commonPopPanel.Close();
            m_unlockPopPanel.Close();
            m_equipmentForUser.OnClickYesButton();
            // After closing both popups the page fades out towards "BankUI".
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

    void Click_UnlockYesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            // The popup is closed before the money check, so a shortfall dialog never appears on
            // top of it.
            m_unlockPopPanel.Close();
            Hola_UIDataCenter.MoneyState moneyState = m_equipmentForUser.OnClickUnlockButton(GetUnlockGold(), GetUnlockCrystal());
            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(true);

            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
            {
                m_equipmentForUser.UpdateAfterClickUnlockButton(m_iCurrentIndex);

                InitializeData();
                UpdateEquipmentData(false);
                UpdateGoldCrystalData();
                ShowButtonState(Hola_UIDataCenter.CommonState.STATE_OWN);
                UpdateEquipmentInfo();
                // Redraws the whole cell, which clears the lock overlay and mask that
                // UpdateEquipmentData alone would leave in place.
                SetEquipmentDataUI(m_equipmentDataUIList[m_iCurrentIndex], m_equipmentDataList[m_iCurrentIndex], m_equipmentInfoList[m_iCurrentIndex]);
            }   
        }
    }

    void Click_UnlockNoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_unlockPopPanel.Close();
        }
    }

    void Click_UpdateOKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_equipmentForUser.OnClickUpdateOKButton(m_iCurrentIndex, GetUpdateGold(), GetUpdateCrystal());
            m_updatePopPanel.Close();
            m_leftGeneral.ShowUpdateButton(true);
            InitializeData();
            UpdateEquipmentData(false);
            // ShowButtonState hides the upgrade button again and re-shows it only below six stars.
            // The ShowUpdateButton(true) above therefore holds only while the new star count is
            // under six.
            ShowButtonState(m_equipmentDataList[m_iCurrentIndex].currentState,Hola_UIDataCenter.SpecialState.None);
            UpdateEquipmentInfo();
        }
    }

    void Click_UpdateCancelButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_updatePopPanel.Close();
            m_leftGeneral.ShowUpdateButton(true);
        }
    }

    void Click_CountDownButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            // Fills the cooldown popup with the data m_equipmentForUser returns; payment goes
            // through Click_ColdTimeOKButton.
            m_coldTimePopPanel.SetColdData(m_equipmentForUser.OnClickCountDownButton());
        }
    }

    void Click_ColdTimeOKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.MoneyState moneyState = m_equipmentForUser.OnClickCountDownOkButton(m_coldTimePopPanel.GetCrystal());
            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
            }
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
            {
                // The new crystal balance is worked out from the displayed text, so the label must
                // hold a plain integer: "120" minus a cost of 30 gives "90".
                m_topGeneral.SetCrystalText((int.Parse(m_topGeneral.m_crystalText.Text) - m_coldTimePopPanel.GetCrystal()).ToString());
                m_coldTimePopPanel.Close();
                // Once the cooldown is paid, the upgrade button returns while the entry has fewer
                // than six stars.
                if (m_equipmentInfoList[m_iCurrentIndex].starCount < 6)
                {
                    m_leftGeneral.ShowUpdateButton(true);
                }
            }
        }
    }

    void Click_ColdTimeCancelButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_coldTimePopPanel.Close();
        }
    }

    #endregion
}
