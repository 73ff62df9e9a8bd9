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
		// A battle map: the camera, the floor, two spawn points per team and the battle's network script.
		static readonly string[] Map = { "GameApp: GameScript", "Main Camera#MainCamera@0,2,-6: Camera, AudioListener, TPSSimpleCameraScript",
			"Floor@0,-0.5,0*200,1,200: BoxCollider", "SpawnBlue1#PlayerRespawn@-20,0,0", "SpawnBlue2#PlayerRespawn@-20,0,4",
			"SpawnRed1#PlayerRespawn@20,0,0", "SpawnRed2#PlayerRespawn@20,0,4", "GameSetup: GameSetup" };
		static readonly string[] KOH = With(Map, "KOH: KOHRadius, KOHRandomPositions, KOHMode");
		static readonly string[] BOMB = With(Map, "Bomb@0,0,0: Bomb", "StrongholdBlue@-10,0,0: Stronghold", "StrongholdRed@10,0,0: Stronghold");

		public static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
		{
			["PreStartUI"] = With(Menu, "TUI: Halo_PreStartUI"),
			["StartUI"] = With(Menu, "TUI: Halo_StartUI, Halo_StartUI_ForUser"),
			["MapUI_NGUI"] = With(Menu, "TUI: Hola_MapUI, Hola_MapUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["Loading_NGUI"] = With(Menu, "TUI: LoadingUI"),
			["RoomUI"] = With(Menu, "TUI: Hola_RoomUI, Hola_RoomUI_ForUser, NetworkLoginScript, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["TeamBattleUI"] = With(Menu, "UI Root: TeamBattleUI, TeamBattleRoomScript, TopGeneralUI, TopGeneralUI_ForUser"),
			["Game"] = new[] { "Game: GameLoad" },
			["GameUI_YM"] = new[] { "GameUI: Hola_GameUI, Hola_GameUI_ForUser" },
			["EndUI"] = With(Menu, "TUI: Hola_EndUI, Hola_EndUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["ShopUI_NGUI"] = With(Menu, "UI Root: MainShopUI, ShopMenuUI, TopGeneralUI, TopGeneralUI_ForUser"),
			["BankUI"] = With(Menu, "TUI: Hola_BankUI, Hola_BankUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["RankUI_NGUI"] = With(Menu, "TUI: Halo_RankUI, Halo_RankUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["DailyTaskUI"] = With(Menu, "UI Root: DailyTaskUI, TopGeneralUI, TopGeneralUI_ForUser"),
			["GuildMainUI"] = With(Menu, "UI Root: GuildUI, TopGeneralUI, TopGeneralUI_ForUser"),
			["ChristmasGiftUI_NGUI"] = With(Menu, "TUI: Hola_ChristmasGiftUI, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["BrariVex_Map010_Net"] = Map, ["BrariVex_Map011_Net"] = Map, ["BrariVex_Map012_Net"] = Map, ["BrariVex_Map013_Net"] = Map,
			["BrariVex_Map014_Net"] = Map, ["BrariVex_Map018_Net"] = Map,
			["BrariVex_Map010_Net_ModeKOH"] = KOH, ["BrariVex_Map011_Net_ModeKOH"] = KOH, ["BrariVex_Map013_Net_ModeKOH"] = KOH,
			["BrariVex_Map015_Net_ModeBOMB"] = BOMB, ["BrariVex_Map016_Net_ModeBOMB"] = BOMB, ["BrariVex_Map017_Net_ModeBOMB"] = BOMB,
			["BrariVex_Map_Train"] = With(Map, "Train: TrainEnemyTriggerScript, TrainEnemySpawnScript, TrainWeaponSpawnScript"),
			["BrariVex_Map_Learn"] = With(Map, "Learn: LearnTriggerScript"),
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
				// "Name[#Tag][@x,y,z][*sx,sy,sz]: Script, Script"
				string[] parts = entry.Split(':');
				string[] scale = parts[0].Trim().Split('*');
				string[] at = scale[0].Split('@');
				string[] nameTag = at[0].Split('#');
				GameObject go = new GameObject(nameTag[0]);
				if (nameTag.Length > 1)
					go.tag = nameTag[1];
				if (at.Length > 1)
					go.transform.position = Vector(at[1]);
				if (scale.Length > 1)
					go.transform.localScale = Vector(scale[1]);
				foreach (string script in parts.Length < 2 ? new string[0] : parts[1].Split(',').Select(s => s.Trim()))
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

		static Vector3 Vector(string xyz)
		{
			float[] v = xyz.Split(',').Select(f => float.Parse(f, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(v[0], v[1], v[2]);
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
