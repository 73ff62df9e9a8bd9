using System.Linq;
using UnityEngine;

namespace Play
{
	// The battle's prefab content that the skills rely on without making it: the player on the player layer (the code moves it
	// between that and the dead layer), the clip events that the code waits on, the trigger colliders of the skill objects that
	// hit on contact.
	public static partial class Scenes
	{
		// "Prefab[/child]: clip=Method@time, ...": the clip (1 s long) calls the method on its object's scripts at that time.
		static readonly string[] ClipEvents =
		{
			"Player/Player: Throw01_HandGun_UpperBody=AnimEvent_ThrowGrenade@0.5, Skill_Protoss=AnimEvent_ProtossThrowEnergyShell@0.5, Skill02_Role026=AnimEvent_GingerManSkill01End@1",
			"SkillEffect/SpiderRobot: Skill=SkillAnimEnd@1",
			"SkillEffect/Portal/machine_013_m: machine_013_a_star=OnAnimationEvent@1, machine_013_a_end=OnAnimationEvent@1",
		};

		// "Prefab[/child][: Script]": a trigger sphere (0.5) on the object.
		static readonly string[] Triggers = { "SkillEffect/HunterMarkItem", "SkillEffect/GhostPumpkin", "WeaponBullets/Bullet_Protoss",
			"SkillEffect/RemoteAircraftBullet", "SkillEffect/SniperCraft", "SkillEffect/Role21_Fenshen/Knife: NinjaFenshenKnifeScript" };

		static void MakeSkillPrefabs()
		{
			Resources.Load<GameObject>("Player/Player").layer = BrariVex.PhysicsLayer.PLAYER;
			foreach (string entry in Triggers)
			{
				string[] parts = entry.Split(':'), path = parts[0].Split(new[] { '/' }, 3);
				GameObject prefab = Resources.Load<GameObject>(path[0] + "/" + path[1]);
				GameObject go = path.Length > 2 ? prefab.transform.Find(path[2]).gameObject : prefab;
				go.AddComponent<SphereCollider>().isTrigger = true;
				if (parts.Length > 1)
					go.AddComponent(FindType(parts[1].Trim()));
			}
			foreach (string entry in ClipEvents)
			{
				string[] parts = entry.Split(':'), path = parts[0].Split(new[] { '/' }, 3);
				GameObject prefab = Resources.Load<GameObject>(path[0] + "/" + path[1]);
				Animation anim = (path.Length > 2 ? prefab.transform.Find(path[2]).gameObject : prefab).GetComponent<Animation>();
				foreach (string[] clipEvent in parts[1].Split(',').Select(c => c.Trim().Split('=', '@')))
				{
					AnimationClip clip = new AnimationClip { name = clipEvent[0] };
					clip.AddEvent(new AnimationEvent { functionName = clipEvent[1], time = float.Parse(clipEvent[2], System.Globalization.CultureInfo.InvariantCulture) });
					anim.AddClip(clip, clipEvent[0]);
				}
			}
		}
	}
}
