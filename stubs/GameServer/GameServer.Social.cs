// Stand-in for the game servers' social protocols: mails per player, world/guild chat and team recruit posts, other players' data, guilds with roles, join requests, recruit ads, scores, shields and challenges.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// Guild replies answer "code" as text: "0", or the refusal GameClient names (create_exist,
/// acceptInviteJoin_noCapacity, appointVice_notLeader...). Mail, chat and battle messages answer a
/// number: 0 success, 1 refused. Roles: 1 master, 2 manager, 3 player.
/// </summary>
public partial class GameServer
{
	public const long DayMs = 24L * 3600 * 1000;
	public const int ChatsKept = 100, ChatsListed = 50, ChallengeHours = 48, ChallengeCountBase = 2, ChallengeCountBought = 3;
	public const long BattleMessageMs = 30L * 60 * 1000;
	const long RankPeriodMs = 14 * DayMs;

	public class MailRecord
	{
		public string Id = string.Empty;
		public int Type;								// 0 system, 1 reward
		public int State;								// 0 new, 1 read
		public string Data = string.Empty;				// the payload, JSON text
		public string Group = string.Empty;				// mails sent together (a join request to each officer)
	}

	public class ChatRecord
	{
		public string DeviceId = string.Empty, Name = string.Empty, Message = string.Empty, Data = string.Empty, RoomNo = string.Empty;
		public long Time;
	}

	public class GuildExtra
	{
		public List<string> Applicants = new List<string>();
		public long Period;								// the two-week rank period the score below is for
		public int PeriodScore;
	}

	public class Challenge
	{
		public string Challenger = string.Empty, Defender = string.Empty;
		public int PlayMode, Rule;
		public int ChallengerScore, DefenderScore;
		public int ChallengerCount = ChallengeCountBase, DefenderCount = ChallengeCountBase;
		public long EndTime;
	}

	public partial class Store
	{
		public Dictionary<string, List<MailRecord>> Mails = new Dictionary<string, List<MailRecord>>();
		public List<ChatRecord> WorldChats = new List<ChatRecord>();
		public Dictionary<string, List<ChatRecord>> GuildChats = new Dictionary<string, List<ChatRecord>>();
		public Dictionary<string, List<ChatRecord>> BattleMessages = new Dictionary<string, List<ChatRecord>>();
		public Dictionary<string, long> BattleMessagesRead = new Dictionary<string, long>();
		public Dictionary<string, GuildExtra> GuildExtras = new Dictionary<string, GuildExtra>();
		public List<Challenge> Challenges = new List<Challenge>();
		public long LastChatTime;
	}

	partial void AddSocialProtocols()
	{
		Func<JsonObject, JsonObject> getUserData = m_Handlers["InfinityGetUserData"];
		var social = new Dictionary<string, Func<JsonObject, JsonObject>>
		{
			["ListMails"] = ListMails, ["MarkAsRead"] = MarkAsRead, ["DeleteMail"] = DeleteMail, ["send"] = SendMailRequest,
			["chat"] = ChatSend, ["listChats"] = ListChats,
			["SendBattleMessage"] = SendBattleMessage, ["ListBattleMessages"] = ListBattleMessages, ["readBattleMessages"] = ReadBattleMessages,
			// another player's data (any platform: every platform's server is this one) with the guild he is in
			["InfinityGetUserData"] = req => WithGuildOf(getUserData(req), Str(req, "deviceid")),
			["GetGuild"] = req => { User u = FindUser(Str(req, "deviceid")); return GuildFull(u != null ? FindGuild(u.GuildId) : null); },
			["GetGuildInfo"] = req => GuildFull(FindGuild(Str(req, "guild_uuid"))),
			["CreateGuild"] = CreateGuild, ["UpdateGuild"] = UpdateGuild, ["SearchGuild"] = SearchGuild,
			["GetServerGuild"] = GetServerGuild, ["GetAdsGuildList"] = GetAdsGuildList,
			["JoinGuild"] = req => JoinGuild(req, false), ["JoinNewGuild"] = req => JoinGuild(req, true), ["LeaveGuild"] = LeaveGuild,
			["ManageJoinGuild"] = ManageJoinGuild, ["SetMaster"] = SetMaster, ["SetManager"] = SetManager,
			["RemoveManager"] = RemoveManager, ["RemoveMember"] = RemoveMember,
			["PublishRecruitAds"] = PublishRecruitAds, ["PublicGuildAnnouncement"] = PublicGuildAnnouncement,
			["AddGuildPlayerCount"] = AddGuildPlayerCount, ["AddGuildScore"] = AddGuildScore, ["GetGuildRank"] = GetGuildRank,
			["GetGuildChallengeList"] = GetGuildChallengeList, ["SetChallengeGuild"] = SetChallengeGuild,
			["AddChallengeCount"] = AddChallengeCount, ["AddChallengeScore"] = AddChallengeScore, ["BuyGuildShield"] = BuyGuildShield,
		};
		foreach (KeyValuePair<string, Func<JsonObject, JsonObject>> p in social)
		{
			Func<JsonObject, JsonObject> handler = p.Value;
			m_Handlers[p.Key] = req => { Tidy(); return handler(req); };
		}
	}

