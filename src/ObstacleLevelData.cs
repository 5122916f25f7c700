/*
 * Serializable pairing of an obstacle prefab with its spawn chance, which defaults to 10.
 */
using UnityEngine;

[System.Serializable]

public class ObstacleLevelData {
	public GameObject ObstaclePrefab;
	public int SpawnChance = 10;
}
