// Stand-in for the Unity engine's Random (not the real engine): seedable xorshift generator.
namespace UnityEngine
{
	public static class Random
	{
		static uint x, y, z, w;

		static Random() { Reseed(0); }

		/// Host.Reset reseeds, so every run from a reset draws the same numbers.
		internal static void Reseed(int seed)
		{
			x = (uint)seed; y = x * 1812433253u + 1; z = y * 1812433253u + 1; w = z * 1812433253u + 1;
			if ((x | y | z | w) == 0) w = 1;
		}

		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}

		/// Inclusive of both ends.
		static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;

		/// Float range: both ends can come out.
		public static float Range(float min, float max) => min + (max - min) * value;

		/// Int range: the maximum is excluded; with swapped bounds the value lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return min + (int)(Next() % (uint)(max - min));
			return min - (int)(Next() % (uint)(min - max));
		}
	}
}
