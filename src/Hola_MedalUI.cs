/*
 * Drives the medal page of the shop. It pulls parallel lists of medal state and medal display info
 * from a Hola_MedalUI_ForUser component and lays them out three per row in a scroll list. For the
 * selected medal it shows the icon, name, description and price, plus the one action button that
 * fits its state. Reset must run first: it wires every button to a handler by method name, loads
 * the lists, builds the rows and selects a medal. Button handlers ask the ForUser component to
 * change game data, then reload the lists and redraw the affected slots, always indexing with
 * m_iCurrentIndex.
 */
using UnityEngine;
using P31RestKit.Network.JSON2;
using BrariVex;
using System.Collections.Generic;

public  class Hola_MedalUI : MonoBehaviour
{
	public Halo_MainShopUI m_mainShopUI;

	public TUIMeshSprite m_iconImage;
	public TUIMeshSprite m_lineImage;
	public TUILabel m_nameText;
	public TUILabel m_descText;
	public TUILabel m_durationText;
    public TUILabel m_rentDayText;
    public TUILabel m_leftSpecialDesc;
	
	public TUIScrollList m_medalScrollList;
	public GameObject m_medalPrefab;
    public TUIRect m_medalRect;

	public TUIButtonClick m_buyButton;
	public TUIButtonClick m_equipButton;
	public TUIButtonClick m_unEquipButton;
    public TUIButtonClick m_unlockButton;
	public Hola_CommonBGUI m_commonBG;
	public Hola_CommonPopPanel m_commonPopPanel;
    public Halo_UnlockPopPanel m_unlockPopPanel;
	public Hola_TopGeneralUI m_topGeneral;
    public GameObject m_leftGeneralUI;
    public Halo_IconAndStringCenter m_IconAndStringCenter;

    public Halo_RentExpirationPopPanel m_rentExpirationPopPanel;

	/// <summary>
	/// Source of both medal lists and the receiver of every buy, equip and unequip request; its
	/// lists are rebuilt each time they are fetched.
	/// </summary>
	public Hola_MedalUI_ForUser m_medalForUser;
	/// <summary>
	/// Per-medal state such as type, icon, ownership and special state. Index i here matches index
	/// i in m_medalInfoList and m_medalDataUIList. Both references point at the ForUser component's
	/// own lists, which it clears and refills on every fetch.
	/// </summary>
	List<Hola_UIDataCenter.MedalData> m_medalDataList;
	List<Hola_UIDataCenter.MedalDataInfo> m_medalInfoList;
	/// <summary>
	/// One slot per real medal, added in medal order, so slot i shows medal i. Grey filler slots in
	/// a partly filled row are never added here.
	/// </summary>
	List<Hola_MedalDataUI> m_medalDataUIList = new List<Hola_MedalDataUI>();
	
	/// <summary>
	/// Stays -1 until ShowFirstMedal sets it, so nothing may index the lists with it before Reset
	/// has finished.
	/// </summary>
	private int m_iCurrentIndex = -1;

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Entry point for showing the page; the handlers below assume it has run and built the lists
	/// and slots.
	/// </summary>
	public void Reset()
	{
		m_iCurrentIndex = -1;
		m_buyButton.SetClickAudio("UI_buy");
		m_equipButton.SetClickAudio("UI_weapon_equip");

        // Each handler is bound by a method-name string on this component, so every string must
        // match a method below exactly.
        CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_yesButton, this.gameObject, this.GetType().Name, "Click_UnlockYesButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_noButton, this.gameObject, this.GetType().Name, "Click_UnlockNoButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_yesButton,this.gameObject,this.GetType().Name,"Click_YesButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_noButton,this.gameObject,this.GetType().Name,"Click_NoButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_buyButton,this.gameObject,this.GetType().Name,"Click_BuyButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_equipButton,this.gameObject,this.GetType().Name,"Click_EquipButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_unEquipButton,this.gameObject,this.GetType().Name,"Click_UnEquipButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_unlockButton, this.gameObject, this.GetType().Name, "Click_UnlockButton");
		
		m_commonPopPanel.Close();
        m_rentExpirationPopPanel.Close();

        CommonModule_TUIMisc.SetLabel(m_leftSpecialDesc, string.Empty);
		// Order matters: the lists must be loaded before SetMedalList builds rows from them, and
		// rows must exist before ShowFirstMedal selects one.
		InitializeData();
		SetMedalList();
		ShowFirstMedal();

        m_commonBG.SetScrollList(m_medalScrollList);
	}

