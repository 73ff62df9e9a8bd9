using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Play;

namespace Game.Tests
{
	// A run of the program as a new process would start it: its own data folder (the player's saves and the
	// servers' store), the program's singletons dropped, then the first scene through play's host.
	public static class Run
	{
		public static string NewDataDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void Start(string dataDir = null, string firstScene = "PreStartUI")
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? NewDataDir());
			Servers.Stop();
			// The tables stay loaded (a new load would refill their static lists).
			foreach (Type t in typeof(BrariVex.GameApp).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(BrariVex.ConfigManager)))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsLiteral && f.FieldType.IsAssignableFrom(t))
						f.SetValue(null, null);
			Host.Start(firstScene);
		}

		// Waits in real time, running no frame (e.g. for a server to get what was sent).
		public static bool Wait(Func<bool> done, int ms = 5000)
		{
			for (int t = 0; t < ms && !done(); t += 10)
				System.Threading.Thread.Sleep(10);
			return done();
		}

		// A player past the first login on the hub: a new player's login (saved at once), then the next run's.
		public static string Hub()
		{
			string dir = NewDataDir();
			Start(dir);
			Until("Loading_NGUI");
			string id = BrariVex.GameApp.GetInstance().GetGameData().DeviceID;
			Wait(() => Servers.Game.FindUser(id) != null && !string.IsNullOrEmpty(Servers.Game.FindUser(id).Data));
			Start(dir);
			Until("MapUI_NGUI");
			return dir;
		}

		public static bool Until(string scene, int maxFrames = 1500)
		{
			return Host.RunUntil(() => Host.CurrentScene == scene, maxFrames);
		}
	}
}
