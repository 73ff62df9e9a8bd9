// Stand-in for the game's HTTP servers: a loopback HTTP/1.1 server speaking GameClient's encrypted JSON protocol, with a dispatch table of protocols over a store kept for the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Xml;

/// <summary>
/// Each request body is Base64(XXTEA(UTF-8 {"action": name, "data": "json text"})) with one of the
/// keys of Config/EncryptKeys (ProtocolEncryptKey, CheckVersionEncryptKey) or GameCollectionInfo's; the answer is the reply
/// JSON encrypted the same way with the same key. A body no key opens gets 400, an unknown action
/// 404. Protocols are the entries of m_Handlers; each file GameServer.JOB.cs adds its own. A GET
/// fetches a changed table (GameServer.Settings.cs).
/// </summary>
public partial class GameServer
{
	public const int DefaultPort = 8080;

	/// <summary>The game version the version check answers (GAME_SERVER_VERSION); a higher one than the client's asks for an update.</summary>
	public string Version = "2.6";
	/// <summary>Non-empty (GAME_SERVER_MAINTAIN): the version check answers "server maintenance" with this text.</summary>
	public string MaintainText = string.Empty;
	public string AnnouncementText = string.Empty;
	/// <summary>Gets one line per request (action and reply code) when set.</summary>
	public Action<string> Log;

	public int Port { get; private set; }
	public string Url { get { return "http://127.0.0.1:" + Port + "/gameapi"; } }

	/// <summary>Everything the server keeps; saved as JSON after each request when a store file is given.</summary>
	public partial class Store
	{
	}

	private readonly string m_StorePath;
	private readonly string m_KeysPath;
	private readonly object m_Lock = new object();
	private readonly Dictionary<string, Func<JsonObject, JsonObject>> m_Handlers;
	private readonly List<TcpClient> m_Clients = new List<TcpClient>();
	private List<string> m_Keys;
	private Store m_Store = new Store();
	private TcpListener m_Listener;

	private static readonly JsonSerializerOptions s_StoreJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	/// <param name="storePath">File the store is read from and saved to; null keeps it in memory only.</param>
	/// <param name="encryptKeysPath">The EncryptKeys file; null looks for Resources/Config/EncryptKeys beside
	/// the running program, then for src/Resources/Config/EncryptKeys in the current folder or above.</param>
	public GameServer(string storePath = null, string encryptKeysPath = null)
	{
		m_StorePath = storePath;
		m_KeysPath = encryptKeysPath;
		m_Handlers = new Dictionary<string, Func<JsonObject, JsonObject>>
		{
			// login (GameServer.Login.cs)
			["InfinityGetGameVersion"] = GetGameVersion,
			["InfinityGetdeviceid"] = GetDeviceId,
			["InfinityGetUserData"] = GetUserData,
			["InfinityGetUserDataByGamecenter"] = GetUserDataByGamecenter,
			["InfinitySetUserData"] = SetUserData,
			["InfinitySetGamecenter"] = SetGamecenter,
			["Login"] = Login,
			["ChangeUserName"] = ChangeUserName,
			// analytics (GameServer.Settings.cs)
			["logAllInfo"] = LogAllInfo,
		};
		ReadSettings();
		AddBankProtocols();
		AddRankProtocols();
		AddSocialProtocols();
	}

	// Each job's file adds its protocols to m_Handlers (and its data to Store).
	partial void AddBankProtocols();
	partial void AddRankProtocols();
	partial void AddSocialProtocols();

