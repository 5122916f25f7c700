/*
 * Every 150th frame, checks colliders within 500 units of the character for a parent named
 * "Colliders" that itself has a parent.
 */
using UnityEngine;

public class DebugObjectsInSphere : MonoBehaviour 
{
	
	void Start()
	{
	}
	
	void Update()
	{
		// The frame-count modulo limits the sphere query to one frame in 150.
		if(Time.frameCount % 150 == 0)
		{	
			Collider[] hitColliders = Physics.OverlapSphere(CharacterObject.I().transform.position, 500.0f);
			    foreach (Collider hitCollider in hitColliders)
			    {
			        if (hitCollider.transform.parent)
			        {
			        	if(hitCollider.transform.parent.name == "Colliders")
			        	{
			        			if (hitCollider.transform.parent.parent)
								{
								}
			        	}
			        	
			        }
			    }
		}
	}
}
