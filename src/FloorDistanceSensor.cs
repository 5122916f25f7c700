/*
 * Casts a ray down from this object on each physics step. When it hits a FloorBlock, the gap
 * beyond 2 units decides whether the player is snapped onto the floor and marked grounded, or left
 * airborne. The same gap drives the run animation and places the shadow object, found by name at
 * Start, tilted to the floor's normal. Any other hit, or no hit, marks the player not grounded.
 */
using UnityEngine;

public class FloorDistanceSensor : MonoBehaviour {
	public GameObject DebugSphere;
	
	private GameObject ObjectShadow;
	private float ShadowDistance;
	
	private float HighestDelta;

	void Start () {
		ObjectShadow = GameObject.Find("Shadow");
		
		ShadowDistance = Vector3.Distance(transform.position, ObjectShadow.transform.position);
	}
	
	void FixedUpdate () {
		RaycastHit hit;
		
		if(Physics.Raycast(transform.position, -transform.up, out hit))
		{
			if(hit.collider.tag == "FloorBlock") {
					
				DebugSphere.transform.position = hit.point;
			
				// A distance of 1.7 gives -0.3 and lifts the player 0.3. A distance of 2.1 gives
				// 0.1 and pulls the player down 0.1. A distance of 2.5 gives 0.5 and leaves the
				// player airborne. A delta of exactly 0 matches no branch, so the grounded state
				// stays unchanged.
				float delta = hit.distance - 2;
				Vector3 shadow_pos = ObjectShadow.transform.position;
				
				if(delta > HighestDelta)
					HighestDelta = delta;
				
				// Above 0.85 the run animation stops; otherwise it restarts only when nothing is
				// playing.
				if(delta > 0.85f)
					CharacterObject.A().animation.Stop("run");
				else if(!CharacterObject.A().animation.isPlaying)
					CharacterObject.A().animation.Play("run");
				
				if(delta < 0) {
					PlayerControl.I().transform.position = PlayerControl.I().transform.position + Vector3.up * Mathf.Abs(delta);
					HighestDelta = delta;
					CharacterObject.SetGrounded(true);
					PlayerControl.I().StopJump();
				} else if(delta > 0 && delta <= 0.15f) {
					PlayerControl.I().transform.position = PlayerControl.I().transform.position - Vector3.up * Mathf.Abs(delta);
					HighestDelta = delta;
					CharacterObject.SetGrounded(true);
					PlayerControl.I().StopJump();
				} else if(delta > 0.15f) {
					CharacterObject.SetGrounded(false);
				}
				ObjectShadow.transform.rotation = Quaternion.FromToRotation (ObjectShadow.transform.up, hit.normal) * ObjectShadow.transform.rotation;
				// Adding delta to the gap measured at Start moves the shadow down by exactly how
				// far the floor lies beyond 2 units.
				ObjectShadow.transform.position = transform.position - Vector3.up * (ShadowDistance + delta);
				
			} else {
				CharacterObject.SetGrounded(false);
			}
		} else {
			CharacterObject.SetGrounded(false);
		}
	}
}
