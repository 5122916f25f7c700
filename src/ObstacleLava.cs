using UnityEngine;

/// <summary>
/// Obstacle that currently behaves like ObstacleObject.
/// </summary>
public class ObstacleLava : ObstacleObject {
	
	
	//speed..
	const float SPEED = 0.1f;
	// Update is called once per frame
	protected override void Update () 
	{
		Vector3 pos = transform.position;
		
		base.Update();
	}
}
