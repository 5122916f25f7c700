using UnityEngine;

//added.. to be used with the new alien system..
//used to create obstacle objects at an alien's position..
public class ObstacleManager : MonoBehaviour {

/// <summary>
/// Set in Start, so I() returns null until this object has started.
/// </summary>
private static ObstacleManager Instance=null;
	// Use this for initialization
	void Start () 
	{
		ObstacleManager.Instance = this;
	}
	
	public bool CreateObstacle(AlienObject alien_ref, ObstacleLevelData obstacle_data_ref)
	{
		bool object_created = false;
		if (obstacle_data_ref != null && obstacle_data_ref.ObstaclePrefab != null)
		{
			if (Random.Range(0, 100) <= obstacle_data_ref.SpawnChance)
			{
				// The prefab is spawned through the recycler by name, so it must be registered
				// there under that name.
				GameObject go = ObjectRecycler.Spawn(obstacle_data_ref.ObstaclePrefab.name, false);
				if (go != null)
				{
					// Parented to this manager and placed at the alien's position.
					go.transform.parent = this.transform;
					go.transform.position = alien_ref.transform.position;

					object_created = true;
				}
			}
		}
		return object_created;
	}
	
	public void DestroyObstacle(ObstacleObject obstacle_ref)
	{
	
		ObjectRecycler.Despawn(obstacle_ref.gameObject);
	}
	
	public static ObstacleManager I()
	{
		return (ObstacleManager.Instance);
	}
}
