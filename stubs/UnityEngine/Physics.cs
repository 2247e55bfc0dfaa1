// Stand-in for the Unity engine's physics: colliders as boxes of their object's world position and
// world scale, raycasts and sphere overlaps against them, and contact messages. There is no solver
// and no gravity: bodies move only when a script or the host moves them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal Vector3 Centre { get { return transform.position; } }
		internal Vector3 Half {
			get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f; }
		}
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public Vector3 centerOfMass;
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * Engine.FrameTime; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		// A velocity change away from the centre, fading to nothing at the radius.
		public void AddExplosionForce(float force, Vector3 centre, float radius, float upwardsModifier) {
			Vector3 away = position - centre;
			float d = away.magnitude;
			if (d >= radius) return;
			velocity += away.normalized * force * (1f - d / radius) * Engine.FrameTime;
		}
	}

	public class Collision
	{
		public readonly Collider collider;
		internal Collision(Collider other) { collider = other; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.rigidbody; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		// Pairs in contact after the last fixed step.
		internal static readonly HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		static Collider[] All() {
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
		}

		// The nearest collider on an active object whose box the ray meets within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in All()) {
				float t;
				if (Meets(ray, c, out t) && t <= distance && t < best) {
					best = t;
					hit.collider = c;
					hit.distance = t;
					hit.point = ray.origin + ray.direction * t;
				}
			}
			return hit.collider != null;
		}

		static bool Meets(Ray ray, Collider c, out float near) {
			near = 0f;
			float far = float.MaxValue;
			Vector3 lo = c.Centre - c.Half, hi = c.Centre + c.Half;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] a = { lo.x, lo.y, lo.z }, b = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < a[i] || o[i] > b[i]) return false;
					continue;
				}
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return All().Where(c => {
				Vector3 lo = c.Centre - c.Half, hi = c.Centre + c.Half;
				Vector3 p = new Vector3(Math.Max(lo.x, Math.Min(position.x, hi.x)), Math.Max(lo.y, Math.Min(position.y, hi.y)), Math.Max(lo.z, Math.Min(position.z, hi.z)));
				return (p - position).magnitude <= radius;
			}).ToArray();
		}

		// The game is flat: two boxes touch when they overlap in x and y.
		static bool Touch(Collider a, Collider b) {
			Vector3 d = a.Centre - b.Centre, h = a.Half + b.Half;
			return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
		}

		static bool HasBody(Collider c) { return c.GetComponent<Rigidbody>() != null; }

		// One fixed step: Enter on the first step two boxes touch, Stay after, Exit when they part;
		// trigger messages when either is a trigger, else collision messages, to both objects.
		internal static void Step() {
			Collider[] all = All();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if (all[i].gameObject != all[j].gameObject && (HasBody(all[i]) || HasBody(all[j])) && Touch(all[i], all[j]))
						now.Add(Tuple.Create(all[i], all[j]));
			foreach (Tuple<Collider, Collider> p in now.ToArray())
				Tell(p, contacts.Contains(p) ? "Stay" : "Enter");
			foreach (Tuple<Collider, Collider> p in contacts.ToArray())
				if (!now.Contains(p)) Tell(p, "Exit");
			contacts.Clear();
			contacts.UnionWith(now);
		}

		static void Tell(Tuple<Collider, Collider> p, string phase) {
			bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
			Tell(p.Item1, p.Item2, trigger, phase);
			Tell(p.Item2, p.Item1, trigger, phase);
		}

		static void Tell(Collider to, Collider other, bool trigger, string phase) {
			if (!to.Live) return;
			if (trigger) Engine.Send(to.gameObject, "OnTrigger" + phase, other, true, false);
			else Engine.Send(to.gameObject, "OnCollision" + phase, new Collision(other), true, false);
		}
	}
}
