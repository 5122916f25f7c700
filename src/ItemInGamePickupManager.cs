using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes the in-level pickups that the track generator places on blocks: each carries one in-game
/// spawn item picked at random (these are never bought, only levelled up, so every one can appear).
/// Made on first use when the scene holds none.
/// </summary>
public class ItemInGamePickupManager : MonoBehaviour
{
	private const string PICKUP_PREFAB = "Prefabs/Pickups/ItemInGamePickup";

	private static ItemInGamePickupManager Instance = null;

	void Awake()
	{
		Instance = this;
	}

	public static ItemInGamePickupManager I()
	{
		if (Instance == null)
		{
			GameObject manager_go = new GameObject("ItemInGamePickupManager");
			Instance = manager_go.AddComponent<ItemInGamePickupManager>();
		}
		return Instance;
	}

	/// <summary>
	/// A new pickup holding a random in-game item that names a power-up class, or null when the
	/// item database has none. It is on the pickups layer, so it is cleaned up with its block.
	/// </summary>
	public ItemInGamePickup GetRandomPickupItem()
	{
		List<ItemBase> items = ItemBaseManager.GetItemsFromCategory(ItemBase.eItemType.ITEM_INGAME_SPAWN);
		items.RemoveAll(delegate(ItemBase item) { return string.IsNullOrEmpty(item.ItemPowerUpClassName); });
		if (items.Count == 0)
		{
			return null;
		}

		GameObject pickup_go = (GameObject)Instantiate(Resources.Load(PICKUP_PREFAB, typeof(GameObject)));
		pickup_go.layer = BlockProperty.LAYER_PICKUPS;
		ItemInGamePickup pickup = pickup_go.GetComponent<ItemInGamePickup>();
		if (pickup == null)
		{
			pickup = pickup_go.AddComponent<ItemInGamePickup>();
		}
		pickup.Item = items[Random.Range(0, items.Count)];
		return pickup;
	}
}
