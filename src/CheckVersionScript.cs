using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Receives the outcome of a version check: error flag, version, maintenance and announcement
/// texts, IAP verify server and the server list.
/// </summary>
public delegate void OnCheckVersionCallBack(bool bError, string strVersion, string serverMaintainContent, 
    string serverAnnouncementContent, string strIapVerifyServer, List<CheckVersionScript.ServerInfo> serverInfo);

/// <summary>
/// Asks the platform server for the version (GameClient's platform URL, the check-version key)
/// once it starts, applies the server list to GameClient, starts the config update when the
/// answer carries one, hands the result to its callback and removes its object.
/// </summary>
public class CheckVersionScript : MonoBehaviour
{
	public const string CheckVersionServerName = "_CheckVersionServer";
	public const string ClientVersion = "2.6";

	/// <summary>A server of the list: Name is game, chat, bprank, collection or a DataPlatform name.</summary>
	public class ServerInfo
	{
		public string Name = string.Empty;
		public string Url = string.Empty;
	}

	public class CheckVersionResult
	{
		public bool Error = true;
		public bool HaveNewVersion = false;
		public bool IsServerMaintain = false;
		public string Version = string.Empty;
		public string ServerMaintainContent = string.Empty;
		public string ServerAnnouncementContent = string.Empty;
		public string IapVerifyServer = string.Empty;
		public List<ServerInfo> ServerInfos = new List<ServerInfo>();
	}

	private System.Action<CheckVersionResult> m_callBack = null;

	public void SetCallBack(System.Action<CheckVersionResult> callBack)
	{
		m_callBack = callBack;
	}

	void Start()
	{
		// The answer finds this object by name, so each check's object gets its own.
		gameObject.name = "_CheckVersion" + GetInstanceID();
		string key = BrariVex.ConfigManager.Instance().GetDataConfig().GetCheckVersionEncryptKey();
		HttpClient.Instance().AddServer(CheckVersionServerName, GameClient.Instance().m_PlatformServer, GameClient.m_ProtocolTimeOut, key);

		System.Collections.Hashtable request = new System.Collections.Hashtable();
		request["version"] = ClientVersion;
		request["platform"] = GameClient.GetCurrentPlatform().ToString();
		request["deviceid"] = MiscPlugin.GetMacAddr();
		HttpClient.Instance().SendRequest(CheckVersionServerName, GameClient.Protocol.GETAPPVERSION, LitJson.JsonMapper.ToJson(request),
			gameObject.name, GetType().Name, "CheckVersion_Response", null);
	}

	// {"code":0,"version":"2.6","maintain":"","announcement":"","iapserver":"...","servers":[{"name":"game","url":"..."}],
	//  "config":"id;md5|...","configurl":"..."} (config and configurl optional)
	void CheckVersion_Response(int taskId, int result, string server, string action, string response, string param)
	{
		CheckVersionResult ret = new CheckVersionResult();
		Boomlagoon.JSON.JSONObject json = (result == (int)NetErrorCode.None) ? Boomlagoon.JSON.JSONObject.Parse(response) : null;
		if (json != null && (int)json.GetNumber("code") == 0)
		{
			ret.Error = false;
			ret.Version = json.GetString("version");
			ret.HaveNewVersion = IsNewer(ret.Version, ClientVersion);
			ret.ServerMaintainContent = json.GetString("maintain");
			ret.IsServerMaintain = !string.IsNullOrEmpty(ret.ServerMaintainContent);
			ret.ServerAnnouncementContent = json.GetString("announcement");
			ret.IapVerifyServer = json.GetString("iapserver");
			ServerIAPVerify.SetServer(ret.IapVerifyServer);
			Boomlagoon.JSON.JSONArray servers = json.GetArray("servers");
			for (int i = 0; servers != null && i < servers.Length; i++)
			{
				ServerInfo info = new ServerInfo();
				info.Name = servers[i].Obj.GetString("name");
				info.Url = servers[i].Obj.GetString("url");
				ret.ServerInfos.Add(info);
			}
			ApplyServers(ret.ServerInfos);
			if (json.ContainsKey("config"))
			{
				if (json.ContainsKey("configurl"))
				{
					ConfigUpdateScript.Instance().SetDownloadDataPrefix(json.GetString("configurl"));
				}
				ConfigUpdateScript.Instance().VerifyData(json.GetString("config"));
			}
		}
		if (m_callBack != null)
		{
			m_callBack(ret);
		}
		Destroy(gameObject);
	}

	private static void ApplyServers(List<ServerInfo> servers)
	{
		Dictionary<GameClient.DataPlatform, string> dataServers = new Dictionary<GameClient.DataPlatform, string>();
		foreach (ServerInfo info in servers)
		{
			GameClient.DataPlatform platform;
			if (info.Name == "game") GameClient.Instance().SetGameServer(info.Url);
			else if (info.Name == "chat") GameClient.Instance().SetChatServer(info.Url);
			else if (info.Name == "bprank") GameClient.Instance().SetBPRankServer(info.Url);
			else if (info.Name == "collection") GameClient.Instance().SetGameCollectionServer(info.Url);
			else if (info.Name == "room") SetRoomServer(info.Url);
			else if (System.Enum.TryParse(info.Name, out platform)) dataServers[platform] = info.Url;
		}
		if (dataServers.Count > 0)
		{
			GameClient.Instance().SetDataPlatforms(dataServers);
		}
	}

	// "host:port[,port...]": where the room SDK connects (GameData's room server address and port list).
	private static void SetRoomServer(string address)
	{
		BrariVex.GameData data = BrariVex.GameApp.GetInstance().GetGameData();
		string[] hostPorts = address.Split(':');
		data.m_GameServerAddress = hostPorts[0];
		data.m_GameServerPortList = new List<int>(System.Array.ConvertAll(hostPorts[1].Split(','), int.Parse));
	}

	private static bool IsNewer(string serverVersion, string clientVersion)
	{
		System.Version server, client;
		if (System.Version.TryParse(serverVersion, out server) && System.Version.TryParse(clientVersion, out client))
		{
			return server > client;
		}
		return false;
	}
}

// The game's namespace, named by the usings of this file and PilgrimsSpyScript.cs; it has no types of its own here.
namespace BraneZa
{
}