	// Ended challenges and old recruit posts go.
	private void Tidy()
	{
		long now = NowMs();
		m_Store.Challenges.RemoveAll(c => c.EndTime <= now || FindGuild(c.Challenger) == null || FindGuild(c.Defender) == null);
		foreach (List<ChatRecord> list in m_Store.BattleMessages.Values)
			list.RemoveAll(m => m.Time + BattleMessageMs < now);
	}

	private static JsonObject Code(string code) { return new JsonObject { ["code"] = code }; }

	// ---- mail

	/// <summary>Sends a mail to a player (type 0 system, 1 reward; data: JSON text); its id.</summary>
	public string SendMail(string deviceId, int type, string data, string group = null)
	{
		lock (m_Lock)
		{
			MailRecord mail = new MailRecord { Id = NewId(), Type = type, Data = data ?? string.Empty, Group = group ?? string.Empty };
			List<MailRecord> list;
			if (!m_Store.Mails.TryGetValue(deviceId, out list))
				m_Store.Mails[deviceId] = list = new List<MailRecord>();
			list.Add(mail);
			return mail.Id;
		}
	}

	// {"deviceid": a player or "all", "Type", "Data": text or object, "group"} -> the mail's id.
	private JsonObject SendMailRequest(JsonObject req)
	{
		string to = Str(req, "deviceid");
		if (to.Length == 0)
			return Reply(1, "no receiver");
		IEnumerable<string> receivers = to == "all" ? m_Store.Users.Keys.ToList() : new List<string> { to };
		string id = string.Empty;
		foreach (string r in receivers)
			id = SendMail(r, Int(req, "Type"), Str(req, "Data"), Str(req, "group"));
		JsonObject reply = Reply(0, "success");
		reply["MailId"] = id;
		return reply;
	}

	// The player's mails, newest first.
	private JsonObject ListMails(JsonObject req)
	{
		JsonArray mails = new JsonArray();
		List<MailRecord> list;
		if (m_Store.Mails.TryGetValue(Str(req, "deviceid"), out list))
			for (int i = list.Count - 1; i >= 0; i--)
				mails.Add(new JsonObject { ["MailId"] = list[i].Id, ["Type"] = list[i].Type, ["State"] = list[i].State, ["Data"] = list[i].Data });
		JsonObject reply = Reply(0, "success");
		reply["Mails"] = mails;
		return reply;
	}

	private JsonObject MarkAsRead(JsonObject req)
	{
		List<MailRecord> list;
		JsonArray ids = req["mailIdList"] as JsonArray;
		if (ids == null || !m_Store.Mails.TryGetValue(Str(req, "deviceid"), out list))
			return Reply(1, "nothing to mark");
		HashSet<string> set = new HashSet<string>(ids.Select(n => n == null ? string.Empty : n.GetValue<string>()));
		foreach (MailRecord m in list)
			if (set.Contains(m.Id))
				m.State = 1;
		return Reply(0, "success");
	}

	// {"MailId", "broadcast"}: the mail goes; with broadcast, every mail sent along with it too.
	private JsonObject DeleteMail(JsonObject req)
	{
		string id = Str(req, "MailId");
		MailRecord mail = m_Store.Mails.Values.SelectMany(l => l).FirstOrDefault(m => m.Id == id);
		if (mail == null)
			return Code("1");
		bool group = Int(req, "broadcast") == 1 && mail.Group.Length > 0;
		foreach (List<MailRecord> list in m_Store.Mails.Values)
			list.RemoveAll(m => m.Id == id || (group && m.Group == mail.Group));
		return Code("0");
	}

	// ---- chat

	private long NextChatTime()
	{
		m_Store.LastChatTime = Math.Max(NowMs(), m_Store.LastChatTime + 1);
		return m_Store.LastChatTime;
	}

	private static void Keep(List<ChatRecord> list, ChatRecord chat)
	{
		list.Add(chat);
		if (list.Count > ChatsKept)
			list.RemoveRange(0, list.Count - ChatsKept);
	}

