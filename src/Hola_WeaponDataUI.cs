/*
 * Drives one item cell of the shop grid: the level, date, duration and equip-number labels, the
 * state, lock, mask, icon and discount sprites, and the price shown through
 * Halo_IconAndStringCenter. Callers push state in with the setters, which go through
 * CommonModule_TUIMisc helpers. SetStateImage can overwrite what ShowLock, SetLevelText and
 * SetGold set, so the order of calls decides the final look.
 */
using UnityEngine;

public class Hola_WeaponDataUI : MonoBehaviour
{
    public TUILabel m_levelText;
    public TUILabel m_dayText;//等级，日期
    public TUILabel m_durationText;//持续时间
    public TUILabel m_equipNumText;//装配数字

    public TUIMeshSprite m_lockImage;
    public TUIMeshSprite m_stateImage;
    public TUIMeshSprite m_iconImage;
    public TUIMeshSprite m_maskImage;
    public TUIMeshSprite m_discountImage;
    public TUIButtonSelect m_selectButton;

    public Halo_IconAndStringCenter m_IconAndStringCenter;
    // Use this for initialization
    void Awake()
    {

    }
    void Start()
    {
        // The date label starts empty.
        CommonModule_TUIMisc.SetLabel(m_dayText, string.Empty);//暂时没有日期
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLevelText(string level)
    {
        CommonModule_TUIMisc.SetLabel(m_levelText, level);
    }

    string m_icon;
    //是否锁定
    public void ShowLock(bool show)
    {
        // Lock and mask are toggled together. The button frame is changed only when showing, so
        // hiding the lock leaves the frame as it was.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, show);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_maskImage.gameObject, show);

        if (show)
        {
            CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(), "huisekuang");
        }
    }

    public void SetStateImage(Hola_UIDataCenter.CommonState state, int equipNum = 0)
    {
        // The equip number is cleared whenever equipNum is 0 or less, whatever the state.
        if (equipNum <= 0)
            CommonModule_TUIMisc.SetLabel(m_equipNumText, string.Empty);

        if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "LOCKED");
            // Locked cells tint the level text so the unlock-level label stands out.
            m_levelText.Color = new Color(230.0f / 255.0f, 34.0f / 255.0f, 34.0f / 255.0f);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "OWNED");
            SetLevelText(string.Empty);
            // Owned cells clear their price, because SetGold(0) blanks the icon and text.
            SetGold(0);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "EQUIPPED");
            SetLevelText(string.Empty);
            if (equipNum > 0)
                CommonModule_TUIMisc.SetLabel(m_equipNumText, equipNum + "");
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            SetLevelText(string.Empty);
            CommonModule_TUIMisc.SetImage(m_stateImage, string.Empty);
            // Hides the lock sprite but leaves the mask as it is, and puts back the normal button
            // frame.
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, false);
            CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(), "danyuankuang-putong");
        }
    }

    public void SetIconImage(string image)
    {
        CommonModule_TUIMisc.SetImage(m_iconImage, image);
        m_icon = image;
    }

    public void SetGold(int gold)
    {
        // Resets the widget first so no earlier icon remains. A positive amount shows the "JB"
        // icon with "X n"; zero or less blanks both.
        if (gold > 0)
        {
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
        // Unlike SetGold, this always shows the "SJ" icon, even for 0.
        m_IconAndStringCenter.Reset();
        m_IconAndStringCenter.SetIconAndString("SJ", "X " + crystal);
    }

    public void SetDurationTime(string strTimeShow)
    {
        CommonModule_TUIMisc.SetLabel(m_durationText, strTimeShow);
    }

    /* 折扣图片 */
    public void ShowDiscountImage(bool isShow, string text)
    {
        m_discountImage.gameObject.SetActive(isShow);

        if (isShow)
        {
            // The discount text goes on the first child of the discount sprite, which must carry a
            // TUILabel.
            TUILabel tLabel = m_discountImage.transform.GetChild(0).GetComponent<TUILabel>();
            tLabel.Text = text;
        }
    }
}
