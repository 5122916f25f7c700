// Stand-in for the Unity engine's physics types (not the real engine). Casts and overlaps test the
// world boxes of the enabled colliders of live objects; trigger and collision callbacks run only where
// the host calls them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// World-space box around the collider; a plain collider has no extent.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(c);
					min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
					max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	/// What OnCollisionEnter/Stay/Exit receive; the host makes one for the collider that was hit.
	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	public class Rigidbody : Component
	{
		internal Vector3 velocity;
		internal float mass = 1f;

		/// A continuous force over one physics step changes the velocity by force / mass * step.
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; set; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Physics
	{
		/// The layers a cast without a mask tests: all but "Ignore Raycast" (2).
		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, out RaycastHit hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		/// The nearest hit within distance on a layer in the mask (an int of layer bits).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default;
			foreach (RaycastHit h in Cast(origin, direction, distance, layerMask))
				if (hit.collider == null || h.distance < hit.distance) hit = h;
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray.origin, ray.direction, out hit, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return Cast(origin, direction, distance, DefaultRaycastLayers).ToArray(); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray.origin, ray.direction, distance); }

		/// Each collider (any layer) whose bounds meet the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(-1))
			{
				Bounds b = c.bounds;
				Vector3 d = position - b.center;
				Vector3 gap = new Vector3(Mathf.Max(Mathf.Abs(d.x) - b.extents.x, 0f), Mathf.Max(Mathf.Abs(d.y) - b.extents.y, 0f), Mathf.Max(Mathf.Abs(d.z) - b.extents.z, 0f));
				if (gap.sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		/// The enabled colliders of live objects on a layer in the mask.
		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject go in Host.scene)
				if (go.IsLive && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled) yield return col;
		}

		/// Where the ray enters each collider's bounds within distance; as in the engine, a collider the
		/// ray starts inside is not hit.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				Vector3 normal = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					float o = Axis(origin - b.center, i), d = Axis(dir, i), e = Axis(b.extents, i), s = d > 0f ? 1f : -1f;
					if (d == 0f) { if (Mathf.Abs(o) > e) exit = -1f; continue; }
					float near = (-s * e - o) / d;
					if (near > enter) { enter = near; normal = (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward) * -s; }
					exit = Mathf.Min(exit, (s * e - o) / d);
				}
				if (enter >= 0f && enter <= exit && enter <= distance)
					hits.Add(new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = c });
			}
			return hits;
		}

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	}
}
