// Stand-in for the Unity engine's Application: scene loads handed to the host's scene builder (EngineHost), paths, platform, URLs.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isLoadingLevel { get { return EngineHost.IsLoadPending; } }

		// Each load happens at the end of the current frame (EngineHost.Step); the async ones are done then.
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false); }
		public static void LoadLevel(int index) { EngineHost.RequestLoad(SceneName(index), false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestLoad(levelName, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return EngineHost.RequestLoad(levelName, true); }

		static string SceneName(int index)
		{
			return EngineHost.SceneNameAt != null ? EngineHost.SceneNameAt(index) : index.ToString();
		}

		// A folder of the run: GAME_DATA_DIR if set, else data/ next to the program.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(AppContext.BaseDirectory, "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
