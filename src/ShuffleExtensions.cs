using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In-place shuffle (Fisher-Yates) of a list or an array, drawing from UnityEngine.Random.
/// </summary>
public static class ShuffleExtensions
{
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; --i)
		{
			int j = Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
}
