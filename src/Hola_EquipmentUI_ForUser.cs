/*
 * Builds the avatar equipment shop lists shown by the UI and carries out the buy, unlock, upgrade
 * and equip actions the UI asks for. UpdateEquipmentData rebuilds three parallel lists from the
 * avatar config and the player's game data: summary entries, info-panel entries, and the avatar
 * type at each position. The public getters refresh these lists before returning them. The
 * index-based actions read the type from the third list, so an index is only meaningful against
 * the most recent refresh. Money checks go through GetMoneyState, and a semicolon-separated
 * PlayerPrefs list marks avatar types that show a notice until the item is selected.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;
using System;

public class Hola_EquipmentUI_ForUser : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so every method that reads game data depends on Awake having run first.
    /// </summary>
    private GameData m_GameData;
    private int m_CurSelectedIndex;
    private List<Hola_UIDataCenter.AvatarData> m_dataList = new List<Hola_UIDataCenter.AvatarData>();
    private List<Hola_UIDataCenter.AvatarDataInfo> m_infoList = new List<Hola_UIDataCenter.AvatarDataInfo>();
    /// <summary>
    /// Kept in step with m_dataList and m_infoList; position i in all three refers to the same
    /// avatar type.
    /// </summary>
    private List<Avatar.AvatarType> m_avatarIndexList = new List<Avatar.AvatarType>();

    void Awake()
    {
        m_GameData = GameApp.GetInstance().GetGameData();
    }

    void Start()
    {
        // Removes this stored preference each time the component starts.
        PlayerPrefs.DeleteKey("UIShop_AvatarParent");
    }

    /// <summary>
    /// Rebuilds all three lists before returning, so the caller always gets a list that matches the
    /// current game data.
    /// </summary>
    public List<Hola_UIDataCenter.AvatarData> GetEquipmentData()
    {
        UpdateEquipmentData();
        return m_dataList;
    }

    public List<Hola_UIDataCenter.AvatarDataInfo> GetEquipmentInformation()
    {
        UpdateEquipmentData();
        return m_infoList;
    }

    /// <summary>
    /// The index is looked up in the list from the latest refresh, and selecting the item also
    /// clears its notice flag through EnterItem.
    /// </summary>
    public void SelectButton(int index)
    {
        m_CurSelectedIndex = index;
        Avatar.AvatarType type = m_avatarIndexList[index];
        EnterItem(type);
    }

    /// <summary>
    /// Gold and crystal are deducted only when both balances cover the price; otherwise the
    /// shortage state is returned and nothing changes. Granting the avatar and saving happen
    /// separately in UpdateAfterClickBuyButton.
    /// </summary>
    public Hola_UIDataCenter.MoneyState OnClickBuyButton(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, crystal);
        if (state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
        {
            m_GameData.ReduceGold(gold);
            m_GameData.ReduceCrystal(crystal);
        }
        return state;
    }

    /// <summary>
    /// Only reports whether the balance is enough; the unlock cost itself is deducted in
    /// UpdateAfterClickUnlockButton.
    /// </summary>
    public Hola_UIDataCenter.MoneyState OnClickUnlockButton(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, crystal);
        return state;
    }

    public Hola_UIDataCenter.MoneyState OnClickUpdateButton(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, crystal);
        return state;
    }
    public void OnClickYesButton()
    {
    }

    /// <summary>
    /// Deducts the cost when both balances cover it, then upgrades the avatar at the index, reports
    /// the upgrade with the player's level and KD value, saves, and rebuilds the lists so the info
    /// entries show the new level.
    /// </summary>
    public void OnClickUpdateOKButton(int index, int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, crystal);
        if (state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
        {
            m_GameData.ReduceGold(gold);
            m_GameData.ReduceCrystal(crystal);
        }

        Avatar.AvatarType type = m_avatarIndexList[index];
        m_GameData.UpgradeAvatar(type);
        GameCollectionInfo.Instance().UpgradeAvatar((int)m_GameData.Level, m_GameData.GetKDValue(), (int)type);
        GameApp.GetInstance().Save(false);
        UpdateEquipmentData();
    }

    /// <summary>
    /// The unlock gold and crystal come from the level 1 config entry of the type. They are
    /// deducted after the avatar is granted and reported.
    /// </summary>
    public void UpdateAfterClickUnlockButton(int index)
    {
        Avatar.AvatarType type = m_avatarIndexList[index];
        Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(type, 1);
        m_GameData.BuyAvatar(type, true);
        m_GameData.RefreshDailyTaskRewardDiscount_Avatar(type);
        GameCollectionInfo.Instance().BuyAvatar((int)m_GameData.Level, m_GameData.GetKDValue(), (int)type);

        int gold = info.m_UnlockGold;
        int crystal = info.m_UnlockCrystal;
        m_GameData.ReduceGold(gold);
        m_GameData.ReduceCrystal(crystal);
    }

    /// <summary>
    /// Grants the avatar and saves without deducting anything; the charge is made earlier by
    /// OnClickBuyButton.
    /// </summary>
    public void UpdateAfterClickBuyButton(int index)
    {
        Avatar.AvatarType type = m_avatarIndexList[index];

        m_GameData.BuyAvatar(type, true);
        m_GameData.RefreshDailyTaskRewardDiscount_Avatar(type);

        GameApp.GetInstance().Save(false);
    }

    /// <summary>
    /// Builds an upgrade preview from the config entries for the owned level and the next level.
    /// </summary>
    public Hola_UIDataCenter.WeaponUpdate UpdateAfterClickUpdateButton(int index)
    {
        // Despite its name, this holds the separator text placed before each stat increase.
        string color = " + ";

        Avatar.AvatarType type = m_avatarIndexList[index];
        Avatar avatar = m_GameData.GetAvatar(type);
        // An avatar type the player does not own yields null, so callers must handle a missing
        // preview.
        if (avatar == null)
        {
            return null;
        }

        Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(type, avatar.AvtLevel);
        // Example: an avatar at level 2 compares its level 2 and level 3 entries, and the preview
        // level shown is 3.
        Avatar.AvatarInfo info2 = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(type, avatar.AvtLevel + 1);

        Hola_UIDataCenter.WeaponUpdate data = new Hola_UIDataCenter.WeaponUpdate();
        data.title = string.Empty;
        data.description = string.Empty;
        data.icon = info2.m_IconName;
        data.iconBg = "AVATA_dikuang";
        data.iconAndBgColor = Color.white;
        data.iconBgOffset = new Vector2(0, -3);
        data.level = info2.m_AvtLevel;

        data.value1 = "{color:65AEFDFF}HP: ";
        // Values are rounded to one decimal. For Hp 100 rising to 120.5, the line reads HP: 100 +
        // 20.5 between the color tags.
        data.value1 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Hp, 1);
        data.value1 += "{color:00C561FF}" + color + System.Math.Round(info2.m_Hp - info.m_Hp, 1) + "{color}";

        data.value2 = "{color:65AEFDFF}SHIELD: ";
        data.value2 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Shield, 1);
        data.value2 += "{color:00C561FF}" + color + System.Math.Round(info2.m_Shield - info.m_Shield, 1) + "{color}";

        return data;
    }

    public void UpdateAfterClickEquipButton(int index)
    {
        Avatar.AvatarType type = m_avatarIndexList[index];
        m_GameData.EquipAvatar(type, EquipSetSlot.Normal);

        GameApp.GetInstance().Save(false);
    }

    public void UpdateAfterClickRentButton(int index)
    {
    }

    public void UpdateAfterClickReRentButton(int index)
    {
    }

    public Hola_UIDataCenter.ColdTimeData OnClickCountDownButton()
    {
        Hola_UIDataCenter.ColdTimeData info = new Hola_UIDataCenter.ColdTimeData();
        return info;
    }

    public Hola_UIDataCenter.MoneyState OnClickCountDownOkButton(int crystal)
    {
        Hola_UIDataCenter.MoneyState state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        return state;
    }

    /// <summary>
    /// Keeps only config entries whose level is 0, taken in config order. These act as one default
    /// entry per avatar type.
    /// </summary>
    private List<Avatar.AvatarInfo> GetAvatarListOfDiffType() // 每种类型的默认Avatar
    {
        List<Avatar.AvatarInfo> newList = new List<Avatar.AvatarInfo>();
        for (int i = 0; i < ConfigManager.Instance().GetDataConfig().m_listAvatarInfo.Count; i++)
        {
            Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().m_listAvatarInfo[i];
            if (info.m_AvtLevel == 0)
            {
                newList.Add(info);
            }
        }

        return newList;
    }

    /// <summary>
    /// The lists are cleared first, so each refresh fully replaces the previous contents rather
    /// than appending to them.
    /// </summary>
    private void UpdateEquipmentData()
    {
        m_dataList.Clear();
        m_infoList.Clear();
        m_avatarIndexList.Clear();

        List<Avatar.AvatarInfo> avatarList = GetAvatarListOfDiffType();
        for (int i = 0, length = avatarList.Count; i < length; ++i)
        {
            Hola_UIDataCenter.AvatarData info = new Hola_UIDataCenter.AvatarData();
            Avatar.AvatarInfo avatarInfo = avatarList[i];
            Avatar.AvatarType type = avatarInfo.m_AvtType;
            info.type = type;
            int stateCode = 0; // 0:No Have 1:Have 2:Equip

            // stateCode stays 0 unless the player owns an avatar of this type. It becomes 2 if
            // that type is equipped in the Normal set, otherwise 1.
            for (int j = 0; j < m_GameData.GetAvatars().Count; ++j)
            {
                if (m_GameData.GetAvatars()[j].AvtType == type)
                {
                    Avatar avatar = m_GameData.GetAvatars()[j];
                    Avatar.AvatarInfo info1 = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(avatar.AvtType, avatar.AvtLevel);
                    // For an owned avatar, the config entry for the owned level replaces the level
                    // 0 entry. Every field filled below then reflects the owned level.
                    avatarInfo = info1;
                    if (m_GameData.GetEquipSet(EquipSetSlot.Normal).CheckEquippedAvatar(type))
                    {
                        stateCode = 2;
                    }
                    else
                    {
                        stateCode = 1;
                    }
                }
            }

            //如果未拥有并且超出限售时间则不显示
            if (avatarInfo.m_bSellEnd == true && avatarInfo.m_SellEndTime <= Utils.GetDateTimeOfServer() && stateCode == 0)
            {
                // A sale-ended avatar is dropped only when it is not owned and its end time is at
                // or before the server time. Skipped types leave no entry in any of the three
                // lists, so later indices shift down.
                continue;
            }

            //specialState
            info.specialState = Hola_UIDataCenter.SpecialState.None;
            // The gift marker applies only to unowned gift avatars.
            if (avatarInfo.m_bIsGift && stateCode == 0)
            {
                info.specialState = Hola_UIDataCenter.SpecialState.Gift_NotHave;
            }

            info.currentState = Hola_UIDataCenter.CommonState.STATE_NONE;
            if (stateCode == 2) { info.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP; }
            else if (stateCode == 1) { info.currentState = Hola_UIDataCenter.CommonState.STATE_OWN; }
            else if (stateCode == 0)
            {
                // Unowned avatars are split by the player's level. An unlock level above the
                // player's level gives LOCK; an equal or lower one gives UNLOCK.
                if (avatarInfo.m_UnlockLevel > m_GameData.Level) { info.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK; }
                else { info.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK; }
            }
            info.iconName = avatarInfo.m_IconName;
            // The label shows the unlock level, not the avatar's current level.
            info.levelText = "Lv " + avatarInfo.m_UnlockLevel;
            m_dataList.Add(info);

            //发送数据到介绍面板
            Hola_UIDataCenter.AvatarDataInfo infoForInfoPanel = new Hola_UIDataCenter.AvatarDataInfo();
            infoForInfoPanel.level = avatarInfo.m_AvtLevel;
            infoForInfoPanel.realName = avatarInfo.m_AvtTextName;
            infoForInfoPanel.weakness = avatarInfo.m_WeaknessIntroduction;
            infoForInfoPanel.description = avatarInfo.m_Introduction;
            // Shield and HP are rounded to whole numbers for the info panel.
            infoForInfoPanel.shieldDesc = Mathf.RoundToInt(avatarInfo.m_Shield).ToString();
            infoForInfoPanel.hpDesc = Mathf.RoundToInt(avatarInfo.m_Hp).ToString();
            infoForInfoPanel.starCount = avatarInfo.m_AvtLevel;
            infoForInfoPanel.costGold = avatarInfo.m_Gold;
            infoForInfoPanel.costCrystal = avatarInfo.m_Crystal;
            infoForInfoPanel.unlockGold = avatarInfo.m_UnlockGold;
            infoForInfoPanel.unlockCrystal = avatarInfo.m_UnlockCrystal;
            infoForInfoPanel.isDiscount = false;
            if (stateCode == 0 && avatarInfo.isDiscount)
            {
                infoForInfoPanel.isDiscount = true;
                // Example: discountValue 0.8 gives "20%\nOFF", and a gold cost of 1000 becomes
                // 800. Only the gold price is discounted when it is positive; the crystal price is
                // discounted only when there is no gold price.
                infoForInfoPanel.strDiscount = Mathf.RoundToInt((1.0f - avatarInfo.discountValue) * 100.0f) + "%\nOFF";
                if (infoForInfoPanel.costGold > 0)
                {
                    infoForInfoPanel.costGold = Mathf.RoundToInt(infoForInfoPanel.costGold * avatarInfo.discountValue);
                }
                else if (infoForInfoPanel.costCrystal > 0)
                {
                    infoForInfoPanel.costCrystal = Mathf.RoundToInt(infoForInfoPanel.costCrystal * avatarInfo.discountValue);
                }
            }
            // Six level descriptions are copied in order. Each non-empty one is prefixed with "Lv"
            // and its level number with no separator after the number, so " +5 HP" at index 0
            // becomes "Lv 1+5 HP".
            for (int j = 0; j < 6; j++)
            {
                string str = avatarInfo.m_arrLevelDesc[j].Trim();
                if (!string.IsNullOrEmpty(str))
                {
                    str = "Lv " + (j + 1) + str;
                }
                infoForInfoPanel.lvDesc[j] = str;
            }
            // For this type, the descriptions for levels 2, 4 and 6 are replaced from the player's
            // special dynamic property map. Each key is a level, and its value pairs a description
            // index with the avatar type whose config supplies the text.
            if (avatarInfo.m_AvtType == Avatar.AvatarType.Avatar_007)
            {
                Dictionary<int, KeyValuePair<int, Avatar.AvatarType>> dict = m_GameData.GetSpecialAvatarDynProperty();
                int nLevel = 2;
                if (dict.ContainsKey(nLevel))
                {
                    KeyValuePair<int, Avatar.AvatarType> val = dict[nLevel];
                    Avatar.AvatarInfo aInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(val.Value, nLevel);
                    if (aInfo != null)
                    {
                        // val.Key is one-based, so a key of 3 reads the third description of the
                        // mapped avatar's level 2 entry. If that config entry is null, the
                        // original line is left as it was.
                        infoForInfoPanel.lvDesc[nLevel - 1] = "Lv 2: " + aInfo.m_arrLevelDesc[val.Key - 1].Trim();
                    }
                }
                else
                {
                    // Levels with no entry in the map get placeholder text instead.
                    infoForInfoPanel.lvDesc[nLevel - 1] = "Lv 2: ??????????";
                }

                nLevel = 4;
                if (dict.ContainsKey(nLevel))
                {
                    KeyValuePair<int, Avatar.AvatarType> val = dict[nLevel];
                    Avatar.AvatarInfo aInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(val.Value, nLevel);
                    if (aInfo != null)
                    {
                        infoForInfoPanel.lvDesc[nLevel - 1] = "Lv 4: " + aInfo.m_arrLevelDesc[val.Key - 1].Trim();
                    }
                }
                else
                {
                    infoForInfoPanel.lvDesc[nLevel - 1] = "Lv 4: ??????????";
                }
                nLevel = 6;
                if (dict.ContainsKey(nLevel))
                {
                    KeyValuePair<int, Avatar.AvatarType> val = dict[nLevel];
                    Avatar.AvatarInfo aInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(val.Value, nLevel);
                    if (aInfo != null)
                    {
                        infoForInfoPanel.lvDesc[nLevel - 1] = "Lv 6: " + aInfo.m_arrLevelDesc[val.Key - 1].Trim();
                    }
                }
                else
                {
                    infoForInfoPanel.lvDesc[nLevel - 1] = "Lv 6: ??????????";
                }

            }
            // Upgrade costs come from the next level's config entry. Level 6 is treated as the
            // top, so it gets zero costs and no further lookup.
            if (avatarInfo.m_AvtLevel < 6)
            {
                Avatar.AvatarInfo info1 = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(avatarInfo.m_AvtType, avatarInfo.m_AvtLevel + 1);
                infoForInfoPanel.updateGold = info1.m_Gold;
                infoForInfoPanel.updateCrystal = info1.m_Crystal;
            }
            else
            {
                infoForInfoPanel.updateGold = 0;
                infoForInfoPanel.updateCrystal = 0;
            }
            // Each entry's notice flag is taken from the stored PlayerPrefs list at the time of
            // the refresh.
            infoForInfoPanel.bShowNotice = IsShowNotice(avatarInfo.m_AvtType);
            m_infoList.Add(infoForInfoPanel);
            // Appended last, after both other lists, so all three stay aligned for the index-based
            // actions.
            m_avatarIndexList.Add(avatarInfo.m_AvtType);
        }
    }

    public bool IsShowNotice(Avatar.AvatarType type)
    {
        // The stored value is a semicolon-separated list of avatar type numbers. An empty or
        // missing value means no avatar type shows a notice.
        string str = PlayerPrefs.GetString("UIShop_AvatarItems", string.Empty);
        if (!string.IsNullOrEmpty(str))
        {
            string[] arr = str.Split(new char[] { ';' });
            List<int> list = new List<int>();
            for (int i = 0; i < arr.Length; ++i)
            {
                string item = arr[i];
                if (!string.IsNullOrEmpty(item))
                {
                    try
                    {
                        // Pieces that do not parse as integers are skipped silently, so a
                        // malformed value cannot stop the check.
                        int val = int.Parse(item);
                        list.Add(val);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            if (list.Contains((int)type))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Parses the same stored list as IsShowNotice and removes this type from it. The value is
    /// rewritten only when the type was present.
    /// </summary>
    public void EnterItem(Avatar.AvatarType type)
    {
        string str = PlayerPrefs.GetString("UIShop_AvatarItems", string.Empty);
        if (!string.IsNullOrEmpty(str))
        {
            string[] arr = str.Split(new char[] { ';' });
            List<int> list = new List<int>();
            for (int i = 0; i < arr.Length; ++i)
            {
                string item = arr[i];
                if (!string.IsNullOrEmpty(item))
                {
                    try
                    {
                        int val = int.Parse(item);
                        list.Add(val);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            if (list.Contains((int)type))
            {
                // List.Remove drops only the first match, so a type stored twice keeps its notice
                // after one selection.
                list.Remove((int)type);

                string newStr = string.Empty;
                for (int i = 0; i < list.Count; ++i)
                {
                    // The list is written back with a trailing semicolon after each number. For
                    // example, "3;5;" with type 3 removed becomes "5;", and removing the last
                    // entry stores an empty string.
                    newStr += list[i] + ";";
                }
                PlayerPrefs.SetString("UIShop_AvatarItems", newStr);
            }
        }
    }

    /// <summary>
    /// Reports whether both balances cover the price: enough when both do, otherwise which currency
    /// is short.
    /// </summary>
    Hola_UIDataCenter.MoneyState GetMoneyState(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        if (m_GameData.Gold >= gold && m_GameData.Crystal >= crystal)
        {
            state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        }
        else if (m_GameData.Gold < gold)
        {
            if (m_GameData.Crystal < crystal)
            {
                // When both gold and crystal are short, only the crystal shortage is reported.
                state = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
            }
            else
            {
                state = Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
            }
        }
        else if (m_GameData.Crystal < crystal)
        {
            state = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
        }
        else
        {
            state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        }
        return state;
    }   
}
