/*
 * An obstacle type that adds nothing; all of its behaviour comes from ObstacleObject.
 */
using UnityEngine;

public class ObstacleIce : ObstacleObject {
	
}
