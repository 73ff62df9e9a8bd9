/*
 * Drives one shop cell, a set of labels and sprites that the shop list builder fills through these
 * setters with a slot's name, lock state, unlock price, notice badge and icon. Awake hides the
 * crystal, mask, unlock price and notice sprites, so a new cell starts bare and only the setters
 * reveal them. The icon is drawn on the click button's normal and pressed label objects, and the
 * frame on its normal object.
 */
using UnityEngine;

public class Hola_ShopDataUI : MonoBehaviour
{
	public TUILabel m_nameText;
	public TUILabel m_stateDesc;
	public TUILabel m_emptyState;
	public TUILabel m_unlockPrice;
	
	public TUIMeshSprite m_lockImage;
	public TUIMeshSprite m_iconImage;
	public TUIMeshSprite m_IconBg;
	public TUIMeshSprite m_maskImage;
	public TUIMeshSprite m_stateImage;
	public TUIMeshSprite m_crystalImage;
	public TUIMeshSprite m_boxImage;
	public TUIMeshSprite m_noticeImage;
	
	public TUIButtonClick m_clickButton;
	
	/// <summary>
	/// Instantiate runs Awake on an active prefab before returning it, so these hidden defaults are
	/// in place before the shop list calls any setter.
	/// </summary>
	void Awake ()
	{
		ShowCrystalImage(false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_maskImage.gameObject,false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_unlockPrice.gameObject,false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_noticeImage.gameObject,false);
	}
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void SetNameText(string text)
	{
		CommonModule_TUIMisc.SetLabel(m_nameText,text);
	}
	
	public void SetUnlockPriceText(string text)
	{
		CommonModule_TUIMisc.SetLabel(m_unlockPrice,text);
	}
	
	public void ShowCrystalImage(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject,show);
	}
	
	/// <summary>
	/// Shows or hides the lock sprite together with the unlock price label. Showing it disables the
	/// button, but hiding it leaves the button as it is, so a caller that unlocks a cell must call
	/// m_clickButton.Disable(false) itself.
	/// </summary>
	public void ShowLock(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject,show);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_unlockPrice.gameObject,show);
		
		if (show)
		{
			m_clickButton.Disable(true);
		}
	}

	/// <summary>
	/// Only STATE_LOCK gets a picture: the "LOCKED" state image plus the "huisekuang" frame. Any
	/// other state clears the state image and leaves the frame alone, so the shop's unlock handler
	/// resets the frame separately.
	/// </summary>
	public void SetStateImage(Hola_UIDataCenter.CommonState state)
	{
		if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
		{
			CommonModule_TUIMisc.SetImage(m_stateImage,"LOCKED");
			SetPanelImage("huisekuang");
		}
		else
		{
			SetStateImage(string.Empty);
		}
	}

	public void SetPanelImage(string name)
	{
		CommonModule_TUIMisc.SetImage(m_clickButton.m_NormalObj.GetComponent<TUIMeshSprite>(),name);
	}

	public void SetEmpty(bool bShow)
	{
		CommonModule_TUIMisc.SetLabel(m_emptyState,bShow ? "EMPTY" : string.Empty);
	}

	public void SetStateImage(string image)
	{
		CommonModule_TUIMisc.SetImage(m_stateImage,image);
	}
	
	public void ShowNoticeImage(bool bShow)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_noticeImage.gameObject,bShow);
	}
	
	public void SetStateDesc(string text)
	{
		CommonModule_TUIMisc.SetLabel(m_stateDesc,text);
	}
	
	/// <summary>
	/// Weapon draws the image as given. Skill appends "-2", so "abc" becomes "abc-2", and adds the
	/// "JINENG" box and "baikuang" background. Innate falls back to "WUZHUANGBEI" when the image is
	/// empty and adds the "TIANFU" box. The skill and innate branches tint the icon and background
	/// RGB (101,174,253) at full alpha.
	/// </summary>
	public void SetIconImage(string image,Hola_UIDataCenter.UIType type)
	{
		CommonModule_TUIMisc.SetImage(m_IconBg,string.Empty);
		if (type == Hola_UIDataCenter.UIType.UITYPE_WEAPON)
		{
			CommonModule_TUIMisc.SetImage(m_clickButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),image);
			CommonModule_TUIMisc.SetImage(m_clickButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),image);
			
		}
		else if (type == Hola_UIDataCenter.UIType.UITYPE_SKILL)
		{
			// An empty skill image clears the box and background and leaves the button's label
			// sprites untouched and untinted.
			if (string.Empty == image)
			{
				CommonModule_TUIMisc.SetImage(m_boxImage,string.Empty);
				CommonModule_TUIMisc.SetImage(m_IconBg,string.Empty);
			}
			else
			{
				CommonModule_TUIMisc.SetImage(m_clickButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),image + "-2");
				CommonModule_TUIMisc.SetImage(m_clickButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),image + "-2");
				CommonModule_TUIMisc.SetImageColor(m_clickButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),new Color(101/255.0f,174/255.0f,253/255.0f,1.0f));
				CommonModule_TUIMisc.SetImageColor(m_clickButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),new Color(101/255.0f,174/255.0f,253/255.0f,1.0f));
				
				CommonModule_TUIMisc.SetImage(m_boxImage,"JINENG");
				CommonModule_TUIMisc.SetImage(m_IconBg,"baikuang");
				CommonModule_TUIMisc.SetImageColor(m_IconBg,new Color(101/255.0f,174/255.0f,253/255.0f,1.0f));
			}
		}
		else if (type == Hola_UIDataCenter.UIType.UITYPE_INNATE)
		{
			if (string.Empty == image)
			{
				CommonModule_TUIMisc.SetImage(m_clickButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),"WUZHUANGBEI");
				CommonModule_TUIMisc.SetImage(m_clickButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),"WUZHUANGBEI");
			}
			else
			{
				CommonModule_TUIMisc.SetImage(m_clickButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),image);
				CommonModule_TUIMisc.SetImage(m_clickButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),image);
			}
			
			CommonModule_TUIMisc.SetImageColor(m_clickButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),new Color(101/255.0f,174/255.0f,253/255.0f,1.0f));
			CommonModule_TUIMisc.SetImageColor(m_clickButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),new Color(101/255.0f,174/255.0f,253/255.0f,1.0f));
			CommonModule_TUIMisc.SetImage(m_boxImage,"TIANFU");
			CommonModule_TUIMisc.SetImage(m_IconBg,"baikuang");
			CommonModule_TUIMisc.SetImageColor(m_IconBg,new Color(101/255.0f,174/255.0f,253/255.0f,1.0f));
		}
	}
}
