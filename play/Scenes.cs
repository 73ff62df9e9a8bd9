using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Play
{
	// The scene table: for each scene that the code loads, its root objects ("Name" or "Name#Tag") and the
	// scripts that the code shows on them. Scene files are not written: unset serialized fields get blanks.
	public static class Scenes
	{
		static readonly string[] Menu = { "GameApp: GameScript" };
		static readonly string[] Map = { "GameApp: GameScript", "Main Camera#MainCamera: Camera, AudioListener, TPSSimpleCameraScript" };

		public static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
		{
			["PreStartUI"] = With(Menu, "TUI: Halo_PreStartUI"),
			["StartUI"] = With(Menu, "TUI: Halo_StartUI, Halo_StartUI_ForUser"),
			["MapUI_NGUI"] = With(Menu, "TUI: Hola_MapUI, Hola_MapUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["Loading_NGUI"] = With(Menu, "TUI: LoadingUI"),
		};

		static string[] With(string[] common, params string[] own) { return common.Concat(own).ToArray(); }

		// Scripts named in the table that are not in the build yet, reported once per load.
		public static readonly List<string> Missing = new List<string>();

		public static bool Build(string scene)
		{
			string[] roots;
			if (!Table.TryGetValue(scene, out roots))
				return false;
			foreach (string entry in roots)
			{
				string[] parts = entry.Split(':');
				string[] nameTag = parts[0].Trim().Split('#');
				GameObject go = new GameObject(nameTag[0]);
				if (nameTag.Length > 1)
					go.tag = nameTag[1];
				foreach (string script in parts[1].Split(',').Select(s => s.Trim()))
				{
					Type t = FindType(script);
					if (t == null)
					{
						Missing.Add(script);
						Debug.LogWarning("play: " + scene + ": script " + script + " is not in the build yet");
						continue;
					}
					go.AddComponent(t);
				}
			}
			return true;
		}

		public static Type FindType(string name)
		{
			foreach (string asm in new[] { "Game", "Stubs" })
			{
				Type t = Type.GetType(name + ", " + asm) ?? Type.GetType("UnityEngine." + name + ", " + asm);
				if (t != null)
					return t;
			}
			return null;
		}
	}
}
