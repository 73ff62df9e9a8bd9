// Stand-in for the game servers' rank protocols: the week glory, day and week kill and training boards, the last finished standings, and the battle-point (force) board, over the players the store holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

/// <summary>
/// The boards count what each save (InfinitySetUserData) brings: the kills the save (decrypted with
/// the EncryptKeys file's GameDataEncryptKey) holds above the last save's count go to the day and
/// week kills and to the week glory, with "score" (glory) added to the week glory and "kmscore" to
/// the day's training points; "kdvalue" is kept for the kill boards. Days are UTC days, weeks start
/// on Monday. When a day or week has passed, its standings become the last results (a place only
/// for a score above 0) and the running counts start again; a save with "weekrank", "killrank",
/// "weekkillrank" or "kmrank" clears that last result. Every board lists all the store's players,
/// highest first (ties by id).
/// </summary>
public partial class GameServer
{
	public class RankRecord
	{
		public int Kills = -1;							// the kills of the last save read; -1 before the first
		public float KdValue;
		public int DayKills, WeekKills, WeekGlory, DayTrain;
		public int LastWeekRank, LastWeekScore, LastDayKillRank, LastDayKillScore;
		public int LastWeekKillRank, LastWeekKillScore, LastTrainRank, LastTrainScore;
	}

	public partial class Store
	{
		public Dictionary<string, RankRecord> Ranks = new Dictionary<string, RankRecord>();
		public long RankDay, RankWeek;					// the day and week the running counts are for
	}

	private const long RankDayMs = 86400000;
	private const int BoardSize = 100, ForceBoardSize = 500;
	private string m_GameDataKey;

	partial void AddRankProtocols()
	{
		Func<JsonObject, JsonObject> setUserData = m_Handlers["InfinitySetUserData"];
		m_Handlers["InfinitySetUserData"] = req =>
		{
			JsonObject reply = setUserData(req);
			if (Int(reply, "code") == 0)
				RecordRankValues(req);
			return reply;
		};
		m_Handlers["InfinityRank"] = req => RankReply(req, r => r.WeekGlory, false, WeekEndMs());
		m_Handlers["InfinityKillRank"] = req => RankReply(req, r => r.DayKills, true, DayEndMs());
		m_Handlers["InfinityWeekkillRank"] = req => RankReply(req, r => r.WeekKills, true, WeekEndMs());
		m_Handlers["InfinityKillMonsterRank"] = req => RankReply(req, r => r.DayTrain, false, DayEndMs());
		m_Handlers["InfinityGetAllRankLastResult"] = GetAllRankLastResult;
		m_Handlers["AddUserForce"] = AddUserForce;
		m_Handlers["ListForceRanks"] = ListForceRanks;
	}

	/// <summary>Puts a player of another device on the boards with this many kills today and this week (and as glory).</summary>
	public void AddRankedPlayer(string id, string nickname, int kills)
	{
		lock (m_Lock)
		{
			RollRanks();
			GetOrAddUser(id).Nickname = nickname;
			RankRecord r = Rank(id);
			r.DayKills = r.WeekKills = r.WeekGlory = kills;
		}
	}

	private RankRecord Rank(string id)
	{
		RankRecord r;
		if (!m_Store.Ranks.TryGetValue(id, out r))
			m_Store.Ranks[id] = r = new RankRecord();
		return r;
	}

	private static long RankToday() { return NowMs() / RankDayMs; }
	private static long RankThisWeek() { return (RankToday() + 3) / 7; }		// day 0 was a Thursday
	private static long DayEndMs() { return (RankToday() + 1) * RankDayMs; }
	private static long WeekEndMs() { return ((RankThisWeek() + 1) * 7 - 3) * RankDayMs; }

	// Finishes the day and the week that have passed.
	private void RollRanks()
	{
		if (m_Store.RankDay != RankToday())
		{
			if (m_Store.RankDay != 0)
			{
				Finish(r => r.DayKills, (r, place, score) => { r.LastDayKillRank = place; r.LastDayKillScore = score; r.DayKills = 0; });
				Finish(r => r.DayTrain, (r, place, score) => { r.LastTrainRank = place; r.LastTrainScore = score; r.DayTrain = 0; });
			}
			m_Store.RankDay = RankToday();
		}
		if (m_Store.RankWeek != RankThisWeek())
		{
			if (m_Store.RankWeek != 0)
			{
				Finish(r => r.WeekGlory, (r, place, score) => { r.LastWeekRank = place; r.LastWeekScore = score; r.WeekGlory = 0; });
				Finish(r => r.WeekKills, (r, place, score) => { r.LastWeekKillRank = place; r.LastWeekKillScore = score; r.WeekKills = 0; });
			}
			m_Store.RankWeek = RankThisWeek();
		}
	}

	private void Finish(Func<RankRecord, int> score, Action<RankRecord, int, int> set)
	{
		List<KeyValuePair<string, RankRecord>> order = m_Store.Ranks.Where(p => score(p.Value) > 0)
			.OrderByDescending(p => score(p.Value)).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();
		foreach (RankRecord r in m_Store.Ranks.Values.ToList())
		{
			int place = order.FindIndex(p => p.Value == r) + 1;
			set(r, place, place > 0 ? score(r) : 0);
		}
	}

	// The store's players by the score, highest first.
	private List<User> Board(Func<RankRecord, int> score)
	{
		return m_Store.Users.Values.OrderByDescending(u => score(Rank(u.Id))).ThenBy(u => u.Id, StringComparer.Ordinal).ToList();
	}

