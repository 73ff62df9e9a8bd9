/*
 * Backs a talent screen by reading and spending the player's talent points, gold and crystal in
 * the shared game data, and by building the row lists the screen displays. The static
 * sTalentSelectedSlot chooses which range of talent types is listed and which lock rule applies.
 * UpdateTalentData refills three parallel lists, so index i in each refers to the same talent. The
 * selection, upgrade and unlock methods index m_talentIndexList, so GetInnateData or
 * GetInnateInformation must have run first. Each purchase has a check method built on
 * GetMoneyState and a matching UpdateAfter or Yes method that deducts, changes the data and saves.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;
using System;

public class Hola_InnateUI_ForUser : MonoBehaviour {

    GameData m_GameData;
    /// <summary>
    /// Crystal cost of a talent reset; GetCurrentBuyPointCrystalPrice also uses this value as both
    /// its step and its threshold.
    /// </summary>
    const int ResetPointCrystalPrice = 10;
    /// <summary>
    /// Cap on purchased talent points, which CanBuyPoint and GetBoughtPointCount compare
    /// BoughtTalentPoint against.
    /// </summary>
    public const int m_cntMaxBuyPointCount = 8;

    /// <summary>
    /// Row index from the last SelectButton call; OnClickUnlockYesButton uses it to pick the talent
    /// to unlock.
    /// </summary>
    int m_CurSelectedIndex;

    List<Hola_UIDataCenter.TalentData> m_dataList = new List<Hola_UIDataCenter.TalentData>();

    List<Hola_UIDataCenter.TalentDataInfo> m_infoList = new List<Hola_UIDataCenter.TalentDataInfo>();

    /// <summary>
    /// Talent type of each row, kept in the same order as m_dataList and m_infoList.
    /// </summary>
    List<Talent.enTalentType> m_talentIndexList = new List<Talent.enTalentType>();


    /// <summary>
    /// Shared by every instance: 0 lists talent types below 1000, and 1 lists types from 1000
    /// through 5000.
    /// </summary>
    public static int sTalentSelectedSlot = 0;



    // Use this for initialization
    void Awake()
    {
        // Caches the game data in Awake, so it is set before Start or any button handler reads it.
        m_GameData = GameApp.GetInstance().GetGameData();
    }

    void Start()
    {
        
        // Clears the stored PlayerPrefs key that matches the slot being opened.
        if (sTalentSelectedSlot == 0)
            PlayerPrefs.DeleteKey("UIShop_Talent");
        else
            PlayerPrefs.DeleteKey("UIShop_Evolve");
    }
           

    // Update is called once per frame
    void Update () {
	
	}

    public int GetInnatePoint()
    {
        // Available points are the points owned minus those spent in the Normal set, floored at 0
        // so an overspend shows 0.
        int point = m_GameData.GetTalentPointTotalCount() - m_GameData.GetTalentPointSpendCount(EquipSetSlot.Normal);

        point = Mathf.Max(0, point);

        return point;
    }
   
    public List<Hola_UIDataCenter.TalentData> GetInnateData()
    {
        // Rebuilds all three lists on each call, so the returned list reflects the current game
        // data.
        UpdateTalentData();
        
        return m_dataList;
    }

    public List<Hola_UIDataCenter.TalentDataInfo> GetInnateInformation()
    {
        UpdateTalentData();

        return m_infoList;
    }

    public void SelectButton(int index)
    {
        // Kept for OnClickUnlockYesButton; EnterItem also drops this type from the stored notice
        // list.
        m_CurSelectedIndex = index;

        Talent.enTalentType type = m_talentIndexList[index];
        EnterItem(type);
    }

    public void OnClickYesButton()
    {
    }

    public Hola_UIDataCenter.PointState OnClickUpgradeButton(int point)
    {
        Hola_UIDataCenter.PointState state = Hola_UIDataCenter.PointState.STATE_LACK;
        // Enough when the available points cover the cost: 3 available with cost 3 gives
        // STATE_ENOUGH, and cost 4 gives STATE_LACK.
        if (GetInnatePoint() >= point)
            state = Hola_UIDataCenter.PointState.STATE_ENOUGH;

        return state;
    }

    public Hola_UIDataCenter.MoneyState OnClickUpgradeButton_SpecialTalent(int gold)
    {
        // Only gold is checked, because the crystal cost is passed as 0.
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, 0);
      

        return state;
    }

    public void UpdateAfterClickUpgradeButton(int index)
    {
        Talent.enTalentType type = m_talentIndexList[index];
        // No point check happens here; OnClickUpgradeButton is the matching check.
        m_GameData.LearnTalent(type, EquipSetSlot.Normal);

        GameApp.GetInstance().Save(false);
    }

    public void UpdateAfterClickUpgradeButton_SpecialTalent(int index, int gold)
    {
        // Gold is deducted before the talent is learned and before the save, so one save holds
        // both changes; funds are not rechecked here.
        m_GameData.ReduceGold(gold);

        Talent.enTalentType type = m_talentIndexList[index];
        m_GameData.LearnTalent(type, EquipSetSlot.Normal);

        GameApp.GetInstance().Save(false);

        // Recorded after saving, with the player's level, the GetKDValue result and the talent
        // type number.
        GameCollectionInfo.Instance().UpgradeEvolve((int)m_GameData.Level, m_GameData.GetKDValue(), (int)type);
    }

    public Hola_UIDataCenter.MoneyState OnClickBuyPointButton(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, crystal);

        return state;      
    }

    public void UpdateAfterClickBuyPointYesButton(int gold, int crystal)
    {
        // Funds are checked again at confirm time, so nothing changes if they dropped after
        // OnClickBuyPointButton.
        Hola_UIDataCenter.MoneyState state = GetMoneyState(gold, crystal);

        if (state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
        {
            // Only the crystal amount is deducted, and each confirm adds one point.
            m_GameData.ReduceCrystal(crystal);
            m_GameData.BuyTalentPoint(1);
            GameApp.GetInstance().Save(false);

            GameCollectionInfo.Instance().BuyTalentPoint((int)m_GameData.Level, m_GameData.GetKDValue());
        }
    }

    public Hola_UIDataCenter.MoneyState OnClickResetPointButton()
    {
        // A reset is priced only in crystal.
        Hola_UIDataCenter.MoneyState state = GetMoneyState(0, ResetPointCrystalPrice);

        return state;      
    }

    public void UpdateAfterClickResetButton()
    {
        // Deducts without a recheck; OnClickResetPointButton is the matching check. The Normal set
        // is reset, then the data is saved and recorded.
        m_GameData.ReduceCrystal(ResetPointCrystalPrice);
        m_GameData.ResetNormalTalents(EquipSetSlot.Normal);
        GameApp.GetInstance().Save(false);

        GameCollectionInfo.Instance().ResetTalentPoints((int)m_GameData.Level, m_GameData.GetKDValue());
    }

    void UpdateTalentData()
    {
        // All three lists are cleared together so their indices stay aligned.
        m_dataList.Clear();
        m_infoList.Clear();
        m_talentIndexList.Clear();

        List<Talent.TalentInfo> talentConfigList = new List<Talent.TalentInfo>();

        // Walks the enum values in order; rows appear in that order, and the slot-0 lock rule
        // below depends on each row's position.
        foreach (Talent.enTalentType talentType in System.Enum.GetValues(typeof(Talent.enTalentType)))
        {
            // Slot 0 keeps types below 1000, slot 1 keeps types 1000 through 5000, and any other
            // slot value keeps every type.
            if (sTalentSelectedSlot == 0)
            {
                if ((int)talentType >= 1000)
                {
                    continue;
                }
            }
            else if (sTalentSelectedSlot == 1)
            {
                if ((int)talentType < 1000)
                {
                    continue;
                }

                if ((int)talentType >= 5001)
                {
                    continue;
                }
            }
            
            // Starts from the level 1 config; an equipped talent replaces it with the config for
            // its own level when one exists.
            Talent.TalentInfo talentInfo = ConfigManager.Instance().GetDataConfig().GetTalentInfo(talentType, 1);
            bool bFind = false;
            foreach (Talent talent in m_GameData.GetEquippedTalents(EquipSetSlot.Normal))
            {
                if (talent.TalentType == talentType)
                {
                    Talent.TalentInfo t = ConfigManager.Instance().GetDataConfig().GetTalentInfo(talentType, talent.TalentLevel);
                    if (t != null)
                        talentInfo = t;

                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                int integer2 = 1;
                Talent.TalentInfo talentInfo2 = ConfigManager.Instance().GetDataConfig().GetTalentInfo(talentType, integer2);
                if (talentInfo2 != null)
                    talentInfo = talentInfo2;
            }
                
            talentConfigList.Add(talentInfo);
        }

         // Points spent in the Normal set decide which slot-0 rows are unlocked.
         int level = m_GameData.GetTalentPointSpendCount(EquipSetSlot.Normal);
       
        for (int i = 0; i < talentConfigList.Count; i++)
        {
            Talent.TalentInfo talentInfo = talentConfigList[i];
         
            Hola_UIDataCenter.TalentData data = new Hola_UIDataCenter.TalentData();
            data.iconName = talentInfo.m_IconName;          
            data.currentLevel = 0;
            data.unlockCrystal = 0;
            bool isEquipped = false;
            // Talents that are not equipped keep level 0.
            foreach (Talent talent in m_GameData.GetEquippedTalents(EquipSetSlot.Normal))
            {
                if (talent.TalentType == talentInfo.m_TalentType)
                {
                    isEquipped = true;
                    data.currentLevel = talent.TalentLevel;
                    break;
                }
            }      

            string supplyDesc = string.Empty;

            data.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;

            if (sTalentSelectedSlot == 0)
            {
                // Slot 0 unlocks rows in groups of four, each group needing five more spent
                // points. Rows 0–3 need 0 points, rows 4–7 need 5 and rows 8–11 need 10, so row 9
                // with 7 points spent is locked.
                int group = (i / 4) * 5;
                if (level < group)
                {
                    data.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;

                    string tpl = "You must assign {0} points to unlock.";

                    int line = ConfigManager.Instance().GetDataConfig().GetTalentLineNumInTree(talentInfo.m_TalentType);

                    if (line >= 2)
                    {
                        int num = (line - 1) * 5;

                        supplyDesc = tpl.Replace("{0}", num.ToString());
                    }


                }
            }
            else if (sTalentSelectedSlot == 1)
            {
                // Slot 1 locks a talent only when it is not equipped and the player's level is
                // below its unlock level; the row then shows the crystal price and the required
                // level.
                bool needUnlock = (!isEquipped) && ((long)m_GameData.Level < talentInfo.m_UnlockLevel);

                if (needUnlock)
                {
                    data.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;

                    data.unlockCrystal = talentInfo.m_UnlockCrystal;
                    supplyDesc = "Lv " + talentInfo.m_UnlockLevel;
                }

            }        
            

            m_dataList.Add(data);          

            Hola_UIDataCenter.TalentDataInfo info = new Hola_UIDataCenter.TalentDataInfo();

            info.realName = talentInfo.m_Name;
            info.currentLevel = data.currentLevel;
            info.unlockDesc = supplyDesc; 
            info.funnyDesc = talentInfo.m_FunnyDesc;
            info.description = talentInfo.m_Introduction;


            // Chooses which block of five levels to describe. Integer division truncates toward
            // zero, so level 0 and levels 1–5 give block 0, levels 6–10 give block 1, and 16 or
            // more clamp to 3; level 7 therefore lists levels 6 to 10.
            int group0 = Mathf.Clamp((info.currentLevel - 1) / 5, 0, 3);

            List<string> listLvDesc = new List<string>();
            for (int j = 1; j < 6; j++)
            {
                int level0 = group0 * 5 + j;
                Talent.TalentInfo t = ConfigManager.Instance().GetDataConfig().GetTalentInfo(talentInfo.m_TalentType, level0);
                // Levels with no config are skipped, so the list can hold fewer than five entries.
                if (t != null)
                {
                    listLvDesc.Add(t.m_LevelDesc);
                }
            }
            info.listLvDesc = listLvDesc;

            // Notices apply only outside slot 0 and come from the PlayerPrefs list that
            // IsShowNotice reads.
            if (sTalentSelectedSlot == 0)
            {
                info.bShowNotice = false;
            }
            else
            {
                info.bShowNotice = IsShowNotice(talentInfo.m_TalentType);
            }

            m_infoList.Add(info);

            m_talentIndexList.Add(talentInfo.m_TalentType);

        }//for       
       


    }

    public int GetResetPointCrystalPrice()
    {
        return ResetPointCrystalPrice;
    }

    public Hola_UIDataCenter.MoneyState GetUnlockCrystalState(int crystal)
    {
        Hola_UIDataCenter.MoneyState state = GetMoneyState(0, crystal);

        return state;
    }

    public void OnClickUnlockYesButton()
    {
        Talent.enTalentType type = m_talentIndexList[m_CurSelectedIndex];
        // The unlock price comes from the selected talent's level 0 config and is deducted without
        // a recheck; GetUnlockCrystalState is the matching check.
        Talent.TalentInfo info0 = ConfigManager.Instance().GetDataConfig().GetTalentInfo(type, 0);
        int crystal = info0.m_UnlockCrystal;

        m_GameData.ReduceCrystal(crystal);

        m_GameData.UnlockSpecialTalent(type);
        GameApp.GetInstance().Save(false);

        // Rebuilds the lists so the unlocked row shows its new state.
        UpdateTalentData();
    }

    public void GetCurrentSpecialTalentUpgradePrice(int index, ref int gold)
    {
        Talent.enTalentType type = m_talentIndexList[index];

        // Prices the next level: an equipped talent at level 3 is priced at level 4, and a talent
        // that is not equipped is priced at level 1.
        int level = 1;
        foreach (Talent talent in m_GameData.GetEquippedTalents(EquipSetSlot.Normal))
        {
            if (talent.TalentType == type)
            {
                int internalPreLevel = talent.TalentLevel;
                level = 1 + internalPreLevel;

                break;
            }
        }

        // Stays 0 when no config exists for that level.
        gold = 0;
        Talent.TalentInfo t = ConfigManager.Instance().GetDataConfig().GetTalentInfo(type, level);
        if (t != null)
            gold = t.m_TalentUpgradeGold;


    }

    public int GetBoughtPointCount()
    {
        // Shown as at most 8, even when BoughtTalentPoint is larger.
        if (m_GameData.BoughtTalentPoint > m_cntMaxBuyPointCount)
            return m_cntMaxBuyPointCount;
        else
            return m_GameData.BoughtTalentPoint;
    }

    public bool CanBuyPoint()
    {
        if (m_GameData.BoughtTalentPoint < m_cntMaxBuyPointCount)
            return true;
        else
            return false;
    }

    public int GetCurrentBuyPointCrystalPrice()
    {
        // Below 10 purchases the price is 10 plus 10 per point already bought, so 0 bought costs
        // 10 and 3 bought costs 40. From 10 bought, the 1000 default remains.
        int price = 1000;
        if (m_GameData.BoughtTalentPoint < ResetPointCrystalPrice)
            price = ResetPointCrystalPrice + m_GameData.BoughtTalentPoint * ResetPointCrystalPrice;
        else if (m_GameData.BoughtTalentPoint < m_cntMaxBuyPointCount)
            price = 100 + (m_GameData.BoughtTalentPoint - 9)*50;

        return price;
    }

    public bool IsShowNotice(Talent.enTalentType type)
    {
       // The key holds type numbers separated by ';'; a missing or empty value means no notices.
       string local = PlayerPrefs.GetString("UIShop_EvolveItems", string.Empty);
        if (!string.IsNullOrEmpty(local))
        {
            string[] strs = local.Split(new char[] { ';' });

            List<int> itemList = new List<int>();

            for(int i = 0; i < strs.Length; i++)
            {
                string item = strs[i];

                if (!string.IsNullOrEmpty(item))
                {
                    // Entries that are not valid integers are skipped instead of ending the parse.
                    try
                    {
                        int t = int.Parse(item);
                        itemList.Add(t);
                    }
                    catch (Exception)
                    {

                    }
                }
            }


            if(itemList.Contains((int)type))
            {
                
                return true;
            }
        }

        return false;

      
    }
    public void EnterItem(Talent.enTalentType type)
    {
        string local = PlayerPrefs.GetString("UIShop_EvolveItems", string.Empty);
        if (!string.IsNullOrEmpty(local))
        {
            string[] strs = local.Split(new char[] { ';' });

            List<int> itemList = new List<int>();

            for (int i = 0; i < strs.Length; i++)
            {
                string item = strs[i];

                if (!string.IsNullOrEmpty(item))
                {
                    try
                    {
                        int t = int.Parse(item);
                        itemList.Add(t);
                    }
                    catch (Exception)
                    {

                    }
                }
            }


            // The key is rewritten only when the type is present, with each remaining number
            // followed by ';', so '3;7;' with 3 removed becomes '7;'. List.Remove drops only the
            // first match.
            if (itemList.Contains((int)type))
            {
                itemList.Remove((int)type);

                string newStrs = string.Empty;
                for (int i = 0; i < itemList.Count; i++ )
                {
                    newStrs += itemList[i] + ";";
                }

                PlayerPrefs.SetString("UIShop_EvolveItems", newStrs);
            }
        }
    }

    Hola_UIDataCenter.MoneyState GetMoneyState(int gold, int crystal)
    {
        // Starts as enough. Short on gold with enough crystal gives STATE_LACKGOLD, and enough
        // gold with short crystal gives STATE_LACKCRYSTAL.
        Hola_UIDataCenter.MoneyState state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;

        if (m_GameData.Gold >= gold && m_GameData.Crystal >= crystal)
        {
            state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        }
        else if (m_GameData.Gold < gold)
        {
            if (m_GameData.Crystal < crystal)
            {
            }
            else
                state = Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
        }
        else if (m_GameData.Crystal < crystal)
        {
            state = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
        }
        else
            state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;




        return state;
    }







}
