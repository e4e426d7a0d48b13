// Stand-in for the game engine's physics (UnityEngine): plain bodies, box/sphere bounds, wheel rays, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum CollisionDetectionMode { Discrete, Continuous }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects(Bounds b)
		{
			Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject { get; internal set; }
	}

	public struct JointSpring
	{
		public float spring;
		public float damper;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float force;
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		public bool detectCollisions = true;
		public CollisionDetectionMode collisionDetectionMode;

		internal Vector3 force, torque;
		internal float maxAngularVelocity = 7;

		/// <summary>
		/// Read-only in this stub, while Unity's Rigidbody.position can also be set.
		/// </summary>
		public Vector3 position { get { return transform.position; } }

		public void AddForce(Vector3 f) { force = force + f; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 t) { torque = torque + t; }
		public void AddRelativeTorque(Vector3 t) { torque = torque + transform.TransformDirection(t); }
		public void SetMaxAngularVelocity(float a) { maxAngularVelocity = a; }

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;

		/// <summary>World axis-aligned bounds.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
				Vector3 r = t.right, u = t.up, f = t.forward;
				Vector3 ext = new Vector3(
					Math.Abs(r.x) * e.x + Math.Abs(u.x) * e.y + Math.Abs(f.x) * e.z,
					Math.Abs(r.y) * e.x + Math.Abs(u.y) * e.y + Math.Abs(f.y) * e.z,
					Math.Abs(r.z) * e.x + Math.Abs(u.z) * e.y + Math.Abs(f.z) * e.z);
				return new Bounds(t.TransformPoint(center), ext * 2);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2);
			}
		}
	}

	/// <summary>Grounded when a ray straight down from its world centre, radius + suspensionDistance long,
	/// finds a collider that is not of its own body. Takes no part in raycasts, contacts or triggers.</summary>
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		/// <summary>
		/// suspensionSpring and both friction curves are read by nothing. Unlike Unity, no
		/// suspension or tyre forces act on the body, which is only lifted so each grounded wheel
		/// centre sits one radius above its hit.
		/// </summary>
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;
		public float mass = 1;

		internal bool grounded;
		internal WheelHit hit;

		public bool isGrounded { get { return grounded; } }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = grounded ? this.hit : new WheelHit();
			return grounded;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Fixed in this stub, while Unity lets scripts change Physics.gravity, which starts at (0,
		/// -9.81, 0).
		/// </summary>
		const float Gravity = -9.81f;
		const float AngularDrag = 0.05f;
		const int DefaultRaycastLayers = ~(1 << 2);

		static readonly Dictionary<Collider, HashSet<Collider>> ignoredPairs = new Dictionary<Collider, HashSet<Collider>>(ReferenceEqualityComparer.Instance);
		static readonly bool[,] ignoredLayers = new bool[32, 32];
		static HashSet<Pair> touching = new HashSet<Pair>();

		// ---- script side ----

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			Ignored(collider1, true).Add(collider2);
			Ignored(collider2, true).Add(collider1);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers[layer1, layer2] = true;
			ignoredLayers[layer2, layer1] = true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(Shapes(), origin, direction, distance, layerMask, null, null, out hitInfo);
		}

		// ---- engine side ----

		internal static void ResetState()
		{
			ignoredPairs.Clear();
			Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
			touching = new HashSet<Pair>();
		}

		/// <summary>One fixed step: integrates the bodies, holds them on the ground, sends trigger and
		/// collision enter messages.</summary>
		internal static void Simulate(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in Engine.SceneObjects)
				if (go.activeInHierarchy)
					foreach (Rigidbody b in go.GetComponents<Rigidbody>()) bodies.Add(b);

			// Move.
			Dictionary<Rigidbody, float> drop = new Dictionary<Rigidbody, float>(ReferenceEqualityComparer.Instance);
			foreach (Rigidbody b in bodies)
			{
				Vector3 v = b.velocity + b.force * (dt / b.mass);
				if (b.useGravity) v.y += Gravity * dt;
				v = v * Math.Max(0f, 1 - b.drag * dt);
				// Torque is divided by mass, not by the inertia tensor as in Unity. Angular drag
				// is fixed at 0.05 here, while in Unity each body can set its own.
				Vector3 w = (b.angularVelocity + b.torque * (dt / b.mass)) * Math.Max(0f, 1 - AngularDrag * dt);
				if (w.magnitude > b.maxAngularVelocity) w = w.normalized * b.maxAngularVelocity;
				b.velocity = v;
				b.angularVelocity = w;
				b.force = Vector3.zero;
				b.torque = Vector3.zero;
				Transform t = b.transform;
				t.position = t.position + v * dt;
				// The body turns about its transform's position, while Unity turns it about its
				// centre of mass. Here centerOfMass is read only by GetPointVelocity.
				if (w.magnitude > 0) t.rotation = Rotate(w * dt, t.rotation);
				drop[b] = Math.Max(0f, -v.y * dt);
			}

			// Contacts and triggers that begin this step (seen before the bodies are held up).
			List<Shape> shapes = Shapes();
			List<Action> messages = new List<Action>();
			HashSet<Pair> now = new HashSet<Pair>();
			// Overlap is tested on world axis-aligned bounds rather than on the real shapes as in
			// Unity. Only Enter messages are sent, never Stay or Exit. collisionDetectionMode is
			// ignored, so a fast body can skip past a thin collider.
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				if (a.c is WheelCollider || (a.body != null && !a.body.detectCollisions)) continue;
				for (int j = i + 1; j < shapes.Count; j++)
				{
					Shape c = shapes[j];
					if (c.c is WheelCollider || (c.body != null && !c.body.detectCollisions)) continue;
					if ((a.body == null && c.body == null) || ReferenceEquals(a.body, c.body) || !a.b.Intersects(c.b) || IsIgnored(a.c, c.c)) continue;
					Pair p = new Pair(a.c, c.c);
					now.Add(p);
					if (touching.Contains(p)) continue;
					if (a.c.isTrigger || c.c.isTrigger)
					{
						messages.Add(() => { Send(a, "OnTriggerEnter", c.c); Send(c, "OnTriggerEnter", a.c); });
					}
					else
					{
						Collision ca = Contact(a, c), cc = Contact(c, a);
						messages.Add(() => { Send(a, "OnCollisionEnter", ca); Send(c, "OnCollisionEnter", cc); });
					}
				}
			}
			touching = now;

			// Hold up: on grounded wheels, else the body's bounds on the static collider under it.
			foreach (Rigidbody b in bodies)
			{
				List<WheelCollider> wheels = new List<WheelCollider>();
				List<Shape> own = new List<Shape>();
				foreach (Shape s in shapes)
				{
					if (!ReferenceEquals(s.body, b)) continue;
					if (s.c is WheelCollider) wheels.Add((WheelCollider)s.c);
					else if (!s.c.isTrigger) own.Add(s);
				}
				float d = drop[b], lift = float.NegativeInfinity;
				int grounded = 0;
				foreach (WheelCollider wc in wheels)
				{
					wc.grounded = false;
					Vector3 centre = wc.transform.TransformPoint(wc.center);
					RaycastHit h;
					if (!Cast(shapes, centre + new Vector3(0, d, 0), new Vector3(0, -1, 0), wc.radius + wc.suspensionDistance + d, -1, wc, b, out h)) continue;
					wc.grounded = true;
					wc.hit = new WheelHit { point = h.point, normal = h.normal };
					lift = Math.Max(lift, wc.radius - (h.distance - d));
					grounded++;
				}
				// Each grounded wheel reports an equal share of the weight: mass 1200 on four
				// wheels gives about 2943 each. Unity reports the suspension's real force.
				foreach (WheelCollider wc in wheels) if (wc.grounded) wc.hit.force = b.mass * -Gravity / grounded;
				if (!b.detectCollisions) continue;
				if (grounded == 0 && own.Count > 0)
				{
					Bounds bb = own[0].b;
					foreach (Shape o in own) bb = Union(bb, o.b);
					float bottom = bb.min.y, reach = Math.Max(bottom + d, bb.center.y);
					foreach (Shape s in shapes)
					{
						if (s.body != null || s.c.isTrigger || s.c is WheelCollider) continue;
						float top = s.b.max.y;
						if (top < bottom || top > reach + 0.001f) continue;
						if (s.b.min.x > bb.max.x || s.b.max.x < bb.min.x || s.b.min.z > bb.max.z || s.b.max.z < bb.min.z) continue;
						bool ignored = false;
						foreach (Shape o in own) if (IsIgnored(o.c, s.c)) ignored = true;
						if (!ignored) lift = Math.Max(lift, top - bottom);
					}
				}
				// Unity pushes overlapping bodies apart. This stub only ever moves a body up, so
				// bodies pass through each other and through walls.
				if (lift > 0)
				{
					b.transform.position = b.transform.position + new Vector3(0, lift, 0);
					if (b.velocity.y < 0) b.velocity = new Vector3(b.velocity.x, 0, b.velocity.z);
				}
			}

			foreach (Action m in messages) m();
		}

		// ---- helpers ----

		// An enabled collider of an active scene object in one step: its body (on its object or a
		// parent) and its world bounds.
		sealed class Shape
		{
			public Collider c;
			public Rigidbody body;
			public Bounds b;
		}

		static List<Shape> Shapes()
		{
			List<Shape> list = new List<Shape>();
			foreach (GameObject go in Engine.SceneObjects)
				if (go.activeInHierarchy)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled) list.Add(new Shape { c = c, body = BodyOf(c), b = c.bounds });
			return list;
		}

		struct Pair
		{
			readonly Collider a, b;
			public Pair(Collider x, Collider y) { a = x; b = y; }
			public override bool Equals(object o) { return o is Pair p && (ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b) || ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a)); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static HashSet<Collider> Ignored(Collider c, bool make)
		{
			HashSet<Collider> set;
			if (!ignoredPairs.TryGetValue(c, out set) && make)
				ignoredPairs[c] = set = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
			return set;
		}

		static bool IsIgnored(Collider a, Collider b)
		{
			HashSet<Collider> set = Ignored(a, false);
			return (set != null && set.Contains(b)) || ignoredLayers[a.gameObject.layer, b.gameObject.layer];
		}

		static Rigidbody BodyOf(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody b = t.GetComponent<Rigidbody>();
				if (b != null) return b;
			}
			return null;
		}

		// To the collider's object and, if different, to the object holding its body.
		static void Send(Shape s, string message, object arg)
		{
			s.c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (s.body != null && s.body.gameObject != s.c.gameObject) s.body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// What `self` is told when it starts to touch `other`: the other's object, the other's velocity
		// relative to its own, and one contact at the middle of the overlap with a normal towards self.
		static Collision Contact(Shape self, Shape other)
		{
			// Unity reports the shapes' real contact points, but this stub always gives exactly
			// one contact.
			Vector3 lo = Max(self.b.min, other.b.min), hi = Min(self.b.max, other.b.max), depth = hi - lo, away = self.b.center - other.b.center;
			Vector3 normal = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(away.x >= 0 ? 1 : -1, 0, 0)
				: depth.y <= depth.z ? new Vector3(0, away.y >= 0 ? 1 : -1, 0)
				: new Vector3(0, 0, away.z >= 0 ? 1 : -1);
			Vector3 vs = self.body != null ? self.body.velocity : Vector3.zero, vo = other.body != null ? other.body.velocity : Vector3.zero;
			return new Collision
			{
				gameObject = other.c.gameObject,
				relativeVelocity = vo - vs,
				contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } },
			};
		}

		// Nearest hit of a ray on enabled non-trigger collider bounds in the mask; a ray that starts inside
		// a collider does not hit it. Wheel colliders are never hit. For a wheel's ray, its own body's
		// colliders and the pairs ignored with the wheel are skipped.
		static bool Cast(List<Shape> shapes, Vector3 origin, Vector3 direction, float distance, int layerMask, WheelCollider wheel, Rigidbody own, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Shape s in shapes)
			{
				Collider c = s.c;
				if (c.isTrigger || c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (wheel != null && ((own != null && ReferenceEquals(s.body, own)) || IsIgnored(wheel, c))) continue;
				float t;
				Vector3 n;
				// Any collider that is not a sphere is hit on its world axis-aligned bounds. A
				// rotated box is hit as the larger box that encloses it, while Unity tests the
				// oriented box.
				bool hit = c is SphereCollider ? HitSphere(s.b, origin, dir, out t, out n) : HitBox(s.b, origin, dir, out t, out n);
				if (!hit || t > distance || (found && t >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
				found = true;
			}
			return found;
		}

		static bool HitBox(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			Vector3 lo = b.min, hi = b.max;
			float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
			int axis = -1;
			float side = 0;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float li = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, hi2 = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (Math.Abs(di) < 1e-8f)
				{
					if (oi < li || oi > hi2) { t = 0; normal = Vector3.zero; return false; }
					continue;
				}
				float t1 = (li - oi) / di, t2 = (hi2 - oi) / di;
				float s = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tin) { tin = t1; axis = i; side = s; }
				if (t2 < tout) tout = t2;
			}
			t = tin;
			normal = axis == 0 ? new Vector3(side, 0, 0) : axis == 1 ? new Vector3(0, side, 0) : new Vector3(0, 0, side);
			return axis >= 0 && tin <= tout && tin >= 0;
		}

		static bool HitSphere(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			float r = b.extents.x;
			Vector3 m = o - b.center;
			float bq = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - r * r, disc = bq * bq - c;
			t = -bq - (float)Math.Sqrt(Math.Max(0, disc));
			normal = Vector3.zero;
			if (c <= 0 || disc < 0 || t < 0) return false;
			normal = (o + d * t - b.center).normalized;
			return true;
		}

		static Bounds Union(Bounds a, Bounds b)
		{
			Vector3 lo = Min(a.min, b.min), hi = Max(a.max, b.max);
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		// Rotation `q` turned further by the world rotation vector `r` (axis times angle in radians).
		static Quaternion Rotate(Vector3 r, Quaternion q)
		{
			float angle = r.magnitude;
			Vector3 axis = r * (1 / angle);
			float s = (float)Math.Sin(angle / 2), c = (float)Math.Cos(angle / 2);
			float x = axis.x * s, y = axis.y * s, z = axis.z * s, w = c;
			Quaternion p = new Quaternion(
				w * q.x + x * q.w + y * q.z - z * q.y,
				w * q.y - x * q.z + y * q.w + z * q.x,
				w * q.z + x * q.y - y * q.x + z * q.w,
				w * q.w - x * q.x - y * q.y - z * q.z);
			float n = (float)Math.Sqrt(p.x * p.x + p.y * p.y + p.z * p.z + p.w * p.w);
			return new Quaternion(p.x / n, p.y / n, p.z / n, p.w / n);
		}
	}
}
