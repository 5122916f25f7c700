// Stand-in for the Unity engine's physics types (not the real engine). There is no physics world:
// casts and overlaps find nothing; trigger and collision callbacks run only where the host calls them.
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
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { hit = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { hit = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = default; return false; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) => new RaycastHit[0];
		public static RaycastHit[] RaycastAll(Ray ray, float distance) => new RaycastHit[0];
		public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
	}
}
