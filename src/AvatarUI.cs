/*
 * Builds and drives the avatar page of a shop. Reset lays out one cell per valid avatar in rows of
 * three under a scroll view, selects the equipped avatar (or the first one), and binds the two
 * popup panels' buttons. Clicks on cells come back through SelectAvatar, which records curAvatar,
 * and the Click_ handlers then run a ShopUITransaction against that avatar. Buy and Equip start
 * and finish a transaction at once; Unlock and Upgrade start one, show a popup, and finish or stop
 * it from the popup's answer. After a successful transaction the affected cell is rebuilt from
 * game data and the left panel is refreshed, and BackToMenu hides the page, unbinds the popups and
 * destroys the grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using BrariVex;

public class AvatarUI : MonoBehaviour, IShopUI
{
    /// <summary>
    /// Local Y of the first row. Each later row sits ScrollCellHeight lower, so rows 0, 1 and 2
    /// land at 150, -20 and -190.
    /// </summary>
    private const float ScrollStartY = 150.0f;
    private const float ScrollCellHeight = 170.0f;

    public MainShopUI m_mainShopUI;
    public LeftGeneralUI m_leftGeneral;
    public UIScrollView m_scrollView;
    public UnlockPopPanel m_unlockPopPanel;
    public UpgradePopPanel m_upgradePopPanel;

    /// <summary>
    /// Taken from the main shop in Reset and passed to every cell's UpdateData. All Click_ handlers
    /// rely on Reset having run first.
    /// </summary>
    private ShopUITransaction mTransaction = null;
    private EquipSetSlot mEquipSlot;

    /// <summary>
    /// mAvatars holds the avatar types in grid order. mAvatarDataUIs holds only the cells that were
    /// filled, in the same order, and is the list GetAvatarDataUI searches.
    /// </summary>
    private List<Avatar.AvatarType> mAvatars;
    private List<AvatarDataUI> mAvatarDataUIs;
    /// <summary>
    /// The avatar last shown or selected. Every transaction handler passes it to FinishTransaction
    /// as an int.
    /// </summary>
    private Avatar.AvatarType curAvatar;
    public Avatar.AvatarType CurAvatar { get{ return curAvatar; } }
    public void Reset(EquipSetSlot slot)
    {
        mTransaction = m_mainShopUI.Transaction;
        mEquipSlot = slot;
        m_scrollView.ResetPosition();

        mAvatars = mTransaction.GetValidAvatarList();
        mAvatarDataUIs = new List<AvatarDataUI>();

        // Row count is the ceiling of avatars / 3. For 7 avatars, 7 / 3 = 2 with remainder 1, so 3
        // rows are built.
        int divideCount3 = mAvatars.Count / 3;
        int remainItems3 = mAvatars.Count % 3;
        if (remainItems3 != 0)
        {
            divideCount3 += 1;
        }

        for (int i = 0; i < divideCount3; i++)
        {
            // Each row prefab is parented to the scroll view and placed by its row index. Its
            // scale is reset to one after reparenting.
            GameObject obj = Instantiate(PrefabCache.Load<GameObject>("DataGroup_Avatar")) as GameObject;
            obj.transform.parent = m_scrollView.transform;
            obj.transform.localPosition = new Vector3(0.0f, ScrollStartY - i * ScrollCellHeight, 0.0f);
            obj.transform.localScale = Vector3.one;

            DataGroup dataGroup = obj.GetComponent<DataGroup>();
            // Only the last row can be partly filled. With 7 avatars the third row gets step = 1,
            // so slot 0 shows mAvatars[6] and the other slots are hidden.
            int step = dataGroup.m_dataGroup.Length;
            if (i == (divideCount3 - 1) && remainItems3 != 0)
            {
                step = remainItems3;
            }

            for (int j = 0; j < dataGroup.m_dataGroup.Length; j++)
            {
                if (j < step)
                {
                    // The index uses a fixed 3 per row, so it matches the list only while the row
                    // prefab holds three slots.
                    int avtID = i * 3 + j;
                    Avatar.AvatarType aType = mAvatars[avtID];
                    // Register must come before UpdateData, because UpdateData reads the type that
                    // Register sets.
                    dataGroup.m_dataGroup[j].GetComponent<AvatarDataUI>().Register(this, aType);
                    dataGroup.m_dataGroup[j].GetComponent<AvatarDataUI>().UpdateData(mTransaction, slot);
                    mAvatarDataUIs.Add(dataGroup.m_dataGroup[j].GetComponent<AvatarDataUI>());
                }
                else
                {
                    dataGroup.m_dataGroup[j].SetActive(false);
                }
            }
        }

        // The position is reset again after the rows are added, so ShowFirst computes the scroll
        // bar from the new content bounds.
        m_scrollView.ResetPosition();
        ShowFirst();

        // The popup buttons are bound to this page's handlers here and unbound in BackToMenu.
        m_unlockPopPanel.RegisterEvent(Click_Unlock_Yes, Click_Unlock_No);
        m_upgradePopPanel.RegisterEvent(Click_Upgrade_OK, Click_Upgrade_No);

        //clear notice
        PlayerPrefs.DeleteKey("UIShop_AvatarParent");
    }

    public void BackToMenu()
    {
        gameObject.SetActive(false);

        m_unlockPopPanel.UnRegisterEvent();
        m_upgradePopPanel.UnRegisterEvent();

        // The grid is torn down only when cells were built. Children are destroyed and both lists
        // are set to null, so the next Reset builds fresh ones.
        if ((mAvatarDataUIs != null) && (mAvatarDataUIs.Count > 0))
        {
            //destroy grid
            for (int i = 0; i < m_scrollView.transform.childCount; i++)
            {
                Destroy(m_scrollView.transform.GetChild(i).gameObject);
            }
            //delete avatar infos
            mAvatars.Clear();
            mAvatars = null;
            //delete avatar uis
            mAvatarDataUIs.Clear();
            mAvatarDataUIs = null;
        }
    }

    public void ShowFirst()
    {
        //if equipped one avatar, show it
        Avatar.AvatarType showOne = mAvatars[0];
        // Avatar_ALL is the value treated as nothing equipped in this slot. In that case the first
        // avatar in the list stays the one shown.
        Avatar.AvatarType equipedOne = mTransaction.GetEquippedAvatar(mEquipSlot);
        if (equipedOne != Avatar.AvatarType.Avatar_ALL)
        {
            showOne = equipedOne;
        }
        AvatarDataUI dataUI = GetAvatarDataUI(showOne);
        dataUI.SetSelected();
        curAvatar = showOne;

        Transform tempTransform = dataUI.transform;

        //fix scroll bar position
        float scrollY = 0.0f;
        // Only rows below the origin add scroll distance. A row at y = -190 gives scrollY 190,
        // while the first row at y = 150 gives 0.
        if (tempTransform.parent.localPosition.y < 0.0f)
        {
            scrollY = Mathf.Abs(tempTransform.parent.localPosition.y);
        }

        // The bar moves only when the content is taller than the panel. With bounds 510 and panel
        // 300 the range is 210, so the row at -190 sets the value to 190 / 210, about 0.9.
        if (m_scrollView.bounds.size.y > m_scrollView.panel.height)
        {
            float moveYSize = Mathf.Abs(m_scrollView.bounds.size.y - m_scrollView.panel.height);
            m_scrollView.verticalScrollBar.value = scrollY / moveYSize;
        }
    }

    private AvatarDataUI GetAvatarDataUI(Avatar.AvatarType aType)
    {
        // Returns null when no cell has the type, for example an equipped avatar that is not in
        // the valid list. Click_Equip checks for that case.
        return mAvatarDataUIs.FirstOrDefault(dataUI => { return (dataUI.AvtType == aType); });
    }

    public void SelectAvatar(Avatar.AvatarType aType)
    {
        AvatarDataUI curDataUI = GetAvatarDataUI(aType);

        //animation effect
        foreach (AvatarDataUI dataUI in mAvatarDataUIs)
        {
            // Only the chosen cell keeps its selection effect on; every other cell's effect is
            // switched off.
            if (dataUI.AvtType == curDataUI.AvtType)
            {
                dataUI.PlaySelectedEffect(true);
            }
            else
            {
                dataUI.PlaySelectedEffect(false);
            }
        }

        curAvatar = curDataUI.AvtType;
        // The left panel shows the chosen cell's data. After that, the main shop is asked to
        // refresh its player preview.
        m_leftGeneral.UpdateData(curDataUI.AvtData, curDataUI.AvtDataInfo);

        m_mainShopUI.CheckUpdatePreviewPlayer();
    }

    public void Click_Unlock()
    {
        AvatarDataUI dataUI = GetAvatarDataUI(curAvatar);
        // Opens the popup with the unlock prices only. The transaction stays pending until
        // Click_Unlock_Yes finishes it or Click_Unlock_No stops it.
        m_unlockPopPanel.SetUnlockData("Early Unlock", "Do you want to unlock this armor early?", dataUI.AvtDataInfo.unlockGold, dataUI.AvtDataInfo.unlockCrystal); ;
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Unlock_Avatar);
    }

    public void Click_Buy()
    {
        // Buy starts and finishes in one step. A Key of Not_Start means no transaction ran and
        // nothing changes, and any non-success result goes to the shop's insufficient-money view.
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Avatar);
        var result = mTransaction.FinishTransaction((int)curAvatar);
        if (result.Key != ShopUITransaction.TransactionType.Not_Start)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                AvatarDataUI dataUI = GetAvatarDataUI(curAvatar);
                // The cell is rebuilt from game data so its state image and price reflect the
                // purchase before it is reselected.
                dataUI.UpdateData(mTransaction, mEquipSlot);
                dataUI.SetSelected();
                m_leftGeneral.UpdateData(dataUI.AvtData, dataUI.AvtDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    public void Click_Upgrade()
    {
        string strSplit = " + ";
        // Upgrading needs an owned avatar. Without one, the method returns before any transaction
        // starts.
        Avatar ownedOne = mTransaction.TGameData.GetAvatar(curAvatar);
        if (null == ownedOne)
            return;

        Avatar.AvatarInfo curInfo = mTransaction.TDataConfig.GetAvatarInfo(curAvatar, ownedOne.AvtLevel);
        // Stats are compared between the owned level and the next one. With HP 120 now and 150
        // next, value1 reads "HP: " then "120" then " + 30", each part in its own color tag and
        // closed by [-].
        Avatar.AvatarInfo updateInfo = mTransaction.TDataConfig.GetAvatarInfo(curAvatar, ownedOne.AvtLevel + 1);

        Hola_UIDataCenter.WeaponUpdate weapon = new Hola_UIDataCenter.WeaponUpdate()
        {
            icon = updateInfo.m_IconName,
            level = updateInfo.m_AvtLevel,
            value1 = "[65AEFD]HP: ",
            value2 = "[65AEFD]SHIELD: ",
        };
        weapon.value1 += "[FFFFFF]" + Math.Round(curInfo.m_Hp, 1);
        weapon.value1 += "[00C561]" + strSplit + Math.Round((updateInfo.m_Hp - curInfo.m_Hp), 1) + "[-]";
        weapon.value2 += "[FFFFFF]" + Math.Round(curInfo.m_Shield, 1);
        weapon.value2 += "[00C561]" + strSplit + Math.Round((updateInfo.m_Shield - curInfo.m_Shield), 1) + "[-]";

        m_upgradePopPanel.SetUpdateData(weapon);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Avatar);
    }

    public void Click_Equip()
    {
        // The previously equipped avatar's cell is looked up before the transaction, while the
        // slot still reports it, so that cell can be refreshed afterwards.
        Avatar.AvatarType originalAvt = mTransaction.GetEquippedAvatar(mEquipSlot);
        AvatarDataUI originalDataUI = GetAvatarDataUI(originalAvt);
        mTransaction.StartTransaction(ShopUITransaction.TransactionType.Equip_Avatar);
        var result = mTransaction.FinishTransaction((int)curAvatar);
        if ((result.Key != ShopUITransaction.TransactionType.Not_Start)
            && (result.Value == ShopUITransaction.TransactionResult.Success))
        {
            if (null != originalDataUI)
            {
                originalDataUI.UpdateData(mTransaction, mEquipSlot);
            }

            AvatarDataUI dataUI = GetAvatarDataUI(curAvatar);
            dataUI.UpdateData(mTransaction, mEquipSlot);
            dataUI.SetSelected();
            m_leftGeneral.UpdateData(dataUI.AvtData, dataUI.AvtDataInfo);
        }
    }

    public void Click_Unlock_Yes(UnityEngine.GameObject go)
    {
        m_unlockPopPanel.Close();

        // Finishes the transaction started in Click_Unlock for curAvatar. The popup is closed
        // first, whatever the result.
        var result = mTransaction.FinishTransaction((int)curAvatar);
        if (result.Key != ShopUITransaction.TransactionType.Not_Start)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                AvatarDataUI dataUI = GetAvatarDataUI(curAvatar);
                dataUI.UpdateData(mTransaction, mEquipSlot);
                dataUI.SetSelected();
                m_leftGeneral.UpdateData(dataUI.AvtData, dataUI.AvtDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }
    public void Click_Unlock_No(UnityEngine.GameObject go)
    {
        m_unlockPopPanel.Close();
        // Cancels the pending unlock transaction without applying it.
        mTransaction.StopTransaction();
    }

    public void Click_Upgrade_OK(UnityEngine.GameObject go)
    {
        m_upgradePopPanel.Close();

        // Follows the same flow as unlocking, except the cell is not reselected after success;
        // only its data and the left panel are refreshed.
        var result = mTransaction.FinishTransaction((int)curAvatar);
        if (result.Key != ShopUITransaction.TransactionType.Not_Start)
        {
            if (result.Value == ShopUITransaction.TransactionResult.Success)
            {
                AvatarDataUI dataUI = GetAvatarDataUI(curAvatar);
                dataUI.UpdateData(mTransaction, mEquipSlot);
                m_leftGeneral.UpdateData(dataUI.AvtData, dataUI.AvtDataInfo);
            }
            else
            {
                m_mainShopUI.ShowInsufficientMoneyUI(result.Value, 0);
            }
        }
    }

    public void Click_Upgrade_No(UnityEngine.GameObject go)
    {
        m_upgradePopPanel.Close();
        // Cancels the upgrade transaction started in Click_Upgrade.
        mTransaction.StopTransaction();
    }
}
