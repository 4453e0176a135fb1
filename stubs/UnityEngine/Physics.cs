// Stand-in for Unity's physics types: colliders are axis-aligned boxes scaled by their transform; bodies move in
// x and y, and depth only keeps apart what doesn't overlap in z.
// Queries (Raycast, OverlapSphere) are here; the per-step simulation is in Simulation.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		[NonSerialized] public Vector3 velocity, angularVelocity;

		/// <summary>Pushes away from the position, fading to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			away.z = 0;
			float distance = away.magnitude;
			if (distance >= explosionRadius) return;
			Vector3 direction = distance > 0 ? away / distance : Vector3.up;
			velocity += direction * (explosionForce * (1 - distance / explosionRadius) / mass);
		}
	}

	public class Collider : Component
	{
		bool enabledSelf = true;
		public bool isTrigger;

		public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }

		/// <summary>The rigidbody on this object or the nearest parent that has one.</summary>
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.rigidbody;
					if (body != null) return body;
				}
				return null;
			}
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
				return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal bool Live { get { return !destroyed && enabledSelf && gameObject.activeSelf && gameObject.inScene; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Size(radius, height); } }
		internal static Vector3 Size(float radius, float height) { return new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius); }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		/// <summary>The other's velocity minus the receiver's.</summary>
		public Vector3 relativeVelocity { get; internal set; }
		/// <summary>Normals point from the other toward the receiver.</summary>
		public ContactPoint[] contacts { get; internal set; }
	}

	public class ControllerColliderHit
	{
		internal Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 moveDirection { get; internal set; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right;
	}

	public class FixedJoint : Joint { }
	public class HingeJoint : Joint { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(long, long)> ignored = new HashSet<(long, long)>();

		internal static (long, long) Pair(Collider a, Collider b) { return a.serial < b.serial ? (a.serial, b.serial) : (b.serial, a.serial); }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { ignored.Add(Pair(collider1, collider2)); }

		internal static List<Collider> Colliders()
		{
			var all = new List<Collider>();
			foreach (GameObject go in Host.objects)
				foreach (Component c in go.components)
					if (c is Collider col && col.Live) all.Add(col);
			return all;
		}

		/// <summary>Every enabled collider whose box comes within the radius of the position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().FindAll(c =>
			{
				Bounds b = c.bounds;
				float dx = Math.Max(Math.Abs(position.x - b.center.x) - b.extents.x, 0);
				float dy = Math.Max(Math.Abs(position.y - b.center.y) - b.extents.y, 0);
				float dz = Math.Max(Math.Abs(position.z - b.center.z) - b.extents.z, 0);
				return dx * dx + dy * dy + dz * dz <= radius * radius;
			}).ToArray();
		}

		/// <summary>A ray along +z hits the nearest collider (lowest z) whose box holds its x and y.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				float front = b.min.z;
				if (Math.Abs(ray.origin.x - b.center.x) <= b.extents.x && Math.Abs(ray.origin.y - b.center.y) <= b.extents.y && front < best)
				{
					best = front;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
