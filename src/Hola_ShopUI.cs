/*
 * Builds and drives the shop menu. Reset takes the slot list from m_shopForUser, fills a scroll
 * list with rows of three Hola_ShopDataUI cells, and wires the popup buttons to handlers that are
 * found by method name. The slot index picks each cell's name from Hola_UIDataCenter.ShopName and
 * its weapon, skill or innate layout, and it is stored in m_iCurrentIndex when a cell is pressed.
 * The unlock handlers read that index back to charge for the same cell and redraw it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hola_ShopUI : MonoBehaviour 
{
	private const int EVENT_SINGLE_PRESS = 3;

	public Halo_MainShopUI m_mainShopUI;
	public TUIScrollList m_shopScrollList;
	public GameObject m_shopPrefab;
	public TUIRect m_shopRect;
	public Hola_CommonBGUI m_commonBG;
	public Hola_TopGeneralUI m_topGeneral;
	public Hola_CommonPopPanel m_commonPopPanel;
	public Halo_UnlockPopPanel m_unlockPopPanel;
	public Halo_RentExpirationPopPanel m_rentExpirationPopPanel;
	public Hola_ShopUI_ForUser m_shopForUser;
	private List<Hola_UIDataCenter.ShopData> m_shopDataList;
	/// <summary>
	/// Only filled cells are added, in slot order, so a cell's list position equals its slot index.
	/// </summary>
	private List<Hola_ShopDataUI> m_shopDataUIList = new List<Hola_ShopDataUI>();
	/// <summary>
	/// Stays -1 until a cell is pressed. The unlock handler indexes both lists with it.
	/// </summary>
	private int m_iCurrentIndex = -1;
	
	/// <summary>
	/// Clears the selection, sets the popup click sounds, registers the four popup handlers, closes
	/// the popups and rebuilds the list. The data must be loaded before SetShopList reads it.
	/// </summary>
	public void Reset()
	{
		m_iCurrentIndex = -1;
		m_unlockPopPanel.m_yesButton.SetClickAudio("UI_unlock");
		m_unlockPopPanel.m_noButton.SetClickAudio("UI_back");
		
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_yesButton,gameObject,this.GetType().Name,"Click_YesButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_noButton,gameObject,this.GetType().Name,"Click_NoButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_yesButton,gameObject,this.GetType().Name,"Click_UnlockYesButton",null);
		CommonModule_TUIMisc.AddInvokeEvent(m_unlockPopPanel.m_noButton,gameObject,this.GetType().Name,"Click_UnlockNoButton",null);

		m_commonPopPanel.Close();
		m_rentExpirationPopPanel.Close();
		
		InitializeData();
		SetShopList();
	}

	void Update () 
	{
	}
	
	private void InitializeData()
	{
		m_shopDataList = m_shopForUser.GetShopData();
	}
	
	/// <summary>
	/// Adds one row for each full group of three slots, then a partial row. With 10 slots, rows 0
	/// to 2 get three cells each and SetShopData(3, 1) adds one filled cell and two blank ones.
	/// With 9 slots, SetShopData(3, 0) returns at once.
	/// </summary>
	private void SetShopList()
	{
		m_shopScrollList.Clear(true);
		m_shopDataUIList = new List<Hola_ShopDataUI>();
		int count = m_shopDataList.Count;
		for (int i = 0; i < count / 3;++i)
		{
			SetShopData(i,3);
		}
		SetShopData(count / 3,count % 3);
	}
	
	/// <summary>
	/// multiple is the row number and index is the count of filled cells in that row, from 1 to 3.
	/// Cell i gets slot multiple*3+i while i &lt; index; the other cells are blanked.
	/// </summary>
	private void SetShopData(int multiple,int index)
	{
		if (index <= 0 || index > 3)
		{
			return;
		}
		
		GameObject shopGo = Instantiate(m_shopPrefab) as GameObject;
		if (null != shopGo)
		{
			Hola_DataGroup group = shopGo.GetComponent<Hola_DataGroup>();
			if (null != group)
			{
				m_shopScrollList.Add(group);
				for (int i = 0;i < 3; ++i)
				{
					Hola_ShopDataUI data = group.m_dataGroup[i].GetComponent<Hola_ShopDataUI>();
					if (null != m_shopRect)
					{
						data.gameObject.GetComponent<TUIClipBinder>().SetClipRect(m_shopRect);
					}
					
					if (null != data)
					{
						if (i < index)
						{
							int iButtonIndex = multiple * 3 + i;
							CommonModule_TUIMisc.AddInvokeEvent(data.m_clickButton,gameObject,this.GetType().Name,"Click_ShopButton",iButtonIndex);
							data.SetEmpty(false);
							
							if (m_shopDataList[iButtonIndex].showNotice)
							{
								data.ShowNoticeImage(true);
							}
							else
							{
								data.ShowNoticeImage(false);
							}

							// This is generic setup from the slot's state. The slot-specific
							// blocks below may override the name, lock, icon and state image.
							data.SetNameText(Hola_UIDataCenter.ShopName[iButtonIndex]);
							data.ShowLock(m_shopDataList[iButtonIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK ? true : false);
							data.SetStateImage(m_shopDataList[iButtonIndex].currentState);
							
							// A locked skill slot skips the empty check, so only an unlocked slot
							// with no icon shows "EMPTY".
							if (iButtonIndex == 5 || iButtonIndex == 6)
							{
								if (m_shopDataList[iButtonIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
								{}
								else if (string.Empty == m_shopDataList[iButtonIndex].iconName)
								{
									data.SetEmpty(true);
								}
								data.SetIconImage(m_shopDataList[iButtonIndex].iconName,Hola_UIDataCenter.UIType.UITYPE_SKILL);
							}
							else if (iButtonIndex == 7 || iButtonIndex == 8)
							{
								data.SetIconImage(m_shopDataList[iButtonIndex].iconName,Hola_UIDataCenter.UIType.UITYPE_INNATE);
								if (m_shopDataList[iButtonIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
								{
									data.SetNameText(m_shopDataList[iButtonIndex].nameText);
									data.ShowLock(true);
									data.SetStateImage(Hola_UIDataCenter.CommonState.STATE_LOCK);
									data.SetUnlockPriceText(string.Empty);
								}
							}
							else
							{
								data.SetIconImage(m_shopDataList[iButtonIndex].iconName,Hola_UIDataCenter.UIType.UITYPE_WEAPON);
							}
							
							// Locked slots 1, 2 and 6 show "X " plus the crystal cost, so 50 gives
							// "X 50". The button is re-enabled either way, because ShowLock(true)
							// disabled it and a press on it opens the unlock popup.
							if (iButtonIndex == 1 || iButtonIndex == 2 || iButtonIndex == 6)
							{
								if (m_shopDataList[iButtonIndex].currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
								{
									data.ShowLock(true);
									data.SetNameText(string.Empty);
									data.SetUnlockPriceText("X " + m_shopDataList[iButtonIndex].unlockCrystal);
									data.ShowCrystalImage(true);
									data.SetStateImage(Hola_UIDataCenter.CommonState.STATE_LOCK);
								}
								else
								{
									data.ShowLock(false);
									data.SetNameText(Hola_UIDataCenter.ShopName[iButtonIndex]);
									data.SetStateImage(Hola_UIDataCenter.CommonState.STATE_UNLOCK);
									if (string.Empty == m_shopDataList[iButtonIndex].iconName)
									{
										data.SetEmpty(true);
									}
								}
								data.m_clickButton.Disable(false);
							}

							// Slot 0 is always marked as equipped weapon 1. Slots 1 and 2 are
							// marked only when they hold an icon, and slots from 3 up get their
							// description cleared.
							if (iButtonIndex == 0)
							{
								data.SetStateImage("EQUIPPED-1");
								data.SetStateDesc("Weapon 1");
							}
							else if (iButtonIndex == 1)
							{
								if (string.Empty != m_shopDataList[iButtonIndex].iconName)
								{
									data.SetStateImage("EQUIPPED-1");
									data.SetStateDesc("Weapon 2");
								}
							}
							else if (iButtonIndex == 2)
							{
								if (string.Empty != m_shopDataList[iButtonIndex].iconName)
								{
									data.SetStateImage("EQUIPPED-1");
									data.SetStateDesc("Weapon 3");
								}
							}
							else
							{
								data.SetStateDesc(string.Empty);
							}
							
							m_shopDataUIList.Add(data);
						}
						else
						{
							data.ShowLock(false);
							data.SetNameText(string.Empty);
							data.m_clickButton.Disable(true);
							CommonModule_TUIMisc.SetImage(data.m_clickButton.m_DisableObj.GetComponent<TUIMeshSprite>(),"huisekuang");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Slots 0 to 2 select the gun and fade to it, unless slot 1 or 2 is locked, which opens the
	/// unlock popup instead. Slots 3 to 5 fade straight away. Slot 6 opens the skill unlock popup
	/// when locked, and locked slots 7 and 8 do nothing. The player is hidden on every press, and
	/// the popup handlers show it again.
	/// </summary>
	private void Click_ShopButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (EVENT_SINGLE_PRESS == eventType)
		{
			m_iCurrentIndex = (int)(control.data);
			m_shopForUser.OnClickShopButton(m_iCurrentIndex);
			if (0 == m_iCurrentIndex || 1 == m_iCurrentIndex || 2 == m_iCurrentIndex)
			{
				if ((1 == m_iCurrentIndex || 2 == m_iCurrentIndex) && Hola_UIDataCenter.CommonState.STATE_LOCK == m_shopDataList[m_iCurrentIndex].currentState)
				{
					m_unlockPopPanel.SetUnlockData("Unlock Weapon Slot","Do you want to unlock this weapon slot?",0,m_shopDataList[m_iCurrentIndex].unlockCrystal);
				}
				else
				{
					// The chosen slot and its icon name are saved before fading.
					UISaveData.Instance().CurrentGunIndex = m_iCurrentIndex;
					UISaveData.Instance().SetGunName(m_iCurrentIndex, m_shopDataList[m_iCurrentIndex].iconName);
	
					m_mainShopUI.FadeOut(m_iCurrentIndex);
				}
			}
			else if (3 == m_iCurrentIndex)
			{
				m_mainShopUI.FadeOut(m_iCurrentIndex);
			}
			else if (4 == m_iCurrentIndex)
			{
				m_mainShopUI.FadeOut(m_iCurrentIndex);
			}
			else if (5 == m_iCurrentIndex || 6 == m_iCurrentIndex)
			{
				if (6 == m_iCurrentIndex && Hola_UIDataCenter.CommonState.STATE_LOCK == m_shopDataList[m_iCurrentIndex].currentState)
				{
					m_unlockPopPanel.SetUnlockData("Unlock Skill Slot","Do you want to unlock this skill slot?",0,m_shopDataList[m_iCurrentIndex].unlockCrystal);
				}
				else
				{
					m_mainShopUI.FadeOut(m_iCurrentIndex);
				}
			}
			else if (7 == m_iCurrentIndex || 8 == m_iCurrentIndex)
			{
				if (Hola_UIDataCenter.CommonState.STATE_LOCK != m_shopDataList[m_iCurrentIndex].currentState)
				{
					m_mainShopUI.FadeOut(m_iCurrentIndex);
				}
			}
			m_mainShopUI.ShowPlayer(false);
		}
	}
	
	private void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (EVENT_SINGLE_PRESS == eventType)
		{
			m_commonPopPanel.Close();
			m_unlockPopPanel.Close();
			m_shopForUser.OnClickYesButton();
			m_topGeneral.FadeOut("BankUI",true);
		}
	}
	
	private void Click_NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (EVENT_SINGLE_PRESS == eventType)
		{
			m_commonPopPanel.Close();
			m_mainShopUI.ShowPlayer(true);
		}
	}
	
	/// <summary>
	/// Charges for the slot in m_iCurrentIndex. If the money is enough, the data entry is set to
	/// STATE_UNLOCK and the cell is redrawn in place as empty with the "danyuankuang-putong" frame,
	/// without rebuilding the list. If not, the insufficient-funds UI opens and the unlock popup
	/// stays open.
	/// </summary>
	private void Click_UnlockYesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (EVENT_SINGLE_PRESS == eventType)
		{
			int iPrice = m_shopDataList[m_iCurrentIndex].unlockCrystal;
			Hola_UIDataCenter.MoneyState state = m_shopForUser.OnClickUnlockYesButton(0,iPrice);
			if (Hola_UIDataCenter.MoneyState.STATE_ENOUGH == state)
			{
				m_unlockPopPanel.Close();
				if (1 == m_iCurrentIndex || 2 == m_iCurrentIndex)
				{
					if (1 == m_iCurrentIndex)
					{
						m_shopForUser.UnlockWeaponSlot2(iPrice);
					}
					else if(2 == m_iCurrentIndex)
					{
						m_shopForUser.UnlockWeaponSlot3(iPrice);
					}
					
					m_shopDataList[m_iCurrentIndex].currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
					m_shopDataUIList[m_iCurrentIndex].SetNameText(Hola_UIDataCenter.ShopName[m_iCurrentIndex]);
					m_shopDataUIList[m_iCurrentIndex].ShowLock(false);
					m_shopDataUIList[m_iCurrentIndex].SetEmpty(true);
					m_shopDataUIList[m_iCurrentIndex].ShowCrystalImage(false);
					m_shopDataUIList[m_iCurrentIndex].SetStateImage(string.Empty);
					m_shopDataUIList[m_iCurrentIndex].SetPanelImage("danyuankuang-putong");
					
				}
				else if (6 == m_iCurrentIndex)
				{
					m_shopForUser.UnlockSkillSlot2(iPrice);
					
					m_shopDataList[m_iCurrentIndex].currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
					m_shopDataUIList[m_iCurrentIndex].SetNameText(Hola_UIDataCenter.ShopName[m_iCurrentIndex]);
					m_shopDataUIList[m_iCurrentIndex].ShowLock(false);
					m_shopDataUIList[m_iCurrentIndex].SetEmpty(true);
					m_shopDataUIList[m_iCurrentIndex].ShowCrystalImage(false);
					m_shopDataUIList[m_iCurrentIndex].SetStateImage(string.Empty);
					m_shopDataUIList[m_iCurrentIndex].SetPanelImage("danyuankuang-putong");
				}
			}
			else
			{
				m_mainShopUI.ShowInsufficientGoldCrystalUI(false);
			}
			m_mainShopUI.ShowPlayer(true);
		}
	}
	
	/// <summary>
	/// Closes the unlock popup and shows the player that was hidden by the cell press.
	/// </summary>
	private void Click_UnlockNoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if (EVENT_SINGLE_PRESS == eventType)
		{
			m_unlockPopPanel.Close();
			m_mainShopUI.ShowPlayer(true);
		}
	}
}
