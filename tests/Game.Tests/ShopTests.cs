/*
 * Checks the shop by clicking through its pages as a player would. Each test starts in EnterShop,
 * which reaches the hub through Run.Hub, raises level, gold and crystals, and opens the shop. Open
 * goes back to the shop menu and picks a page, Pick selects an item's cell, and Left presses the
 * left panel's buttons and then a pop-up's OK. Checks compare the live GameData's balances with
 * sums of prices. The first test also restarts the program on the same data folder and reads the
 * saved player back.
 */
using System;
using System.Linq;
using BrariVex;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shop (ShopUI_NGUI, its NGUI pages) entered with the hub's shop button: pages opened from the shop menu, items
	// picked with their cells' toggles, bought with the left panel's buttons and the pop-ups' OK buttons.
	public class ShopTests
	{
		/// <summary>
		/// Set by EnterShop to the live GameData, the object the shop changes, so balances can be
		/// read after each step.
		/// </summary>
		GameData data;

		// A player back on the hub from battles (level, gold, crystals), then in the shop.
		string EnterShop(int level, int gold, int crystal)
		{
			string dir = Run.Hub();
			data = GameApp.GetInstance().GetGameData();
			// The level only moves up through experience, so kill experience is fed in steps of
			// 500 until the wanted level is reached.
			while (data.Level < level)
				data.CollectKillExp(500);
			// Adding the difference lands the balance exactly: wanting 100000 while holding 300
			// adds 99700.
			data.AddGold(gold - data.Gold);
			data.AddCrystal(crystal - data.Crystal);
			Host.Frames(30);
			Host.Click("-", "Click_ShopButton");
			Assert.True(Run.Until("ShopUI_NGUI"));
			Host.Frames(10);
			return dir;
		}

		// Back to the shop menu (the top bar's back button), then the menu's button.
		static void Open(string menuHandler = null)
		{
			// Back is clicked only when a page is open, so Open also works from the menu itself.
			if (Host.Find("UI Root").GetComponent<MainShopUI>().CurShopType != MainShopUI.ShopType.MainShop)
				Host.Click("-", "Click_BackButton");
			if (menuHandler != null)
				Host.Click("-", menuHandler);
			Host.Frames(2);
		}

		// Clicks the shown toggle of the cell that holds the item.
		static void Pick<T>(Func<T, bool> which) where T : MonoBehaviour
		{
			// First throws when no cell matches. The cell's first toggle gets NGUI's OnClick
			// message, as a tap would send it.
			UnityEngine.Object.FindObjectsOfType<T>().First(which).GetComponentsInChildren<UIToggle>()[0].SendMessage("OnClick");
			Host.Frames(1);
		}

		static void Left(string page, string button, string handler, string popupOk = null)
		{
			// The button is addressed by its path under the page's m_leftGeneral panel, and then
			// its handler is run.
			Host.Click("UI Root/" + page + "/m_leftGeneral/" + button, handler);
			if (popupOk != null)
				Host.Click("UI Root/" + popupOk);
		}

		[Fact]
		public void EachKindIsBoughtEquippedAndSaved()
		{
			string dir = EnterShop(28, 100000, 1000);
			Open("Click_Weapon1");
			Pick<WeaponDataUI>(c => c.WeaponCat == WeaponCategory.Weapon_004);
			Left("m_weaponUI", "m_buyButton", "Click_Buy");
			Left("m_weaponUI", "m_equipButton", "Click_Equip");
			Left("m_weaponUI", "m_upgradeButton", "Click_Upgrade", "UpgradePopPanel/m_okButton");
			Pick<WeaponDataUI>(c => c.WeaponCat == WeaponCategory.Weapon_018);
			Left("m_weaponUI", "m_buyButton", "Click_Buy");
			// Three paid steps in gold so far: 100000 - 10000 = 90000.
			Assert.Equal(100000 - 6000 - 1000 - 3000, data.Gold);
			// a locked weapon comes with every locked one before it, for their crystals (the gold-priced ones free)
			Pick<WeaponDataUI>(c => c.WeaponCat == WeaponCategory.Weapon_019);
			Left("m_weaponUI", "m_buyButton", "Click_Buy", "m_weaponUI/m_weaponBuyAllPopPanel/m_okButton");
			// 1000 - 590 leaves 410 crystals, the starting point of the unlock check below.
			Assert.Equal(1000 - 60 - 90 - 120 - 120 - 200, data.Crystal);

			Open();
			foreach (string unlock in new[] { "Click_Weapon2_Unlock", "Click_Weapon3_Unlock", "Click_Skill2_Unlock", "Click_EquipSlot3_Unlock" })
			{
				Host.Click("-", unlock);
				Host.Click("UI Root/ShopMenu/m_unlockPopPanel/m_buttonYes");
			}
			// Four unlocks at 49 each: 410 - 196 = 214.
			Assert.Equal(410 - 4 * 49, data.Crystal);
			// Weapon_018, bought above, goes into the second weapon slot, which is open now.
			Open("Click_Weapon2");
			Pick<WeaponDataUI>(c => c.WeaponCat == WeaponCategory.Weapon_018);
			Left("m_weaponUI", "m_equipButton", "Click_Equip");

			Open("Click_Avatar");
			Pick<AvatarDataUI>(c => c.AvtType == Avatar.AvatarType.Avatar_002);
			Left("m_avatarUI", "m_buyButton", "Click_Buy");
			Left("m_avatarUI", "m_equipButton", "Click_Equip");
			Left("m_avatarUI", "m_upgradeButton", "Click_Upgrade", "UpgradePopPanel/m_okButton");

			Open("Click_Skill2");
			Pick<SkillDataUI>(c => (int)c.SkillType == 8);
			Left("m_skillUI", "m_buyButton", "Click_Buy");
			Left("m_skillUI", "m_upgradeButton", "Click_Upgrade", "UpgradePopPanel/m_okButton");
			Left("m_skillUI", "m_equipButton", "Click_Equip");

			Open("Click_Talent");
			Host.Click("-", "Click_AddPoint");
			Host.Click("UI Root/m_talentUI/m_commonPopPanel/m_yesButton");
			Pick<TalentDataUI>(c => (int)c.TalentType == 101);
			Left("m_talentUI", "m_upgradeButton", "Click_Upgrade");
			// the evolve page is the same page without the talent points
			Open("Click_Evolve");
			Assert.True(Host.Find("UI Root/m_talentUI").activeSelf);
			Assert.False(Host.Find("UI Root/m_talentUI").GetComponent<TalentUI>().m_remainPoints.gameObject.activeInHierarchy);

			Open("Click_Item");
			Pick<ItemDataUI>(c => (int)c.ItemType == 1);
			Left("m_propsUI", "m_buyButton", "Click_Buy");
			Left("m_propsUI", "m_equipButton", "Click_Equip");

			Open();
			Host.Click("UI Root/ShopMenu/m_toggles1");
			Open("Click_Profession");
			Pick<ProfessionDataUI>(c => (int)c.ProfType == 1);
			Left("m_professionUI", "m_buyButton", "Click_Buy");
			Left("m_professionUI", "m_equipButton", "Click_Equip");
			// its tabs switch between the avatar's and the weapon's attributes
			Func<string> attributes = () => Host.Find("UI Root/m_professionUI/m_leftGeneral/m_scrollView").GetComponentsInChildren<UILabel>()[0].text;
			foreach (string tab in new[] { "m_toggle_weapon", "m_toggle_avatar", "m_toggle_weapon" })
			{
				Host.Click("UI Root/m_professionUI/m_leftGeneral/" + tab);
				Host.Frames(1);
				// The third click goes back to the weapon tab, to check that the switch works both
				// ways.
				Assert.StartsWith(tab == "m_toggle_weapon" ? "[65aefd]DAMAGE" : "[65aefd]SHIELD", attributes());
			}

			// Every gold price paid in this test: 100000 - 40000 = 60000.
			Assert.Equal(100000 - 6000 - 1000 - 3000 - 5000 - 1000 - 1000 - 3000 - 20000, data.Gold);
			// Waits for the save to finish in frames, then in real time for the server to hold the
			// same string, so the restart loads what was just bought.
			Assert.True(Host.RunUntil(() => !data.Dirty, 30));
			Assert.True(Run.Wait(() => Servers.Game.FindUser(data.DeviceID).Data == data.GetDataToString()));

			// The same data folder makes this the same player on a new run.
			Run.Start(dir);
			Assert.True(Run.Until("MapUI_NGUI"));
			GameData saved = GameApp.GetInstance().GetGameData();
			// Weapon_003 was never picked; it is owned only through Weapon_019's buy-all.
			Assert.True(saved.GetWeaponHireInfos().ContainsKey(WeaponCategory.Weapon_018) && saved.ContainsWeapon(WeaponCategory.Weapon_003) && saved.ContainsWeapon(WeaponCategory.Weapon_019));
			Assert.True(saved.WeaponSlot2Unlock && saved.WeaponSlot3Unlock && saved.SkillSlot2Unlock && saved.EquipSlot3Unlock);
			Assert.Equal(new object[] { WeaponCategory.Weapon_004, WeaponCategory.Weapon_018, Avatar.AvatarType.Avatar_002, (Skill.enSkillType)8, (Profession.ProfessionType)1 },
				new object[] { saved.GetEquippedWeapon(EquipSetSlot.Normal, WeaponSlot.First), saved.GetEquippedWeapon(EquipSetSlot.Normal, WeaponSlot.Second),
				saved.GetEquippedAvatar(EquipSetSlot.Normal), saved.GetEquippedSkill(EquipSetSlot.Normal, SkillSlot.Second), saved.GetEquippedProfession(EquipSetSlot.Profession_First) });
			Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { saved.GetWeapon(WeaponCategory.Weapon_004).m_WeaponLevel, saved.GetAvatar(Avatar.AvatarType.Avatar_002).AvtLevel,
				saved.GetSkill((Skill.enSkillType)8).Value, saved.BoughtTalentPoint, saved.GetTalent(EquipSetSlot.Normal, (Talent.enTalentType)101).TalentLevel });
			Assert.Contains((Props.enPropsType)1, saved.GetEquippedProps(EquipSetSlot.Normal));
			// Balances after the restart must equal those before it, so nothing was charged twice
			// or lost.
			Assert.Equal(new[] { data.Gold, data.Crystal }, new[] { saved.Gold, saved.Crystal });
		}

		[Fact]
		public void TooLittleGoldOrCrystalIsRefusedWithThePopup()
		{
			// Level 1, 1000 gold and 10 crystals: too little for the item and the unlock below.
			EnterShop(1, 1000, 10);
			GameObject popup = Host.Find("UI Root/m_InsufficientGoldCrystalPopPanel");
			Open("Click_Item");
			Pick<ItemDataUI>(c => (int)c.ItemType == 1);
			Left("m_propsUI", "m_buyButton", "Click_Buy");
			Assert.True(popup.activeSelf);
			Assert.Equal("Insufficient Cash!", popup.GetComponent<CommonPopPanel>().m_titleText.text);
			Assert.False(data.ContainsProps((Props.enPropsType)1));
			Host.Click("-", "Click_InsufficientMoneyNoButton");

			Open();
			Host.Click("-", "Click_Weapon2_Unlock");
			Host.Click("UI Root/ShopMenu/m_unlockPopPanel/m_buttonYes");
			Assert.True(popup.activeSelf);
			Assert.Equal("Insufficient Crystal!", popup.GetComponent<CommonPopPanel>().m_titleText.text);
			Assert.False(data.WeaponSlot2Unlock);
			// Neither refusal may touch the balances.
			Assert.Equal(new[] { 1000, 10 }, new[] { data.Gold, data.Crystal });

			// a weapon priced in screwcaps offers the missing ones for crystals
			Open("Click_Weapon1");
			Pick<WeaponDataUI>(c => c.WeaponCat == WeaponCategory.Weapon_052);
			Left("m_weaponUI", "m_buyButton", "Click_Buy");
			Assert.True(Host.Find("UI Root/popPanel").activeSelf);
			// The tip's second picture carries the count label that must read 1000.
			Assert.Equal("1000", Host.Find("UI Root/popPanel").GetComponent<CommonPopPanelTip>().m_textures[1].transform.Find("count").GetComponent<UILabel>().text);

			// a class above the player's level shows locked, with no buy button
			Open();
			Host.Click("UI Root/ShopMenu/m_toggles1");
			Open("Click_Profession");
			Pick<ProfessionDataUI>(c => (int)c.ProfType == 1);
			// At level 1 this class's cell shows the LOCKED sprite even while selected.
			Assert.Equal("LOCKED", UnityEngine.Object.FindObjectsOfType<ProfessionDataUI>().First(c => (int)c.ProfType == 1).m_stateImage.spriteName);
			Assert.False(Host.Find("UI Root/m_professionUI/m_leftGeneral/m_buyButton").activeSelf);
		}

		[Fact]
		public void UpgradesStopAtTheTablesTopLevel()
		{
			EnterShop(1, 100000, 10);
			Open("Click_Weapon1");
			Pick<WeaponDataUI>(c => c.WeaponCat == WeaponCategory.Weapon_001);
			GameObject upgrade = Host.Find("UI Root/m_weaponUI/m_leftGeneral/m_upgradeButton");
			// Upgrades run while the button is shown; the cap of 10 ends the loop if the button
			// never hides.
			for (int i = 0; i < 10 && upgrade.activeSelf; i++)
				Left("m_weaponUI", "m_upgradeButton", "Click_Upgrade", "UpgradePopPanel/m_okButton");
			// Six paid upgrades: 500 + 1000 + 1500 + 2500 + 4000 + 6000 = 15500, leaving 84500.
			Assert.Equal(6, data.GetWeapon(WeaponCategory.Weapon_001).m_WeaponLevel);
			Assert.Equal(100000 - 500 - 1000 - 1500 - 2500 - 4000 - 6000, data.Gold);
			// The transaction is run directly, without the hidden button, to show the top level is
			// enforced there as well.
			ShopUITransaction shop = Host.Find("UI Root").GetComponent<MainShopUI>().Transaction;
			shop.StartTransaction(ShopUITransaction.TransactionType.Upgrade_Weapon);
			Assert.Equal(ShopUITransaction.TransactionResult.Failed, shop.FinishTransaction((int)WeaponCategory.Weapon_001).Value);
			Assert.Equal(6, data.GetWeapon(WeaponCategory.Weapon_001).m_WeaponLevel);
		}
	}
}
