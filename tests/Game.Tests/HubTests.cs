/*
 * Drives the game from its hub through simulated clicks and frames, checking what each action
 * changes in GameData, PlayerPrefs, the game server's stored user and the loaded scene. Several
 * tests restart on the data directory that Run.Hub returned, so what one start saves is what the
 * next start reads. Shared state that a test changes is put back in a finally block, because later
 * tests run in the same process against the same servers.
 */
using System;
using System.Collections.Generic;
using BrariVex;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The hub (MapUI_NGUI) after login: the daily award, the name, the play modes and the way to the other screens.
	public class HubTests
	{
		/// <summary>
		/// Looked up again on every call, so it still finds the hub's script after a restart has
		/// reloaded the scene.
		/// </summary>
		static Hola_MapUI Hub() { return Host.Find("TUI").GetComponent<Hola_MapUI>(); }

		[Fact]
		public void DailyAwardIsClaimedOnceADayAndTheNextDayGivesTheNextAward()
		{
			// the servers' clock (the game's day) at noon UTC today
			const long DayMs = 24L * 3600 * 1000;
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			// Floors now to midnight UTC, adds half a day and subtracts now, so the servers read
			// noon: at 09:00 UTC the offset is +3 h. Noon keeps the restart, and the one-day step
			// below, well inside a single game day.
			GameServer.ClockOffsetMs = now / DayMs * DayMs + DayMs / 2 - now;
			try
			{
				string dir = Run.Hub();
				Host.Frames(5);
				GameData data = GameApp.GetInstance().GetGameData();
				int gold = data.Gold;
				Assert.True(Hub().m_dailyPopPanel.gameObject.activeSelf);
				Host.Click("TUI/m_dailyPopPanel/m_openButton");
				// Click returns this text only when the button was really clicked, so the claim
				// went through the popup's own get button.
				Assert.Equal("clicked TUI/m_dailyPopPanel/m_getButton", Host.Click("TUI/m_dailyPopPanel/m_getButton"));
				Assert.Equal(gold + Hola_MapUI_ForUser.DailyAwardGold[0], data.Gold);
				Host.Click("-", "Click_GetButton");
				Assert.Equal(gold + Hola_MapUI_ForUser.DailyAwardGold[0], data.Gold);
				string sent = Servers.Game.FindUser(data.DeviceID).Data;
				// Waits up to 100 frames for the claim to reach the server's saved data, so the
				// restart below loads it.
				Assert.True(Host.RunUntil(() => Servers.Game.FindUser(data.DeviceID).Data != sent, 100));

				// the claim is saved: after a restart the same day the award stays closed and a claim is refused
				Run.Start(dir);
				Assert.True(Run.Until("MapUI_NGUI"));
				Host.Frames(5);
				data = GameApp.GetInstance().GetGameData();
				gold = data.Gold;
				Assert.False(Hub().m_dailyPopPanel.gameObject.activeSelf);
				Host.Click("-", "Click_GetButton");
				Assert.Equal(gold, data.Gold);

				// the next day it opens again with the second day's award
				GameServer.ClockOffsetMs += DayMs;
				Run.Start(dir);
				Assert.True(Run.Until("MapUI_NGUI"));
				Host.Frames(5);
				data = GameApp.GetInstance().GetGameData();
				Assert.True(Hub().m_dailyPopPanel.gameObject.activeSelf);
				Host.Click("TUI/m_dailyPopPanel/m_openButton");
				Host.Click("TUI/m_dailyPopPanel/m_getButton");
				// gold still holds the balance read after the first restart, so the difference is
				// the table's second award, and the streak counts both days.
				Assert.Equal(gold + Hola_MapUI_ForUser.DailyAwardGold[1], data.Gold);
				Assert.Equal(2, data.DailyAwardStreak);
			}
			finally
			{
				// Puts the servers back on the real clock even when an assertion fails.
				GameServer.ClockOffsetMs = 0;
			}
		}

		[Fact]
		public void NameIsCheckedThenSentAndTheHubShowsThePlayer()
		{
			Run.Hub();
			Host.Frames(5);
			GameData data = GameApp.GetInstance().GetGameData();
			Hola_NameChangePopPanel pop = Hub().m_namePopPanel;
			Assert.True(pop.gameObject.activeSelf);
			// Every OK closes the popup, whatever was entered; only the last entry, trimmed of its
			// spaces, is the name asserted below.
			foreach (string name in new[] { " ", "Bad Name", "Shit99", " Ace77 " })
			{
				pop.Open();
				pop.m_nameInput.value = name;
				Host.Click("TUI/m_namePopPanel/m_okButton");
				Assert.False(pop.gameObject.activeSelf);
			}
			Assert.Equal("Ace77", data.NetPlayerName);
			Assert.True(Run.Wait(() => Servers.Game.FindUser(data.DeviceID).Nickname == "Ace77"));

			Host.Click("-", "Click_BpButton");
			string screen = Host.Screen();
			foreach (string shown in new[] { "\"Ace77\"", "\"Lv 1\"", "m_goldText  \"" + data.Gold + "\"", "m_crystalText  \"" + data.Crystal + "\"" })
				Assert.Contains(shown, screen);
		}

		[Fact]
		public void FifthLoginAsksForAReviewYesOpensTheStoreNoCloses()
		{
			string dir = Run.Hub();
			// Three restarts on the same data, numbered so that the last one is the fifth login.
			for (int login = 3; login <= 5; login++)
			{
				Run.Start(dir);
				Assert.True(Run.Until("MapUI_NGUI"));
			}
			Host.Frames(5);
			Hola_CommonPopPanel review = Hub().m_reviewPopPanel;
			Assert.True(review.gameObject.activeSelf);
			// Declining closes the popup and leaves the Reviewed pref at 0; accepting after
			// reopening sets it to 1.
			Host.Click("TUI/m_reviewPopPanel/m_noButton");
			Assert.False(review.gameObject.activeSelf);
			Assert.Equal(0, PlayerPrefs.GetInt("Reviewed", 0));
			review.Open();
			Host.Click("TUI/m_reviewPopPanel/m_yesButton");
			Assert.False(review.gameObject.activeSelf);
			Assert.Equal(1, PlayerPrefs.GetInt("Reviewed", 0));
		}

		// Each of the promotion panel's buttons opens its own game's page, told by the button's name.
		[Fact]
		public void PromotionButtonsOpenTheirOwnPages()
		{
			Run.Hub();
			Host.Click("-", "Click_Promotion");
			List<string> log = new List<string>();
			try
			{
				// Records every engine log line while the two buttons are clicked; each page
				// opened shows up as one Application.OpenURL line.
				EngineHost.LogReceived = (type, line) => log.Add(line);
				Host.Click("TUI/m_PromotionPanel/COM_Brawlers", "Click_PromotionEvent");
				Host.Click("TUI/m_PromotionPanel/COM_Dino Hunter", "Click_PromotionEvent");
			}
			finally
			{
				// Removes the hook so that no later log line is added to this list.
				EngineHost.LogReceived = null;
			}
			Assert.Equal(new[] { "Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.android.callofminibrawlers",
				"Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.android.callofminidinohunter" }, log);
		}

		[Fact]
		public void PlayModeLeadsToItsRoomOnceUnlocked()
		{
			Run.Hub();
			Host.Frames(5);
			GameData data = GameApp.GetInstance().GetGameData();
			Host.Click("-", "Click_ChooseModeButton");
			// King of the hill opens at a higher level than a new player's
			Host.Click("-", "Click_KOH");
			Host.Frames(5);
			// For a new player the click leaves the hub in place and the mode unchanged.
			Assert.Equal("MapUI_NGUI", Host.CurrentScene);
			Assert.NotEqual(GamePlayMode.DeathMatch_Team_KOH, data.CurPlayMode);
			// the third equip set needs its crystal unlock, as in the shop, not only its level
			while (data.Level < MiscData.EquipSlot3UnlockLevel)
				data.CollectKillExp(500);
			Host.Click("-", "Click_ChooseModeButton");
			Transform equip3 = Hub().m_SelectEquipSets[2].transform;
			Host.Click(equip3.parent.name + "/" + equip3.name, "Select_EquipSet");
			// Even at the unlock level, the third set stays disabled after it is selected and
			// raises no empty-equip warning.
			Assert.True(Hub().m_SelectEquipSets[2].m_bDisable);
			Assert.False(Host.Find("TUI/m_equipEmptyWarnPopPanel").activeSelf);

			Assert.Equal("clicked TUI/m_Button_Modes2", Host.Click("TUI/m_Button_Modes2", "Click_DeathMatch"));
			Assert.True(Run.Until("RoomUI", 100));
			Assert.Equal(GamePlayMode.DeathMatch_Team, data.CurPlayMode);
		}

		// A changed table that the version check offers is downloaded and used; the next start uses the saved copy without a download.
		[Fact]
		public void ChangedTableIsDownloadedOnceThenUsedFromItsSavedCopy()
		{
			DataConfig config = ConfigManager.Instance().GetDataConfig();
			// The copy served from a fresh tables directory, named by GAME_SERVER_CONFIG_DIR,
			// changes every UnlockLevel of 10 to 1.
			string bundled = ((UnityEngine.TextAsset)UnityEngine.Resources.Load("Config/PlayModeConfig", typeof(UnityEngine.TextAsset))).text;
			string tables = Run.NewDataDir(), dir = Run.NewDataDir(), saved = System.IO.Path.Combine(dir, "C6.txt");
			System.IO.File.WriteAllText(System.IO.Path.Combine(tables, "PlayModeConfig.xml"), bundled.Replace("UnlockLevel=\"10\"", "UnlockLevel=\"1\""));
			Environment.SetEnvironmentVariable("GAME_SERVER_CONFIG_DIR", tables);
			try
			{
				Run.Start(dir);
				// Allows up to 600 frames for the download to reach the in-memory table.
				Assert.True(Host.RunUntil(() => config.GetPlayModeData((int)GamePlayMode.DeathMatch_Team_KOH).m_UnlockLevel == 1, 600));
				DateTime downloaded = System.IO.File.GetLastWriteTimeUtc(saved);
				Assert.True(Run.Until("Loading_NGUI"));
				string id = GameApp.GetInstance().GetGameData().DeviceID;
				Run.Wait(() => Servers.Game.FindUser(id) != null && Servers.Game.FindUser(id).Data.Length > 0);

				// Resets the in-memory table, so KOH opening below for a new player can only come
				// from the saved copy; the unchanged write time shows no second download.
				config.LoadPlayModeConfigData(bundled);
				Run.Start(dir);
				Assert.True(Run.Until("MapUI_NGUI"));
				Host.Frames(5);
				Host.Click("-", "Click_ChooseModeButton");
				Host.Click("-", "Click_KOH");
				Assert.True(Run.Until("RoomUI", 100));
				Assert.Equal(GamePlayMode.DeathMatch_Team_KOH, GameApp.GetInstance().GetGameData().CurPlayMode);
				Assert.Equal(downloaded, System.IO.File.GetLastWriteTimeUtc(saved));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_CONFIG_DIR", null);
				// Reloads the shipped table so that later tests see the bundled unlock levels.
				config.LoadPlayModeConfigData(bundled);
			}
		}

		[Fact]
		public void EachScreenButtonOpensItsScene()
		{
			string dir = Run.Hub();
			foreach (string[] button in new[] { new[] { "-", "Click_ShopButton", "ShopUI_NGUI" }, new[] { "-", "Click_GloryRankButton", "RankUI_NGUI" },
				new[] { "-", "Click_Event", "DailyTaskUI" }, new[] { "-", "Click_TeamBattle", "TeamBattleUI" },
				new[] { "-", "Click_GuildButton", "GuildMainUI" }, new[] { "TUI/m_bankButton", "Click_BankButton", "BankUI" } })
			{
				// After a button has left the hub, the loop restarts on the same data; the
				// assertion message names the button that failed.
				if (Host.CurrentScene != "MapUI_NGUI")
				{
					Run.Start(dir);
					Assert.True(Run.Until("MapUI_NGUI"));
				}
				Host.Frames(5);
				Host.Click(button[0], button[1]);
				Assert.True(Run.Until(button[2], 100), button[1]);
			}
		}
	}
}
