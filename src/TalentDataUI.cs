/*
 * Fills and draws one talent entry in the shop. The entry is one of two kinds, chosen by the
 * type's numeric value. Values strictly between 100 and 1000 are Talent shop entries: their max
 * level is 5, they unlock by talent points spent in the equip set, and they show no notice. All
 * other values are Evolve entries: their max level is 20, they unlock by player level, and they
 * keep a notice list in PlayerPrefs under "UIShop_EvolveItems". UpdateData fills TalentData and
 * TalentDataInfo and then calls UpdateIconShow. Register must run first, because it sets the type
 * and the index that the unlock check uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BrariVex;

public class TalentDataUI : MonoBehaviour, IDataUI
{
    public UIToggle m_buttonSelect;

    public UISprite m_iconImage;

    public UISprite m_noticeImage;

    public UISprite m_lockImage;

    public UILabel m_descText;

    public Halo_ItemSelectedEffect m_buttonSelectedEffect;

    private TalentUI talentUI;
    /// <summary>
    /// Position given by Register. CheckUnlocked turns it into a point threshold.
    /// </summary>
    private int talentIndex;

    public Talent.enTalentType TalentType
    {
        get;
        private set;
    }

    public Hola_UIDataCenter.TalentData TalentData
    {
        get;
        private set;
    }

    public Hola_UIDataCenter.TalentDataInfo TalentDataInfo
    {
        get;
        private set;
    }

    private void Awake()
    {
        this.TalentData = new Hola_UIDataCenter.TalentData();
        this.TalentDataInfo = new Hola_UIDataCenter.TalentDataInfo();
        PlaySelectedEffect(false);
    }

    public void Register(TalentUI tUI, Talent.enTalentType tType, int index)
    {
        this.talentUI = tUI;
        this.TalentType = tType;
        talentIndex = index;
    }

    public void UpdateData(ShopUITransaction transaction, EquipSetSlot slot)
    {
        Talent.TalentInfo talentInfo = null;
        DataConfig tDataConfig = transaction.TDataConfig;
        GameData tGameData = transaction.TGameData;

        bool userHave = false;
        // The talent is looked up per equip set; null means not owned, and the config is then read
        // at level 0.
        Talent tTalent = tGameData.GetTalent(slot, this.TalentType);
        if (tTalent != null)
        {
            userHave = true;
            // The config result is dereferenced below without a null check, so an entry must exist
            // for the type at this level.
            talentInfo = tDataConfig.GetTalentInfo(TalentType, tTalent.TalentLevel);
        }
        else
        {
            talentInfo = tDataConfig.GetTalentInfo(TalentType, 0);
        }

        string desc = string.Empty;

        this.TalentData.iconName = talentInfo.m_IconName;
        this.TalentData.currentLevel = userHave ? tTalent.TalentLevel : 0;
        // Exclusive bounds: 150 gives Talent, while 100 or 1000 give Evolve.
        if ((int)TalentType > 100 &&
                (int)TalentType < 1000)
        {
            this.TalentData.talentSlot = MainShopUI.ShopType.Talent;
        }
        else
        {
            this.TalentData.talentSlot = MainShopUI.ShopType.Evolve;
        }

        this.TalentData.unlockCrystal = 0;

        // Default state, drawn in blue. It stands for an available entry not at max level; the
        // branches below switch it to LOCK or OWN.
        this.TalentData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;

        if (TalentData.talentSlot == MainShopUI.ShopType.Talent)
        {
            if (!CheckUnlocked(transaction, slot))
            {
                this.TalentData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;

                string strFormat = "You must assign {0} points to unlock.";
                int line = tDataConfig.GetTalentLineNumInTree(talentInfo.m_TalentType);
                if (line >= 2)
                {
                    int should = (line - 1) * 5;
                    desc = strFormat.Replace("{0}", should.ToString());
                }
            }
            else
            {
                // Level 5 is the Talent maximum, shown as STATE_OWN.
                if (this.TalentData.currentLevel >= 5)
                {
                    this.TalentData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
                }
            }
        }
        else
        {
            if (!userHave)
            {
                // An unowned Evolve entry is locked while the player level is below its unlock
                // level, and its unlock crystal cost is recorded. If the level is reached, it
                // stays STATE_EQUIP.
                if (tGameData.Level < talentInfo.m_UnlockLevel)
                {
                    this.TalentData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
                    this.TalentData.unlockCrystal = talentInfo.m_UnlockCrystal;
                    desc = "Lv " + talentInfo.m_UnlockLevel;
                }
            }
            else
            {
                // Level 20 is the Evolve maximum.
                if (this.TalentData.currentLevel >= 20)
                {
                    this.TalentData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
                }
            }
        }

        this.TalentDataInfo.realName = talentInfo.m_Name;
        this.TalentDataInfo.currentLevel = TalentData.currentLevel;
        this.TalentDataInfo.unlockDesc = desc;
        this.TalentDataInfo.funnyDesc = talentInfo.m_FunnyDesc;
        this.TalentDataInfo.description = talentInfo.m_Introduction;
        // Picks the group of five levels to describe, clamped to groups 0 to 3. Levels 0 to 5 give
        // group 0, since (0-1)/5 truncates to 0. Level 12 gives 11/5 = 2, i.e. levels 11 to 15,
        // and level 20 gives 3.
        int index = Mathf.Clamp((TalentData.currentLevel - 1) / 5, 0, 3);

        List<string> listLvDesc = new List<string>();
        for (int i = 1; i < 6; i++)
        {
            int length = index * 5 + i;
            // This config comes from ConfigManager.Instance(), not from the transaction's
            // tDataConfig; missing levels are skipped.
            Talent.TalentInfo lvInfo = ConfigManager.Instance().GetDataConfig().GetTalentInfo(talentInfo.m_TalentType,
                    length);
            if (lvInfo != null)
            {
                listLvDesc.Add(lvInfo.m_LevelDesc);
            }
        }

        this.TalentDataInfo.listLvDesc = listLvDesc;

        this.TalentDataInfo.upgradeGold = 0;
        // Upgrade gold stays 0 when the config has no entry for the next level.
        Talent.TalentInfo upgradeInfo = tDataConfig.GetTalentInfo(this.TalentType, this.TalentData.currentLevel + 1);
        if (upgradeInfo != null)
            this.TalentDataInfo.upgradeGold = upgradeInfo.m_TalentUpgradeGold;

        if (this.TalentData.talentSlot == MainShopUI.ShopType.Talent)
        {
            this.TalentDataInfo.bShowNotice = false;
        }
        else
        {
            this.TalentDataInfo.bShowNotice = IsShowNotice();
        }

        UpdateIconShow();
    }

    public void UpdateIconShow()
    {
        Color cBlack = new Color(66.0f / 255.0f, 66.0f / 255.0f, 66.0f / 255.0f, 1.0f);
        Color cBlue = new Color(101.0f / 255.0f, 174.0f / 255.0f, 254.0f / 255.0f, 1.0f);
        Color cGreen = new Color(0.0f, 196.0f / 255.0f, 96.0f / 255.0f, 1.0f);

        // Label reads current/max, e.g. "3/5" or "12/20".
        int talentMaxLevel = (TalentData.talentSlot == MainShopUI.ShopType.Talent) ? 5 : 20;
        m_descText.text = TalentData.currentLevel + "/" + talentMaxLevel;

        m_iconImage.spriteName = this.TalentData.iconName + "-2";

        // 这里还要设置显示的状态精灵
        if (this.TalentData.talentSlot == MainShopUI.ShopType.Talent)
        {
            // Element 1 of both the activate and deactivate lists is re-sprited and moved for each
            // kind. The button needs a UIToggledObjects with at least two entries in each list,
            // and each entry needs a UISprite.
            GameObject go = m_buttonSelect.GetComponent<UIToggledObjects>().activate[1];
            go.GetComponent<UISprite>().spriteName = "pian";
            go.GetComponent<UISprite>().MakePixelPerfect();
            go.transform.localPosition = new Vector3(23.5f, -33.5f, 0);

            go = m_buttonSelect.GetComponent<UIToggledObjects>().deactivate[1];
            go.GetComponent<UISprite>().spriteName = "pian";
            go.GetComponent<UISprite>().MakePixelPerfect();
            go.transform.localPosition = new Vector3(23.5f, -33.5f, 0);
        }
        else
        {
            GameObject go = m_buttonSelect.GetComponent<UIToggledObjects>().activate[1];
            go.GetComponent<UISprite>().spriteName = "pian_big";
            go.GetComponent<UISprite>().MakePixelPerfect();
            go.transform.localPosition = new Vector3(7, -33.5f, 0);

            go = m_buttonSelect.GetComponent<UIToggledObjects>().deactivate[1];
            go.GetComponent<UISprite>().spriteName = "pian_big";
            go.GetComponent<UISprite>().MakePixelPerfect();
            go.transform.localPosition = new Vector3(7, -33.5f, 0);
        }

        // Tints every deactivate object and the icon: cBlack when locked, cBlue for STATE_EQUIP,
        // cGreen for STATE_OWN. The lock image shows only when locked.
        if (this.TalentData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            m_lockImage.gameObject.SetActive(true);
            foreach (GameObject go in m_buttonSelect.GetComponent<UIToggledObjects>().deactivate)
            {
                go.GetComponent<UISprite>().color = cBlack;
            }

            m_iconImage.color = cBlack;
        }
        else
        {
            m_lockImage.gameObject.SetActive(false);
            if (this.TalentData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
            {
                foreach (GameObject go in m_buttonSelect.GetComponent<UIToggledObjects>().deactivate)
                {
                    go.GetComponent<UISprite>().color = cBlue;
                }

                m_iconImage.color = cBlue;
            }
            else
            {
                foreach (GameObject go in m_buttonSelect.GetComponent<UIToggledObjects>().deactivate)
                {
                    go.GetComponent<UISprite>().color = cGreen;
                }

                m_iconImage.color = cGreen;
            }
        }

        m_noticeImage.gameObject.SetActive(TalentDataInfo.bShowNotice);
    }

    /// <summary>
    /// Tells whether this talent's type number is in the stored Evolve notice list. Empty pieces
    /// and pieces that fail int.Parse are skipped.
    /// </summary>
    public bool IsShowNotice()
    {
        string strNotice = PlayerPrefs.GetString("UIShop_EvolveItems", string.Empty);
        if (!string.IsNullOrEmpty(strNotice))
        {
            string[] skillIDArray = strNotice.Split(';');
            List<int> types = new List<int>();
            for (int i = 0; i < skillIDArray.Length; i++)
            {
                string strID = skillIDArray[i];
                if (!string.IsNullOrEmpty(strID))
                {
                    try
                    {
                        int idNumber = int.Parse(strID);
                        types.Add(idNumber);
                    }
                    catch (Exception) { }
                }
            }

            if (types.Contains((int)TalentType))
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Hides the notice icon at once. The stored list is rewritten only when it holds this type,
    /// with its first occurrence removed.
    /// </summary>
    public void ResetNotice()
    {
        m_noticeImage.gameObject.SetActive(false);

        string strNotice = PlayerPrefs.GetString("UIShop_EvolveItems", string.Empty);
        if (!string.IsNullOrEmpty(strNotice))
        {
            string[] skillIDArray = strNotice.Split(';');
            List<int> types = new List<int>();
            for (int i = 0; i < skillIDArray.Length; i++)
            {
                string strID = skillIDArray[i];
                if (!string.IsNullOrEmpty(strID))
                {
                    try
                    {
                        int idNumber = int.Parse(strID);
                        types.Add(idNumber);
                    }
                    catch (Exception) { }
                }
            }

            if (types.Contains((int)TalentType))
            {
                types.Remove((int)TalentType);

                // The rewrite leaves a trailing ';' and drops unparsable pieces, e.g. "205;310;"
                // with 205 removed becomes "310;".
                string strTemp = string.Empty;
                for (int i = 0; i < types.Count; i++)
                {
                    strTemp += types[i] + ";";
                }

                PlayerPrefs.SetString("UIShop_EvolveItems", strTemp);
            }
        }
    }

    /// <summary>
    /// Each block of four indices needs five more spent points: indices 0 to 3 need 0, 4 to 7 need
    /// 5, and index 9 needs 10. UpdateData only calls this for Talent-kind entries.
    /// </summary>
    public bool CheckUnlocked(ShopUITransaction transaction, EquipSetSlot slot)
    {
        int unlockTalentPoint = (talentIndex / 4) * 5;
        int userTalentPoint = transaction.TGameData.GetTalentPointSpendCount(slot);
        if (userTalentPoint >= unlockTalentPoint)
        {
            return true;
        }

        return false;
    }

    public void SetSelected()
    {
        m_buttonSelect.value = true;
    }

    public void PlaySelectedEffect(bool play)
    {
        m_buttonSelectedEffect.gameObject.SetActive(play);
    }

    /// <summary>
    /// Acts only when the toggle turns on. It tells TalentUI first and then clears the notice.
    /// </summary>
    public void Select_Talent()
    {
        if (m_buttonSelect.value)
        {
            talentUI.SelectTalent(this.TalentType);
            ResetNotice();
        }
    }
}
