/*
 * Catches aliens in a sphere of radius SphereSize centred SphereDepth ahead of
 * CharacterObject.A(). Every layer-20 collider found goes to CatchAlien, and the total is reported
 * to MiniMissionManager.
 */
using UnityEngine;

public class PowerSwipeNet : MonoBehaviour
{
	public float SphereSize = 80;
	public float SphereDepth = 50;
	
	public void BigSwipeCatch()
	{
				
		Vector3 spherePosition = CharacterObject.A().transform.position + CharacterObject.A().transform.forward * SphereDepth;
		Collider[] hitColliders = Physics.OverlapSphere (spherePosition, SphereSize);
		
		int count = 0;
		foreach(Collider other in hitColliders) 
		{
			if (other.gameObject.layer == 20)
			{
				CatchAlien(other.gameObject);
				// Counted even when CatchAlien finds no registered alien or the alien is friendly.
				count++;
			}		
		}
		
		MiniMissionManager.EventPowerSwipe(count);
	}
	
	private void CatchAlien(GameObject obj)
	{
		// The alien root is looked up two levels above the collider, and only non-friendly aliens
		// are caught.
		if (obj != null && obj.transform.parent != null && obj.transform.parent.parent != null)
		{
			AlienObject alien = AlienManager.I().GetAlien(obj.transform.parent.parent.gameObject.GetInstanceID());
			if (alien != null)
			{
				if (alien.IsFriendly == false)
				{
					alien.GetCollectedNow();
					alien.PlayCaughtAnimation();
				}
			}
		}
	}
}
