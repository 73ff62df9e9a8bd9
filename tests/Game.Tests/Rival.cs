using System;
using System.Collections.Generic;
using System.Linq;
using BrariVex;
using Play;
using TNetSdk;
using UnityEngine;
using Xunit;
using Cmd = NetWorkMessageInfo.E_NetCMD;
using Data = GameSetup.NPlayerDataType;

namespace Game.Tests
{
	// The other player: a second room connection doing what the other player's program would (it joins my room with its
	// player info and sends the battle's messages as GameSetup does), keeping what it gets.
	public sealed class Rival
	{
		public readonly TNetObject Net = new TNetObject();
		public readonly List<int> Locks = new List<int>();
		public readonly List<int> Created = new List<int>();
		readonly List<SFSObject> got = new List<SFSObject>();

		static TNetObject Me { get { return TNetManager.Instance().Connection; } }

		public Rival()
		{
			Net.AddEventListener(TNetEventRoom.LOCK_STH, e => Locks.Add((int)e.data["result"]));
			Net.AddEventListener(TNetEventRoom.ROOM_CREATION, e => Created.Add((ushort)e.data["roomId"]));
			Net.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, e => { if (((TNetUser)e.data["user"]).Id != Net.Myself.Id) got.Add((SFSObject)e.data["message"]); });
			Net.Connect("127.0.0.1", Servers.RoomPort);
			Assert.True(Run.Wait(() => { Net.Update(0f); return Net.IsContected(); }));
			Net.Send(new LoginRequest("Rival[Ma!cA@d#dres]1"));
			Assert.True(Run.Wait(() => { Net.Update(0f); return Net.Myself != null; }));
		}

		public Rival(int roomId) : this() { Enter(roomId); }

		// Joins the room and shows itself with the program's player info (my equip set unless another is given).
		public void Enter(int roomId, string equipSet = null)
		{
			Net.Send(new JoinRoomRequest(roomId, string.Empty));
			SFSObject info = new SFSObject();
			info.PutUtfString("DeviceID", "rival");
			info.PutInt("Level", 8);
			info.PutInt("BP", 0);
			info.PutUtfString("EquipSet", equipSet ?? GameApp.GetInstance().GetGameData().GetEquipSet(EquipSetSlot.Normal).DataToString());
			Net.Send(new SetUserVariableRequest(TNetUserVarType.E_PlayerInfo, info));
		}

		public Rival Begun() { Assert.True(Until(() => GameSetup.Instance != null && GameSetup.Instance.GetBattleTime() > 0f)); return this; }

		// As GameSetup sends: to the room, or (to) to one player.
		public void Send(Cmd cmd, int second, Action<SFSArray> values = null, Action<SFSObject> more = null, int to = -1)
		{
			SFSArray game = new SFSArray();
			game.AddInt((int)cmd);
			game.AddInt(second);
			values?.Invoke(game);
			SFSObject message = new SFSObject();
			message.PutSFSArray("Game", game);
			more?.Invoke(message);
			Net.Send(to < 0 ? new BroadcastMessageRequest(message) : (TNetRequest)new ObjectMessageRequest(to, message));
		}

		// Its player data for me (GameSetup.ReqSyncPlayerInfo*).
		public void Tell(Data type, Action<SFSArray> values) { Send(Cmd.CMD_SyncPlayerDataInfo, (int)type, values, null, Me.Myself.Id); }

		public void Hit(float damage, bool shieldIgnore = false)
		{
			WeaponHitInfo hit = new WeaponHitInfo { weaponCategory = WeaponCategory.Weapon_001, damage = damage, shieldIgnore = shieldIgnore, hitRateAdd = 1f };
			Tell(Data.E_Hitted, d => d.AddUtfString(hit.DataToString()));
		}

		public void Kill() { Hit(1e5f, true); }

		public void Spawn() { SFSObject m = new SFSObject(); SFSArray a = new SFSArray(); a.AddInt((int)Cmd.CMD_SpawnPlayer); a.AddBool(true); m.PutSFSArray("Game", a); Net.Send(new BroadcastMessageRequest(m)); }

		public void MoveTo(Vector3 p)
		{
			NetworkTransform nt = new NetworkTransform { Position = p, Rotation = Quaternion.identity, TimeStamp = Net.TimeManager.NetworkTime };
			Send(Cmd.CMD_SyncTransform, -1, null, m => { m.PutSFSArray("trans", nt.ToSFSArray()); m.PutFloat("PlayerPitchAngle", 0f);
				m.PutFloatArray("PlayerAimTargetPos", new float[3]); m.PutFloatArray("PlayerAimUpBodyLookPos", new float[3]); });
		}

		// The last message of mine with that command (and data type or target).
		public ISFSArray Last(Cmd cmd, int second, string key = "Game")
		{
			return got.FindLast(o => o.ContainsKey("Game") && o.GetSFSArray("Game").Cast<object>().Take(2).SequenceEqual(new object[] { (int)cmd, second }))?.GetSFSArray(key);
		}

		public SFSObject Room(TNetRoomVarType v) { return Net.CurRoom.GetVariable(v); }

		public bool Until(Func<bool> done, int frames = 1500) { return Host.RunUntil(() => { Net.Update(0f); return done(); }, frames); }
	}
}
