/*
 * Builds the medal lists shown by Hola_MedalUI and applies its buy, equip and unequip requests to
 * the game data. UpdateMedalData turns the configured props into three parallel lists: state,
 * display info and prop type. It leaves out props whose sale has ended unless the player owns
 * them. Every getter rebuilds the lists and returns the same list objects. Handlers receive a list
 * index from the UI and map it to a prop type through m_propsIndexList, then save the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;
using P31RestKit.Network.JSON2;

public class Hola_MedalUI_ForUser : MonoBehaviour 
{
	/// <summary>
	/// Cached in Awake, so the getters and handlers need Awake to have run.
	/// </summary>
	private GameData m_GameData;
    private int m_CurWeaponSelectedIndex;
	private List<Hola_UIDataCenter.MedalData> m_dataList = new List<Hola_UIDataCenter.MedalData>();
	private List<Hola_UIDataCenter.MedalDataInfo> m_infoList = new List<Hola_UIDataCenter.MedalDataInfo>();
    /// <summary>
    /// Prop type for each row, parallel to m_dataList and m_infoList, so a UI index can be turned
    /// back into a prop.
    /// </summary>
    private List<Props.enPropsType> m_propsIndexList = new List<Props.enPropsType>();
	void Awake()
	{
		m_GameData = GameApp.GetInstance().GetGameData();
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
		
	/// <summary>
	/// Rebuilds all three lists before returning.
	/// </summary>
	public List<Hola_UIDataCenter.MedalData> GetMedalData()
	{
		UpdateMedalData();
		return m_dataList;
	}
	
	public List<Hola_UIDataCenter.MedalDataInfo> GetMedalInformation()
	{
		UpdateMedalData();
		return m_infoList;
	}
	
	public void SelectButton(int index)
	{
		m_CurWeaponSelectedIndex = index;
	}
	
	/// <summary>
	/// Deducts gold and crystal only when both are covered; the state is returned either way so the
	/// caller can choose a pop-up.
	/// </summary>
	public Hola_UIDataCenter.MoneyState OnClickBuyButton(int gold,int crystal)
	{
		Hola_UIDataCenter.MoneyState state = GetMoneyState(gold,crystal);
		if(state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
		{
			m_GameData.ReduceGold(gold);
			m_GameData.ReduceCrystal(crystal);
		}
		return state;
	}
	
	public Hola_UIDataCenter.MoneyState OnClickUnlockButton(int crystal)
	{
        return Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
	}
	
	public void OnClickYesButton()
	{
	}
	
	public void UpdateAfterClickUnlockButton(int index)
    {
	}
	
	/// <summary>
	/// Maps the UI index to a prop type, records the purchase, refreshes the daily-task discount
	/// for that prop and saves. It also reports the buy with the player's level and KD value.
	/// </summary>
	public void UpdateAfterClickBuyButton(int index)
	{
        Props.enPropsType pType = m_propsIndexList[index];
        m_GameData.BuyProps(pType, true);
        m_GameData.RefreshDailyTaskRewardDiscount_Props(pType);
            GameApp.GetInstance().Save(false);
            GameCollectionInfo.Instance().BuyProps((int)m_GameData.Level, m_GameData.GetKDValue(), (int)pType);
	}

	/// <summary>
	/// Equips into the Normal slot, saves, then rebuilds the lists so the caller's next fetch sees
	/// the new state.
	/// </summary>
	public void UpdateAfterClickEquipButton(int index)
	{
        Props.enPropsType pType = m_propsIndexList[index];
        m_GameData.EquipProps(pType, EquipSetSlot.Normal);
        GameApp.GetInstance().Save(false);

        UpdateMedalData();
	}
	
	public void UpdateAfterClickUnEquipButton(int index)
	{
        Props.enPropsType pType = m_propsIndexList[index];
        m_GameData.UnEquipProps(pType, EquipSetSlot.Normal);
        GameApp.GetInstance().Save(false);
        UpdateMedalData();
	}
	
	/// <summary>
	/// Clears and refills the lists in place, so references already handed out see the new
	/// contents.
	/// </summary>
	void UpdateMedalData()
	{
		m_dataList.Clear();
		m_infoList.Clear();
		m_propsIndexList.Clear();

        List<BrariVex.Props.PropsInfo> showProps = new List<Props.PropsInfo>();
        // Collects the configured props once each, skipping null entries and entries already
        // collected.
        for (int i = 0; i < ConfigManager.Instance().GetDataConfig().m_PropsInfos.Count; i++)
        {
            BrariVex.Props.PropsInfo curInfo = ConfigManager.Instance().GetDataConfig().m_PropsInfos[i];
            if (curInfo != null
                && !showProps.Contains(curInfo))
            {
                showProps.Add(curInfo);
            }
        }
        int count = showProps.Count;
        for (int i = 0; i < count; i++)
		{
            BrariVex.Props.PropsInfo propInfo = showProps[i];
			Hola_UIDataCenter.MedalData data = new Hola_UIDataCenter.MedalData();
            data.type = propInfo.m_Type;
            data.iconName = propInfo.m_IconName;
			data.specialState = Hola_UIDataCenter.SpecialState.None;
			data.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;

            bool isSellOver = false;
            // A sale is over only if it has an end flag and the end time is at or before the
            // server time.
            if (propInfo.m_bSellEnd && propInfo.m_SellEndTime <= Utils.GetDateTimeOfServer())
            {
                isSellOver = true;
            }
            // Owned props are always listed and never marked as gifts; equipped ones in the Normal
            // slot get STATE_EQUIP.
            bool hasOwn = m_GameData.GetProps().Contains(propInfo.m_Type);
            if (hasOwn)
            {
                data.specialState = Hola_UIDataCenter.SpecialState.None;
                bool equipped = m_GameData.GetEquippedProps(EquipSetSlot.Normal).Contains(propInfo.m_Type);
                if (equipped)
                {
                    data.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
                }
                else
                {
                    data.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
                }
                
            }
            else
            {

            if (propInfo.m_bIsGift)
            {
                data.specialState = Hola_UIDataCenter.SpecialState.Gift_NotHave;
            }

            // Skipping here, before any list is added to, keeps the three lists the same length
            // and in the same order.
            if (isSellOver)
            {
                continue;
            }
            }
			m_dataList.Add(data);

			Hola_UIDataCenter.MedalDataInfo info = new Hola_UIDataCenter.MedalDataInfo();
            info.realName = propInfo.m_Name;
            info.description = propInfo.m_Introduction;
            
            // Gift props cannot be bought, whatever their configured cost.
            info.costGold = propInfo.m_BuyGold;
            info.costCrystal = propInfo.m_BuyCrystal;
            info.m_bTimeLimit = propInfo.m_bSellEnd;

            if (propInfo.m_bIsGift)
            {
                info.m_bCanBuy = false;
            }
            else
            {
                info.m_bCanBuy = true;
            }

            info.isDiscount = false;
            // Discounts apply only to props not yet owned. With discountValue 0.8 the label reads
            // "20%\nOFF" and a gold cost of 1000 becomes 800. The crystal cost is reduced only
            // when there is no gold cost.
            if (!hasOwn && propInfo.isDiscount)
            {
                info.isDiscount = true;
                info.strDiscount = Mathf.RoundToInt(100f * (1f - propInfo.discountValue)) + "%\nOFF";
                if (info.costGold > 0)
                {
                    info.costGold = Mathf.RoundToInt(info.costGold * propInfo.discountValue);
                }
                else if (info.costCrystal > 0)
                {
                    info.costCrystal = Mathf.RoundToInt(info.costCrystal * propInfo.discountValue);
                }
            }

            info.m_bLimit = false;

            // The mechanical eye, when not owned, is shown with a left count of 100 and without
            // the time-limit badge.
            if (propInfo.m_Type == Props.enPropsType.Prop_MechanicalEye && !hasOwn)
            {
                info.m_bLimit = true;
                info.m_bTimeLimit = false;
                info.m_leftCount = 100;
                if (info.m_leftCount <= 0)
                {
                    info.m_bCanBuy = false;
                }
            }

            
			m_infoList.Add(info);
            m_propsIndexList.Add(propInfo.m_Type);
		}
	}

	
	/// <summary>
	/// Returns STATE_ENOUGH when both amounts are covered, STATE_LACKGOLD when only gold is short
	/// and STATE_LACKCRYSTAL when only crystal is short.
	/// </summary>
	private Hola_UIDataCenter.MoneyState GetMoneyState(int gold,int crystal)
	{
		Hola_UIDataCenter.MoneyState state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		if(m_GameData.Gold >= gold && m_GameData.Crystal >= crystal)
		{
			state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		}
		else if(m_GameData.Gold < gold)
		{
			if(m_GameData.Crystal < crystal)
			{
			}
			else
			{
				state = Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
			}
		}
		else if(m_GameData.Crystal < crystal)
		{
			state = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
		}
		else
		{
			state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		}
		return state;
	}
}
