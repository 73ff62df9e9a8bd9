/*
 * Drives the skill shop screen. Reset binds the panel and pop-up buttons to the Click_ handlers,
 * pulls parallel skill data and info lists from m_skillForUser, builds a three-per-row grid whose
 * cells keep the same indexes as those lists, and selects a starting skill. Selecting a cell
 * stores its index in m_iCurrentIndex, and every handler uses that index to read the lists and
 * call the matching ForUser method. Unlock, buy and upgrade first compare gold and crystal with
 * GameData, then call the ForUser and RefreshAll, which re-reads both lists and repaints each
 * cell, the buttons and the left panel.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// TUI skill shop screen for the slot in Hola_SkillUI_ForUser.sSkillSelectedSlot: the grid, the
/// left panel, and unlock, buy, upgrade and equip through m_skillForUser. The data list, info list
/// and cell list share indexes.
/// </summary>
public class Hola_SkillUI : MonoBehaviour
{
    public Halo_MainShopUI m_mainShopUI;
    public TUIScrollList m_skillScrollList;
    public GameObject m_skillPrefab;
    public TUIRect m_skillRect;

    public Halo_UnlockPopPanel m_unlockPopPanel;
    public Hola_LeftGeneralUI m_leftGeneral;
    public Halo_WeaponUpdatePopPanel m_updatePopPanel;

    public Hola_SkillUI_ForUser m_skillForUser;

    private List<Hola_UIDataCenter.SkillData> m_skillDataList;
    private List<Hola_UIDataCenter.SkillDataInfo> m_skillInfoList;
    /// <summary>
    /// Cells in the same order as the data list, so cell i shows skill i; padding cells in the last
    /// row are never added.
    /// </summary>
    private List<Halo_SkillDataUI> m_skillDataUIList = new List<Halo_SkillDataUI>();

    /// <summary>
    /// Index into m_skillDataList, m_skillInfoList and m_skillDataUIList. It stays -1 until
    /// ShowFirstSkill or a cell selection sets it, and the handlers read it without a range check.
    /// </summary>
    private int m_iCurrentIndex = -1;

    /// <summary>
    /// Rebuilds the whole screen. The last three calls must keep their order: SetSkillList reads
    /// the lists that InitializeData fetches, and ShowFirstSkill indexes the cells that
    /// SetSkillList creates.
    /// </summary>
    public void Reset()
    {
        m_iCurrentIndex = -1;

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.gameObject, true);
        m_leftGeneral.Reset();
        m_updatePopPanel.m_cancelButton.SetClickAudio("UI_back");

        // Each handler is bound by its method name as a string, so renaming a Click_ method below
        // needs the matching string changed here too.
        CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_yesButton, gameObject, GetType().Name, "Click_UnlockYesButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_noButton, gameObject, GetType().Name, "Click_UnlockNoButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_buyButton, gameObject, GetType().Name, "Click_BuyButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_equipButton, gameObject, GetType().Name, "Click_EquipButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_updateButton, gameObject, GetType().Name, "Click_UpdateButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_leftGeneral.m_unlockButton, gameObject, GetType().Name, "Click_UnlockButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_okButton, gameObject, GetType().Name, "Click_UpdateOKButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_cancelButton, gameObject, GetType().Name, "Click_UpdateCancelButton");

        // The unlock pop-up starts closed; Click_UnlockButton loads it with prices later.
        m_unlockPopPanel.Close();

        InitializeData();
        SetSkillList();
        ShowFirstSkill();
    }

    /// <summary>
    /// Replaces both lists with what the ForUser reports now; handlers call this again after a
    /// change so that the states and prices they read are current.
    /// </summary>
    void InitializeData()
    {
        m_skillDataList = m_skillForUser.GetSkillData();
        m_skillInfoList = m_skillForUser.GetSkillInformation();
    }

    void SetSkillList()
    {
        m_skillScrollList.Clear(true);
        m_skillDataUIList = new List<Halo_SkillDataUI>();
        // One row for each started group of three: with 7 skills, row takes 0, 1 and 2 (0, 3 and 6
        // are below 7), which makes 9 cells, and cells 7 and 8 are hidden and disabled.
        for (int row = 0; row * 3 < m_skillDataList.Count; row++)
        {
            GameObject tempObj = Instantiate(m_skillPrefab) as GameObject;
            Hola_DataGroup dataGroup = tempObj.GetComponent<Hola_DataGroup>();
            m_skillScrollList.Add(dataGroup);
            for (int i = 0; i < 3; ++i)
            {
                Halo_SkillDataUI dataUI = dataGroup.m_dataGroup[i].GetComponent<Halo_SkillDataUI>();
                if (m_skillRect != null)
                {
                    dataUI.GetComponent<TUIClipBinder>().SetClipRect(m_skillRect);
                }
                int dataIndex = row * 3 + i;
                if (dataIndex < m_skillDataList.Count)
                {
                    // dataIndex rides on the button as its data and comes back as control.data in
                    // Select_SkillButton.
                    CommonModule_TUIMisc.AddInvokeEvent(dataUI.m_selectButton, gameObject, GetType().Name, "Select_SkillButton", dataIndex);
                    // Added before SetSkillDataUI, which looks the cell up by dataIndex; appending
                    // in order keeps each cell's list position equal to dataIndex.
                    m_skillDataUIList.Add(dataUI);
                    SetSkillDataUI(dataIndex);
                }
                else
                {
                    CommonModule_TUIMisc.ShowGameObjectRecursively(dataUI.gameObject, false);
                    dataUI.m_selectButton.Disable(true);
                }
            }
        }
    }

    void SetSkillDataUI(int index)
    {
        Halo_SkillDataUI dataUI = m_skillDataUIList[index];
        Hola_UIDataCenter.SkillData data = m_skillDataList[index];
        Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[index];
        bool locked = data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK;

        // Cell and left-panel icons both use the skill's icon name with the "-2" suffix.
        dataUI.SetIconImage(data.iconName + "-2");
        // A locked skill gets the HuiSe icon state, the lock mark and its level text; every other
        // state gets LanSe and an empty level text.
        dataUI.SetIconState(locked ? Halo_SkillDataUI.IconState.HuiSe : Halo_SkillDataUI.IconState.LanSe);
        dataUI.ShowLock(locked);
        dataUI.SetStateImage(data.currentState, data.currentEquipNum);
        dataUI.SetLevelText(locked ? data.levelText : string.Empty);
        dataUI.ShowNoticeImage(info.bShowNotice);
        // A price shows only in the UNLOCK state. Crystal wins when it is above 0; otherwise the
        // gold cost shows, even when that is 0.
        if (data.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            if (info.costCrystal > 0)
            {
                dataUI.SetCrystal(info.costCrystal);
            }
            else
            {
                dataUI.SetGold(info.costGold);
            }
        }
    }

    /// <summary>
    /// LOCK: early unlock when it has a price; UNLOCK: buy; owned: equip when not in this slot,
    /// upgrade below the top level.
    /// </summary>
    void ShowButtonState()
    {
        // Hides every action first so that buttons from the previously selected skill do not stay
        // visible.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_buyButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_equipButton.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_unlockButton.gameObject, false);
        m_leftGeneral.ShowUpdateButton(false);

        Hola_UIDataCenter.SkillData data = m_skillDataList[m_iCurrentIndex];
        Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
        if (data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            // A locked skill with no unlock price in either currency shows no button at all.
            if (info.unlockGold > 0 || info.unlockCrystal > 0)
            {
                ShowButton(m_leftGeneral.m_unlockButton);
            }
        }
        else if (data.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            ShowButton(m_leftGeneral.m_buyButton);
        }
        else
        {
            // Every state other than LOCK and UNLOCK, STATE_NONE included, lands here.
            // currentEquipNum - 1 is compared with the slot index: with slot 0, a currentEquipNum
            // of 1 hides Equip, while 0 or 2 shows it.
            if (data.currentEquipNum - 1 != Hola_SkillUI_ForUser.sSkillSelectedSlot)
            {
                ShowButton(m_leftGeneral.m_equipButton);
            }
            // With MAXWEAPONLEVEL at 6, a starCount of 5 with a nonzero upgrade price shows
            // Upgrade, and a starCount of 6 hides it.
            if (info.starCount < Hola_UIDataCenter.MAXWEAPONLEVEL && (info.updateGold > 0 || info.updateCrystal > 0))
            {
                m_leftGeneral.SetUpdateText(info.updateGold, info.updateCrystal);
                m_leftGeneral.ShowUpdateButton(true);
            }
        }
    }

    void ShowButton(TUIButtonClick button)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(button.gameObject, true);
        button.Show();
    }

    void UpdateSkillInfo()
    {
        Hola_UIDataCenter.SkillData data = m_skillDataList[m_iCurrentIndex];
        Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
        // Star i shows when i is below starCount: a starCount of 2 lights stars 0 and 1 and hides
        // the rest.
        for (int i = 0; i < m_leftGeneral.m_starImage.Length; ++i)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_starImage[i].gameObject, i < info.starCount);
        }
        CommonModule_TUIMisc.SetImage(m_leftGeneral.m_iconImage, data.iconName + "-2");
        CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_nameText, info.realName);
        // The left scroll list is emptied and hidden; the skill view uses only the description
        // label.
        m_leftGeneral.m_leftScrollList.Clear(true);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftGeneral.m_leftScroll.gameObject, false);
        string desc = info.description;
        // Level lines are appended after the description, one per line. listLevelDesc must be set,
        // because foreach over null throws.
        foreach (string levelDesc in info.listLevelDesc)
        {
            desc += "\n" + levelDesc;
        }
        CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_descText, desc);
        // The special line shows the level text only while the skill is locked.
        CommonModule_TUIMisc.SetLabel(m_leftGeneral.m_specialDesc, data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK ? data.levelText : string.Empty);
    }

    /// <summary>
    /// Re-reads the lists and repaints the existing cells without rebuilding the grid. The loop
    /// stops at the shorter of the cell list and the new data list, so skills added since
    /// SetSkillList get no cell.
    /// </summary>
    void RefreshAll()
    {
        InitializeData();
        for (int i = 0; i < m_skillDataUIList.Count && i < m_skillDataList.Count; i++)
        {
            SetSkillDataUI(i);
        }
        ShowButtonState();
        UpdateSkillInfo();
    }

    /// <summary>
    /// Selects the skill in this slot, else the first one.
    /// </summary>
    void ShowFirstSkill()
    {
        // Falls back to index 0. With an empty skill list the cell lookup below throws, so at
        // least one skill is expected.
        m_iCurrentIndex = 0;
        for (int i = 0; i < m_skillDataList.Count; ++i)
        {
            if (m_skillDataList[i].currentEquipNum - 1 == Hola_SkillUI_ForUser.sSkillSelectedSlot)
            {
                m_iCurrentIndex = i;
                break;
            }
        }
        m_skillForUser.SelectButton(m_iCurrentIndex);
        m_skillDataUIList[m_iCurrentIndex].m_selectButton.SetSelected(true);
        ShowButtonState();
        UpdateSkillInfo();
    }

    /// <summary>
    /// The ForUser reports enough when both currencies are short: crystal is reported then.
    /// </summary>
    bool CheckMoney(int gold, int crystal)
    {
        // Fails when either balance is below its price. The flag passed is whether gold is short,
        // so when both are short the gold case is shown.
        GameData gameData = GameApp.GetInstance().GetGameData();
        if (gameData.Gold < gold || gameData.Crystal < crystal)
        {
            m_mainShopUI.ShowInsufficientGoldCrystalUI(gameData.Gold < gold);
            return false;
        }
        return true;
    }

    #region Invoke Event

    void Select_SkillButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        // Selection reacts to event type 1, while the click handlers below react to 3.
        if (eventType == 1)
        {
            m_iCurrentIndex = (int)control.data;
            m_skillForUser.SelectButton(m_iCurrentIndex);
            CommonModule_TUIMisc.ResetButtonSelectState(m_skillScrollList.gameObject, (TUIButtonSelect)control, false);
            // Reloads the lists before painting the left panel, then clears this cell's notice
            // mark.
            InitializeData();
            m_skillDataUIList[m_iCurrentIndex].ShowNoticeImage(false);
            ShowButtonState();
            UpdateSkillInfo();
        }
    }

    void Click_UnlockButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
            // Loads the current skill's unlock prices into the pop-up; Yes pays and No closes it.
            m_unlockPopPanel.SetUnlockData("Early Unlock", "Do you want to unlock this skill early?", info.unlockGold, info.unlockCrystal);
        }
    }

    void Click_UnlockYesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            // The pop-up closes whether or not the money check then passes.
            m_unlockPopPanel.Close();
            Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
            if (CheckMoney(info.unlockGold, info.unlockCrystal))
            {
                m_skillForUser.UpdateAfterClickUnlockButton(m_iCurrentIndex);
                // Only the unlock path saves the game from this screen; buy, upgrade and equip
                // make no Save call here.
                GameApp.GetInstance().Save();
                RefreshAll();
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

    void Click_BuyButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
            if (CheckMoney(info.costGold, info.costCrystal))
            {
                // Pays the listed cost, reports the purchase for this index, then repaints.
                m_skillForUser.OnClickBuyButton(info.costGold, info.costCrystal);
                m_skillForUser.UpdateAfterClickBuyButton(m_iCurrentIndex);
                RefreshAll();
            }
        }
    }

    void Click_UpdateButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
            if (CheckMoney(info.updateGold, info.updateCrystal))
            {
                // The balance is checked before the pop-up opens, and the pop-up shows the data
                // the ForUser returns for this index.
                m_updatePopPanel.SetUpdateData(m_skillForUser.UpdateAfterClickUpdateButton(m_iCurrentIndex));
            }
        }
    }

    void Click_UpdateOKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_updatePopPanel.Close();
            Hola_UIDataCenter.SkillDataInfo info = m_skillInfoList[m_iCurrentIndex];
            // the ForUser upgrades whatever the balance, so it is checked again here
            if (CheckMoney(info.updateGold, info.updateCrystal))
            {
                m_skillForUser.OnClickUpdateOKButton(m_iCurrentIndex, info.updateGold, info.updateCrystal);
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
            // Equipping costs nothing, so no money check comes first.
            m_skillForUser.UpdateAfterClickEquipButton(m_iCurrentIndex);
            RefreshAll();
        }
    }

    #endregion
}
