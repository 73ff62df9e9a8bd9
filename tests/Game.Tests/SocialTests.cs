/*
 * Runs several players against a game server and room server that each test starts itself. The
 * constructor starts both on system-chosen ports and points the program at them through
 * environment variables; Dispose clears them and stops everything. Player makes a new data folder,
 * logs in once up to Loading_NGUI, waits until the server holds the save, then restarts on the
 * hub. Start derives DEVICE_MAC from the folder, so each folder is its own device and a restart
 * stays the same one. Extra players come from swapping Data.DeviceID and calling GameClient, or
 * from Rival connections in a room.
 */
extern alias RoomServerAsm;
using System;
using System.Linq;
using BrariVex;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Players on one game server and room server, each logged in as another process would be: own data folder, own device.
	public class SocialTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets fresh servers.
		/// </summary>
		readonly GameServer server = new GameServer();
		readonly RoomServerAsm::RoomServer room = new RoomServerAsm::RoomServer();

		public SocialTests()
		{
			// Port 0 lets the system pick a free port; room.Start returns the one it got.
			server.Start(0);
			int port = room.Start(0);
			server.RoomServer = "127.0.0.1:" + port;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			// These must be set before any Run.Start, since the program reads them when it runs.
			Environment.SetEnvironmentVariable("ROOM_SERVER_PORT", port.ToString());		// the rivals' room server too
		}

		public void Dispose()
		{
			// Cleared so tests in other classes do not look for servers that are stopped below.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
			Environment.SetEnvironmentVariable("ROOM_SERVER_PORT", null);
			Environment.SetEnvironmentVariable("DEVICE_MAC", null);
			Servers.Stop();
			server.Stop();
			room.Stop();
		}

		static GameData Data { get { return GameApp.GetInstance().GetGameData(); } }
		static T Get<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }
		/// <summary>
		/// The text of the common pop-up, where the guild screens show their answers.
		/// </summary>
		static string Said() { return Get<UILabel>("UI Root/mCommonPopPanel/m_descText").text; }
		/// <summary>
		/// Null while there is no connection.
		/// </summary>
		static TNetSdk.TNetRoom Room() { return TNetManager.Instance().Connection == null ? null : TNetManager.Instance().Connection.CurRoom; }
		/// <summary>
		/// Three frames, then up to 600 more until the loading panel hides; the outcome is not
		/// checked.
		/// </summary>
		static void Idle() { Host.Frames(3); Host.RunUntil(() => !Host.Find("UI Root/mLoadingPanel").activeSelf, 600); }

		// A new player past his first login, on the hub.
		string Player()
		{
			string dir = Run.NewDataDir();
			// The first run stops at Loading_NGUI. The restart only waits for the server to hold
			// non-empty data, so it logs in as a returning player.
			Start(dir, "Loading_NGUI");
			string id = Data.DeviceID;
			Run.Wait(() => server.FindUser(id) != null && server.FindUser(id).Data.Length > 0);
			Start(dir);
			return dir;
		}

		static void Start(string dir, string scene = "MapUI_NGUI")
		{
			// A string's hash stays the same within one process, so both starts of a folder give
			// the same device; "X8" makes eight hex digits.
			Environment.SetEnvironmentVariable("DEVICE_MAC", "02:00:" + dir.GetHashCode().ToString("X8"));
			Run.Start(dir);
			Assert.True(Run.Until(scene));
			Host.Frames(30);
		}

		static void Guild(string create = null, bool approval = false)
		{
			Host.Click("-", "Click_GuildButton");
			Assert.True(Run.Until("GuildMainUI", 300));
			Idle();
			// With no name the guild screen is only opened.
			if (create == null)
				return;
			Host.Click("-", "OnClickCreateGuildButton");
			if (approval)
				Host.Click("-", "OnClickGuildPreTypeButton");
			Get<UIInput>("UI Root/mGuildInfoEditUI/mGuildNameInput").value = create;
			Host.Click("UI Root/mGuildInfoEditUI/mBtnCreateOK");
			Idle();
		}

		// A creates Wolves; B finds it by a part of its name and joins it from the guild's panel.
		string[] TwoInAGuild()
		{
			string a = Player();
			Guild("Wolves");
			string b = Player();
			Guild();
			// "wol" is part of "Wolves", so the search must list it as the first item.
			Get<UIInput>("UI Root/mSearchInput").value = "wol";
			Host.Click("-", "OnClickSearchButton");
			Idle();
			Host.Click("UI Root/mGuildListGrid/GuildItem_1");
			Idle();
			Host.Click("UI Root/mGuildInfoPanel/m_guildInfo/mBtnGuildInfoJoin");
			// B counts as joined only once his guild lists two members.
			Assert.True(Host.RunUntil(() => Data.Guild != null && Data.Guild.Members.Count == 2, 600));
			Idle();
			return new[] { a, b };
		}

		[Fact]
		public void GuildIsJoinedRolesChangeAdNoticeAndChallengeAreSetUp()
		{
			// A first player's Ravens gives Wolves a guild to challenge; the check below expects
			// Ravens as the opponent.
			Player();
			Guild("Ravens");
			string[] ab = TwoInAGuild();
			// Back as A, who created Wolves, to promote B, the second member row.
			Start(ab[0]);
			Guild();
			Host.Click("UI Root/mMemberGrid/MemberItem_2");
			Host.Click("UI Root/mGuildMemberMenu/mBtnGuildPromote");
			Idle();
			Assert.Equal("Officer", Get<UILabel>("UI Root/mMemberGrid/MemberItem_2/mMemberType").text);
			Host.Click("UI Root/mGuildInfoMainUI/mBtnGuildInfoEdit");
			Host.Click("UI Root/mGuildInfoEditUI/mBtnRecruit");
			Host.Click("UI Root/mGuildRecruitPopPanel/mCreateBtn");
			Idle();
			Assert.True(Data.Guild.RecruitEndTime > 0);
			UIInput notice = Get<UIInput>("UI Root/mGuildInfoMainUI/mGuildInfoInnerDescInput");
			// The notice input is selected and given a frame before its value is set.
			notice.isSelected = true;
			Host.Frames(1);
			notice.value = "Train at nine";
			Host.Click("UI Root/mGuildInfoMainUI/mBtnGuildInnerDescEditOK");
			Idle();
			Assert.Equal("The notice has been published.", Said());
			Host.Click("-", "OnClickCreateChallengeButton");
			Idle();
			int gold = Data.Gold;		// a paid refresh costs its price once, the free search after it nothing
			Host.Click("-", "OnClickRefreshChallengeListButton");
			Idle();
			Host.Click("-", "OnClickCreateChallengeButton");
			Idle();
			// The price label must equal the gold the paid refresh took.
			Assert.Equal("X " + (gold - Data.Gold), UnityEngine.Object.FindObjectOfType<GuildTaskUI>().mLabelRefreshPrice.text);
			Host.Click("UI Root/GuildTask/mSearchChallengeGrid/GuildChallengeListItem_0/mCreateButton", "OnClickCreateChallengeButton");
			Host.Click("-", "OnClickCreateChallengeOKButton");
			Idle();
			Assert.StartsWith("Ravens", Get<UILabel>("UI Root/GuildTask/mCurGuildTaskInfo/mOtherGuildNameLevel").text);

			// Battles of the challenge: its Go takes A into a team room, which starts full; the red team leaves. A kills one in the first.
			Action<bool> battle = kill =>
			{
				Host.Click("-", "OnClickGoButton");
				Assert.True(Run.Until("RoomUI") && Host.RunUntil(() => Room() != null));
				// Seven rivals fill the room to eight with A.
				Rival[] rivals = Enumerable.Range(0, 7).Select(i => new Rival(Room().Id)).ToArray();
				rivals[0].Begun();
				if (kill)
				{
					rivals[0].Tell(GameSetup.NPlayerDataType.E_Statistics_Killed, d => { d.AddInt(rivals[0].Net.Myself.Id); d.AddInt((int)WeaponCategory.Weapon_001); for (int i = 0; i < 4; i++) d.AddBool(false); });
					Assert.True(rivals[0].Until(() => Data.GetPlayerStatistics(TNetManager.Instance().Connection.Myself.Id).m_iKillCount == 1));
				}
				// Rivals 0, 2, 4 and 6 leave first, ending the battle; the odd ones leave after
				// EndUI is shown.
				for (int i = 0; i < 7; i += 2)
					rivals[i].Net.Send(new TNetSdk.LeaveRoomRequest());
				Assert.True(Run.Until("EndUI"));
				Assert.Null(Data.CurGuildTask);
				for (int i = 1; i < 7; i += 2)
					rivals[i].Net.Send(new TNetSdk.LeaveRoomRequest());
				Host.Frames(5);
				Host.Click("TUI/NextButton", "Click_NextButton");
				Assert.True(Run.Until("MapUI_NGUI"));
				Host.Frames(30);
				Guild();
			};
			Func<string, string> task = label => Get<UILabel>("UI Root/GuildTask/mCurGuildTaskInfo/" + label).text;
			battle(true);
			// After one battle with one kill: 1 of 2 battles used, score 1 to 0.
			Assert.Equal(new[] { "1/2", "1", "0" }, new[] { task("mChallengeCountInfo"), task("mOurGuildScore"), task("mOtherGuildScore") });
			battle(false);
			Assert.Equal("2/2", task("mChallengeCountInfo"));
			// With both battles used, Go only brings up the buy pop-up.
			Host.Click("-", "OnClickGoButton");
			Assert.StartsWith("Battles run out.", Get<UILabel>("UI Root/GuildTask/mCommonPopPanel_BuyMyChallengeCount/m_titleText").text);

			// B's mails after a restart must hold the notice published above.
			Start(ab[1]);
			Assert.Contains(MailRefresh.Instance.GetMails(false), m => m.data.Contains("Train at nine"));
		}

		[Fact]
		public void GuildRefusesWithoutRightsAndWhenFull()
		{
			// B is the player left logged in, a plain member, so both actions are refused.
			TwoInAGuild();
			Host.Click("UI Root/mMemberGrid/MemberItem_1");
			Host.Click("-", "OnClickMemberPromote");
			Idle();
			Assert.Equal("Only the commander can appoint officers.", Said());
			Host.Click("-", "OnClickMemberRemove");
			Host.Click("-", "OnClickConfirmYes");
			Idle();
			Assert.Equal("You have no right to remove this member.", Said());

			// Ten more players (a player is his device id) join as the guild's panel asks; the eleventh finds it full.
			string me = Data.DeviceID, guildId = Data.Guild.ID;
			// Eleven new ids, 0 to 10. With A and B the guild takes ten more, twelve in all, and
			// the eleventh is refused.
			for (int i = 0; i <= 10; i++)
			{
				Data.DeviceID = "player" + i;
				// SetUserData makes the swapped device id known to the server before it asks to
				// join.
				GameClient.Instance().SetUserData();
				Run.Wait(() => server.FindUser(Data.DeviceID) != null);
				GameClient.Instance().JoinGuild(guildId);
				// Waits until the join answer is no longer loading.
				Host.RunUntil(() => GameClient.Instance().sProp.GetInt("JoinGuild_Status", 0) != (int)GameClient.GetServerDataStatus.Loading);
				Assert.Equal(i < 10 ? "0" : "acceptInviteJoin_noCapacity", GameClient.Instance().sProp.GetString("JoinGuildCode"));
			}
			// The real player's id is put back after the loop.
			Data.DeviceID = me;
		}

		// Two players ask to join a guild that requires approval; its commander's mail box takes one in and turns the other down.
		[Fact]
		public void JoinRequestsAreAcceptedOrRefusedFromTheOfficersMailBox()
		{
			Player();
			Guild("Owls", true);
			string me = Data.DeviceID, guildId = Data.Guild.ID;
			foreach (string id in new[] { "taken", "refused" })
			{
				Data.DeviceID = id;
				GameClient.Instance().SetUserData();
				Run.Wait(() => server.FindUser(id) != null);
				GameClient.Instance().JoinGuild(guildId);
				Host.RunUntil(() => GameClient.Instance().sProp.GetInt("JoinGuild_Status", 0) != (int)GameClient.GetServerDataStatus.Loading);
				// A guild that needs approval answers "apply" rather than taking the player in.
				Assert.Equal("apply", GameClient.Instance().sProp.GetString("JoinGuildCode"));
			}
			Data.DeviceID = me;
			Host.Click("-", "Click_BackButton");
			Assert.True(Run.Until("MapUI_NGUI"));
			Host.Click("-", "Click_MailButton");
			Func<MailJoinRequest[]> requests = () => Host.Find("TUI/mailModule/grid").GetComponentsInChildren<MailJoinRequest>();
			Assert.True(Host.RunUntil(() => requests().Length == 2));
			// Single throws unless exactly one request matches. The refusal goes first so the
			// accept's list holds one request.
			requests().Single(r => r.Data.data.Contains("refused")).Refuse();
			requests().Single(r => r.Data.data.Contains("taken")).Accept();
			// On the server, the accepted player now has the guild's id and the refused one has
			// none.
			Assert.True(Host.RunUntil(() => requests().Length == 0 && server.FindUser("taken").GuildId == guildId));
			Assert.Equal(string.Empty, server.FindUser("refused").GuildId);
			// the server's list has them no more
			Assert.True(Host.RunUntil(() => { MailRefresh.Instance.Refresh(); Host.Frames(10); return MailRefresh.Instance.GetMails(false).Count == 0; }, 30));
		}

		[Fact]
		public void RewardMailIsListedReadClaimedOnceThenDeleted()
		{
			string dir = Player();
			// Two mails: one carrying 50 crystals, one plain. The restart below loads them at
			// login.
			server.SendMail(Data.DeviceID, 1, "{\"title\":\"Gift\",\"content\":\"For you\",\"rewards\":[{\"id\":\"crystal\",\"value\":50}]}");
			server.SendMail(Data.DeviceID, 0, "{\"title\":\"Hi\",\"content\":\"Plain\"}");
			Start(dir);
			Assert.Equal(2, MailRefresh.Instance.GetNewMailsCount());
			int crystal = Data.Crystal;
			Host.Click("-", "Click_MailButton");
			Host.Frames(30);
			// opening marks them read, whatever the refresh asked for before answers; a system mail shows its title as text
			Assert.Equal(0, MailRefresh.Instance.GetNewMailsCount());
			Assert.False(Host.Find("TUI/mailCountBg").activeSelf);
			Assert.Contains("title  \"Hi\"", Host.Screen());
			// Single makes sure only the gift mail has a reward to claim.
			Host.Find("TUI/mailModule/grid").GetComponentsInChildren<MailReward>().Single().OK();
			Host.Frames(30);
			Assert.Empty(Host.Find("TUI/mailModule/grid").GetComponentsInChildren<MailReward>());
			Assert.Equal(crystal + 50, Data.Crystal);

			Start(dir);
			// After a restart the crystals were added once, and only the read plain mail is left.
			Assert.Equal(crystal + 50, Data.Crystal);
			Assert.Equal(Mail.State.Read, MailRefresh.Instance.GetMails(false).Single().state);
		}

		[Fact]
		public void ChatReachesTheOtherInOrderAndATeamInviteTakesHimIntoTheRoom()
		{
			string[] ab = TwoInAGuild();
			Start(ab[0]);
			string a = Data.DeviceID;
			// Sets the chat input, sends it, then gives it 30 frames.
			Action<string> say = text => { Get<UIInput>("Chat/input").value = text; Get<UIChatRoom>("Chat").Send(); Host.Frames(30); };
			Host.Click("-", "SelectGlobal");
			say("one");
			say("two");
			Host.Click("Chat/guildTab", "SelectGuild");
			say("guild only");
			Host.Click("-", "Click_TeamBattle");
			Assert.True(Run.Until("TeamBattleUI", 300));
			Assert.True(Host.RunUntil(() => Room() != null, 600));
			Host.Frames(150);
			// The recruit confirmation sends the team invite that B opens later from the battle
			// messages tab.
			Host.Click("-", "OnClickRecruitConfirmYes");
			Host.Frames(30);

			Start(ab[1]);
			Host.Click("-", "SelectGlobal");
			// "three" goes out through GameClient under A's id while B is logged in, after A's two
			// messages.
			GameClient.Instance().Chat(ChatRoomType.Global, a, "three");
			Host.Frames(320);
			// Rows are sorted by object name, which gives their order in the table.
			Func<string[]> rows = () => Host.Find("Chat/table").GetComponentsInChildren<Chat>().OrderBy(c => c.name).Select(c => c.Data.content).ToArray();
			Assert.Equal(new[] { "one", "two", "three" }, rows());
			Host.Click("Chat/guildTab", "SelectGuild");
			Host.Frames(10);
			Assert.Equal(new[] { "guild only" }, rows());
			Host.Click("Chat/battleMsgTab", "SelectBattleMessage");
			Host.Frames(10);
			// The first row holds A's invite; going through it must put B in A's room with two
			// users.
			Get<ChatTeamRecruit>("Chat/table/000000000").OnClickGO();
			Assert.True(Run.Until("TeamBattleUI", 600));
			Assert.True(Host.RunUntil(() => Room() != null && Room().UserCount == 2, 600));
		}
	}
}
