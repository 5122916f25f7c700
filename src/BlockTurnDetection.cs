/*
 * Sits on a turn marker aimed at a paired object, Other. Its ray check flags turn colliders and
 * tells each alien it hits the owning block's type. Start aims the marker, finds the BlockProperty
 * two levels up and hides the renderers of both markers. TriggeredObjects records each alien's
 * instance ID, so each alien is told only once until Clear runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockTurnDetection : MonoBehaviour
{
	private BlockProperty TheBlockProperty;
	public GameObject Other;
	private GameObject	LastGameObject;
	public bool Triggered;
	
	private Dictionary<int,bool> TriggeredObjects;
	
	// Use this for initialization
	void Start ()
	{
		transform.LookAt(Other.transform);
		// This requires the hierarchy block, then an intermediate child, then this marker. If
		// either parent is missing, accessing it throws.
		TheBlockProperty = transform.parent.parent.GetComponent<BlockProperty>();
		var renderer = transform.GetComponentInChildren<Renderer>();
		renderer.enabled = false;
		
		renderer = Other.transform.GetComponentInChildren<Renderer>();
		renderer.enabled = false;
	}
	
	private void Clear()
	{
		TriggeredObjects.Clear();
		Triggered = false;
		LastGameObject = null;
	}
	
	private void UpdateNotUsd ()
	{
		// The ray is 50 units long and points toward Other. RaycastAll returns its hits in no
		// guaranteed order.
		RaycastHit[] hits = Physics.RaycastAll(transform.position, (Other.transform.position - transform.position).normalized, 50);
		foreach(RaycastHit hit in hits)
		{
			if(hit.collider.gameObject.layer == BlockProperty.LAYER_TURN_COLLIDER)
			{
				Triggered = true;
			}
			else
				if(hit.collider.gameObject.layer == BlockProperty.LAYER_MONSTER
				&& TriggeredObjects.ContainsKey(hit.collider.gameObject.GetInstanceID()) == false)
				{
					// Check the type of the block and affect the specific course of action
					AlienObject alien = hit.collider.gameObject.transform.parent.GetComponent<AlienObject>();
					if(alien != null)
					{
						alien.BlockActionByBlockType(TheBlockProperty.TheBlockType);
						// An ID is recorded only when an AlienObject was found, so a monster
						// without one is checked again on every scan.
						TriggeredObjects.Add(hit.collider.gameObject.GetInstanceID(), true);
					}
					LastGameObject = hit.collider.gameObject;
				}
		}
	}
	
	private void OnDestroy()
	{
		Triggered = false;
		Clear();
	}
	
	private void Awake()
	{
		useGUILayout = false;
		// The dictionary is created in Awake, before any other callback, so Clear never sees it
		// null.
		TriggeredObjects = new Dictionary<int, bool>();
	}
}
