using System;
using System.Collections.Generic;
using System.Linq;
using BrariVex;
using Play;
using TNetSdk;
using UnityEngine;
using Xunit;
using Cmd = NetWorkMessageInfo.E_NetCMD;
using Data = GameSetup.NPlayerDataType;

namespace Game.Tests
{
	// Battles against a second connection that plays the other program's messages; the modes' rules: heads in the duel,
	// the hill in KOH, the box in BOMB, each ending the battle for both with the same winner.
	public class ModeTests
	{
		static TNetObject Me { get { return TNetManager.Instance().Connection; } }
		static Player Self { get { return GameApp.GetInstance().GetGameScene().GetPlayer(); } }
		static GameSetup Setup { get { return GameSetup.Instance; } }

		// A private room of the team lobby in a mode (as its mode list sets it): I am blue, the rival red.
		static Rival Team(GamePlayMode mode, GameMapType map)
		{
			Run.Hub();
			Host.Frames(30);
			Host.Click("-", "Click_TeamBattle");
			Assert.True(Run.Until("TeamBattleUI") && Host.RunUntil(() => Me != null && Me.CurRoom != null));
			Rival rival = new Rival(Me.CurRoom.Id);
			TeamBattleRoomScript room = UnityEngine.Object.FindObjectOfType<TeamBattleRoomScript>();
			room.mCurPlayMode = mode;
			room.mCurMapType = map;
			UnityEngine.Object.FindObjectOfType<TeamBattleUI>().mPrivateRoomToggle.value = true;
			Host.Click("-", "OnClickPrivateRoomToggle");
			Host.Click("-", "OnClickCreateButton");
			Assert.True(rival.Until(() => rival.Net.CurRoom?.MaxUsers == 8));
			Host.Click("-", "OnClickStartButton");
			return rival.Begun();
		}

