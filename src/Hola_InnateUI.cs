/*
 * Runs a talent screen with two modes, picked by the static
 * Hola_InnateUI_ForUser.sTalentSelectedSlot. Mode 0 spends talent points, and its points can be
 * bought or reset. Mode 1 unlocks and upgrades talents for gold or crystals. Reset must run first:
 * it sets the row count and level cap, binds every button to a handler by method name, copies the
 * talent lists from m_innateForUser, builds the grid of cells and selects entry 0. Selecting a
 * cell stores its index in m_iCurrentIndex, which every later handler reads. Every purchase goes
 * through m_innateForUser; on success the handler re-fetches the lists and redraws the grid,
 * buttons and detail pane.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hola_InnateUI : MonoBehaviour 
{
#region AboutRent

	/// <summary>
	/// Closed by Reset together with the other pop-up panels.
	/// </summary>
	public Halo_RentExpirationPopPanel		m_rentExpirationPopPanel;
#endregion	
#region AboutMainShop
	/// <summary>
	/// Used only to show the insufficient gold or crystal prompt; true selects the gold case and
	/// false the crystal case.
	/// </summary>
	public Halo_MainShopUI					m_mainShopUI;
#endregion

#region AboutPrefab
	/// <summary>
	/// Cloned once per grid row by SetInnateData; each clone must carry a Hola_DataGroup whose
	/// entries hold Halo_InnateDataUI cells.
	/// </summary>
	public GameObject 						m_innatePrefab;
	/// <summary>
	/// Cloned once per line of the detail pane: one for the unlock requirement, one for the
	/// description, and one per level description.
	/// </summary>
	public GameObject						m_innateLevelDescPrefab;
	
#endregion

#region AboutMidden
	/// <summary>
	/// Detail pane list; SetInnateAtrribute clears and refills it each time a talent is shown.
	/// </summary>
	public TUIScrollList					m_leftScrollList;
	public Hola_LeftScrollUI				m_leftScroll;

	/// <summary>
	/// Clip rectangle given to every detail-pane line so that lines scrolled out of view are
	/// clipped.
	/// </summary>
	public TUIRect							m_leftRect;
#endregion

#region AboutRight
	public TUIButtonClick					m_upgradeButton;
	public TUIButtonClick					m_buyPointButton;
	public TUIButtonClick					m_resetButton;
	public TUIButtonClick					m_unlockButton;
		
	public TUIMeshSprite					m_iconImage;
	public TUIMeshSprite					m_iconBGImage;
	public TUIMeshSprite					m_rightListDownLine;
	public TUIMeshSprite					m_upgradePriceImage;
	
	/// <summary>
	/// Reset clears indices 0 to 4, so the array needs at least five labels.
	/// </summary>
	public TUILabel[]						m_lvText;

	public TUILabel 						m_nameText;
	public TUILabel							m_descText;
	public TUILabel							m_funnyDescText;
	public TUILabel							m_pointText;
	public TUILabel							m_upgradePriceText;
	public TUILabel							m_externPointsDescText;
#endregion

#region AboutBottom
	/// <summary>
	/// Clip rectangle for the grid cells; SetInnateData skips the clip binding when it is null.
	/// </summary>
	public TUIRect							m_innateRect;
	public TUIScrollList					m_innateScrollList;
#endregion

#region AboutPanel
	/// <summary>
	/// Reset gives this the grid scroll list.
	/// </summary>
	public Hola_CommonBGUI					m_commonBG;
	public Hola_CommonPopPanel				m_commonPopPanel;
	public Hola_CommonPopPanel				m_BuyPointsPopPanel;
	public Hola_CommonPopPanel				m_ResetPointsPopPanel;
	public Hola_CommonPopPanel				m_unlockPopPanel;
	public Hola_CommonPopPanel				m_updatePopPanel;
#endregion	

#region AboutDataCenter
	public Hola_TopGeneralUI				m_topGeneral;
	public Hola_LeftGeneralUI				m_leftGeneralUI;
    public Hola_InnateUI_ForUser            m_innateForUser;

    /// <summary>
    /// Detail-pane lines in build order: index 0 is the unlock requirement, 1 is the description,
    /// and 2 onward are the level descriptions. SetTextColor depends on that order.
    /// </summary>
    List<TUIControl>						m_controlList;

	/// <summary>
	/// Mode 0 only; it holds the last answer of CanBuyPoint, and the buy button is disabled when it
	/// is false.
	/// </summary>
	bool									m_bShowBuyPointButton = false;
    /// <summary>
    /// Grid cells in the order they were built. The position of a cell in this list is the talent
    /// index used in the data lists.
    /// </summary>
    List<Halo_InnateDataUI>                 m_innateDataUIList = new List<Halo_InnateDataUI>();
	
	
    /// <summary>
    /// Copies from m_innateForUser. InitializeData refreshes them after any purchase, because the
    /// handlers read levels and states from these lists.
    /// </summary>
    List<Hola_UIDataCenter.TalentData>      m_innateDataList;
    List<Hola_UIDataCenter.TalentDataInfo>  m_innateInfoList;

    
	/// <summary>
	/// -1 means nothing is selected; ShowButtonState returns early in that case. Reset sets it to 0
	/// before anything reads it.
	/// </summary>
	int 									m_iCurrentIndex = -1;
	/// <summary>
	/// Both defaults are overwritten by Reset according to the selected mode.
	/// </summary>
	int										m_totalRow = 4;
	int										m_TotalLevel = 5;
#endregion

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
	}

	public void Reset()
	{
		// Mode 0 has three grid rows, a level cap of 5 and a point counter, with buy and reset
		// buttons. The price widgets are hidden.
		if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
		{
			m_totalRow = 3;
			m_TotalLevel = 5;
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_rightListDownLine.gameObject,true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_pointText.gameObject,true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyPointButton.gameObject,true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_resetButton.gameObject,true);

			CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradePriceImage.gameObject,false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradePriceText.gameObject,false);

			// The handler is named by string, so it must keep matching the method name
			// Click_UpgradeButton below.
			CommonModule_TUIMisc.AddInvokeEvent(m_upgradeButton,this.gameObject,this.GetType().Name,"Click_UpgradeButton",null);

			m_bShowBuyPointButton = m_innateForUser.CanBuyPoint();
			// The buy button is shown, and disabled when no more points can be bought.
			ShowBuyPointButton(true,!m_bShowBuyPointButton);
		}
		else if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
		{
			// Mode 1 has one grid row and a level cap of 20. It shows a price instead of the
			// points widgets, and it adds the unlock button and the unlock confirmation panel.
			m_totalRow = 1;
			m_TotalLevel = 20;
			m_bShowBuyPointButton = false;
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_rightListDownLine.gameObject,false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_pointText.gameObject,false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyPointButton.gameObject,false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_resetButton.gameObject,false);

			CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradePriceImage.gameObject,true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradePriceText.gameObject,true);

			CommonModule_TUIMisc.AddInvokeEvent(m_upgradeButton,this.gameObject,this.GetType().Name,"Click_UpgradeButton",null);
			
			CommonModule_TUIMisc.AddInvokeEvent(m_unlockButton,this.gameObject,this.GetType().Name,"Click_UnlockButton",null);
			CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_yesButton,this.gameObject,this.GetType().Name,"Click_UnlockYesButton",null);
			CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_noButton,this.gameObject,this.GetType().Name,"Click_UnlockNoButton",null);
			ShowBuyPointButton(m_bShowBuyPointButton,true);
		}
		
		m_iCurrentIndex = 0;
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconBGImage.gameObject,false);
	
		m_BuyPointsPopPanel.m_noButton.SetClickAudio("UI_back");
		m_commonPopPanel.m_noButton.SetClickAudio("UI_back");
		m_ResetPointsPopPanel.m_noButton.SetClickAudio("UI_back");
		m_updatePopPanel.m_yesButton.SetClickAudio("UI_update");
		m_updatePopPanel.m_noButton.SetClickAudio("UI_back");

		// Empties the detail pane until ShowFirstInnate and UpdateInnateInfo fill it for entry 0.
		CommonModule_TUIMisc.SetImage(m_iconImage,string.Empty);
		CommonModule_TUIMisc.SetLabel(m_nameText,string.Empty);
		CommonModule_TUIMisc.SetLabel(m_descText,string.Empty);
		CommonModule_TUIMisc.SetLabel(m_funnyDescText,string.Empty);
		CommonModule_TUIMisc.SetLabel(m_lvText[0],string.Empty);
		CommonModule_TUIMisc.SetLabel(m_lvText[1],string.Empty);
		CommonModule_TUIMisc.SetLabel(m_lvText[2],string.Empty);
		CommonModule_TUIMisc.SetLabel(m_lvText[3],string.Empty);
		CommonModule_TUIMisc.SetLabel(m_lvText[4],string.Empty);

		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_yesButton,this.gameObject,this.GetType().Name,"Click_YesButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_noButton,this.gameObject,this.GetType().Name,"Click_NoButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_okButton,this.gameObject,this.GetType().Name,"Click_OKButton",null);

		CommonModule_TUIMisc.AddInvokeEvent(m_BuyPointsPopPanel.m_yesButton,this.gameObject,this.GetType().Name,"Click_BuyPointsYesButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_BuyPointsPopPanel.m_noButton,this.gameObject,this.GetType().Name,"Click_BuyPointsNoButton",null);

		CommonModule_TUIMisc.AddInvokeEvent(m_ResetPointsPopPanel.m_yesButton,this.gameObject,this.GetType().Name,"Click_ResetPointsYesButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_ResetPointsPopPanel.m_noButton,this.gameObject,this.GetType().Name,"Click_ResetPointsNoButton",null);
		
		CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_yesButton,this.gameObject,this.GetType().Name,"Click_UpdateYesButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_noButton,this.gameObject,this.GetType().Name,"Click_UpdateNoButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_updatePopPanel.m_okButton,this.gameObject,this.GetType().Name,"Click_UpdateOkButton",null);
		
		CommonModule_TUIMisc.AddInvokeEvent(m_buyPointButton,this.gameObject,this.GetType().Name,"Click_BuyPointButton",null);

		CommonModule_TUIMisc.AddInvokeEvent(m_resetButton,this.gameObject,this.GetType().Name,"Click_ResetButton",null);
		
		// All pop-ups start closed, so none stays open from an earlier visit.
		m_commonPopPanel.Close();
		m_BuyPointsPopPanel.Close();
		m_ResetPointsPopPanel.Close();
		m_unlockPopPanel.Close();
		m_updatePopPanel.Close();
		m_rentExpirationPopPanel.Close();

		InitializeData();
		ShowButtonState(10);
		SetInnateList();
		
		SetInnatePoint(m_innateForUser.GetInnatePoint());
		
		m_commonBG.SetScrollList(m_innateScrollList);
		
		ShowFirstInnate();

		ShowButtonState(m_innateDataList[m_iCurrentIndex].currentLevel);
        UpdateInnateInfo(true, m_innateDataList[m_iCurrentIndex].currentLevel); 
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Marks the first grid cell as selected and clears any other cell that still shows as
	/// selected. It only changes button visuals; m_iCurrentIndex is also reset to 0.
	/// </summary>
	void ShowFirstInnate()
	{
		m_iCurrentIndex = 0;
		for(int h = 0; h < m_innateDataUIList.Count; h++)
		{
			TUIButtonSelect button = m_innateDataUIList[h].m_selectButton;
			if(h == m_iCurrentIndex )
			{
				button.SetSelected(true);
			}
			else if( button.IsSelected() )
			{
				button.SetSelected(false);
			}
		}
	}

	/// <summary>
	/// Shows the unlock or upgrade button, and tints the detail icon, for the selected talent. Both
	/// buttons are hidden first, so a level above m_TotalLevel leaves both hidden and the tint
	/// unchanged.
	/// </summary>
	void ShowButtonState(int level)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_unlockButton.gameObject,false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradeButton.gameObject,false);
		
		if( m_iCurrentIndex < 0 )
			return;
        // Unlocked talents get the upgrade button while below the cap, or the finished tint once
        // the level equals the cap.
        if (m_innateDataList[m_iCurrentIndex].currentState != Hola_UIDataCenter.CommonState.STATE_LOCK)
		{
			if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_unlockButton.gameObject,false);
			}
			
			if(level < m_TotalLevel )
			{
				CommonModule_TUIMisc.SetImageColor(m_iconImage,new Color(101f/255, 174f/255, 253f/255));
				CommonModule_TUIMisc.SetImageColor(m_iconBGImage,new Color(101f/255, 174f/255, 253f/255));

				CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradeButton.gameObject,true);
				m_upgradeButton.Reset();
			}
			else if( level == m_TotalLevel )
			{
				CommonModule_TUIMisc.SetImageColor(m_iconImage,new Color(100f/255, 235f/255, 161f/255));
				CommonModule_TUIMisc.SetImageColor(m_iconBGImage,new Color(100f/255, 235f/255, 161f/255));

				CommonModule_TUIMisc.ShowGameObjectRecursively(m_upgradeButton.gameObject,false);
			}
		}
		else
		{
			// Locked talents get the unlock button in mode 1 only, and always get the grey tint.
			if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_unlockButton.gameObject,true);
			}
			CommonModule_TUIMisc.SetImageColor(m_iconImage,new Color(66f/255, 66f/255, 66f/255));
			CommonModule_TUIMisc.SetImageColor(m_iconBGImage,new Color(66f/255, 66f/255, 66f/255));
		}
	}

	/// <summary>
	/// Pulls fresh copies of both lists; the two must stay index-aligned, with one data entry and
	/// one info entry per talent.
	/// </summary>
	void InitializeData()
	{
		m_innateDataList = m_innateForUser.GetInnateData();
		m_innateInfoList = m_innateForUser.GetInnateInformation();
	}

	/// <summary>
	/// Rebuilds the grid from scratch: it empties the scroll list, then clones one row prefab per
	/// row.
	/// </summary>
	void SetInnateList()
	{
		m_innateScrollList.Clear(true);
		m_innateDataUIList = new List<Halo_InnateDataUI>();
		for (int i = 0; i < m_totalRow; i++)
		{
			// The second argument is not read by SetInnateData.
			SetInnateData(i,1);
		}
	}
	
	/// <summary>
	/// Clones one row and gives each cell in it a talent index. The offset is 4 times the row
	/// number, so each row covers four talents: row 2, cell 1 gives index 9. A row number above 3
	/// leaves the offset at 0.
	/// </summary>
	void SetInnateData(int multiple,int index)
	{
		GameObject go = (GameObject)Instantiate(m_innatePrefab);

		if( go != null)
		{
			Hola_DataGroup dataGroup  = go.GetComponent<Hola_DataGroup>();
			if( dataGroup != null )
			{
				m_innateScrollList.Add(dataGroup);
				for (int i = 0; i < dataGroup.m_dataGroup.Length; i++)
				{
					Halo_InnateDataUI data =dataGroup.m_dataGroup[i].GetComponent<Halo_InnateDataUI>();
					
					if( data != null )
					{
						if( m_innateRect != null )
						{
							// Assumes each cell carries a TUIClipBinder.
							data.GetComponent<TUIClipBinder>().SetClipRect(m_innateRect);
						}

						int realIndex = 0;
						if( multiple == 0 )
						{
							realIndex = i;
						}
						else if( multiple == 1 )
						{
							realIndex = 4 + i;
						}
						else if( multiple == 2 )
						{
							realIndex = 8 + i;
						}
						else if( multiple == 3 )
						{
							realIndex = 12 + i;
						}
						SetInnateDataUI(data,realIndex);
						m_innateDataUIList.Add(data);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets up one grid cell for a talent. It binds selection with realIndex as the event data,
	/// which Select_InnateButton reads back from control.data. It applies the mode's sprite and
	/// layout, then sets the level text, icon, lock state and notice marker.
	/// </summary>
	void SetInnateDataUI(Halo_InnateDataUI data,int realIndex)
	{
		CommonModule_TUIMisc.AddInvokeEvent(data.m_selectButton,this.gameObject,this.GetType().Name,"Select_InnateButton",realIndex);
		if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
		{	
			CommonModule_TUIMisc.SetImage(data.m_selectButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),"pian");
			CommonModule_TUIMisc.SetImage(data.m_selectButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),"pian");
		}
		else if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
		{	
			// Mode 1 cells use the wider sprite and shift the text and labels to x = 3.5, keeping
			// their y and z.
			float m_offset = 3.5f;
			data.m_descText.transform.localPosition = new Vector3(m_offset,data.m_descText.transform.localPosition.y,data.m_descText.transform.localPosition.z);
			data.m_selectButton.m_NormalLabelObj.transform.localPosition = new Vector3(m_offset,data.m_selectButton.m_NormalLabelObj.transform.localPosition.y,data.m_selectButton.m_NormalLabelObj.transform.localPosition.z);
			data.m_selectButton.m_PressLabelObj.transform.localPosition = new Vector3(m_offset,data.m_selectButton.m_PressLabelObj.transform.localPosition.y,data.m_selectButton.m_PressLabelObj.transform.localPosition.z);

			CommonModule_TUIMisc.SetImage(data.m_selectButton.m_NormalLabelObj.GetComponent<TUIMeshSprite>(),"pian_big");
			CommonModule_TUIMisc.SetImage(data.m_selectButton.m_PressLabelObj.GetComponent<TUIMeshSprite>(),"pian_big");
		}
		// Shown as level over cap, for example "3/5" in mode 0 or "12/20" in mode 1.
		data.SetDescription(m_innateDataList[realIndex].currentLevel.ToString()+"/"+m_TotalLevel);
        data.SetIcon(m_innateDataList[realIndex].iconName + "-2");
		
        // Three states: a locked talent gets the grey icon and the lock image, an unlocked one
        // below the cap gets one state, and one at the cap gets the other.
        if (m_innateDataList[realIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
		{
			data.SetIconState(Halo_InnateDataUI.InnateIconState.HuiSe);
			data.ShowLockImage(true);
		}
		else
		{
			data.ShowLockImage(false);
			if(m_innateDataList[realIndex].currentLevel < m_TotalLevel)
			{
				data.SetIconState(Halo_InnateDataUI.InnateIconState.LanSe);
			}
			else
			{
				data.SetIconState(Halo_InnateDataUI.InnateIconState.LvSe);
			}
		}
        data.ShowNoticeImage(m_innateInfoList[realIndex].bShowNotice);
	}

	/// <summary>
	/// Points spent per upgrade in mode 0; Click_UpgradeButton passes this to OnClickUpgradeButton.
	/// </summary>
	int GetPoint()
	{
		return 1;
	}

	int GetCrystal()
	{
		return 25;
	}

	int GetResetCrystal()
	{
		return 10;
	}

	/// <summary>
	/// show controls the visibility of both the button and the bought-points label. bDisable only
	/// applies when the button is shown.
	/// </summary>
	void ShowBuyPointButton(bool show,bool bDisable)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_buyPointButton.gameObject,show);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_externPointsDescText.gameObject,show);
		if( show )
		{
			m_buyPointButton.Disable(bDisable);
			// Displays the bought count over a fixed cap of 8, for example "Extern Points: [3/8]".
			m_externPointsDescText.Text = "Extern Points: [" + m_innateForUser.GetBoughtPointCount().ToString() + "/" + 8 + "]";
		}
	}
	
    void SetInnatePoint(int point)
	{
        CommonModule_TUIMisc.SetLabel(m_pointText, "Remaining Points : " + point);
	}

	/// <summary>
	/// With needAllUpdate it redraws every cell from the refreshed lists. Otherwise it only updates
	/// the level text of the selected cell. The full pass walks m_innateDataList.Count and indexes
	/// the cell list with the same i, so the grid must hold at least as many cells as there are
	/// talents.
	/// </summary>
	void UpdateInnateData(bool needAllUpdate = false)
	{
		if( needAllUpdate )
		{
			for (int i = 0; i < m_innateDataList.Count; i++)
			{
				Halo_InnateDataUI data = m_innateDataUIList[i];
                data.SetDescription(m_innateDataList[i].currentLevel.ToString() + "/" + m_TotalLevel);
                data.SetIcon(m_innateDataList[i].iconName + "-2");
				// The two mode branches apply the same lock and cap rules, so any change here has
				// to be made in both.
				if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
				{	
                    if (m_innateDataList[i].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
					{
						data.SetIconState(Halo_InnateDataUI.InnateIconState.HuiSe);
						data.ShowLockImage(true);
					}
					else
					{
						data.ShowLockImage(false);
						if(m_innateDataList[i].currentLevel < m_TotalLevel)
						{
							data.SetIconState(Halo_InnateDataUI.InnateIconState.LanSe);
						}
						else
						{
							data.SetIconState(Halo_InnateDataUI.InnateIconState.LvSe);
						}
					}
				}
				else if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
				{	
                    if (m_innateDataList[i].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
					{
						data.SetIconState(Halo_InnateDataUI.InnateIconState.HuiSe);
						data.ShowLockImage(true);
					}
					else
					{
						data.ShowLockImage(false);
						if(m_innateDataList[i].currentLevel < m_TotalLevel)
						{
							data.SetIconState(Halo_InnateDataUI.InnateIconState.LanSe);
						}
						else
						{
							data.SetIconState(Halo_InnateDataUI.InnateIconState.LvSe);
						}
					}
				}
                data.ShowNoticeImage(m_innateInfoList[i].bShowNotice);
			}
		}
		else
		{
			m_innateDataUIList[m_iCurrentIndex].SetDescription(m_innateDataList[m_iCurrentIndex].currentLevel.ToString() + "/" + m_TotalLevel);
		}
	}

	/// <summary>
	/// Fills one detail-pane line and sizes it to its text. Empty text collapses the line to zero
	/// size, so it takes no room in the list. Otherwise the width is 140 and the height is the text
	/// half-height times 2.3 plus a padding that depends on index: with extents.y = 10 and index 0
	/// the height is 23 + 10 = 33.
	/// </summary>
	void SetDescritpionData(string text,Hola_AttributeDataUI data,int index)
	{
		if(text == string.Empty)
		{
			data.GetComponent<TUIControlImpl>().size = new Vector2(0,0);
		}
		else
		{
			CommonModule_TUIMisc.SetLabel(data.m_nameText,text);
			int m_offsetHeight = 0;
			if( index == 0 )
			{//The title : Unlocked Requirements
				m_offsetHeight = 10;
			}
			else if( index == 1 )
			{//The title : Description
				m_offsetHeight = 5;
			}
			else if( index == 2 )
			{//specific content
				m_offsetHeight = 5;
			}
			data.GetComponent<TUIControlImpl>().size = new Vector2(140,data.m_nameText.CalculateBounds(text).extents.y * 2.3f + m_offsetHeight);
		}
	}

	public void SetTextColor(Hola_UIDataCenter.TalentDataInfo info)
	{
		int startIndex = 2;
		 for(int i = startIndex;i < m_controlList.Count; i++)
		{
			// Expects m_controlList to hold exactly two lines more than listLvDesc has entries, as
			// SetInnateAtrribute builds it.
			CommonModule_TUIMisc.SetLabel(m_controlList[i].GetComponent<Hola_AttributeDataUI>().m_nameText,info.listLvDesc[i - startIndex]);

			int level = (info.currentLevel - 1) / 5;
			int currentLevel = level * 5 + i - 1;
			if( info.currentLevel == currentLevel )
			{
				m_controlList[i].GetComponent<Hola_AttributeDataUI>().m_nameText.Color = new Color(100f/255, 235f/255, 161f/255);
			}
			else
			{
				m_controlList[i].GetComponent<Hola_AttributeDataUI>().m_nameText.Color = new Color(66f/255, 66f/255, 66f/255);
			}
		}
	}

	/// <summary>
	/// Rebuilds the detail pane for one talent in a fixed order: the unlock requirement, the
	/// description, then one line per level description. While doing so it adds up the line heights
	/// so it can scroll to the current level. The icon and state parameters are not read.
	/// </summary>
	public void SetInnateAtrribute(Hola_UIDataCenter.TalentDataInfo info,string icon,Hola_UIDataCenter.SpecialState state)
	{
		float totalHeight = 0f;
		float realHeight = 0f;
		
		m_leftScrollList.Clear(true);
		m_controlList = new List<TUIControl>();
		{
			GameObject go = (GameObject)Instantiate(m_innateLevelDescPrefab);
			if( go != null)
			{
				go.GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);
				Hola_AttributeDataUI data = go.GetComponent<Hola_AttributeDataUI>();
				
				if( data != null )
				{
					// The requirement line keeps this color because SetTextColor only recolors
					// lines from index 2 on.
					data.m_nameText.Color = new Color( 191f/255,1f/255,1f/255);
					SetDescritpionData(info.unlockDesc,data,0);
					m_leftScrollList.Add(data);
				}
				// The line is added even when the component is missing, so m_controlList indices
				// always match the order of the blocks here.
				m_controlList.Add(go.GetComponent<Hola_AttributeDataUI>());
				totalHeight += go.GetComponent<TUIControlImpl>().size.y;
			}
		}
		
		{
			GameObject go = (GameObject)Instantiate(m_innateLevelDescPrefab);
			if( go != null)
			{
				go.GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);
				Hola_AttributeDataUI data = go.GetComponent<Hola_AttributeDataUI>();
				
				if( data != null )
				{
					data.m_nameText.Color = new Color(101f/255, 174f/255, 253f/255);
					SetDescritpionData(info.description,data,1);
					m_leftScrollList.Add(data);
				}
				m_controlList.Add(go.GetComponent<Hola_AttributeDataUI>());
				totalHeight += go.GetComponent<TUIControlImpl>().size.y;
			}
		}
		
		
		for (int i = 0; i < info.listLvDesc.Count; i++)
		{
			GameObject go = (GameObject)Instantiate(m_innateLevelDescPrefab);
			if( go != null)
			{
				go.GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);
				Hola_AttributeDataUI data = go.GetComponent<Hola_AttributeDataUI>();
				
				if( data != null )
				{
					SetDescritpionData(info.listLvDesc[i],data,2);
					m_leftScrollList.Add(data);
				}
				m_controlList.Add(go.GetComponent<Hola_AttributeDataUI>());
				totalHeight += go.GetComponent<TUIControlImpl>().size.y;
				
				// Same window mapping as in SetTextColor, shifted because i counts from 0 here.
				// realHeight becomes the running height up to and including the current-level
				// line, and stays 0 if no line matches.
				int level = (info.currentLevel - 1) / 5;
				int currentLevel = level * 5 + i + 1;
				if( info.currentLevel == currentLevel )
				{
					realHeight = totalHeight;
				}
			}
		}
		
		CommonModule_TUIMisc.SetLabel(m_descText,string.Empty);
		SetTextColor(info);
		CommonModule_TUIMisc.SetLabel(m_nameText,info.realName);

		// Scrolls only when the content is taller than the viewport. For example, realHeight 150
		// and totalHeight 300 scroll to 0.5. If the content fits, the scroll bar is hidden.
		if( totalHeight > m_leftScrollList.size.y )
		{
			m_leftScrollList.ScrollListTo(Mathf.Clamp01(realHeight / totalHeight));
			m_leftScroll.SetScrollList(m_leftScrollList);
			
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject,true);
		}
		else
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject,false);
		}
	}

    /// <summary>
    /// Fills the detail pane for m_iCurrentIndex: icon, name, flavour text and the attribute lines,
    /// plus the mode 1 price. The first and level parameters are not read.
    /// </summary>
    void UpdateInnateInfo(bool first, int level)
	{
        var info = m_innateInfoList[m_iCurrentIndex];

		CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconBGImage.gameObject,true);
		CommonModule_TUIMisc.SetImage(m_iconImage,m_innateDataList[m_iCurrentIndex].iconName + "-2");
		CommonModule_TUIMisc.SetLabel(m_nameText,info.realName);
		
		CommonModule_TUIMisc.SetLabel(m_funnyDescText,info.funnyDesc);
		SetInnateAtrribute(info,string.Empty,Hola_UIDataCenter.SpecialState.None);

		if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
		{
		}
		else if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
		{
            // Mode 1 price rules: a locked talent shows its unlock crystal cost; below the cap it
            // shows the upgrade price, but only when that price is above 0; at the cap the price
            // is cleared. When the price is 0 or less, the old price stays on screen.
            if (m_innateDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
			{
                CommonModule_TUIMisc.SetImage(m_upgradePriceImage, "SJ");
                CommonModule_TUIMisc.SetLabel(m_upgradePriceText, m_innateDataList[m_iCurrentIndex].unlockCrystal.ToString());
			}
			else if( info.currentLevel < m_TotalLevel )
			{
                int price = 0;
                m_innateForUser.GetCurrentSpecialTalentUpgradePrice(m_iCurrentIndex, ref price);

                if (price > 0)
                {
                    CommonModule_TUIMisc.SetImage(m_upgradePriceImage, "JB");
                    CommonModule_TUIMisc.SetLabel(m_upgradePriceText, price.ToString());
                }
			}
			else
			{
				CommonModule_TUIMisc.SetImage(m_upgradePriceImage,string.Empty);
				CommonModule_TUIMisc.SetLabel(m_upgradePriceText,string.Empty);
			}
		}
		
		// Runs SetTextColor a second time, after the call already made inside SetInnateAtrribute,
		// on the same info.
		SetTextColor(info);
	}

#region AboutCallback
	/// <summary>
	/// Called on grid cell events; only selection is handled. The talent index comes from
	/// control.data, which SetInnateDataUI set, so it is the realIndex and not the cell's position
	/// in a row.
	/// </summary>
	void Select_InnateButton(TUIControl control,int eventType,float wparam,float lparam,System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Selected )
		{
			m_iCurrentIndex = (int)control.data;
			
            m_innateForUser.SelectButton(m_iCurrentIndex);

			// Clears the selected look from every other cell under the grid.
			CommonModule_TUIMisc.ResetButtonSelectState(m_innateScrollList.gameObject,(TUIButtonSelect)control,false);
			
			ShowButtonState(m_innateDataList[m_iCurrentIndex].currentLevel);
            UpdateInnateInfo(true, m_innateDataList[m_iCurrentIndex].currentLevel);

			if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
			{
				
			}
			else if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
			{
                // Repeats the mode 1 price rules of UpdateInnateInfo, but reads the cap check from
                // the info list instead of the data list.
                if (m_innateDataList[m_iCurrentIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
				{
					CommonModule_TUIMisc.SetImage(m_upgradePriceImage,"SJ");
					CommonModule_TUIMisc.SetLabel(m_upgradePriceText,m_innateDataList[m_iCurrentIndex].unlockCrystal.ToString());
				}
                else if (m_innateInfoList[m_iCurrentIndex].currentLevel < m_TotalLevel)
				{
                    int price = 0;
                    m_innateForUser.GetCurrentSpecialTalentUpgradePrice(m_iCurrentIndex, ref price);

                    if (price > 0)
                    {
                        CommonModule_TUIMisc.SetImage(m_upgradePriceImage, "JB");
                        CommonModule_TUIMisc.SetLabel(m_upgradePriceText, price.ToString());
                    }
				}
				else
				{
					CommonModule_TUIMisc.SetImage(m_upgradePriceImage,string.Empty);
					CommonModule_TUIMisc.SetLabel(m_upgradePriceText,string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Upgrades the selected talent. In mode 0 it spends GetPoint() talent points and shows a
	/// message pop-up when they are lacking. In mode 1 it fetches the current price and lets
	/// m_innateForUser check gold and crystals. After a successful upgrade the lists are re-fetched
	/// before the grid, buttons and pane are redrawn, because those all read the lists.
	/// </summary>
	void Click_UpgradeButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
			{
                Hola_UIDataCenter.PointState pointState = m_innateForUser.OnClickUpgradeButton(GetPoint());
                if (pointState == Hola_UIDataCenter.PointState.STATE_LACK)
				{
					m_updatePopPanel.Open(true);
					m_updatePopPanel.SetTitle(string.Empty);
					m_updatePopPanel.SetDescription("Not enough talent points!");
					
					// Stops after showing the pop-up, so nothing is applied or refreshed.
					return;
				}
				else if(pointState == Hola_UIDataCenter.PointState.STATE_ENOUGH)
				{
                    m_innateForUser.UpdateAfterClickUpgradeButton(m_iCurrentIndex);

					SetInnatePoint(m_innateForUser.GetInnatePoint());

                    InitializeData();
					UpdateInnateData(true);
					ShowButtonState(m_innateDataList[m_iCurrentIndex].currentLevel);
					UpdateInnateInfo(false, m_innateDataList[m_iCurrentIndex].currentLevel);
				}
			}
			else if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 1 )
			{
                // The price is fetched again at click time, so the amount charged is the one
                // m_innateForUser reports now and not the label on screen.
                int price = 0;
                m_innateForUser.GetCurrentSpecialTalentUpgradePrice(m_iCurrentIndex, ref price);

                Hola_UIDataCenter.MoneyState moneyState = m_innateForUser.OnClickUpgradeButton_SpecialTalent(price);
                if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
				{
                    m_innateForUser.UpdateAfterClickUpgradeButton_SpecialTalent(m_iCurrentIndex, price);

					SetInnatePoint(m_innateForUser.GetInnatePoint());
				
                    InitializeData();
					UpdateInnateData(true);
					ShowButtonState(m_innateDataList[m_iCurrentIndex].currentLevel);
					UpdateInnateInfo(false, m_innateDataList[m_iCurrentIndex].currentLevel);
				}
                else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
				{
					m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
				}
                else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
				{
					m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Checks only whether the crystal cost can be paid. The actual unlock waits for the
	/// confirmation panel; any state other than enough or lacking crystals does nothing.
	/// </summary>
	void Click_UnlockButton(TUIControl control,int eventType,float wparam,float lparam,System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{			
			int cost = m_innateDataList[m_iCurrentIndex].unlockCrystal;

            Hola_UIDataCenter.MoneyState moneyState = m_innateForUser.GetUnlockCrystalState(cost);

            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
			{
				m_unlockPopPanel.Open(false);
				m_unlockPopPanel.SetDescription("Spend " + cost + " tCrystals to unlock the talent?");
			}
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
			}
		}
	}

	/// <summary>
	/// Applies the unlock, refreshes everything, then reapplies the cell at m_iCurrentIndex so its
	/// lock image and icon state follow the new state. This assumes the grid position equals the
	/// talent index.
	/// </summary>
	void Click_UnlockYesButton(TUIControl control,int eventType,float wparam,float lparam,System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{	
			m_unlockPopPanel.Close();
			
            m_innateForUser.OnClickUnlockYesButton();

            InitializeData();
			UpdateInnateData(true);
			ShowButtonState(m_innateDataList[m_iCurrentIndex].currentLevel);
			UpdateInnateInfo(false, m_innateDataList[m_iCurrentIndex].currentLevel);
			SetInnateDataUI(m_innateDataUIList[m_iCurrentIndex],m_iCurrentIndex);
		}
	}

	void Click_UnlockNoButton(TUIControl control,int eventType,float wparam,float lparam,System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{	
			m_unlockPopPanel.Close();
		}
	}
	
	/// <summary>
	/// Applies the upgrade for the selected talent after closing the panel; no refresh of the lists
	/// or view follows here.
	/// </summary>
	void Click_UpdateYesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_updatePopPanel.Close();

            m_innateForUser.UpdateAfterClickUpgradeButton(m_iCurrentIndex);
		}
	}

	void Click_UpdateNoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_updatePopPanel.Close();
		}
	}

	void Click_UpdateOkButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_updatePopPanel.Close();
		}
	}

	/// <summary>
	/// Opens the purchase confirmation with the price at this moment; Click_BuyPointsYesButton
	/// reads the price again when confirming.
	/// </summary>
	void Click_BuyPointButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_BuyPointsPopPanel.Open(false);
            int price = m_innateForUser.GetCurrentBuyPointCrystalPrice();
			m_BuyPointsPopPanel.SetDescription("Spend " + price + " tCrystals to get 1 talent points?");
		}
	}
	
	/// <summary>
	/// Opens the reset confirmation showing the reset price; the charge itself happens in
	/// Click_ResetPointsYesButton.
	/// </summary>
	void Click_ResetButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_ResetPointsPopPanel.Open(false);
            int price = m_innateForUser.GetResetPointCrystalPrice();
			m_ResetPointsPopPanel.SetDescription("Spend " + price + " tCrystals to reset all talent points?");
		}
	}
	
	/// <summary>
	/// On confirmation it tells m_innateForUser, then fades the top bar to the "BankUI" screen.
	/// </summary>
	void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_commonPopPanel.Close();
            m_innateForUser.OnClickYesButton();
			m_topGeneral.FadeOut("BankUI",true);
		}
	}
	
	void Click_NoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_commonPopPanel.Close();
		}
	}
	
	void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_commonPopPanel.Close();
		}
	}

	/// <summary>
	/// Buys one point at the price read at confirmation time. The first argument is always 0 in
	/// this path. On success the remaining-points label is updated, and in mode 0 the buy button is
	/// re-enabled or disabled by CanBuyPoint.
	/// </summary>
	void Click_BuyPointsYesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_BuyPointsPopPanel.Close();

            int price = m_innateForUser.GetCurrentBuyPointCrystalPrice();
            Hola_UIDataCenter.MoneyState moneyState = m_innateForUser.OnClickBuyPointButton(0, price);
            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
			}
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
			}
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
			{
                m_innateForUser.UpdateAfterClickBuyPointYesButton(0, price);

                SetInnatePoint(m_innateForUser.GetInnatePoint());

				if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
				{
                    m_bShowBuyPointButton = m_innateForUser.CanBuyPoint();
					ShowBuyPointButton(true,!m_bShowBuyPointButton);
				}
			}
		}
	}
	
	void Click_BuyPointsNoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_BuyPointsPopPanel.Close();
		}
	}

	/// <summary>
	/// Resets all points after payment. InitializeData runs before every redraw, so the grid and
	/// pane show the reset levels. Mode 0 then re-checks whether more points can be bought.
	/// </summary>
	void Click_ResetPointsYesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_ResetPointsPopPanel.Close();

            Hola_UIDataCenter.MoneyState moneyState = m_innateForUser.OnClickResetPointButton();
            if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKGOLD)
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(true);
			}
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL)
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
			}
            else if (moneyState == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
			{
                m_innateForUser.UpdateAfterClickResetButton();

                InitializeData();

                SetInnatePoint(m_innateForUser.GetInnatePoint());
                UpdateInnateData(true);
                UpdateInnateInfo(false, m_innateDataList[m_iCurrentIndex].currentLevel);
				ShowButtonState(m_innateDataList[m_iCurrentIndex].currentLevel);

				if( Hola_InnateUI_ForUser.sTalentSelectedSlot == 0 )
				{
                    m_bShowBuyPointButton = m_innateForUser.CanBuyPoint();
					ShowBuyPointButton(true,!m_bShowBuyPointButton);
				}
			}
		}
	}
	
	void Click_ResetPointsNoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if( eventType == (int)TUIButton.EVENT.EV_Click )
		{
			m_ResetPointsPopPanel.Close();
		}
	}
#endregion
}
