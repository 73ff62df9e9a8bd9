/*
 * Drives the game's startup through the test host and checks where it stops. Run.Start begins a
 * run, and Run.Until or Host.RunUntil advances it until a scene loads or a condition holds, within
 * a bound. Server behaviour is set through environment variables before Run.Start and cleared in
 * finally blocks. The environment and the hosts are shared by the whole process, so test
 * parallelization is switched off for the assembly. Said reads a start screen pop-up's text, and
 * tests poll it until it is non-empty.
 */
using System;
using BrariVex;
using Play;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstSceneLoadsStartUI()
		{
			Run.Start();
			// The first scene is current as soon as Start returns, before any frames have run.
			Assert.Equal("PreStartUI", Host.CurrentScene);
			Assert.True(Run.Until("StartUI", 300));
			// SceneLoads records every load in order, so exactly these two entries mean nothing
			// else loaded before StartUI.
			Assert.Equal(new[] { "PreStartUI", "StartUI" }, Host.SceneLoads);
		}

		[Fact]
		public void NewPlayerIsSavedAndComesBackOnTheNextRun()
		{
			// Both runs get the same fresh directory, so the second run reads what the first one
			// wrote.
			string dir = Run.NewDataDir();
			Run.Start(dir);
			Assert.True(Run.Until("Loading_NGUI"));
			GameData data = GameApp.GetInstance().GetGameData();
			Assert.False(string.IsNullOrEmpty(data.DeviceID));
			// Waits for the first upload (user present and Data non-empty), so the baseline taken
			// below is the server's copy.
			Assert.True(Run.Wait(() => Servers.Game.FindUser(data.DeviceID) != null && !string.IsNullOrEmpty(Servers.Game.FindUser(data.DeviceID).Data)));
			data.AddGold(123);
			string sent = Servers.Game.FindUser(data.DeviceID).Data;
			GameApp.GetInstance().Save(true);
			// A change from the baseline shows that the save carrying the 123 gold reached the
			// server.
			Assert.True(Run.Wait(() => Servers.Game.FindUser(data.DeviceID).Data != sent));

			// A second start with a known player lands on the hub (MapUI_NGUI) rather than
			// Loading_NGUI.
			Run.Start(dir);
			Assert.True(Run.Until("MapUI_NGUI"));
			GameData again = GameApp.GetInstance().GetGameData();
			// A new GameData instance proves the values below were loaded again, not carried over
			// from the first run.
			Assert.NotSame(data, again);
			Assert.Equal(data.DeviceID, again.DeviceID);
			Assert.Equal(data.Gold, again.Gold);
			Assert.Equal(data.GetEquipSet(EquipSetSlot.Normal).DataToString(), again.GetEquipSet(EquipSetSlot.Normal).DataToString());
		}

		// The text of the start screen's pop-up once it shows one.
		static string Said(string panel)
		{
			UnityEngine.GameObject text = Host.Find("TUI/" + panel + "/m_descText");
			// Returns the empty string while the label is missing or inactive, so callers can poll
			// Length > 0.
			return text != null && text.activeInHierarchy ? text.GetComponent<TUILabel>().Text : string.Empty;
		}

		// A newer version on the server stops the start at the update pop-up, whose OK opens the store; a maintenance text at the notice.
		[Fact]
		public void NewerVersionAsksForTheUpdateAndMaintenanceShowsTheNotice()
		{
			System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
			try
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", "2.7");
				Run.Start();
				Assert.True(Host.RunUntil(() => Said("m_versionPopPanel").Length > 0, 600));
				// The hook is set only after the pop-up shows, so the log holds just what the OK
				// click writes.
				UnityEngine.EngineHost.LogReceived = (type, line) => log.Add(line);
				Host.Click("TUI/m_versionPopPanel/m_okButton");
				Assert.Contains("Application.OpenURL: " + ConfigManager.Instance().GetDataConfig().GetAppITunesURL(), log);
				Host.Frames(90);
				// After 90 frames no server device ID is set, so the update pop-up halted the
				// login.
				Assert.True(string.IsNullOrEmpty(GameClient.Instance().m_ServerDeviceID));

				// The version is cleared first, so the second run stops at the maintenance notice
				// and not the update pop-up.
				Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", null);
				Environment.SetEnvironmentVariable("GAME_SERVER_MAINTAIN", "Back at 12:00 UTC");
				Run.Start();
				Assert.True(Host.RunUntil(() => Said("m_serverMaintainPopPanel") == "Back at 12:00 UTC", 600));
			}
			finally
			{
				// These are process-wide, so they are reset even on failure, or they would leak
				// into later tests.
				Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", null);
				Environment.SetEnvironmentVariable("GAME_SERVER_MAINTAIN", null);
				UnityEngine.EngineHost.LogReceived = null;
			}
		}

		// A save bound to the signed-in account on one device comes back on another device signed in with that account.
		[Fact]
		public void SaveBoundToTheAccountComesBackOnAnotherDevice()
		{
			// A separate server is used, and its Url reaches the game through GAME_SERVER_URL.
			GameServer server = new GameServer();
			server.Start(0);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			Environment.SetEnvironmentVariable("GAMECENTER_ACCOUNT", "G:alice");
			try
			{
				// DEVICE_MAC is the only setting that differs between the two runs, which makes
				// them two devices on one account.
				Environment.SetEnvironmentVariable("DEVICE_MAC", "02:00:00:00:25:0A");
				Run.Start();
				Assert.True(Host.RunUntil(() => Said("m_bindNewGameCenterPopPanel02").Length > 0, 600));
				Host.Click("TUI/m_bindNewGameCenterPopPanel02/m_yesButton");
				Assert.True(Run.Until("Loading_NGUI"));
				// Binding is done once the server record under this device ID carries the account
				// ID.
				Assert.True(Run.Wait(() => server.FindUser(GameClient.Instance().m_ServerDeviceID).GameCenterId == "G:alice"));
				GameData data = GameApp.GetInstance().GetGameData();
				data.AddGold(123);
				GameApp.GetInstance().Save(true);
				// The save is then also stored under the account ID, which is what the second
				// device loads.
				Assert.True(Run.Wait(() => server.FindUser("G:alice") != null && server.FindUser("G:alice").Data.Length > 0));

				Environment.SetEnvironmentVariable("DEVICE_MAC", "02:00:00:00:25:0B");
				Run.Start();
				// The second device gets the other bind pop-up and then the use-login pop-up, and
				// both are answered yes.
				Assert.True(Host.RunUntil(() => Said("m_bindNewGameCenterPopPanel01").Length > 0, 600));
				Host.Click("TUI/m_bindNewGameCenterPopPanel01/m_yesButton");
				Host.Click("TUI/m_useLoginGameCenterPopPanel/m_yesButton");
				Assert.True(Run.Until("MapUI_NGUI"));
				Assert.Equal(data.Gold, GameApp.GetInstance().GetGameData().Gold);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
				Environment.SetEnvironmentVariable("GAMECENTER_ACCOUNT", null);
				Environment.SetEnvironmentVariable("DEVICE_MAC", null);
				Servers.Stop();
				server.Stop();
			}
		}
	}
}
