/*
 * Drives one skill slot in a list, with each setter changing its own sprites or labels on demand.
 * SetStateImage picks the state sprite, level text, equipped count and frame from a shared state
 * enum, and calls SetLevelText and SetGold to clear fields. ShowLock and the STATE_UNLOCK branch
 * both change the select button's normal-frame sprite, so the later call decides the frame.
 * SetGold and SetCrystal share one icon-and-text widget, so whichever runs last sets what it
 * shows.
 */
using UnityEngine;

public class Halo_SkillDataUI : MonoBehaviour
{
    public enum IconState
    {
        HuiSe,
        LanSe,
    };

    public TUIButtonSelect m_selectButton;
    public TUILabel m_levelText;
    public TUILabel m_equipNumText;
    public TUIMeshSprite m_lockImage;
    public TUIMeshSprite m_stateImage;
    public TUIMeshSprite m_iconImage;
    public TUIMeshSprite m_iconBgImage;
    public TUIMeshSprite m_maskImage;
    public TUIMeshSprite m_noticeImage;
    public Halo_IconAndStringCenter m_IconAndStringCenter;

    string m_icon;

    private void Awake()
    {

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetLevelText(string level)
    {
        CommonModule_TUIMisc.SetLabel(m_levelText, level);
    }

    /// <summary>
    /// Showing sets the lock icon, the mask and a locked frame sprite. Hiding hides the icon and
    /// mask but keeps the frame; STATE_UNLOCK in SetStateImage sets the normal frame again.
    /// </summary>
    public void ShowLock(bool show)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, show);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_maskImage.gameObject, show);
        if (show)
        {
            CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(), "huisekuang");
        }
    }

    public void ShowNoticeImage(bool bShow)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_noticeImage.gameObject, bShow);
    }

    public void SetStateImage(Hola_UIDataCenter.CommonState state, int equipNum = 0)
    {
        // A zero or negative count clears the equipped label whatever the state. A positive count
        // only writes the label in STATE_EQUIP and leaves it unchanged in other states.
        if (equipNum <= 0)
        {
            CommonModule_TUIMisc.SetLabel(m_equipNumText, string.Empty);
        }
        if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "LOCKED");
            // Locked slots tint the level text to RGB 230, 34, 34 out of 255.
            m_levelText.Color = new Color(230.0f / 255, 34.0f / 255, 34.0f / 255);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "OWNED");
            SetLevelText(string.Empty);
            // Owned slots show no level and no price.
            SetGold(0);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "EQUIPPED");
            SetLevelText(string.Empty);
            if (equipNum > 0)
            {
                CommonModule_TUIMisc.SetLabel(m_equipNumText, equipNum.ToString());
            }
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            SetLevelText(string.Empty);
            CommonModule_TUIMisc.SetImage(m_stateImage, string.Empty);
            // Only the lock icon is hidden here and the mask is left as it is.
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, false);
            CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(), "danyuankuang-putong");
        }
    }

    public void SetIconImage(string image)
    {
        CommonModule_TUIMisc.SetImage(m_iconImage, image);
        // A null or empty image also clears the icon background, while a real image leaves the
        // background unchanged.
        if (string.IsNullOrEmpty(image))
        {
            CommonModule_TUIMisc.SetImage(m_iconBgImage, string.Empty);
        }

        m_icon = image;
    }

    public void SetIconState(IconState state)
    {
        // The icon and its background get the same tint: HuiSe uses RGB 66, 66, 66 and LanSe uses
        // 101, 174, 253, each over 255 with full alpha.
        if (state == IconState.HuiSe)
        {
            CommonModule_TUIMisc.SetImageColor(m_iconImage, new Color(66.0f/255, 66.0f/255, 66.0f/255, 1.0f));
            CommonModule_TUIMisc.SetImageColor(m_iconBgImage, new Color(66.0f / 255, 66.0f / 255, 66.0f / 255, 1.0f));
        }
        else if (state == IconState.LanSe)
        {
            CommonModule_TUIMisc.SetImageColor(m_iconImage, new Color(101.0f / 255, 174.0f / 255, 253.0f / 255, 1.0f));
            CommonModule_TUIMisc.SetImageColor(m_iconBgImage, new Color(101.0f / 255, 174.0f / 255, 253.0f / 255, 1.0f));
        }
    }

    public void SetGold(int gold)
    {
        // For example, 150 shows the "JB" icon with "X 150". Zero or negative clears both the icon
        // and the text.
        if (gold > 0)
        {
            // The widget is reset before each new icon and string is set.
            m_IconAndStringCenter.Reset();
            m_IconAndStringCenter.SetIconAndString("JB", "X " + gold);
        }
        else
        {
            m_IconAndStringCenter.Reset();
            m_IconAndStringCenter.SetIconAndString(string.Empty, string.Empty);
        }
    }

    public void SetCrystal(int crystal)
    {
        m_IconAndStringCenter.Reset();
        m_IconAndStringCenter.SetIconAndString("SJ", "X " + crystal);
    }

    public void SetDurationTime(int time)
    {

    }

}
