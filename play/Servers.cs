extern alias RoomServerAsm;
using System;
using System.IO;

namespace Play
{
	// The servers' stand-ins, started on 127.0.0.1 for the run; GAME_SERVER_URL and ROOM_SERVER_PORT point the
	// game at ones that already run (e.g. shared by two play processes) instead.
	public static class Servers
	{
		public static GameServer Game;
		public static RoomServerAsm::RoomServer Room;
		public static string GameUrl;
		public static int RoomPort;

		public static void Start()
		{
			if (GameUrl == null)
			{
				GameUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				if (string.IsNullOrEmpty(GameUrl))
				{
					Game = new GameServer(Path.Combine(UnityEngine.Application.persistentDataPath, "server-store.json"));
					if (Environment.GetEnvironmentVariable("PLAY_SERVER_LOG") == "1")
						Game.Log = line => Console.WriteLine("game server: " + line);
					Game.Start(0);
					GameUrl = Game.Url;
				}
				string port = Environment.GetEnvironmentVariable("ROOM_SERVER_PORT");
				if (!string.IsNullOrEmpty(port))
					RoomPort = int.Parse(port);
				else
				{
					Room = new RoomServerAsm::RoomServer();
					RoomPort = Room.Start(0);
				}
				if (Game != null)
					Game.RoomServer = "127.0.0.1:" + RoomPort;
			}
			GameClient.PlatformServerUrl = GameUrl;
			// the sign-in service's account on this device (none when unset)
			GameCenterPlugin.SetAccount(Environment.GetEnvironmentVariable("GAMECENTER_ACCOUNT"));
		}

		public static void Stop()
		{
			if (Game != null) Game.Stop();
			if (Room != null) Room.Stop();
			Game = null;
			Room = null;
			GameUrl = null;
		}
	}
}
