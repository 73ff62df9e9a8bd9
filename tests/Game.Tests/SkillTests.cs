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
	// Skills cast through the battle HUD's skill buttons in a duel, against a second connection that sends what the other
	// player's program would (its spawn, its HP, its skills) and records the hits my program sends it.
	public class SkillTests
	{
		sealed class Rival
		{
			public readonly TNetObject Net = new TNetObject();
			public readonly List<float> Hits = new List<float>();

			public Rival(int roomId, EquipSet set)
			{
				Net.Connect("127.0.0.1", Servers.RoomPort);
				Assert.True(Run.Wait(() => { Net.Update(0f); return Net.IsContected(); }));
				Net.Send(new LoginRequest("Rival[Ma!cA@d#dres]1"));
				Assert.True(Run.Wait(() => { Net.Update(0f); return Net.Myself != null; }));
				Net.Send(new JoinRoomRequest(roomId, string.Empty));
				SFSObject info = new SFSObject();
				info.PutInt("Level", 8);
				info.PutUtfString("EquipSet", set.DataToString());
				Net.Send(new SetUserVariableRequest(TNetUserVarType.E_PlayerInfo, info));
				Net.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, e =>
				{
					SFSObject m = e.data["message"] as SFSObject;
					ISFSArray d = m != null && m.ContainsKey("Game") ? m.GetSFSArray("Game") : null;
					if (d != null && d.GetInt(0) == (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo && d.GetInt(1) == (int)GameSetup.NPlayerDataType.E_Hitted)
					{
						WeaponHitInfo hit = new WeaponHitInfo();
						hit.ParseFromString(d.GetUtfString(2));
						Hits.Add(hit.damage);
					}
				});
			}

			public void Send(params object[] values)
			{
				SFSArray data = new SFSArray();
				foreach (object v in values)
				{
					if (v is int) data.AddInt((int)v); else if (v is bool) data.AddBool((bool)v); else if (v is string) data.AddUtfString((string)v); else data.AddFloat((float)v);
				}
				SFSObject message = new SFSObject();
				message.PutSFSArray("Game", data);
				Net.Send(new ObjectMessageRequest(Me.Myself.Id, message));
			}

			public void Tell(GameSetup.NPlayerDataType type, params float[] values)
			{
				Send(new object[] { (int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo, (int)type }.Concat(values.Cast<object>()).ToArray());
			}

			public bool Until(Func<bool> done, int frames = 1500) { return Host.RunUntil(() => { Net.Update(0f); return done(); }, frames); }

			// The rival's player in my program, put at a distance in front of mine.
			public Player Stand(float distance)
			{
				Player foe = PlayerManager.Instance.GetRecipient(Net.Myself.Id);
				foe.GetTransform().position = Self.GetTransform().position + Self.GetTransform().forward * distance;
				return foe;
			}
		}

		static TNetObject Me { get { return TNetManager.Instance().Connection; } }
		static Player Self { get { return GameApp.GetInstance().GetGameScene().GetPlayer(); } }
		static Halo_HudPopPanel Hud { get { return Host.Find("GameUI").GetComponent<Hola_GameUI>().m_hudPopPanel; } }

		// A profession set (its avatar at level 3 has both individual skills), the frag grenade in its skill slot.
		static EquipSet Profession(GameData data, int type)
		{
			data.BuyProfession((Profession.ProfessionType)type, 3, 0);
			EquipSet set = data.GetEquipSet(EquipSetSlot.Profession_First);
			set.Profession = new EquipElement2<Profession.ProfessionType>((Profession.ProfessionType)type, 3, 0);
			data.CurrentEquipSlot = EquipSetSlot.Profession_First;
			return set;
		}

		// A duel (open from level 8) from the hub's quick match with what equip puts on, until both players stand in the battle.
		static Rival Duel(Func<GameData, EquipSet> equip)
		{
			Run.Hub();
			GameData data = GameApp.GetInstance().GetGameData();
			typeof(GameData).GetField("m_Level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, 8u);
			EquipSet set = equip(data);
			Host.Frames(30);
			Host.Click("-", "Click_DouNiu");
			Assert.True(Run.Until("RoomUI") && Host.RunUntil(() => Me != null && Me.CurRoom != null));
			Rival rival = new Rival(Me.CurRoom.Id, set);
			Assert.True(rival.Until(() => GameSetup.Instance != null && GameSetup.Instance.GetBattleTime() > 0f));
			// its program spawns its player and tells its HP, as Player.Init does
			rival.Send((int)NetWorkMessageInfo.E_NetCMD.CMD_SpawnPlayer, false);
			rival.Tell(GameSetup.NPlayerDataType.E_HP, 500f, 100f);
			Assert.True(rival.Until(() => PlayerManager.Instance.GetRecipient(rival.Net.Myself.Id) != null && PlayerManager.Instance.GetRecipient(rival.Net.Myself.Id).GetHp() > 0));
			return rival;
		}

		static GameObject Spawned(string name) { return EngineHost.AllObjects.FirstOrDefault(o => o.name == name + "(Clone)"); }

		[Fact]
		public void CommonSkillsCastFromTheirHudSlotsAndWaitOutTheTablesCooldown()
		{
			Rival rival = Duel(data =>
			{
				data.BuySkill(Skill.enSkillType.Skill_FragGrenade); data.BuySkill(Skill.enSkillType.Skill_Portal);
				data.EquipSkill(Skill.enSkillType.Skill_FragGrenade, SkillSlot.First, EquipSetSlot.Normal);
				data.EquipSkill(Skill.enSkillType.Skill_Portal, SkillSlot.Second, EquipSetSlot.Normal);
				return data.GetEquipSet(EquipSetSlot.Normal);
			});
			Player me = Self;
			// The grenade: thrown at the throw clip's event, the state left when the clip ends, the fuse then blows it up.
			Host.Click("-", "Click_Skill1Button");
			Assert.Equal(me.THROWGRENADE_STATE, me.GetState());
			Assert.True(Hud.CheckInSkillCD(1));
			Assert.True(rival.Until(() => Spawned("FragGrenade") != null, 30));
			Assert.True(rival.Until(() => me.GetState() == me.IDLE_STATE && Spawned("FragGrenade") == null, 90));
			// Within the cool-down (15 s) the button does nothing; after it, it throws again.
			rival.Until(() => false, 300);
			Host.Click("-", "Click_Skill1Button");
			Assert.Equal(me.IDLE_STATE, me.GetState());
			Assert.True(rival.Until(() => !Hud.CheckInSkillCD(1), 160));
			Host.Click("-", "Click_Skill1Button");
			Assert.Equal(me.THROWGRENADE_STATE, me.GetState());

			// The portal pair: the second gate may follow at once, then the pair's cool-down; stepping into a gate sends
			// the player to the other one.
			Host.Click("-", "Click_Skill2Button");
			PortalScript first = Spawned("Portal").GetComponent<PortalScript>();
			me.GetTransform().position += new Vector3(8f, 0f, 0f);
			Assert.True(rival.Until(() => !Hud.CheckInSkillCD(2), 10));
			Host.Click("-", "Click_Skill2Button");
			PortalScript second = first.Partner;
			Assert.NotNull(second);
			Assert.Equal(20f, me.GetSkill(Skill.enSkillType.Skill_Portal).CDTimeInterval);
			Assert.True(Hud.CheckInSkillCD(2));
			me.GetTransform().position = first.transform.position;
			Assert.True(rival.Until(() => Vector3.Distance(me.GetTransform().position, second.transform.position) < 1f, 120));
		}

		[Fact]
		public void SnowmanTakesNoHitsWhileItLastsAndItsBurstHitsEnemiesLessWithDistance()
		{
			Rival rival = Duel(data =>
			{
				data.BuyAvatar(Avatar.AvatarType.Avatar_009);
				data.EquipAvatar(Avatar.AvatarType.Avatar_009, EquipSetSlot.Normal);
				return data.GetEquipSet(EquipSetSlot.Normal);
			});
			Player me = Self;
			rival.Stand(1.5f).GetTransform().position += Vector3.up;
			Host.Click("-", "Click_Skill2Button");
			Assert.Equal(me.SNOWMANSKILL_STATE, me.GetState());
			float hp = me.GetHp();
			WeaponHitInfo hit = new WeaponHitInfo { weaponCategory = WeaponCategory.Weapon_001, damage = 50f, shieldIgnore = true, hitRateAdd = 1f };
			rival.Send((int)NetWorkMessageInfo.E_NetCMD.CMD_SyncPlayerDataInfo, (int)GameSetup.NPlayerDataType.E_Hitted, hit.DataToString());
			rival.Until(() => false, 30);
			Assert.Equal(hp, me.GetHp());
			// It ends after 10 s: 120 at the centre (1 unit up), half of it at the 3 units' edge, so 90 at 1.5 units.
			Assert.False(rival.Until(() => me.GetState() != me.SNOWMANSKILL_STATE, 270));
			Assert.True(rival.Until(() => me.GetState() == me.IDLE_STATE, 60));
			Assert.True(rival.Until(() => rival.Hits.Count > 0, 60));
			Assert.Equal(new[] { 90f }, rival.Hits);
		}

		[Fact]
		public void HuntersMarkBuffsItsDamageForALifetimeAndItsStrafeHomesOnTheMarkedEnemy()
		{
			Rival rival = Duel(data => Profession(data, 9));
			Player me = Self;
			Player foe = rival.Stand(6f);
			Host.Click("-", "Click_Skill2Button");
			Assert.Equal(me.hunter_mask_state_, me.GetState());
			Assert.True(rival.Until(() => me.marked_player == foe, 60));
			float marked = Time.time;
			PlayerDamageBuffManager buffs = me.PlayerObject.GetComponent<PlayerDamageBuffManager>();
			Assert.Equal(0.2f, buffs.DamageBuffs.Single().buffValue);
			Assert.True(rival.Until(() => me.GetState() == me.IDLE_STATE, 30));
			// The arrows (one each 0.25 s for 2 s) turn toward the marked enemy wherever it goes.
			foe.GetTransform().position += new Vector3(5f, 0f, 0f);
			Host.Click("-", "Click_Skill3Button");
			Assert.Equal(me.hunter_strafe_state_, me.GetState());
			Assert.True(rival.Until(() => me.GetState() == me.IDLE_STATE, 90));
			Assert.True(rival.Until(() => rival.Hits.Count == 8, 60));
			Assert.All(rival.Hits, d => Assert.True(d >= 90f * 1.2f));
			// The buff lasts its 8 s.
			Assert.True(rival.Until(() => buffs.DamageBuffs.Count == 0, 300));
			Assert.InRange(Time.time - marked, 7.95f, 8.1f);
		}

		[Fact]
		public void MechanicSteersItsRobotWithTheHudStickAndItsStopButtonsBlowItUpOnEveryProgram()
		{
			Rival rival = Duel(data => Profession(data, 6));
			Player me = Self;
			Vector3 start = me.GetTransform().position;
			Host.Click("-", "Click_Skill2Button");
			GameObject robot = Spawned("SpiderRobot");
			Assert.Equal(robot.transform, GameApp.GetInstance().GetGameScene().GetCamera().Target);
			Vector3 placed = robot.transform.position;
			Host.Press("GameUI/m_hudPopPanel/m_moveJoyStick", true);
			Host.Drag("GameUI/m_hudPopPanel/m_moveJoyStick", new Vector2(0f, 60f));
			rival.Until(() => false, 45);
			Host.Press("GameUI/m_hudPopPanel/m_moveJoyStick", false);
			Assert.True(Vector3.Distance(robot.transform.position, placed) > 2f);
			Assert.Equal(start, me.GetTransform().position);
			// Stop button 1 blows it up next to the enemy (400, less with distance) and gives the player back its controls.
			Player foe = PlayerManager.Instance.GetRecipient(rival.Net.Myself.Id);
			foe.GetTransform().position = robot.transform.position + new Vector3(0f, 0f, 1f);
			Host.Click("-", "Click_SkillStopButton1");
			Assert.True(rival.Until(() => rival.Hits.Count == 1 && robot == null, 30));
			Assert.InRange(rival.Hits[0], 300f, 400f);
			Assert.True(rival.Until(() => !me.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01).Started, 5));
			Assert.NotNull(me.InputController);
			Assert.Equal(me.GetTransform(), GameApp.GetInstance().GetGameScene().GetCamera().Target);

			// The rival's robot, started and blown up by its program's messages.
			rival.Tell(GameSetup.NPlayerDataType.E_SkillStart, (float)Skill.enSkillType.MechanicalCraftsman_Skill01);
			Assert.True(rival.Until(() => Spawned("SpiderRobot") != null, 30));
			rival.Tell(GameSetup.NPlayerDataType.E_HandleSkillSlot, (float)Skill.ItemSkillSlot.Slot1);
			Assert.True(rival.Until(() => Spawned("SpiderRobot") == null, 30));
		}
	}
}
