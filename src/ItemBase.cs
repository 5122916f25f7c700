using UnityEngine;

/// <summary>
/// One entry of the item database (ItemListAsset). The item data is fixed; what the player owns
/// is kept in PlayerProfile under the item's hash (count and level), and what is equipped in the
/// profile's special-weapon ID and customisable keys.
/// </summary>
[System.Serializable]
public class ItemBase
{
	public enum eItemType
	{
		ITEM_NONE,
		ITEM_BOOST_SYSTEM,
		ITEM_GADGET,
		ITEM_REGENERATION,
		ITEM_INGAME_SPAWN,
		ITEM_CUSTOMISABLE,
		ITEM_SOCIAL_NETWORK,
		ITEM_INAPP_SHOP
	}

	/// <summary>
	/// Names go into the profile's customisable keys (CUST_character_part).
	/// </summary>
	public enum eCustomisable
	{
		eC_BODY,
		eC_EXTRAS,
		eC_JETPACK,
		eC_NET
	}

	public int ItemID;
	public string ItemUniqueHash = string.Empty;
	public eItemType ItemType = eItemType.ITEM_NONE;
	public string ItemName = string.Empty;
	public string ItemDescription = string.Empty;
	public string ItemImage = string.Empty;
	public string ItemPreviewImage = string.Empty;
	public string ItemSoundName = string.Empty;
	public int ItemCost;
	/// <summary>
	/// Cost of going from level N to level N+1 is at index N.
	/// </summary>
	public int[] ItemUpgradeLevelCost = new int[0];
	/// <summary>
	/// Power-ups read the value of level N at index N-1.
	/// </summary>
	public float[] ItemUpgradeLevelValue = new float[0];
	/// <summary>
	/// Hash of the item this one upgrades; empty or "-1" for a normal item.
	/// </summary>
	public string ItemDependsOn = string.Empty;
	public bool ItemConsumeable;
	public bool ItemSoldInShop;
	public bool AlwaysEquipped;
	public int ItemStarsToUnlock;
	/// <summary>
	/// Power-up bar slot of the item when equipped; -1 for none.
	/// </summary>
	public int ItemPowerUpSlot = -1;
	public string ItemPowerUpClassName = string.Empty;
	public eCustomisable CustomisableType = eCustomisable.eC_BODY;
	public string CustomisableName = string.Empty;

	/// <summary>
	/// The level at which an item counts as fully upgraded, the same cap ItemBaseManager.UpgradeItem uses.
	/// </summary>
	private const int MAX_ITEM_LEVEL = 5;

	public int GetItemCount()
	{
		return PlayerProfile.I().GetItemCount(ItemUniqueHash);
	}

	public int GetItemCurrentLevel()
	{
		return PlayerProfile.I().GetItemLevel(ItemUniqueHash);
	}

	public void ModifyItemCount(int amount)
	{
		PlayerProfile.I().ModifyItemCount(ItemUniqueHash, amount);
	}

	public void ModifyItemLevel(int amount)
	{
		PlayerProfile.I().ModifyItemLevel(ItemUniqueHash, amount);
	}

	public int GetItemCost()
	{
		return ItemCost;
	}

	/// <summary>
	/// Cost of the next level from the current one.
	/// </summary>
	public int GetLevelUpgradeCost()
	{
		return ItemUpgradeLevelCost[GetItemCurrentLevel()];
	}

	public bool IsFullyUpgraded()
	{
		return GetItemCurrentLevel() >= MAX_ITEM_LEVEL;
	}

	public bool IsUpradeItem()
	{
		return ItemDependsOn != string.Empty && ItemDependsOn != "-1";
	}

	/// <summary>
	/// Owned when it is always equipped or has any level or any count.
	/// </summary>
	public bool PlayerHasItem()
	{
		return AlwaysEquipped || GetItemCurrentLevel() > 0 || GetItemCount() > 0;
	}

	/// <summary>
	/// Always-equipped items are always on; a wearable is on when the current character wears its
	/// name in its part; any other item when it is the profile's special weapon.
	/// </summary>
	public bool PlayerHasEquippedItem()
	{
		if (AlwaysEquipped)
			return true;

		if (ItemType == eItemType.ITEM_CUSTOMISABLE)
			return PlayerProfile.I().GetCharacterCustomisable(CustomisableType) == CustomisableName.ToLower();

		string weapon_id = PlayerProfile.I().GetCurrentSpecialWeaponID();
		return weapon_id != null && weapon_id.ToLower() == ItemUniqueHash.ToLower();
	}

	public string GetItemName()
	{
		return ItemName;
	}

	public string GetItemDesc()
	{
		return ItemDescription;
	}
}