	private static List<ChatRecord> ListOf(Dictionary<string, List<ChatRecord>> lists, string id)
	{
		List<ChatRecord> list;
		if (!lists.TryGetValue(id, out list))
			lists[id] = list = new List<ChatRecord>();
		return list;
	}

	// {"deviceid", "message", "guild": 0 world / 1 guild, "data"}.
	private JsonObject ChatSend(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		string message = Str(req, "message");
		if (user == null || message.Trim().Length == 0)
			return Reply(1, "no sender or no message");
		ChatRecord chat = new ChatRecord { DeviceId = user.Id, Name = user.Nickname, Message = message, Data = Str(req, "data") };
		int room = Int(req, "guild");
		if (room == 0)
			Keep(m_Store.WorldChats, chat);
		else if (room == 1 && FindGuild(user.GuildId) != null)
			Keep(ListOf(m_Store.GuildChats, user.GuildId), chat);
		else
			return Reply(1, "no such room");
		chat.Time = NextChatTime();
		return Reply(0, "success");
	}

	// The sender's force and, in a guild, its emblem and his role: an object ChatData reads as it is.
	private JsonObject UserInfo(string deviceId)
	{
		User user = FindUser(deviceId);
		JsonObject info = new JsonObject { ["force"] = user != null ? user.Force : 0 };
		Guild guild = user != null ? FindGuild(user.GuildId) : null;
		if (guild != null)
		{
			foreach (KeyValuePair<string, JsonNode> p in GuildBrief(guild))
				info[p.Key] = p.Value.DeepClone();
			GuildMember member = guild.Members.FirstOrDefault(m => m.Id == deviceId);
			info["memberType"] = member != null ? member.Type : 3;
		}
		return info;
	}

	private JsonArray ChatList(List<ChatRecord> list)
	{
		JsonArray array = new JsonArray();
		foreach (ChatRecord c in list.Skip(Math.Max(0, list.Count - ChatsListed)))
			array.Add(new JsonObject { ["deviceid"] = c.DeviceId, ["userName"] = c.Name, ["userInfo"] = UserInfo(c.DeviceId),
				["message"] = c.Message, ["time"] = c.Time, ["data"] = c.Data });
		return array;
	}

	// The world's and the player's guild's latest messages, oldest first.
	private JsonObject ListChats(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		List<ChatRecord> guildChats;
		if (user == null || FindGuild(user.GuildId) == null || !m_Store.GuildChats.TryGetValue(user.GuildId, out guildChats))
			guildChats = new List<ChatRecord>();
		JsonObject reply = Reply(0, "success");
		reply["worldMessages"] = ChatList(m_Store.WorldChats);
		reply["guildMessages"] = ChatList(guildChats);
		return reply;
	}

	// {"deviceid", "roomNo", "message", "data"}: a team recruit post to the sender's guild.
	private JsonObject SendBattleMessage(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		if (user == null || FindGuild(user.GuildId) == null)
			return Reply(1, "not in a guild");
		Keep(ListOf(m_Store.BattleMessages, user.GuildId), new ChatRecord { DeviceId = user.Id, Name = user.Nickname,
			Message = Str(req, "message"), Data = Str(req, "data"), RoomNo = Str(req, "roomNo"), Time = NextChatTime() });
		return Reply(0, "success");
	}

	private JsonObject ListBattleMessages(JsonObject req)
	{
		string id = Str(req, "deviceid");
		User user = FindUser(id);
		List<ChatRecord> list;
		if (user == null || FindGuild(user.GuildId) == null || !m_Store.BattleMessages.TryGetValue(user.GuildId, out list))
			list = new List<ChatRecord>();
		long read;
		m_Store.BattleMessagesRead.TryGetValue(id, out read);
		JsonArray array = new JsonArray();
		foreach (ChatRecord c in list)
			array.Add(new JsonObject { ["deviceid"] = c.DeviceId, ["userName"] = c.Name, ["data"] = c.Data, ["roomNo"] = c.RoomNo,
				["message"] = c.Message, ["time"] = c.Time });
		JsonObject reply = Reply(0, "success");
		reply["battleMessages"] = array;
		reply["unread"] = list.Count(c => c.Time > read && c.DeviceId != id);
		return reply;
	}

	private JsonObject ReadBattleMessages(JsonObject req)
	{
		string id = Str(req, "deviceid");
		if (FindUser(id) == null)
			return Reply(1, "user not exist");
		m_Store.BattleMessagesRead[id] = NowMs();
		return Reply(0, "success");
	}