		// Mine shows the end; the rival got the master's E_BattleEnd with the same winning group.
		static void EndsForBoth(Rival rival, int winner, string screen)
		{
			Assert.True(rival.Until(() => rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_BattleEnd) != null && Host.Screen().Contains(screen)));
			Assert.Equal(winner, (int)rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_BattleEnd).GetFloat(2));
		}

		[Fact]
		public void DuelPlayersSeeEachOtherMoveAndHitAndTheLastHeadLostEndsTheBattle()
		{
			Run.Hub();
			typeof(GameData).GetField("m_Level", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(GameApp.GetInstance().GetGameData(), 8u);
			Host.Frames(30);
			Host.Click("-", "Click_DouNiu");
			Assert.True(Run.Until("RoomUI") && Host.RunUntil(() => Me != null && Me.CurRoom != null));
			Rival rival = new Rival(Me.CurRoom.Id).Begun();

			// I move: the rival gets it. It spawns in my line of fire: my program makes its player there.
			Self.GetTransform().position += new Vector3(0f, 0f, 1f);
			float z = Self.GetTransform().position.z;
			Assert.True(rival.Until(() => rival.Last(Cmd.CMD_SyncTransform, -1, "trans")?.GetFloat(2) == z, 300));
			rival.Spawn();
			Vector3 ahead = new Vector3(Camera.main.transform.position.x, 1.1f, z + 8f);
			Player other = null;
			Assert.True(rival.Until(() => { rival.MoveTo(ahead); other = PlayerManager.Instance.GetRecipient(rival.Net.Myself.Id); return other != null && (other.GetTransform().position - ahead).magnitude < 0.1f; }, 300));

			// My shot hits it (its program applies the hit); its HP comes back to mine.
			Host.Press("GameUI/m_hudPopPanel/fireButton", true, "HandleFireButton");
			Assert.True(rival.Until(() => rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_Hitted) != null, 60));
			Host.Press("GameUI/m_hudPopPanel/fireButton", false, "HandleFireButton");
			rival.Send(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_HP, d => { d.AddFloat(37f); d.AddFloat(0f); });
			Assert.True(rival.Until(() => other.HP == 37f));

			// Four deaths of the rival: red heads 5 to 1, no end yet; its shot kills me: a blue head, and the room hears HP 0.
			for (int i = 0; i < 4; i++)
				rival.Send(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_Statistics_Death);
			Assert.True(rival.Until(() => Setup.RedTeamHeadCount == 1));
			Assert.False(Setup.m_bIsSendBattleEndMsg);
			rival.Kill();
			Assert.True(rival.Until(() => rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_Statistics_Death) != null && rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_HP) != null));
			Assert.Equal(0f, rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_HP).GetFloat(2));
			Assert.Equal(4, Setup.BlueTeamHeadCount);
			// The last red head: blue wins on both sides.
			rival.Send(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_Statistics_Death);
			EndsForBoth(rival, 1, "VICTORY");
		}

		[Fact]
		public void TeamDeathmatchDeathGivesItsTeamGoldToTheOtherAndTheRicherTeamWinsWhenTimeIsUp()
		{
			Rival rival = Team(GamePlayMode.DeathMatch_Team, GameMapType.MapType_001);
			// Each seat of a room of eight has its own spawn point in each team, where its player is free to walk.
			Self.GetTransform().position = new Vector3(0f, 1.1f, -30f);
			foreach (int group in new[] { 1, 2 })
			{
				Transform[] points = Enumerable.Range(0, 8).Select(seat => PlayerManager.Instance.GetPlayerSpawnPoint(GamePlayMode.DeathMatch_Team, group, seat, false, false)).ToArray();
				Assert.Equal(8, points.Distinct().Count());
				CharacterController[] players = points.Select(p => ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Player/Player"), p.position, p.rotation)).GetComponent<CharacterController>()).ToArray();
				foreach (CharacterController player in players)
				{
					Vector3 from = player.transform.position;
					player.Move(new Vector3(0.5f, 0f, 0.5f));
					Assert.Equal(from + new Vector3(0.5f, 0f, 0.5f), player.transform.position);
					UnityEngine.Object.Destroy(player.gameObject);
				}
			}
			// A kill in a private room pays neither gold nor exp.
			GameData data = GameApp.GetInstance().GetGameData();
			int gold = data.Gold;
			uint level = data.Level;
			float exp = data.Exp;
			rival.Tell(Data.E_Statistics_Killed, d => { d.AddInt(rival.Net.Myself.Id); d.AddInt((int)WeaponCategory.Weapon_001); for (int i = 0; i < 4; i++) d.AddBool(false); });
			Assert.True(rival.Until(() => data.GetPlayerStatistics(Me.Myself.Id).m_iKillCount == 1));
			Assert.Equal(new object[] { gold, level, exp }, new object[] { data.Gold, data.Level, data.Exp });
			rival.Kill();
			Assert.True(rival.Until(() => rival.Last(Cmd.CMD_SyncPlayerDataInfo, (int)Data.E_Statistics_Death) != null));
			Assert.Equal(600 - GameSetup.TEAM_GOLD_PER_DEATH, Setup.BlueTeamGold);
			Assert.Equal(600 + GameSetup.TEAM_GOLD_PER_DEATH, Setup.RedTeamGold);
			Setup.m_fCountDownTime = 0f;
			EndsForBoth(rival, 2, "DEFEAT");
		}

		[Fact]
		public void HillHeldAloneScoresTwoASecondAHeadContestedNothingAndItsTeamWinsAtThreeHundred()
		{
			Rival rival = Team(GamePlayMode.DeathMatch_Team_KOH, GameMapType.MapType_001);
			// The hill stands on one of its two spots and, when its time there is up, moves to the other.
			Transform radius = UnityEngine.Object.FindObjectOfType<KOHRadius>().transform;
			Assert.True(rival.Until(() => rival.Room(TNetRoomVarType.R_KOHInfo) != null));
			Vector3 hill = radius.position;
			Assert.Equal(10f, Mathf.Abs(hill.z));
			typeof(KOHMode).GetField("m_MoveTimer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(UnityEngine.Object.FindObjectOfType<KOHMode>(), KOHMode.MOVE_INTERVAL - 1f);
			Assert.True(rival.Until(() => radius.position != hill, 60));
			Assert.Equal(new Vector3(0f, 0f, -hill.z), hill = radius.position);
			Self.GetTransform().position = hill + new Vector3(1f, 1.1f, 0f);
			Assert.True(rival.Until(() => rival.Room(TNetRoomVarType.R_KOHInfo)?.GetInt("blue") >= 4));
			Assert.Equal(-1, rival.Room(TNetRoomVarType.R_KOHInfo).GetInt("state"));
			Assert.Equal(0, rival.Room(TNetRoomVarType.R_KOHInfo).GetInt("blue") % 2);
			Assert.Equal(0, rival.Room(TNetRoomVarType.R_KOHInfo).GetInt("red"));

			// The red player comes onto the hill: nobody holds it, the score stands.
			rival.Spawn();
			Assert.True(rival.Until(() => { rival.MoveTo(hill + new Vector3(-1f, 1.1f, 0f)); return rival.Room(TNetRoomVarType.R_KOHInfo).GetInt("state") == 0; }, 300));
			int held = Setup.BlueTeamGold;
			rival.Until(() => false, 90);
			Assert.Equal(held, rival.Room(TNetRoomVarType.R_KOHInfo).GetInt("blue"));
			Assert.DoesNotContain("koh_icon", Host.Screen());

			// It leaves: blue holds it again, up to the victory score (set once the room's copy of the last score is back).
			rival.MoveTo(new Vector3(20f, 1.1f, 0f));
			Assert.True(rival.Until(() => Setup.BlueTeamGold > held && Me.CurRoom.GetVariable(TNetRoomVarType.R_KOHInfo).GetInt("blue") == Setup.BlueTeamGold));
			// The HUD's KOH widgets show blue's score, and blue's icon alone as the holder.
			Halo_HudPopPanel hud = UnityEngine.Object.FindObjectOfType<Halo_HudPopPanel>();
			Assert.True(Host.RunUntil(() => hud.m_blueScoreKOHText.text == Setup.BlueTeamGold.ToString(), 5));
			Assert.Contains("m_blueGoldIconImage  [koh_icon]", Host.Screen());
			Assert.DoesNotContain("m_redGoldIconImage  [koh_icon]", Host.Screen());
			Setup.BlueTeamGold = KOHMode.VICTORY_SCORE - 4;
			EndsForBoth(rival, 1, "VICTORY");
			Assert.Equal(KOHMode.VICTORY_SCORE, rival.Room(TNetRoomVarType.R_KOHInfo).GetInt("blue"));
		}

		[Fact]
		public void BoxTakenOnTouchDroppedOnDeathExplodesOnlyInTheOtherStrongholdAndThreeWin()
		{
			Rival rival = Team(GamePlayMode.DeathMatch_Team_BOMB, GameMapType.MapType_006);
			Bomb bomb = UnityEngine.Object.FindObjectOfType<Bomb>();
			Func<string> state = () => rival.Room(TNetRoomVarType.R_BombInfo)?.GetUtfString("state");
			Assert.True(rival.Until(() => state() == "BombStateIdle"));

			// I walk onto the box: the room's lock makes me its owner, for the rival too; carrying it I walk faster.
			float walk = Self.WalkSpeed;
			Self.GetTransform().position = bomb.transform.position + new Vector3(0f, 0.1f, 0f);
			Assert.True(rival.Until(() => state() == "BombStatePickup"));
			Assert.Equal(Me.Myself.Id, rival.Room(TNetRoomVarType.R_BombInfo).GetInt("ownerNetId"));
			Assert.Same(Self, bomb.Owner);
			Assert.True(Self.WalkSpeed > walk);

			// Killed carrying it: it drops onto the floor, without owner.
			Self.GetTransform().position = new Vector3(5f, 1.1f, 5f);
			rival.Kill();
			Assert.True(rival.Until(() => state() == "BombStateDropOut"));
			Assert.Equal(0f, bomb.transform.position.y);
			Assert.Null(bomb.Owner);
			Assert.Equal(-1, rival.Room(TNetRoomVarType.R_BombInfo).GetInt("ownerNetId"));

			// Alive again I take it up; in my own stronghold nothing, in the red one it explodes and blue's third point wins.
			Assert.True(rival.Until(() => Self.GetState() != Self.DEAD_STATE, 400));
			Self.GetTransform().position = bomb.transform.position + new Vector3(0f, 1.1f, 0f);
			Assert.True(rival.Until(() => state() == "BombStatePickup"));
			Setup.BlueTeamBombScore = BOMBMode.VICTORY_SCORE - 1;
			Self.GetTransform().position = new Vector3(-20f, 1.1f, 2f);
			rival.Until(() => false, 30);
			Assert.Equal("BombStatePickup", state());
			Self.GetTransform().position = new Vector3(20f, 1.1f, 2f);
			Assert.True(rival.Until(() => state() == "BombStateExplode"));
			Assert.Equal(BOMBMode.VICTORY_SCORE, rival.Room(TNetRoomVarType.R_BombModeTeamScore).GetInt("blue"));
			EndsForBoth(rival, 1, "VICTORY");
		}
	}
}
