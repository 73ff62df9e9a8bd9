using System.Collections.Generic;
using System.Linq;
using BrariVex;
using Play;
using Xunit;

namespace Game.Tests
{
	// The bank, entered as a player does: the hub's top bar bank button; packs picked and bought with the screen's buttons.
	public class BankTests
	{
		const string ProPack = "com.ralvenor.callofminiinfinity.299cents";
		readonly List<string> m_server = new List<string>();
		GameData m_data;
		string m_dir;

		void OpenBank()
		{
			m_dir = Run.Hub();
			// Lines are added here and copied in ServerLog under the same lock, so a test can read
			// them while the server is still logging.
			Servers.Game.Log = line => { lock (m_server) m_server.Add(line); };
			Host.Frames(5);
			Host.Click("TUI/m_bankButton", "Click_BankButton");
			Assert.True(Run.Until("BankUI", 300));
			Host.Frames(5);
			m_data = GameApp.GetInstance().GetGameData();
		}

		// The packs listed, in Config/IapConfig's order (0: 10 crystal for $0.99, 5: the once-only pro pack, 7: 5000 gold for 10 crystal).
		static List<Hola_BankDataUI> Rows()
		{
			return Host.Find("TUI/m_bankScrollList").GetComponentsInChildren<Hola_BankDataUI>()
				.Where(r => !r.m_selectButton.m_bDisable).ToList();
		}

		static void Buy(int row)
		{
			// Row indexes count only rows whose select button is enabled, so once a pack is
			// disabled every later row moves up by one.
			Assert.True(TUIControl.SimulateClick(Rows()[row].m_selectButton.gameObject));
			Assert.Equal("clicked TUI/m_buyButton", Host.Click("TUI/m_buyButton", "Click_BuyButton"));
		}

		string[] ServerLog() { lock (m_server) return m_server.ToArray(); }

		static string Label(string path) { return Host.Find(path).GetComponent<TUILabel>().Text; }

		[Fact]
		public void BankListsThePacksOfTheConfig()
		{
			OpenBank();
			Assert.Equal(ConfigManager.Instance().GetDataConfig().m_ShopIapInfos.Count, Rows().Count);
			Assert.Equal("10 tCrystals", Label("TUI/m_descText"));
			Assert.True(TUIControl.SimulateClick(Rows()[8].m_selectButton.gameObject));
			Assert.Equal("28000 gold for 50 tCrystals", Label("TUI/m_descText"));
		}

		[Fact]
		public void UnpaidPurchaseIsRefusedAndGrantsNothing()
		{
			OpenBank();
			int gold = m_data.Gold, crystal = m_data.Crystal;
			Buy(0);
			Assert.Equal("Connecting to Google server...", Label("TUI/m_loadingInfo"));
			Host.Frames(30);
			Assert.Equal(gold, m_data.Gold);
			Assert.Equal(crystal, m_data.Crystal);
			Assert.Equal(0, m_data.IapBuyCount);
			Assert.DoesNotContain(ServerLog(), l => l.Contains("IapReceipt"));
			Assert.False(Host.Find("TUI/m_loadingInfo").activeSelf);
		}

		[Fact]
		public void CrystalBuysGoldUntilThereIsNotEnough()
		{
			OpenBank();
			int gold = m_data.Gold;
			// The player starts with exactly the 10 crystal that row 7 costs, so the first
			// exchange spends all of it and the second has nothing to pay with.
			Assert.Equal(10, m_data.Crystal);
			Buy(7);
			Assert.Equal(gold + 5000, m_data.Gold);
			Assert.Equal(0, m_data.Crystal);
			Buy(7);
			Assert.Equal(gold + 5000, m_data.Gold);
			Assert.Equal(0, m_data.Crystal);
			Assert.Equal("Insufficient crystal!", Host.Find("TUI/m_commonPopPanel").GetComponent<Hola_CommonPopPanel>().m_descText.Text);
			// the exchange is saved: a restart keeps it
			Assert.True(Host.RunUntil(() => !m_data.Dirty, 30));
			Assert.True(Run.Wait(() => Servers.Game.FindUser(m_data.DeviceID).Data == m_data.GetDataToString()));
			Run.Start(m_dir);
			Assert.True(Run.Until("MapUI_NGUI"));
			Assert.Equal(gold + 5000, GameApp.GetInstance().GetGameData().Gold);
		}

		[Fact]
		public void PaidPurchaseIsVerifiedGrantedOnceAndABuyOncePackGoes()
		{
			OpenBank();
			int gold = m_data.Gold, crystal = m_data.Crystal, packs = Rows().Count;
			GoogleIAB.TestMarkNextPurchasePaid(ProPack);
			Buy(5);
			Assert.True(Host.RunUntil(() => m_data.Crystal != crystal, 300));
			// The extra 30 frames give a second grant or a second receipt verification time to
			// appear before the counts and the server log are checked.
			Host.Frames(30);
			Assert.Equal(gold + 5000, m_data.Gold);
			Assert.Equal(crystal + 30, m_data.Crystal);
			Assert.Equal(1, m_data.IapBuyCount);
			Assert.Single(ServerLog(), l => l.StartsWith("VerifyIapReceipt") && l.EndsWith("code 0"));
			Assert.True(m_data.ProPackIapBought);
			Assert.Equal(packs - 1, Rows().Count);
		}
	}
}
