// Stand-in for the game engine's physics (UnityEngine): plain rigid bodies stepped by gravity, drag,
// forces and torques, axis-aligned collider bounds, contact and trigger messages, and ray, sphere
// and overlap queries. There is no collision response: bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float drag;

		Vector3 Scaled(Vector3 v, ForceMode mode)
		{
			return mode == ForceMode.Force || mode == ForceMode.Acceleration ? v * Time.fixedDeltaTime : v;
		}

		/// <summary>Mass 1: the force moves the body and turns it about its position.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (isKinematic) return;
			Vector3 dv = Scaled(force, mode);
			velocity += dv;
			// The spin change is cross(offset, dv) with no inertia tensor, while Unity's physics
			// divides torque by the body's inertia.
			angularVelocity += Vector3.Cross(position - transform.position, dv);
			Clamp();
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			angularVelocity += Scaled(torque, mode);
			Clamp();
		}

		/// <summary>The engine's default top spin, 7 radians a second.</summary>
		void Clamp()
		{
			if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>An axis-aligned box around the transformed centre, scaled by the object's scale.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				// Scale is applied but rotation is not, so a turned box keeps its unturned extent,
				// while Unity's bounds enclose the rotated box.
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		/// <summary>Added to an object with a mesh, the box takes the mesh's bounds.</summary>
		internal void FitMesh()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				center = filter.sharedMesh.bounds.center;
				size = filter.sharedMesh.bounds.size;
			}
		}
	}

	public class Joint : Component
	{
		/// <summary>
		/// Nothing in this stub reads connectedBody, so a joint holds no bodies together as Unity's
		/// joints do.
		/// </summary>
		public Rigidbody connectedBody;
	}

	public class FixedJoint : Joint { }

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static Dictionary<long, (Collider, Collider)> _contacts = new Dictionary<long, (Collider, Collider)>();

		internal static void Reset() { _contacts.Clear(); }

		/// <summary>Enabled colliders on active objects.</summary>
		internal static List<Collider> Colliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Player.ActiveObjects())
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).enabled && !c.destroyed) found.Add((Collider)c);
			return found;
		}

		/// <summary>One fixed step: bodies move in world space, then contacts are reported.</summary>
		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in Player.ActiveObjects())
				foreach (Component c in go.components)
					if (c is Rigidbody && !c.destroyed && !((Rigidbody)c).isKinematic) bodies.Add((Rigidbody)c);

			// Parents come first, and each body is put at its own new world pose, so a moving
			// parent does not carry a child body.
			Vector3[] positions = new Vector3[bodies.Count];
			Quaternion[] rotations = new Quaternion[bodies.Count];
			for (int i = 0; i < bodies.Count; i++)
			{
				positions[i] = bodies[i].transform.position;
				rotations[i] = bodies[i].transform.rotation;
			}
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody b = bodies[i];
				if (b.useGravity) b.velocity += gravity * dt;
				b.velocity *= Math.Max(0f, 1f - b.drag * dt);
				b.transform.position = positions[i] + b.velocity * dt;
				float angle = b.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				b.transform.rotation = angle > 0f ? Quaternion.AngleAxis(angle, b.angularVelocity) * rotations[i] : rotations[i];
			}

			Contacts();
		}

		static bool HasBody(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		/// <summary>Pairs that start to overlap get enter messages; trigger pairs that stop get exit ones.</summary>
		static void Contacts()
		{
			// Unlike Unity, this never sends OnCollisionStay, OnTriggerStay or OnCollisionExit;
			// only enter messages and trigger exits go out.
			List<Collider> colliders = Colliders();
			int n = colliders.Count;
			Bounds[] bounds = new Bounds[n];
			bool[] body = new bool[n];
			for (int i = 0; i < n; i++)
			{
				bounds[i] = colliders[i].bounds;
				body[i] = HasBody(colliders[i].gameObject);
			}

			Dictionary<long, (Collider, Collider)> now = new Dictionary<long, (Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					if ((!body[i] && !body[j]) || colliders[i].gameObject == colliders[j].gameObject) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					long key = Key(colliders[i], colliders[j]);
					now[key] = (colliders[i], colliders[j]);
					if (!_contacts.ContainsKey(key)) entered.Add((colliders[i], colliders[j]));
				}
			}

			// Only colliders still counted report leaving; a disabled or destroyed one just drops out.
			HashSet<Collider> counted = new HashSet<Collider>(colliders);
			List<(Collider, Collider)> left = new List<(Collider, Collider)>();
			foreach (KeyValuePair<long, (Collider a, Collider b)> pair in _contacts)
				if (!now.ContainsKey(pair.Key) && counted.Contains(pair.Value.a) && counted.Contains(pair.Value.b) && (pair.Value.a.isTrigger || pair.Value.b.isTrigger)) left.Add(pair.Value);
			_contacts = now;

			foreach ((Collider a, Collider b) in entered)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Message(a.gameObject, "OnTriggerEnter", b);
					Message(b.gameObject, "OnTriggerEnter", a);
				}
				else
				{
					Message(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
					Message(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
				}
			}
			foreach ((Collider a, Collider b) in left)
			{
				Message(a.gameObject, "OnTriggerExit", b);
				Message(b.gameObject, "OnTriggerExit", a);
			}
		}

		static long Key(Collider a, Collider b)
		{
			return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
		}

		static void Message(GameObject go, string name, object arg)
		{
			if (!go || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Player.Send(c, name, arg);
		}

		/// <summary>Where the ray enters the box, or -1 if it misses it within the distance.</summary>
		static float Enter(Bounds b, Vector3 origin, Vector3 dir, float maxDistance)
		{
			// With tmin starting at 0, a ray that starts inside a box hits it at distance 0, while
			// Unity's raycasts skip colliders they start inside.
			float tmin = 0f, tmax = maxDistance;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int a = 0; a < 3; a++)
			{
				if (Math.Abs(d[a]) < 1e-8f)
				{
					if (o[a] < lo[a] || o[a] > hi[a]) return -1f;
					continue;
				}
				float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return -1f;
			}
			return tmin;
		}

		static RaycastHit[] Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				// A sphere cast tests the ray against each box grown by the radius on every side,
				// so it also hits near box corners that Unity's sphere would pass by.
				b.size += Vector3.one * (radius * 2f);
				float t = Enter(b, origin, dir, maxDistance);
				if (t >= 0f) hits.Add(new RaycastHit { collider = c, distance = t, point = origin + dir * t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(origin, 0f, direction, maxDistance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(origin, radius, direction, maxDistance, layerMask);
		}

		/// <summary>The nearest hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(ray.origin, 0f, ray.direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if (Vector3.Distance(closest, position) <= radius) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
