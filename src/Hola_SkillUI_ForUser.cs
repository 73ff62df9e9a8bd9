/*
 * Backs the skill shop screen by turning skill config and the player's GameData into row data,
 * info panels, upgrade previews and purchase or equip actions. GetSkillData and
 * GetSkillInformation rebuild the parallel lists through UpdateSkillData and return them. The
 * index-based handlers resolve a row index to a skill type through m_skillIndexList, so a list
 * must be fetched before any of them is called. Money checks go through GetMoneyState, and most
 * changes to GameData are followed by GameApp's Save. The "NEW" badge state lives in PlayerPrefs
 * as a semicolon-separated list of skill type numbers.
 */
using UnityEngine;
using System.Collections.Generic;

using BrariVex;

public class Hola_SkillUI_ForUser : MonoBehaviour {
    
    /// <summary>
    /// Cached in Awake from the GameApp singleton, so every method below depends on Awake having
    /// run first.
    /// </summary>
    GameData m_GameData;

    /// <summary>
    /// Static, so it is shared by all instances and survives this component;
    /// UpdateAfterClickEquipButton casts it to SkillSlot to pick the equip slot, and it starts at
    /// 0.
    /// </summary>
    public static int sSkillSelectedSlot = 0;
    int m_CurSelectedIndex;

    /// <summary>
    /// m_dataList and m_infoList are filled together, one entry per skill in the same order, so an
    /// index into one matches the other.
    /// </summary>
    List<Hola_UIDataCenter.SkillData> m_dataList = new List<Hola_UIDataCenter.SkillData>();
    List<Hola_UIDataCenter.SkillDataInfo> m_infoList = new List<Hola_UIDataCenter.SkillDataInfo>();
    /// <summary>
    /// Pairs a skill type with its level, appended in the same order as the two lists above; the
    /// handlers use it to turn a UI index into a skill type.
    /// </summary>
    List<KeyValuePair<Skill.enSkillType, int> > m_skillIndexList = new List<KeyValuePair<Skill.enSkillType, int> >();

    void Awake()
    {
        m_GameData = GameApp.GetInstance().GetGameData();
    }

    void Start()
    {
        // Clears this stored key each time the component starts.
        PlayerPrefs.DeleteKey("UIShop_SkillParent");
    }

    /* 技能数据 */
    public List<Hola_UIDataCenter.SkillData> GetSkillData()
    {
        // Rebuilds the lists from current config and GameData on every call, so the returned list
        // reflects the latest purchases and equips.
        UpdateSkillData();       
        return m_dataList;
    }

    public List<Hola_UIDataCenter.SkillDataInfo> GetSkillInformation()
    {
        UpdateSkillData();
        return m_infoList;
    }

    public void SelectButton(int index)
    {
        // Clears the "NEW" flag for the chosen skill through EnterItem.
        m_CurSelectedIndex = index;

        Skill.enSkillType type = m_skillIndexList[index].Key;
        EnterItem(type);
    }

