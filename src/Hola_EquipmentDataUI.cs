/*
 * Draws one equipment cell in the shop grid: icon, level label, lock and mask overlay, state
 * badge, notice marker, discount tag, and a centred price made of a currency icon plus an amount.
 * The owning list calls these setters once to draw the cell from its data, and again to redraw it
 * when the item's state changes. SetGold and SetCrystal write to the same price widget, so
 * whichever runs last is what shows.
 */
using UnityEngine;

public class Hola_EquipmentDataUI : MonoBehaviour
{
    public TUILabel m_levelText;
    public TUILabel m_durationText;

    public TUIMeshSprite m_lockImage;
    public TUIMeshSprite m_stateImage;
    public TUIMeshSprite m_iconImage ;
    public TUIMeshSprite m_maskImage;
    public TUIMeshSprite m_noticeImage;
    public TUIMeshSprite m_discountImage;

    public TUIButtonSelect m_selectButton;
    public Halo_IconAndStringCenter m_IconAndStringCenter;

    string m_icon;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLevelText(string level)
    {
        CommonModule_TUIMisc.SetLabel(m_levelText, level);
    }

    public void ShowLock(bool show)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, show);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_maskImage.gameObject, show);

        // Only the locked case swaps the select frame to the grey sprite. The regular frame is put
        // back by SetStateImage for STATE_UNLOCK.
        if (show)
        {
            CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(), "huisekuang");
        }
    }

    public void ShowNotice(bool bShow)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_noticeImage.gameObject, bShow);
    }

    /// <summary>
    /// States not tested here, such as STATE_NONE, leave the cell unchanged.
    /// </summary>
    public void SetStateImage(Hola_UIDataCenter.CommonState state)
    {
        if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "LOCKED");
            // Locked cells keep their level text and tint it red: 230/255 ≈ 0.90 for red, and
            // 34/255 ≈ 0.13 for green and blue.
            m_levelText.Color = new Color(230f / 255f, 34f / 255f, 34f / 255f);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "OWNED");
            SetLevelText (string.Empty);
            // Passing 0 takes SetGold's clearing branch, so an owned cell shows no price.
            SetGold(0);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            CommonModule_TUIMisc.SetImage(m_stateImage, "EQUIPPED");
            // Equipped cells clear only the level text; the price widget keeps whatever it showed.
            SetLevelText(string.Empty);
        }
        else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
            SetLevelText(string.Empty);
            CommonModule_TUIMisc.SetImage(m_stateImage, string.Empty);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, false);
            CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(), "danyuankuang-putong");
        }
    }

    public void SetIconImage(string image)
    {
        CommonModule_TUIMisc.SetImage(m_iconImage, image);
        m_icon = image;
    }

    /// <summary>
    /// A positive amount shows the gold icon with text such as "X 150". Zero or a negative amount
    /// blanks both icon and text. The widget is reset before either branch sets it.
    /// </summary>
    public void SetGold(int gold)
    {
        if (gold > 0)
        {
            m_IconAndStringCenter.Reset();
            m_IconAndStringCenter.SetIconAndString("JB", "X " + gold.ToString());
        }
        else 
        {
            m_IconAndStringCenter.Reset();
            m_IconAndStringCenter.SetIconAndString(string.Empty, string.Empty);
        }
    }

    public void SetCrystal(int crystal)
    {
        if (crystal > 0)
        {
            m_IconAndStringCenter.Reset();
            m_IconAndStringCenter.SetIconAndString("SJ", "X " + crystal.ToString());
        }
        else 
        {
            m_IconAndStringCenter.Reset();
            m_IconAndStringCenter.SetIconAndString(string.Empty, string.Empty);
        }
    }

    public void ShowDiscountImage(bool isShow,string text)
    {
        m_discountImage.gameObject.SetActive(isShow);

        if (isShow)
        {
            // The discount text goes into the label on the tag's first child, so the prefab must
            // keep that label at child index 0.
            TUILabel _label = m_discountImage.transform.GetChild(0).GetComponent<TUILabel>();
            _label.Text = text;
        }
    }
}
