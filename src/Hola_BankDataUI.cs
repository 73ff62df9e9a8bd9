/*
 * Fills one bank entry's widgets, each public setter writing a single piece of data. Price, icon,
 * name, count colour and the discount badge are set independently, so any order of calls works.
 */
using UnityEngine;

public class Hola_BankDataUI : MonoBehaviour {
	public TUILabel		m_NameText;
	public TUILabel		m_countText;
	public TUILabel		m_freeContent;
	public TUILabel		m_free;
	public TUIMeshSprite	m_iconImage;
	public TUIMeshSprite	m_freeImage;
	public TUIButtonSelect	m_selectButton;
    public Halo_IconAndStringCenter m_IconAndStringCenter;
	// Use this for initialization
	void Awake () {
		
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetPriceInfo(string priceImage, string priceText)
    {
		// Reset runs before every set, so each call starts from the helper's reset state.
		m_IconAndStringCenter.Reset();
		m_IconAndStringCenter.SetIconAndString(priceImage, priceText);
	}

	//设置图标
    public void SetIconImage(string image)
    {
		CommonModule_TUIMisc.SetImage(m_iconImage, image);
	}
	
	//设置名称
    public void SetNameText(string text)
    {
		CommonModule_TUIMisc.SetLabel(m_NameText, text);
	}

	//设置货币数量颜色
    public void SetCountTextColor(Color color)
    {
		// Sets the colour property directly rather than going through the shared label helper.
		m_countText.Color = color;
	}

    public void SetDiscountInfo(string strDiscountContent)
    {
		// A null or empty string hides the discount badge. Any other text shows the badge and puts
		// the text in its label.
		if (string.IsNullOrEmpty(strDiscountContent))
        {
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_freeImage.gameObject, false);
		}
        else
        {
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_freeImage.gameObject, true);
			CommonModule_TUIMisc.SetLabel(m_freeContent, strDiscountContent);
		}
	}
}