    /* 购买按钮 */
    public Hola_UIDataCenter.MoneyState OnClickBuyButton(int gold, int crystal)
    {
        // Gold and crystal are deducted only when both are covered; otherwise only the state is
        // returned for the UI to react to.
        Hola_UIDataCenter.MoneyState eState = GetMoneyState(gold, crystal);
        if (eState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
        {
            m_GameData.ReduceGold(gold);
            m_GameData.ReduceCrystal(crystal);
        }

        return eState;
    }

    /* 升级的界面显示情况 */
    public Hola_UIDataCenter.MoneyState OnClickUpdateButton(int gold, int crystal)
    {
        // Only reports whether the player can pay; nothing is deducted here.
        Hola_UIDataCenter.MoneyState eState = GetMoneyState(gold, crystal);

        return eState;
    }

    /* 解锁的界面显示情况 */
    public Hola_UIDataCenter.MoneyState OnClickUnlockButton(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState eState = GetMoneyState(gold, crystal);

        return eState;
    }

    public void OnClickYesButton()
    {
        
    }

    public void UpdateAfterClickUnlockButton(int index)
    {
        // 解锁逻辑
        Skill.enSkillType type = m_skillIndexList[index].Key;
        // The unlock price comes from the level-0 config entry for the skill, not from the caller.
        Skill.SkillInfo info = ConfigManager.Instance().GetDataConfig().GetSkillInfo(type, 0, false);
        m_GameData.BuySkill(type);

        int costGold = info.m_UnlockGold;
        int costCrystal = info.m_UnlockCrystal;

        m_GameData.ReduceGold(costGold);
        m_GameData.ReduceCrystal(costCrystal);
    }

    public void UpdateAfterClickBuyButton(int index)
    {
        Skill.enSkillType type = m_skillIndexList[index].Key;
        // After buying, the state is saved, and the purchase is reported to GameCollectionInfo
        // with player level, KD value and the skill type as an int.
        m_GameData.BuySkill(type);

        GameApp.GetInstance().Save(false);

        GameCollectionInfo.Instance().BuySkill((int)m_GameData.Level, m_GameData.GetKDValue(), (int)type);
    }

    public void OnClickUpdateOKButton(int index, int gold, int crystal)
    {
        // Money is deducted only when GetMoneyState reports enough, and the upgrade, report and
        // save follow.
        Hola_UIDataCenter.MoneyState eState = GetMoneyState(gold, crystal);
        if (eState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
        {
            m_GameData.ReduceGold(gold);
            m_GameData.ReduceCrystal(crystal);
        }

        // 由于界面그 显示一致， 所在在这里计算这个逻辑就好了
        Skill.enSkillType type = m_skillIndexList[index].Key;
        m_GameData.UpgradeSkill(type);
        GameCollectionInfo.Instance().UpgradeSkill((int)m_GameData.Level, m_GameData.GetKDValue(), (int)type);

        // 更新数据

        GameApp.GetInstance().Save(false);

        // Rebuilds the lists so the next GetSkillData call shows the new level and upgrade price.
        UpdateSkillData();
    }

    /// <summary>
    /// Builds the upgrade preview for a row by comparing the config at the owned level with the
    /// config one level higher.
    /// </summary>
    public Hola_UIDataCenter.WeaponUpdate UpdateAfterClickUpdateButton(int index)
    {
        const string symbol = " + ";

        KeyValuePair<Skill.enSkillType, int> typeandLevel = m_skillIndexList[index];
        Skill.enSkillType type = typeandLevel.Key;

        // 这里要实时抓取键值
        int nLevel = 1;
        // The owned level is read live from GameData, not from m_skillIndexList. Example: owned at
        // level 2 gives nLevel 3, so info is level 2 and newInfo is level 3; an unowned skill
        // keeps nLevel 1 and compares level 0 with level 1.
        foreach (var pair in m_GameData.GetSkills())
        {
            if (pair.Key == type)
            {
                nLevel = pair.Value + 1;
                break;
            }
        }

        Skill.SkillInfo info = ConfigManager.Instance().GetDataConfig().GetSkillInfo(type, nLevel - 1, false);
        Skill.SkillInfo newInfo = ConfigManager.Instance().GetDataConfig().GetSkillInfo(type, nLevel, false);

        Hola_UIDataCenter.WeaponUpdate tWUData = new Hola_UIDataCenter.WeaponUpdate();

        tWUData.title = string.Empty;
        tWUData.description = string.Empty;
        // The icon name is the next level's icon with "-2" appended.
        tWUData.icon = newInfo.m_IconName + "-2";
        tWUData.iconBg = "baikuang";
        tWUData.iconAndBgColor = new Color(101.0f / 255.0f, 174.0f / 255.0f, 253.0f / 255.0f, 1f);
        tWUData.iconBgOffset = Vector2.zero;
        tWUData.level = newInfo.m_Level;

        // Each value line is "label: current + gain" in colour tags, with both parts rounded to
        // one decimal. Types without a case return only the common fields, and their value strings
        // are left unassigned.
        switch (type)
        {
            case Skill.enSkillType.Skill_FragGrenade:
                tWUData.value1 = "{color:65AEFDFF}DAMAGE: ";
                tWUData.value1 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Damage, 1);
                tWUData.value1 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Damage - info.m_Damage, 1) + "{color}";

                // Grenade counts come from a per-level array indexed by level, so the array must
                // have an entry for the next level.
                int nGrenadeCountForWeapon0 = SkillFragGrenade.GetThrowGrenadeCount()[info.m_Level];
                int nGrenadeCountForWeapon1 = SkillFragGrenade.GetThrowGrenadeCount()[newInfo.m_Level];
                tWUData.value2 = "{color:65AEFDFF}GRENADES: ";
                tWUData.value2 += "{color:FFFFFFFF}" + nGrenadeCountForWeapon0;
                tWUData.value2 += "{color:00C561FF}" + symbol + (nGrenadeCountForWeapon1 - nGrenadeCountForWeapon0) + "{color}";
                break;
            case Skill.enSkillType.Skill_AutomaticFire:
                tWUData.value1 = "{color:65AEFDFF}DAMAGE: ";
                tWUData.value1 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Damage, 1);
                tWUData.value1 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Damage - info.m_Damage, 1) + "{color}";

