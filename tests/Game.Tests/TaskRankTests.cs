/*
 * Checks daily tasks, achievements, the rank board, the lottery and newbie gifts by driving the
 * game through the test host and reading GameApp's current GameData. Most tests begin at the hub
 * through Run.Hub, which returns the data directory so that a later Run.Start can reload the same
 * player. Kill sends the messages that one kill produces. SaveAndWait uploads the data and blocks
 * until the server's copy changes, so later restarts or server queries see the new values.
 */
using System.Linq;
using BrariVex;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TaskRankTests
	{
		/// <summary>
		/// Read again on each use, because a new run replaces the GameData instance.
		/// </summary>
		static GameData Data { get { return GameApp.GetInstance().GetGameData(); } }

		// What GameSetup reports for one kill of the player's: the achievements' message, then the daily task's.
		static void Kill(GameData data)
		{
			// The achievements always get the message, and the daily task gets it only when one is
			// selected.
			data.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_KillOnce);
			if (data.m_CurDailyTask != null)
				data.m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillOnce);
		}

		// From the hub: the daily task screen, with the task of that title selected.
		static DailyTaskDataUI OpenDailyTask(string title)
		{
			Host.Frames(30);
			Host.Click("-", "Click_Event");
			Assert.True(Run.Until("DailyTaskUI"));
			// The extra frames let the task rows be built before they are searched.
			Host.Frames(5);
			// First throws if no row has this title, which fails the test.
			DailyTaskDataUI item = Object.FindObjectsOfType(typeof(DailyTaskDataUI)).Cast<DailyTaskDataUI>().First(c => c.m_titleText.text == title);
			item.m_ButtonSelect.gameObject.SendMessage("OnClick");
			Host.Frames(2);
			return item;
		}

		static void SaveAndWait()
		{
			// The server's copy before the save is the baseline, so callers must have changed
			// something or the wait never succeeds.
			string sent = Servers.Game.FindUser(Data.DeviceID).Data;
			GameApp.GetInstance().Save(true);
			Assert.True(Run.Wait(() => Servers.Game.FindUser(Data.DeviceID).Data != sent));
		}

		[Fact]
		public void KillsAdvanceDailyTaskAndAchievements_StageRewardClaimedOnce()
		{
			// The directory is kept for the restart that checks the claim was stored.
			string dir = Run.Hub();
			OpenDailyTask("Slayer");
			// each stage's slot shows its own reward
			DailyTaskUI ui = Host.Find("UI Root").GetComponent<DailyTaskUI>();
			Assert.Equal(new[] { "Kill 100 enemies", "[0/100]", "Kill 300 enemies", "[0/300]" }, new[] { ui.reward_item_1_.m_Reward1Text.text,
				ui.reward_item_1_.m_Reward1ProgressText.text, ui.reward_item_2_.m_Reward1Text.text, ui.reward_item_2_.m_Reward1ProgressText.text });
			Host.Click("-", "Click_GoButton");
			Assert.True(Run.Until("RoomUI"));
			// The Go button makes the task current, which lets Kill reach it.
			Assert.Equal("Slayer", Data.m_CurDailyTask.TaskInfo.m_DailyTaskTitle);
			// Snapshot taken so the achievement payouts from the 100 kills can be measured.
			int gold = Data.Gold;
			for (int i = 0; i < 100; i++)
				Kill(Data);
			Assert.Equal("100/100", Data.m_CurDailyTask.GetStage1ProcessDescription());
			Assert.Equal(gold + 200 + 400 + 800, Data.Gold);		// Kill 10, 20 and 40, each paid once

			Host.Click("-", "Click_BackButton");
			Assert.True(Run.Until("MapUI_NGUI"));
			Assert.Equal("Reward!", OpenDailyTask("Slayer").m_statusText.text);
			// too few screwcaps for the exchange: the tip offers them for crystals
			Host.Click("-", "OnClickVoucherButton");
			Assert.Equal("800", Object.FindObjectOfType<Hola_CommonPopPanelTip_NGUI>().m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text);
			gold = Data.Gold;
			Host.Click("-", "Click_GetStage1RewardButton");
			// Stage 1 pays 5000 gold, and the second click below adds nothing.
			Assert.Equal(gold + 5000, Data.Gold);
			Host.Click("-", "Click_GetStage1RewardButton");
			Assert.Equal(gold + 5000, Data.Gold);
			SaveAndWait();

			// After a restart from the saved data the claim stays spent, so the claimed state is
			// persisted.
			Run.Start(dir);
			Assert.True(Run.Until("MapUI_NGUI"));
			OpenDailyTask("Slayer");
			gold = Data.Gold;
			Host.Click("-", "Click_GetStage1RewardButton");
			Assert.Equal(gold, Data.Gold);
		}

		[Fact]
		public void TasksCountOnlyTheirOwnEvents()
		{
			Run.Start();
			// A standalone GameData is used, so its counts are separate from the running game's
			// data.
			GameData data = new GameData();
			data.Init();
			DailyTask hunt = data.GetDailyTasks()[0], sharp = data.GetDailyTasks()[1];		// types 1 and 2
			int owned;
			hunt.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillOnce);
			// A kill alone does not complete hunt's first stage, and no stage can be claimed yet.
			Assert.False(hunt.IsStage1Complete());
			Assert.False(data.ClaimDailyTaskStageReward(hunt, 1, out owned));
			Assert.False(data.ClaimDailyTaskStageReward(hunt, 2, out owned));		// no second stage to claim without playing
			hunt.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_CompleteOneMode);
			// One completed mode is enough to make hunt's first stage claimable.
			Assert.True(data.ClaimDailyTaskStageReward(hunt, 1, out owned));

			sharp.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_HeadshotKillOnce);
			sharp.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillOnce);
			sharp.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_KillOnce);
			// The headshot and the two kills are split between the two stages as 1 and 2.
			Assert.Equal(1, sharp.GetStage1ProcessCount());
			Assert.Equal(2, sharp.GetStage2ProcessCount());

			// the headshot loop achievement pays each headshot kill; a second message pays only after a kill cleared it
			int gold = data.Gold;
			data.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_HeadshotKill);
			data.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_HeadshotKill);
			// Two headshot messages give 20 in total, so only the first one paid.
			Assert.Equal(gold + 20, data.Gold);
			data.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_KillOnce);
			data.HandleTaskMessage(Task.enTaskMessageType.TaskMessage_HeadshotKill);
			Assert.Equal(gold + 20 + 20, data.Gold);
		}

		[Fact]
		public void RankTabListsPlayersInOrderWithOwnPlace()
		{
			Run.Hub();
			// Ranked at 10 and 2 kills, so the player's 5 kills after the save should land in
			// second place.
			Servers.Game.AddRankedPlayer("other-a", "Ann", 10);
			Servers.Game.AddRankedPlayer("other-b", "Bob", 2);
			for (int i = 0; i < 5; i++)
				Kill(Data);
			// The kills must be on the server before the board is fetched.
			SaveAndWait();
			Host.Frames(30);
			Host.Click("-", "Click_GloryRankButton");
			Assert.True(Run.Until("RankUI_NGUI"));
			Host.Frames(60);
			Host.Click("TUI/m_trainRankSelectButton", "Click_SelectTrainButton");
			Host.Frames(60);
			// Each tab switch is followed by frames so the list can load.
			Host.Click("TUI/m_dayKillRankSelectButton", "Click_SelectDayKillButton");
			Host.Frames(60);
			Halo_RankUI ui = Object.FindObjectOfType<Halo_RankUI>();
			Assert.False(ui.m_rank2TitleGo.activeSelf);
			string[] rows = ui.m_rankScrollList.GetComponentsInChildren<Halo_RankData1UI>().Select(r => r.m_rankText.Text + " " + r.m_nameText.Text + " " + r.m_killsText.Text).ToArray();
			// Rows are sorted by kills, and the player's own row has an empty name text.
			Assert.Equal(new[] { "1 Ann 10  x", "2  5  x", "3 Bob 2  x" }, rows);
			Assert.Equal("2", ui.m_selfRank1Data.m_rankText.Text);
		}

		[Fact]
		public void LotteryDrawTakesPriceAndGrantsTablePrize_RefusedWithoutPrice()
		{
			Run.Hub();
			Host.Frames(30);
			Host.Click("-", "Click_ChristmasScene");
			Assert.True(Run.Until("ChristmasGiftUI_NGUI"));
			Host.Frames(60);
			Assert.Equal(10, Data.Crystal);
			Host.Click("-", "OnClickStockingCrystal");
			Host.Frames(30);
			// With 10 crystals the draw is refused: the crystals are not taken and no draw is
			// counted.
			Assert.Equal(10, Data.Crystal);
			Assert.Equal(0, Data.LotteryCount);

			Data.AddCrystal(100);
			// A fixed seed makes the draw repeatable. The 110 crystals drop to 80, a price of 30.
			Random.seed = 1;
			int gold = Data.Gold;
			Props.enPropsType[] props = ConfigManager.Instance().GetDataConfig().GetLotteryInfos()
				.Where(c => c.RealCategory == DataConfig.LotteryCfg.Category.Prop).Select(c => (Props.enPropsType)c.RealID).ToArray();
			Host.Click("-", "OnClickStockingCrystal");
			Host.Frames(90);
			Assert.Equal(80, Data.Crystal);
			Assert.Equal(1, Data.LotteryCount);
			string icon = Object.FindObjectOfType<Hola_ChristmasGiftUI>().GetGiftPopPanel.m_iconImage.texture;
			Assert.Contains("m_iconImage  [" + icon + "]", Host.Screen());
			Host.Click("-", "Click_GetGiftPopOKButton");
			bool cash = Data.Gold == gold + 300;
			// Exactly one outcome holds: either 300 gold or ownership of exactly one of the
			// table's props.
			Assert.True(cash != (props.Count(p => Data.ContainsProps(p)) == 1));	// gold or one of the table's items

			// too few spin tokens: the tip offers them for gold; the tabs open their shelves
			Host.Frames(20);
			Host.Click("-", "OnClickStockingVoucher");
			// The tip asks for 800 gold per missing token out of 30; for example, with 0 tokens it
			// shows 24000.
			Assert.Equal(((30 - Data.HalloweenCake) * 800).ToString(), Object.FindObjectOfType<Hola_CommonPopPanelTip>().m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text);
			Host.Click("TUI/Tab_iap", "OnSelectInfo");
			Assert.True(Host.Find("TUI/InfoIAP").activeSelf && !Host.Find("TUI/InfoStocking").activeSelf);
			Assert.Equal("$ 19.99", Host.Find("TUI/InfoIAP/IapTargetCount").GetComponent<TUILabel>().Text);
			Host.Click("TUI/Tab_timing", "OnSelectInfo");
			Assert.True(Host.Find("TUI/InfoTiming").activeSelf);
		}

		[Fact]
		public void NewbieGiftQuestsCountAndPayOut()
		{
			Run.Hub();
			// The gift's weapon is not owned before the kills.
			Assert.False(Data.ContainsWeapon((WeaponCategory)3));
			for (int i = 0; i < 50; i++)
				Kill(Data);
			Host.Frames(30);
			Host.Click("-", "Click_GloryRankButton");
			Assert.True(Run.Until("RankUI_NGUI"));
			Host.Frames(30);
			Host.Click("-", "Click_BackButton");
			Assert.True(Run.Until("MapUI_NGUI"));
			Host.Frames(5);
			// All 50 kills were counted toward the gift's kill requirement, which completes quest
			// "2" and grants its weapon.
			Assert.Equal(50, NewbieGift.GetStatistics(NewbieGiftData.RequirementType.Kill));
			Assert.True(NewbieGift.IsCompleted("2"));
			Assert.True(Data.ContainsWeapon((WeaponCategory)3));
			Assert.False(NewbieGift.IsCompleted("1"));		// level 5 not reached
		}
	}
}
