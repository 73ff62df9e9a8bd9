/*
 * Fills and draws one skill entry in the shop. UpdateData reads the skill's config from the
 * transaction's DataConfig and the player's ownership and equip status from its GameData. It fills
 * SkillData (state, icon, equip number) and SkillDataInfo (name, costs, per-level descriptions),
 * then calls UpdateIconShow to set the widgets. Register must run before UpdateData, because
 * SkillType picks every lookup. A "new" notice is kept in PlayerPrefs as semicolon-separated type
 * numbers. IsShowNotice reads that list, and ResetNotice, run by Select_Skill after the selection
 * reaches SkillUI, removes this skill from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BrariVex;

public class SkillDataUI : MonoBehaviour, IDataUI
{
    public UILabel m_levelText;

    public UILabel m_equipNumText;

    public PriceUI m_price;

    public UIToggle m_buttonLocked;

    public UIToggle m_buttonUnlocked;

    public UISprite m_iconImage;

    public UISprite m_iconImageBg;

    public UISprite m_noticeImage;

    public UISprite m_stateImage;

    public Halo_ItemSelectedEffect m_buttonSelectedEffect;

    /// <summary>
    /// Set by Register, and called by Select_Skill to report a selection.
    /// </summary>
    private SkillUI skillUI;

    /// <summary>
    /// Equip set last passed to UpdateData; UpdateIconShow uses it to decide whether to print the
    /// equip number.
    /// </summary>
    private EquipSetSlot slot_;

    public Skill.enSkillType SkillType
    {
        get;
        private set;
    }

    public Hola_UIDataCenter.SkillData SkillData
    {
        get;
        private set;
    }

    public Hola_UIDataCenter.SkillDataInfo SkillDataInfo
    {
        get;
        private set;
    }

    private void Awake()
    {
        // Both data holders are created here so UpdateData can fill their fields in place; the
        // same objects are reused on every refresh.
        this.SkillData = new Hola_UIDataCenter.SkillData();
        this.SkillDataInfo = new Hola_UIDataCenter.SkillDataInfo();
        this.PlaySelectedEffect(false);
    }

    public void Register(SkillUI sUI, Skill.enSkillType sType)
    {
        this.skillUI = sUI;
        SkillType = sType;
    }

    public void UpdateData(ShopUITransaction transaction, EquipSetSlot slot)
    {
        Skill.SkillInfo skillInfo = null;
        DataConfig tDataConfig = transaction.TDataConfig;
        GameData tGameData = transaction.TGameData;

        // Ownership code used to pick the state below: 0 not owned, 1 owned, 2 equipped in the
        // given equip set.
        int userLevel = 0;
        int userSkillLevel = 0;
        // Stays -1 unless the skill is equipped; otherwise it is the equipped SkillSlot's numeric
        // value plus one, so a slot valued 0 shows as 1.
        int equipSlot = -1;

        if (tGameData.ContainsSkill(this.SkillType))
        {
            userLevel = 1;
            // Scans every pair and keeps the last match; if none matches, the level stays 0.
            foreach (KeyValuePair<Skill.enSkillType, int> pair in tGameData.GetSkills())
            {
                if (pair.Key == this.SkillType)
                {
                    userSkillLevel = pair.Value;
                }
            }

            SkillSlot skSlot = SkillSlot.First;
            // CheckEquippedSkill writes the slot holding the skill into skSlot through ref; the
            // SkillSlot.First start value is only an initial value.
            if (tGameData.GetEquipSet(slot).CheckEquippedSkill(this.SkillType, ref skSlot))
            {
                userLevel = 2;
                equipSlot = (int)(skSlot) + 1;
            }
        }

        // Unowned skills are looked up at level 0. The result is dereferenced with no null check,
        // so the config must have an entry for this type and level.
        skillInfo = tDataConfig.GetSkillInfo(this.SkillType, userSkillLevel, false);

        this.SkillData.type = this.SkillType;
        this.SkillData.iconName = skillInfo.m_IconName;
        this.SkillData.currentEquipNum = equipSlot;
        this.SkillData.specialState = Hola_UIDataCenter.SpecialState.None;

        // Default state. Only the not-owned branch with its unlock level reached keeps it.
        this.SkillData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;

        if (userLevel == 2)
        {
            this.SkillData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
        }

        else if (userLevel == 1)
        {
            this.SkillData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
        }

        else if (userLevel == 0)
        {
            // Locks when the skill's unlock level is above the player level, e.g. unlock level 10
            // and player level 8 give STATE_LOCK with "Lv 10". levelText is only written here, and
            // only the locked state shows it.
            if (skillInfo.m_UnlockLevel > tGameData.Level)
            {
                this.SkillData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
                this.SkillData.levelText = "Lv " + skillInfo.m_UnlockLevel;
            }
            else
            {
                this.SkillData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
            }
        }

        this.SkillDataInfo.realName = skillInfo.m_Name;
        this.SkillDataInfo.currentLevel = skillInfo.m_Level;
        this.SkillDataInfo.description = skillInfo.m_Introduction;
        // Stars equal the skill level.
        this.SkillDataInfo.starCount = skillInfo.m_Level;
        this.SkillDataInfo.costCrystal = skillInfo.m_BuyCrystal;
        this.SkillDataInfo.costGold = skillInfo.m_BuyGold;
        this.SkillDataInfo.costObsidian = skillInfo.m_BuyObsidian;
        this.SkillDataInfo.unlockGold = skillInfo.m_UnlockGold;
        this.SkillDataInfo.unlockCrystal = skillInfo.m_UnlockCrystal;
        // Upgrade costs stay 0 at level 6 and above; below that they come from the next level's
        // buy prices.
        this.SkillDataInfo.updateGold = 0;
        this.SkillDataInfo.updateCrystal = 0;
        this.SkillDataInfo.updateObsidian = 0;
        if (skillInfo.m_Level < 6)
        {
            // Not null-checked, so every type with a level under 6 needs a level+1 config entry.
            Skill.SkillInfo updateSkillInfo = tDataConfig.GetSkillInfo(skillInfo.m_Type, skillInfo.m_Level + 1, false);
            this.SkillDataInfo.updateGold = updateSkillInfo.m_BuyGold;
            this.SkillDataInfo.updateCrystal = updateSkillInfo.m_BuyCrystal;
            this.SkillDataInfo.updateObsidian = updateSkillInfo.m_BuyObsidian;
        }
        
        // Builds up to six lines, "Lv: 1 ..." to "Lv: 6 ...", one per level, and skips levels the
        // config lacks.
        List<string> listLevelDesc = new List<string>();
        for (int i = 0; i < 6; i++)
        { 
            int level = i + 1;
            Skill.SkillInfo levelSkillInfo = tDataConfig.GetSkillInfo(skillInfo.m_Type, level, false);
            if (levelSkillInfo != null)
            {
                string strLevel = "Lv: " + level + " " + levelSkillInfo.m_LevelDesc;
                listLevelDesc.Add(strLevel);
            }
        }

        this.SkillDataInfo.listLevelDesc = listLevelDesc;

        this.SkillDataInfo.bShowNotice = IsShowNotice();

        slot_ = slot;

        UpdateIconShow();
    }

    public void UpdateIconShow()
    {
        // Tints: cBlue is the default and cBlack marks a locked skill.
        Color cBlack = new Color(66.0f / 255.0f, 66.0f / 255.0f, 66.0f / 255.0f, 1.0f);
        Color cBlue = new Color(101.0f / 255.0f, 174.0f / 255.0f, 254.0f / 255.0f, 1.0f);

        // The sprite name is the config icon name with "-2" appended.
        m_iconImage.spriteName = this.SkillData.iconName + "-2";
        m_iconImage.color = cBlue;
        m_iconImageBg.color = cBlue;

        m_noticeImage.gameObject.SetActive(SkillDataInfo.bShowNotice);

        switch (this.SkillData.currentState)
        {
            case Hola_UIDataCenter.CommonState.STATE_LOCK:
                m_buttonLocked.gameObject.SetActive(true);
                m_buttonUnlocked.gameObject.SetActive(false);
                m_levelText.text = this.SkillData.levelText;
                m_stateImage.spriteName = "LOCKED";
                m_equipNumText.gameObject.SetActive(false);
                m_iconImage.color = cBlack;
                m_iconImageBg.color = cBlack;
                break;

            case Hola_UIDataCenter.CommonState.STATE_UNLOCK:

                m_buttonLocked.gameObject.SetActive(false);
                m_buttonUnlocked.gameObject.SetActive(true);
                m_stateImage.spriteName = string.Empty;
                m_equipNumText.gameObject.SetActive(false);
                // Shows the first nonzero cost in the order gold, crystal, obsidian. If all are 0,
                // m_price is left as it was.
                if (SkillDataInfo.costGold > 0)
                {
                    m_price.SetPrice("JB", "X " + SkillDataInfo.costGold);
                }
                else if (SkillDataInfo.costCrystal > 0)
                {
                    m_price.SetPrice("SJ", "X " + SkillDataInfo.costCrystal);
                }
                else if (SkillDataInfo.costObsidian > 0)
                {
                    m_price.SetPrice("HYS", "X " + SkillDataInfo.costObsidian);
                }

                break;

            case Hola_UIDataCenter.CommonState.STATE_OWN:

                m_buttonLocked.gameObject.SetActive(false);
                m_buttonUnlocked.gameObject.SetActive(true);
                m_stateImage.spriteName = "OWNED";
                m_equipNumText.gameObject.SetActive(false);
                m_price.Reset();
                break;

            case Hola_UIDataCenter.CommonState.STATE_EQUIP:

                m_buttonLocked.gameObject.SetActive(false);
                m_buttonUnlocked.gameObject.SetActive(true);
                m_stateImage.spriteName = "EQUIPPED";

                m_equipNumText.gameObject.SetActive(true);
                // The slot number is shown only for the Normal equip set. Other sets show the
                // equipped badge with an empty label.
                m_equipNumText.text = ((int) slot_ == (int) EquipSetSlot.Normal
                    ? this.SkillData.currentEquipNum.ToString()
                    : string.Empty);

                m_price.Reset();
                break;
        }
    }

    /// <summary>
    /// Tells whether this skill's type number appears in the stored notice list. For example,
    /// "3;7;" splits into "3", "7" and "", and the empty piece is skipped. Pieces that fail
    /// int.Parse are ignored by the empty catch.
    /// </summary>
    public bool IsShowNotice()
    {
        string strNotice = PlayerPrefs.GetString("UIShop_SkillItems", string.Empty);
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

            if (types.Contains((int) SkillType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hides the notice icon at once. The stored list is rewritten only if it holds this skill's
    /// type.
    /// </summary>
    public void ResetNotice()
    {
        m_noticeImage.gameObject.SetActive(false);

        string strNotice = PlayerPrefs.GetString("UIShop_SkillItems", string.Empty);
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

            if (types.Contains((int)SkillType))
            {
                // List.Remove drops only the first occurrence of the value.
                types.Remove((int)SkillType);

                // The rewrite leaves a trailing ';' and drops unparsable pieces, e.g. "3;7;x;"
                // with 3 removed becomes "7;".
                string strTemp = string.Empty;
                for (int i = 0; i < types.Count; i++)
                {
                    strTemp += types[i] + ";";
                }

                PlayerPrefs.SetString("UIShop_SkillItems", strTemp);
            }
        }
    }

    public void SetSelected()
    {
        // Checks activeInHierarchy, so nothing is set while the entry itself is inactive. It turns
        // on whichever toggle UpdateIconShow left visible.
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
    /// Acts only when the visible toggle's value is true, so a toggle switching off does not
    /// reselect. The notice is cleared after SkillUI is told.
    /// </summary>
    public void Select_Skill()
    {
        if (m_buttonLocked.gameObject.activeSelf)
        {
            if (m_buttonLocked.value)
            {
                skillUI.SelectSkill(SkillType);
                ResetNotice();
            }
        }
        else if (m_buttonUnlocked.gameObject.activeSelf)
        {
            if (m_buttonUnlocked.value)
            {
                skillUI.SelectSkill(SkillType);
                ResetNotice();
            }
        }
    }
}