                tWUData.value2 = "{color:65AEFDFF}HP: ";
                tWUData.value2 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Hp, 1);
                tWUData.value2 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Hp - info.m_Hp, 1)+ "{color}";
                break;
            case Skill.enSkillType.Skill_AdvancingShield:
                tWUData.value1 = "{color:65AEFDFF}SHIELD HP: ";
                tWUData.value1 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Hp, 1);
                tWUData.value1 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Hp - info.m_Hp, 1)+ "{color}";
                break;
            case Skill.enSkillType.Skill_Invisible:
                // Duration is computed rather than read from config: 3 s plus 0.5 s per level, so
                // level 2 shows 4 s, and the gain is always shown as 0.5 s.
                float nNewDuration = 3f + info.m_Level * 0.5f;
                tWUData.value1 = "{color:65AEFDFF}DURATION: ";
                tWUData.value1 += "{color:FFFFFFFF}" + System.Math.Round(nNewDuration, 1) + " s";
                tWUData.value1 += "{color:00C561FF}" + symbol + System.Math.Round(0.5, 1) + " s{color}";
                break;
            case Skill.enSkillType.Skill_Portal:
                tWUData.value1 = "{color:65AEFDFF}DURATION: ";
                tWUData.value1 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Life, 1) + " s";
                tWUData.value1 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Life - info.m_Life, 1) + " s{color}";

                tWUData.value2 = "{color:65AEFDFF}COOL DOWN: ";
                tWUData.value2 += "{color:FFFFFFFF}" + System.Math.Round(info.m_UseTimeInterval, 1) + " s";
                // Cooldown shrinks as the level rises, so the shown step is old minus new with " -
                // " instead of the plus symbol.
                tWUData.value2 += "{color:00C561FF} - " + System.Math.Round(info.m_UseTimeInterval - newInfo.m_UseTimeInterval, 1) + " s{color}";

                tWUData.value3 = "{color:65AEFDFF}HP: ";
                tWUData.value3 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Hp, 1);
                tWUData.value3 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Hp - info.m_Hp, 1) + "{color}";
                break;
            case Skill.enSkillType.Skill_MedicalStation:
                tWUData.value1 = "{color:65AEFDFF}HP: ";
                tWUData.value1 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Hp, 1);
                tWUData.value1 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Hp - info.m_Hp, 1) + "{color}";

                tWUData.value3 = "{color:65AEFDFF}DURATION: ";
                tWUData.value3 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Life, 1) + " s";
                tWUData.value3 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Life - info.m_Life, 1) + " s{color}";

                tWUData.value2 = "{color:65AEFDFF}Heal: ";
                // m_Damage is shown as a per-second heal percentage: 0.05 becomes 5%/s.
                tWUData.value2 += "{color:FFFFFFFF}" + System.Math.Round(info.m_Damage*100, 1) + "%/s";
                tWUData.value2 += "{color:00C561FF}" + symbol + System.Math.Round(newInfo.m_Damage*100 - info.m_Damage*100, 1) + "%/s";
                break;
            default:
                break;
        }

        return tWUData;
    }

    public void UpdateAfterClickEquipButton(int index)
    {
        KeyValuePair<Skill.enSkillType, int> typeandLevel = m_skillIndexList[index];
        Skill.enSkillType type = typeandLevel.Key;

        // Equips into the Normal set at the slot chosen through sSkillSelectedSlot, then saves.
        m_GameData.EquipSkill(type, (BrariVex.SkillSlot)sSkillSelectedSlot, EquipSetSlot.Normal);
        GameApp.GetInstance().Save(false);

    }

    // -------------------------------------------------------------
    void UpdateSkillData()
    {
        // Both lists are cleared so each rebuild starts empty.
        m_dataList.Clear();
        m_infoList.Clear();

        // 暂时
        List<Skill.SkillInfo> listData = new List<Skill.SkillInfo>();
        // Collects the level-0 config of every skill type except Skill_Roll and Skill_Sprint, and
        // drops types with no config.
        foreach (Skill.enSkillType type in System.Enum.GetValues(typeof(Skill.enSkillType)))
        {
            if (type == Skill.enSkillType.Skill_Roll || type == Skill.enSkillType.Skill_Sprint)
                continue;

            Skill.SkillInfo info = ConfigManager.Instance().GetDataConfig().GetSkillInfo(type, 0, false);
            if (info != null)
                listData.Add(info);
        }
        int nSkillCount = listData.Count;

        for (int i = 0; i < nSkillCount; i++)
        {
            Hola_UIDataCenter.SkillData nSkillData = new Hola_UIDataCenter.SkillData();
            Skill.SkillInfo refSkillInfo = listData[i];
            Skill.enSkillType type = refSkillInfo.m_Type;

            if (type == Skill.enSkillType.Skill_Roll || type == Skill.enSkillType.Skill_Sprint)
                continue;

            // 获取玩家里面的状态
            int stateInBag = 0;
            // If the player owns the skill, refSkillInfo is swapped for the config at the owned
            // level. stateInBag becomes 1 when owned and 2 when it is also in the Normal equipped
            // set.
            foreach (var pair in m_GameData.GetSkills())
            {
                if (pair.Key == refSkillInfo.m_Type)
                {
                    refSkillInfo = ConfigManager.Instance().GetDataConfig().GetSkillInfo(pair.Key, pair.Value, false);
                    stateInBag = 1;

                    foreach (var pair2 in m_GameData.GetEquippedSkills(EquipSetSlot.Normal))
                    {
                        if (pair2.Key == refSkillInfo.m_Type)
                        {
                            stateInBag = 2;
                            break;
                        }
                    }
                }
            }

            // 关于状态切换
            nSkillData.specialState = Hola_UIDataCenter.SpecialState.None; // 暂时不用

            // Maps the state: 2 becomes equipped, 1 becomes owned, and 0 becomes locked when the
            // unlock level is above the player level (with an "Lv N" label) or unlock otherwise.
            nSkillData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
            if (stateInBag == 2)
            {// Equipped
                nSkillData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
            }
            else if (stateInBag == 1)
            {// 已经拥有
                nSkillData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
            }
            else if (stateInBag == 0)
            {// 未解锁
                if (refSkillInfo.m_UnlockLevel > m_GameData.Level) // 战士等级解锁
                {
                    nSkillData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;

                    // 等级锁
                    nSkillData.levelText = "Lv " + refSkillInfo.m_UnlockLevel;
                }
                else
                {// 等级未锁定
                    nSkillData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
                }
            }

            nSkillData.iconName = refSkillInfo.m_IconName;

            // currentEquipNum is the 1-based position in the Normal equipped list, or 0 when not
            // equipped. Example: equipped [A, B] gives B the value 2.
            int nIndex = 0;
            for (int k = 0; k < m_GameData.GetEquippedSkills(EquipSetSlot.Normal).Count; k++)
            {
                var pair = m_GameData.GetEquippedSkills(EquipSetSlot.Normal)[k];
                if (pair.Key == type)
                {
                    nIndex = k + 1;
                    break;
                }
            }
            nSkillData.currentEquipNum = nIndex;
            	
            m_dataList.Add(nSkillData);

            // ------------------其他信息
            Hola_UIDataCenter.SkillDataInfo nSkillInfo = new Hola_UIDataCenter.SkillDataInfo();

            // 从对象读取数据
            nSkillInfo.realName = refSkillInfo.m_Name;
            nSkillInfo.currentLevel = refSkillInfo.m_Level;
            nSkillInfo.description = refSkillInfo.m_Introduction;
            nSkillInfo.starCount =  refSkillInfo.m_Level;
            nSkillInfo.costCrystal = refSkillInfo.m_BuyCrystal;
            nSkillInfo.costGold = refSkillInfo.m_BuyGold;
            nSkillInfo.unlockGold = refSkillInfo.m_UnlockGold;
            nSkillInfo.unlockCrystal = refSkillInfo.m_UnlockCrystal;

            // Level 6 is treated as the top level: below it the upgrade price is the next level's
            // buy price, and at 6 it is 0.
            if (refSkillInfo.m_Level < 6)
            {
                Skill.SkillInfo nextSkillInfo = ConfigManager.Instance().GetDataConfig().GetSkillInfo(refSkillInfo.m_Type, refSkillInfo.m_Level + 1, false);
                nSkillInfo.updateGold = nextSkillInfo.m_BuyGold;
                nSkillInfo.updateCrystal = nextSkillInfo.m_BuyCrystal;
            }
            else
            {
                nSkillInfo.updateGold = 0;
                nSkillInfo.updateCrystal = 0;
            }

            // 读取所以等级的描述
            List<string> listLevelDesc = new List<string>();
            // Collects "Lv: n desc" text for levels 1 to 6 and skips levels with no config.
            for (int k = 0; k < 6; k++)
            {
                int nLevel = k + 1;
                Skill.SkillInfo levelSkillInfo = ConfigManager.Instance().GetDataConfig().GetSkillInfo(refSkillInfo.m_Type, nLevel, false);
                if (levelSkillInfo != null)
                {
                    string strLevelDesc = "Lv: " + nLevel + " " + levelSkillInfo.m_LevelDesc;
                    listLevelDesc.Add(strLevelDesc);
                }
            }

            nSkillInfo.listLevelDesc = listLevelDesc;
            nSkillInfo.bShowNotice = IsShowNotice(refSkillInfo.m_Type);

            m_infoList.Add(nSkillInfo);

            // Records the type and the level that was resolved above for this row.
            m_skillIndexList.Add(new KeyValuePair<Skill.enSkillType, int>(refSkillInfo.m_Type, refSkillInfo.m_Level));
        }
    }

    //判断显示NEW
    public bool IsShowNotice(Skill.enSkillType type)
    {
        // The stored value is semicolon-separated ints, such as "3;7;". Entries that are empty or
        // fail to parse are skipped, and the result is true if the type's int value is present.
        string sItems = PlayerPrefs.GetString("UIShop_SkillItems", string.Empty);
        if (string.IsNullOrEmpty(sItems) == false)
        {
            string[] itemStrings = sItems.Split(';');
            List<int> itemList = new List<int>();
            for (int i = 0; i < itemStrings.Length; i++)
            {
                string string4Weapon = itemStrings[i];
                if (string.IsNullOrEmpty(string4Weapon) == false)
                {
                    try
                    {
                        int value = int.Parse(string4Weapon);
                        itemList.Add(value);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            if (itemList.Contains((int)type))
            {
                return true;
            }
        }
        return false;
    }

    //进入了该界面
    public void EnterItem(Skill.enSkillType type)
    {
        // Removes the type from the same PlayerPrefs list and writes it back with a ";" after each
        // entry. Example: "3;7;" with type 3 becomes "7;". Nothing is written when the list is
        // empty or does not contain the type.
        string sItems = PlayerPrefs.GetString("UIShop_SkillItems", string.Empty);
        if (string.IsNullOrEmpty(sItems) == false)
        {
            string[] itemStrings = sItems.Split(';');
            List<int> itemList = new List<int>();
            for (int i = 0; i < itemStrings.Length; i++)
            {
                string string4Weapon = itemStrings[i];
                if (string.IsNullOrEmpty(string4Weapon) == false)
                {
                    try
                    {
                        int value = int.Parse(string4Weapon);
                        itemList.Add(value);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            if (itemList.Contains((int)type))
            {
                itemList.Remove((int)type);
                string newItemStr = string.Empty;
                for (int i = 0; i < itemList.Count; i++)
                {
                    newItemStr += itemList[i] + ";";
                }
                PlayerPrefs.SetString("UIShop_SkillItems", newItemStr);
            }
        }
    }

    // ------------------------
    private Hola_UIDataCenter.MoneyState GetMoneyState(int gold, int crystal)
    {
        Hola_UIDataCenter.MoneyState eState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        // Returns STATE_LACKGOLD only when gold is short and crystal is covered, and
        // STATE_LACKCRYSTAL when gold is covered and crystal is short. Example: Gold 100 and
        // Crystal 5 against a cost of (150, 3) gives STATE_LACKGOLD.
        if (m_GameData.Gold >= gold && m_GameData.Crystal >= crystal)
        {
            eState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        }
        else if (m_GameData.Gold < gold)
        {
            if (m_GameData.Crystal < crystal)
            {
                // 默认
            }
            else
            {
                eState = Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
            }
        }
        else if (m_GameData.Crystal < crystal)
        {
            eState = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
        }
        else
        {
            eState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
        }

        return eState;
    }
}
