// Stand-in for Unity's physics simulation, kept plain: boxes in x and y, no rotation dynamics, no broad phase.
// Bodies fall, sweep along x then y and stop at what is in the way, bounce a little and slide to an exact stop;
// joints hold bodies linked to the world or to a kinematic body, and free bodies they link move as one without
// colliding; controllers move and report hits (the move that ends within the skin of one too); triggers
// report enter and stay to both sides.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		[field: NonSerialized] public bool isGrounded { get; internal set; }
		[field: NonSerialized] public Vector3 velocity { get; internal set; }

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return CapsuleCollider.Size(radius, height); } }

		/// <summary>Moves, stopping at solid colliders (other controllers too), and sends OnControllerColliderHit for each.</summary>
		public void Move(Vector3 motion) { Physics.MoveController(this, motion); }
	}

	public static partial class Physics
	{
		const float bounce = 0.3f, friction = 0.5f, skin = 0.01f;
		static HashSet<(long, long)> touching = new HashSet<(long, long)>(), triggering = new HashSet<(long, long)>(), joined = new HashSet<(long, long)>();

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			ignored.Clear();
			joined.Clear();
			touching.Clear();
			triggering.Clear();
		}

		static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : v.y; }
		static Vector3 Unit(int axis, float length) { return axis == 0 ? new Vector3(length, 0, 0) : new Vector3(0, length, 0); }
		/// <summary>Colliders apart in depth (a camera's screen buttons and the world) never meet, nor do bodies a joint links.</summary>
		static bool Ignored(Collider a, Collider b)
		{
			return a.gameObject == b.gameObject || ignored.Contains(Pair(a, b)) || joined.Contains(Pair(a, b)) || !DepthOverlap(a.bounds, b.bounds);
		}

		static bool DepthOverlap(Bounds a, Bounds b) { return Math.Abs(a.center.z - b.center.z) < a.extents.z + b.extents.z; }

		static Vector3 Velocity(Collider c)
		{
			if (c is CharacterController cc) return cc.velocity;
			Rigidbody body = c.attachedRigidbody;
			return body != null ? body.velocity : Vector3.zero;
		}

		/// <summary>How far box a can go along the axis (in the direction of delta) before touching b; MaxValue if b isn't in the way.</summary>
		static float Room(Bounds a, Bounds b, int axis, float delta)
		{
			int other = 1 - axis;
			if (Math.Abs(Axis(a.center, other) - Axis(b.center, other)) >= Axis(a.extents, other) + Axis(b.extents, other) - skin) return float.MaxValue;
			float gap = delta > 0 ? Axis(b.min, axis) - Axis(a.max, axis) : Axis(a.min, axis) - Axis(b.max, axis);
			return gap < -skin ? float.MaxValue : gap < skin ? 0 : gap;
		}

		/// <summary>Moves the object along one axis up to what is in the way; the colliders it stops at, or ends within reach of, go into blockers.</summary>
		static void Sweep(Transform mover, List<Collider> own, List<Collider> others, int axis, float delta, List<Collider> blockers, float reach = 0)
		{
			if (delta == 0) return;
			float allowed = Math.Abs(delta);
			var rooms = new List<(Collider, float)>();
			foreach (Collider o in others)
			{
				float room = float.MaxValue;
				foreach (Collider c in own)
					if (!Ignored(c, o)) room = Math.Min(room, Room(c.bounds, o.bounds, axis, delta));
				if (room <= allowed + reach)
				{
					allowed = Math.Min(allowed, room);
					rooms.Add((o, room));
				}
			}
			foreach (var (o, room) in rooms)
				if (room <= allowed + Math.Max(reach, 1e-4f)) blockers.Add(o);
			mover.position += Unit(axis, Math.Sign(delta) * allowed);
		}

		/// <summary>Pushes the object out of solid colliders it already overlaps, the shortest way.</summary>
		static void Depenetrate(Transform mover, List<Collider> own, List<Collider> others)
		{
			foreach (Collider o in others)
				foreach (Collider c in own)
				{
					if (Ignored(c, o)) continue;
					Bounds a = c.bounds, b = o.bounds;
					Vector3 d = a.center - b.center;
					float px = a.extents.x + b.extents.x - Math.Abs(d.x), py = a.extents.y + b.extents.y - Math.Abs(d.y);
					if (px > skin && py > skin)
						mover.position += px < py ? Unit(0, d.x < 0 ? -px : px) : Unit(1, d.y < 0 ? -py : py);
				}
		}

		static List<Collider> Solids(GameObject go)
		{
			var own = new List<Collider>();
			foreach (Collider c in go.GetComponents<Collider>())
				if (c.Live && !c.isTrigger) own.Add(c);
			return own;
		}

		internal static void MoveController(CharacterController cc, Vector3 motion)
		{
			Transform t = cc.transform;
			Vector3 start = t.position;
			var own = new List<Collider> { cc };
			List<Collider> others = Colliders().FindAll(o => !o.isTrigger && o.gameObject != cc.gameObject);
			Depenetrate(t, own, others.FindAll(o => !(o is CharacterController)));
			var hits = new List<Collider>();
			bool grounded = false;
			for (int axis = 0; axis < 2; axis++)
			{
				int before = hits.Count;
				Sweep(t, own, others, axis, Axis(motion, axis), hits, skin);
				grounded |= axis == 1 && motion.y < 0 && hits.Count > before;
			}
			cc.isGrounded = grounded;
			float dt = Time.deltaTime;
			cc.velocity = dt > 0 ? (t.position - start) / dt : Vector3.zero;
			foreach (Collider h in hits)
				if (h && cc && !cc.destroyed)
					cc.gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = h, moveDirection = motion.normalized }, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Bodies held in place: kinematic ones and those linked through joints to the world or to a held body; the links between bodies go into links.</summary>
		static HashSet<Rigidbody> Held(List<Rigidbody> bodies, List<(Rigidbody, Rigidbody)> links)
		{
			var held = new HashSet<Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Rigidbody b in bodies)
			{
				if (b.isKinematic) held.Add(b);
				foreach (Joint j in b.gameObject.GetComponents<Joint>())
				{
					if (ReferenceEquals(j.connectedBody, null)) held.Add(b);
					else if (j.connectedBody) links.Add((b, j.connectedBody));
				}
			}
			for (bool grew = true; grew;)
			{
				grew = false;
				foreach (var (a, b) in links)
					if (held.Contains(a) != held.Contains(b))
					{
						held.Add(a);
						held.Add(b);
						grew = true;
					}
			}
			return held;
		}

		/// <summary>Free bodies joints link move as one: they don't collide, and linked pairs share their momentum until the group moves alike.</summary>
		static void MoveJoinedAsOne(List<(Rigidbody, Rigidbody)> links, HashSet<Rigidbody> held)
		{
			// Held leaves both bodies of a link held or both free.
			List<(Rigidbody, Rigidbody)> pairs = links.FindAll(link => !held.Contains(link.Item1));
			joined.Clear();
			foreach (var (b, o) in pairs)
				foreach (Collider c in Solids(b.gameObject))
					foreach (Collider d in Solids(o.gameObject)) joined.Add(Pair(c, d));
			for (int pass = 0; pass < 10; pass++)
				foreach (var (b, o) in pairs)
					b.velocity = o.velocity = (b.velocity * b.mass + o.velocity * o.mass) / (b.mass + o.mass);
		}

		internal static void Step(float dt)
		{
			List<Collider> all = Colliders();
			List<Collider> solids = all.FindAll(c => !c.isTrigger);
			var bodies = new List<Rigidbody>();
			foreach (GameObject go in Host.objects.ToArray())
			{
				Rigidbody b = go.activeSelf ? go.rigidbody : null;
				if (b != null) bodies.Add(b);
			}
			var links = new List<(Rigidbody, Rigidbody)>();
			HashSet<Rigidbody> held = Held(bodies, links);
			MoveJoinedAsOne(links, held);
			float g = gravity.magnitude, restSpeed = Math.Max(2 * g * dt, 1e-3f);
			var contacts = new HashSet<(long, long)>();
			var events = new List<(Collider, Collider, Vector3, Vector3, Vector3, Vector3)>();
			foreach (Rigidbody body in bodies)
			{
				if (body.destroyed || held.Contains(body))
				{
					if (!body.isKinematic) body.velocity = Vector3.zero;
					continue;
				}
				Vector3 v = body.velocity;
				v += gravity * dt;
				if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
				if (body.drag > 0) v *= Math.Max(0, 1 - body.drag * dt);
				Transform t = body.transform;
				List<Collider> own = Solids(body.gameObject);
				List<Collider> others = solids.FindAll(o => o.gameObject != body.gameObject && o.Live);
				Depenetrate(t, own, others);
				for (int axis = 0; axis < 2; axis++)
				{
					float delta = Axis(v, axis) * dt;
					var blockers = new List<Collider>();
					if (own.Count > 0) Sweep(t, own, others, axis, delta, blockers);
					else t.position += Unit(axis, delta);
					if (blockers.Count == 0) continue;
					Vector3 normal = Unit(axis, -Math.Sign(delta));
					Vector3 before = v, otherBefore = Velocity(blockers[0]);
					Rigidbody other = blockers[0].attachedRigidbody;
					float u1 = Axis(v, axis);
					if (other != null && !held.Contains(other) && !(blockers[0] is CharacterController))
					{
						float u2 = Axis(other.velocity, axis), m1 = body.mass, m2 = other.mass;
						float e = Math.Abs(u1 - u2) > restSpeed ? bounce : 0;
						float v1 = (m1 * u1 + m2 * u2 + m2 * e * (u2 - u1)) / (m1 + m2);
						other.velocity += Unit(axis, (m1 * u1 + m2 * u2 + m1 * e * (u1 - u2)) / (m1 + m2) - u2);
						v += Unit(axis, v1 - u1);
					}
					else v += Unit(axis, (Math.Abs(u1) > restSpeed ? -bounce * u1 : 0) - u1);
					if (axis == 1 && delta < 0)
						v.x = Math.Sign(v.x) * Math.Max(0, Math.Abs(v.x) - friction * g * dt);
					foreach (Collider o in blockers)
						foreach (Collider c in own)
							if (contacts.Add(Pair(c, o)) && !touching.Contains(Pair(c, o)))
								events.Add((c, o, normal, Contact(c.bounds, o.bounds, normal), before, o == blockers[0] ? otherBefore : Velocity(o)));
				}
				body.velocity = v;
			}
			touching = contacts;
			foreach (var (a, b, normal, point, va, vb) in events)
			{
				Send(a, b, "OnCollisionEnter", new Collision { gameObject = b.gameObject, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = normal } } });
				Send(b, a, "OnCollisionEnter", new Collision { gameObject = a.gameObject, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, normal = -normal } } });
			}
			Triggers(all);
		}

		static void Send(Collider receiver, Collider other, string message, object arg)
		{
			if (receiver && other) receiver.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Middle of where the two boxes meet, on the surface of the other one.</summary>
		static Vector3 Contact(Bounds a, Bounds b, Vector3 normal)
		{
			float x = (Math.Max(a.min.x, b.min.x) + Math.Min(a.max.x, b.max.x)) / 2, y = (Math.Max(a.min.y, b.min.y) + Math.Min(a.max.y, b.max.y)) / 2;
			if (normal.x != 0) x = normal.x > 0 ? b.max.x : b.min.x;
			if (normal.y != 0) y = normal.y > 0 ? b.max.y : b.min.y;
			return new Vector3(x, y, a.center.z);
		}

		static void Triggers(List<Collider> all)
		{
			var now = new HashSet<(long, long)>();
			var stays = new List<(Collider, Collider, bool)>();
			foreach (Collider trigger in all)
			{
				if (!trigger.isTrigger) continue;
				Bounds a = trigger.bounds;
				foreach (Collider o in all)
				{
					if (o.isTrigger || o.gameObject == trigger.gameObject) continue;
					Bounds b = o.bounds;
					if (Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y && DepthOverlap(a, b)
						&& now.Add(Pair(trigger, o)))
						stays.Add((trigger, o, !triggering.Contains(Pair(trigger, o))));
				}
			}
			triggering = now;
			foreach (var (trigger, o, entered) in stays)
			{
				if (entered)
				{
					Send(trigger, o, "OnTriggerEnter", o);
					Send(o, trigger, "OnTriggerEnter", trigger);
				}
				Send(trigger, o, "OnTriggerStay", o);
				Send(o, trigger, "OnTriggerStay", trigger);
			}
		}
	}
}
