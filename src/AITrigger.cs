/*
 * Passes the deferred enter, stay and exit events of this trigger to the trigger manager of
 * AlienTriggerObject, which keeps track of nearby colliders.
 */
using UnityEngine;

public class AITrigger : TriggerDefer
{
	public AlienObject AlienTriggerObject;

	/// <summary>
	/// This empty override means the base Start is not called.
	/// </summary>
	public override void Start () 
	{
		
	}

	public override void OnDeferredTriggerEnter(Collider other)
	{
		AlienTriggerObject.MyAITriggerManager.ObjectTriggerEnter(other);
	    	
	}
	
	public override void OnDeferredTriggerStay(Collider other)
	{
		AlienTriggerObject.MyAITriggerManager.ObjectTriggerStay(other);
		
	}
	
	public override void OnDeferredTriggerExit(Collider other)
	{
		AlienTriggerObject.MyAITriggerManager.ObjectTriggerExit(other);
	}
}
