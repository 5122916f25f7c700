/*
 * Deactivates its own object when a collider tagged FloorBlock enters its trigger.
 */
using UnityEngine;

public class BlockFiller : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "FloorBlock")
			gameObject.active = false;
	}
}
