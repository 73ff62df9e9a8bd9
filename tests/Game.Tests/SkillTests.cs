using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrariVex;
using Play;
using TNetSdk;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class SkillTests
	{
		readonly ITestOutputHelper o;
		public SkillTests(ITestOutputHelper o) { this.o = o; }
		static TNetObject Me { get { return TNetManager.Instance().Connection; } }
		TNetObject rival;
		static Player Self { get { return GameApp.GetInstance().GetGameScene().GetPlayer(); } }

		[Fact]
		public void Explore()
		{
			foreach (string cfg in (Environment.GetEnvironmentVariable("SK_CFG") ?? "20").Split(' '))
				Explore1(cfg);
		}

		void Explore1(string cfg)
		{
			o.WriteLine("######## " + cfg);
			List<string> logs = new List<string>();
			Run.Hub();
			EngineHost.LogReceived = (m, s) => { if (m.Contains("xception")) logs.Add(m + "\n" + s); };
			GameData data = GameApp.GetInstance().GetGameData();
			string avt = cfg.StartsWith("s") ? null : cfg;
			EquipSet set = data.GetEquipSet(EquipSetSlot.Normal);
			o.WriteLine("set " + set.DataToString());
			if (avt != null && int.Parse(avt) < 12) { Avatar.AvatarType t = (Avatar.AvatarType)int.Parse(avt); data.BuyAvatar(t); for (int i = 0; i < 3; i++) data.UpgradeAvatar(t); data.EquipAvatar(t, EquipSetSlot.Normal); }
			else if (avt != null) { Profession.ProfessionType pt = (Profession.ProfessionType)(int.Parse(avt) - 11); data.BuyProfession(pt, 3, 0); set = data.GetEquipSet(EquipSetSlot.Profession_First); set.Profession = new EquipElement2<Profession.ProfessionType>(pt, 3, 0); set.EquipSkill(SkillSlot.First, Skill.enSkillType.Skill_FragGrenade, 0); data.CurrentEquipSlot = EquipSetSlot.Profession_First; }
			if (cfg.StartsWith("s")) { string[] two = cfg.Substring(1).Split(','); for (int i = 0; i < 2; i++) { Skill.enSkillType t = (Skill.enSkillType)int.Parse(two[i]); data.BuySkill(t); data.EquipSkill(t, (SkillSlot)i, EquipSetSlot.Normal); } }
			o.WriteLine("set " + set.DataToString());
			typeof(GameData).GetField("m_Level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, 8u);
			Host.Frames(30);
			Host.Click("-", "Click_DouNiu");
			Assert.True(Run.Until("RoomUI"));
			Assert.True(Host.RunUntil(() => Me != null && Me.CurRoom != null));
			rival = new TNetObject();
			rival.Connect("127.0.0.1", Servers.RoomPort);
			Assert.True(Run.Wait(() => { rival.Update(0f); return rival.IsContected(); }));
			rival.Send(new LoginRequest("Rival[Ma!cA@d#dres]1"));
			Assert.True(Run.Wait(() => { rival.Update(0f); return rival.Myself != null; }));
			rival.Send(new JoinRoomRequest(Me.CurRoom.Id, string.Empty));
			SFSObject info = new SFSObject();
			info.PutInt("Level", 8);
			info.PutUtfString("DeviceID", "rival");
			info.PutInt("BP", 0);
			info.PutUtfString("EquipSet", new EquipSet(EquipSetSlot.Normal).DataToString());
			rival.Send(new SetUserVariableRequest(TNetUserVarType.E_PlayerInfo, info));
			Assert.True(Host.RunUntil(() => { rival.Update(0f); return GameSetup.Instance != null && GameSetup.Instance.GetBattleTime() > 0f; }, 1500));
			Host.Frames(5);
			Player p = Self;
			int hitted = 0;
			rival.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, e => { SFSObject m = e.data["message"] as SFSObject; if (m != null && m.ContainsKey("Game") && m.GetSFSArray("Game").GetInt(0) == (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo && m.GetSFSArray("Game").GetInt(1) == (int)GameSetup.NPlayerDataType.E_Hitted) hitted++; });
			SFSArray spawn = new SFSArray(); spawn.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SpawnPlayer); spawn.AddBool(false);
			SFSObject sm = new SFSObject(); sm.PutSFSArray("Game", spawn); rival.Send(new ObjectMessageRequest(Me.Myself.Id, sm));
			Assert.True(Host.RunUntil(() => { rival.Update(0f); return PlayerManager.Instance.GetRecipient(rival.Myself.Id) != null; }, 300));
			Player foe = PlayerManager.Instance.GetRecipient(rival.Myself.Id);
			SFSArray hpa = new SFSArray(); hpa.AddInt((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo); hpa.AddInt((int)GameSetup.NPlayerDataType.E_HP); hpa.AddFloat(500f); hpa.AddFloat(100f);
			SFSObject hm = new SFSObject(); hm.PutSFSArray("Game", hpa); rival.Send(new ObjectMessageRequest(Me.Myself.Id, hm));
			Assert.True(Host.RunUntil(() => { rival.Update(0f); return foe.GetHp() > 0; }, 300));
			foreach (Skill s in p.GetAllSkills()) o.WriteLine("skill " + s.SkillType + " cd " + s.CDTimeInterval);
			foreach (Skill.enSkillSlot slot in new[] { Skill.enSkillSlot.Common_First, Skill.enSkillSlot.Common_Second, Skill.enSkillSlot.Individual })
				o.WriteLine("slot " + slot + " = " + (p.GetSkillSlot(slot) == null ? "-" : p.GetSkillSlot(slot).SkillType.ToString()));
			foreach (string b in new[] { "Click_Skill1Button", "Click_Skill2Button", "Click_Skill3Button" })
			{
				logs.Clear();
				HashSet<GameObject> before = new HashSet<GameObject>(EngineHost.AllObjects);
				foe.GetTransform().position = p.GetTransform().position + p.GetTransform().forward * 6f;
				float foeHp = foe.GetHp(); hitted = 0;
				o.WriteLine(Host.Click("-", b) + " state " + p.GetState());
				foreach (PortalScript ps in UnityEngine.Object.FindObjectsOfType(typeof(PortalScript))) o.WriteLine("  portal " + ps.name + " player " + (ps.GetOwnerPlayer() != null) + " net " + (ps.GetOwnerPlayer() == null ? 0 : ps.GetOwnerPlayer().NetID) + " alive " + ps.gameObject.activeInHierarchy);
				for (int f = 0; f < 400; f++)
				{
					if (f < 150) foreach (GameObject g in EngineHost.AllObjects.Where(g => !before.Contains(g) && g.transform.parent == null)) { before.Add(g); o.WriteLine("  f" + f + " + " + g.name + "[" + string.Join("/", g.GetComponents<Component>().Select(c => c.GetType().Name)) + "]"); }
					object st = p.GetState();
					Host.Frames(1); rival.Update(0f);
					if (p.GetState() != st) o.WriteLine("  f" + f + " state " + p.GetState());
				}
				o.WriteLine("  new " + string.Join(",", EngineHost.AllObjects.Where(g => !before.Contains(g) && g.transform.parent == null).Select(g => g.name + "[" + string.Join("/", g.GetComponents<Component>().Select(c => c.GetType().Name)) + "]").Distinct()) + " hp " + p.GetHp() + " foe " + foeHp + "->" + foe.GetHp() + " hitted " + hitted + " skills " + string.Join(",", p.GetAllSkills().Select(s => s.SkillType + (s.Started ? "+" : "-"))));
				foreach (string l in logs.Distinct().Take(5)) o.WriteLine("  LOG " + l);
			}
		}
	}
}