	void Update()
	{
		UpdateDurationTime();
	}

	void UpdateDurationTime()
	{
	}

	/// <summary>
	/// Hides all four action buttons, then shows at most one. Equipped shows unequip, owned shows
	/// equip, and any other state shows buy only if the current medal is buyable. The unlock button
	/// is never shown from here.
	/// </summary>
	void ShowButtonState(Hola_UIDataCenter.CommonState state,Hola_UIDataCenter.SpecialState rentState = Hola_UIDataCenter.SpecialState.None)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_equipButton.gameObject,false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_unEquipButton.gameObject,false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyButton.gameObject,false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_unlockButton.gameObject, false);
		if(state == Hola_UIDataCenter.CommonState.STATE_EQUIP)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_unEquipButton.gameObject,true);
			m_unEquipButton.Reset();
		}
		else if(state == Hola_UIDataCenter.CommonState.STATE_OWN)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_equipButton.gameObject,true);
			m_equipButton.Reset();
		}
		else
		{
			// Reads the current medal's info, so m_iCurrentIndex must already point at a valid
			// medal.
			if(m_medalInfoList[m_iCurrentIndex].m_bCanBuy == true)
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyButton.gameObject,true);
				m_buyButton.Reset();
			}
			else
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyButton.gameObject,false);
			}
		}
	}

	/// <summary>
	/// Each getter rebuilds the ForUser lists, so the data is built twice here. Both getters return
	/// the same list objects, so the two references stay consistent after the second rebuild.
	/// </summary>
	void InitializeData()
	{
		m_medalDataList = m_medalForUser.GetMedalData();
		m_medalInfoList = m_medalForUser.GetMedalInformation();
	}

	/// <summary>
	/// Splits the medals into full rows of three plus one partial row. With 7 medals, rows 0 and 1
	/// get three each, then SetMedalData(2, 1) fills one slot and greys two. With 6 medals the last
	/// call is SetMedalData(2, 0), which returns at once, so no empty row is added.
	/// </summary>
	void SetMedalList()
	{
		m_medalDataUIList = new List<Hola_MedalDataUI>();
		int count = m_medalDataList.Count;
		for(int i = 0; i < count / 3; i++)
		{
			SetMedalData(i,3);
		}
		SetMedalData(count / 3,count % 3);
	}

	/// <summary>
	/// Builds one row from the prefab. multiple is the row number and index is how many of its
	/// three slots hold real medals. Counts outside 1..3 add nothing.
	/// </summary>
	void SetMedalData(int multiple,int index)
	{
		if(index <= 0 || index > 3)
		{
			return;
		}
		
		GameObject medalGroup = Instantiate(m_medalPrefab) as GameObject;
		if(medalGroup != null)
		{
			Hola_DataGroup medalData = medalGroup.GetComponent<Hola_DataGroup>();
			if(medalData != null)
			{
				m_medalScrollList.Add(medalData);
				for(int i = 0;i < 3;i++)
				{
					Hola_MedalDataUI data = medalData.m_dataGroup[i].GetComponent<Hola_MedalDataUI>();
                    if(m_medalRect != null)
                    {
                        data.GetComponent<TUIClipBinder>().SetClipRect(m_medalRect);
                    }
					if(data != null)
					{
						if(i < index)
						{
							// Row 2, slot 1 gives medal 7; this is the same index used in all
							// three lists.
							int current = multiple * 3 + i;
							
							// The medal index passed here comes back as control.data in
							// Select_MedalButton.
							CommonModule_TUIMisc.AddInvokeEvent(data.m_selectButton,this.gameObject,this.GetType().Name,"Select_MedalButton",current);
							
							SetMedalDataUI(data,m_medalDataList[current],m_medalInfoList[current]);
							
							m_medalDataUIList.Add(data);
						}
						else
						{
							// Unused slots show no lock and no level, and are disabled with a grey
							// frame image so they cannot be selected.
							data.ShowLock(false);
							data.SetLevelText(string.Empty);
							data.m_selectButton.Disable(true);
							CommonModule_TUIMisc.SetImage(data.m_selectButton.m_DisableObj.GetComponent<TUIMeshSprite>(),"huisekuang");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws one slot. The price is filled in only for a medal with no special state that is
	/// buyable and not yet owned; other buyable or non-buyable medals show 0, 0. For a special
	/// state the price is left untouched.
	/// </summary>
	void SetMedalDataUI(Hola_MedalDataUI data,Hola_UIDataCenter.MedalData medalData,Hola_UIDataCenter.MedalDataInfo medalInfo)
	{
		data.SetIconImage(medalData.iconName);
		data.ShowLock(medalData.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK ? true : false);
		data.SetStateImage(medalData.currentState);
        if(medalData.specialState == Hola_UIDataCenter.SpecialState.None)
        {
            if (medalInfo.m_bCanBuy == true)
            {
                if(medalData.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
                {
                    data.SetCrystal(medalInfo.costGold,medalInfo.costCrystal);
                }
                else
                {
                    data.SetCrystal(0, 0);
                }
            }
            else
            {
                data.SetCrystal(0, 0);
            }
        }
        // An owned or equipped medal never shows the time-limit badge, even if its sale has an end
        // time.
        bool needTimeLimit = medalInfo.m_bTimeLimit;
        if (medalData.currentState == Hola_UIDataCenter.CommonState.STATE_OWN
            || medalData.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
        {
            needTimeLimit = false;
        }
        data.ShowTimeLimitImage(needTimeLimit);
        data.ShowDiscountImage(medalInfo.isDiscount, medalInfo.strDiscount);
        data.ShowLeftCount(medalInfo.m_bLimit, medalInfo.m_leftCount);
	}

	int GetGold()
	{
		return m_medalInfoList[m_iCurrentIndex].costGold;
	}

	int GetCrystal()
	{
		return m_medalInfoList[m_iCurrentIndex].costCrystal;
	}
	
	int GetUnlockCrystal()
	{
        return 0;
	}

	/// <summary>
	/// Fills the detail panel for the current medal. The centre price line is empty for owned or
	/// equipped medals and for medals that cannot be bought. Otherwise gold wins over crystal:
	/// costGold 800 gives the "JB" icon with "X 800".
	/// </summary>
	void UpdateMedalInfo()
	{
		Hola_UIDataCenter.MedalDataInfo medalInfo = m_medalInfoList[m_iCurrentIndex];

		CommonModule_TUIMisc.ShowGameObjectRecursively(m_lineImage.gameObject,true);

        CommonModule_TUIMisc.SetImage(m_iconImage, m_medalDataList[m_iCurrentIndex].iconName);

        CommonModule_TUIMisc.SetLabel(m_nameText, medalInfo.realName);
        CommonModule_TUIMisc.SetLabel(m_descText, medalInfo.description);
		
		// Cleared first, so a buyable medal with both costs at zero ends with nothing set.
		m_IconAndStringCenter.Reset();
        if (m_medalDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP
            || m_medalDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_OWN)
		{
			m_IconAndStringCenter.SetIconAndString(string.Empty,string.Empty);
		}
		else
		{
			if(medalInfo.m_bCanBuy == true)
			{
				if(medalInfo.costGold > 0)
				{
                    m_IconAndStringCenter.SetIconAndString("JB", "X " + medalInfo.costGold);
				}
				else if(medalInfo.costCrystal > 0)
				{
                    m_IconAndStringCenter.SetIconAndString("SJ", "X " + medalInfo.costCrystal);
				}
			}
			else
			{
				m_IconAndStringCenter.SetIconAndString(string.Empty,string.Empty);
			}
        }
    }

    /// <summary>
    /// Formats seconds as hours and minutes, rounding minutes up. For 5430 seconds: hour 1,
    /// remainder 1830, and 1830 % 60 is 30, so minute is 30 + 1 = 31, giving "1:31".
    /// </summary>
    void SetDurationTime(int time)
    {
        if(time > 0)
        {
            int hour = time / 3600;
            int remainValue = time - hour * 3600;
            int minute = remainValue % 60 == 0 ? remainValue / 60 : remainValue / 60 + 1;
            CommonModule_TUIMisc.SetLabel(m_durationText, "DURATION ---------" + hour + ":" + minute);
            // More than one day left (86400 seconds) uses the teal colour; a day or less uses red.
            if(time > 86400)
            {
                m_durationText.Color = new Color(9f/255f,131f/255f,148f/255f);
            }
            else
            {
                m_durationText.Color = new Color(1f, 0f, 0f);
            }
        }
        else
        {
            CommonModule_TUIMisc.SetLabel(m_durationText, string.Empty);
        }
    }

	/// <summary>
	/// With true, every slot is redrawn from the rebuilt lists, so any slot whose state changed is
	/// updated. Otherwise only the current slot is redrawn.
	/// </summary>
	void UpdateMedalData(bool needAllUpdate = false)
	{
		if(needAllUpdate == true)
		{
			for(int i = 0;i < m_medalDataList.Count;i++)
			{
				m_medalDataUIList[i].SetStateImage(m_medalDataList[i].currentState);
				SetMedalDataUI(m_medalDataUIList[i],m_medalDataList[i],m_medalInfoList[i]);
			}
		}
		else
		{
			m_medalDataUIList[m_iCurrentIndex].SetStateImage(m_medalDataList[m_iCurrentIndex].currentState);
			SetMedalDataUI(m_medalDataUIList[m_iCurrentIndex],m_medalDataList[m_iCurrentIndex],m_medalInfoList[m_iCurrentIndex]);
		}
	}

	/// <summary>
	/// Repeats the price rule of SetMedalDataUI for the current slot only, and likewise leaves the
	/// price alone when a special state is set.
	/// </summary>
	void UpdateGoldCrystalData()
	{
		if(m_medalDataList[m_iCurrentIndex].specialState == Hola_UIDataCenter.SpecialState.None)
		{
			if(m_medalInfoList[m_iCurrentIndex].m_bCanBuy == true)
			{
				if(m_medalDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
				{
                    m_medalDataUIList[m_iCurrentIndex].SetCrystal(m_medalInfoList[m_iCurrentIndex].costGold, m_medalInfoList[m_iCurrentIndex].costCrystal);
				}
				else
				{
					m_medalDataUIList[m_iCurrentIndex].SetCrystal(0,0);
				}
			}
			else
			{
				m_medalDataUIList[m_iCurrentIndex].SetCrystal(0,0);
			}
		}
	}

	/// <summary>
	/// Falls back to the first medal unless a slot's icon texture equals the saved medal name, in
	/// which case that slot is selected. Needs at least one slot, because it indexes slot
	/// m_iCurrentIndex afterwards.
	/// </summary>
	void ShowFirstMedal()
	{	
		m_iCurrentIndex = 0;
        for (int i = 0; i < m_medalDataUIList.Count; i++)
        {
            if (m_medalDataUIList[i].m_selectButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>().m_texture == UISaveData.Instance().MedalName 
                && UISaveData.Instance().MedalName != string.Empty)
            {
                m_iCurrentIndex = i;
                break;
            }
        }

		m_medalDataUIList[m_iCurrentIndex].m_selectButton.SetSelected(true);
		ShowButtonState(m_medalDataList[m_iCurrentIndex].currentState,m_medalDataList[m_iCurrentIndex].specialState);
		UpdateMedalInfo();
	}

    /// <summary>
    /// Returns the prop type of the selected medal.
    /// </summary>
    public Props.enPropsType GetCurrentPreviewPropsType()
    {
        return m_medalDataList[m_iCurrentIndex].type;
    }

	/// <summary>
	/// Runs on ClickUp, unlike the other handlers, which react on ClickDown.
	/// </summary>
	void Select_MedalButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)TUIEventType.ClickUp)
		{
			// Slot order equals list order, so the index carried by the button addresses all three
			// lists.
			m_iCurrentIndex = (int)control.data;
			m_medalForUser.SelectButton(m_iCurrentIndex);
			CommonModule_TUIMisc.ResetButtonSelectState(m_medalScrollList.gameObject,(TUIButtonSelect )control,false);
            
            
			ShowButtonState(m_medalDataList[m_iCurrentIndex].currentState,m_medalDataList[m_iCurrentIndex].specialState);
			UpdateMedalInfo();
			UpdateGoldCrystalData();

            CommonModule_TUIMisc.SetLabel(m_leftSpecialDesc, string.Empty);
            // The hat check relies on the three hat types being consecutive in the enum. The first
            // hat gets one message and the other two another.
            if(m_medalDataList[m_iCurrentIndex].specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave
                && m_medalDataList[m_iCurrentIndex].type >= Props.enPropsType.Prop_ChristmasHat1 && m_medalDataList[m_iCurrentIndex].type <= Props.enPropsType.Prop_ChristmasHat3)
            {
                if (m_medalDataList[m_iCurrentIndex].type == Props.enPropsType.Prop_ChristmasHat1)
                {
                    CommonModule_TUIMisc.SetLabel(m_leftSpecialDesc, "Only available during Christmas holidays");
                }
                else
                {
                    CommonModule_TUIMisc.SetLabel(m_leftSpecialDesc, "Lucky Spin Reward");
                }
            }
            // Asks the main shop to re-check its player preview after the selection has changed.
            m_mainShopUI.CheckUpdatePreviewPlayer();
		}
	}

	/// <summary>
	/// OnClickBuyButton checks funds and deducts both costs when they are enough. A crystal
	/// shortfall opens the insufficient-funds UI with false.
	/// </summary>
	void Click_BuyButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)TUIEventType.ClickDown)
		{
			Hola_UIDataCenter.MoneyState state = m_medalForUser.OnClickBuyButton(GetGold(),GetCrystal());
			if(state == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
			}
			else if(state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
			{
				// Records the purchase and saves. The lists are then reloaded, because the rebuilt
				// data carries the new owned state.
				m_medalForUser.UpdateAfterClickBuyButton(m_iCurrentIndex);
				
				InitializeData();
				UpdateMedalData();
				
				// Forced to owned rather than read from the data, since buying leaves the medal
				// owned but not equipped.
				ShowButtonState(Hola_UIDataCenter.CommonState.STATE_OWN,Hola_UIDataCenter.SpecialState.None);
				UpdateMedalInfo();
			}
		}
	}

	/// <summary>
	/// Equipping can change more than one medal's state, so every slot is redrawn, not only the
	/// current one.
	/// </summary>
	void Click_EquipButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)TUIEventType.ClickDown)
		{
			m_medalForUser.UpdateAfterClickEquipButton(m_iCurrentIndex);
			InitializeData();
			UpdateMedalData(true);
			ShowButtonState(Hola_UIDataCenter.CommonState.STATE_EQUIP,Hola_UIDataCenter.SpecialState.None);
			UpdateMedalInfo();
            
            // Saved so that ShowFirstMedal reselects this medal the next time Reset runs.
            UISaveData.Instance().MedalName = m_medalDataList[m_iCurrentIndex].iconName;
		}
	}

	/// <summary>
	/// Redraws every slot like equip, then shows the equip button for the now-owned medal.
	/// </summary>
	void Click_UnEquipButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)TUIEventType.ClickDown)
		{
			m_medalForUser.UpdateAfterClickUnEquipButton(m_iCurrentIndex);
			InitializeData();
			UpdateMedalData(true);
			ShowButtonState(Hola_UIDataCenter.CommonState.STATE_OWN,Hola_UIDataCenter.SpecialState.None);
			UpdateMedalInfo();
            
            UISaveData.Instance().MedalName = m_medalDataList[m_iCurrentIndex].iconName;
		}
	}
    /// <summary>
    /// Opens the unlock pop-up and passes 0 and GetUnlockCrystal() as its last two values.
    /// </summary>
    void Click_UnlockButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == (int)TUIEventType.ClickDown)
        {
            m_unlockPopPanel.SetUnlockData("Early Unlock","Do you want to unlock this item early?", 0, GetUnlockCrystal() );
        }
    }
	/// <summary>
	/// Closes both pop-ups before handing off, then fades the top bar over to "BankUI".
	/// </summary>
	void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)TUIEventType.ClickDown)
		{
			m_commonPopPanel.Close();
            m_unlockPopPanel.Close();
			m_medalForUser.OnClickYesButton();
			m_topGeneral.FadeOut("BankUI", true);
		}
	}

	void Click_NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)TUIEventType.ClickDown)
		{
			m_commonPopPanel.Close();
		}
	}
    /// <summary>
    /// A gold shortfall opens the insufficient-funds UI with true and a crystal shortfall with
    /// false, matching the buy path.
    /// </summary>
    void Click_UnlockYesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == (int)TUIEventType.ClickDown)
        {
            Hola_UIDataCenter.MoneyState state = m_medalForUser.OnClickUnlockButton(GetUnlockCrystal());
            if (state == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
            }
            else if (state == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
            {
                m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
            }
            else if (state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
            {
                m_unlockPopPanel.Close();
                
                // After a successful unlock, the lists are reloaded and the current slot and its
                // price are redrawn. The buttons are then set for an unlocked, buyable state.
                m_medalForUser.UpdateAfterClickUnlockButton(m_iCurrentIndex);

                InitializeData();
                UpdateMedalData();
                UpdateGoldCrystalData();

                ShowButtonState(Hola_UIDataCenter.CommonState.STATE_UNLOCK, Hola_UIDataCenter.SpecialState.None);
                UpdateMedalInfo();
            }
        }
    }

    void Click_UnlockNoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == (int)TUIEventType.ClickDown)
        {
            m_unlockPopPanel.Close();
        }
    }
}
