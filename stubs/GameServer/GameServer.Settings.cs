// Stand-in for the game servers' settings, their config download and their collection server: the version, maintenance text, clock and changed tables that the environment gives, each changed table served as the file that ConfigUpdateScript downloads, and the analytics posts taken.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

public partial class GameServer
{
	/// <summary>Folder of changed tables, each named as in Resources/Config (PlayModeConfig.xml, BP.txt): the version check offers them for download.</summary>
	public string ConfigDir;

	/// <summary>The key that GameCollectionInfo posts to the collection server with.</summary>
	public const string CollectionKey = "<SERVER_KEY>";

	// The tables in the order of their ids (DataConfig.DataConfigType: 1 AvatarConfig ... 19 NewbieGiftConfig).
	private static readonly string[] s_Tables = { "AvatarConfig", "ExplosionConfig", "IapConfig", "LevelExp", "MiscConfig", "PlayModeConfig",
		"PropsConfig", "SkillConfig", "TalentConfig", "TaskConfig", "WeaponConfig", "DailyTaskConfig", "TrainEnemyConfig", "TipsConfig",
		"ProfessionConfig", "RewardConfig", "GuildConfig", "BP", "NewbieGiftConfig" };

	private Dictionary<string, string> m_ConfigFiles = new Dictionary<string, string>();	// "C<id>.txt" -> the file as served
	private string m_DataKey;

	// GAME_SERVER_VERSION, GAME_SERVER_MAINTAIN, GAME_SERVER_CLOCK_OFFSET_MS and GAME_SERVER_CONFIG_DIR, where set.
	private void ReadSettings()
	{
		Version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") ?? Version;
		MaintainText = Environment.GetEnvironmentVariable("GAME_SERVER_MAINTAIN") ?? MaintainText;
		string offset = Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK_OFFSET_MS");
		if (!string.IsNullOrEmpty(offset))
			ClockOffsetMs = long.Parse(offset, CultureInfo.InvariantCulture);
		ConfigDir = Environment.GetEnvironmentVariable("GAME_SERVER_CONFIG_DIR") ?? ConfigDir;
	}

	// Lists each table of ConfigDir in the version answer: "config" ("id;md5|..." with the MD5 of the file served) and "configurl".
	private void AddConfigs(JsonObject reply)
	{
		if (string.IsNullOrEmpty(ConfigDir) || !Directory.Exists(ConfigDir))
			return;
		Dictionary<string, string> files = new Dictionary<string, string>();
		List<string> list = new List<string>();
		foreach (string path in Directory.GetFiles(ConfigDir).OrderBy(p => p, StringComparer.Ordinal))
		{
			int id = Array.IndexOf(s_Tables, Path.GetFileNameWithoutExtension(path)) + 1;
			if (id == 0)
				continue;
			string file = ConfigFile(File.ReadAllText(path));
			files["C" + id + ".txt"] = file;
			list.Add(id + ";" + Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(file))));
		}
		m_ConfigFiles = files;
		reply["config"] = string.Join("|", list);
		reply["configurl"] = "http://127.0.0.1:" + Port + "/config/";
	}

	// A table as ConfigUpdateScript reads a download: its gzip in Base64, encrypted with GameDataEncryptKey.
	private string ConfigFile(string table)
	{
		MemoryStream zipped = new MemoryStream();
		using (GZipStream gzip = new GZipStream(zipped, CompressionLevel.Optimal))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(table);
			gzip.Write(bytes, 0, bytes.Length);
		}
		return Encrypt(Convert.ToBase64String(zipped.ToArray()), m_DataKey);
	}

	// GET .../C<id>.txt[?query]: the file of a table that the last version answer listed.
	private string GetConfigFile(string target, out int status)
	{
		string name = target.Split('?')[0];
		string file;
		status = m_ConfigFiles.TryGetValue(name.Substring(name.LastIndexOf('/') + 1), out file) ? 200 : 404;
		Say("GET " + target + " -> " + status);
		return file ?? "no such file";
	}

	// An analytics event (GameCollectionInfo): {"gamename", "id", "deviceid", "username", ...}; taken and logged, as its caller reads no answer.
	private JsonObject LogAllInfo(JsonObject req)
	{
		return Reply(0, "success");
	}
}
