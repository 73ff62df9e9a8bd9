/*
 * Shows the talent or evolve shop page, whichever MainShopUI.CurShopType names. Reset lays out
 * rows of four talent tiles from the transaction's valid-talent list, selects the first one and
 * updates the points block. SelectTalent moves the selection and updates the left detail panel.
 * Upgrades finish their transaction at once. Unlock, reset and point buying start a transaction
 * and finish it from one shared common popup, whose handlers are registered for each prompt and
 * removed when it closes. Talent upgrades, resets and bought points change the point counts, so
 * those paths call UpdateMiscData.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class TalentUI : MonoBehaviour, IShopUI
{
    public const int TalentTotalLevel = 5;
    public const int EvloveTotalLevel = 20;
    /// <summary>
    /// Cap on talent points bought with crystals; UpdateMiscData clamps the shown count to it and
    /// disables the add-point button at the cap.
    /// </summary>
    public const int MaxBuyPointCount = 8;
    /// <summary>
    /// Used here only in the reset prompt text.
    /// </summary>
    public const int ResetPointCrystalPrice = 10;

    /// <summary>
    /// Rows sit at y = 120 - i * 100: row 0 at 120, row 1 at 20, row 2 at -80, so only rows from
    /// index 2 on are below zero.
    /// </summary>
    const float ScrollStartY = 120f;
    const float ScrollCellHeight = 100f;

    public MainShopUI m_mainShopUI;
    public LeftGeneralUI m_leftGeneral;

    public UIScrollView m_scrollView;

    public UILabel m_talentSlot;
    public UILabel m_remainPoints;
    public UILabel m_externPoints;
    public UIImageButton m_addPointButton;

    public CommonPopPanel m_commonPopPanel;

    ShopUITransaction mTransaction;
    EquipSetSlot mEquipSlot;

    /// <summary>
    /// Talent or Evolve page; decides the title, which talent list is fetched, which PlayerPrefs
    /// key is cleared and whether the points block is shown.
    /// </summary>
    MainShopUI.ShopType talentSlot;

    List<Talent.enTalentType> mTalents;

    List<TalentDataUI> mTalentDataUIs;

    Talent.enTalentType curTalent;
    public Talent.enTalentType CurTalent { get { return curTalent; } }

    /// <summary>
    /// Same layout as the skill page, but with four tiles per row: 10 talents give 2 full rows and
    /// a remainder of 2, so 3 rows, the last showing two tiles. Each tile also receives its list
    /// index. Rows are added without removing old children, so BackToMenu is expected between
    /// calls.
    /// </summary>
    public void Reset(EquipSetSlot slot)
    {
        talentSlot = m_mainShopUI.CurShopType;
        m_talentSlot.text = talentSlot == MainShopUI.ShopType.Talent ? "TALENT" : "EVOLVE";

        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;

        m_scrollView.ResetPosition();

        mTalents = mTransaction.GetValidTalentList(talentSlot);

        mTalentDataUIs = new List<TalentDataUI>();

        int count = mTalents.Count / 4;
        int remainCount = mTalents.Count % 4;
        if (remainCount != 0)
        {
            count++;
        }

        for (int i = 0; i < count; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("DataGroup_Talent")) as GameObject;
            obj.transform.parent = m_scrollView.transform;
            // Set after parenting, since assigning a parent keeps the world position.
            obj.transform.localPosition = new Vector3(0f, ScrollStartY - i * ScrollCellHeight, 0f);
            obj.transform.localScale = Vector3.one;

            DataGroup datagroup = obj.GetComponent<DataGroup>();
            int activeCount = datagroup.m_dataGroup.Length;
            if (i == count - 1 && remainCount != 0)
            {
                activeCount = remainCount;
            }
            for (int j = 0; j < datagroup.m_dataGroup.Length; j++)
            {
                if (j < activeCount)
                {
                    int index = i * 4 + j;
                    Talent.enTalentType talentType = mTalents[index];

                    datagroup.m_dataGroup[j].GetComponent<TalentDataUI>().Register(this, talentType, index);
                    datagroup.m_dataGroup[j].GetComponent<TalentDataUI>().UpdateData(mTransaction, slot);

                    mTalentDataUIs.Add(datagroup.m_dataGroup[j].GetComponent<TalentDataUI>());
                }
                else
                {
                    datagroup.m_dataGroup[j].SetActive(false);
                }
            }
        }

        // Recomputes the bounds after the rows are added and before ShowFirst reads them.
        m_scrollView.ResetPosition();

        ShowFirst();

        UpdateMiscData();

        PlayerPrefs.DeleteKey(talentSlot == MainShopUI.ShopType.Talent ? "UIShop_Talent" : "UIShop_Evolve");
    }

    /// <summary>
    /// Hides the page, drops the common popup's handlers and destroys the rows. Destroy is deferred
    /// to the end of the frame, so childCount holds steady during the loop. Nothing is cleared when
    /// no tiles exist.
    /// </summary>
    public void BackToMenu()
    {
        gameObject.SetActive(false);
        m_commonPopPanel.UnRegisterEvent();

        if (mTalentDataUIs != null && mTalentDataUIs.Count > 0)
        {
            for (int i = 0; i < m_scrollView.transform.childCount; i++)
            {
                GameObject.Destroy(m_scrollView.transform.GetChild(i).gameObject);
            }
            mTalents.Clear();
            mTalents = null;
            mTalentDataUIs.Clear();
            mTalentDataUIs = null;
        }
    }

    /// <summary>
    /// Always selects mTalents[0]. That tile lies in row 0 at y = 120, so offsetY stays 0, and the
    /// bar is set to 0 when the content is taller than the panel. An empty list makes mTalents[0]
    /// throw.
    /// </summary>
    public void ShowFirst()
    {
        Talent.enTalentType talentType = mTalents[0];

        TalentDataUI talentdataUI = GetTalentDataUI(talentType);
        talentdataUI.SetSelected();
        curTalent = talentType;
        Transform trans = talentdataUI.transform;
        float offsetY = 0f;
        if (trans.parent.localPosition.y < 0)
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
    /// Linear search; returns null when no tile shows the type.
    /// </summary>
    private TalentDataUI GetTalentDataUI(Talent.enTalentType talentType)
    {
        foreach (TalentDataUI talentui in mTalentDataUIs)
        {
            if (talentui.TalentType == talentType)
            {
                return talentui;
            }
        }
        return null;
    }

    /// <summary>
    /// Plays the selected effect only on the matching tile, makes talentType the target of the
    /// buttons and shows it in the left panel. talentType is expected to have a tile, since the
    /// left panel reads from the lookup result unchecked.
    /// </summary>
    public void SelectTalent(Talent.enTalentType talentType)
    {
        TalentDataUI talentdataUI = GetTalentDataUI(talentType);

        foreach (TalentDataUI talentui in mTalentDataUIs)
        {
            if (talentui.TalentType == talentType)
            {
                talentui.PlaySelectedEffect(true);
            }
            else
            {
                talentui.PlaySelectedEffect(false);
            }
        }

        curTalent = talentType;
        m_leftGeneral.UpdateData(talentdataUI.TalentData, talentdataUI.TalentDataInfo);
    }

    /// <summary>
    /// Evolve pages hide the parent of the remaining-points label. For talents, remaining points
    /// are the total minus the points spent for this equip set, floored at 0: 12 total and 9 spent
    /// show 3. The bought count is capped at MaxBuyPointCount, so 10 bought reads "[8/8]" and
    /// disables the add button.
    /// </summary>
    private void UpdateMiscData()
    {
        if (talentSlot == MainShopUI.ShopType.Evolve)
        {
            m_remainPoints.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_remainPoints.transform.parent.gameObject.SetActive(true);

            int remainPoints = (int)mTransaction.TGameData.GetTalentPointTotalCount() - (int)mTransaction.TGameData.GetTalentPointSpendCount(mEquipSlot);
            remainPoints = Mathf.Max(0, remainPoints);
            m_remainPoints.text = "Remaining Points : " + remainPoints;

            int boughtCount = Mathf.Min((int)mTransaction.TGameData.BoughtTalentPoint, MaxBuyPointCount);
            m_externPoints.text = "Extern Points: [" + boughtCount + "/" + MaxBuyPointCount + "]";
            if (boughtCount >= MaxBuyPointCount)
            {
                m_addPointButton.isEnabled = false;
            }
            else
            {
                m_addPointButton.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// After a point is spent, redraws each tile still drawn as locked whose CheckUnlocked now
    /// passes, so newly reachable talents open without rebuilding the page. Unlocked tiles are left
    /// as they are.
    /// </summary>
    private void CheckUnlockNextFiveTalents()
    {
        foreach (TalentDataUI talentdataui in mTalentDataUIs)
        {
            if (talentdataui.TalentData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK
                && talentdataui.CheckUnlocked(mTransaction, mEquipSlot))
            {
                talentdataui.UpdateData(mTransaction, mEquipSlot);
            }
        }
    }

    #region 按钮点击

    /// <summary>
    /// Prompts on the shared popup with the current tile's crystal price and starts an
    /// Unlock_Talent transaction, which Click_Unlock_Yes finishes or Click_Unlock_No stops.
    /// </summary>
    public void Click_Unlock()
    {
        int unlockPrice = GetTalentDataUI(curTalent).TalentData.unlockCrystal;

        m_commonPopPanel.Open(false);
        m_commonPopPanel.SetDescription("Spend " + unlockPrice + " tCrystals to unlock the talent?");
        m_commonPopPanel.RegisterEvent(Click_Unlock_Yes, Click_Unlock_No);

        // 开始购买交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_Talent);
    }

    /// <summary>
    /// Both pages start and finish an Upgrade_Talent transaction at once with the talent and the
    /// equip set. On the talent page, success also refreshes the points block and the unlock
    /// checks, and any failure is reported as lacking talent points. On the evolve page, failures
    /// go to ShowInsufficientMoneyUI and the points block is not touched.
    /// </summary>
    public void Click_Upgrade()
    {
        if (talentSlot == MainShopUI.ShopType.Talent)
        {
            // 开始升级交易
            mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Talent);
            KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curTalent, (int)mEquipSlot);
            if (result.Key != ShopUITransaction.TransactionType.None)
            {
                if (result.Value == ShopUITransaction.TransactionResult.Success)
                {
                    TalentDataUI talentdataUI = GetTalentDataUI(curTalent);
                    talentdataUI.UpdateData(mTransaction, mEquipSlot);
                    m_leftGeneral.UpdateData(talentdataUI.TalentData, talentdataUI.TalentDataInfo);
                    UpdateMiscData();

                    CheckUnlockNextFiveTalents();
                }
                else
                {
                    // Open(true) is paired with a single OK handler here, while the two-choice
                    // prompts use Open(false).
                    m_commonPopPanel.Open(true);
                    m_commonPopPanel.SetDescription("Not enough talent points!");
                    m_commonPopPanel.RegisterEvent(Click_InsufficientTalentPoint_OK);
                }
            }
        }
        else
        {
            // 开始升级交易
            mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Talent);
            KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curTalent, (int)mEquipSlot);
            if (result.Key != ShopUITransaction.TransactionType.None)
            {
                if (result.Value == ShopUITransaction.TransactionResult.Success)
                {
                    TalentDataUI talentdataUI = GetTalentDataUI(curTalent);
                    talentdataUI.UpdateData(mTransaction, mEquipSlot);
                    m_leftGeneral.UpdateData(talentdataUI.TalentData, talentdataUI.TalentDataInfo);
                }
                else
                {
                    m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
                }
            }
        }
    }

    /// <summary>
    /// Asks for confirmation on the shared popup and starts a Reset_TalentPoint transaction, which
    /// Click_Reset_Yes finishes.
    /// </summary>
    public void Click_Reset()
    {
        m_commonPopPanel.Open(false);
        m_commonPopPanel.SetDescription("Spend " + ResetPointCrystalPrice + " tCrystals to reset all talent points?");
        m_commonPopPanel.RegisterEvent(Click_Reset_Yes, Click_Reset_No);

        // 开始购买交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Reset_TalentPoint);
    }

    /// <summary>
    /// The price is asked of the transaction on each click; the Buy_TalentPoint transaction is
    /// finished in Click_AddPoint_Yes.
    /// </summary>
    public void Click_AddPoint()
    {
        int needCrystal = mTransaction.GetCurrentBuyTalentPointPrice();

        m_commonPopPanel.Open(false);
        m_commonPopPanel.SetDescription("Spend " + needCrystal + " tCrystals to get 1 talent points?");
        m_commonPopPanel.RegisterEvent(Click_AddPoint_Yes, Click_AddPoint_No);

        // 开始购买交易
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_TalentPoint);
    }

    #endregion

    #region 事件响应

    /// <summary>
    /// Each handler first closes the shared popup and removes its handlers, so the next prompt can
    /// register its own. The unlock then finishes as usual: a None result does nothing, and a
    /// failure goes to ShowInsufficientMoneyUI.
    /// </summary>
    public void Click_Unlock_Yes(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)curTalent);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                TalentDataUI talentdataUI = GetTalentDataUI(curTalent);
                talentdataUI.UpdateData(mTransaction, mEquipSlot);
                m_leftGeneral.UpdateData(talentdataUI.TalentData, talentdataUI.TalentDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    public void Click_InsufficientTalentPoint_OK(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();
    }

    /// <summary>
    /// Closes the popup, drops its handlers and stops the pending unlock.
    /// </summary>
    public void Click_Unlock_No(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();
        mTransaction.StopTransaction();
    }

    /// <summary>
    /// The reset is finished with only the equip set as its argument. On success, unlocked tiles
    /// are redrawn and locked ones skipped. The left panel is refreshed from the current talent's
    /// tile whatever its state, and then the points block is updated.
    /// </summary>
    public void Click_Reset_Yes(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction((int)mEquipSlot);
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                foreach (TalentDataUI talentdataui in mTalentDataUIs)
                {
                    if (talentdataui.TalentData.currentState != Hola_UIDataCenter.CommonState.STATE_LOCK)
                    {
                        talentdataui.UpdateData(mTransaction, mEquipSlot);
                    }
                    if (talentdataui.TalentType == curTalent)
                    {
                        m_leftGeneral.UpdateData(talentdataui.TalentData, talentdataui.TalentDataInfo);
                    }
                }

                UpdateMiscData();
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    public void Click_Reset_No(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();
    }

    /// <summary>
    /// Buying a point passes no arguments. On success only the points block changes, which disables
    /// the add button once the bought count reaches the cap.
    /// </summary>
    public void Click_AddPoint_Yes(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();

        KeyValuePair<ShopUITransaction.TransactionType, ShopUITransaction.TransactionResult> result = mTransaction.FinishTransaction();
        if (result.Key != ShopUITransaction.TransactionType.None)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                UpdateMiscData();
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    /// <summary>
    /// Closes the popup and drops its handlers.
    /// </summary>
    public void Click_AddPoint_No(GameObject go)
    {
        m_commonPopPanel.Close();
        m_commonPopPanel.UnRegisterEvent();
    }

    #endregion
}
