// Stand-in for the Unity engine's physics and navigation (UnityEngine): trigger overlaps of spheres
// and boxes, velocities that move their objects, and agents that walk straight to their destination.
// No gravity and no collision response.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Collision { }

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool Overlaps(Collider other)
		{
			SphereCollider a = this as SphereCollider, b = other as SphereCollider;
			if (a != null && b != null)
			{
				float r = a.WorldRadius + b.WorldRadius;
				return (a.WorldCenter - b.WorldCenter).sqrMagnitude <= r * r;
			}
			if (a != null || b != null)
			{
				SphereCollider s = a ?? b;
				Bounds box = (a != null ? other : this).bounds;
				Vector3 c = s.WorldCenter, min = box.min, max = box.max;
				Vector3 nearest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
				return (nearest - c).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
			}
			return bounds.Intersects(other.bounds);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal Vector3 WorldCenter { get { return transform.position + transform.rotation * Scale(center, transform.lossyScale); } }
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (2 * WorldRadius)); } }

		internal static Vector3 Scale(Vector3 v, Vector3 s) { return new Vector3(v.x * s.x, v.y * s.y, v.z * s.z); }
	}

	/// <summary>An axis-aligned box: the object's rotation is not applied to it.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 worldSize = SphereCollider.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.position + transform.rotation * SphereCollider.Scale(center, s), worldSize);
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) return v;
			if (mode == ForceMode.Impulse) return v / mass;
			if (mode == ForceMode.Acceleration) return v * Time.deltaTime;
			return v * Time.deltaTime / mass;
		}
	}

	/// <summary>Walks on the ground plane straight towards its destination at speed units a second.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		/// <summary>
		/// Move ignores acceleration and stoppingDistance here: the agent is at full speed at once
		/// and walks all the way onto the destination. Unity's agent speeds up by acceleration and
		/// halts within stoppingDistance.
		/// </summary>
		public float acceleration = 8;
		public float stoppingDistance;
		Vector3? destination;
		bool stopped;

		public float remainingDistance
		{
			get
			{
				if (!destination.HasValue) return 0;
				Vector3 d = destination.Value - transform.position;
				return new Vector2(d.x, d.z).magnitude;
			}
		}

		/// <summary>
		/// Always stores the target and returns true here, with no path search, while Unity's
		/// returns false when no path can be requested.
		/// </summary>
		public bool SetDestination(Vector3 target) { destination = target; return true; }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		internal void Move(float dt)
		{
			if (!enabled || stopped || !destination.HasValue) return;
			Vector3 d = destination.Value - transform.position;
			Vector3 flat = new Vector3(d.x, 0, d.z);
			float step = speed * dt;
			if (flat.magnitude <= step) { transform.position += flat; return; }
			transform.position += flat.normalized * step;
			transform.LookAt(transform.position + flat);
		}
	}
}
