/*
 * Serializable counts for alien limits and friendly alien respawning in a level.
 */
using UnityEngine;

[System.Serializable]
public class BlockCreatureSpawnData {
    public int AlienMaxNoInLevel = 10;
    public int FriendlyAlienRespawnCounter = 5;
    public int FriendlyAlienRespawnAmount = 1;

}
