using UnityEngine;

public class LightBeamTouchTrigger : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Only colliders on layer 8 raise the light beam event; every other layer is ignored.
		if( other.gameObject.layer == 8 )
		{
			MiniMissionManager.EventLightBeamTouch();
		}
	}
}
