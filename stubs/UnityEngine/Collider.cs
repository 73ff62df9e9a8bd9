// Stand-in for the Unity engine's colliders (Box, Sphere, Capsule, Mesh, CharacterController) and Rigidbody: real shapes in world space, queried through distance fields.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null; } }

		// World axis-aligned box around the shape.
		public Bounds bounds
		{
			get
			{
				Vector3 c, h;
				Quaternion r;
				if (!GetBox(out c, out r, out h))
					return new Bounds(transform.position, Vector3.zero);
				Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
				Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(c, ext * 2f);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Physics.Cast(this, ray.origin, ray.direction, 0f, maxDistance, out hitInfo);
		}

		// Box that encloses the shape: world center, rotation, half extents.
		internal virtual bool GetBox(out Vector3 center, out Quaternion rotation, out Vector3 halfExtents)
		{
			center = transform.position;
			rotation = transform.rotation;
			halfExtents = Vector3.zero;
			return false;
		}

		// Signed distance from a world point to the shape (negative inside).
		internal virtual float Distance(Vector3 p) { return float.PositiveInfinity; }

		internal Vector3 WorldCenter(Vector3 localCenter)
		{
			Transform t = transform;
			return t.position + t.rotation * Vector3.Scale(localCenter, t.lossyScale);
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

		internal static float BoxDistance(Vector3 p, Vector3 center, Quaternion rotation, Vector3 half)
		{
			Vector3 q = Abs(Quaternion.Inverse(rotation) * (p - center)) - half;
			Vector3 outside = Vector3.Max(q, Vector3.zero);
			return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0f);
		}

		internal static float SegmentDistance(Vector3 p, Vector3 a, Vector3 b, float radius)
		{
			Vector3 pa = p - a, ba = b - a;
			float len = Vector3.Dot(ba, ba);
			float h = len > 0f ? Mathf.Clamp01(Vector3.Dot(pa, ba) / len) : 0f;
			return (pa - ba * h).magnitude - radius;
		}

		// A capsule along the local axis `direction` (0 x, 1 y, 2 z): world end points and radius.
		internal void Capsule(Vector3 localCenter, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = Abs(transform.lossyScale);
			float axisScale = s[direction];
			r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
			float half = Math.Max(0f, height * axisScale * 0.5f - r);
			Vector3 axis = Vector3.zero;
			axis[direction] = 1f;
			axis = transform.rotation * axis;
			Vector3 c = WorldCenter(localCenter);
			a = c - axis * half;
			b = c + axis * half;
		}

		internal bool CapsuleBox(Vector3 localCenter, float radius, float height, int direction, out Vector3 center, out Quaternion rotation, out Vector3 halfExtents)
		{
			Vector3 a, b;
			float r;
			Capsule(localCenter, radius, height, direction, out a, out b, out r);
			center = (a + b) * 0.5f;
			rotation = Quaternion.identity;
			halfExtents = Abs(b - a) * 0.5f + new Vector3(r, r, r);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool GetBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
		{
			c = WorldCenter(center);
			rotation = transform.rotation;
			halfExtents = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
			return true;
		}

		internal override float Distance(Vector3 p)
		{
			Vector3 c, h;
			Quaternion r;
			GetBox(out c, out r, out h);
			return BoxDistance(p, c, r, h);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		float WorldRadius() { Vector3 s = Abs(transform.lossyScale); return radius * Math.Max(s.x, Math.Max(s.y, s.z)); }

		internal override bool GetBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
		{
			float r = WorldRadius();
			c = WorldCenter(center);
			rotation = Quaternion.identity;
			halfExtents = new Vector3(r, r, r);
			return true;
		}

		internal override float Distance(Vector3 p) { return (p - WorldCenter(center)).magnitude - WorldRadius(); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override bool GetBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
		{
			return CapsuleBox(center, radius, height, direction, out c, out rotation, out halfExtents);
		}

		internal override float Distance(Vector3 p)
		{
			Vector3 a, b;
			float r;
			Capsule(center, radius, height, direction, out a, out b, out r);
			return SegmentDistance(p, a, b, r);
		}
	}

	// No vertices are kept: the mesh is taken as its unit bounds (a primitive's size), scaled by the transform.
	public class MeshCollider : Collider
	{
		/// <summary>
		/// convex changes nothing in this stub; in Unity it chooses between the mesh's convex hull
		/// and its exact triangles.
		/// </summary>
		public bool convex { get; set; }

		internal override bool GetBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
		{
			c = transform.position;
			rotation = transform.rotation;
			halfExtents = Abs(transform.lossyScale) * 0.5f;
			return true;
		}

		internal override float Distance(Vector3 p)
		{
			Vector3 c, h;
			Quaternion r;
			GetBox(out c, out r, out h);
			return BoxDistance(p, c, r, h);
		}
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	// A capsule standing along y; Move sweeps it against the other solid colliders (not its own object's hit boxes) and stops at the first contact.
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public float skinWidth = 0.08f;
		public float stepOffset = 0.3f;
		public float slopeLimit = 45f;
		bool m_grounded;
		Vector3 m_velocity;
		CollisionFlags m_flags;

		public bool isGrounded { get { return m_grounded; } }
		public Vector3 velocity { get { return m_velocity; } }
		public CollisionFlags collisionFlags { get { return m_flags; } }

		internal override bool GetBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
		{
			return CapsuleBox(center, radius, height, 1, out c, out rotation, out halfExtents);
		}

		internal override float Distance(Vector3 p)
		{
			Vector3 a, b;
			float r;
			Capsule(center, radius, height, 1, out a, out b, out r);
			return SegmentDistance(p, a, b, r);
		}

		/// <summary>
		/// Unlike Unity's controller, which slides along what it meets and climbs steps and slopes
		/// within stepOffset and slopeLimit, this stub moves the horizontal part and then the
		/// vertical part, each stopping at the first contact without sliding, and never reads
		/// stepOffset or slopeLimit.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			Vector3 start = t.position;
			m_flags = CollisionFlags.None;
			Vector3 flat = new Vector3(motion.x, 0f, motion.z);
			if (Sweep(flat))
				m_flags |= CollisionFlags.Sides;
			if (motion.y != 0f && Sweep(new Vector3(0f, motion.y, 0f)))
				m_flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
			m_grounded = (m_flags & CollisionFlags.Below) != 0;
			float dt = Time.deltaTime;
			m_velocity = dt > 0f ? (t.position - start) / dt : Vector3.zero;
			return m_flags;
		}

		public bool SimpleMove(Vector3 speed)
		{
			Move((new Vector3(speed.x, 0f, speed.z) + Physics.gravity) * Time.deltaTime);
			return m_grounded;
		}

		// Moves the transform along `motion` up to the first solid collider; true when one was met.
		bool Sweep(Vector3 motion)
		{
			float length = motion.magnitude;
			if (length <= 0f)
				return false;
			Vector3 dir = motion / length;
			Vector3 a, b;
			float r;
			Capsule(center, radius, height, 1, out a, out b, out r);
			float best = float.PositiveInfinity;
			foreach (Collider c in Physics.Candidates(Physics.AllLayers))
			{
				if (c.transform.IsChildOf(transform) || c.isTrigger)
					continue;
				float d = Physics.SweepSegment(c, a, b, r, dir, length + skinWidth);
				if (d < best)
					best = d;
			}
			bool hit = best <= length + skinWidth;
			float move = hit ? Math.Max(0f, Math.Min(length, best - skinWidth)) : length;
			transform.position += dir * move;
			return hit;
		}
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	// Keeps velocity and applies forces to it; moving the body is left to the frame loop (nothing integrates here).
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		/// <summary>
		/// The change lands on velocity at once here, and AddTorque likewise changes
		/// angularVelocity at once; Unity applies forces during the next physics step, so velocity
		/// read straight after the call is still unchanged there.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			if (isKinematic)
				return Vector3.zero;
			switch (mode)
			{
				case ForceMode.Impulse: return f / mass;
				case ForceMode.VelocityChange: return f;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				default: return f / mass * Time.fixedDeltaTime;
			}
		}
	}
}
