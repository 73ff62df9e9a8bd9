/*
 * Checks the quick match and team lobby screens by clicking them through Host and stepping frames,
 * with a Rival as the second player on its own connection. Each test starts from Run.Hub, which
 * leaves a logged-in player on the hub. QuickMatch then clicks a hub handler and waits for the
 * room scene and for a current room on the connection. The rival enters that room by its id, and
 * later waits go through rival.Until. Results are read from the screen's components and from the
 * rival's view of the room's variables.
 */
extern alias RoomServerAsm;
using System;
using System.Collections.Generic;
using System.Reflection;
using BrariVex;
using Play;
using TNetSdk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Quick match (RoomUI) and the team lobby (TeamBattleUI) against the room server's stand-in; the other
	// player is a second connection, as a second program's TNetManager would hold it.
	public class RoomTests
	{
		/// <summary>
		/// Reads TNetManager's connection on every access, so after a re-login it returns the new
		/// connection.
		/// </summary>
		static TNetObject Me { get { return TNetManager.Instance().Connection; } }

		/// <summary>
		/// The 30 frames let the hub settle before the click. The room join is awaited on its own,
		/// after the scene switch, because callers read Me.CurRoom.Id right after.
		/// </summary>
		static void QuickMatch(string click, string scene = "RoomUI")
		{
			Host.Frames(30);
			Host.Click("-", click);
			Assert.True(Run.Until(scene));
			Assert.True(Host.RunUntil(() => Me != null && Me.CurRoom != null));
		}

		/// <summary>
		/// FindObjectOfType returns null while no such component is loaded, so these are only read
		/// once their scene is up.
		/// </summary>
		static Hola_RoomUI Room { get { return UnityEngine.Object.FindObjectOfType<Hola_RoomUI>(); } }
		static TeamBattleUI Team { get { return UnityEngine.Object.FindObjectOfType<TeamBattleUI>(); } }

		[Fact]
		public void QuickMatchTwoPlayersMeetCountDownAndLoadTheBattle()
		{
			Run.Hub();
			// Duel, the mode of two-player rooms, opens at level 8.
			typeof(GameData).GetField("m_Level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameApp.GetInstance().GetGameData(), 8u);
			QuickMatch("Click_DouNiu");
			Rival rival = new Rival();
			rival.Enter(Me.CurRoom.Id);
			// The status text only starts with "Start in" once the countdown runs, which needs
			// both players in the room.
			Assert.True(rival.Until(() => Room.m_roomStatusText.Text.StartsWith("Start in")));
			Assert.True(rival.Until(() => Host.CurrentScene == "Loading_NGUI"));
			// The R_GameStart room variable carries PlayMode and SceneLevel; the map's scene name
			// is derived from SceneLevel and must then appear among Host's loaded scenes.
			SFSObject start = rival.Net.CurRoom.GetVariable(TNetRoomVarType.R_GameStart);
			Assert.Equal((int)GamePlayMode.DeathMatch_Team_DouNiu, start.GetInt("PlayMode"));
			string map = SceneName.GetSceneNameByIndex(start.GetInt("SceneLevel"));
			Assert.True(Host.RunUntil(() => Host.SceneLoads.Contains(map)));
		}

		[Fact]
		public void TwoConnectionsInOneRoomSeeEachOthersVariablesAndLocks()
		{
			Run.Hub();
			QuickMatch("Click_DeathMatch");
			Rival rival = new Rival();
			rival.Enter(Me.CurRoom.Id);
			Assert.True(rival.Until(() => Room.m_roomDataGroup[1].m_dataGroup[0].GetComponent<Hola_RoomDataUI>().m_nameText.Text == "Rival"));
			// The rival reads my E_PlayerInfo user variable, which shows my DeviceID reached the
			// room server.
			SFSObject myInfo = rival.Net.CurRoom.GetUserById(Me.Myself.Id).GetVariable(TNetUserVarType.E_PlayerInfo);
			Assert.Equal(GameApp.GetInstance().GetGameData().DeviceID, myInfo.GetUtfString("DeviceID"));

			List<int> mine = new List<int>();
			// One delegate serves both events, so mine records lock and unlock results in the
			// order they arrive.
			EventListenerDelegate add = e => mine.Add((int)e.data["result"]);
			Me.AddEventListener(TNetEventRoom.LOCK_STH, add);
			Me.AddEventListener(TNetEventRoom.UNLOCK_STH, add);
			TNetManager.Instance().SendLockSthRequest("7");
			Assert.True(rival.Until(() => mine.Count == 1));
			rival.Net.Send(new LockSthRequest("7"));
			Assert.True(rival.Until(() => rival.Locks.Count == 1));
			TNetManager.Instance().SendUnLockSthRequest("7");
			Assert.True(rival.Until(() => mine.Count == 2));
			rival.Net.Send(new LockSthRequest("7"));
			Assert.True(rival.Until(() => rival.Locks.Count == 2));
			Assert.Equal(new[] { 0, 0 }, mine);
			Assert.Equal(new[] { 1, 0 }, rival.Locks);
		}

		[Fact]
		public void QuickMatchJoinsTheOpenRoomOfItsLevelAndSize()
		{
			Run.Hub();
			Rival rival = new Rival();
			// The group id is worked out as the login script does for DeathMatch_Team, plus the
			// server group delta; the GameObject only exists to call GetGroupID.
			int group = (int)new GameObject("g").AddComponent<NetworkLoginScript>().GetGroupID(GamePlayMode.DeathMatch_Team) + GameApp.GetInstance().GetGameData().GetGameServerGroupDelta();
			// Closed, private, another level, good but for 4, good.
			string[] comments = { "-1\t5\t1\t0", "-1\t5\t0\t0\t1", "3\t5\t0\t0", "-1\t5\t0\t0", "-1\t5\t0\t0" };
			// Room 3 alone gets 4 seats, the rest 8, so of the five only the last fits the
			// player's level and an 8-seat quick match.
			for (int i = 0; i < comments.Length; i++)
				rival.Net.Send(new CreateRoomRequest("R", "", group, i == 3 ? 4 : 8, RoomCreateCmd.RoomType.open, RoomCreateCmd.RoomSwitchMasterType.Auto, comments[i]));
			// All rooms must exist before the quick match looks for one.
			Assert.True(rival.Until(() => rival.Created.Count == comments.Length));
			QuickMatch("Click_DeathMatch");
			Assert.Equal(rival.Created[4], Me.CurRoom.Id);
		}

		[Fact]
		public void TeamRoomJoinedSeatsChangedAndTheMasterStarts()
		{
			Run.Hub();
			QuickMatch("Click_TeamBattle", "TeamBattleUI");
			Rival rival = new Rival();
			rival.Enter(Me.CurRoom.Id);
			Assert.True(rival.Until(() => Team.mTeamPlayerItemList[1].mName.text == "Rival"));
			Team.mPrivateRoomToggle.value = true;
			Host.Click("-", "OnClickPrivateRoomToggle");
			Host.Click("-", "OnClickCreateButton");
			Assert.Equal("Room number:" + Me.CurRoom.Id, Team.mTitle2Label.text);
			// The rival sees the room leave group 5100 and hold 8 seats once the private room is
			// created.
			Assert.True(rival.Until(() => rival.Net.CurRoom.GroupId != 5100 && rival.Net.CurRoom.MaxUsers == 8));
			// The master moves to the empty red seat 3, the rival (red seat 1) to the blue seat 0.
			string master = Team.mBlueTeamItems[0].mName.text;
			Team.mRedTeamItems[1].OnSelected();
			Assert.True(rival.Until(() => Team.mRedTeamItems[1].mName.text == master));
			rival.Net.Send(new SetUserIndexRequest(0));
			Assert.True(rival.Until(() => Team.mBlueTeamItems[0].mName.text == "Rival"));
			Host.Click("-", "OnClickStartButton");
			Assert.True(rival.Until(() => Host.CurrentScene == "Loading_NGUI"));
			Assert.True(rival.Net.CurRoom.IsGaming);
			Assert.Equal((int)GamePlayMode.DeathMatch_Team, rival.Net.CurRoom.GetVariable(TNetRoomVarType.R_GameStart).GetInt("PlayMode"));
		}

		[Fact]
		public void LostConnectionShowsTheErrorAndTheNextMatchLogsInAgain()
		{
			Run.Hub();
			QuickMatch("Click_DeathMatch");
			// The port is kept so that a new server can listen where the program reconnects.
			int port = Servers.RoomPort;
			Servers.Room.Stop();
			Assert.True(Host.RunUntil(() => Host.Screen().Contains("Unable to connect to the server")));
			Assert.False(TNetManager.Instance().isLogin);
			// Servers.Room is replaced so that later stops reach the running server.
			Servers.Room = new RoomServerAsm::RoomServer();
			Servers.Room.Start(port);
			Host.Click("-", "Click_OKButton");
			Assert.True(Run.Until("MapUI_NGUI"));
			// The second quick match passing shows the program logged in again.
			QuickMatch("Click_DeathMatch");
		}
	}
}
