// Plain stand-in for the Unity engine: colliders as world axis-aligned boxes, bodies that fall and are pushed
// out of static colliders, trigger messages, the queries that src/ calls, renderers and cameras.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
					if (t.TryGetComponent(out Rigidbody rb)) return rb;
				return null;
			}
		}
		internal virtual Vector3 half => 0.5f * Vector3.one;
		internal Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), 2 * Vector3.Scale(half, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
			}
		}
		internal virtual bool Overlaps(Bounds b) => Physics.Overlap(bounds, b);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 half => size / 2;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 half => radius * Vector3.one;
		internal override bool Overlaps(Bounds b)
		{
			Bounds own = bounds;
			return Vector3.Distance(Physics.Closest(own.center, b), own.center) < own.extents.x;
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public int direction = 1;
		internal override Vector3 half => new Vector3(direction == 0 ? height / 2 : radius, direction == 1 ? height / 2 : radius, direction == 2 ? height / 2 : radius);
	}

	public class Rigidbody : Component
	{
		public Vector3 linearVelocity;
		public Vector3 angularVelocity;
		public float angularDamping = 0.05f;
		public float mass = 1;
		public bool isKinematic;
		public bool useGravity = true;
		Vector3 force;

		public void AddForce(Vector3 f) => force += f;

		internal void Step(float dt, List<Collider> own, List<(Collider collider, Bounds bounds)> statics)
		{
			if (isKinematic || !gameObject.activeInHierarchy) { force = Vector3.zero; return; }
			linearVelocity += dt * (force / mass + (useGravity ? Physics.gravity : Vector3.zero));
			force = Vector3.zero;
			transform.position += dt * linearVelocity;
			if (0 < angularVelocity.magnitude)
			{
				transform.rotation = Quaternion.Euler(Mathf.Rad2Deg * dt * angularVelocity) * transform.rotation;
				angularVelocity *= 1 / (1 + angularDamping * dt);
			}
			foreach (var solid in own)
				foreach (var other in statics)
				{
					Bounds b = solid.bounds;
					if (!Physics.Overlap(b, other.bounds)) continue;
					// Out along the axis of least depth, and the velocity into the collider is lost.
					int axis = 0;
					float best = float.MaxValue, push = 0;
					for (int i = 0; i < 3; i++)
					{
						float up = other.bounds.max[i] - b.min[i], down = b.max[i] - other.bounds.min[i];
						if (Mathf.Abs(up) < best) { best = up; push = up; axis = i; }
						if (Mathf.Abs(down) < best) { best = down; push = -down; axis = i; }
					}
					Vector3 move = new Vector3(axis == 0 ? push : 0, axis == 1 ? push : 0, axis == 2 ? push : 0), v = linearVelocity;
					transform.position += move;
					if (axis == 0 && v.x * push < 0) v.x = 0;
					if (axis == 1 && v.y * push < 0) v.y = 0;
					if (axis == 2 && v.z * push < 0) v.z = 0;
					linearVelocity = v;
				}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int AllLayers = ~0;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static bool Overlap(Bounds a, Bounds b) =>
			a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

		internal static void Clear() => touching.Clear();

		internal static Vector3 Closest(Vector3 point, Bounds b) => Vector3.Min(Vector3.Max(point, b.min), b.max);

		static List<Collider> Live(int mask) =>
			Engine.Live<Collider>().Where(c => c.gameObject.activeInHierarchy && (mask & (1 << c.gameObject.layer)) != 0).ToList();

		/// <summary>Bodies, then trigger messages: Enter on the first step two colliders touch, Stay after, Exit when they part.</summary>
		internal static void Step()
		{
			var all = Live(AllLayers).Select(c => (collider: c, bounds: c.bounds, body: c.attachedRigidbody)).ToList();
			var statics = all.Where(c => !c.collider.isTrigger && c.body == null).Select(c => (c.collider, c.bounds)).ToList();
			foreach (var rb in Engine.Live<Rigidbody>().ToList())
				rb.Step(Time.fixedDeltaTime, all.Where(c => c.body == rb && !c.collider.isTrigger).Select(c => c.collider).ToList(), statics);

			all = all.Select(c => (c.collider, c.collider.bounds, c.body)).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var t in all.Where(c => c.collider.isTrigger).ToList())
				foreach (var o in all)
				{
					if (o.collider == t.collider || (t.body == null && o.body == null) || t.body == o.body) continue;
					bool hit = t.collider is SphereCollider ? t.collider.Overlaps(o.bounds) : o.collider.Overlaps(t.bounds);
					if (hit) now.Add(t.collider.id < o.collider.id ? (t.collider, o.collider) : (o.collider, t.collider));
				}
			var before = touching;
			touching = now;
			foreach (var pair in now) Message(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in before.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) Message(pair, "OnTriggerExit");
		}

		static void Message((Collider a, Collider b) pair, string message)
		{
			// Only enabled behaviours on the colliders' own game objects are messaged. Unity also
			// sends trigger messages to disabled behaviours and to the game object of the attached
			// rigidbody.
			foreach (var c in pair.a.gameObject.components.OfType<MonoBehaviour>().Where(m => m.isOn).ToList()) Engine.Send(c, message, pair.b);
			foreach (var c in pair.b.gameObject.components.OfType<MonoBehaviour>().Where(m => m.isOn).ToList()) Engine.Send(c, message, pair.a);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = AllLayers)
		{
			hit = default;
			float nearest = maxDistance;
			foreach (var c in Live(layerMask))
			{
				Bounds b = c.bounds;
				float enter = 0, exit = float.MaxValue;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					float o = ray.origin[i], d = ray.direction[i];
					if (Mathf.Abs(d) < 1e-8f) { if (o < b.min[i] || o > b.max[i]) { enter = float.MaxValue; break; } continue; }
					float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Math.Min(exit, t2);
				}
				if (axis < 0 || enter > exit || enter > nearest) continue;
				nearest = enter;
				var normal = new Vector3(axis == 0 ? -Math.Sign(ray.direction.x) : 0, axis == 1 ? -Math.Sign(ray.direction.y) : 0, axis == 2 ? -Math.Sign(ray.direction.z) : 0);
				hit = new RaycastHit { point = ray.origin + enter * ray.direction, normal = normal, collider = c };
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) =>
			Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

		static int Fill<T>(T[] results, IEnumerable<Collider> found, Func<Collider, T> make)
		{
			int n = 0;
			foreach (var c in found)
			{
				if (n == results.Length) break;
				results[n++] = make(c);
			}
			return n;
		}

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers) =>
			Fill(results, Live(layerMask).Where(c => Vector3.Distance(Closest(position, c.bounds), position) < radius), c => c);

		/// <summary>
		/// The orientation argument is ignored, so the box is always axis-aligned, whereas Unity
		/// rotates it.
		/// </summary>
		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = AllLayers) =>
			Fill(results, Live(layerMask).Where(c => c.Overlaps(new Bounds(center, 2 * halfExtents))), c => c);

		/// <summary>The swept volume as one box; colliders already inside it at the start count too.</summary>
		static int Cast(Vector3 a, Vector3 b, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
		{
			Vector3 r = radius * Vector3.one, step = maxDistance * direction.normalized;
			var swept = new Bounds { min = Vector3.Min(Vector3.Min(a, b), Vector3.Min(a, b) + step) - r, max = Vector3.Max(Vector3.Max(a, b), Vector3.Max(a, b) + step) + r };
			// Each hit carries only the collider and the point of its bounds nearest the first
			// end. Unity also fills the distance and normal of the first contact along the sweep.
			return Fill(results, Live(layerMask).Where(c => c.Overlaps(swept)), c => new RaycastHit { collider = c, point = Closest(a, c.bounds) });
		}

		public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask) =>
			Cast(origin, origin, radius, direction, results, maxDistance, layerMask);

		public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask) =>
			Cast(point1, point2, radius, direction, results, maxDistance, layerMask);
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// The size is the lossy scale itself, as if every mesh were a unit cube, and
				// rotation is ignored; Unity takes the bounds from the mesh.
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The screen position is ignored, so the ray always runs from the camera along its forward
		/// axis, while Unity aims it through that screen point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
	}
}
