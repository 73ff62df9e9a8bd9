using System.Linq;
using UnityEngine;

namespace Play
{
	// The battle's prefab content that the skills rely on without making it: the player on the player layer (the code moves it
	// between that and the dead layer) with its body, the clip events that the code waits on, the trigger colliders of the skill
	// objects that hit on contact.
	public static partial class Scenes
	{
		// "Prefab[/child]: clip=Method@time, ...": the clip (1 s long) calls the method on its object's scripts at that time.
		static readonly string[] ClipEvents =
		{
			"Player/Player: Throw01_HandGun_UpperBody=AnimEvent_ThrowGrenade@0.5, Skill_Protoss=AnimEvent_ProtossThrowEnergyShell@0.5, Skill02_Role026=AnimEvent_GingerManSkill01End@1",
			"SkillEffect/SpiderRobot: Skill=SkillAnimEnd@1",
			"SkillEffect/Portal/machine_013_m: machine_013_a_star=OnAnimationEvent@1, machine_013_a_end=OnAnimationEvent@1",
		};

		// "Prefab[/child][@x,y,z][*radius][+][: Script]": a trigger sphere (0.5 unless said) on the object (a child at that place);
		// "+": on a kinematic body, so that it meets plain colliders too (the hunter's mark flies into the body's hit box).
		// The ninja clone's knife reaches just inside the 2 units at which the clone stops to strike.
		static readonly string[] Triggers = { "SkillEffect/HunterMarkItem+", "SkillEffect/GhostPumpkin", "WeaponBullets/Bullet_Protoss",
			"SkillEffect/RemoteAircraftBullet", "SkillEffect/SniperCraft", "SkillEffect/Role21_Fenshen/Knife@0,1,1*0.45: NinjaFenshenKnifeScript" };

		static void MakeSkillPrefabs()
		{
			GameObject player = Resources.Load<GameObject>("Player/Player");
			player.layer = BrariVex.PhysicsLayer.PLAYER;
			// the body: its hit box (on the body layer, which rays aimed at players test) and its mesh
			GameObject body = player.transform.Find("Body").gameObject;
			body.layer = BrariVex.PhysicsLayer.PLAYER_BODY;
			BoxCollider box = body.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(0.8f, 1.8f, 0.6f);
			body.AddComponent<SkinnedMeshRenderer>();
			foreach (string entry in Triggers)
			{
				string[] parts = entry.Split(':'), radius = parts[0].TrimEnd('+').Split('*'), at = radius[0].Split('@'), path = at[0].Split(new[] { '/' }, 3);
				GameObject prefab = Resources.Load<GameObject>(path[0] + "/" + path[1]);
				GameObject go = path.Length > 2 ? prefab.transform.Find(path[2]).gameObject : prefab;
				if (at.Length > 1)
					go.transform.localPosition = Vector(at[1]);
				SphereCollider sphere = go.AddComponent<SphereCollider>();
				sphere.isTrigger = true;
				if (radius.Length > 1)
					sphere.radius = float.Parse(radius[1], System.Globalization.CultureInfo.InvariantCulture);
				if (parts[0].EndsWith("+"))
					go.AddComponent<Rigidbody>().isKinematic = true;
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
