/*
 * Fills a profession detail panel from a ProfessionData and ProfessionDataInfo pair. UpdateData
 * stores the pair and turns on one of three toggles (avatar, weapon or other); UpdateUIShow then
 * rebuilds the scroll view for whichever toggle is on. Each rebuild destroys the labels and skill
 * rows made last time, which are tracked in attrlLabels and attr_extern_objects_. It then clones
 * the first m_attributeDescs label and the skill row prefab, stacking the clones downward from y =
 * 10. Stars, buy, equip and upgrade buttons and the upgrade price follow the ownership and special
 * state, and OnClickProfessionSkill forwards an avatar type and level to the callback set through
 * SetSkillPreviewFunc.
 */
using System.Collections.Generic;
using BrariVex;
using static BrariVex.Avatar;
using static BrariVex.Skill;
using UnityEngine;

public class LeftGeneralUI_Profession : LeftGeneralUI
{
    private const float scrollStart = 10f;

    private const float scrollCellHeight = 20f;

    private const string RED_COLOR = "[bf0101]";

    private const string BLUE_COLOR = "[65aefd]";

    /// <summary>
    /// Callback for skill preview requests. It stays null until SetSkillPreviewFunc runs, and
    /// OnClickProfessionSkill does nothing while it is null.
    /// </summary>
    private System.Action<AvatarType, int> on_click_skill_preview_ = null;

    public UISprite m_iconImage2;

    public GameObject[] m_starImage_avatar;

    public GameObject[] m_starImage_weapon;

    public UIToggle m_toggle_avatar;

    public UIToggle m_toggle_weapon;

    public UIToggle m_toggle_other;

    public UIWidget attr_avatar_skill_prefab_;

    /// <summary>
    /// Data from the last UpdateData call. UpdateUIShow reads both fields, so UpdateData has to run
    /// before the first UpdateUIShow or Select_Avatar_Weapon call.
    /// </summary>
    private Hola_UIDataCenter.ProfessionData profData;

    private Hola_UIDataCenter.ProfessionDataInfo profDataInfo;

    /// <summary>
    /// Label clones placed in the scroll view by the last rebuild. They are kept so the next
    /// rebuild can destroy them before adding new ones.
    /// </summary>
    private List<UILabel> attrlLabels = null;

    /// <summary>
    /// Skill row clones from the last avatar rebuild. They are kept apart from the labels because
    /// they are GameObjects built from a different prefab.
    /// </summary>
    private List<GameObject> attr_extern_objects_ = null;

    private void Awake()
    {
        // With avatar and weapon both off, a rebuild before any selection takes the description
        // branch. The skill row prefab is hidden so only its clones ever appear.
        m_toggle_avatar.value = false;
        m_toggle_weapon.value = false;
        attr_avatar_skill_prefab_.gameObject.SetActive(false);
    }

    public void SetSkillPreviewFunc(System.Action<AvatarType, int> on_click_skill_preview)
    {
        on_click_skill_preview_ = on_click_skill_preview;
    }

    public bool IsSelectedAvatar()
    {
        return m_toggle_avatar.value;
    }

    public bool IsSelectedWeapon()
    {
        return m_toggle_weapon.value;
    }

    private void SelectAvatar()
    {
        m_toggle_avatar.value = true;
    }

    private void SelectWeapon()
    {
        m_toggle_weapon.value = true;
    }

    private void SelectOther()
    {
        m_toggle_other.value = true;
    }

    public void UpdateData(Hola_UIDataCenter.ProfessionData professionData, Hola_UIDataCenter.ProfessionDataInfo professionDataInfo, bool isShowAvatar, bool isReset = false)
    {
        profData = professionData;
        profDataInfo = professionDataInfo;
        // Only owned or equipped professions force an avatar or weapon selection. A selection that
        // is already active is kept, so redrawing the same profession does not jump tabs.
        if (profData.currentState == Hola_UIDataCenter.CommonState.STATE_OWN || profData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            if (isShowAvatar)
            {
                if (IsSelectedAvatar())
                {
                    UpdateUIShow();
                }
                else
                {
                    // When isReset is set, the panel falls back to the "other" description view
                    // instead of opening the requested tab.
                    if (isReset)
                    {
                        SelectOther();
                    }
                    else
                    {
                        SelectAvatar();
                    }
                    UpdateUIShow();
                }
            }
            else if (IsSelectedWeapon())
            {
                UpdateUIShow();
            }
            else
            {
                if (isReset)
                {
                    SelectOther();
                }
                else
                {
                    SelectWeapon();
                }
                UpdateUIShow();
            }
        }
        else
        {
            // Locked or unlocked professions never have avatar or weapon forced on. The current
            // toggle is kept unless isReset switches to "other".
            if (isReset)
            {
                SelectOther();
            }
            UpdateUIShow();
        }
    }

