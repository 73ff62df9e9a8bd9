using System;
using BrariVex;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The maps played alone: a new player's tutorial (Map_Learn) and the hub's training range (Map_Train), shot at through
	// the HUD's fire button (the scene table puts the targets on the line of fire).
	public class TrainLearnTests
	{
		const string Joystick = "GameUI/m_hudPopPanel/m_moveJoyStick";
		const string Slider = "GameUI/m_pausePopPanel/m_SensitivitySlider";
		const long DayMs = 24L * 3600 * 1000;

		// The servers' clock (the game's day and the rank boards' day) at noon UTC today, plus some days.
		static void AtNoon(int days, Action test)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			GameServer.ClockOffsetMs = now / DayMs * DayMs + DayMs / 2 - now + days * DayMs;
			try { test(); }
			finally { GameServer.ClockOffsetMs = 0; }
		}

		static void Fire(bool on) { Host.Press("GameUI/m_hudPopPanel/fireButton", on, "HandleFireButton"); }
		static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
		static GameData Data { get { return GameApp.GetInstance().GetGameData(); } }
		static bool Saved() { return Run.Wait(() => Servers.Game.FindUser(Data.DeviceID).Data == Data.GetDataToString()); }

		// A login into the tutorial, walked up to its move marker (the first stage).
		static LearnTriggerScript Tutorial(string dir)
		{
			Run.Start(dir);
			Assert.True(Run.Until("Game"));
			Assert.True(Host.RunUntil(() => Find<LearnTriggerScript>() != null && Find<LearnTriggerScript>().mMovePanel.gameObject.activeSelf, 100));
			Assert.Equal(new[] { "Loading_NGUI", "Game", "GameUI_YM", SceneName.Map_Learn }, Host.SceneLoads.GetRange(Host.SceneLoads.Count - 4, 4));
			Host.Click("-", "Click_MoveButton");
			Assert.True(Find<LearnTriggerScript>().m_transStage1MoveTarget.gameObject.activeSelf);
			Host.Press(Joystick, true);
			Host.Drag(Joystick, new Vector2(0f, 60f));
			Assert.True(Host.RunUntil(() => Data.mLearnMaxStage == 1, 100));
			Host.Press(Joystick, false);
			return Find<LearnTriggerScript>();
		}

		// From the hub's training button to the range, the loading screen gone.
		static TrainEnemyTriggerScript EnterRange()
		{
			Host.Frames(5);
			Host.Click("-", "Click_TrainScene");
			Assert.True(Run.Until("Game", 300));
			Assert.True(Host.RunUntil(() => Host.SceneLoads.Contains(SceneName.Map_Train) && Find<TrainEnemyTriggerScript>() != null && Find<LoadingUI>() == null, 200));
			return Find<TrainEnemyTriggerScript>();
		}

		[Fact]
		public void NewPlayerGoesThroughTheTutorialsStagesToTheFirstBattlesRoom()
		{
			string dir = Run.NewDataDir();
			LearnTriggerScript learn = Tutorial(dir);
			// a wave cleared advances the stage: one target down is not enough, the last one brings the next wave
			Assert.True(Host.RunUntil(() => learn.mShootPanel.gameObject.activeSelf, 100));
			Host.Click("-", "Click_ShootButton");
			Assert.Equal("Shoot these targets [0/2]", learn.mStageKillInfo.text);
			Fire(true);
			Assert.True(Host.RunUntil(() => learn.mStageKillInfo.text == "Shoot these targets [1/2]", 200));
			Assert.True(Host.RunUntil(() => learn.mStageKillInfo.text == "Shoot these targets [0/3]", 300));
			Assert.True(Host.RunUntil(() => Data.mLearnMaxStage == 3, 600));
			Fire(false);
			// the weapon round: its targets come on the guide's button, shot with the second gun
			Assert.True(Host.RunUntil(() => learn.mChangeWeaponPanel.gameObject.activeSelf, 100));
			Host.Click("-", "Click_ChangeWeapon");
			Assert.Equal("Shoot these targets [0/2]", learn.mStageKillInfo.text);
			Host.Click("-", "Click_GunData");
			Assert.True(Host.RunUntil(() => GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_060, 60));
			Fire(true);
			Assert.True(Host.RunUntil(() => Data.mLearnMaxStage == 4, 600));
			Fire(false);
			// the closing pop-up's OK leads to the first battle's room; the next login goes to the hub
			Assert.True(Host.RunUntil(() => learn.mShowOtherPanel.gameObject.activeSelf, 100));
			Host.Click("Learn/mCommonPopPanel/m_okButton");
			Assert.True(Run.Until("RoomUI", 100));
			Assert.True(Data.mbLearnFirstBattle);
			Assert.Equal(GamePlayMode.DeathMatch_Team_ShaLu, Data.CurPlayMode);
			Assert.True(Saved());
			Run.Start(dir);
			Assert.True(Run.Until("MapUI_NGUI"));
		}

		[Fact]
		public void TutorialLeftMidwayComesBackOnTheNextLoginOnlyOnce()
		{
			string dir = Run.NewDataDir();
			Tutorial(dir);
			Assert.True(Saved());
			Tutorial(dir);
			Assert.True(Saved());
			Run.Start(dir);
			Assert.True(Run.Until("MapUI_NGUI"));
			Assert.DoesNotContain(SceneName.Map_Learn, Host.SceneLoads);
		}

		[Fact]
		public void TrainingRoundSpawnsWavesCountsKillsAndRanksItsScoreThenReturnsToTheHub()
		{
			AtNoon(0, () =>
			{
				Run.Hub();
				TrainEnemyTriggerScript range = EnterRange();
				Hola_GameUI hud = Host.Find("GameUI").GetComponent<Hola_GameUI>();
				Assert.True(hud.m_trainEnemyHardLevelSelectObj.activeSelf);
				Host.Click("-", "Click_TrainEasyLevelButton");
				// the count-down, 4 to 1, takes 4 s
				Assert.Equal("4", hud.m_hudPopPanel.m_countDownText[0].GetComponent<UILabel>().text);
				Assert.True(Host.RunUntil(() => !hud.m_hudPopPanel.m_countDownText[0].activeInHierarchy, 125));
				Fire(true);
				// after the count-down the first wave's target stands at the near point; shot down, it scores
				Assert.True(Host.RunUntil(() => range.CurEnemyCount == 1, 900));
				Assert.Equal(Host.Find("Train/m_v3SpawnPositionNearDisRoot/Near").transform.position, Find<TrainEnemyScript>().transform.position);
				Assert.True(Host.RunUntil(() => range.GetCurrentTotalScore() > 0f, 300));
				Assert.Equal(0, range.CurEnemyCount);
				Assert.Equal(2f, range.GetCurrentTotalScore());
				Host.Frames(1);
				Assert.Equal("2", hud.m_hudPopPanel.m_trainTotalScoreText.text);
				// walking onto the wave's weapon pick-up takes it and shows its card
				Host.Press(Joystick, true);
				Host.Drag(Joystick, new Vector2(0f, 60f));
				Assert.True(Host.RunUntil(() => hud.m_trainWeaponPopPanel.gameObject.activeSelf, 60));
				Host.Press(Joystick, false);
				// at the end of its time the score (more than the first wave's: how much more, the random spread of the shots decides) shows,
				// goes to the training board, and the hub follows
				Assert.True(Host.RunUntil(() => hud.m_battleResultInfo.gameObject.activeSelf, 4500));
				int score = (int)range.GetCurrentTotalScore();
				Assert.True(score > 2, "score " + score);
				Assert.Equal("SCORE " + score, hud.m_battleResultInfo.text);
				Assert.True(Run.Until("MapUI_NGUI", 200));
				GameClient client = GameClient.Instance();
				client.GetTrainRankArray();
				Assert.True(Host.RunUntil(() => client.sProp.GetInt("GetTrainRankArray_Status") == (int)GameClient.GetServerDataStatus.Done, 300));
				Assert.Equal(score, client.TrainRankUserList_Result.myscore);
			});
		}

		[Fact]
		public void ThreeTrainingRunsADayAndTheFourthIsRefusedUntilTheNextDay()
		{
			string dir = null;
			AtNoon(0, () =>
			{
				dir = Run.Hub();
				float sensitivity = 1f;
				for (int run = 1; run <= 3; run++)
				{
					EnterRange();
					Assert.Equal(3 - run, Data.DailyTrainTimes);
					Host.Click("-", "Click_PauseButton");
					// the pause pop-up's slider (set from the saved sensitivity once shown), dragged to the right, raises the
					// sensitivity that leaving saves
					Host.Frames(3);
					Host.Press(Slider, true);
					Host.Drag(Slider, new Vector2(10f, 0f));
					Host.Frames(1);
					Host.Click("-", "Click_QuitButton");
					Assert.True(PlayerPrefs.GetFloat("BattleSensitivity", 1f) > sensitivity);
					sensitivity = PlayerPrefs.GetFloat("BattleSensitivity", 1f);
					Host.Click("GameUI/m_commonPopPanel/m_yesButton");
					Assert.True(Run.Until("MapUI_NGUI", 100));
				}
				// the fourth shows the reminder instead, also after a restart the same day
				for (int restart = 0; restart < 2; restart++)
				{
					if (restart == 1)
					{
						Run.Start(dir);
						Assert.True(Run.Until("MapUI_NGUI"));
					}
					Host.Frames(5);
					int loads = Host.SceneLoads.Count;
					Host.Click("-", "Click_TrainScene");
					Host.Frames(60);
					Assert.Equal(loads, Host.SceneLoads.Count);
					Assert.True(Host.Find("TUI").GetComponent<Hola_MapUI>().m_dailyTrainTimesReminderPanel.gameObject.activeSelf);
				}
			});
			AtNoon(1, () =>
			{
				Run.Start(dir);
				Assert.True(Run.Until("MapUI_NGUI"));
				EnterRange();
				Assert.Equal(2, Data.DailyTrainTimes);
			});
		}
	}
}
