// Stand-in for the Unity engine's Rect, Bounds and Ray (not the real engine).
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object o) => o is Rect r && this == r;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
	}

	/// Axis-aligned box.
	public struct Bounds
	{
		public Vector3 center, extents;
		internal Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		/// <summary>
		/// Unity's Ray constructor is public; here it is internal, so only engine-side stub code
		/// can build a ray.
		/// </summary>
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		/// Always unit length.
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
	}
}