    public void UpdateUIShow()
    {
        m_nameText.text = profDataInfo.realName;
        m_iconImage.spriteName = profData.iconName_avatar;
        m_iconImage2.spriteName = profData.iconName_weapon;
        m_scrollView.ResetPosition();
        // Old clones are destroyed before new ones are made, so repeated rebuilds don't pile up
        // labels in the scroll view.
        if (attrlLabels != null && attrlLabels.Count > 0)
        {
            for (int m = 0; m < attrlLabels.Count; m++)
            {
                GameObject.Destroy(attrlLabels[m].gameObject);
            }
            attrlLabels.Clear();
            attrlLabels = null;
        }
        attrlLabels = new List<UILabel>();
        if (attr_extern_objects_ != null && attr_extern_objects_.Count > 0)
        {
            foreach (GameObject externObject in attr_extern_objects_)
            {
                GameObject.Destroy(externObject);
            }
            attr_extern_objects_.Clear();
            attr_extern_objects_ = null;
        }
        attr_extern_objects_ = new List<GameObject>();
        m_attributeDescs[0].gameObject.SetActive(true);
        if (IsSelectedAvatar())
        {
            UpdateAvatarAttr(profDataInfo.avatarDataInfo);
        }
        else if (IsSelectedWeapon())
        {
            UpdateWeaponAttr(profDataInfo.weaponDataInfo);
        }
        else
        {
            string text = profDataInfo.description;
            // The "other" view is a single blue-tagged description label at the scroll view
            // origin.
            UILabel uILabel = GameObject.Instantiate(m_attributeDescs[0]);
            uILabel.text = "[65aefd]" + text + "[-]";
            uILabel.transform.parent = m_scrollView.transform;
            uILabel.transform.localScale = Vector3.one;
            uILabel.transform.localPosition = new Vector3(0f, 0f, 0f);
            attrlLabels.Add(uILabel);
        }
        m_attributeDescs[0].gameObject.SetActive(false);
        m_scrollView.ResetPosition();
        // m_starImage is indexed with the avatar star indices here and the weapon star indices
        // below, so it must be at least as long as each of those arrays. With starCount 3, indices
        // 0 to 2 are shown and the rest are hidden.
        for (int num = 0; num < m_starImage_avatar.Length; num++)
        {
            m_starImage_avatar[num].SetActive(num < profDataInfo.avatarDataInfo.starCount);
            if (IsSelectedAvatar())
            {
                m_starImage[num].SetActive(num < profDataInfo.avatarDataInfo.starCount);
            }
            else
            {
                m_starImage[num].SetActive(false);
            }
        }
        for (int num2 = 0; num2 < m_starImage_weapon.Length; num2++)
        {
            m_starImage_weapon[num2].SetActive(num2 < profDataInfo.weaponDataInfo.starCount);
            if (IsSelectedWeapon())
            {
                m_starImage[num2].SetActive(num2 < profDataInfo.weaponDataInfo.starCount);
            }
            else
            {
                m_starImage[num2].SetActive(false);
            }
        }
        // This final pass sets the shared stars from whichever tab is selected. In the "other"
        // view it changes nothing, so the false values set above remain.
        for (int num3 = 0; num3 < m_starImage.Length; num3++)
        {
            if (IsSelectedAvatar())
            {
                m_starImage[num3].SetActive(num3 < profDataInfo.avatarDataInfo.starCount);
            }
            else if (IsSelectedWeapon())
            {
                m_starImage[num3].SetActive(num3 < profDataInfo.weaponDataInfo.starCount);
            }
        }
        // Buttons only respond to the ownership state when there is no special state.
        if (profData.specialState == Hola_UIDataCenter.SpecialState.None)
        {
            m_specialDesc.gameObject.SetActive(false);
            if (profData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
            {
                m_buyButton.SetActive(false);
                m_equipButton.SetActive(false);
                m_upgradeButton.SetActive(false);
                m_upgradePrice.gameObject.SetActive(false);
            }
            else if (profData.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
            {
                m_buyButton.SetActive(true);
                m_equipButton.SetActive(false);
                m_upgradeButton.SetActive(false);
                m_upgradePrice.gameObject.SetActive(false);
            }
            else if (profData.currentState == Hola_UIDataCenter.CommonState.STATE_OWN || profData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
            {
                m_buyButton.SetActive(false);
                // Owned items show the equip button, and already equipped ones hide it.
                m_equipButton.SetActive(profData.currentState != Hola_UIDataCenter.CommonState.STATE_EQUIP);
                m_upgradeButton.SetActive(true);
                m_upgradePrice.gameObject.SetActive(true);
                // The price comes from the first positive cost in the order gold, crystal,
                // obsidian, each with its own sprite code passed to SetPrice. For example,
                // updateGold 0 and updateCrystal 50 gives the crystal code and "X 50".
                if (IsSelectedAvatar())
                {
                    if (profDataInfo.avatarDataInfo.updateGold > 0)
                    {
                        m_upgradePrice.SetPrice("JB", "X " + profDataInfo.avatarDataInfo.updateGold);
                    }
                    else if (profDataInfo.avatarDataInfo.updateCrystal > 0)
                    {
                        m_upgradePrice.SetPrice("SJ", "X " + profDataInfo.avatarDataInfo.updateCrystal);
                    }
                    else if (profDataInfo.avatarDataInfo.updateObsidian > 0)
                    {
                        m_upgradePrice.SetPrice("HYS", "X " + profDataInfo.avatarDataInfo.updateObsidian);
                    }
                    else
                    {
                        // No positive cost of any kind hides upgrading for this avatar.
                        m_upgradeButton.SetActive(false);
                        m_upgradePrice.gameObject.SetActive(false);
                    }
                }
                else if (IsSelectedWeapon())
                {
                    if (profDataInfo.weaponDataInfo.updateGold > 0)
                    {
                        m_upgradePrice.SetPrice("JB", "X " + profDataInfo.weaponDataInfo.updateGold);
                    }
                    else if (profDataInfo.weaponDataInfo.updateCrystal > 0)
                    {
                        m_upgradePrice.SetPrice("SJ", "X " + profDataInfo.weaponDataInfo.updateCrystal);
                    }
                    else if (profDataInfo.weaponDataInfo.updateObsidian > 0)
                    {
                        m_upgradePrice.SetPrice("HYS", "X " + profDataInfo.weaponDataInfo.updateObsidian);
                    }
                    else
                    {
                        // No positive cost of any kind hides upgrading for this weapon.
                        m_upgradeButton.SetActive(false);
                        m_upgradePrice.gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (profData.specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave)
        {
            m_buyButton.SetActive(false);
            m_equipButton.SetActive(false);
            m_upgradeButton.SetActive(false);
            m_upgradePrice.gameObject.SetActive(false);
            m_specialDesc.gameObject.SetActive(true);
            m_specialDesc.text = "Lucky Spin Reward";
        }
    }

    private void UpdateAvatarAttr(Hola_UIDataCenter.AvatarDataInfo avatarDataInfo)
    {
        // num is the running y position and num2 the vertical gap. Each label moves num down by
        // half its height, is placed there, then moves down by another half height plus the gap.
        float num = 10f;
        float num2 = 20f;
        string text = string.Empty;
        text = text + "SHIELD ------- " + avatarDataInfo.shieldDesc + "\n";
        text = text + "HP ------- " + avatarDataInfo.hpDesc;
        UILabel uILabel = GameObject.Instantiate(m_attributeDescs[0]);
        uILabel.text = "[65aefd]" + text;
        // The label height is read after its text is set. For a 40-high label, num goes from 10 to
        // -10, where the label is placed, and then to -50.
        num -= (float)uILabel.height * 0.5f;
        uILabel.transform.parent = m_scrollView.transform;
        uILabel.transform.localScale = Vector3.one;
        uILabel.transform.localPosition = new Vector3(0f, num, 0f);
        attrlLabels.Add(uILabel);
        num -= (float)uILabel.height * 0.5f + num2;
        attr_avatar_skill_prefab_.gameObject.SetActive(true);
        // Skills are looked up by the profession's avatar type, and the lookup is given the number
        // of lvDesc entries.
        AvatarType avt_type = ConfigManager.Instance().GetDataConfig().GetProfessionInfo(profData.type).AvatarType;
        List<SkillInfo> avatarIndividualSkills = ConfigManager.Instance().GetDataConfig().GetAvatarIndividualSkills(avt_type, avatarDataInfo.lvDesc.Length);
        for (int i = 0; i < avatarDataInfo.lvDesc.Length; i++)
        {
            string text2 = avatarDataInfo.lvDesc[i].Trim();
            int result = 0;
            // Entries that parse as whole numbers are avatar levels that map to skill rows. Empty
            // or non-numeric entries are skipped here and become text lines in the later loop.
            if (string.IsNullOrEmpty(text2) || !int.TryParse(text2, out result))
            {
                continue;
            }
            // The entry's number is matched against m_avatarLevel. A number with no matching skill
            // gives no row.
            SkillInfo lv_skill = avatarIndividualSkills.Find(delegate (SkillInfo skill_item)
            {
                return skill_item.m_avatarLevel == result;
            });
            if (lv_skill == null)
            {
                continue;
            }
            // Each row first adds an extra gap, and its position is not offset by half its own
            // height before placement.
            num -= num2;
            UIWidget uIWidget = GameObject.Instantiate(attr_avatar_skill_prefab_);
            uIWidget.transform.parent = m_scrollView.transform;
            uIWidget.transform.localScale = Vector3.one;
            uIWidget.transform.localPosition = new Vector3(0f, num, 0f);
            attr_extern_objects_.Add(uIWidget.gameObject);
            // The row's button carries the skill's avatar type and level as the first two
            // parameters of its first onClick delegate. These match the parameters of
            // OnClickProfessionSkill.
            UIButton component = uIWidget.transform.Find("Button").GetComponent<UIButton>();
            component.onClick[0].parameters[0].value = lv_skill.m_avatarType;
            component.onClick[0].parameters[1].value = lv_skill.m_avatarLevel;
            UISprite component2 = uIWidget.transform.Find("icon").GetComponent<UISprite>();
            component2.spriteName = lv_skill.m_IconName + "_03";
            UILabel component3 = uIWidget.transform.Find("name").GetComponent<UILabel>();
            component3.text = lv_skill.m_Name;
            UILabel component4 = uIWidget.transform.Find("lv").GetComponent<UILabel>();
            component4.text = "Lv " + lv_skill.m_avatarLevel;
            // A row is unlocked when its lvDesc index is below the avatar level. For example, with
            // level 2, the entries at indices 0 and 1 are unlocked and index 2 is locked.
            if (i < avatarDataInfo.level)
            {
                uIWidget.transform.Find("lock").gameObject.SetActive(false);
                component3.color = Color.white;
                component4.color = Color.white;
            }
            else
            {
                uIWidget.transform.Find("lock").gameObject.SetActive(true);
                // Locked rows show the lock icon and dark grey text.
                component3.color = new Color(0.25882354f, 0.25882354f, 0.25882354f, 1f);
                component4.color = new Color(0.25882354f, 0.25882354f, 0.25882354f, 1f);
            }
            num -= (float)uIWidget.height * 0.5f + num2;
        }
        // The prefab is hidden again after cloning so the template itself never shows in the
        // scroll view.
        attr_avatar_skill_prefab_.gameObject.SetActive(false);
        string text3 = "Weakness: " + avatarDataInfo.weakness;
        uILabel = GameObject.Instantiate(m_attributeDescs[0]);
        // This red-tagged label sits between the skill rows and the level text lines.
        uILabel.text = "[bf0101]" + text3 + "[-]";
        num -= (float)uILabel.height * 0.5f;
        uILabel.transform.parent = m_scrollView.transform;
        uILabel.transform.localScale = Vector3.one;
        uILabel.transform.localPosition = new Vector3(0f, num, 0f);
        attrlLabels.Add(uILabel);
        num -= (float)uILabel.height * 0.5f + num2;
        string text4 = string.Empty;
        // Every entry is trimmed, so a null lvDesc entry would throw here and in the first loop.
        // Only non-empty, non-numeric entries become lines, numbered from the array index plus
        // one.
        for (int j = 0; j < avatarDataInfo.lvDesc.Length; j++)
        {
            string text5 = avatarDataInfo.lvDesc[j].Trim();
            int result2 = 0;
            if (!string.IsNullOrEmpty(text5.Trim()) && !int.TryParse(text5, out result2))
            {
                // For example, with level 2 and lvDesc {"A","5","B"}, "A" becomes a green "Lv 1"
                // line, "5" became a skill row, and "B" becomes a grey "Lv 3" line.
                if (j < avatarDataInfo.level)
                {
                    text4 = text4 + "[64EBA1]Lv " + (j + 1) + ": " + avatarDataInfo.lvDesc[j] + "\n";
                }
                else
                {
                    text4 = text4 + "[424242]Lv " + (j + 1) + ": " + avatarDataInfo.lvDesc[j] + "\n";
                }
            }
        }
        uILabel = GameObject.Instantiate(m_attributeDescs[0]);
        uILabel.text = text4;
        num -= (float)uILabel.height * 0.5f;
        uILabel.transform.parent = m_scrollView.transform;
        uILabel.transform.localScale = Vector3.one;
        uILabel.transform.localPosition = new Vector3(0f, num, 0f);
        attrlLabels.Add(uILabel);
    }

    private void UpdateWeaponAttr(Hola_UIDataCenter.WeaponDataInfo weaponDataInfo)
    {
        float num = 10f;
        float num2 = 20f;
        string text = string.Empty;
        // Each stat line is added only when its value is present or positive, so a missing stat
        // leaves no empty row.
        if (!string.IsNullOrEmpty(weaponDataInfo.damage))
        {
            text += "DAMAGE ------- " + weaponDataInfo.damage;
            text += "\n";
        }
        if (weaponDataInfo.rpm > 0f)
        {
            text += "RPM ------- " + weaponDataInfo.rpm;
            text += "\n";
        }
        // Ammo is shown only in the range (0, 200]; larger magazine values leave the line out.
        if (weaponDataInfo.magazine > 0f && weaponDataInfo.magazine <= 200f)
        {
            text += "AMMO ------- " + weaponDataInfo.magazine;
            text += "\n";
        }
        if (weaponDataInfo.reloadSpeed > 0f)
        {
            text += "RELOAD ------- " + weaponDataInfo.reloadSpeed;
            text += "\n";
        }
        // Speed is a signed fraction shown as a percentage once it clears a small tolerance. For
        // example, 0.15 shows as "15%" and -0.1 as "-10%".
        if (System.Math.Abs(weaponDataInfo.movementSpeed) > 0.0001f)
        {
            string text2 = text;
            text = text2 + "SPEED ------- " + weaponDataInfo.movementSpeed * 100f + "%";
            text += "\n";
        }
        if (weaponDataInfo.seckill > 0f)
        {
            text += "SECKILL ------- " + weaponDataInfo.seckill;
            text += "\n";
        }
        if (weaponDataInfo.critHitChange > 0f)
        {
            text += "CHC ------- " + weaponDataInfo.critHitChange;
            text += "\n";
        }
        if (weaponDataInfo.critHitDamage > 0f)
        {
            text += "CHD ------- " + weaponDataInfo.critHitDamage;
            text += "\n";
        }
        UILabel uILabel = GameObject.Instantiate(m_attributeDescs[0]);
        uILabel.text = "[65aefd]" + text;
        num -= (float)uILabel.height * 0.5f;
        uILabel.transform.parent = m_scrollView.transform;
        uILabel.transform.localScale = Vector3.one;
        uILabel.transform.localPosition = new Vector3(0f, num, 0f);
        attrlLabels.Add(uILabel);
        num -= (float)uILabel.height * 0.5f + num2;
        // The weapon's description label is placed below the stat label using the same
        // half-height-plus-gap step.
        uILabel = GameObject.Instantiate(m_attributeDescs[0]);
        uILabel.text = "[65aefd]" + weaponDataInfo.description;
        num -= (float)uILabel.height * 0.5f;
        uILabel.transform.parent = m_scrollView.transform;
        uILabel.transform.localScale = Vector3.one;
        uILabel.transform.localPosition = new Vector3(0f, num, 0f);
        attrlLabels.Add(uILabel);
    }

    public void Select_Avatar_Weapon()
    {
        // A redraw happens only when the avatar or weapon toggle is on; with "other" selected
        // nothing is rebuilt.
        if (IsSelectedAvatar())
        {
            UpdateUIShow();
        }
        else if (IsSelectedWeapon())
        {
            UpdateUIShow();
        }
    }

    public void OnClickProfessionSkill(AvatarType avt_type, int avt_level)
    {
        if (on_click_skill_preview_ != null)
        {
            on_click_skill_preview_(avt_type, avt_level);
        }
    }
}