	private JsonObject WithGuildOf(JsonObject reply, string deviceId)
	{
		User user = FindUser(deviceId);
		Guild guild = user != null ? FindGuild(user.GuildId) : null;
		if (guild != null && Int(reply, "code") == 0)
			reply["guild"] = GuildBrief(guild);
		return reply;
	}

	// ---- guilds: shapes

	private JsonObject GuildBrief(Guild g)
	{
		return new JsonObject { ["guild_uuid"] = g.Id, ["guild_name"] = g.Name, ["guild_level"] = g.Level,
			["guild_icon_index"] = g.IconIndex.ToString(), ["guild_icon_color_index"] = g.IconColorIndex.ToString(),
			["guild_iconbg_index"] = g.IconBgIndex.ToString(), ["guild_iconbg_color_index"] = g.IconBgColorIndex.ToString() };
	}

	// The guild as GetGuild answers it, with its challenges seen from its side.
	private JsonObject GuildFull(Guild g)
	{
		JsonObject reply = GuildReply(g);
		if (g == null)
			return reply;
		JsonArray challenges = new JsonArray();
		foreach (Challenge c in m_Store.Challenges.Where(c => c.Challenger == g.Id || c.Defender == g.Id))
			challenges.Add(ChallengeJson(c, g.Id));
		reply["challenges"] = challenges;
		return reply;
	}

	private static JsonObject ChallengeJson(Challenge c, string ourId)
	{
		bool ours = c.Challenger == ourId;
		return new JsonObject { ["other_guild_uuid"] = ours ? c.Defender : c.Challenger, ["endTime"] = c.EndTime,
			["play_mode"] = c.PlayMode, ["score_rule"] = c.Rule, ["ourScore"] = ours ? c.ChallengerScore : c.DefenderScore,
			["otherScore"] = ours ? c.DefenderScore : c.ChallengerScore, ["ourChallengeCount"] = ours ? c.ChallengerCount : c.DefenderCount,
			["challengeGuildId"] = c.Challenger };
	}

	private JsonObject GuildList(IEnumerable<Guild> guilds)
	{
		JsonArray array = new JsonArray();
		foreach (Guild g in guilds.Take(20))
			array.Add(GuildReply(g));
		JsonObject reply = Code("0");
		reply["guilds"] = array;
		return reply;
	}

	// ---- guilds: rules

	public static int MaxMembers(Guild g) { return 10 + Math.Clamp(g.Level, 0, 10) * 2 + g.ExpansionCount * 2; }

	public static int MaxManagers(Guild g)
	{
		int[] byLevel = { 1, 1, 2, 2, 3, 3, 4, 5, 6, 7, 7 };
		return g.Level >= 1 && g.Level <= 10 ? byLevel[g.Level] : 1;
	}

	private static int UpgradeScoreOf(int level) { return 5000 * level; }

	private GuildExtra Extra(Guild g)
	{
		GuildExtra extra;
		if (!m_Store.GuildExtras.TryGetValue(g.Id, out extra))
			m_Store.GuildExtras[g.Id] = extra = new GuildExtra();
		long period = NowMs() / RankPeriodMs;
		if (extra.Period != period)
		{
			extra.Period = period;
			extra.PeriodScore = 0;
		}
		return extra;
	}

	// Adds to the guild's total and to this period's; each 5000 * level reached is a level up, up to 10.
	private void AddScore(Guild g, int score)
	{
		g.Score += score;
		Extra(g).PeriodScore += score;
		while (g.Level < 10 && g.Score >= UpgradeScoreOf(g.Level))
			g.Level++;
		g.UpgradeScore = UpgradeScoreOf(g.Level);
	}

	private static int RoleOf(Guild g, string id)
	{
		GuildMember m = g == null ? null : g.Members.FirstOrDefault(x => x.Id == id);
		return m == null ? 0 : m.Type;
	}

	private static bool IsOfficer(Guild g, string id) { int r = RoleOf(g, id); return r == 1 || r == 2; }

	private bool InChallenge(Guild g) { return m_Store.Challenges.Any(c => c.Challenger == g.Id || c.Defender == g.Id); }

	// The player and his guild, or why not: null when both are there.
	private JsonObject Member(JsonObject req, out User user, out Guild guild)
	{
		user = FindUser(Str(req, "deviceid"));
		guild = user != null ? FindGuild(user.GuildId) : null;
		return guild == null ? Code("noGuild") : null;
	}

	private void AddMember(Guild g, User user, int type)
	{
		g.Members.Add(new GuildMember { Id = user.Id, Type = type });
		user.GuildId = g.Id;
		foreach (GuildExtra extra in m_Store.GuildExtras.Values)
			extra.Applicants.Remove(user.Id);
	}