	private void RecordRankValues(JsonObject req)
	{
		RollRanks();
		RankRecord r = Rank(Str(req, "deviceid"));
		int kills = SavedKills(Str(req, "data"));
		if (kills < 0 && req.ContainsKey("killcount"))
			kills = Int(req, "killcount");
		if (kills >= 0)
		{
			if (r.Kills >= 0 && kills > r.Kills)
			{
				r.DayKills += kills - r.Kills;
				r.WeekKills += kills - r.Kills;
				r.WeekGlory += kills - r.Kills;
			}
			r.Kills = kills;
		}
		r.WeekGlory += Math.Max(0, Int(req, "score"));
		r.DayTrain += Math.Max(0, Int(req, "kmscore"));
		float kd;
		if (float.TryParse(Str(req, "kdvalue"), NumberStyles.Float, CultureInfo.InvariantCulture, out kd))
			r.KdValue = kd;
		if (req.ContainsKey("weekrank"))
			r.LastWeekRank = r.LastWeekScore = 0;
		if (req.ContainsKey("killrank"))
			r.LastDayKillRank = r.LastDayKillScore = 0;
		if (req.ContainsKey("weekkillrank"))
			r.LastWeekKillRank = r.LastWeekKillScore = 0;
		if (req.ContainsKey("kmrank"))
			r.LastTrainRank = r.LastTrainScore = 0;
	}

	// "kills" of the save, or -1 when it does not open.
	private int SavedKills(string data)
	{
		if (data.Length == 0)
			return -1;
		try
		{
			if (m_GameDataKey == null)
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(File.ReadAllText(m_KeysPath ?? FindKeysFile()));
				XmlNode node = doc.DocumentElement.GetElementsByTagName("GameDataEncryptKey").Item(0);
				m_GameDataKey = node != null ? node.InnerText.Trim() : string.Empty;
			}
			JsonObject save = JsonNode.Parse(Decrypt(data, m_GameDataKey)) as JsonObject;
			return save != null && save.ContainsKey("kills") ? Int(save, "kills") : -1;
		}
		catch (Exception)
		{
			return -1;
		}
	}

	// {"deviceid"} -> the board's first players and the asker's place and score.
	private JsonObject RankReply(JsonObject req, Func<RankRecord, int> score, bool withKd, long endMs)
	{
		RollRanks();
		string id = Str(req, "deviceid");
		List<User> board = Board(score);
		JsonArray list = new JsonArray();
		foreach (User u in board.Take(BoardSize))
		{
			JsonObject row = new JsonObject { ["deviceid"] = u.Id, ["username"] = u.Nickname, ["score"] = score(Rank(u.Id)), ["avatarid"] = u.AvatarId.ToString() };
			if (withKd)
				row["kdvalue"] = Rank(u.Id).KdValue;
			list.Add(row);
		}
		int place = board.FindIndex(u => u.Id == id) + 1;
		JsonObject reply = Reply(0, "success");
		reply["myrank"] = place;
		reply["myscore"] = place > 0 ? score(Rank(id)) : 0;
		reply["endTime"] = endMs;
		reply["leaderboards"] = list;
		return reply;
	}

	private JsonObject GetAllRankLastResult(JsonObject req)
	{
		RollRanks();
		User user = FindUser(Str(req, "deviceid"));
		if (user == null)
			return Reply(2, "user not exist");
		RankRecord r = Rank(user.Id);
		JsonObject reply = Reply(0, "success");
		reply["weekrank"] = r.LastWeekRank;
		reply["weekscore"] = r.LastWeekScore;
		reply["killrank"] = r.LastDayKillRank;
		reply["killrankscore"] = r.LastDayKillScore;
		reply["weekkillrank"] = r.LastWeekKillRank;
		reply["weekkillrankscore"] = r.LastWeekKillScore;
		reply["killmonsterrank"] = r.LastTrainRank;
		reply["killmonsterscore"] = r.LastTrainScore;
		reply["score"] = user.Score;
		reply["nowTime"] = NowMs();
		return reply;
	}

	// {"deviceid", "force": change} -> the player's battle points changed (not below 0).
	private JsonObject AddUserForce(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		if (user == null)
			return Reply(2, "user not exist");
		user.Force = Math.Max(0, user.Force + Int(req, "force"));
		JsonObject reply = Reply(0, "success");
		reply["force"] = user.Force;
		return reply;
	}

	// {"deviceid"} -> the players by battle points ("code" as text), and the asker's row as "myRank".
	private JsonObject ListForceRanks(JsonObject req)
	{
		List<User> board = m_Store.Users.Values.OrderByDescending(u => u.Force).ThenBy(u => u.Id, StringComparer.Ordinal).ToList();
		JsonArray ranks = new JsonArray();
		for (int i = 0; i < board.Count && i < ForceBoardSize; i++)
			ranks.Add(ForceRow(board[i], i + 1));
		JsonObject reply = new JsonObject { ["code"] = "0", ["msg"] = "success", ["ranks"] = ranks };
		int mine = board.FindIndex(u => u.Id == Str(req, "deviceid"));
		if (mine >= 0)
			reply["myRank"] = ForceRow(board[mine], mine + 1);
		return reply;
	}

	private JsonObject ForceRow(User u, int place)
	{
		JsonObject row = new JsonObject { ["deviceid"] = u.Id, ["rank"] = place, ["userName"] = u.Nickname, ["avatorId"] = u.AvatarId.ToString(),
			["country"] = u.Country, ["force"] = u.Force };
		Guild guild = FindGuild(u.GuildId);
		if (guild != null)
			row["guildInfo"] = new JsonObject { ["bi"] = guild.IconBgIndex.ToString(), ["bci"] = guild.IconBgColorIndex.ToString(),
				["ii"] = guild.IconIndex.ToString(), ["ici"] = guild.IconColorIndex.ToString() };
		return row;
	}
}
