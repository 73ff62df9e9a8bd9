using System.Collections.Generic;
using BrariVex;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Clicks through the host reach the UI toolkits' handlers as a touch would.
	public class ToolkitTests
	{
		[Fact]
		public void NguiTopBarBankButtonOpensTheBank()
		{
			Run.Start(null, "DailyTaskUI");
			Host.Frames(2);
			Assert.Equal("clicked UI Root/m_btnBank", Host.Click("UI Root/m_btnBank", "Click_BankButton"));
			Assert.True(Run.Until("BankUI", 300));
		}

		[Fact]
		public void TuiNetworkErrorOkRetriesTheLogin()
		{
			Run.Start();
			Assert.True(Run.Until("StartUI", 300));
			int port = Servers.Game.Port;
			Servers.Game.Stop();
			Assert.True(Host.RunUntil(() => Host.Screen().Contains("Connection error. Please retry later."), 1500));
			Assert.Equal("StartUI", Host.CurrentScene);

			Servers.Game.Start(port);
			Assert.Equal("clicked TUI/m_commonNetErrorPopPanel/m_okButton", Host.Click("TUI/m_commonNetErrorPopPanel/m_okButton", "Click_NetworkErrorOkButton"));
			Assert.True(Run.Until("Loading_NGUI"));
		}

		// Rows made from one prefab share a name, and a path picks one by its index: the bank's crystal-to-gold pack (second of
		// the third row), then the weapon of the shop's second row, bought with that gold.
		[Fact]
		public void RowsOfOnePrefabArePickedByTheirIndex()
		{
			Run.Hub();
			GameData data = GameApp.GetInstance().GetGameData();
			while (data.Level < 4)
				data.CollectKillExp(500);
			Host.Frames(5);
			Host.Click("TUI/m_bankButton", "Click_BankButton");
			Assert.True(Run.Until("BankUI", 300));
			Host.Frames(5);
			int gold = data.Gold;
			Host.Click("TUI/m_bankScrollList/m_bankPrefab(Clone)[2]/m_dataGroup1/m_selectButton");
			Host.Click("TUI/m_buyButton", "Click_BuyButton");
			Assert.Equal(gold + 5000, data.Gold);

			Host.Click("-", "Click_BackButton");
			Assert.True(Run.Until("MapUI_NGUI"));
			Host.Frames(5);
			Host.Click("-", "Click_ShopButton");
			Assert.True(Run.Until("ShopUI_NGUI"));
			Host.Frames(10);
			Host.Click("-", "Click_Weapon1");
			Host.Frames(2);
			Host.Click("UI Root/m_weaponUI/m_scrollView/DataGroup_Weapon(Clone)[1]/Cell0/m_buttonUnlocked");
			Host.Click("UI Root/m_weaponUI/m_leftGeneral/m_buyButton", "Click_Buy");
			Assert.True(data.ContainsWeapon(WeaponCategory.Weapon_004));
			Assert.Equal(gold + 5000 - 6000, data.Gold);
		}

		// A path that isn't there, a handler that throws (the equip set button's, wired to a button of another name) and a scene
		// that the build lacks (the options button's): each is answered or logged, and the hub stays as it was.
		[Fact]
		public void BadClicksAndAMissingSceneLeaveTheHubAsItWas()
		{
			Run.Hub();
			Host.Frames(5);
			List<string> errors = new List<string>();
			EngineHost.LogReceived = (type, message) => { if (type == "Error" || type == "Exception") errors.Add(message); };
			try
			{
				Assert.Equal("no object TUI/m_bankButton/Label", Host.Click("TUI/m_bankButton/Label"));
				Assert.Null(Host.Find("TUI/m_bankButton/Label"));
				Assert.Equal("clicked TUI/m_bankButton", Host.Click("TUI/m_bankButton", "Select_EquipSet"));
				Assert.StartsWith("System.FormatException", errors[0]);
				GameObject hub = Host.Find("TUI");
				Host.Click("TUI/m_optionButton", "Click_OptionButton");
				Host.Frames(60);
				Assert.Contains("Level 'OptionUI_NGUI' (-1) couldn't be loaded", errors[1]);
				Assert.Equal("MapUI_NGUI", Host.CurrentScene);
				Assert.Same(hub, Host.Find("TUI"));
				Host.Click("-", "Click_ShopButton");
				Assert.True(Run.Until("ShopUI_NGUI"));
			}
			finally
			{
				EngineHost.LogReceived = null;
			}
		}
	}
}
