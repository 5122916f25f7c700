using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In-place shuffles (Fisher-Yates) drawing from UnityEngine.Random.
/// </summary>
public static class ShuffleExtensions
{
	public static void Shuffle<T>(this List<T> list)
	{
		ShuffleInPlace(list);
	}

	public static void Shuffle<T>(this T[] array)
	{
		ShuffleInPlace(array);
	}

	private static void ShuffleInPlace<T>(IList<T> list)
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
