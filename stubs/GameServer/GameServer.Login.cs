// Stand-in for the game servers' login protocols: the version check with the server list, device ids, player data by device id and sign-in id, the sign-in binding, names, and the guild's shape in replies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// Reply codes as GameClient reads them: 0 success, 1 a request without the id it needs,
/// 2 no such player. A guild reply's "code" is text: "0", or "noGuild".
/// </summary>
public partial class GameServer
{
	public class User
	{
		public string Id = string.Empty;				// a device id handed out, or a sign-in id
		public string GameCenterId = string.Empty;		// the sign-in id bound to this device
		public string Uuid = string.Empty;
		public string Nickname = string.Empty;
		public int Level;
		public int AvatarId;
		public string Country = string.Empty;
		public int Status;								// the crack state the client last reported
		public int Score;
		public int Force;
		public string GuildId = string.Empty;
		public string Data = string.Empty;				// the client's save, as it sent it
	}

	public class Guild
	{
		public string Id = string.Empty;
		public string Name = string.Empty;
		public int Level = 1;
		public int OpenType;
		public int IconIndex, IconColorIndex, IconBgIndex, IconBgColorIndex;
		public string InnerDesc = string.Empty, OuterDesc = string.Empty;
		public int ExpansionCount, Score, UpgradeScore;
		public long AdTime, ProtectTime;
		public List<GuildMember> Members = new List<GuildMember>();
	}

	public class GuildMember
	{
		public string Id = string.Empty;
		public int Type;								// 1 master, 2 manager, 3 player
		public int Score;
	}

	public partial class Store
	{
		public Dictionary<string, string> Devices = new Dictionary<string, string>();	// MAC -> device id
		public Dictionary<string, User> Users = new Dictionary<string, User>();
		public Dictionary<string, Guild> Guilds = new Dictionary<string, Guild>();
	}

	/// <summary>The player stored under the id (a device id or a sign-in id), or null.</summary>
	public User FindUser(string id)
	{
		lock (m_Lock)
		{
			User user;
			return m_Store.Users.TryGetValue(id ?? string.Empty, out user) ? user : null;
		}
	}

	private User GetOrAddUser(string id)
	{
		User user = FindUser(id);
		if (user == null)
		{
			user = new User { Id = id };
			m_Store.Users[id] = user;
		}
		return user;
	}

	private Guild FindGuild(string id)
	{
		Guild guild;
		return m_Store.Guilds.TryGetValue(id ?? string.Empty, out guild) ? guild : null;
	}

	private static string NewId() { return Guid.NewGuid().ToString("N"); }

	/// <summary>Where the version check sends the room SDK ("host:port"): the room server's stand-in.</summary>
	public string RoomServer = "127.0.0.1:9933";

	// {"version"} -> the version, maintenance and announcement texts, and every server at this one.
	private JsonObject GetGameVersion(JsonObject req)
	{
		JsonArray servers = new JsonArray();
		foreach (string name in new[] { "game", "chat", "bprank", "collection", "IOS", "Android_GooglePlay" })
			servers.Add(new JsonObject { ["name"] = name, ["url"] = Url });
		JsonObject reply = Reply(0, "success");
		reply["version"] = Version;
		reply["servertime"] = NowMs();
		reply["maintain"] = MaintainText;
		reply["announcement"] = AnnouncementText;
		reply["iapserver"] = Url;
		servers.Add(new JsonObject { ["name"] = "room", ["url"] = RoomServer });
		reply["servers"] = servers;
		AddConfigs(reply);
		return reply;
	}

	// {"deviceId": MAC} -> the device id this MAC was given, a new one the first time.
	private JsonObject GetDeviceId(JsonObject req)
	{
		string mac = Str(req, "deviceId");
		if (mac.Length == 0)
			return Reply(1, "no device");
		string id;
		if (!m_Store.Devices.TryGetValue(mac, out id))
		{
			id = NewId();
			m_Store.Devices[mac] = id;
		}
		JsonObject reply = Reply(0, "success");
		reply["oldDeviceId"] = id;
		return reply;
	}

	private JsonObject UserReply(User user)
	{
		if (user == null)
			return Reply(2, "user not exist");
		JsonObject reply = Reply(0, "success");
		reply["data"] = user.Data;
		reply["gamecenterid"] = user.GameCenterId;
		reply["score"] = user.Score;
		reply["normal"] = user.Status.ToString();
		reply["nowTime"] = NowMs();
		if (user.Force > 0)
			reply["force"] = user.Force;
		return reply;
	}

