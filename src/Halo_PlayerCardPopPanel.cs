/*
 * Shows a popup profile card for a player, all taken from a GameData passed to Init. The card has
 * a rotatable 3D model, name, level, kill, win and K/D numbers, a country image, avatar stars,
 * three weapon slots with stars, skill icons and a scroll list of talents at their highest level.
 * Init gathers and de-duplicates the data, binds the drag and quit handlers by method name, and
 * passes each part to its Set method. Each Set method first clears or resets its widgets before
 * filling them, so a later call overwrites what an earlier one showed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Halo_PlayerCardPopPanel : CommonModule_PopPanel
{
    public PlayerUIShow m_PlayerUIShow;
    public Halo_TUIMove     m_UIShowMove;

    public TUILabel m_NameText;
    public TUILabel m_LevelText;
    public TUILabel m_KillsText;
    public TUILabel m_WinsText;
    public TUILabel m_KDText;
    public TUIMeshSprite m_CountryImage;
    /// <summary>
    /// Avatar level stars. The first filled images use the "wupindengji-1" sprite and the rest use
    /// "wupindengji-2".
    /// </summary>
    public TUIMeshSprite[] m_StarImages;
    public TUIMeshSprite[] m_WeaponItems;
    public TUIMeshSprite[] m_Weapon1StarList;
    public TUIMeshSprite[] m_Weapon2StarList;
    public TUIMeshSprite[] m_Weapon3StarList;
    public TUIButtonClick m_QuitButton;
    
    public Hola_LeftScrollUI m_skillScroll;
    public TUIRect         m_talentListRect;
    public TUIScrollList   m_talentDataList;
    public Halo_TalentDataItemUI m_talentDataItemUI;
    public TUIControl m_talentDataLine;
    /// <summary>
    /// Talent icons per row in the list. Rows are built in SetTalents.
    /// </summary>
    private const int m_TalentCountPerRow = 3;

    public TUIMeshSprite[] m_SkillItems;
    public TUIMeshSprite[] m_SkillItemsBg;

    public override void Start()
    {
        base.Start();
    }

    void Update()
    {

    }

    public void Init(BrariVex.GameData gameData)
    {
        // If the current slot has no avatar, the model falls back to the Normal slot. Weapons,
        // skills and talents below still read CurrentEquipSlot.
        BrariVex.EquipSetSlot slot = gameData.CurrentEquipSlot;
        BrariVex.Avatar.AvatarType avatar = gameData.GetEquippedAvatar(gameData.CurrentEquipSlot);
        if (avatar == BrariVex.Avatar.AvatarType.AvatarType_None)
        {
            slot = BrariVex.EquipSetSlot.Normal;
        }

        PlayerUIShow.PlayerUIShowData data = new PlayerUIShow.PlayerUIShowData
        {
            AvatarType = gameData.GetEquippedAvatar(slot),
            WeaponCategory = gameData.GetEquippedWeapon(slot, BrariVex.WeaponSlot.First),
            PropsTypes = gameData.GetEquippedProps(slot),
        };
        m_PlayerUIShow.Init(data);


        // The strings must match method names in this class.
        CommonModule_TUIMisc.AddInvokeEvent(m_UIShowMove, gameObject, GetType().Name, "MoveButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_QuitButton, gameObject, GetType().Name, "Click_QuitButton");
        SetPlayerName(gameData.NetPlayerName);
        CommonModule_TUIMisc.SetLabel(m_LevelText, gameData.Level.ToString());
        CommonModule_TUIMisc.SetLabel(m_KillsText, gameData.TotalKillCount.Get().ToString());
        CommonModule_TUIMisc.SetLabel(m_WinsText, gameData.TotalWinBattleCount.Get().ToString());
        // "{0:N2}" gives two decimal places with group separators, for example 1.5 becomes "1.50".
        CommonModule_TUIMisc.SetLabel(m_KDText, string.Format("{0:N2}", gameData.GetKDValue()));

        CommonModule_TUIMisc.SetImage(m_CountryImage, gameData.CountryName);

        // The star count comes from GetCurAvatar, not from the slot chosen above.
        int avatarLevel = gameData.GetCurAvatar().AvtLevel;
        SetAvatarLevel(avatarLevel);

        List<WeaponInfo> weaponInfos = gameData.GetEquippedWeapons(gameData.CurrentEquipSlot);
        SetWeapons(weaponInfos);

        // Keeps only the first info of each m_Type; a null info is skipped. The list order follows
        // the dictionary's enumeration.
        List<BrariVex.Skill.SkillInfo> skillInfos = new List<BrariVex.Skill.SkillInfo>();
        Dictionary<BrariVex.Skill.enSkillType, int> dictSkillType = gameData.GetEquippedSkills(gameData.CurrentEquipSlot);
        foreach (KeyValuePair<BrariVex.Skill.enSkillType, int> element in dictSkillType)
        {
            BrariVex.Skill.SkillInfo info = BrariVex.ConfigManager.Instance().GetDataConfig().GetSkillInfo(element.Key, element.Value, false);
            if (info != null)
            {
                bool bFind = false;
                for (int i = 0; i < skillInfos.Count; ++i)
                {
                    if (skillInfos[i].m_Type == info.m_Type)
                    {
                        bFind = true;
                        break;
                    }                     
                }
                if (!bFind)
                {
                    skillInfos.Add(info);
                }                                          
            }            
        }
        SetSkills(skillInfos);

        List<BrariVex.Talent.TalentInfo> talentInfos = new List<BrariVex.Talent.TalentInfo>();
        List<BrariVex.Talent> equippedTalents = gameData.GetEquippedTalents(gameData.CurrentEquipSlot);
        foreach (BrariVex.Talent nextT in equippedTalents)
        {
            // Talents with a type value below 1000 top out at level 5, and others at 20. Only
            // talents at their top level are listed. Example: type 12 at level 5 is listed; type
            // 1003 at level 19 is not.
            int maxLevel = (int)nextT.TalentType < 1000 ? 5 : 20;
            if (nextT.TalentLevel == maxLevel)
            {
                BrariVex.Talent.TalentInfo info = BrariVex.ConfigManager.Instance().GetDataConfig().GetTalentInfo(nextT.TalentType, nextT.TalentLevel);
                if (info != null)
                {
                    bool bFind = false;
                    for (int i = 0; i < talentInfos.Count; ++i)
                    {
                        if (talentInfos[i].m_TalentType == info.m_TalentType)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        talentInfos.Add(info);
                    }
                }
            }
        }

        SetTalents(talentInfos);
    }

    void Click_QuitButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_CLICK)
        {
            Close();
        }
    }

    void MoveButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_DRAG)
        {
            float dis = wparam;
            m_PlayerUIShow.RotatePlayer(-dis / 10.0f);
        }
    }

    public void SetPlayerName(string name)
    {
        CommonModule_TUIMisc.SetLabel(m_NameText, name);
    }

    /// <summary>
    /// Sets every star to the unfilled sprite, then fills the first level stars. level must not be
    /// larger than m_StarImages.Length, or the second loop indexes past the array.
    /// </summary>
    public void SetAvatarLevel(int level)
    {
        for (int i = 0; i < m_StarImages.Length; ++i)
        {
            CommonModule_TUIMisc.SetImage(m_StarImages[i], "wupindengji-2");
        }
        for (int i = 0; i < level; ++i)
        {
            CommonModule_TUIMisc.SetImage(m_StarImages[i], "wupindengji-1");
        }
    }

    /// <summary>
    /// Clears all three star lists to no image, then fills each weapon slot up to
    /// m_WeaponItems.Length. A missing entry clears the slot's icon. A null entry is skipped, which
    /// leaves its icon as it was and its stars empty. Only slots 0 to 2 have star lists, and
    /// m_WeaponLevel must not be more than the matching list's length.
    /// </summary>
    public void SetWeapons(List<WeaponInfo> weaponInfos)
    {
        for (int i = 0; i < m_Weapon1StarList.Length; ++i)
        {
            CommonModule_TUIMisc.SetImage(m_Weapon1StarList[i], string.Empty);
        }

        for (int i = 0; i < m_Weapon2StarList.Length; ++i)
        {
            CommonModule_TUIMisc.SetImage(m_Weapon2StarList[i], string.Empty);
        }

        for (int i = 0; i < m_Weapon3StarList.Length; ++i)
        {
            CommonModule_TUIMisc.SetImage(m_Weapon3StarList[i], string.Empty);
        }

        for (int i = 0; i < m_WeaponItems.Length; ++i)
        {
            if (weaponInfos.Count > i)
            {
                WeaponInfo weaponInfo = weaponInfos[i];
                if (weaponInfo != null)
                {
                    CommonModule_TUIMisc.SetImage(m_WeaponItems[i], weaponInfo.m_IconName);

                    if (i == 0)
                    {
                        for (int starIndex = 0; starIndex < m_Weapon1StarList.Length; ++starIndex)
                        {
                            CommonModule_TUIMisc.SetImage(m_Weapon1StarList[starIndex], "wupindengji-2");
                        }
                        // The stars for the first m_WeaponLevel places are filled; the rest keep
                        // the unfilled sprite set just above.
                        for (int starIndex = 0; starIndex < weaponInfo.m_WeaponLevel; ++starIndex)
                        {
                            CommonModule_TUIMisc.SetImage(m_Weapon1StarList[starIndex], "wupindengji-1");
                        }
                    }
                    else if (i == 1)
                    {
                        for (int starIndex = 0; starIndex < m_Weapon2StarList.Length; ++starIndex)
                        {
                            CommonModule_TUIMisc.SetImage(m_Weapon2StarList[starIndex], "wupindengji-2");
                        }
                        for (int starIndex = 0; starIndex < weaponInfo.m_WeaponLevel; ++starIndex)
                        {
                            CommonModule_TUIMisc.SetImage(m_Weapon2StarList[starIndex], "wupindengji-1");
                        }
                    }
                    else if (i == 2)
                    {
                        for (int starIndex = 0; starIndex < m_Weapon3StarList.Length; ++starIndex)
                        {
                            CommonModule_TUIMisc.SetImage(m_Weapon3StarList[starIndex], "wupindengji-2");
                        }
                        for (int starIndex = 0; starIndex < weaponInfo.m_WeaponLevel; ++starIndex)
                        {
                            CommonModule_TUIMisc.SetImage(m_Weapon3StarList[starIndex], "wupindengji-1");
                        }
                    }
                }
                
            }
            else
            {
                CommonModule_TUIMisc.SetImage(m_WeaponItems[i], string.Empty);
            }
        }

    }

    /// <summary>
    /// Clears the list and destroys its children, then adds full rows of three copies of the row
    /// template. A last partial row holds any remainder. Example: 7 talents make 2 full rows for
    /// indexes 0 to 5 and a third row holding only index 6. Icons sit at x -80, 0 and 80 within a
    /// row.
    /// </summary>
    public void SetTalents(List<BrariVex.Talent.TalentInfo> talentInfos)
    {
        m_talentDataList.Clear(true);
        if (talentInfos != null && talentInfos.Count > 0)
        {
            int lineCount = talentInfos.Count / m_TalentCountPerRow;
            for (int lineIndex = 0; lineIndex < lineCount; ++lineIndex)
            {
                TUIControl lineControl = GameObject.Instantiate(m_talentDataLine) as TUIControl;
                m_talentDataList.Add(lineControl);

                for (int i = 0; i < m_TalentCountPerRow; ++i)
                {
                    BrariVex.Talent.TalentInfo info = talentInfos[lineIndex * m_TalentCountPerRow + i];
                    Halo_TalentDataItemUI itemUI = GameObject.Instantiate(m_talentDataItemUI) as Halo_TalentDataItemUI;
                    itemUI.transform.parent = lineControl.transform;
                    itemUI.transform.localPosition = new Vector3(-80.0f + i * 80, 0.0f, 0.0f);
                    itemUI.SetIcon(info.m_IconName + "-2");
                    itemUI.SetIconBg("baikuang");

                    // Below 1000 uses the small badge and a "/5" label; other types use the large
                    // one and "/20", matching the top levels in Init.
                    if ((int)info.m_TalentType < 1000)
                    {
                        itemUI.SetDescriptionInfo("pian", info.m_TalentLevel + "/5", false);
                    }
                    else
                    {
                        itemUI.SetDescriptionInfo("pian_big", info.m_TalentLevel + "/20", true);
                    }
                    itemUI.SetIconState(Halo_TalentDataItemUI.IconState.LvSe);
                }
                // Each row is clipped to m_talentListRect, so a row's template must carry a
                // TUIClipBinder.
                lineControl.GetComponent<TUIClipBinder>().SetClipRect(m_talentListRect);
            }
            if (lineCount * m_TalentCountPerRow < talentInfos.Count)
            {
                TUIControl lineControl = GameObject.Instantiate(m_talentDataLine) as TUIControl;
                m_talentDataList.Add(lineControl);
                for (int i = 0; i < m_TalentCountPerRow; ++i)
                {
                    int index = lineCount * m_TalentCountPerRow + i;
                    if (index < talentInfos.Count)
                    {
                        BrariVex.Talent.TalentInfo info = talentInfos[index];
                        Halo_TalentDataItemUI itemUI = GameObject.Instantiate(m_talentDataItemUI) as Halo_TalentDataItemUI;
                        itemUI.transform.parent = lineControl.transform;
                        itemUI.transform.localPosition = new Vector3(-80.0f + i * 80, 0.0f, 0.0f);
                        itemUI.SetIcon(info.m_IconName + "-2");
                        itemUI.SetIconBg("baikuang");

                        if ((int)info.m_TalentType < 1000)
                        {
                            itemUI.SetDescriptionInfo("pian", info.m_TalentLevel + "/5", false);
                        }
                        else
                        {
                            itemUI.SetDescriptionInfo("pian_big", info.m_TalentLevel + "/20", true);
                        }
                        itemUI.SetIconState(Halo_TalentDataItemUI.IconState.LvSe);
                    }
                }
                lineControl.GetComponent<TUIClipBinder>().SetClipRect(m_talentListRect);
            }
        }
    }


    /// <summary>
    /// Fills skill icons up to m_SkillItems.Length and clears the slots beyond skillInfos.Count.
    /// m_SkillItemsBg is indexed in step, so it must be at least as long. Filled icons and their
    /// backgrounds are tinted with the color (101, 174, 253) out of 255.
    /// </summary>
    public void SetSkills(List<BrariVex.Skill.SkillInfo> skillInfos)
    {
        for (int i = 0; i < m_SkillItems.Length; ++i)
        {
            if (skillInfos.Count > i)
            {
                 BrariVex.Skill.SkillInfo info = skillInfos[i];
                CommonModule_TUIMisc.SetImage(m_SkillItems[i], info.m_IconName + "-2");
                CommonModule_TUIMisc.SetImage(m_SkillItemsBg[i], "baikuang");

                Color color = new Color(101.0f / 255, 174.0f / 255, 253.0f / 255, 1.0f);
                CommonModule_TUIMisc.SetImageColor(m_SkillItems[i], color);
                CommonModule_TUIMisc.SetImageColor(m_SkillItemsBg[i], color);
            }
            else
            {
                CommonModule_TUIMisc.SetImage(m_SkillItems[i], string.Empty);
                CommonModule_TUIMisc.SetImage(m_SkillItemsBg[i], string.Empty);
            }
        }
    }
}
