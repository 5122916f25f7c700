/*
 * Inspector-editable settings for one alien type; SpawnWeight defaults to 1.
 */
using UnityEngine;

[System.Serializable]
public class AlienLevelData
{
    public GameObject AlienPrefab;
    public int ScorePoints;
    public bool IsFriendly;
    public int SpawnWeight = 1;
}
