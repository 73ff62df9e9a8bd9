using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Play
{
	// The scene table: for each scene that the code loads, its root objects ("Name" or "Name#Tag") and the
	// scripts that the code shows on them. Scene files are not written: unset serialized fields get blanks.
	public static partial class Scenes
	{
		static readonly string[] Menu = { "GameApp: GameScript" };
		// The chat panel of the menus, with the player and guild cards it opens.
		static readonly string[] MenuChat = With(Menu, "Chat: UIChatRoom", "Chat/tweener: TweenScale", "Chat/PlayerInfo: PlayerInfoPanel", "Chat/GuildInfo: GuildInfoPanel", "Chat/ChatPop: UIChatPopPanel");
		// A map: the camera, the floor (on the FLOOR layer, 9, where rays look for the ground) and a spawn point per seat of a room
		// (8) for each team, two apart (just over a unit above the floor: the player's controller is centred on its position; a
		// player takes the point of its seat); a network battle's map has its GameSetup too. The training maps' target spawn points
		// are TrainEnemySpawnScripts under their roots (the trigger collects them).
		static readonly string[] MapBase = new[] { "GameApp: GameScript", "Main Camera#MainCamera@0,2,-6: Camera, AudioListener, TPSSimpleCameraScript",
			"Floor@0,-0.5,0*200,1,200: BoxCollider(layer=9)" }.Concat(Enumerable.Range(0, 16).Select(i => (i < 8 ? "SpawnBlue" : "SpawnRed") + (i % 8 + 1)
			+ "#PlayerRespawn@" + (i < 8 ? -1 : 1) * (20 + i % 2 * 2) + ",1.1," + (i % 8 / 2 * 2 - 1))).ToArray();
		static readonly string[] Map = With(MapBase, "GameSetup: GameSetup");
		// The training maps are played alone: one spawn point, the targets' spawn points ahead of it (on the line of fire:
		// the nearest target takes the shots first), the range's weapon pick-ups on its root, the tutorial's move marker.
		static readonly string[] Solo = With(MapBase.Take(3).ToArray(), "Spawn#PlayerRespawn@0,1.1,0");
		static readonly string[] Train = With(Solo, "Train@0,0,5: TrainEnemyTriggerScript", "Train/m_v3SpawnPositionNearDisRoot", "Train/m_v3SpawnPositionNearDisRoot/Near@0,0,9: TrainEnemySpawnScript",
			"Train/m_v3SpawnPositionListMiddleDisRoot", "Train/m_v3SpawnPositionListMiddleDisRoot/Middle@0,0,11: TrainEnemySpawnScript",
			"Train/m_v3SpawnPositionListFarDisRoot", "Train/m_v3SpawnPositionListFarDisRoot/Far@0,0,13: TrainEnemySpawnScript");
		static readonly string[] Learn = With(Solo, "Learn: LearnTriggerScript", "Learn/m_transStage1MoveTarget@0,1.1,4", "Learn/m_transStage1MoveTarget/Arrow@0,2,4",
			"Learn/m_v3SpawnPositionShootRoot", "Learn/m_v3SpawnPositionShootRoot/Shoot1@0,0,10: TrainEnemySpawnScript", "Learn/m_v3SpawnPositionShootRoot/Shoot2@0,0,11: TrainEnemySpawnScript",
			"Learn/m_v3SpawnPositionShoot2Root", "Learn/m_v3SpawnPositionShoot2Root/Shoot1@0,0,10: TrainEnemySpawnScript", "Learn/m_v3SpawnPositionShoot2Root/Shoot2@0,0,11: TrainEnemySpawnScript",
			"Learn/m_v3SpawnPositionShoot2Root/Shoot3@0,0,12: TrainEnemySpawnScript", "Learn/m_v3SpawnPositionChangeWeaponRoot",
			"Learn/m_v3SpawnPositionChangeWeaponRoot/Target1@0,0,10: TrainEnemySpawnScript", "Learn/m_v3SpawnPositionChangeWeaponRoot/Target2@0,0,11: TrainEnemySpawnScript");
		// KOH: the hill (its radius) and, under their own root (the hill moves), the places it moves between. BOMB: the box (a
		// trigger) at its born position, and each team's stronghold, a trigger on the project's "Stronghold" layer (24) around the
		// team's spawn points.
		static readonly string[] KOH = With(Map, "KOH: KOHRadius(radius=5), KOHMode", "KOHPositions: KOHRandomPositions",
			"KOHPositions/Hill1@0,0,10", "KOHPositions/Hill2@0,0,-10");
		static readonly string[] BOMB = With(Map, "BombHome@0,1,0", "Bomb@0,1,0: Animation, Bomb(bornPosition=BombHome), Rigidbody(isKinematic=True useGravity=False), SphereCollider(isTrigger=True radius=1)",
			"StrongholdBlue@-20,1,2*8,4,12: Stronghold(groupId=1 layer=24), BoxCollider(isTrigger=True)", "StrongholdRed@20,1,2*8,4,12: Stronghold(groupId=2 layer=24), BoxCollider(isTrigger=True)");
		// The shop's page per equip set (ShopMenuUI.m_contentTrans, by EquipSetSlot), each with a cell per kind that ShopDataUI shows:
		// the weapons and the avatar on the normal set's, the profession on the professions'.
		static readonly string[] ShopCells = Enumerable.Range(0, 3).SelectMany(i => new[] { "UI Root/ShopMenu/Page" + i }.Concat(((i == 0 ? "Weapon1 Weapon2 Weapon3 Avatar" : "Profession") + " Item Skill1 Skill2 Talent Evolve")
			.Split(' ').Select(kind => "UI Root/ShopMenu/Page" + i + "/" + kind + ": ShopDataUI(m_Slot=" + kind + ")"))).ToArray();
		static Scenes() { LayerMask.SetLayerName(24, "Stronghold"); }

		public static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
		{
			["PreStartUI"] = With(Menu, "TUI: Halo_PreStartUI"),
			["StartUI"] = With(Menu, "TUI: Halo_StartUI, Halo_StartUI_ForUser"),
			// the promotion panel's buttons: the hub tells them by their name
			["MapUI_NGUI"] = With(MenuChat, "TUI: Hola_MapUI, Hola_MapUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser", "TUI/mailModule: MailModule", "TUI/m_PromotionPanel")
				.Concat("Brawlers,Carnival,Dino Hunter,Double Shot,Sniper,Zombies,Zombies2,Infinity".Split(',').Select(n => "TUI/m_PromotionPanel/COM_" + n + ": TUIButtonClick")).ToArray(),
			["Loading_NGUI"] = new[] { "TUI: LoadingUI" },
			["RoomUI"] = With(MenuChat, "TUI: Hola_RoomUI, Hola_RoomUI_ForUser, NetworkLoginScript, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["TeamBattleUI"] = With(MenuChat, "UI Root: TeamBattleUI, TopGeneralUI, TopGeneralUI_ForUser", "UI Root/Room: TeamBattleRoomScript"),
			["Game"] = new[] { "Game: GameLoad" },
			// The HUD's ammo counters of the Protoss and arrow weapons sit in their own groups (the HUD hides a group by the first counter's parent);
			// the KOH score group holds each team's holder icon.
			["GameUI_YM"] = new[] { "GameUI: Hola_GameUI, Hola_GameUI_ForUser", "GameUI/m_hudPopPanel: Halo_HudPopPanel", "GameUI/m_hudPopPanel/ProtossAmmo",
				"GameUI/m_hudPopPanel/ProtossAmmo/m_bulletCountProtoss0", "GameUI/m_hudPopPanel/ArrowAmmo", "GameUI/m_hudPopPanel/ArrowAmmo/m_bulletCountArrow0",
				"GameUI/m_hudPopPanel/m_TopCenterInfo_KOH", "GameUI/m_hudPopPanel/m_TopCenterInfo_KOH/m_blueGoldIconImage: UISprite(spriteName=koh_icon)",
				"GameUI/m_hudPopPanel/m_TopCenterInfo_KOH/m_redGoldIconImage: UISprite(spriteName=koh_icon)" },
			["EndUI"] = With(Menu, "TUI: Hola_EndUI, Hola_EndUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser", "TUI/NextButton: TUIButtonClick"),
			["ShopUI_NGUI"] = With(Menu, "PrefabCache: PrefabCache", "UI Root: MainShopUI, TopGeneralUI, TopGeneralUI_ForUser", "UI Root/ShopMenu: ShopMenuUI",
				"UI Root/UpgradePopPanel: UpgradePopPanel").Concat(ShopCells).Concat(new[] { "UI Root/popPanel: CommonPopPanelTip",
				"UI Root/m_talentUI: TalentUI", "UI Root/m_talentUI/Points" }).ToArray(),
			["BankUI"] = With(Menu, "TUI: Hola_BankUI, Hola_BankUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["RankUI_NGUI"] = With(Menu, "TUI: Halo_RankUI, Halo_RankUI_ForUser, Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser"),
			["DailyTaskUI"] = With(Menu, "UI Root: DailyTaskUI, DailyTaskUIMain, TopGeneralUI, TopGeneralUI_ForUser", "UI Root/m_PopPanel: Hola_CommonPopPanelTip_NGUI"),
			["GuildMainUI"] = With(Menu, "UI Root: GuildUI, TopGeneralUI, TopGeneralUI_ForUser", "UI Root/GuildTask: GuildTaskUI"),
			// the tabs: the screen tells them by the end of their name
			["ChristmasGiftUI_NGUI"] = With(Menu, "TUI: Hola_ChristmasGiftUI(ButtonStocking=TUI/Tab_stocking ButtonIAP=TUI/Tab_iap ButtonTiming=TUI/Tab_timing), Hola_TopGeneralUI, Hola_TopGeneralUI_ForUser",
				"TUI/Tab_stocking: TUIButtonSelect", "TUI/Tab_iap: TUIButtonSelect", "TUI/Tab_timing: TUIButtonSelect", "TUI/PopPanelTip: Hola_CommonPopPanelTip"),
			["BrariVex_Map010_Net"] = Map, ["BrariVex_Map011_Net"] = Map, ["BrariVex_Map012_Net"] = Map, ["BrariVex_Map013_Net"] = Map,
			["BrariVex_Map014_Net"] = Map, ["BrariVex_Map018_Net"] = Map,
			["BrariVex_Map010_Net_ModeKOH"] = KOH, ["BrariVex_Map011_Net_ModeKOH"] = KOH, ["BrariVex_Map013_Net_ModeKOH"] = KOH,
			["BrariVex_Map015_Net_ModeBOMB"] = BOMB, ["BrariVex_Map016_Net_ModeBOMB"] = BOMB, ["BrariVex_Map017_Net_ModeBOMB"] = BOMB,
			["BrariVex_Map_Train"] = Train, ["BrariVex_Map_Learn"] = Learn,
		};

		static string[] With(string[] common, params string[] own) { return common.Concat(own).ToArray(); }

		// Prefabs (Resources paths) whose scripts matter: the ones the code uses on them without adding them (the code
		// adds the others, e.g. buff managers, when missing). Other prefabs are blanks.
		public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
		{
			["Player/Player"] = "Animation, CharacterController, TAudioController, NetworkTransformSender, NetworkTransformReceiver, NetworkTransformInterpolation",
			// fast bullets are only seen: no collider, the shot hits at once (WeaponPlayer.Fire)
			["WeaponBullets/Bullet_Rifle"] = "WeaponBulletScript", ["WeaponBullets/Bullet_Pistol"] = "WeaponBulletScript", ["WeaponBullets/Bullet_Shotgun"] = "WeaponBulletScript",
			["WeaponBullets/Bullet_Sniper"] = "WeaponBulletScript", ["WeaponBullets/Bullet_Heavy"] = "WeaponBulletScript",
		};

		public static Type[] PrefabScripts(string path)
		{
			string scripts;
			return Prefabs.TryGetValue(path, out scripts) ? scripts.Split(',').Select(s => FindType(s.Trim())).Where(t => t != null).ToArray() : null;
		}

		// Serialized fields whose scene content the code reads by name or index: "Script.field" -> the array's (or the field's) objects
		// (blanks under the script's object with these names or paths; "" = a slot that gets a blank), or "-": the scenes leave the field empty.
		public static readonly Dictionary<string, string> Fields = new Dictionary<string, string>
		{
			// the hub's equip set buttons (Select_EquipSet reads the slot from "EquipN"); its mode buttons and notices by GamePlayMode
			["Hola_MapUI.m_SelectEquipSets"] = "Equip1, Equip2, Equip3", ["Hola_MapUI.m_Button_Modes"] = ",,,,,,", ["Hola_MapUI.m_PlayModeNoticeImages"] = ",,,,,,",
			// the TUI top bar's shop, set only in a TUI shop scene (none in the table)
			["Hola_TopGeneralUI.m_mainShopUI"] = "-",
			["ShopMenuUI.m_contentTrans"] = "Page0, Page1, Page2",
			// the shop's upgrade pop-up (one for its pages) shows up to six level stars
			["UpgradePopPanel.m_starImage"] = ",,,,,",
			// the talent page's points panel, which the evolve page hides (the points label's parent)
			["TalentUI.m_remainPoints"] = "Points/m_remainPoints", ["TalentUI.m_externPoints"] = "Points/m_externPoints", ["TalentUI.m_addPointButton"] = "Points/m_addPointButton",
			// the pop-up tips' three pictures (their callers pass three names); the battle count-down's one label
			["CommonPopPanelTip.m_textures"] = ",,", ["Hola_CommonPopPanelTip.m_textures"] = ",,", ["Hola_CommonPopPanelTip_NGUI.m_textures"] = ",,",
			["Halo_HudPopPanel.m_countDownText"] = "",
			// a skill's partner object (the other portal, the other ninja clone) is set when it is placed
			["PortalScript.Partner"] = "-", ["NinjaFenshenScript.Partner"] = "-",
			["KOHRandomPositions.positions"] = "Hill1, Hill2",
			// the training range's two weapon pick-up points
			["TrainEnemyTriggerScript.m_transWeaponSpawnPoint1"] = "WeaponLeft", ["TrainEnemyTriggerScript.m_transWeaponSpawnPoint2"] = "WeaponRight",
		};

		// Objects that a scene holds inactive until the code shows them (paths from a root; blanks made for fields too).
		public static readonly Dictionary<string, string[]> Inactive = new Dictionary<string, string[]>
		{
			["MapUI_NGUI"] = new[] { "TUI/m_dailyPopPanel", "TUI/m_equipEmptyWarnPopPanel", "TUI/m_PromotionPanel", "TUI/mailModule" },
			["ShopUI_NGUI"] = new[] { "UI Root/m_InsufficientGoldCrystalPopPanel", "UI Root/popPanel", "UI Root/ShopMenu/m_unlockPopPanel" },
			// the NGUI top bar's shop: only the shop scene shows it
			["GuildMainUI"] = new[] { "UI Root/m_mainShopUI" }, ["TeamBattleUI"] = new[] { "UI Root/m_mainShopUI" }, ["DailyTaskUI"] = new[] { "UI Root/m_mainShopUI", "UI Root/m_PopPanel" },
			["ChristmasGiftUI_NGUI"] = new[] { "TUI/PopPanelTip" },
		};

		// Toggles whose changes the scenes wire to their script's handlers: "Script.field[, field]" -> a handler per toggle (a field holds
		// one or an array; "" = none); the toggles of several fields are one radio group (a page's tabs).
		public static readonly Dictionary<string, string> ToggleHandlers = new Dictionary<string, string>
		{
			["ShopMenuUI.m_toggles"] = "Select_Normal, Select_Profession1, Select_Profession2",
			["LeftGeneralUI_Profession.m_toggle_avatar, m_toggle_weapon, m_toggle_other"] = "Select_Avatar_Weapon, Select_Avatar_Weapon,",
		};

		// Once the scene is built, before its scripts wake.
		public static void Loaded(string scene)
		{
			string[] paths;
			if (Inactive.TryGetValue(scene, out paths))
				foreach (string path in paths)
					Host.Find(path).SetActive(false);
			int group = 200;
			foreach (KeyValuePair<string, string> wired in ToggleHandlers)
				foreach (Component script in EngineHost.AllObjects.SelectMany(o => o.GetComponents(FindType(wired.Key.Split('.')[0]))))
				{
					string[] fields = wired.Key.Split('.')[1].Split(',').Select(f => f.Trim()).ToArray();
					UIToggle[] toggles = fields.SelectMany(f => { object v = script.GetType().GetField(f).GetValue(script); return v as UIToggle[] ?? new[] { (UIToggle)v }; }).ToArray();
					string[] handlers = wired.Value.Split(',').Select(h => h.Trim()).ToArray();
					group++;
					// (a blank deeper than the scene's blanks has no toggles)
					for (int i = 0; i < toggles.Length && i < handlers.Length && toggles[i] != null; i++)
					{
						if (fields.Length > 1)
							toggles[i].group = group;
						if (handlers[i].Length > 0)
							EventDelegate.Add(toggles[i].onChange, new EventDelegate((MonoBehaviour)script, handlers[i]));
					}
				}
		}

		public static bool LeftEmpty(FieldInfo f)
		{
			string content;
			return Fields.TryGetValue(f.DeclaringType.Name + "." + f.Name, out content) && content == "-";
		}

		static void SetFields(Component script)
		{
			foreach (KeyValuePair<string, string> field in Fields.Where(p => p.Key.StartsWith(script.GetType().Name + ".") && p.Value != "-"))
			{
				FieldInfo f = script.GetType().GetField(field.Key.Substring(field.Key.IndexOf('.') + 1));
				string[] names = field.Value.Split(',').Select(n => n.Trim()).ToArray();
				bool one = !f.FieldType.IsArray && !f.FieldType.IsGenericType;
				Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : one ? f.FieldType : f.FieldType.GetGenericArguments()[0];
				Array objects = Array.CreateInstance(et, names.Length);
				// a child that the table placed under the script's object at that path, else a blank under the path's parent
				for (int i = 0; i < names.Length; i++)
				{
					int slash = names[i].LastIndexOf('/');
					if (names[i].Length > 0)
						objects.SetValue((script.transform.Find(names[i]) != null ? script.transform.Find(names[i]).gameObject : EngineHost.MakeBlank(slash < 0 ? script.gameObject
							: script.transform.Find(names[i].Substring(0, slash)).gameObject, names[i].Substring(slash + 1))).GetComponent(et), i);
				}
				f.SetValue(script, one ? objects.GetValue(0) : f.FieldType.IsArray ? objects : Activator.CreateInstance(f.FieldType, objects));
			}
		}

		// Scripts named in the table that are not in the build yet, reported once per load.
		public static readonly List<string> Missing = new List<string>();

		public static bool Build(string scene)
		{
			string[] roots;
			if (!Table.TryGetValue(scene, out roots))
				return false;
			List<KeyValuePair<Component, string>> added = new List<KeyValuePair<Component, string>>();
			foreach (string entry in roots)
			{
				// "[Parent/]Name[#Tag][@x,y,z][*sx,sy,sz]: Script, Script" (a parent listed before its children)
				string[] parts = entry.Split(':');
				string[] scale = parts[0].Trim().Split('*');
				string[] at = scale[0].Split('@');
				string[] nameTag = at[0].Split('#');
				int slash = nameTag[0].LastIndexOf('/');
				GameObject go = new GameObject(nameTag[0].Substring(slash + 1));
				if (slash > 0)
					go.transform.parent = Host.Find(nameTag[0].Substring(0, slash)).transform;
				if (nameTag.Length > 1)
					go.tag = nameTag[1];
				if (at.Length > 1)
					go.transform.position = Vector(at[1]);
				if (scale.Length > 1)
					go.transform.localScale = Vector(scale[1]);
				foreach (string spec in parts.Length < 2 ? new string[0] : parts[1].Split(',').Select(s => s.Trim()))
				{
					// "Script(member=value member=value)": a value the scene saved in the script (or collider)
					string script = spec.Split('(')[0];
					Type t = FindType(script);
					if (t == null)
					{
						Missing.Add(script);
						Debug.LogWarning("play: " + scene + ": script " + script + " is not in the build yet");
						continue;
					}
					added.Add(new KeyValuePair<Component, string>(go.AddComponent(t), spec));
				}
			}
			// once the children are placed
			foreach (KeyValuePair<Component, string> script in added)
			{
				SetFields(script.Key);
				foreach (string value in script.Value.Contains('(') ? script.Value.Split('(', ')')[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
					SetValue(script.Key, value.Split('=')[0], value.Split('=')[1]);
			}
			return true;
		}

		// Prefabs that Resources.Load gives, "Path[*cells]: CellScript.Handler": a shop grid's row is a DataGroup of cells (3 unless
		// said), each with its script, whose toggles (one radio group per grid) call the cell's handler. Made after each engine reset.
		static readonly string[] DataGroups = { "DataGroup_Avatar: AvatarDataUI.Select_Avatar", "DataGroup_Weapon: WeaponDataUI.Select_Weapon",
			"DataGroup_Item: ItemDataUI.Select_Item", "DataGroup_Skill: SkillDataUI.Select_Skill", "DataGroup_Profession: ProfessionDataUI.Select_Profession",
			"DataGroup_Talent*4: TalentDataUI.Select_Talent" };

		public static void MakePrefabs()
		{
			for (int g = 0; g < DataGroups.Length; g++)
			{
				string[] parts = DataGroups[g].Split(':'), path = parts[0].Split('*'), handler = parts[1].Trim().Split('.');
				GameObject prefab = Resources.Load<GameObject>(path[0]);
				GameObject[] cells = new GameObject[path.Length > 1 ? int.Parse(path[1]) : 3];
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i] = prefab.transform.Find("Cell" + i).gameObject;
					MonoBehaviour cell = (MonoBehaviour)cells[i].GetComponent(FindType(handler[0]));
					foreach (System.Reflection.FieldInfo f in cell.GetType().GetFields().Where(f => f.FieldType == typeof(UIToggle)))
					{
						UIToggle toggle = (UIToggle)f.GetValue(cell);
						toggle.group = 100 + g;
						EventDelegate.Add(toggle.onChange, new EventDelegate(cell, handler[1]));
						if (cell is TalentDataUI)
						{
							// a talent cell's toggle shows two sprites while on, two others while off
							UIToggledObjects shown = toggle.gameObject.AddComponent<UIToggledObjects>();
							shown.activate = new List<GameObject> { toggle.transform.Find("On0").gameObject, toggle.transform.Find("On1").gameObject };
							shown.deactivate = new List<GameObject> { toggle.transform.Find("Off0").gameObject, toggle.transform.Find("Off1").gameObject };
						}
					}
				}
				prefab.AddComponent<DataGroup>().m_dataGroup = cells;
			}
			// The training targets: boards standing on their spawn point, on the items layer (where shots hit items).
			foreach (string target in new[] { "Enemy/TrainEnemy01", "Enemy/TrainEnemy02", "Enemy/TrainEnemy03" })
			{
				GameObject prefab = Resources.Load<GameObject>(target);
				prefab.layer = BrariVex.PhysicsLayer.ITEMS;
				prefab.AddComponent<TrainEnemyScript>();
				BoxCollider board = prefab.AddComponent<BoxCollider>();
				board.center = new Vector3(0f, 1f, 0f);
				board.size = new Vector3(2f, 2f, 0.2f);
			}
			MakeSkillPrefabs();
		}

		static void SetValue(Component script, string member, string value)
		{
			// the script's field or property, else its object's (e.g. layer)
			object target = script.GetType().GetField(member) == null && script.GetType().GetProperty(member) == null ? script.gameObject : (object)script;
			FieldInfo f = target.GetType().GetField(member);
			PropertyInfo p = f == null ? target.GetType().GetProperty(member) : null;
			Type type = f != null ? f.FieldType : p.PropertyType;
			// (an object of the scene by its path, for a field that the scene points at another object)
			object v = type.IsEnum ? Enum.Parse(type, value) : typeof(Component).IsAssignableFrom(type) ? Host.Find(value).GetComponent(type)
				: Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			if (f != null)
				f.SetValue(target, v);
			else
				p.SetValue(target, v);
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
