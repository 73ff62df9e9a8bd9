/*
 * Drives a shop screen that lists purchasable bank items in a scroll list of three-slot rows,
 * shows the selected item's details in a side panel, and forwards button presses to a
 * Hola_BankUI_ForUser component. Awake wires the popup buttons by handler name, and Start waits
 * two frames before Reset builds the list. Reset loads the data, builds the rows, selects entry 0
 * and fills the detail panel. m_iCurrentIndex is shared by the selection handler, the detail panel
 * and the popup handlers, so every confirm or purchase call acts on the currently selected entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handler methods below are never called directly here; AddInvokeEvent binds them to buttons by
/// passing this component's type name and the method name as strings, so renaming a handler
/// silently breaks its button.
/// </summary>
public class Hola_BankUI : MonoBehaviour
{
    public TUIMeshSprite m_iconImage;
    public TUIMeshSprite m_leftIconFreeImage;
    public TUILabel m_descText;
    public TUILabel m_dollorPriceText;
    public TUILabel m_leftIconFreeContent;
    public Halo_IconAndStringCenter m_IconAndStringCenter_LeftSpendPrice;
    public Halo_IconAndStringCenter m_IconAndStringCenter_LeftUpPriceInfo1;
    public Halo_IconAndStringCenter m_IconAndStringCenter_LeftUpPriceInfo2;
    public Halo_IconAndStringCenter m_IconAndStringCenter_IapResult_gold;
    public Halo_IconAndStringCenter m_IconAndStringCenter_IapResult_crystal;
    public TUIScrollList m_bankScrollList;
    public GameObject m_bankPrefab;
    public TUIRect m_bankRect;
    public TUIButtonClick m_buyButton;
    public Hola_CommonPopPanel m_commonPopPanel;
    public Halo_WeaponUpdatePopPanel m_iapResultPopPanel;
    public Hola_CommonBGUI m_commonBG;
    public Halo_WeaponUpdatePopPanel m_giftAvatarPopPanel;
    public Halo_WeaponUpdatePopPanel m_giftWeaponPopPanel;
    public Halo_LoadObjectUI m_loadObjectUI;
    public TUILabel m_loadingInfo;
    public Hola_BankUI_ForUser m_bankForUser;

    /// <summary>
    /// Parallel lists fetched from m_bankForUser: the same index addresses an entry's icon in
    /// m_bankDataList and its name, counts, price and type in m_bankInfoList.
    /// </summary>
    private List<Hola_UIDataCenter.BankData> m_bankDataList;
    private List<Hola_UIDataCenter.BankInfomation> m_bankInfoList;
    /// <summary>
    /// Holds only the filled slots, added in data order, so position i in this list is the UI for
    /// data index i.
    /// </summary>
    private List<Hola_BankDataUI> m_bankDataUIList;
    /// <summary>
    /// Selected data index; -1 until Reset sets it to 0.
    /// </summary>
    private int m_iCurrentIndex = -1;

    void Awake()
    {
        // Cleared for as long as this screen exists and restored in OnDestroy.
        ApplicationOnPause.Instance.useful = false;

        ShowLoadImage(false);
        // gift pop;
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftAvatarPopPanel.gameObject, false);
        // Only the avatar gift panel is hidden here; both gift panels get their OK handlers, which
        // close them.
        CommonModule_TUIMisc.AddInvokeEvent(m_giftAvatarPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_GiftAvatarOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_giftWeaponPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_GiftWeaponOKButton", null);

        // common pop;
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_OKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_yesButton, this.gameObject, this.GetType().Name, "Click_YesButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_noButton, this.gameObject, this.GetType().Name, "Click_NoButton", null);
        m_commonPopPanel.Close();

        // common iap result pop;
        CommonModule_TUIMisc.AddInvokeEvent(m_iapResultPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_OKResultButton", null);
        m_iapResultPopPanel.Close();
        // Blanks the result rows so no stale icon or count is visible before a purchase result is
        // shown.
        m_IconAndStringCenter_IapResult_gold.Reset();
        m_IconAndStringCenter_IapResult_gold.SetIconAndString(string.Empty, string.Empty);
        m_IconAndStringCenter_IapResult_crystal.Reset();
        m_IconAndStringCenter_IapResult_crystal.SetIconAndString(string.Empty, string.Empty);
    }
    void OnDestroy()
    {
        ApplicationOnPause.Instance.useful = true;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Each yield return 0 waits one frame, so Reset runs on the third frame after Start
        // begins.
        yield return 0;
        yield return 0; // 等List创建之后;
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Reset()
    {
        // Attaches the buy sound to the buy button on every Reset.
        m_buyButton.SetClickAudio("UI_buy");

        // Order matters: the data must be loaded before SetBankList reads its counts, and
        // m_iCurrentIndex must be set by ShowFirstIapItem before UpdateBankInfo indexes the lists
        // with it.
        InitializeData();
        SetBankList();
        ShowButtonState(false);
        // Hands the freshly rebuilt scroll list to the background component.
        m_commonBG.SetScrollList(m_bankScrollList);
        ShowFirstIapItem();
        ShowButtonState(true);
        UpdateBankInfo();
    }

    private void ShowFirstIapItem()
    {
        // Selects data index 0 and clears the selected state of every other filled slot, matching
        // the detail panel that UpdateBankInfo then fills for index 0.
        m_iCurrentIndex = 0;
        for(int i = 0; i < m_bankDataUIList.Count; i++)
        {
            TUIButtonSelect btn = m_bankDataUIList[i].m_selectButton;
            if(i == m_iCurrentIndex)
            {
                btn.SetSelected(true);
            }
            else
            {
                if(btn.IsSelected())
                {
                    btn.SetSelected(false);
                }
            }
        }
    }

    private void ShowButtonState(bool show)
    {
        // Show() is called only when showing, after the object tree is activated; hiding just
        // deactivates the tree.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyButton.gameObject, show);
        if(show) { m_buyButton.Show(); }
    }

    private void InitializeData()
    {
        m_bankDataList=m_bankForUser.GetBankData();
        m_bankInfoList = m_bankForUser.GetBankInformation();
    }

    private void SetBankList()
    {
        // 列表初始化;
        if(m_bankScrollList != null)
        {
            // Empties the list before rebuilding, so calling Reset again does not duplicate rows.
            m_bankScrollList.Clear(true);
        }
        // 商城初始化;
        m_bankDataUIList = new List<Hola_BankDataUI>();
        // Splits the entries into full rows of three plus one partial row. Example: 7 entries give
        // rows 0 and 1 with three slots each, then SetBankData(2, 1) for a row with one filled
        // slot; with 6 entries the final call passes a count of 0 and adds nothing.
        int dataCount = m_bankDataList.Count;
        for(int i = 0; i < (dataCount/3); i++)
        {
            SetBankData(i, 3);
        }
        SetBankData(dataCount/3, dataCount%3);
    }

    /// <summary>
    /// multiple is the row number and index is how many of the row's three slots carry data (1 to
    /// 3); any other count returns without creating a row.
    /// </summary>
    private void SetBankData(int multiple, int index)
    {
        if(index <= 0 || index > 3) { return; }

        GameObject goBank = GameObject.Instantiate(m_bankPrefab) as GameObject;
        if(goBank != null)
        {
            Hola_DataGroup dataGroup = goBank.GetComponent<Hola_DataGroup>();
            // 填充商城信息;
            if(dataGroup != null)
            {
                // The prefab is assumed to hold three children in m_dataGroup; each is clipped to
                // m_bankRect, and slots at or past index are shown disabled and blank.
                m_bankScrollList.Add(dataGroup);
                for(int i = 0; i < 3; i++)
                {
                    Hola_BankDataUI bankUI = dataGroup.m_dataGroup[i].GetComponent<Hola_BankDataUI>();
                    if(bankUI != null)
                    {
                        if(m_bankRect != null)
                        {
                            bankUI.GetComponent<TUIClipBinder>().SetClipRect(m_bankRect);
                        }

                        if(i < index)
                        {
                            // Converts row and slot to a data index, e.g. row 2, slot 1 gives 7;
                            // it is passed as the button's data so Select_BankButton can read it
                            // back.
                            int dataIndex = multiple * 3 + i;
                            CommonModule_TUIMisc.AddInvokeEvent(bankUI.m_selectButton, this.gameObject, this.GetType().Name, "Select_BankButton",
                                dataIndex);

                            bankUI.SetNameText(m_bankInfoList[dataIndex].name);
                            bankUI.SetPriceInfo(string.Empty, string.Empty);
                            bankUI.SetIconImage(m_bankDataList[dataIndex].iconName);
                            // An item with both gold and crystal has its name replaced by "PRO
                            // PACK" and shows no count; otherwise the single nonzero currency is
                            // shown as its icon plus "X count".
                            if(m_bankInfoList[dataIndex].goldCount > 0 && m_bankInfoList[dataIndex].crystalCount > 0)
                            {
                                bankUI.SetPriceInfo(string.Empty, string.Empty);
                                bankUI.SetNameText("PRO PACK");
                            }
                            else if(m_bankInfoList[dataIndex].goldCount > 0)
                            {
                                bankUI.SetPriceInfo("JB", "X "+m_bankInfoList[dataIndex].goldCount.ToString());
                            }
                            else if(m_bankInfoList[dataIndex].crystalCount > 0)
                            {
                                bankUI.SetPriceInfo("SJ", "X "+m_bankInfoList[dataIndex].crystalCount.ToString());
                            }
                            bankUI.SetDiscountInfo(m_bankInfoList[dataIndex].freeContent);
                            bankUI.SetCountTextColor(Color.white);
                            // Only filled slots are appended, which keeps this list's positions
                            // equal to data indices.
                            m_bankDataUIList.Add(bankUI);
                        }
                        else
                        {
                            bankUI.m_selectButton.Disable(true);
                            // Empty slots get a disabled button showing the "huisekuang" sprite
                            // and blank text.
                            CommonModule_TUIMisc.SetImage(bankUI.m_selectButton.m_DisableObj.GetComponent<TUIMeshSprite>(), "huisekuang");
                            bankUI.SetNameText(string.Empty);
                            bankUI.SetPriceInfo(string.Empty, string.Empty);
                            bankUI.SetDiscountInfo(string.Empty);
                        }
                    }
                }
            }
        }
    }

    private void UpdateBankInfo()
    {
        // Fills the detail panel from the selected entry; it reads both parallel lists at
        // m_iCurrentIndex.
        Hola_UIDataCenter.BankInfomation data = m_bankInfoList[m_iCurrentIndex];
        CommonModule_TUIMisc.SetImage(m_iconImage, m_bankDataList[m_iCurrentIndex].iconName);

        string text = data.freeContent;
        // The free-content badge is shown only when the entry has nonempty freeContent text.
        if(string.IsNullOrEmpty(text))
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftIconFreeImage.gameObject, false);
        }
        else
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftIconFreeImage.gameObject, true);
            CommonModule_TUIMisc.SetLabel(m_leftIconFreeContent, text);
        }
        CommonModule_TUIMisc.SetLabel(m_descText, data.description);
        // Cleared first so that entries of type 1 or 2 leave no stale dollar text from an earlier
        // selection.
        CommonModule_TUIMisc.SetLabel(m_dollorPriceText, string.Empty);
        m_IconAndStringCenter_LeftSpendPrice.Reset();
        // type 0 shows a dollar price in a colored label, type 1 shows the price next to the SJ
        // icon, type 2 shows an empty price row; other values leave the price row reset and blank.
        if(data.type == 0)
        {
            CommonModule_TUIMisc.SetLabel(m_dollorPriceText, "{color:64EBA1FF}$ "+data.buyPrice.ToString());
        }
        else if(data.type == 1)
        {
            m_IconAndStringCenter_LeftSpendPrice.SetIconAndString("SJ", data.buyPrice.ToString());
        }
        else if(data.type == 2)
        {
            m_IconAndStringCenter_LeftSpendPrice.SetIconAndString(string.Empty, string.Empty);
        }
        m_IconAndStringCenter_LeftUpPriceInfo1.Reset();
        m_IconAndStringCenter_LeftUpPriceInfo2.Reset();
        // Gold takes the first info row and crystal the second when both are present; crystal
        // alone moves into the first row. Example: gold 0 and crystal 50 give row 1 as SJ with "X
        // 50" and row 2 empty.
        if(data.goldCount > 0)
        {
            m_IconAndStringCenter_LeftUpPriceInfo1.SetIconAndString("JB", "X "+data.goldCount);
            if(data.crystalCount > 0)
            {
                m_IconAndStringCenter_LeftUpPriceInfo2.SetIconAndString("SJ", "X "+data.crystalCount);
            }
        }
        else if(data.crystalCount > 0)
        {
            m_IconAndStringCenter_LeftUpPriceInfo1.SetIconAndString("SJ", "X "+data.crystalCount);
        }
    }

    public void ShowLoadImage(bool show, string loading_text="")
    {
        m_loadObjectUI.ShowLoadImage(show);
        // The text is assigned even when hiding, so calling with the default clears the label.
        m_loadingInfo.Text = loading_text;
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_loadingInfo.gameObject, show);
    }

    public void ShowGiftPop(bool avatarOrWeapon, Hola_UIDataCenter.WeaponUpdate data)
    {
        if(avatarOrWeapon)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftAvatarPopPanel.gameObject, true);
            m_giftAvatarPopPanel.SetUpdateData(data);
            // Moves the OK button to x = 0 while keeping its y and z, and hides the cancel button
            // so the gift popup has a single centered button.
            m_giftAvatarPopPanel.m_okButton.transform.localPosition = new Vector3(0f, m_giftAvatarPopPanel.m_okButton.transform.localPosition.y,
                                                                                m_giftAvatarPopPanel.m_okButton.transform.localPosition.z);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftAvatarPopPanel.m_cancelButton.gameObject, false);
        }
        else
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftWeaponPopPanel.gameObject, true);
            m_giftWeaponPopPanel.SetUpdateData(data);
            m_giftWeaponPopPanel.m_okButton.transform.localPosition = new Vector3(0f, m_giftWeaponPopPanel.m_okButton.transform.localPosition.y,
                                                                                m_giftWeaponPopPanel.m_okButton.transform.localPosition.z);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftWeaponPopPanel.m_cancelButton.gameObject, false);
        }
    }

    public void ShowIapResultPopPanel(string icon, int get_gold, int get_crystal)
    {
        // Only the icon is meaningful for this popup; title, description, background and level are
        // set to empty or zero values.
        Hola_UIDataCenter.WeaponUpdate data = new Hola_UIDataCenter.WeaponUpdate();
        data.title = string.Empty;
        data.description = string.Empty;
        data.icon = icon;
        data.iconBg = string.Empty;
        data.iconBgOffset = Vector2.zero;
        data.level = 0;

        m_iapResultPopPanel.Open();
        m_iapResultPopPanel.SetUpdateData(data);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_iapResultPopPanel.m_cancelButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_iapResultPopPanel.m_okButton.gameObject, true);
        // The OK button is reset and enabled on each opening, whatever state it was left in.
        m_iapResultPopPanel.m_okButton.Reset();
        m_iapResultPopPanel.m_okButton.Disable(false);
        // icons;
        m_IconAndStringCenter_IapResult_gold.Reset();
        if(get_gold > 0)
        {
            m_IconAndStringCenter_IapResult_gold.SetIconAndString("JB", get_gold.ToString());
        }
        m_IconAndStringCenter_IapResult_crystal.Reset();
        if(get_crystal > 0)
        {
            m_IconAndStringCenter_IapResult_crystal.SetIconAndString("SJ", get_crystal.ToString());
        }
    }

    void Select_BankButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        // Acts only on SELECT events; the index comes from the data bound in SetBankData and is
        // reported to m_bankForUser before the panel updates.
        if(eventType == (int)TUITouchEvent.Event.SELECT)
        {
            m_iCurrentIndex = (System.Int32)control.data;
            m_bankForUser.SelectButton(m_iCurrentIndex);
            // Entries of type 2 hide the buy button and pass true to ResetButtonSelectState; other
            // types show it and pass false.
            if(m_bankInfoList[m_iCurrentIndex].type == 2)
            {
                ShowButtonState(false);
                CommonModule_TUIMisc.ResetButtonSelectState(m_bankScrollList.gameObject, (TUIButtonSelect)control, true);
            }
            else
            {
                ShowButtonState(true);
                CommonModule_TUIMisc.ResetButtonSelectState(m_bankScrollList.gameObject, (TUIButtonSelect)control, false);
            }

            // Highlights the selected slot's count text in black and resets all others to white,
            // relying on list position equaling data index.
            for(int i = 0; i < m_bankDataUIList.Count; i++)
            {
                Hola_BankDataUI bankUI = m_bankDataUIList[i];
                if(bankUI != null)
                {
                    if(m_iCurrentIndex == i)
                    {
                        bankUI.SetCountTextColor(Color.black);
                    }
                    else
                    {
                        bankUI.SetCountTextColor(Color.white);
                    }
                }
            }
            UpdateBankInfo();
        }
    }

    void Click_BuyButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            // Passes the selected entry's info to m_bankForUser to start the purchase.
            Hola_UIDataCenter.BankInfomation bankData = m_bankInfoList[m_iCurrentIndex];
            m_bankForUser.OnClickBuyButton(bankData);
        }
    }
    void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            // The popup is closed before the selected entry is forwarded, so m_bankForUser may
            // open it again.
            m_commonPopPanel.Close();
            Hola_UIDataCenter.BankInfomation bankData = m_bankInfoList[m_iCurrentIndex];
            m_bankForUser.OnClickOkButton(bankData);
        }
    }
    void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            m_commonPopPanel.Close();
            Hola_UIDataCenter.BankInfomation bankData = m_bankInfoList[m_iCurrentIndex];
            m_bankForUser.OnClickYesButton(bankData);
        }
    }
    void Click_NoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            // Unlike OK and Yes, No forwards no entry data.
            m_commonPopPanel.Close();
            m_bankForUser.OnClickNoButton();
        }
    }
    void Click_GiftAvatarOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            m_giftAvatarPopPanel.Close();
        }
    }
    void Click_GiftWeaponOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            m_giftWeaponPopPanel.Close();
        }
    }
    void Click_OKResultButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if(eventType == (int)TUITouchEvent.Event.CLICK)
        {
            // Closes the result popup and blanks both result rows, as Awake does, so the next
            // opening starts clean.
            m_iapResultPopPanel.Close();
            m_IconAndStringCenter_IapResult_gold.Reset();
            m_IconAndStringCenter_IapResult_gold.SetIconAndString(string.Empty, string.Empty);
            m_IconAndStringCenter_IapResult_crystal.Reset();
            m_IconAndStringCenter_IapResult_crystal.SetIconAndString(string.Empty, string.Empty);
        }
    }
}
