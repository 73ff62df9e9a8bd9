/*
 * Fills a weapon detail panel. UpdateData writes the weapon name and a stats block that lists only
 * the attributes that pass their checks. It then writes the description and a quest progress bar,
 * and stacks the two text labels downward inside a scroll view. ChangeState shows one of the
 * objects panels at a time and sets the button caption from the texts entry at the same index. The
 * no-argument overload cycles through the panels in order. Start opens on panel 0, so objects and
 * texts must be assigned, and texts needs an entry for every panel index.
 */
using UnityEngine;


public class LeftGeneral2 : MonoBehaviour
{
    public UILabel nameText;
    /// <summary>
    /// Index 0 gets the generated stats text and index 1 the description, so the array needs at
    /// least two labels.
    /// </summary>
    public UILabel[] attributeDescs;
    public UIScrollView m_scrollView;
    /// <summary>
    /// 前往任务文本
    /// </summary>
    public UILabel quest;
    public UILabel button;
    /// <summary>
    /// 两块UI界面 显示和隐藏
    /// </summary>
    public GameObject[] objects;
    public string[] texts;
    public UIProgressBar bar;

    /// <summary>
    /// Index of the visible panel in objects; ChangeState() advances it modulo objects.Length.
    /// </summary>
    private int currentState;

    // Use this for initialization
    private void Start()
    {
        ChangeState(0);
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    /// <param name="weaponData"></param>
    /// <param name="weaponDataInfo"></param>
    /// <param name="giftData"></param>
    public void UpdateData(Hola_UIDataCenter.WeaponData weaponData, Hola_UIDataCenter.WeaponDataInfo weaponDataInfo, NewbieGiftData giftData)
    {
        nameText.text = weaponDataInfo.realName;
        // height is a running vertical cursor. Each label is centred half its height below the
        // cursor, then the cursor moves past the label's other half. From 130, a 40-high stats
        // label is placed at 110 and the description starts below 90.
        float height = 130;
        float dis = 0;
        string text = string.Empty;

        //输入的属性数据
        if (!string.IsNullOrEmpty(weaponDataInfo.damage))
        {
            text += "DAMAGE ------- " + weaponDataInfo.damage;
            text += "\n";
        }
        if (weaponDataInfo.rpm > 0)
        {
            text += "RPM ------- " + weaponDataInfo.rpm;
            text += "\n";
        }
        // Magazine sizes above 200 are left out of the stats text, along with zero and negative
        // ones.
        if (weaponDataInfo.magazine > 0 && weaponDataInfo.magazine <= 200)
        {
            text += "AMMO ------- " + weaponDataInfo.magazine;
            text += "\n";
        }
        if (weaponDataInfo.reloadSpeed > 0)
        {
            text += "RELOAD ------- " + weaponDataInfo.reloadSpeed;
            text += "\n";
        }
        // Movement speed may be negative, so any magnitude above a small tolerance is shown, times
        // 100 as a percent: 0.15 shows as 15%.
        if (Mathf.Abs(weaponDataInfo.movementSpeed) > 0.0001f)
        {
            text += "SPEED ------- " + weaponDataInfo.movementSpeed * 100 + "%";
            text += "\n";
        }
        if (weaponDataInfo.seckill > 0)
        {
            text += "SECKILL ------- " + weaponDataInfo.seckill;
            text += "\n";
        }

        if (weaponDataInfo.critHitChange > 0)
        {
            text += "CHC ------- " + weaponDataInfo.critHitChange;
            text += "\n";
        }

        if (weaponDataInfo.critHitDamage > 0)
        {
            text += "CHD ------- " + weaponDataInfo.critHitDamage;
            text += "\n";
        }
        attributeDescs[0].text = text;
        // The layout reads each label's height after its text has been assigned.
        height -= attributeDescs[0].height * 0.5f;
        attributeDescs[0].transform.localPosition = new Vector3(0, height, 0);
        height -= (attributeDescs[0].height * 0.5f + dis);
        string desc = weaponDataInfo.description;
        attributeDescs[1].text = desc;
        height -= (attributeDescs[1].height * 0.5f);
        attributeDescs[1].transform.localPosition = new Vector3(0, height, 0);
        m_scrollView.ResetPosition();

        quest.text = giftData.questDesc;
        // The quest statistic is divided by the target, and multiplying by 1.0f makes this float
        // division: 3 of 10 gives 0.3 rather than 0.
        bar.value = NewbieGift.GetStatistics(giftData.requirementType) * 1.0f / giftData.requirementValue;
    }

    public void ChangeState(int state)
    {
        currentState = state;
        for (int i = 0; i < objects.Length; i++)
        {
            // Only the panel whose index equals state stays active; every other panel is hidden.
            objects[i].SetActive(i == state);
        }
        button.text = texts[state];
    }

    public void ChangeState()
    {
        currentState++;
        // Wraps back to 0 after the last panel, so with two panels the state goes 0, 1, 0.
        currentState %= objects.Length;
        ChangeState(currentState);

    }
}