	// A device id, or a sign-in id that the game reads the account's save by.
	private JsonObject GetUserData(JsonObject req)
	{
		return UserReply(FindAccount(Str(req, "deviceid")));
	}

	private JsonObject GetUserDataByGamecenter(JsonObject req)
	{
		return UserReply(FindAccount(Str(req, "gamecenterid")));
	}

	// The player stored under the id, else (a sign-in id with no save of its own yet) the device bound to it.
	private User FindAccount(string id)
	{
		return FindUser(id) ?? m_Store.Users.Values.FirstOrDefault(u => id.Length > 0 && u.GameCenterId == id);
	}

	// Stores the player (made on the first save); "score" adds to the total.
	private JsonObject SetUserData(JsonObject req)
	{
		string id = Str(req, "deviceid");
		if (id.Length == 0)
			return Reply(1, "no device id");
		User user = GetOrAddUser(id);
		user.Nickname = Str(req, "nickname");
		user.Level = Int(req, "level");
		user.AvatarId = Int(req, "avatarid");
		user.Country = Str(req, "country");
		user.Status = Int(req, "status");
		user.Score += Int(req, "score");
		if (req.ContainsKey("data"))
			user.Data = Str(req, "data");
		JsonObject reply = Reply(0, "success");
		reply["score"] = user.Score;
		reply["nowTime"] = NowMs();
		return reply;
	}

	// Binds the sign-in id to the device's player.
	private JsonObject SetGamecenter(JsonObject req)
	{
		string id = Str(req, "deviceid"), gamecenterId = Str(req, "gamecenterid");
		if (id.Length == 0 || gamecenterId.Length == 0)
			return Reply(1, "no device id or sign-in id");
		GetOrAddUser(id).GameCenterId = gamecenterId;
		return Reply(0, "success");
	}

	private JsonObject Login(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		if (user == null)
			return Reply(2, "user not exist");
		if (user.Uuid.Length == 0)
			user.Uuid = NewId();
		JsonObject reply = Reply(0, "success");
		reply["uuid"] = user.Uuid;
		return reply;
	}

	private JsonObject ChangeUserName(JsonObject req)
	{
		User user = FindUser(Str(req, "deviceid"));
		if (user == null)
			return Reply(2, "user not exist");
		string name = Str(req, "userName");
		if (name.Length == 0)
			return Reply(1, "no name");
		user.Nickname = name;
		return Reply(0, "success");
	}

	// A guild as the guild protocols (GameServer.Social.cs) answer it.
	private JsonObject GuildReply(Guild guild)
	{
		if (guild == null)
			return new JsonObject { ["code"] = "noGuild", ["msg"] = "no guild" };
		JsonArray members = new JsonArray();
		string master = string.Empty;
		foreach (GuildMember m in guild.Members)
		{
			User user = FindUser(m.Id);
			string name = user != null ? user.Nickname : string.Empty;
			if (m.Type == 1)
				master = name;
			members.Add(new JsonObject { ["memberId"] = m.Id, ["memberName"] = name, ["memberType"] = m.Type, ["score"] = m.Score,
				["avatorId"] = (user != null ? user.AvatarId : 0).ToString(), ["country"] = user != null ? user.Country : string.Empty });
		}
		return new JsonObject
		{
			["code"] = "0", ["guild_uuid"] = guild.Id, ["guild_name"] = guild.Name, ["guild_level"] = guild.Level,
			["guild_open_type"] = guild.OpenType, ["guild_master_name"] = master,
			["guild_icon_index"] = guild.IconIndex.ToString(), ["guild_icon_color_index"] = guild.IconColorIndex.ToString(),
			["guild_iconbg_index"] = guild.IconBgIndex.ToString(), ["guild_iconbg_color_index"] = guild.IconBgColorIndex.ToString(),
			["guild_inner_desc"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(guild.InnerDesc)),
			["guild_outer_desc"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(guild.OuterDesc)),
			["guild_expansion_count"] = guild.ExpansionCount, ["score"] = guild.Score, ["adTime"] = guild.AdTime,
			["protectTime"] = guild.ProtectTime, ["memberCount"] = guild.Members.Count, ["upgradeScore"] = guild.UpgradeScore,
			["guild_members"] = members, ["challenges"] = new JsonArray(),
		};
	}
}
