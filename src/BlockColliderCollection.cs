/*
 * Gathers every BlockColliderNotfication under a root object and answers questions about which of
 * them currently report contact. Each notification component keeps two flags that Unity's trigger
 * and collision callbacks rewrite on every enter and exit. The collection counts the flagged ones,
 * optionally filtered by tag or by object name, or returns the first flagged one in child order.
 */
using UnityEngine;

public class BlockColliderCollection
{
	public Object[]	BlockColliderObjects;
	
	/// <summary>
	/// Because this constructor is private, instances can only be created from code inside this
	/// class.
	/// </summary>
	private BlockColliderCollection(GameObject RootGameObject)
	{
		Init(RootGameObject);
	}
	
	private void Init(GameObject RootGameObject)
	{
		// GetComponentsInChildren includes the root itself and, by default, only active objects.
		// The array is taken once here, so notification components added later are never seen.
		BlockColliderObjects = RootGameObject.GetComponentsInChildren<BlockColliderNotfication>();
	}
	
	private int GetNumberOfNotfications()
	{
		int counter = 0;
		foreach(BlockColliderNotfication notfication in BlockColliderObjects)
		{
			// A component counts as in contact if either flag is set. Collision entry sets both
			// flags, while trigger entry sets only IsTriggering.
			if(notfication.IsTriggering == true || notfication.IsColliding == true)
				++counter;
		}
	
		return counter;
	}
	
	public int GetNumberOfNotficationsWithTag(string tag)
	{
		int counter = 0;
		foreach(BlockColliderNotfication notfication in BlockColliderObjects)
		{
			if(notfication.IsTriggering == true || notfication.IsColliding == true)
				if(notfication.tag == tag)
					++counter;
		}
	
		return counter;
	}
	
	public int GetNumberOfNotficationsWithName(string name)
	{
		int counter = 0;
		foreach(BlockColliderNotfication notfication in BlockColliderObjects)
		{
			if(notfication.IsTriggering == true || notfication.IsColliding == true)
				if(notfication.gameObject.name == name)
					++counter;
		}
	
		return counter;
	}
	
	public BlockColliderNotfication GetFirstNotificationObject()
	{
		// Order follows the array from Init. The result is null when nothing is in contact or the
		// array is empty.
		foreach(BlockColliderNotfication notfication in BlockColliderObjects)
		{
			if(notfication.IsTriggering == true || notfication.IsColliding == true)
				return notfication;
		}
	
		return null;
	}
}

/// <summary>
/// Keeps contact flags for one collider object, and BlockColliderCollection polls them. A single
/// exit event clears the state even if other contacts are still ongoing.
/// </summary>
public class BlockColliderNotfication : MonoBehaviour
{
	public bool IsTriggering;
	public bool IsColliding;
	
	public Collider ColliderObject;
	public Collision CollisionObject;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Trigger entry drops any stored collider and collision, so ColliderObject and CollisionObject
	/// are filled only by collision entry.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		IsTriggering = true;
		IsColliding = false;
		
		ColliderObject = null;
		CollisionObject = null;
	}
	
	void OnTriggerExit()
	{
		IsTriggering = false;
		IsColliding = false;
		
		ColliderObject = null;
		CollisionObject = null;
	}
	
	void OnCollisionEnter(Collision other)
	{
		// Collision entry sets IsTriggering too, so the collection's either-flag test counts
		// collisions as well.
		IsTriggering = true;
		IsColliding = true;
		
		ColliderObject = other.collider;
		CollisionObject = other;
	}
	
	void OnCollisionExit()
	{
		IsTriggering = false;
		IsColliding = false;
		
		ColliderObject = null;
		CollisionObject = null;
	}
}
