/*
 * Turns shop data into what a single grid cell shows, for avatars (AvatarDataUI) and props
 * (ItemDataUI). Each cell is first bound to its owner page and type by Register. UpdateData then
 * reads config and player data through the ShopUITransaction, fills the cell's data objects with
 * state, prices, discounts and texts, and ends by calling UpdateIconShow to apply them to sprites,
 * buttons and labels. Selection runs back to the owner page through Select_Avatar or Select_Item,
 * which act only while the cell's toggle is on. Avatar cells also keep a notice marker stored in
 * PlayerPrefs; item cells never show one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrariVex;

public class AvatarDataUI : MonoBehaviour, IDataUI
{
    /// <summary>
    /// Set by Register. UpdateData looks up the player's avatar and its config by this type.
    /// </summary>
    public BrariVex.Avatar.AvatarType AvtType { get; private set; }
    /// <summary>
    /// AvtData carries what the grid cell draws, and AvtDataInfo carries details such as costs and
    /// unlock prices. AvatarUI passes both to the left panel.
    /// </summary>
    public Hola_UIDataCenter.AvatarData AvtData { get; private set; }
    public Hola_UIDataCenter.AvatarDataInfo AvtDataInfo { get; private set; }

    public UILabel m_levelText;
    public PriceUI m_price;
    public UIToggle m_buttonLocked;
    public UIToggle m_buttonUnlocked;
    public UISprite m_iconImage;
    public UISprite m_noticeImage;
    public UISprite m_stateImage;
    public GameObject m_discountImage;
    public Halo_ItemSelectedEffect m_buttonSelectedEffect;

    private AvatarUI avatarUI;

    /// <summary>
    /// The data objects are created here so UpdateData can fill them in place. The selection effect
    /// starts hidden.
    /// </summary>
    void Awake()
    {
        AvtData = new Hola_UIDataCenter.AvatarData();
        AvtDataInfo = new Hola_UIDataCenter.AvatarDataInfo();
        PlaySelectedEffect(false);
    }

    public void Register(AvatarUI aUI, BrariVex.Avatar.AvatarType aType)
    {
        this.avatarUI = aUI;
        this.AvtType = aType;
    }

    public void UpdateData(ShopUITransaction transaction, BrariVex.EquipSetSlot slot)
    {
        Avatar.AvatarInfo tempInfo = null;

        DataConfig dataConfig = transaction.TDataConfig;
        GameData gData = transaction.TGameData;

        //0-locked; 1-unlocked; 2-equipped
        int curState = 0;

        // An owned avatar uses its current level's config and becomes state 1, or state 2 when
        // equipped in the given slot. An unowned avatar uses the level 0 config and stays at state
        // 0.
        Avatar curOwnedOne = gData.GetAvatar(AvtType);
        if (null != curOwnedOne)
        {
            curState = 1;
            tempInfo = dataConfig.GetAvatarInfo(curOwnedOne.AvtType, curOwnedOne.AvtLevel);

            //check equip
            if (gData.GetEquipSet(slot).CheckEquippedAvatar(curOwnedOne.AvtType))
            {
                curState = 2;
            }
        }
        else
        {
            curState = 0;
            tempInfo = dataConfig.GetAvatarInfo(AvtType, 0);
        }

        AvtData.type = tempInfo.m_AvtType;
        AvtData.iconName = tempInfo.m_IconName;
        // The level text holds the unlock level needed, not the avatar level, and UpdateIconShow
        // shows it only on locked cells.
        AvtData.levelText = "Lv " + tempInfo.m_UnlockLevel;

        AvtData.specialState = Hola_UIDataCenter.SpecialState.None;
        // The gift marker applies only to avatars not yet owned.
        if (tempInfo.m_bIsGift && curState == 0)
        {
            AvtData.specialState = Hola_UIDataCenter.SpecialState.Gift_NotHave;
        }

        AvtData.currentState = Hola_UIDataCenter.CommonState.STATE_NONE;
        // Equipped outranks owned. An unowned avatar is LOCK while its unlock level is above the
        // player level (for example unlock level 12 at player level 10) and becomes UNLOCK once
        // the player reaches it.
        if (curState == 2)
        {
            AvtData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
        }
        else if (curState == 1)
        {
            AvtData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
        }
        else if (tempInfo.m_UnlockLevel > gData.Level)
        {
            AvtData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
        }
        else
        {
            AvtData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
        }

        AvtDataInfo.level = tempInfo.m_AvtLevel;
        AvtDataInfo.realName = tempInfo.m_AvtTextName;
        AvtDataInfo.weakness = tempInfo.m_WeaknessIntroduction;
        AvtDataInfo.description = tempInfo.m_Introduction;
        AvtDataInfo.shieldDesc = Mathf.RoundToInt(tempInfo.m_Shield).ToString();
        AvtDataInfo.hpDesc = Mathf.RoundToInt(tempInfo.m_Hp).ToString();
        // The star count mirrors the avatar level.
        AvtDataInfo.starCount = tempInfo.m_AvtLevel;
        AvtDataInfo.costGold = tempInfo.m_Gold;
        AvtDataInfo.costCrystal = tempInfo.m_Crystal;
        AvtDataInfo.costObsidian = tempInfo.m_Obsidian;
        AvtDataInfo.unlockGold = tempInfo.m_UnlockGold;
        AvtDataInfo.unlockCrystal = tempInfo.m_UnlockCrystal;

        AvtDataInfo.isDiscount = false;
        // Discounts apply only to unowned avatars. With discountValue 0.8 and costGold 500, the
        // badge reads "20%\nOFF" and costGold becomes 400; only the first nonzero currency,
        // checked in gold, crystal, obsidian order, is reduced.
        if (curState == 0 && tempInfo.isDiscount)
        {
            AvtDataInfo.isDiscount = true;
            AvtDataInfo.strDiscount = Mathf.RoundToInt(100 * (1 - tempInfo.discountValue)) + "%\nOFF";
            
            if (AvtDataInfo.costGold > 0)
            {
                AvtDataInfo.costGold = Mathf.RoundToInt(AvtDataInfo.costGold * tempInfo.discountValue);
            }
            else if (AvtDataInfo.costCrystal > 0)
            {
                AvtDataInfo.costCrystal = Mathf.RoundToInt(AvtDataInfo.costCrystal * tempInfo.discountValue);
            }
            else if (AvtDataInfo.costObsidian > 0)
            {
                AvtDataInfo.costObsidian = Mathf.RoundToInt(AvtDataInfo.costObsidian * tempInfo.discountValue);
            }
        }

        // There are six level lines, indexed 0 to 5 for levels 1 to 6. A blank config line stays
        // empty rather than getting a "Lv n: " prefix.
        AvtDataInfo.lvDesc = new string[6];
        for (int i = 0; i < 6; i++)
        {
            string desStr = tempInfo.m_arrLevelDesc[i].Trim();
            if (!string.IsNullOrEmpty(desStr))
            {
                desStr = "Lv " + (i + 1) + ": " + desStr;
            }
            AvtDataInfo.lvDesc[i] = desStr;
        }

        // Avatar_007 gets its level 2, 4 and 6 lines from the player's dynamic properties. When it
        // is unowned, all three costs are zeroed, so its cell shows an empty price.
        if (tempInfo.m_AvtType == Avatar.AvatarType.Avatar_007)
        {
            this.DealAvatar007LvDesc(transaction);
            if (curState == 0)
            {
                AvtDataInfo.costGold = 0;
                AvtDataInfo.costCrystal = 0;
                AvtDataInfo.costObsidian = 0;
            }
        }
        
        AvtDataInfo.updateGold = 0;
        AvtDataInfo.updateCrystal = 0;
        AvtDataInfo.updateObsidian = 0;
        // Next-level costs are read only below level 6; at level 6 all three stay 0.
        if (tempInfo.m_AvtLevel < 6)
        {
            Avatar.AvatarInfo updateInfo = dataConfig.GetAvatarInfo(tempInfo.m_AvtType, tempInfo.m_AvtLevel + 1);
            AvtDataInfo.updateGold = updateInfo.m_Gold;
            AvtDataInfo.updateCrystal = updateInfo.m_Crystal;
            AvtDataInfo.updateObsidian = updateInfo.m_Obsidian;
        }
        
        // The notice flag is computed before UpdateIconShow, which shows or hides the marker from
        // it.
        AvtDataInfo.bShowNotice = this.IsShowNotice();

        UpdateIconShow();
    }

    /// <summary>
    /// Applies the current data objects to the cell without reading game data, so it reflects
    /// whatever the last UpdateData stored.
    /// </summary>
    public void UpdateIconShow()
    {
        m_iconImage.spriteName = AvtData.iconName;
        m_noticeImage.gameObject.SetActive(AvtDataInfo.bShowNotice);
        // Locked cells show the locked button with the level text; the other states show the
        // unlocked button.
        if (AvtData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            m_buttonLocked.gameObject.SetActive(true);
            m_buttonUnlocked.gameObject.SetActive(false);
            m_levelText.text = AvtData.levelText;
            m_stateImage.spriteName = "LOCKED";
        }
        else if (AvtData.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            m_buttonLocked.gameObject.SetActive(false);
            m_buttonUnlocked.gameObject.SetActive(true);
            m_stateImage.spriteName = string.Empty;
            // The price shows the first nonzero cost with the sprite name paired to that currency.
            // With all costs zero, the price is set empty.
            if (AvtDataInfo.costGold > 0)
            {
                m_price.SetPrice("JB", "X " + AvtDataInfo.costGold);
            }
            else if (AvtDataInfo.costCrystal > 0)
            {
                m_price.SetPrice("SJ", "X " + AvtDataInfo.costCrystal);
            }
            else if (AvtDataInfo.costObsidian > 0)
            {
                m_price.SetPrice("HYS", "X " + AvtDataInfo.costObsidian);
            }
            else
            {
                m_price.SetPrice(string.Empty, string.Empty);
            }
        }
        else if (AvtData.currentState == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            m_buttonLocked.gameObject.SetActive(false);
            m_buttonUnlocked.gameObject.SetActive(true);
            m_stateImage.spriteName = "OWNED";
            // Owned and equipped cells show no price.
            m_price.Reset();
        }
        else if (AvtData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            m_buttonLocked.gameObject.SetActive(false);
            m_buttonUnlocked.gameObject.SetActive(true);
            m_stateImage.spriteName = "EQUIPPED";
            m_price.Reset();
        }

        // The badge label is the first child of the discount object and receives the text built in
        // UpdateData.
        m_discountImage.gameObject.SetActive(AvtDataInfo.isDiscount);
        if (AvtDataInfo.isDiscount)
        {
            m_discountImage.transform.GetChild(0).GetComponent<UILabel>().text = AvtDataInfo.strDiscount;
        }
    }

    public bool IsShowNotice()
    {
        // The key holds avatar type numbers joined by ';', such as "3;7;12;". Empty pieces, like
        // the one after a trailing ';', are skipped, and pieces that fail int.Parse are ignored.
        string itemStr = PlayerPrefs.GetString("UIShop_AvatarItems", string.Empty);
        if (!string.IsNullOrEmpty(itemStr))
        {
            string[] arrStr = itemStr.Split(';');
            List<int> curParts = new List<int>();
            for (int i = 0; i < arrStr.Length; i++)
            {
                string tempStr = arrStr[i];
                if (!string.IsNullOrEmpty(tempStr))
                {
                    try
                    {
                        int index = int.Parse(tempStr);
                        curParts.Add(index);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Returns true only when this cell's type is in the stored list; a missing or empty
            // key gives false.
            if (curParts.Contains((int)this.AvtType))
            {
                return true;
            }
        }
        return false;
    }

    public void ResetNotice()
    {
        // The marker is hidden first, even when the stored list has no entry for this avatar.
        m_noticeImage.gameObject.SetActive(false);
        string itemStr = PlayerPrefs.GetString("UIShop_AvatarItems", string.Empty);
        if (!string.IsNullOrEmpty(itemStr))
        {
            string[] arrStr = itemStr.Split(';');
            List<int> curParts = new List<int>();
            for (int i = 0; i < arrStr.Length; i++)
            {
                string tempStr = arrStr[i];
                if (!string.IsNullOrEmpty(tempStr))
                {
                    try
                    {
                        int index = int.Parse(tempStr);
                        curParts.Add(index);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Only the first matching entry is removed, and the list is written back with a
            // trailing ';', so "3;7;12;" becomes "3;12;" for type 7. Pieces that failed to parse
            // are dropped when the list is rewritten.
            if (curParts.Contains((int)this.AvtType))
            {
                curParts.Remove((int)this.AvtType);
                string saveStr = string.Empty;
                for (int i = 0; i < curParts.Count; i++)
                {
                    saveStr += curParts[i] + ";";
                }
                PlayerPrefs.SetString("UIShop_AvatarItems", saveStr);
            }
        }
    }

    private void DealAvatar007LvDesc(ShopUITransaction transaction)
    {
        DataConfig dataConfig = transaction.TDataConfig;
        GameData gData = transaction.TGameData;

        Dictionary<int, KeyValuePair<int, Avatar.AvatarType>> dynPropertyDict = gData.GetSpecialAvatarDynProperty();
        int lv2 = 2;
        int lv4 = 4;
        int lv6 = 6;
        if (dynPropertyDict.ContainsKey(lv2))
        {
            var valuePair = dynPropertyDict[lv2];
            var tempAvtInfo = dataConfig.GetAvatarInfo(valuePair.Value, lv2);
            if (tempAvtInfo != null)
            {
                AvtDataInfo.lvDesc[lv2 - 1] = "Lv 2: " + tempAvtInfo.m_arrLevelDesc[valuePair.Key - 1].Trim();
            }
        }
        else
        {
            AvtDataInfo.lvDesc[lv2 - 1] = "Lv 2: ??????????";
        }
        if (dynPropertyDict.ContainsKey(lv4))
        {
            var valuePair = dynPropertyDict[lv4];
            var tempAvtInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(valuePair.Value, lv4);
            if (tempAvtInfo != null)
            {
                AvtDataInfo.lvDesc[lv4 - 1] = "Lv 4: " + tempAvtInfo.m_arrLevelDesc[valuePair.Key - 1].Trim();
            }
        }
        else
        {
            AvtDataInfo.lvDesc[lv4 - 1] = "Lv 4: ??????????";
        }
        if (dynPropertyDict.ContainsKey(lv6))
        {
            var valuePair = dynPropertyDict[lv6];
            var tempAvtInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(valuePair.Value, lv6);
            if (tempAvtInfo != null)
            {
                AvtDataInfo.lvDesc[lv6 - 1] = "Lv 6: " + tempAvtInfo.m_arrLevelDesc[valuePair.Key - 1].Trim();
            }
        }
        else
        {
            AvtDataInfo.lvDesc[lv6 - 1] = "Lv 6: ??????????";
        }
    }

    /// <summary>
    /// Turns on whichever of the two toggles is active in the hierarchy, checking the locked one
    /// first. If neither is active, nothing changes.
    /// </summary>
    public void SetSelected()
    {
        if (m_buttonLocked.gameObject.activeInHierarchy)
        {
            m_buttonLocked.value = true;
        }
        else if (m_buttonUnlocked.gameObject.activeInHierarchy)
        {
            m_buttonUnlocked.value = true;
        }
    }

    public void PlaySelectedEffect(bool play)
    {
        m_buttonSelectedEffect.gameObject.SetActive(play);
    }

    /// <summary>
    /// Checks activeSelf on each toggle and acts only when the active one is on, so calls that find
    /// it off do nothing. Selecting also clears this avatar's stored notice.
    /// </summary>
    public void Select_Avatar()
    {
        if (m_buttonLocked.gameObject.activeSelf)
        {
            if (m_buttonLocked.value)
            {
                avatarUI.SelectAvatar(this.AvtType);
                ResetNotice();
            }
        }
        else if (m_buttonUnlocked.gameObject.activeSelf)
        {
            if (m_buttonUnlocked.value)
            {
                avatarUI.SelectAvatar(this.AvtType);
                ResetNotice();
            }
        }
    }
}

/// <summary>
/// The prop counterpart of AvatarDataUI has no lock state, level data or notice. Instead it tracks
/// gift, time-limit, purchase-limit and paired-set details.
/// </summary>
public class ItemDataUI : MonoBehaviour, IDataUI
{
    public BrariVex.Props.enPropsType ItemType { get; private set; }
    public Hola_UIDataCenter.MedalData ItemData { get; private set; }
    public Hola_UIDataCenter.MedalDataInfo ItemDataInfo { get; private set; }

    public PriceUI m_price;
    public UIToggle m_buttonSelect;
    public UISprite m_iconImage;
    public UISprite m_stateImage;
    public GameObject m_discountImage;
    public GameObject m_timeLimitImage;
    public GameObject m_LeftCount;
    public Halo_ItemSelectedEffect m_buttonSelectedEffect;

    private ItemUI itemUI;

    void Awake()
    {
        ItemData = new Hola_UIDataCenter.MedalData();
        ItemDataInfo = new Hola_UIDataCenter.MedalDataInfo();
        PlaySelectedEffect(false);
    }

    public void Register(ItemUI iUI, BrariVex.Props.enPropsType pType)
    {
        this.itemUI = iUI;
        this.ItemType = pType;
    }

    public void UpdateData(ShopUITransaction transaction, EquipSetSlot slot)
    {
        BrariVex.DataConfig dataConfig = transaction.TDataConfig;
        BrariVex.GameData gData = transaction.TGameData;
        // Each prop has one config entry, looked up by its type alone.
        BrariVex.Props.PropsInfo tempInfo = dataConfig.GetPropsInfo(this.ItemType);

        ItemData.type = ItemType;
        ItemData.iconName = tempInfo.m_IconName;

        ItemData.specialState = Hola_UIDataCenter.SpecialState.None;
        // State starts as available. Owning the prop moves it to OWN, or to EQUIP when it is
        // equipped in the slot; an unowned gift gets the gift marker instead.
        ItemData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;

        bool isOwned = gData.ContainsProps(ItemType);
        if (isOwned)
        {
            ItemData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
            if (gData.GetEquipSet(slot).CheckEquippedProps(ItemType))
                ItemData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
        }
        else if (tempInfo.m_bIsGift)
        {
            ItemData.specialState = Hola_UIDataCenter.SpecialState.Gift_NotHave;
        }

        ItemDataInfo.realName = tempInfo.m_Name;
        ItemDataInfo.costGold = tempInfo.m_BuyGold;
        ItemDataInfo.costCrystal = tempInfo.m_BuyCrystal;
        ItemDataInfo.costObsidian = tempInfo.m_BuyObsidian;

        // Gifts cannot be bought. The time-limit badge shows only for unowned props whose sale has
        // ended.
        ItemDataInfo.m_bCanBuy = !tempInfo.m_bIsGift;
        ItemDataInfo.m_bTimeLimit = (!isOwned) && tempInfo.m_bSellEnd;

        ItemDataInfo.isDiscount = false;
        // Uses the same discount rule as avatars: unowned only and first nonzero currency only.
        // For example, 0.8 on 500 gives 400 and "20%\nOFF".
        if (!isOwned && tempInfo.isDiscount)
        {
            ItemDataInfo.isDiscount = true;
            ItemDataInfo.strDiscount = Mathf.RoundToInt(100 * (1 - tempInfo.discountValue)) + "%\nOFF";

            if (ItemDataInfo.costGold > 0)
            {
                ItemDataInfo.costGold = Mathf.RoundToInt(ItemDataInfo.costGold * tempInfo.discountValue);
            }
            else if (ItemDataInfo.costCrystal > 0)
            {
                ItemDataInfo.costCrystal = Mathf.RoundToInt(ItemDataInfo.costCrystal * tempInfo.discountValue);
            }
            else if (ItemDataInfo.costObsidian > 0)
            {
                ItemDataInfo.costObsidian = Mathf.RoundToInt(ItemDataInfo.costObsidian * tempInfo.discountValue);
            }
        }

        //set limit
        ItemDataInfo.m_bLimit = false;
        // An unowned MechanicalEye gets a limit of 100, no time-limit badge, and m_bCanBuy forced
        // true, whatever its config says.
        if (tempInfo.m_Type == BrariVex.Props.enPropsType.Prop_MechanicalEye && !isOwned)
        {
            ItemDataInfo.m_bLimit = true;
            ItemDataInfo.m_bTimeLimit = false;
            ItemDataInfo.m_leftCount = 100;
            ItemDataInfo.m_bCanBuy = true;
        }
        
        string headColor = "[65aefd]";
        string col_nonactived = "[424242]";
        string col_actived = "[00c460]";
        // The description uses color tags: it opens in the head color, and the final [-] closes
        // the colors.
        ItemDataInfo.description = headColor + tempInfo.m_Introduction;
        // For props with a partner, the text counts how many of the pair are equipped in the slot:
        // this prop (from its state computed above) and its partner. Both equipped gives "2/2"
        // with the set text in the active color; one or none gives "1/2" or "0/2" in the inactive
        // color.
        if (tempInfo.m_PartnerType != Props.enPropsType.None)
        {
            ItemDataInfo.description += "\n" + col_actived + "Have equipped: ";
            bool isOwned2 = (this.ItemData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP);
            bool isOwned3 = gData.GetEquipSet(slot).CheckEquippedProps(tempInfo.m_PartnerType);
            if (isOwned2 && isOwned3)
            {
                ItemDataInfo.description += "2/2\n\n";
                ItemDataInfo.description += (col_actived + tempInfo.m_SuitDesc);
            }
            else if (isOwned2 || isOwned3)
            {
                ItemDataInfo.description += "1/2\n\n";
                ItemDataInfo.description += (col_nonactived + tempInfo.m_SuitDesc);
            }
            else
            {
                ItemDataInfo.description += "0/2\n\n";
                ItemDataInfo.description += (col_nonactived + tempInfo.m_SuitDesc);
            }
        }
        ItemDataInfo.description += "[-]";

        UpdateIconShow();
    }

    public void UpdateIconShow()
    {
        m_iconImage.spriteName = ItemData.iconName;
        if (ItemData.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            m_stateImage.spriteName = string.Empty;
        }
        else if (ItemData.currentState == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            m_stateImage.spriteName = "OWNED";
        }
        else if (ItemData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            m_stateImage.spriteName = "EQUIPPED";
        }

        //set price
        m_price.Reset();
        bool bShowPrice = false;
        // A price shows only for available props with no special state that can be bought, so
        // owned, equipped and unowned gift props show none.
        if (ItemData.specialState == Hola_UIDataCenter.SpecialState.None
            && ItemDataInfo.m_bCanBuy
            && ItemData.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            bShowPrice = true;
        }
        if (bShowPrice)
        {
            if (ItemDataInfo.costGold > 0)
            {
                m_price.SetPrice("JB", "X " + ItemDataInfo.costGold);
            }
            else if (ItemDataInfo.costCrystal > 0)
            {
                m_price.SetPrice("SJ", "X " + ItemDataInfo.costCrystal);
            }
            else if (ItemDataInfo.costObsidian > 0)
            {
                m_price.SetPrice("HYS", "X " + ItemDataInfo.costObsidian);
            }
        }

        // The time-limit label text is set on every refresh, whether or not the badge is visible.
        m_timeLimitImage.gameObject.SetActive(ItemDataInfo.m_bTimeLimit);
        m_timeLimitImage.transform.GetChild(0).GetComponent<UILabel>().text = "Limit\nTime";

        m_discountImage.gameObject.SetActive(ItemDataInfo.isDiscount);
        if (ItemDataInfo.isDiscount)
        {
            m_discountImage.transform.GetChild(0).GetComponent<UILabel>().text = ItemDataInfo.strDiscount;
        }

        //hide left count
        m_LeftCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// Item cells never show a notice, so ResetNotice has nothing to clear.
    /// </summary>
    public bool IsShowNotice()
    {
        return false;
    }

    public void ResetNotice(){ }

    public void SetSelected()
    {
        m_buttonSelect.value = true;
    }

    public void PlaySelectedEffect(bool play)
    {
        m_buttonSelectedEffect.gameObject.SetActive(play);
    }

    /// <summary>
    /// Acts only while the toggle is on, passing this cell's type to the owner page.
    /// </summary>
    public void Select_Item()
    {
        if (m_buttonSelect.value)
        {
            itemUI.SelectItem(this.ItemType);
            ResetNotice();
        }
    }
}
