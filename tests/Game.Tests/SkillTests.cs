using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrariVex;
using Play;
using TNetSdk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Skills cast with the battle HUD's buttons in a duel; the rival is a connection that sends what the other program would
	// (its player, its HP, its skills) and keeps the damage of the hits my program sends it.
	public class SkillTests
	{
		const int Sync = (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo;
		static TNetObject Me { get { return TNetManager.Instance().Connection; } }
		static Player Self { get { return GameApp.GetInstance().GetGameScene().GetPlayer(); } }
		static Halo_HudPopPanel Hud { get { return Host.Find("GameUI").GetComponent<Hola_GameUI>().m_hudPopPanel; } }
		static GameObject Spawned(string name) { return EngineHost.AllObjects.FirstOrDefault(o => o.name == name + "(Clone)"); }

		Rival rival;
		readonly List<float> hits = new List<float>();
		Player Foe { get { return PlayerManager.Instance.GetRecipient(rival.Net.Myself.Id); } }

		void Send(params object[] values)
		{
			SFSArray data = new SFSArray();
			foreach (object v in values)
				if (v is int) data.AddInt((int)v); else if (v is bool) data.AddBool((bool)v); else if (v is string) data.AddUtfString((string)v); else data.AddFloat((float)v);
			SFSObject message = new SFSObject();
			message.PutSFSArray("Game", data);
			rival.Net.Send(new ObjectMessageRequest(Me.Myself.Id, message));
		}

		bool Until(Func<bool> done, int frames = 1500) { return rival.Until(done, frames); }

		// A duel (open from level 8) from the hub's quick match in the set that equip puts on, until both players stand in it.
		void Duel(Func<GameData, EquipSet> equip)
		{
			Run.Hub();
			GameData data = GameApp.GetInstance().GetGameData();
			typeof(GameData).GetField("m_Level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, 8u);
			EquipSet set = equip(data);
			Host.Frames(30);
			Host.Click("-", "Click_DouNiu");
			Assert.True(Run.Until("RoomUI") && Host.RunUntil(() => Me != null && Me.CurRoom != null));
			rival = new Rival();
			rival.Enter(Me.CurRoom.Id, set.DataToString());
			rival.Net.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, e =>
			{
				SFSObject m = e.data["message"] as SFSObject;
				ISFSArray d = m != null && m.ContainsKey("Game") ? m.GetSFSArray("Game") : null;
				WeaponHitInfo hit = new WeaponHitInfo();
				if (d != null && d.GetInt(0) == Sync && d.GetInt(1) == (int)GameSetup.NPlayerDataType.E_Hitted)
				{
					hit.ParseFromString(d.GetUtfString(2));
					hits.Add(hit.damage);
				}
			});
			Assert.True(Until(() => GameSetup.Instance != null && GameSetup.Instance.GetBattleTime() > 0f));
			Send((int)NetWorkMessageInfo.E_NetCMD.CMD_SpawnPlayer, false);
			Send(Sync, (int)GameSetup.NPlayerDataType.E_HP, 500f, 100f);
			Assert.True(Until(() => Foe != null && Foe.GetHp() > 0));
		}

		// A profession's set, its avatar at level 3 (with both individual skills).
		static EquipSet Profession(GameData data, Profession.ProfessionType type)
		{
			data.BuyProfession(type, 3, 0);
			data.CurrentEquipSlot = EquipSetSlot.Profession_First;
			data.CurrentEquipSet.Profession = new EquipElement2<Profession.ProfessionType>(type, 3, 0);
			data.CurrentEquipSet.EquipAvatar(ConfigManager.Instance().GetDataConfig().GetProfessionInfo(type).AvatarType, 3);
			return data.CurrentEquipSet;
		}

		static void Stand(Player p, Vector3 offset) { p.GetTransform().position = Self.GetTransform().position + Self.GetTransform().rotation * offset; }

		[Fact]
		public void CommonSkillsCastFromTheirSlotsAndWaitOutTheirCooldown()
		{
			Duel(data =>
			{
				foreach (Skill.enSkillType type in new[] { Skill.enSkillType.Skill_FragGrenade, Skill.enSkillType.Skill_Portal })
				{
					data.BuySkill(type);
					data.EquipSkill(type, type == Skill.enSkillType.Skill_Portal ? SkillSlot.Second : SkillSlot.First, EquipSetSlot.Normal);
				}
				return data.CurrentEquipSet;
			});
			Player me = Self;
			// After a roll the stick moves the player again.
			const string Stick = "GameUI/m_hudPopPanel/m_moveJoyStick";
			Host.Click("-", "Click_JumpButton");
			Assert.Equal(me.ROLL_STATE, me.GetState());
			Assert.True(Until(() => me.GetState() == me.IDLE_STATE, 120));
			Vector3 rolled = me.GetTransform().position;
			Host.Press(Stick, true);
			Host.Drag(Stick, new Vector2(0f, 60f));
			Until(() => false, 30);
			Host.Press(Stick, false);
			Assert.True(Vector3.Distance(me.GetTransform().position, rolled) > 1f, "DBG " + me.GetState() + " " + typeof(Player).GetField("m_bMoveFromNetwork", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(me) + " " + rolled + " " + me.GetTransform().position + " " + me.IsMove);

			// The throw clip's event throws the grenade, its fuse blows it up beside the rival, who takes its damage; the button
			// waits out the 15 s cool-down.
			Host.Click("-", "Click_Skill1Button");
			Assert.True(me.GetState() == me.THROWGRENADE_STATE && Hud.CheckInSkillCD(1));
			Assert.True(Until(() => Spawned("FragGrenade") != null, 30));
			Assert.True(Until(() => { GameObject g = Spawned("FragGrenade"); if (g != null) Foe.GetTransform().position = g.transform.position + Vector3.right;
				return me.GetState() == me.IDLE_STATE && g == null; }, 90));
			Assert.True(Until(() => hits.Count > 0, 30));
			Until(() => false, 300);
			Host.Click("-", "Click_Skill1Button");
			Assert.Equal(me.IDLE_STATE, me.GetState());
			Assert.True(Until(() => !Hud.CheckInSkillCD(1), 160));
			Host.Click("-", "Click_Skill1Button");
			Assert.Equal(me.THROWGRENADE_STATE, me.GetState());

			// The second gate may follow the first at once, then the pair's cool-down; a gate sends the player to the other.
			Host.Click("-", "Click_Skill2Button");
			PortalScript first = Spawned("Portal").GetComponent<PortalScript>();
			me.GetTransform().position += new Vector3(8f, 0f, 0f);
			Assert.True(Until(() => !Hud.CheckInSkillCD(2), 10));
			Host.Click("-", "Click_Skill2Button");
			Assert.True(first.Partner != null && Hud.CheckInSkillCD(2) && me.GetSkill(Skill.enSkillType.Skill_Portal).CDTimeInterval == 20f);
			me.GetTransform().position = first.transform.position;
			Assert.True(Until(() => Vector3.Distance(me.GetTransform().position, first.Partner.transform.position) < 1f, 120));
		}

		[Fact]
		public void SnowmanTakesNoHitsWhileItLastsAndItsBurstHitsLessWithDistance()
		{
			Duel(data => { data.BuyAvatar(Avatar.AvatarType.Avatar_009); data.EquipAvatar(Avatar.AvatarType.Avatar_009, EquipSetSlot.Normal); return data.CurrentEquipSet; });
			Player me = Self;
			Stand(Foe, new Vector3(0f, 1f, 1.5f));
			Host.Click("-", "Click_Skill2Button");
			float hp = me.GetHp();
			WeaponHitInfo hit = new WeaponHitInfo { weaponCategory = WeaponCategory.Weapon_001, damage = 50f, shieldIgnore = true, hitRateAdd = 1f };
			Send(Sync, (int)GameSetup.NPlayerDataType.E_Hitted, hit.DataToString());
			Until(() => false, 30);
			Assert.True(me.GetState() == me.SNOWMANSKILL_STATE && me.GetHp() == hp);
			// After 10 s: 120 at the centre (1 unit up), half at the 3 units' edge, so 90 at 1.5 units.
			Assert.False(Until(() => me.GetState() != me.SNOWMANSKILL_STATE, 270));
			Assert.True(Until(() => me.GetState() == me.IDLE_STATE && hits.Count > 0, 60));
			Assert.Equal(new[] { 90f }, hits);
		}

		[Fact]
		public void HuntersMarkBuffsItsDamageForItsLifetimeAndTheStrafeHomesOnTheMarked()
		{
			Duel(data => Profession(data, BrariVex.Profession.ProfessionType.Profession_009));
			Player me = Self, foe = Foe;
			Stand(foe, new Vector3(0f, 0f, 6f));
			Host.Click("-", "Click_Skill2Button");
			Assert.Equal(me.hunter_mask_state_, me.GetState());
			Assert.True(Until(() => me.marked_player == foe, 60));
			float marked = Time.time;
			PlayerDamageBuffManager buffs = me.PlayerObject.GetComponent<PlayerDamageBuffManager>();
			Assert.Equal(0.2f, buffs.DamageBuffs.Single().buffValue);
			Assert.True(Until(() => me.GetState() == me.IDLE_STATE, 30));
			// An arrow each 0.25 s for 2 s, each turning toward the marked enemy, with the buff on its 90.
			Stand(foe, new Vector3(5f, 0f, 6f));
			Host.Click("-", "Click_Skill3Button");
			Assert.Equal(me.hunter_strafe_state_, me.GetState());
			Assert.True(Until(() => me.GetState() == me.IDLE_STATE && hits.Count == 8, 150));
			Assert.All(hits, d => Assert.True(d >= 108f));
			Assert.True(Until(() => buffs.DamageBuffs.Count == 0, 300));
			Assert.InRange(Time.time - marked, 7.95f, 8.1f);
		}

		[Fact]
		public void MechanicSteersItsRobotWithTheStickAndTheStopButtonBlowsItUpOnEveryProgram()
		{
			Duel(data => Profession(data, BrariVex.Profession.ProfessionType.Profession_006));
			Player me = Self;
			Vector3 start = me.GetTransform().position;
			Host.Click("-", "Click_Skill2Button");
			GameObject robot = Spawned("SpiderRobot");
			Vector3 placed = robot.transform.position;
			Assert.Equal(robot.transform, GameApp.GetInstance().GetGameScene().GetCamera().Target);
			Host.Press("GameUI/m_hudPopPanel/m_moveJoyStick", true);
			Host.Drag("GameUI/m_hudPopPanel/m_moveJoyStick", new Vector2(0f, 60f));
			Until(() => false, 45);
			Host.Press("GameUI/m_hudPopPanel/m_moveJoyStick", false);
			Assert.True(Vector3.Distance(robot.transform.position, placed) > 2f && me.GetTransform().position == start);
			// Stop button 1 blows it up beside the enemy (400 less with distance) and gives the player its controls back.
			Foe.GetTransform().position = robot.transform.position + new Vector3(0f, 0f, 1f);
			Host.Click("-", "Click_SkillStopButton1");
			Assert.True(Until(() => hits.Count == 1 && robot == null && !me.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01).Started, 30));
			Assert.InRange(hits[0], 300f, 400f);
			Assert.True(me.InputController != null && GameApp.GetInstance().GetGameScene().GetCamera().Target == me.GetTransform());

			// The rival's robot, started and blown up by its program's messages.
			Send(Sync, (int)GameSetup.NPlayerDataType.E_SkillStart, (float)Skill.enSkillType.MechanicalCraftsman_Skill01);
			Assert.True(Until(() => Spawned("SpiderRobot") != null, 30));
			Send(Sync, (int)GameSetup.NPlayerDataType.E_HandleSkillSlot, (float)Skill.ItemSkillSlot.Slot1);
			Assert.True(Until(() => Spawned("SpiderRobot") == null, 30));
		}
	}
}
