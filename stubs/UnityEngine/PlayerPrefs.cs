// Stand-in for the Unity engine's PlayerPrefs: typed keys kept in PlayerPrefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static string s_path;
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		// Loaded on first use (again if persistentDataPath changed); every change is written at once.
		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (path != s_path)
				{
					s_path = path;
					s_values.Clear();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
							Parse(line);
				}
				return s_values;
			}
		}

		static void Parse(string line)
		{
			string[] parts = line.Split('\t');
			if (parts.Length != 3)
				return;
			string key = Uri.UnescapeDataString(parts[1]);
			string value = Uri.UnescapeDataString(parts[2]);
			if (parts[0] == "i")
				s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
			else if (parts[0] == "f")
				s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
			else
				s_values[key] = value;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			File.WriteAllText(s_path, sb.ToString(), Encoding.UTF8);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Unity keeps changes in memory until Save is called or the application quits. Here
			// every setter rewrites the whole file at once.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}
	}
}
