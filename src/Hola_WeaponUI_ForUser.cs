/*
 * Turns the weapon config and the player's game data into rows for a weapon shop screen, and
 * applies the screen's actions back to that data. UpdateWeaponData rebuilds three parallel lists
 * with one entry per base-level weapon, and every method that takes an index reads the category
 * from m_weaponIndexList, so an index must come from the latest rebuild. The OnClick* methods
 * check the balance with GetMoneyState and deduct money, and the UpdateAfterClick* methods change
 * ownership or equipment and then call GameApp's Save. GetWeaponsDonotHaveBeforeCategory supplies
 * the weapons, crystal total and icons for buying every earlier weapon at once.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

public class Hola_WeaponUI_ForUser : MonoBehaviour
{
	/// <summary>
	/// Fetched in Awake; every balance check, purchase and equip goes through it, so these methods
	/// cannot run before Awake.
	/// </summary>
	private GameData m_GameData = null;
	
	/// <summary>
	/// GetWeaponData returns this same list instance, so any later rebuild clears and refills what
	/// a caller holds.
	/// </summary>
	private List<Hola_UIDataCenter.WeaponData> m_dataList = new List<Hola_UIDataCenter.WeaponData>();
	/// <summary>
	/// Parallel to m_dataList: entry i describes the same weapon as m_dataList[i].
	/// </summary>
	private List<Hola_UIDataCenter.WeaponDataInfo> m_infoList = new List<Hola_UIDataCenter.WeaponDataInfo>();
	
	/// <summary>
	/// Slot that UpdateAfterClickEquipButton casts to WeaponSlot; because it is static, all
	/// instances share it.
	/// </summary>
	public static int sWeaponSelectedSlot = 0;
	/// <summary>
	/// Set by SelectButton and read only by GetDurationTime.
	/// </summary>
	private int m_CurWeaponSelectedIndex;
	
	/// <summary>
	/// Category for each row index, appended together with the two lists above; the index-taking
	/// methods use it to turn a UI row into a weapon.
	/// </summary>
	List<WeaponCategory> m_weaponIndexList = new List<WeaponCategory>(); 
	
	void Awake ()
	{
		m_GameData = BrariVex.GameApp.GetInstance().GetGameData();
	}

	/// <summary>
	/// Rebuilds every row from current game data first, so each call reflects the latest purchases
	/// and equips.
	/// </summary>
	public List<Hola_UIDataCenter.WeaponData> GetWeaponData ()
	{
		UpdateWeaponData();
		return m_dataList;
	}
	
	
	public List<Hola_UIDataCenter.WeaponDataInfo> GetWeaponInformation ()
	{
		UpdateWeaponData();
		return m_infoList;
	}
	
	
	public void SelectButton (int index)
	{
		m_CurWeaponSelectedIndex = index;
	}
	
	
	/// <summary>
	/// Deducts gold and crystal only when GetMoneyState reports enough; the weapon itself is added
	/// by UpdateAfterClickBuyButton.
	/// </summary>
	public Hola_UIDataCenter.MoneyState OnClickBuyButton (int gold, int crystal)
	{	
		Hola_UIDataCenter.MoneyState state = GetMoneyState(gold,crystal);
		if(state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
		{
			m_GameData.ReduceGold(gold);
			m_GameData.ReduceCrystal(crystal);
		}
		else
		{
			
		}
		
		return state;
	}
	
	public void OnClickYesButton()
	{
		
	}
	
	
	/// <summary>
	/// Deducts the price when GetMoneyState reports enough, then upgrades the row's weapon, passes
	/// level, KD and category to GameCollectionInfo, calls Save and rebuilds the rows so stars and
	/// next-level prices move up.
	/// </summary>
	public void OnClickUpdateOKButton (int index, int gold, int crystal)
	{

		Hola_UIDataCenter.MoneyState state = GetMoneyState (gold, crystal);
		if (state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH) {
			m_GameData.ReduceGold (gold);
			m_GameData.ReduceCrystal (crystal);

		} else {
			
		}

		WeaponCategory category = (WeaponCategory)m_weaponIndexList [index];
		m_GameData.UpgradeWeapon (category);
		GameCollectionInfo.Instance ().UpgradeWeapon ((int)m_GameData.Level, m_GameData.GetKDValue (), (int)category);
		BrariVex.GameApp.GetInstance().Save(false);

		UpdateWeaponData ();
	
	}
	
	
	public Hola_UIDataCenter.MoneyState OnClickUnlockButton (int crystal)
	{
		Hola_UIDataCenter.MoneyState state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		return state;
	}
	
	
	/// <summary>
	/// Same check and deduction as OnClickBuyButton; UpdateAfterClickRentButton adds the rented
	/// weapon afterwards.
	/// </summary>
	public Hola_UIDataCenter.MoneyState OnClickRentButton (int gold, int crystal)
	{
		Hola_UIDataCenter.MoneyState state = GetMoneyState(gold,crystal);
		if(state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
		{
			m_GameData.ReduceGold(gold);
			m_GameData.ReduceCrystal(crystal);
		}
		else
		{
			
		}
		return state;
	}
	
	public Hola_UIDataCenter.MoneyState OnClickReRentButton (int gold, int crystal)
	{
		Hola_UIDataCenter.MoneyState state = GetMoneyState(gold,crystal);
		if(state == Hola_UIDataCenter.MoneyState.STATE_ENOUGH)
		{
			m_GameData.ReduceGold(gold);
			m_GameData.ReduceCrystal(crystal);
		}
		else
		{
			
		}
		return state;
	}
	
	
	/// <summary>
	/// Only checks the balance; the deduction happens in OnClickUpdateOKButton.
	/// </summary>
	public Hola_UIDataCenter.MoneyState OnClickUpdateButton (int gold, int crystal)
	{	
		Hola_UIDataCenter.MoneyState state = GetMoneyState(gold,crystal);
		return state;
	}
	
	
	/// <summary>
	/// Adds the row's weapon at level 0, refreshes its daily task discount, calls Save and rebuilds
	/// the rows.
	/// </summary>
	public void UpdateAfterClickBuyButton (int index)
	{
		WeaponCategory category = (WeaponCategory)m_weaponIndexList[index];
		m_GameData.BuyWeapon(category, 0,true);
		m_GameData.RefreshDailyTaskRewardDiscount_Weapon(category);
		BrariVex.GameApp.GetInstance().Save(false);

		UpdateWeaponData();
	}

	/// <summary>
	/// Buys each weapon that GetWeaponsDonotHaveBeforeCategory returns for the row's category, and
	/// that list includes the category itself once the walk reaches it. The batch goes to
	/// GameCollectionInfo only when something was bought.
	/// </summary>
	public void UpdateAfterClickBuyAllWeaponBeforeButton (int index)
	{
		List<WeaponCategory> categoryList = new List<WeaponCategory>();

		WeaponCategory category2 = (WeaponCategory)m_weaponIndexList [index];
		List<WeaponInfo> listInfo = GetWeaponsDonotHaveBeforeCategory (category2);

		for (int i = 0; i < listInfo.Count; i++) {
			m_GameData.BuyWeapon (listInfo [i].category, 0, true);
			m_GameData.RefreshDailyTaskRewardDiscount_Weapon (listInfo [i].category);
			categoryList.Add (listInfo [i].category);
		}
		if(categoryList.Count>0){
			GameCollectionInfo.Instance().BuyWeapon((int)m_GameData.Level, m_GameData.GetKDValue(), categoryList);
		}
		BrariVex.GameApp.GetInstance().Save(false);

		UpdateWeaponData(); 
	}
	
	public void UpdateAfterClickUnlockButton (int index)
	{
		
	}

	/// <summary>
	/// Builds the upgrade preview from the player's copy and the config entry one level higher. It
	/// returns null when the player does not own the weapon. Each line is a color tag, the current
	/// value, then " + " and the increase.
	/// </summary>
	public Hola_UIDataCenter.WeaponUpdate UpdateAfterClickUpdateButton (int index)
	{
		string increment_symbol = " + ";
		WeaponCategory category = (WeaponCategory)m_weaponIndexList[index];
		WeaponInfo curWeaponInfo = m_GameData.GetWeapon(category);
		if (curWeaponInfo == null)
			return null;
		
		WeaponInfo nextWeaponInfo = BrariVex.ConfigManager.Instance().GetDataConfig().GetWeaponInfo(category, curWeaponInfo.m_WeaponLevel+1);
		
		Hola_UIDataCenter.WeaponUpdate weaponUpdateInfo = new Hola_UIDataCenter.WeaponUpdate();
		weaponUpdateInfo.title = string.Empty;
		weaponUpdateInfo.description = string.Empty;
		weaponUpdateInfo.icon = nextWeaponInfo.m_IconName;
		weaponUpdateInfo.iconBg = string.Empty;
		weaponUpdateInfo.iconBgOffset = Vector2.zero;
		weaponUpdateInfo.iconAndBgColor = Color.white;

		weaponUpdateInfo.level = nextWeaponInfo.m_WeaponLevel;
		
		if (nextWeaponInfo.type==WeaponType.Knife)
		{
			weaponUpdateInfo.value1 = "{color:65AEFDFF}" + "DAMAGE: ";
			weaponUpdateInfo.value1 = weaponUpdateInfo.value1 + "{color:FFFFFFFF}" + curWeaponInfo.attrDMG;
			weaponUpdateInfo.value1 = weaponUpdateInfo.value1 + "{color:00C561FF}" + increment_symbol + (nextWeaponInfo.attrDMG - curWeaponInfo.attrDMG) + "{color}";


			// Weapon_010 gets an empty second line in place of the seckill change.
			if (nextWeaponInfo.category!=WeaponCategory.Weapon_010)
			{
				// 刀的秒杀率
				double rate1, rate2;
				
				// Percentages are rounded to one decimal: per-level values of 0.05 and 0.075 give
				// rate1 5 and rate2 7.5, shown as "5%" then " + 2.5%".
				rate1 = System.Math.Round(BrariVex.DataConfig.GetWeaponKnifeSeckillPer(curWeaponInfo.m_WeaponLevel) * 100f, 1);
				rate2 = System.Math.Round(BrariVex.DataConfig.GetWeaponKnifeSeckillPer(nextWeaponInfo.m_WeaponLevel) * 100f, 1);
				weaponUpdateInfo.value2 = "{color:65AEFDFF}" + "Seckill Change: ";
				weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color:FFFFFFFF}" + rate1 + "%";					
				weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color:00C561FF}" + increment_symbol + (rate2 - rate1) + "%{color}";

			} else {
				weaponUpdateInfo.value2 = string.Empty;
			}
			
		} else if (nextWeaponInfo.type==WeaponType.Handgun) {
			weaponUpdateInfo.value1 = "{color:65AEFDFF}" + "DAMAGE: ";
			weaponUpdateInfo.value1 = weaponUpdateInfo.value1 + "{color:FFFFFFFF}" + curWeaponInfo.attrDMG;
			weaponUpdateInfo.value1 = weaponUpdateInfo.value1 + "{color:00C561FF}" + increment_symbol + (nextWeaponInfo.attrDMG - curWeaponInfo.attrDMG) + "{color}";

			weaponUpdateInfo.value2 = "{color:65AEFDFF}" + "AMMO: ";
			// Categories from 1000 upward show energy capacity, and lower categories show plain
			// ammo capacity.
			weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color:FFFFFFFF}" + ((int)category>=1000?curWeaponInfo.ammoEnergyCapacity:curWeaponInfo.ammoCapacity);
			weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color:00C561FF}" + increment_symbol;
			weaponUpdateInfo.value2 += ((int)category>=1000?nextWeaponInfo.ammoEnergyCapacity - curWeaponInfo.ammoEnergyCapacity:nextWeaponInfo.ammoCapacity - curWeaponInfo.ammoCapacity);
			weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color}";
			
			// 枪械的暴击率
			
			double rate3 = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritPercent(curWeaponInfo.m_WeaponLevel) * 100f, 1);
			double rate4 = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritPercent(nextWeaponInfo.m_WeaponLevel) * 100f, 1);
			weaponUpdateInfo.value3 = "{color:65AEFDFF}" + "Critical Hit Chance: ";
			weaponUpdateInfo.value3 = weaponUpdateInfo.value3 + "{color:FFFFFFFF}" + rate3 + "%";					
			weaponUpdateInfo.value3 = weaponUpdateInfo.value3 + "{color:00C561FF}" + increment_symbol + (rate4 - rate3) + "%{color}";
			
			double multipler1 = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritDamagePercent(curWeaponInfo.m_WeaponLevel) * 100f, 1);
			double multipler2 = System.Math.Round(BrariVex.DataConfig.GetWeaponHandgunCritDamagePercent(nextWeaponInfo.m_WeaponLevel) * 100f, 1);
			weaponUpdateInfo.value4 = "{color:65AEFDFF}" + "Critical Hit Damage: ";
			weaponUpdateInfo.value4 = weaponUpdateInfo.value4 + "{color:FFFFFFFF}" + multipler1 + "%";					
			weaponUpdateInfo.value4 = weaponUpdateInfo.value4 + "{color:00C561FF}" + increment_symbol + (multipler2 - multipler1) + "%{color}";

		} else {
			weaponUpdateInfo.value1 = "{color:65AEFDFF}" + "DAMAGE: ";
			weaponUpdateInfo.value1 = weaponUpdateInfo.value1 + "{color:FFFFFFFF}" + curWeaponInfo.attrDMG;
			weaponUpdateInfo.value1 = weaponUpdateInfo.value1 + "{color:00C561FF}" + increment_symbol + (nextWeaponInfo.attrDMG - curWeaponInfo.attrDMG) + "{color}";

			weaponUpdateInfo.value2 = "{color:65AEFDFF}" + "AMMO: ";
			weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color:FFFFFFFF}" + ((int)category>=1000?curWeaponInfo.ammoEnergyCapacity:curWeaponInfo.ammoCapacity);
			weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color:00C561FF}" + increment_symbol;
			weaponUpdateInfo.value2 += ((int)category>=1000?nextWeaponInfo.ammoEnergyCapacity - curWeaponInfo.ammoEnergyCapacity:nextWeaponInfo.ammoCapacity - curWeaponInfo.ammoCapacity);
			weaponUpdateInfo.value2 = weaponUpdateInfo.value2 + "{color}";
			
			// Weapon_012 and Weapon_052 build an extra-damage line and swap it into value2, which
			// moves ammo to value3; other weapons in this branch leave value3 and value4
			// unassigned.
			if (nextWeaponInfo.category==WeaponCategory.Weapon_012)
			{
				//turret damage
				weaponUpdateInfo.value3 = "{color:65AEFDFF}" + "TURRET DAMAGE: ";
				weaponUpdateInfo.value3 = weaponUpdateInfo.value3 + "{color:FFFFFFFF}" + curWeaponInfo.attrDmgEx;
				weaponUpdateInfo.value3 = weaponUpdateInfo.value3 + "{color:00C561FF}" + increment_symbol + (nextWeaponInfo.attrDmgEx - curWeaponInfo.attrDmgEx) + "{color}";
				
				// swap value2和value3
				
				string tempV;
				tempV = weaponUpdateInfo.value2;
				weaponUpdateInfo.value2 = weaponUpdateInfo.value3;
				weaponUpdateInfo.value3 = tempV;
			} else if (nextWeaponInfo.category == WeaponCategory.Weapon_052) {
				weaponUpdateInfo.value3 = "{color:65AEFDFF}" + "HOLD DAMAGE: ";
				// attrDmgEx is shown here as damage per second.
				weaponUpdateInfo.value3 = weaponUpdateInfo.value3 + "{color:FFFFFFFF}" + curWeaponInfo.attrDmgEx + "/s";
				weaponUpdateInfo.value3 = weaponUpdateInfo.value3 + "{color:00C561FF}" + increment_symbol + (nextWeaponInfo.attrDmgEx - curWeaponInfo.attrDmgEx) + "/s{color}";
				
				// swap value2和value3,将hold damage显示至ammo上
				
				string tempV;
				tempV = weaponUpdateInfo.value2;
				weaponUpdateInfo.value2 = weaponUpdateInfo.value3;
				weaponUpdateInfo.value3 = tempV;
			}
			
		}

		return weaponUpdateInfo;		
	}
	
	public void UpdateAfterClickEquipButton (int index)
	{
		WeaponCategory category = (WeaponCategory)m_weaponIndexList[index];
		// Equips the weapon into the Normal set at the static slot and calls Save without
		// rebuilding the rows, so the row's equip state changes only on the next UpdateWeaponData.
		m_GameData.EquipWeapon(category, (BrariVex.WeaponSlot)sWeaponSelectedSlot, BrariVex.EquipSetSlot.Normal);
		BrariVex.GameApp.GetInstance().Save(false);
	}
	
	public void UpdateAfterClickRentButton (int index)
	{
		WeaponCategory category = (WeaponCategory)m_weaponIndexList[index];
			
		int curLevel = 0;
		// Carries over the level of an owned copy so the weapon keeps its level when rented again;
		// the last match wins, and the level stays 0 when the weapon is not owned.
		foreach (WeaponInfo curInfo in m_GameData.GetWeapons())
		{
			if (curInfo.category == category)
			{
				curLevel = curInfo.m_WeaponLevel;
			}
		}
		m_GameData.BuyWeapon(category, curLevel,true);
		BrariVex.GameApp.GetInstance().Save(false);
	}
	
	public void UpdateAfterClickReRentButton (int index)
	{
	}
	
	
	public Hola_UIDataCenter.ColdTimeData OnClickCountDownButton ()
	{
		Hola_UIDataCenter.ColdTimeData data = new Hola_UIDataCenter.ColdTimeData();
		
		return data;
	}
	
	public Hola_UIDataCenter.MoneyState OnClickCountDownOkButton (int crystal)
	{
		Hola_UIDataCenter.MoneyState state = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;

		return state;
	}
	
	/// <summary>
	/// Remaining rent seconds for the selected row: hire expiry minus the current time, truncated
	/// to int. An expiry of 1000 with a current time of 400 gives 600. The result is 0 when the
	/// weapon is not rented and negative once the expiry has passed.
	/// </summary>
	public int GetDurationTime ()
	{
		int realDurationTime = 0;
		if (m_GameData!=null&&m_infoList.Count>=m_CurWeaponSelectedIndex)
		{
			WeaponCategory category = (WeaponCategory)m_weaponIndexList[m_CurWeaponSelectedIndex];
			foreach (WeaponCategory wCategory in m_GameData.GetWeaponHireInfos().Keys)
			{
				if (wCategory == category)
				{
					realDurationTime = (int)(m_GameData.GetWeaponHireInfos()[wCategory] - Utils.getNowDateSeconds());
					break;
				}
			}
		}
		return realDurationTime;
	}
	
	/// inner method
	List<WeaponInfo> GetWeaponListOfDiffType()
	{
		// Keeps the level-0 config entry of each weapon in config order; that order sets the row
		// order and decides which weapons count as before another.
		List<WeaponInfo> weaponList = new List<WeaponInfo>();
		for (int i = 0; i < BrariVex.ConfigManager.Instance().GetDataConfig().m_listWeaponInfo.Count; i++)
		{
			WeaponInfo eachInfo = BrariVex.ConfigManager.Instance().GetDataConfig().m_listWeaponInfo[i];
			if (eachInfo.m_WeaponLevel == 0)
			{
				weaponList.Add(eachInfo);
			}
		}
		return weaponList;
	}
	
	/// <summary>
	/// Walks the base weapons in config order, looking only at categories below 1000 plus
	/// Weapon_060. It collects the weapons the player neither has equipped nor owns, and stops
	/// after adding the target category itself. If the target is not among those categories, the
	/// walk runs to the end and the target is not added.
	/// </summary>
	List<WeaponInfo> GetWeaponsDonotHaveBeforeCategory (WeaponCategory category)
	{
		List<WeaponInfo> weaponList = GetWeaponListOfDiffType();
		List<WeaponInfo> resultList = new List<WeaponInfo>();
		for (int i = 0, iMax = weaponList.Count; i < iMax; i++) {
			WeaponInfo info = weaponList [i]; 
			WeaponCategory weaponCategory = info.category;
			if (((int)weaponCategory < 1000) || ((int)weaponCategory == (int)WeaponCategory.Weapon_060)) {
				if (weaponCategory == category) {
					resultList.Add (info);
					break;
				}
			
				//更新info
				int state = 0; //0,1,2 : "都没装备”，“已拥有”，“已装备”

			
				List<WeaponInfo> currentWeaponList = m_GameData.GetEquippedWeapons (BrariVex.EquipSetSlot.Normal);
				for (int j = 0; j < currentWeaponList.Count; j++) {
					WeaponInfo curInfo = currentWeaponList [j];
				
					if (curInfo != null) {
						if (curInfo.category == weaponCategory) {
							info = curInfo;
							state = 2;
							break;
						}
					}

				}
			
				if (state != 2) {
					foreach (WeaponInfo curInfo in m_GameData.GetWeapons()) {
						if (weaponCategory == curInfo.category) {
							info = curInfo;
							state = 1;
							break;
						}
					}
				}
			
			
				// Only unowned weapons are added, so their prices are the level-0 config prices
				// and not the player's copies.
				if (state == 0) {
					resultList.Add (info);
				}		
			
			
			}
		}
		
		return resultList;
	}

	/// <summary>
	/// A discounted entry counts as round(buyCrystal × discountValue), so 200 crystal at 0.75 adds
	/// 150.
	/// </summary>
	public int GetLockedWeaponBuyPriceCrystal (int index)
	{
		WeaponCategory category = (WeaponCategory)m_weaponIndexList [index];
		List<WeaponInfo> listInfo = GetWeaponsDonotHaveBeforeCategory (category);
		int sumCrystal = 0;
		for (int i = 0; i < listInfo.Count; i++) {

			int buyCrystal = 0;
			if(listInfo[i].isDiscount){
				buyCrystal = Mathf.RoundToInt(listInfo[i].buyCrystal * listInfo[i].discountValue);
			} else {
				buyCrystal = listInfo[i].buyCrystal;
			}
			sumCrystal += buyCrystal;

		}
		
		return sumCrystal;
	}

	public List<string> GetWeaponsDonotHaveBeforeImages (int index)
	{
		WeaponCategory category = (WeaponCategory)m_weaponIndexList [index];
		List<WeaponInfo> listInfo = GetWeaponsDonotHaveBeforeCategory (category);
		List<string> listString = new List<string> ();
		for (int i = 0; i < listInfo.Count; i++) {
			listString.Add (listInfo [i].m_IconName);			
		}

		return listString;
	}

	
	/// <summary>
	/// A skipped weapon is added to none of the three lists, which keeps them aligned index by
	/// index.
	/// </summary>
	public void UpdateWeaponData()
	{
		m_dataList.Clear();	
		m_infoList.Clear();
		m_weaponIndexList.Clear();
		
		List<WeaponInfo> weaponList = GetWeaponListOfDiffType();
		
		int lastState = 0;
		for (int i = 0, iMax = weaponList.Count; i < iMax; i++) {
			Hola_UIDataCenter.WeaponData data = new Hola_UIDataCenter.WeaponData ();

			WeaponInfo info = weaponList [i]; 
			WeaponCategory weaponCategory = info.category;
			
			data.wCat = weaponCategory;

			
			int state = 0; //0,1,2 : "都没装备”，“已拥有”，“已装备”
			int index = 0;
			
			
			List<WeaponInfo> currentWeaponList = m_GameData.GetEquippedWeapons (BrariVex.EquipSetSlot.Normal);
			for (int j = 0; j < currentWeaponList.Count; j++) {
				WeaponInfo curInfo = currentWeaponList [j];
				
				if (curInfo != null) {
					if (curInfo.category == weaponCategory) {
						// From here on, the player's copy supplies level, stars and stats instead
						// of the config's level-0 entry.
						info = curInfo;
						state = 2;
						// One-based position in the equipped list, so 0 means not equipped.
						index = j+1;
						break;
					}
				}

			}
			
			
			data.currentEquipNum = index;
			
			
			if (state != 2) {
				foreach (WeaponInfo curInfo in m_GameData.GetWeapons()) {
					if (weaponCategory == curInfo.category) {
						info = curInfo;
						state = 1;
						break;
					}
				}
			}
			
			

			
			
			// out of date still show, when special offer ended.
			if (info.m_bSellEnd && info.m_SellEndTime <= Utils.GetDateTimeOfServer())
			{
				// A weapon whose sale has ended is dropped only when the player neither owns nor
				// has equipped it; lastState then keeps the value of the previous listed weapon.
				if (state == 0)
				{
					continue;
				}
			}

			data.iconName = info.m_IconName;
			data.levelText = string.Empty;

			data.specialState = Hola_UIDataCenter.SpecialState.None;

			// Rent weapons start as not rented and become Rent_HaveRent when the hire table has
			// their category.
			if (info.m_bIsHire==true)
			{
				data.specialState = Hola_UIDataCenter.SpecialState.Rent_NotRent;
				
				if (m_GameData != null)
				{
					foreach (WeaponCategory wCategory in m_GameData.GetWeaponHireInfos().Keys)
					{
						if (wCategory == weaponCategory)
						{
							data.specialState = Hola_UIDataCenter.SpecialState.Rent_HaveRent;
							break;
						}
					}
				}
			}
			else if (info.m_bIsGift)
			{
				if (state == 0)
				{
					data.specialState = Hola_UIDataCenter.SpecialState.Gift_NotHave;
				}
			}
			
			data.currentState = Hola_UIDataCenter.CommonState.STATE_NONE;
			if (state == 2) {		//已装备				
				data.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
			} else if (state == 1) {	//已拥有

				data.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
			} else if (state == 0 && !info.m_bIsGift) {	//未拥有
					
				// A group-sold weapon unlocks only when the previous listed weapon is owned or
				// equipped. With A owned, unowned group weapon B is STATE_UNLOCK, and unowned
				// group weapon C after B is STATE_LOCK. A group weapon first in the list is locked
				// because lastState starts at 0.
				if(info.m_bIsGroupSell) {
                    if(lastState==0)
					{
						data.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;		//未解锁
                    }
					else
					{
						data.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
					}
				} else {
                    // Other unowned weapons stay locked while their unlock level is above the
                    // player's level; unowned gift weapons stay STATE_NONE.
                    if(info.unlockLevel>GameApp.GetInstance().GetGameData().Level)
                    {
                         data.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;		//未解锁							
                    }
					else
					{
						data.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
					}

				}
			}

			lastState = state;

			
			//已拥有 - STATE_OWN  已装备 - STATE_EQUIP
			
			m_dataList.Add(data);

			Hola_UIDataCenter.WeaponDataInfo infoData = new Hola_UIDataCenter.WeaponDataInfo();
			infoData.realName = info.textName;
			infoData.description = info.desc;
			infoData.damage = info.attrDMG.ToString();
			// Weapon_052 shows five times its extra damage, so attrDMG 10 with attrDmgEx 4 shows
			// "10+20".
			if (info.attrDmgEx > 0)
			{
				if (info.category == WeaponCategory.Weapon_012)
					infoData.damage = info.attrDMG.ToString() + "+" + info.attrDmgEx.ToString();
				else if (info.category == WeaponCategory.Weapon_052)
				    infoData.damage = info.attrDMG.ToString() + "+" + (info.attrDmgEx * 5).ToString();
			}
			infoData.movementSpeed = info.attrMoveSpeedFac;
			infoData.reloadSpeed = info.reloadTime;
			infoData.rpm = info.attrRPM;
			infoData.starCount = info.m_WeaponLevel;
			// An entry in the special-weapons table replaces the star count.
			if(GameApp.GetInstance().GetGameData().GetSpecialWeapons().ContainsKey(info.category))
				{
					infoData.starCount = GameApp.GetInstance().GetGameData().GetSpecialWeapons()[info.category];
				}
			infoData.costGold = info.buyMoney;
			infoData.costCrystal = info.buyCrystal;
			infoData.durationTime = 0;
			
			// Rent weapons show hire prices, and a rented weapon also shows remaining seconds,
			// computed the same way as in GetDurationTime.
			if (info.m_bIsHire==true)
			{
				infoData.costGold = info.m_HireSpendGold;
				infoData.costCrystal = info.m_HireSpendCrystal;
				if (data.specialState == Hola_UIDataCenter.SpecialState.Rent_HaveRent)
				{
					int realDurationTime = 0;

					if (m_GameData != null)
					{
						foreach (WeaponCategory wCategory in m_GameData.GetWeaponHireInfos().Keys)
						{
							if (wCategory == weaponCategory)
							{
								realDurationTime = (int)(m_GameData.GetWeaponHireInfos()[wCategory] - Utils.getNowDateSeconds());

								infoData.durationTime = realDurationTime;
								break;
							}
						}
					}

				}
			}

			infoData.isDiscount = false;
			// The discount applies only to unowned weapons and to one currency, gold if there is a
			// gold price. A discountValue of 0.8 shows "20%\nOFF" and turns 500 gold into 400.
			if(state == 0 && info.isDiscount){
				infoData.isDiscount = true;
				infoData.strDiscount = Mathf.RoundToInt(100f * (1 - info.discountValue)).ToString () + "%\nOFF";

				if(infoData.costGold > 0){
					infoData.costGold = Mathf.RoundToInt(infoData.costGold * info.discountValue);
				} else if(infoData.costCrystal > 0){
					infoData.costCrystal = Mathf.RoundToInt(infoData.costCrystal * info.discountValue);
				}
			}

			// Adds the player's capacity bonus for the Normal set to the energy or plain capacity,
			// chosen as in the upgrade preview.
			int capacity = ((int)info.category >= 1000?info.ammoEnergyCapacity:info.ammoCapacity) + BrariVex.GameApp.GetInstance().GetGameData().GetWeaponAmmoCapacityAdditive(info,BrariVex.EquipSetSlot.Normal);
			infoData.magazine = capacity;
			infoData.seckill = 0;
			if (info.type == WeaponType.Knife)
			{
				float[] seckillValue = (DataConfig.GetWeaponKnifeSeckillAddPer() as float[]);
				// The seckill table is indexed by weapon level.
				infoData.seckill = seckillValue[info.m_WeaponLevel];
			}

			if(info.type == WeaponType.Handgun){
				infoData.critHitChange = BrariVex.DataConfig.GetWeaponHandgunCritPercent(info.m_WeaponLevel);
				infoData.critHitDamage = BrariVex.DataConfig.GetWeaponHandgunCritDamagePercent(info.m_WeaponLevel);
			}
			
			// At level 6 or above there is no upgrade price; below that, the upgrade price is the
			// buy price of the next level's config entry.
			if(info.m_WeaponLevel < 6)
			{
				WeaponInfo nextInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(info.category,info.m_WeaponLevel+1);
				infoData.updateGold = nextInfo.buyMoney;
				infoData.updateCrystal = nextInfo.buyCrystal;
				//upgrade price
			}
			else
			{
                    infoData.updateGold = 0;
                    infoData.updateCrystal = 0;
			}
			m_infoList.Add(infoData);
			
			// Added last so this index matches the two rows just added.
			m_weaponIndexList.Add(info.category);
		}
		
	}
	
	/// <summary>
	/// Returns STATE_LACKGOLD when only gold is short and STATE_LACKCRYSTAL when only crystal is
	/// short. Gold 50 and crystal 10 against a cost of 80 and 5 gives STATE_LACKGOLD.
	/// </summary>
	Hola_UIDataCenter.MoneyState GetMoneyState(int gold,int crystal)
	{
		Hola_UIDataCenter.MoneyState moneyState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;

		if (m_GameData.Gold >= gold && m_GameData.Crystal >= crystal) {
			moneyState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		} else if (m_GameData.Gold < gold) {
			if (m_GameData.Crystal < crystal) {
			} else {
				moneyState = Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
			}
		} else {
			if (m_GameData.Crystal < crystal) {
				moneyState = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
			} else {
				moneyState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
			}
		}

		return moneyState;
	}


}
