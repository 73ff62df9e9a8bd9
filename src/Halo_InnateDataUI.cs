/*
 * Drives one innate entry in the UI: a selectable button with an icon, a description label, and
 * lock and notice sprites. Callers set the icon sprite and text, toggle the lock and notice
 * overlays, and pick a color state that tints the icon and the button's normal-state sprites
 * together. No state is stored, and each setter writes straight to its widget.
 */
using UnityEngine;

public class Halo_InnateDataUI : MonoBehaviour
{
	// state of InnateIcon
	public enum InnateIconState
	{
		HuiSe = 0,
		LanSe = 1,
		LvSe = 2,
	}

	//=====================================================
	// inner data
	//=====================================================
	public TUIButtonSelect m_selectButton;
	public TUIMeshSprite m_iconImage;
	public TUIMeshSprite m_lockImage;
	public TUIMeshSprite m_noticeImage;
	public TUILabel m_descText;
	
	//=====================================================
	// 覆盖函数
	//=====================================================
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	//=====================================================
	// 成员函数
	//=====================================================
	public void SetIcon(string image)
	{
		CommonModule_TUIMisc.SetImage(m_iconImage, image);
	}
	
	/// <summary>
	/// Each enum value picks a fixed RGB tint at full alpha. A value outside the three leaves all
	/// colors as they were.
	/// </summary>
	public void SetIconState(InnateIconState state)
	{
		if(state == InnateIconState.HuiSe)
		{
			// HuiSe uses RGB 66,66,66 on all three sprites.
			CommonModule_TUIMisc.SetImageColor(m_iconImage, new Color(66.0f/255.0f, 66.0f/255.0f, 66.0f/255.0f, 1.0f));
			// The cast to TUIButton reaches its normal-state object and label object, and the tint
			// goes to their TUIMeshSprite components, so only the normal look is recolored here.
			CommonModule_TUIMisc.SetImageColor(((TUIButton)m_selectButton).m_NormalObj.GetComponent<TUIMeshSprite>(),	new Color(66.0f/255.0f, 66.0f/255.0f, 66.0f/255.0f, 1.0f));
			CommonModule_TUIMisc.SetImageColor(((TUIButton)m_selectButton).m_NormalLabelObj.GetComponent<TUIMeshSprite>(),	new Color(66.0f/255.0f, 66.0f/255.0f, 66.0f/255.0f, 1.0f));
		}
		else if(state == InnateIconState.LanSe)
		{
			// LanSe uses RGB 101,174,253 on all three sprites.
			CommonModule_TUIMisc.SetImageColor(m_iconImage, new Color(101.0f/255.0f, 174.0f/255.0f, 253.0f/255.0f, 1.0f));
			CommonModule_TUIMisc.SetImageColor(((TUIButton)m_selectButton).m_NormalObj.GetComponent<TUIMeshSprite>(),	new Color(101.0f/255.0f, 174.0f/255.0f, 253.0f/255.0f, 1.0f));
			CommonModule_TUIMisc.SetImageColor(((TUIButton)m_selectButton).m_NormalLabelObj.GetComponent<TUIMeshSprite>(),	new Color(101.0f/255.0f, 174.0f/255.0f, 253.0f/255.0f, 1.0f));
		}
		else if(state == InnateIconState.LvSe)
		{
			// LvSe uses two shades: the icon and label get RGB 0,196,96, while the button's normal
			// sprite gets the lighter 100,235,161.
			CommonModule_TUIMisc.SetImageColor(m_iconImage, new Color(0.0f, 196.0f/255.0f, 96.0f/255.0f, 1.0f));
			CommonModule_TUIMisc.SetImageColor(((TUIButton)m_selectButton).m_NormalObj.GetComponent<TUIMeshSprite>(),	new Color(100.0f/255.0f, 235.0f/255.0f, 161.0f/255.0f, 1.0f));
			CommonModule_TUIMisc.SetImageColor(((TUIButton)m_selectButton).m_NormalLabelObj.GetComponent<TUIMeshSprite>(),	new Color(0.0f, 196.0f/255.0f, 96.0f/255.0f, 1.0f));
		}
	}
	
	public void SetDescription(string text)
	{
		CommonModule_TUIMisc.SetLabel(m_descText, text);
	}
	
	public void ShowLockImage(bool bShow)
	{
		// Toggled through the sprite's GameObject rather than the sprite component itself.
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, bShow);
	}
	
	public void ShowNoticeImage(bool bShow)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_noticeImage.gameObject, bShow);
	}
}
