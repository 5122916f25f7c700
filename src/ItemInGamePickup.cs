using UnityEngine;

/// <summary>
/// An in-level pickup on the track. When the player touches it, its item starts at once as the
/// in-game power-up, the challenges hear which item was picked up, and the pickup is gone.
/// </summary>
public class ItemInGamePickup : MonoBehaviour
{
	public ItemBase Item;

	private bool PickedUp = false;

	void OnTriggerEnter(Collider other)
	{
		if (!PickedUp && Item != null && other.gameObject.layer == (int)LAYERS.PLAYER)
		{
			PickedUp = true;
			PowerUpManager.I().LaunchInGameItem(Item);
			MiniMissionManager.EventItemPickup(Item);
			Destroy(gameObject);
		}
	}
}
