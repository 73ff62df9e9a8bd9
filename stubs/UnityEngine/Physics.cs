// Stand-in for the Unity engine's Physics queries, RaycastHit, LayerMask and Collision: ray, sphere and overlap tests computed against the colliders in the scene, and trigger contacts after each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Vector3 m_point;
		internal Vector3 m_normal;
		internal float m_distance;
		internal Collider m_collider;

		public Vector3 point { get { return m_point; } set { m_point = value; } }
		public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
		public float distance { get { return m_distance; } set { m_distance = value; } }
		public Collider collider { get { return m_collider; } }
		public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_collider != null ? m_collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;
		const float kHitEpsilon = 1E-04f;
		const int kMaxSteps = 512;

		static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get { return s_gravity; } set { s_gravity = value; } }

		// Enabled colliders on active objects whose layer is in the mask.
		internal static List<Collider> Candidates(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					list.Add(c);
			}
			return list;
		}

		// Sphere tracing of a sphere (radius 0 = a ray) against one collider. A collider that already holds the start is not reported.
		internal static bool Cast(Collider c, Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero || c.Distance(origin) - radius <= 0f)
				return false;
			Bounds b = c.bounds;
			b.Expand(radius * 2f + kHitEpsilon * 4f);
			float enter;
			if (!b.IntersectRay(new Ray(origin, dir), out enter) || enter > maxDistance)
				return false;
			float limit = Math.Min(maxDistance, enter + b.size.magnitude);
			float t = enter;
			// Unlike Unity, which finds the exact surface, the hit is wherever the traced distance
			// drops below 1E-04, and the normal comes from finite differences, so both are
			// approximate; after 512 steps without reaching that distance, the collider counts as
			// missed.
			for (int i = 0; i < kMaxSteps && t <= limit; i++)
			{
				Vector3 p = origin + dir * t;
				float d = c.Distance(p) - radius;
				if (d < kHitEpsilon)
				{
					Vector3 n = Gradient(c, p);
					hit.m_distance = t;
					hit.m_normal = n;
					hit.m_point = p - n * (d + radius);
					hit.m_collider = c;
					return true;
				}
				t += d;
			}
			return false;
		}

		// Distance a capsule (segment a-b, radius r) can travel along dir before touching c.
		internal static float SweepSegment(Collider c, Vector3 a, Vector3 b, float r, Vector3 dir, float maxDistance)
		{
			float t = 0f;
			for (int i = 0; i < kMaxSteps && t <= maxDistance; i++)
			{
				float d = float.PositiveInfinity;
				for (int k = 0; k <= 4; k++)
					d = Math.Min(d, c.Distance(Vector3.Lerp(a, b, k / 4f) + dir * t) - r);
				if (d < kHitEpsilon)
					return t;
				t += d;
			}
			return float.PositiveInfinity;
		}

		static Vector3 Gradient(Collider c, Vector3 p)
		{
			const float h = 1E-03f;
			Vector3 g = new Vector3(
				c.Distance(p + new Vector3(h, 0f, 0f)) - c.Distance(p - new Vector3(h, 0f, 0f)),
				c.Distance(p + new Vector3(0f, h, 0f)) - c.Distance(p - new Vector3(0f, h, 0f)),
				c.Distance(p + new Vector3(0f, 0f, h)) - c.Distance(p - new Vector3(0f, 0f, h)));
			return g.normalized;
		}

		static bool Closest(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in Candidates(layerMask))
			{
				RaycastHit h;
				if (Cast(c, origin, direction, radius, maxDistance, out h) && (!found || h.distance < hit.distance))
				{
					hit = h;
					found = true;
				}
			}
			return found;
		}

		static RaycastHit[] All(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Candidates(layerMask))
			{
				RaycastHit h;
				if (Cast(c, origin, direction, radius, maxDistance, out h))
					hits.Add(h);
				else if (radius > 0f && c.Distance(origin) - radius <= 0f)
				{
					// Unity reports a collider that already overlaps the sphere at the start with
					// a zero point. This stub puts the point at the origin instead. The distance
					// stays 0 and the normal points against the sweep, as in Unity.
					h.m_point = origin;
					h.m_normal = -direction.normalized;
					h.m_collider = c;
					hits.Add(h);
				}
			}
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Closest(origin, direction, 0f, maxDistance, layerMask, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Closest(origin, direction, 0f, maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Closest(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hit);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Closest(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return All(ray.origin, ray.direction, 0f, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return All(origin, direction, 0f, maxDistance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Closest(start, end - start, 0f, (end - start).magnitude, layerMask, out hit);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Closest(start, end - start, 0f, (end - start).magnitude, layerMask, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Closest(ray.origin, ray.direction, radius, maxDistance, layerMask, out hit);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Closest(ray.origin, ray.direction, radius, maxDistance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Closest(origin, direction, radius, maxDistance, layerMask, out hitInfo);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return All(ray.origin, ray.direction, radius, maxDistance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return All(origin, direction, radius, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Candidates(layerMask).FindAll(c => c.Distance(position) <= radius).ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}

		static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// After each fixed step: a trigger and another collider that begin to overlap, one of them on a body (a Rigidbody or a
		// CharacterController), send OnTriggerEnter(other collider) to each side's object (and its body's object).
		internal static void SendTriggers()
		{
			List<Collider> all = Candidates(AllLayers);
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !(OnBody(a) || OnBody(b)) || !a.bounds.Intersects(b.bounds) || !Overlap(a, b))
						continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					touching.Add(pair);
					if (!s_touching.Contains(pair))
						entered.Add(pair);
				}
			// Unity also sends OnTriggerStay and OnTriggerExit, but this stub sends only
			// OnTriggerEnter. A pair that stops overlapping just drops out of s_touching, so it
			// can raise OnTriggerEnter again when it overlaps once more.
			s_touching = touching;
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				TriggerEnter(pair.Key, pair.Value);
				TriggerEnter(pair.Value, pair.Key);
			}
		}

		static bool OnBody(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

		static void TriggerEnter(Collider c, Collider other)
		{
			if (!Object.Alive(c) || !Object.Alive(other))
				return;
			c.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject && Object.Alive(body))
				body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		}

		// Two shapes overlap when alternating projections onto each reach a point inside both.
		static bool Overlap(Collider a, Collider b)
		{
			Vector3 p = a.bounds.center;
			for (int i = 0; i < 16; i++)
			{
				float db = b.Distance(p);
				if (float.IsInfinity(db))
					return false;
				if (db > 0f)
					p -= Gradient(b, p) * db;
				float da = a.Distance(p);
				if (da <= 1E-03f && b.Distance(p) <= 1E-03f)
					return true;
				if (da > 0f)
					p -= Gradient(a, p) * da;
			}
			return false;
		}
	}

	// Layer names: the engine's built-in ones; the project's own layers are entered by the host (the project settings are not in src).
	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
		int m_mask;

		public int value { get { return m_mask; } set { m_mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_mask = intVal; return m; }

		public static void SetLayerName(int layer, string name) { s_names[layer] = name ?? ""; }

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] : ""; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return Array.IndexOf(s_names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l != -1)
					mask |= 1 << l;
			}
			return mask;
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_point;
		internal Vector3 m_normal;
		internal Collider m_thisCollider;
		internal Collider m_otherCollider;

		public Vector3 point { get { return m_point; } }
		public Vector3 normal { get { return m_normal; } }
		public Collider thisCollider { get { return m_thisCollider; } }
		public Collider otherCollider { get { return m_otherCollider; } }
	}

	// What OnCollisionEnter receives: the other collider and the contact points.
	public class Collision
	{
		internal Collider m_collider;
		internal ContactPoint[] m_contacts = new ContactPoint[0];
		internal Vector3 m_relativeVelocity;

		internal Collision(Collider other, ContactPoint[] contacts, Vector3 relativeVelocity)
		{
			m_collider = other;
			m_contacts = contacts ?? new ContactPoint[0];
			m_relativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_collider; } }
		public GameObject gameObject { get { return m_collider != null ? m_collider.gameObject : null; } }
		public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_collider != null ? m_collider.attachedRigidbody : null; } }
		public ContactPoint[] contacts { get { return m_contacts; } }
		public Vector3 relativeVelocity { get { return m_relativeVelocity; } }
	}
}
