using UnityEngine;

/// <summary>
/// Small math helpers. Both lerps clamp t to 0..1, so a step past the end stops at the target.
/// </summary>
public static class MathS
{
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * Mathf.Clamp01(t);
	}

	public static Vector3 Vector3Lerp(Vector3 from, Vector3 to, float t)
	{
		return from + (to - from) * Mathf.Clamp01(t);
	}
}
