/*
 * Plain holder bundling a spawn's position, rotation, parent and item name.
 */
using UnityEngine;

public class ItemSpawnContainer {
	
	public Vector3 SpawnPosition;
	public Quaternion SpawnRotation;
	public Transform SpawnParent;
	public string SpawnItem;
}
