// Stand-in for the Unity engine: colliders with world bounds, layers, ray casts, trigger and
// collision messages each fixed step, and the camera's perspective rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The least and greatest corners of the world-space box that holds the collider.</summary>
		internal virtual void WorldBounds(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}

		internal static void BoundsOf(Transform t, Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3(
					(i & 1) == 0 ? -size.x / 2 : size.x / 2,
					(i & 2) == 0 ? -size.y / 2 : size.y / 2,
					(i & 4) == 0 ? -size.z / 2 : size.z / 2);
				Vector3 w = t.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void WorldBounds(out Vector3 min, out Vector3 max)
		{
			BoundsOf(transform, center, size, out min, out max);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override void WorldBounds(out Vector3 min, out Vector3 max)
		{
			// The sphere becomes a box of side two radii, turned and scaled with the transform,
			// with no center offset; Unity's SphereCollider has a center field and is hit and
			// touched only on the true sphere.
			BoundsOf(transform, Vector3.zero, new Vector3(radius * 2, radius * 2, radius * 2), out min, out max);
		}
	}

	/// <summary>As in Unity, two colliders meet only when one of them has a rigidbody.</summary>
	public class Rigidbody : Component
	{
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
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		/// <summary>The project's layer names; the host sets the user layers.</summary>
		public static readonly string[] Names = new string[32];

		public int value;

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(Names, layerName);
		}

		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		private static HashSet<Pair> touching = new HashSet<Pair>();

		internal static void ForgetContacts() { touching.Clear(); }

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }

		/// <summary>The nearest enabled collider of an active object in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				// Rays test each collider's world axis-aligned box, so a turned box is hit
				// anywhere in its enclosing box, unlike Unity, which tests the collider's own
				// shape.
				c.WorldBounds(out min, out max);
				float d;
				if (!Intersect(ray, min, max, out d) || d > distance || d >= best) continue;
				best = d;
				hit = new RaycastHit { collider = c, point = ray.GetPoint(d) };
			}
			return hit.collider != null;
		}

		private static bool Intersect(Ray ray, Vector3 min, Vector3 max, out float distance)
		{
			// Starting tMin at 0 means a ray that begins inside a box hits it at distance 0,
			// whereas Unity's Raycast does not detect colliders that the ray starts inside.
			float tMin = 0, tMax = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			distance = tMin;
			return true;
		}

		private static List<Collider> Colliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (GameObject g in Player.Objects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.destroyed) result.Add(col);
				}
			}
			return result;
		}

		// Every fixed step, overlapping pairs get OnTriggerEnter/Stay/Exit when either is a
		// trigger, else OnCollisionEnter, on the scripts of both objects.
		internal static void Simulate()
		{
			List<Collider> all = Colliders();
			Vector3[] mins = new Vector3[all.Count], maxs = new Vector3[all.Count];
			bool[] moving = new bool[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				all[i].WorldBounds(out mins[i], out maxs[i]);
				moving[i] = HasRigidbody(all[i].transform);
			}
			HashSet<Pair> now = new HashSet<Pair>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if (!moving[i] && !moving[j]) continue;
					if (all[i].gameObject == all[j].gameObject) continue;
					if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y
						|| mins[j].y > maxs[i].y || mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
					now.Add(new Pair(all[i], all[j]));
				}
			}
			HashSet<Pair> before = touching;
			touching = now;
			foreach (Pair p in now)
			{
				bool trigger = p.A.isTrigger || p.B.isTrigger;
				if (!before.Contains(p))
				{
					if (trigger) Both(p, "OnTriggerEnter");
					else
					{
						Notify(p.A, "OnCollisionEnter", new Collision { collider = p.B });
						Notify(p.B, "OnCollisionEnter", new Collision { collider = p.A });
					}
				}
				else if (trigger) Both(p, "OnTriggerStay");
			}
			// Only trigger pairs get an Exit; solid pairs get no OnCollisionStay or
			// OnCollisionExit here, unlike Unity, which sends both.
			foreach (Pair p in before)
			{
				if (now.Contains(p) || !(p.A.isTrigger || p.B.isTrigger)) continue;
				if (p.A.destroyed || p.B.destroyed || !p.A.enabled || !p.B.enabled) continue;
				Both(p, "OnTriggerExit");
			}
		}

		private static bool HasRigidbody(Transform t)
		{
			for (; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		private static void Both(Pair p, string message)
		{
			Notify(p.A, message, p.B);
			Notify(p.B, message, p.A);
		}

		private static void Notify(Collider target, string message, object argument)
		{
			if (target.destroyed || target.gameObject.destroyed) return;
			foreach (Component c in target.gameObject.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && !b.destroyed) Player.Send(b, message, argument);
			}
		}

		private struct Pair : IEquatable<Pair>
		{
			public readonly Collider A;
			public readonly Collider B;

			public Pair(Collider a, Collider b) { A = a; B = b; }

			public bool Equals(Pair other) { return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B); }
			public override bool Equals(object obj) { return obj is Pair && Equals((Pair)obj); }
			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(A) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(B);
			}
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView = 60f;

		/// <summary>The enabled camera on the object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		private float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		/// <summary>A perspective ray through a screen pixel (origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float x = (2f * position.x / Screen.width - 1f) * TanHalf * aspect;
			float y = (2f * position.y / Screen.height - 1f) * TanHalf;
			// The ray starts at the camera's position and spans the whole Screen, while Unity's
			// starts on the near clip plane and uses the camera's viewport rect.
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}

		/// <summary>The screen pixel that shows a world point; z is its depth along the view.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = (float)Screen.width / Screen.height;
			float x = local.x / local.z / (TanHalf * aspect);
			float y = local.y / local.z / TanHalf;
			return new Vector3((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height, local.z);
		}
	}
}
