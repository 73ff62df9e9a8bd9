/*
 * Lays out the transaction's valid props in rows of three cells, keeps one prop selected, and
 * buys, equips or takes off props for the equip slot given to Reset. Reset must run before the
 * other methods, since it fills mItems and mItemDataUIs, which ShowFirst, SelectItem, Refresh and
 * the click handlers read. BackToMenu hides the page and destroys the rows. Each change goes
 * through StartTransaction then FinishTransaction, and on success the cells and left panel are
 * refreshed from the transaction.
 */
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

/// <summary>
/// The NGUI props page: the valid props three per row, the selection in the left panel and
/// the preview, and buy, equip and take-off for the equip set the page was opened on.
/// </summary>
public class ItemUI : MonoBehaviour, IShopUI
{
    /// <summary>
    /// Rows go downward from y 150 in steps of 170, so row 2 sits at 150 - 2 * 170 = -190.
    /// </summary>
    private const float ScrollStartY = 150.0f;
    private const float ScrollCellHeight = 170.0f;

    public MainShopUI m_mainShopUI;
    public LeftGeneralUI m_leftGeneral;
    public UIScrollView m_scrollView;

    private ShopUITransaction mTransaction;
    private EquipSetSlot mEquipSlot;

    private List<Props.enPropsType> mItems;
    private List<ItemDataUI> mItemDataUIs;
    private Props.enPropsType curItem;
    public Props.enPropsType CurItem { get { return curItem; } }

    public void Reset(EquipSetSlot slot)
    {
        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;
        m_scrollView.ResetPosition();

        mItems = mTransaction.GetValidPropsList();
        mItemDataUIs = new List<ItemDataUI>();

        // Rounds up to whole rows: 7 props give (7 + 2) / 3 = 3 rows, the last holding one prop.
        int rows = (mItems.Count + 2) / 3;
        for (int i = 0; i < rows; i++)
        {
            GameObject obj = Instantiate(PrefabCache.Load<GameObject>("DataGroup_Item")) as GameObject;
            obj.transform.parent = m_scrollView.transform;
            obj.transform.localPosition = new Vector3(0.0f, ScrollStartY - i * ScrollCellHeight, 0.0f);
            obj.transform.localScale = Vector3.one;

            DataGroup dataGroup = obj.GetComponent<DataGroup>();
            for (int j = 0; j < dataGroup.m_dataGroup.Length; j++)
            {
                int index = i * 3 + j;
                // A row prefab may hold more than three cells; any beyond the third, and those
                // past the last prop, are hidden.
                if (j < 3 && index < mItems.Count)
                {
                    ItemDataUI dataUI = dataGroup.m_dataGroup[j].GetComponent<ItemDataUI>();
                    dataUI.Register(this, mItems[index]);
                    dataUI.UpdateData(mTransaction, slot);
                    mItemDataUIs.Add(dataUI);
                }
                else
                {
                    dataGroup.m_dataGroup[j].SetActive(false);
                }
            }
        }

        // Reset again now that the rows exist, so the scroll view is positioned with them in place
        // before ShowFirst reads its bounds.
        m_scrollView.ResetPosition();
        ShowFirst();
    }

    public void BackToMenu()
    {
        gameObject.SetActive(false);
        if (mItemDataUIs != null && mItemDataUIs.Count > 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop runs.
            for (int i = 0; i < m_scrollView.transform.childCount; i++)
            {
                Destroy(m_scrollView.transform.GetChild(i).gameObject);
            }
            mItems = null;
            mItemDataUIs = null;
        }
    }

    /// <summary>
    /// Selects the first prop worn in the set, else the first one, and scrolls to its row.
    /// </summary>
    public void ShowFirst()
    {
        // With no valid props there is no cell to select, and curItem keeps its old value.
        if (mItems.Count == 0)
        {
            return;
        }
        Props.enPropsType showOne = mItems[0];
        // Worn props missing from the valid list are skipped; the first one found wins.
        foreach (Props.enPropsType type in mTransaction.GetEquippedProps(mEquipSlot))
        {
            if (mItems.Contains(type))
            {
                showOne = type;
                break;
            }
        }
        ItemDataUI dataUI = GetItemDataUI(showOne);
        dataUI.SetSelected();
        curItem = showOne;

        // Negates the row's y: row 0 at 150 gives 0, row 2 at -190 gives 190; with bounds 600 high
        // and a 400 panel the bar goes to 190 / 200 = 0.95.
        float scrollY = Mathf.Max(0.0f, -dataUI.transform.parent.localPosition.y);
        // Only scrolls when the content is taller than the panel, which also keeps the divisor
        // above zero.
        if (m_scrollView.bounds.size.y > m_scrollView.panel.height)
        {
            m_scrollView.verticalScrollBar.value = scrollY / Mathf.Abs(m_scrollView.bounds.size.y - m_scrollView.panel.height);
        }
    }

    private ItemDataUI GetItemDataUI(Props.enPropsType type)
    {
        return mItemDataUIs.Find(dataUI => dataUI.ItemType == type);
    }

    public void SelectItem(Props.enPropsType type)
    {
        ItemDataUI curDataUI = GetItemDataUI(type);
        foreach (ItemDataUI dataUI in mItemDataUIs)
        {
            dataUI.PlaySelectedEffect(dataUI == curDataUI);
        }
        curItem = type;
        m_leftGeneral.UpdateData(curDataUI.ItemData, curDataUI.ItemDataInfo);
        m_mainShopUI.CheckUpdatePreviewPlayer();
    }

    public void Click_Buy()
    {
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Props);
        // Buying passes only the prop id; any result other than Success goes to
        // ShowInsufficientMoneyUI.
        var result = mTransaction.FinishTransaction((int)curItem);
        if (result.Value == ShopUITransaction.TransactionResult.Success)
        {
            Refresh();
        }
        else
        {
            m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
        }
    }

    public void Click_Equip()
    {
        Finish(ShopUITransaction.TransactionType.Equip_Props);
    }

    public void Click_UnEquip()
    {
        Finish(ShopUITransaction.TransactionType.UnEquip_Props);
    }

    /// <summary>
    /// Putting a prop on may take off another of its part, and a set bonus reads its partner, so
    /// every cell is refreshed.
    /// </summary>
    private void Finish(ShopUITransaction.TransactionType type)
    {
        mTransaction.StartTransaction(type);
        // Equip and take-off also pass the slot the page was opened on.
        if (mTransaction.FinishTransaction((int)curItem, (int)mEquipSlot).Value == ShopUITransaction.TransactionResult.Success)
        {
            Refresh();
            m_mainShopUI.CheckUpdatePreviewPlayer();
        }
    }

    private void Refresh()
    {
        foreach (ItemDataUI dataUI in mItemDataUIs)
        {
            dataUI.UpdateData(mTransaction, mEquipSlot);
        }
        // Selects the current cell again after every cell's data is updated, so the left panel
        // shows the new state.
        ItemDataUI curDataUI = GetItemDataUI(curItem);
        curDataUI.SetSelected();
        m_leftGeneral.UpdateData(curDataUI.ItemData, curDataUI.ItemDataInfo);
    }
}