	private void RemoveFromGuild(Guild g, string id)
	{
		g.Members.RemoveAll(m => m.Id == id);
		User user = FindUser(id);
		if (user != null && user.GuildId == g.Id)
			user.GuildId = string.Empty;
		if (g.Members.Count == 0)
		{
			m_Store.Guilds.Remove(g.Id);
			m_Store.GuildExtras.Remove(g.Id);
			m_Store.GuildChats.Remove(g.Id);
			m_Store.BattleMessages.Remove(g.Id);
			m_Store.Challenges.RemoveAll(c => c.Challenger == g.Id || c.Defender == g.Id);
		}
	}

	private static string Unbase64(string text)
	{
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(text));
		}
		catch (FormatException)
		{
			return text;
		}
	}

	// ---- guilds: protocols

	private JsonObject CreateGuild(JsonObject req)
	{
		string id = Str(req, "deviceid"), name = Str(req, "guild_name").Trim();
		if (id.Length == 0 || name.Length == 0)
			return Code("noName");
		User user = GetOrAddUser(id);
		if (FindGuild(user.GuildId) != null)
			return Code("create_inAlliance");
		if (m_Store.Guilds.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
			return Code("create_exist");
		if (user.Nickname.Length == 0)
			user.Nickname = Str(req, "guild_master_name");
		Guild guild = new Guild { Id = NewId(), Name = name, OpenType = Int(req, "guild_open_type"), IconIndex = Int(req, "guild_icon_index"),
			IconColorIndex = Int(req, "guild_icon_color_index"), IconBgIndex = Int(req, "guild_iconbg_index"),
			IconBgColorIndex = Int(req, "guild_iconbg_color_index"), OuterDesc = Unbase64(Str(req, "guild_outer_desc")), UpgradeScore = UpgradeScoreOf(1) };
		m_Store.Guilds[guild.Id] = guild;
		AddMember(guild, user, 1);
		JsonObject reply = Code("0");
		reply["guild_uuid"] = guild.Id;
		return reply;
	}

	private JsonObject UpdateGuild(JsonObject req)
	{
		Guild guild = FindGuild(Str(req, "guild_uuid"));
		User user = FindUser(Str(req, "deviceid"));
		if (guild == null)
			return Code("noGuild");
		if (user == null || user.GuildId != guild.Id)
			return Code("updateGuild_otherGuild");
		if (!IsOfficer(guild, user.Id))
			return Code("updateGuild_notManager");
		guild.OpenType = Int(req, "guild_open_type");
		guild.IconIndex = Int(req, "guild_icon_index");
		guild.IconColorIndex = Int(req, "guild_icon_color_index");
		guild.IconBgIndex = Int(req, "guild_iconbg_index");
		guild.IconBgColorIndex = Int(req, "guild_iconbg_color_index");
		guild.InnerDesc = Unbase64(Str(req, "guild_inner_desc"));
		guild.OuterDesc = Unbase64(Str(req, "guild_outer_desc"));
		return GuildFull(guild);
	}

	// Guilds whose name holds the text (any case), or the one with that id.
	private JsonObject SearchGuild(JsonObject req)
	{
		string text = Str(req, "guild_str").Trim();
		return GuildList(m_Store.Guilds.Values.Where(g => g.Id == text || g.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
			.OrderByDescending(g => g.Score));
	}

	// The server's guilds with room left, best first, but the player's own.
	private JsonObject GetServerGuild(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		string own = user != null ? user.GuildId : string.Empty;
		return GuildList(m_Store.Guilds.Values.Where(g => g.Id != own && g.Members.Count < MaxMembers(g)).OrderByDescending(g => g.Score));
	}

	// Guilds whose recruit ad runs, the latest ad first.
	private JsonObject GetAdsGuildList(JsonObject req)
	{
		long now = NowMs();
		return GuildList(m_Store.Guilds.Values.Where(g => g.AdTime > now).OrderByDescending(g => g.AdTime));
	}

	// JoinGuild, or with leave JoinNewGuild: leaves the player's guild first (a master may not).
	private JsonObject JoinGuild(JsonObject req, bool leave)
	{
		User user = FindUser(Str(req, "deviceid"));
		Guild guild = FindGuild(Str(req, "guild_uuid"));
		if (user == null || guild == null)
			return Code("noGuild");
		Guild old = FindGuild(user.GuildId);
		if (old == guild || (old != null && !leave))
			return Code("applyJoin_inAlliance");
		if (old != null && RoleOf(old, user.Id) == 1)
			return Code(InChallenge(old) ? "quitChallengingAlliance" : "quit_isLeader");
		if (guild.OpenType == 1)
			return Code("guildClosed");
		if (guild.Members.Count >= MaxMembers(guild))
			return Code("acceptInviteJoin_noCapacity");
		GuildExtra extra = Extra(guild);
		if (guild.OpenType == 2 && extra.Applicants.Contains(user.Id))
			return Code("applyJoin_applied");
		if (old != null)
			RemoveFromGuild(old, user.Id);
		if (guild.OpenType != 2)
		{
			AddMember(guild, user, 3);
			return Code("0");
		}
		extra.Applicants.Add(user.Id);
		string data = new JsonObject { ["title"] = "Join request", ["content"] = user.Nickname + " asks to join " + guild.Name,
			["applicant"] = user.Id, ["guild_uuid"] = guild.Id }.ToJsonString();
		string group = "join:" + guild.Id + ":" + user.Id;
		foreach (GuildMember m in guild.Members.Where(m => m.Type == 1 || m.Type == 2))
			SendMail(m.Id, 0, data, group);
		return Code("apply");
	}

	// {"deviceid": an officer, "targetId", "pass"}: takes the applicant in or turns him down.
	private JsonObject ManageJoinGuild(JsonObject req)
	{
		User user;
		Guild guild;
		JsonObject refused = Member(req, out user, out guild);
		if (refused != null)
			return refused;
		if (!IsOfficer(guild, user.Id))
			return Code("updateGuild_notManager");
		GuildExtra extra = Extra(guild);
		string target = Str(req, "targetId");
		if (!extra.Applicants.Remove(target))
			return Code("noApply");
		if (Int(req, "pass") != 1)
			return Code("0");
		User applicant = FindUser(target);
		if (applicant == null || FindGuild(applicant.GuildId) != null)
			return Code("acceptInviteJoin_inAlliance");
		if (guild.Members.Count >= MaxMembers(guild))
			return Code("acceptInviteJoin_noCapacity");
		AddMember(guild, applicant, 3);
		return Code("0");
	}

	// A master leaves only as the last member (the guild goes), and not while it is in a challenge.
	private JsonObject LeaveGuild(JsonObject req)
	{
		User user;
		Guild guild;
		if (Member(req, out user, out guild) != null)
			return Code("quit_notInAlliance");
		if (RoleOf(guild, user.Id) == 1)
		{
			if (guild.Members.Count > 1)
				return Code("quit_isLeader");
			if (InChallenge(guild))
				return Code("quitChallengingAlliance");
		}
		RemoveFromGuild(guild, user.Id);
		return Code("0");
	}

	private JsonObject SetMaster(JsonObject req)
	{
		User user;
		Guild guild;
		JsonObject refused = Member(req, out user, out guild);
		if (refused != null)
			return Code("abdicate_notLeader");
		string target = Str(req, "targetId");
		if (RoleOf(guild, user.Id) != 1)
			return Code("abdicate_notLeader");
		if (target == user.Id)
			return Code("abdicate_self");
		if (RoleOf(guild, target) == 0)
			return Code("abdicate_differentAlliance");
		guild.Members.First(m => m.Id == target).Type = 1;
		guild.Members.First(m => m.Id == user.Id).Type = 3;
		return Code("0");
	}

	private JsonObject SetManager(JsonObject req)
	{
		User user;
		Guild guild;
		if (Member(req, out user, out guild) != null || RoleOf(guild, user.Id) != 1)
			return Code("appointVice_notLeader");
		string target = Str(req, "targetId");
		int role = RoleOf(guild, target);
		if (role == 0)
			return Code("appointVice_differentAlliance");
		if (role != 3)
			return Code("appointVice_alreadyVice");
		if (guild.Members.Count(m => m.Type == 2) >= MaxManagers(guild))
			return Code("appointVice_maxLimit");
		guild.Members.First(m => m.Id == target).Type = 2;
		return Code("0");
	}

	private JsonObject RemoveManager(JsonObject req)
	{
		User user;
		Guild guild;
		if (Member(req, out user, out guild) != null || RoleOf(guild, user.Id) != 1)
			return Code("recallVice_notLeader");
		string target = Str(req, "targetId");
		if (target == user.Id)
			return Code("recallVice_recallSelf");
		int role = RoleOf(guild, target);
		if (role == 0)
			return Code("recallVice_differentAlliance");
		if (role != 2)
			return Code("recallVice_notVice");
		guild.Members.First(m => m.Id == target).Type = 3;
		return Code("0");
	}

	// The master removes anyone, a manager only players.
	private JsonObject RemoveMember(JsonObject req)
	{
		User user;
		Guild guild;
		if (Member(req, out user, out guild) != null)
			return Code("disbandMember_notLeader");
		string target = Str(req, "targetId");
		if (target == user.Id)
			return Code("disbandMember_disbandSelf");
		int role = RoleOf(guild, target), mine = RoleOf(guild, user.Id);
		if (role == 0)
			return Code("disbandMember_differentAlliance");
		if (mine != 1 && !(mine == 2 && role == 3))
			return Code("disbandMember_notLeader");
		RemoveFromGuild(guild, target);
		return Code("0");
	}

	// An officer's own guild, or the refusal.
	private JsonObject OfficerOf(JsonObject req, out Guild guild)
	{
		User user;
		JsonObject refused = Member(req, out user, out guild);
		if (refused != null)
			return refused;
		if (req.ContainsKey("guild_uuid") && Str(req, "guild_uuid") != guild.Id)
			return Code("updateGuild_otherGuild");
		return IsOfficer(guild, user.Id) ? null : Code("updateGuild_notManager");
	}

	private JsonObject PublishRecruitAds(JsonObject req)
	{
		Guild guild;
		JsonObject refused = OfficerOf(req, out guild);
		if (refused != null)
			return refused;
		int days = Int(req, "recruit_add_days");
		if (days < 1 || days > 99)
			return Code("badDays");
		guild.AdTime = Math.Max(NowMs(), guild.AdTime) + days * DayMs;
		JsonObject reply = Code("0");
		reply["adTime"] = guild.AdTime;
		return reply;
	}

	// Mails the guild's notice (its inner description) to every other member.
	private JsonObject PublicGuildAnnouncement(JsonObject req)
	{
		Guild guild;
		JsonObject refused = OfficerOf(req, out guild);
		if (refused != null)
			return refused;
		if (guild.InnerDesc.Trim().Length == 0)
			return Code("noNotice");
		string data = new JsonObject { ["title"] = guild.Name, ["content"] = guild.InnerDesc }.ToJsonString();
		string sender = Str(req, "deviceid"), group = "notice:" + NewId();
		foreach (GuildMember m in guild.Members.Where(m => m.Id != sender))
			SendMail(m.Id, 0, data, group);
		return Code("0");
	}

	// Buys member slots; "" when it would pass the 10 expansions.
	private JsonObject AddGuildPlayerCount(JsonObject req)
	{
		Guild guild;
		JsonObject refused = OfficerOf(req, out guild);
		if (refused != null)
			return refused;
		int count = Math.Max(1, Int(req, "guild_expansion_count"));
		if (guild.ExpansionCount + count > 10)
			return Code(string.Empty);
		guild.ExpansionCount += count;
		return Code("0");
	}

	private JsonObject AddGuildScore(JsonObject req)
	{
		User user;
		Guild guild;
		JsonObject refused = Member(req, out user, out guild);
		if (refused != null)
			return refused;
		int score = Int(req, "score");
		AddScore(guild, score);
		if (Int(req, "addUserScore") == 1)
			guild.Members.First(m => m.Id == user.Id).Score += score;
		return Code("0");
	}

	// Top 20, the 3 above and below the player's guild, his guild; rankType TwoWeek (1010) counts this period's score.
	private JsonObject GetGuildRank(JsonObject req)
	{
		string type = Str(req, "rankType");
		bool twoWeek = type == "1010" || type == "TwoWeek";
		List<Guild> order = m_Store.Guilds.Values.OrderByDescending(g => twoWeek ? Extra(g).PeriodScore : g.Score).ToList();
		Func<Guild, int, JsonObject> row = (g, i) => new JsonObject { ["guild_uuid"] = g.Id, ["guild_name"] = g.Name, ["guild_level"] = g.Level,
			["score"] = twoWeek ? Extra(g).PeriodScore : g.Score, ["rank"] = i + 1 };
		JsonArray top = new JsonArray(), near = new JsonArray();
		for (int i = 0; i < order.Count && i < 20; i++)
			top.Add(row(order[i], i));
		User user = FindUser(Str(req, "deviceid"));
		int mine = user == null ? -1 : order.FindIndex(g => g.Id == user.GuildId);
		JsonObject reply = Reply(0, "success");
		if (mine >= 0)
		{
			for (int i = Math.Max(0, mine - 3); i <= Math.Min(order.Count - 1, mine + 3); i++)
				near.Add(row(order[i], i));
			reply["myGuild"] = row(order[mine], mine);
		}
		reply["guilds"] = top;
		reply["nearGuilds"] = near;
		reply["endTime"] = twoWeek ? (NowMs() / RankPeriodMs + 1) * RankPeriodMs : 0;
		return reply;
	}

	// Guilds the player's guild may challenge: unshielded, not challenged, not already facing it; nearest level first.
	private JsonObject GetGuildChallengeList(JsonObject req)
	{
		User user;
		Guild guild;
		JsonObject refused = Member(req, out user, out guild);
		if (refused != null)
			return refused;
		long now = NowMs();
		Guild mine = guild;
		return GuildList(m_Store.Guilds.Values.Where(g => g != mine && g.ProtectTime <= now && !m_Store.Challenges.Any(c => c.Defender == g.Id
			|| (c.Challenger == g.Id && c.Defender == mine.Id))).OrderBy(g => Math.Abs(g.Level - mine.Level)).ThenByDescending(g => g.Score).Take(10));
	}

	private Challenge ChallengeOf(Guild guild, string otherId)
	{
		return m_Store.Challenges.FirstOrDefault(c => (c.Challenger == guild.Id && c.Defender == otherId) || (c.Defender == guild.Id && c.Challenger == otherId));
	}

	private static JsonObject ChallengeReply(Challenge c, Guild ours)
	{
		JsonObject reply = ChallengeJson(c, ours.Id);
		reply["code"] = "0";
		return reply;
	}

	// An officer starts a challenge: at most 2 at a time, not on a shielded guild, on one challenged already, or on one 5+ levels below; it ends his own shield.
	private JsonObject SetChallengeGuild(JsonObject req)
	{
		Guild guild;
		JsonObject refused = OfficerOf(req, out guild);
		if (refused != null)
			return refused;
		Guild other = FindGuild(Str(req, "other_guild_uuid"));
		if (other == null || other == guild)
			return Code("noGuild");
		if (other.ProtectTime > NowMs())
			return Code("allianceProtecting");
		if (ChallengeOf(guild, other.Id) != null || m_Store.Challenges.Any(c => c.Defender == other.Id))
			return Code("alreadyBeChallenged");
		if (m_Store.Challenges.Count(c => c.Challenger == guild.Id) >= 2)
			return Code("challengeToBusy");
		if (guild.Level - other.Level >= 5)
			return Code("challengeTooWeak");
		Challenge challenge = new Challenge { Challenger = guild.Id, Defender = other.Id, PlayMode = Int(req, "play_mode"),
			Rule = Int(req, "score_rule"), EndTime = NowMs() + ChallengeHours * 3600 * 1000L };
		m_Store.Challenges.Add(challenge);
		guild.ProtectTime = 0;
		JsonObject reply = ChallengeReply(challenge, guild);
		reply["protectTime"] = guild.ProtectTime;
		return reply;
	}

	// An officer grants his side one more battle, 3 times at most.
	private JsonObject AddChallengeCount(JsonObject req)
	{
		Guild guild;
		JsonObject refused = OfficerOf(req, out guild);
		if (refused != null)
			return refused;
		Challenge c = ChallengeOf(guild, Str(req, "other_guild_uuid"));
		if (c == null)
			return Code("challengeEnd");
		bool ours = c.Challenger == guild.Id;
		if ((ours ? c.ChallengerCount : c.DefenderCount) >= ChallengeCountBase + ChallengeCountBought)
			return Code("maxBuyChallengeCount");
		if (ours)
			c.ChallengerCount++;
		else
			c.DefenderCount++;
		return ChallengeReply(c, guild);
	}

	private JsonObject AddChallengeScore(JsonObject req)
	{
		User user;
		Guild guild;
		JsonObject refused = Member(req, out user, out guild);
		if (refused != null)
			return refused;
		Challenge c = ChallengeOf(guild, Str(req, "other_guild_uuid"));
		if (c == null)
			return Code("challengeEnd");
		if (c.Challenger == guild.Id)
			c.ChallengerScore += Int(req, "score");
		else
			c.DefenderScore += Int(req, "score");
		return ChallengeReply(c, guild);
	}

	// An officer adds days of shield, not while his guild is in a challenge.
	private JsonObject BuyGuildShield(JsonObject req)
	{
		Guild guild;
		JsonObject refused = OfficerOf(req, out guild);
		if (refused != null)
			return refused;
		int days = Int(req, "days");
		if (days < 1)
			return Code("badDays");
		if (InChallenge(guild))
			return Code("allianceInChallenging");
		guild.ProtectTime = Math.Max(NowMs(), guild.ProtectTime) + days * DayMs;
		JsonObject reply = Code("0");
		reply["protectTime"] = guild.ProtectTime;
		return reply;
	}
}