	/// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the port.</summary>
	public int Start(int port)
	{
		string keysPath = m_KeysPath ?? FindKeysFile();
		m_Keys = ReadKeys(keysPath, "ProtocolEncryptKey", "CheckVersionEncryptKey");
		m_Keys.Add(CollectionKey);
		m_DataKey = ReadKeys(keysPath, "GameDataEncryptKey")[0];
		if (m_StorePath != null && File.Exists(m_StorePath))
			m_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(m_StorePath), s_StoreJson);
		m_Listener = new TcpListener(IPAddress.Loopback, port);
		m_Listener.Start();
		Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
		TcpListener listener = m_Listener;
		Thread accept = new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					lock (m_Clients)
						m_Clients.Add(client);
					Thread t = new Thread(() => Serve(client));
					t.IsBackground = true;
					t.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }	// stopped between two accepts
		});
		accept.IsBackground = true;
		accept.Start();
		return Port;
	}

	/// <summary>Stops listening and closes every open connection.</summary>
	public void Stop()
	{
		if (m_Listener != null)
			m_Listener.Stop();
		m_Listener = null;
		lock (m_Lock) { }	// a request being handled finishes (and saves) first
		lock (m_Clients)
		{
			foreach (TcpClient c in m_Clients)
				c.Close();
			m_Clients.Clear();
		}
	}

	// One connection: requests in turn until the client closes or asks to.
	private void Serve(TcpClient client)
	{
		try
		{
			using (client)
			using (BufferedStream stream = new BufferedStream(client.GetStream()))
			{
				while (true)
				{
					string head = ReadHead(stream);
					if (head == null)
						return;
					int length = 0;
					bool close = head.Substring(0, head.IndexOf("\r\n")).EndsWith("HTTP/1.0");
					foreach (string line in head.Split("\r\n"))
					{
						int colon = line.IndexOf(':');
						if (colon < 0)
							continue;
						string name = line.Substring(0, colon).Trim().ToLowerInvariant(), value = line.Substring(colon + 1).Trim();
						if (name == "content-length")
							length = int.Parse(value);
						else if (name == "connection")
							close = value.Equals("close", StringComparison.OrdinalIgnoreCase);
					}
					byte[] body = new byte[length];
					for (int read = 0; read < length; )
					{
						int n = stream.Read(body, read, length - read);
						if (n <= 0)
							return;
						read += n;
					}
					int status;
					string text = head.StartsWith("GET ") ? GetConfigFile(head.Split(' ')[1], out status) : Handle(Encoding.UTF8.GetString(body), out status);
					byte[] answer = Encoding.UTF8.GetBytes(text);
					string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request";
					byte[] answerHead = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
						+ answer.Length + (close ? "\r\nConnection: close" : string.Empty) + "\r\n\r\n");
					stream.Write(answerHead, 0, answerHead.Length);
					stream.Write(answer, 0, answer.Length);
					stream.Flush();
					if (close)
						return;
				}
			}
		}
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		catch (NotSupportedException) { }
		finally
		{
			lock (m_Clients)
				m_Clients.Remove(client);
		}
	}

	// The request line and headers, or null at the end of the connection.
	private static string ReadHead(Stream stream)
	{
		StringBuilder head = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0)
		{
			head.Append((char)b);
			int n = head.Length;
			if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
				return head.ToString();
		}
		return null;
	}

	// Decrypts, dispatches and encrypts one request; the text of the answer and its HTTP status.
	private string Handle(string body, out int status)
	{
		foreach (string key in m_Keys)
		{
			JsonObject envelope;
			try
			{
				envelope = JsonNode.Parse(Decrypt(body, key)) as JsonObject;
			}
			catch (Exception)
			{
				continue;
			}
			if (envelope == null)
				continue;
			string action = Str(envelope, "action");
			Func<JsonObject, JsonObject> handler;
			if (!m_Handlers.TryGetValue(action, out handler))
			{
				status = 404;
				Say(action + ": unknown protocol");
				return "unknown protocol " + action;
			}
			JsonObject request;
			try
			{
				request = JsonNode.Parse(Str(envelope, "data")) as JsonObject ?? new JsonObject();
			}
			catch (JsonException)
			{
				request = new JsonObject();
			}
			JsonObject reply;
			lock (m_Lock)
			{
				reply = handler(request);
				if (m_StorePath != null)
				{
					// Written whole, then moved over the old file: a server starting on the same file never reads half of it.
					File.WriteAllText(m_StorePath + ".new", JsonSerializer.Serialize(m_Store, s_StoreJson));
					File.Move(m_StorePath + ".new", m_StorePath, true);
				}
			}
			Say(action + " " + request.ToJsonString() + " -> code " + Str(reply, "code"));
			status = 200;
			return Encrypt(reply.ToJsonString(), key);
		}
		status = 400;
		Say("a request no key opens");
		return "bad request";
	}

	private void Say(string line)
	{
		Action<string> log = Log;
		if (log != null)
			log(line);
	}

	// ---- request fields and replies

	/// <summary>The field as text: a string as is, another value as its JSON; empty when missing.</summary>
	protected static string Str(JsonObject obj, string key)
	{
		JsonNode node = obj[key];
		if (node == null)
			return string.Empty;
		string s;
		if (node is JsonValue && node.AsValue().TryGetValue(out s))
			return s;
		return node.ToJsonString();
	}

	protected static int Int(JsonObject obj, string key)
	{
		double d;
		return double.TryParse(Str(obj, key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
	}

	protected static JsonObject Reply(int code, string msg)
	{
		return new JsonObject { ["code"] = code, ["msg"] = msg };
	}

	// The servers' clock runs this far from the real one (GAME_SERVER_CLOCK_OFFSET_MS or a test sets the date this way).
	public static long ClockOffsetMs;

	protected static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockOffsetMs; }

	// ---- keys and the cipher (XXTEA on the UTF-8 bytes, the length in the last word, a 16-byte key; Base64 text)

	private static string FindKeysFile()
	{
		string[] names = { "EncryptKeys", "EncryptKeys.xml", "EncryptKeys.txt", "EncryptKeys.bytes" };
		foreach (string name in names)
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "Resources", "Config", name);
			if (File.Exists(beside))
				return beside;
		}
		for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
			foreach (string name in names)
			{
				string inSrc = Path.Combine(dir.FullName, "src", "Resources", "Config", name);
				if (File.Exists(inSrc))
					return inSrc;
			}
		throw new FileNotFoundException("GameServer: no Config/EncryptKeys found; pass its path");
	}

	private static List<string> ReadKeys(string path, params string[] tags)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(File.ReadAllText(path));
		List<string> keys = new List<string>();
		foreach (string tag in tags)
		{
			XmlNode node = doc.DocumentElement.GetElementsByTagName(tag).Item(0);
			if (node != null && !keys.Contains(node.InnerText.Trim()))
				keys.Add(node.InnerText.Trim());
		}
		return keys;
	}

	public static string Encrypt(string text, string key)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		if (data.Length == 0)
			return string.Empty;
		return Convert.ToBase64String(ToBytes(Xxtea(ToWords(data, true), KeyWords(key), true), false));
	}

	/// <summary>Throws when the text was not encrypted with the key.</summary>
	public static string Decrypt(string text, string key)
	{
		byte[] data = Convert.FromBase64String(text.Trim());
		if (data.Length == 0)
			return string.Empty;
		if (data.Length % 4 != 0)
			throw new FormatException("not an encrypted text");
		byte[] plain = ToBytes(Xxtea(ToWords(data, false), KeyWords(key), false), true);
		if (plain == null)
			throw new FormatException("not encrypted with this key");
		return Encoding.UTF8.GetString(plain);
	}

	private static uint[] KeyWords(string key)
	{
		byte[] k = new byte[16];
		byte[] bytes = Encoding.UTF8.GetBytes(key);
		Array.Copy(bytes, k, Math.Min(16, bytes.Length));
		return ToWords(k, false);
	}

	private static uint[] Xxtea(uint[] v, uint[] k, bool encrypt)
	{
		const uint delta = 0x9E3779B9;
		int n = v.Length - 1;
		if (n < 1)
			return v;
		int rounds = 6 + 52 / (n + 1);
		uint y, z, e, sum;
		int p;
		unchecked
		{
			if (encrypt)
			{
				sum = 0;
				z = v[n];
				while (rounds-- > 0)
				{
					sum += delta;
					e = (sum >> 2) & 3;
					for (p = 0; p < n; p++)
					{
						y = v[p + 1];
						z = v[p] += Mx(sum, y, z, p, e, k);
					}
					y = v[0];
					z = v[n] += Mx(sum, y, z, p, e, k);
				}
			}
			else
			{
				sum = (uint)(rounds * delta);
				y = v[0];
				while (sum != 0)
				{
					e = (sum >> 2) & 3;
					for (p = n; p > 0; p--)
					{
						z = v[p - 1];
						y = v[p] -= Mx(sum, y, z, p, e, k);
					}
					z = v[n];
					y = v[0] -= Mx(sum, y, z, p, e, k);
					sum -= delta;
				}
			}
		}
		return v;
	}

	private static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
	{
		return unchecked((((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z)));
	}

	private static uint[] ToWords(byte[] data, bool withLength)
	{
		int n = (data.Length + 3) / 4;
		uint[] words = new uint[withLength ? n + 1 : n];
		for (int i = 0; i < data.Length; i++)
			words[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
		if (withLength)
			words[n] = (uint)data.Length;
		return words;
	}

	// null when the length word does not fit (wrong key).
	private static byte[] ToBytes(uint[] words, bool withLength)
	{
		int length = words.Length << 2;
		if (withLength)
		{
			int m = (int)words[words.Length - 1];
			length -= 4;
			if (m < length - 3 || m > length)
				return null;
			length = m;
		}
		byte[] bytes = new byte[length];
		for (int i = 0; i < length; i++)
			bytes[i] = (byte)(words[i >> 2] >> ((i & 3) << 3));
		return bytes;
	}

	// `GameServer PORT [STORE_FILE] [ENCRYPT_KEYS_FILE]`: serves until killed; ROOM_SERVER=host:port names the room server it hands out.
	public static void Main(string[] args)
	{
		GameServer server = new GameServer(args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null);
		server.RoomServer = Environment.GetEnvironmentVariable("ROOM_SERVER") ?? server.RoomServer;
		server.Log = Console.WriteLine;
		server.Start(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
		Console.WriteLine("GameServer: " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
