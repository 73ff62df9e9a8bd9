using System;
using System.Reflection;
using BrariVex;
using Play;
using TNetSdk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A duel from the quick-match room against a second connection that sends what the other player's program would
	// (its hits on me, its death by my shot), and the hub's local test battle for the HUD's stick, fire and reload.
	public class BattleTests
	{
		static TNetObject Me { get { return TNetManager.Instance().Connection; } }
		static Player Self { get { return GameApp.GetInstance().GetGameScene().GetPlayer(); } }

		// The spawn point the player stands on (settled onto the floor below it).
		static string SpawnPointUnder(Player player)
		{
			Vector3 p = player.GetTransform().position;
			return Array.Find(GameObject.FindGameObjectsWithTag("PlayerRespawn"), s => s.transform.position.x == p.x && s.transform.position.z == p.z)?.name;
		}

		static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value); }

		// A duel (the two-player mode, open from level 8) from the hub's quick match until its battle has begun.
		static Rival Duel()
		{
			Run.Hub();
			Set(GameApp.GetInstance().GetGameData(), "m_Level", 8u);
			Host.Frames(30);
			Host.Click("-", "Click_DouNiu");
			Assert.True(Run.Until("RoomUI") && Host.RunUntil(() => Me != null && Me.CurRoom != null));
			Rival rival = new Rival(Me.CurRoom.Id);
			Assert.True(rival.Until(() => GameSetup.Instance != null && GameSetup.Instance.GetBattleTime() > 0f));
			return rival;
		}

		[Fact]
		public void DuelGoesFromTheRoomThroughTheMapToTheEndScreenWithTheRewards()
		{
			Rival rival = Duel();
			GameData data = GameApp.GetInstance().GetGameData();
			string map = SceneName.GetSceneNameByIndex(rival.Net.CurRoom.GetVariable(TNetRoomVarType.R_GameStart).GetInt("SceneLevel"));
			Assert.Equal(new[] { "RoomUI", "Loading_NGUI", "Game", "GameUI_YM", map }, Host.SceneLoads.GetRange(Host.SceneLoads.IndexOf("RoomUI"), 5));
			Assert.Equal(data.CurrentEquipSet.Weapons[0].eType, Self.GetWeapon().GetWeaponCategory());
			Assert.Equal("SpawnBlue1", SpawnPointUnder(Self));

			// The rival's program reports its death by my shot: the kill pays at once, its exp one short of the next level.
			Set(data, "m_Exp", data.GetLevelUpgradeExp(9) - 1f);
			int gold = data.Gold, crystal = data.Crystal;
			string myName = data.GetNName(Me.Myself.Name);
			rival.Tell(GameSetup.NPlayerDataType.E_Statistics_Killed, d => { d.AddInt(rival.Net.Myself.Id); d.AddInt((int)WeaponCategory.Weapon_001); for (int i = 0; i < 4; i++) d.AddBool(false); });
			Assert.True(rival.Until(() => data.GetPlayerStatistics(Me.Myself.Id).m_iKillCount == 1));
			int reward = data.Gold - gold;
			Assert.True(reward > 0 && data.Level == 9);

			// The rival leaves: a team is empty, so the battle ends; the scores are level, a draw, which is no win.
			int wins = data.TotalWinBattleCount.Get();
			rival.Net.Send(new LeaveRoomRequest());
			Assert.True(rival.Until(() => Host.Screen().Contains("DEFEAT")) && Run.Until("EndUI"));
			Host.Frames(5);
			Assert.True(data.FinishBattle);
			Assert.Equal(wins, data.TotalWinBattleCount.Get());
			string[] rows = Array.ConvertAll(Host.Find("TUI/m_endScrollList").GetComponentsInChildren<Hola_EndDataUI>(), r => r.m_nameText.Text + " " + r.m_killText.Text + " " + r.m_cashText.Text);
			Array.Sort(rows);
			Assert.Equal(new[] { myName + " 1 " + reward, "Rival 0 0" }, rows);
			// The level the battle gained pays its reward on the end screen, into GameData.
			Assert.Equal("X 500", Host.Find("TUI/m_levelUpGold").GetComponent<TUILabel>().Text);
			Assert.Equal(gold + reward + 500, data.Gold);
			Assert.Equal(crystal + 1, data.Crystal);
			Host.Click("TUI/NextButton", "Click_NextButton");
			Assert.True(Run.Until("MapUI_NGUI"));
		}

		[Fact]
		public void HitsEmptyTheShieldFirstThenHpAndADeadPlayerRespawnsFullOnItsTeamsSpawnPoint()
		{
			Rival rival = Duel();
			Player me = Self;
			float hp = me.GetHp(), shield = me.GetShield();
			rival.Hit(10f);
			Assert.True(rival.Until(() => me.GetShield() < shield));
			Assert.Equal(shield - 10f, me.GetShield(), 3);
			Assert.Equal(hp, me.GetHp());
			// What the shield cannot hold goes to HP, in whole points; a hit that ignores shields goes straight to HP.
			rival.Hit(me.GetShield() + 5.5f);
			Assert.True(rival.Until(() => me.GetHp() < hp));
			Assert.Equal(0f, me.GetShield());
			Assert.Equal(Mathf.Floor(hp - 5.5f), me.GetHp());
			rival.Hit(7f, true);
			Assert.True(rival.Until(() => me.GetHp() < Mathf.Floor(hp - 5.5f)));

			me.GetTransform().position = new Vector3(3f, 0f, 3f);
			rival.Hit(100000f, true);
			Assert.True(rival.Until(() => me.GetState() == me.DEAD_STATE));
			Assert.Equal(0f, me.GetHp());
			Assert.True(Host.Find("GameUI/m_revivePopPanel").activeSelf);
			Assert.True(rival.Until(() => rival.Net.CurRoom.GetUserById(Me.Myself.Id).GetVariable(TNetUserVarType.E_StatisticsInfo).GetInt("DeathCount") == 1));

			// The revive count-down ends: full again, on a blue spawn point, and untouchable for a while.
			Assert.True(rival.Until(() => me.GetState() != me.DEAD_STATE, 300));
			Assert.Equal(me.GetMaxHp(), me.GetHp());
			Assert.Equal(me.GetMaxShield(), me.GetShield());
			Assert.StartsWith("SpawnBlue", SpawnPointUnder(me));
			rival.Hit(50f, true);
			rival.Until(() => false, 30);
			Assert.Equal(me.GetMaxHp(), me.GetHp());
		}

		[Fact]
		public void TheStickMovesThePlayerFireSpendsTheMagazineAndReloadFillsItFromTheReserve()
		{
			Run.Hub();
			Host.Frames(30);
			Host.Click("-", "Click_LocalSceneButton");
			Assert.True(Host.RunUntil(() => Host.SceneLoads.Contains("BrariVex_Map_Train") && GameApp.GetInstance().GetGameScene() != null));
			Host.Frames(5);
			// Pushed up, the stick runs the player where the camera looks (+z); let go, it stops.
			Vector3 start = Self.GetTransform().position;
			Host.Press("GameUI/m_hudPopPanel/m_moveJoyStick", true);
			Host.Drag("GameUI/m_hudPopPanel/m_moveJoyStick", new Vector2(0f, 40f));
			Host.Frames(10);
			Host.Press("GameUI/m_hudPopPanel/m_moveJoyStick", false);
			Host.Frames(2);
			Vector3 stop = Self.GetTransform().position;
			Host.Frames(10);
			Assert.True(stop.z - start.z > 1f && Mathf.Abs(stop.x - start.x) < 0.01f);
			Assert.Equal(stop, Self.GetTransform().position);

			Weapon weapon = Self.GetWeapon();
			int capacity = weapon.GetAmmoCapacity(), reserve = weapon.GetAmmoTotal();
			Assert.Equal(capacity, weapon.GetAmmoCurrentAmount());
			Host.Press("GameUI/m_hudPopPanel/fireButton", true, "HandleFireButton");
			Host.Frames(30);
			Host.Press("GameUI/m_hudPopPanel/fireButton", false, "HandleFireButton");
			Host.Frames(5);
			int left = weapon.GetAmmoCurrentAmount();
			Assert.InRange(left, 1, capacity - 2);
			Assert.Equal(left.ToString("D2") + "/" + reserve, Host.Find("GameUI/m_hudPopPanel/m_bulletText").GetComponent<UILabel>().text);

			Host.Click("GameUI/m_hudPopPanel/m_weaponReloadButton", "Click_WeaponReloadButton");
			Host.RunUntil(() => Self.GetState() != Self.RELOAD_STATE, 300);
			Assert.Equal(capacity, weapon.GetAmmoCurrentAmount());
			Assert.Equal(reserve - (capacity - left), weapon.GetAmmoTotal());
		}
	}
}
