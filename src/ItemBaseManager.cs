/*
 * Loads the item database asset from Resources and answers catalogue queries over its item list:
 * lookups by hash or ID, filters by category, and fixed orderings for menus. Init must run before
 * any query; the list getters call it lazily when ItemsByName is null, but the hash, ID, purchase
 * and upgrade methods read AllItems directly. Purchases, upgrades and earned items change item
 * counts or levels through ItemBase, move money through PlayerProfile, then call
 * CloudPrefs.synchronize. Init also unlocks the dependent items of always-equipped entries and
 * caches the player's store card flags.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ItemBaseManager
{
	public static ItemListAsset AllItems;
	public static Dictionary<string, ItemBase> ItemsByName = null;
	public static bool HasGoldenCard;
	public static bool HasPlatinumCard;
	
	public static void Init()
	{
		// ItemsByName is assigned before loading so that GetDependedItems, called below, sees it
		// non-null and does not re-enter Init.
		ItemsByName = new Dictionary<string, ItemBase>();
		AllItems = (ItemListAsset)Resources.Load("Data/Items/GameItemDatabase", typeof(ItemListAsset));

		//////////////////////////////
		// Look for Always Equipped items and level them up if they are locked.
		for(int i = 0; i < AllItems.ItemList.Count; i++) {
			if(AllItems.ItemList[i].AlwaysEquipped == true) {
				List<ItemBase> depended_items = ItemBaseManager.GetDependedItems(AllItems.ItemList[i]);
				if(depended_items != null && depended_items.Count > 0) {
					for(int j = 0; j < depended_items.Count; j++) {
						if(depended_items[j].GetItemCurrentLevel() == 0) {
							depended_items[j].ModifyItemLevel(1);
						}
					}
				}
			}
		}

		// The card flags are read once here and are not refreshed by the other methods.
		HasGoldenCard = PlayerProfile.I().HasPlayerGoldenStoreCard();
		HasPlatinumCard = PlayerProfile.I().HasPlayerPlatinumStoreCard();
	}

	public static ItemBase GetItemBase(string item_name)
	{
		if(ItemsByName.ContainsKey(item_name)) {
			return ItemsByName[item_name];
		}
		return null;
	}

	public static ItemBase GetItemFromHash(string item_hash)
	{
		for(int i = 0; i < AllItems.ItemList.Count; i++) {
			// Hashes are matched ignoring case; the first match in list order is returned, or null
			// if none matches.
			if(AllItems.ItemList[i].ItemUniqueHash.ToLower() == item_hash.ToLower())
			{
				return AllItems.ItemList[i];
			}
		}
		return null;
	}

	public static List<ItemBase> GetItems()
	{
		if(ItemsByName == null) { Init(); }
		return AllItems.ItemList;
	}

	public static List<ItemBase> GetDependedItems(ItemBase item)
	{
		if(ItemsByName == null) { Init(); }

		List<ItemBase> ret = new List<ItemBase>(5);

		for(int i=0; i<AllItems.ItemList.Count; i++) 
		{
			// A dependent is any item whose ItemDependsOn equals this item's hash, ignoring case.
			if(AllItems.ItemList[i].ItemDependsOn.ToLower() == item.ItemUniqueHash.ToLower())
			{
				ret.Add(AllItems.ItemList[i]);
			}
		}

		return ret;
	}

	public static List<ItemBase> GetItems(ItemBase.eItemType category)
	{
		if(ItemsByName == null) { Init(); }

		List<ItemBase> ret = new List<ItemBase>(50);

		for(int i=0; i<AllItems.ItemList.Count; i++) 
		{
			if(AllItems.ItemList[i].ItemType == category)
			{
				ret.Add(AllItems.ItemList[i]);
			}
		}

		return ret;
	}

	public static bool HasPlayerItem(int itemID)
	{		
		for(int i=0; i<AllItems.ItemList.Count; i++) 
		{
			if(AllItems.ItemList[i].ItemID == itemID)
			{
				// Owned means a level above 0 or a count above 0 on any entry with this ID.
				if(AllItems.ItemList[i].GetItemCurrentLevel() > 0 || AllItems.ItemList[i].GetItemCount() > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static bool HasPlayerItem(string itemhash)
	{		
		for(int i=0; i<AllItems.ItemList.Count; i++) 
		{
			if(AllItems.ItemList[i].ItemUniqueHash.ToLower() == itemhash.ToLower())
			{
				if(AllItems.ItemList[i].GetItemCurrentLevel() > 0 || AllItems.ItemList[i].GetItemCount() > 0)
				{
					return true;
				}
			}
		}
		return false;
	}


	public static bool EarnItem(ItemBase my_item, int money_earned)
	{
	
		// The item is granted only while its count is below 1, so earning the same item again
		// returns false and pays nothing.
		if(my_item.GetItemCount() < 1)
		{
			my_item.ModifyItemCount(1);
			PlayerProfile.I().EarnMoney(money_earned);
			CloudPrefs.synchronize();
			return true;
		}
		return false;
	}

	public static bool BuyItem(ItemBase my_item)
	{
		// Equal money is enough, e.g. a cost of 100 with 100 remaining passes.
		if(my_item.GetItemCost() <= PlayerProfile.I().GetTotalMoneyRemaining())
		{
			// Consumables can be bought repeatedly; other items only when the player does not
			// already own them.
			if(my_item.ItemConsumeable || !my_item.PlayerHasItem())
			{
				if(my_item.ItemConsumeable)
				{
					my_item.ModifyItemCount(1);
				}
				else if(my_item.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
				{
					if(my_item.GetItemCount() < 1)
					{
						my_item.ModifyItemCount(1);
					}
				}
				else if(my_item.ItemType == ItemBase.eItemType.ITEM_GADGET)
				{
					if(my_item.GetItemCount() < 1)
					{
						my_item.ModifyItemCount(1);
					}
					
					// Get Item's Upgrade(s) and level up
					List<ItemBase> depended_items = ItemBaseManager.GetDependedItems(my_item);
					for(int i = 0; i < depended_items.Count; i++) {
						if(depended_items[i].GetItemCurrentLevel() == 0) {
							depended_items[i].ModifyItemLevel(1);
						}
					}
				}

				// Money is spent after whichever branch ran, including for item types that no
				// branch above handles.
				PlayerProfile.I().SpendMoney( my_item.GetItemCost() );
				CloudPrefs.synchronize();
				return true;
			}
		}
		return false;
	}

	public static bool UpgradeItem(ItemBase my_item)
	{
		// Level 5 is the cap: an item at level 4 can go to 5, and at 5 this returns false without
		// spending.
		if(my_item.GetItemCurrentLevel() < 5 && my_item.GetLevelUpgradeCost() <= PlayerProfile.I().GetTotalMoneyRemaining())
		{
			PlayerProfile.I().SpendMoney(my_item.GetLevelUpgradeCost());
			my_item.ModifyItemLevel(1);
			CloudPrefs.synchronize();
			return true;
		}
		return false;
	}

	public static List<ItemBase> GetItemsFromCategory(ItemBase.eItemType ItemType)
	{
		if(ItemsByName == null) { Init(); }
		
		List<ItemBase> ret = new List<ItemBase>(50);
		
		for(int i=0; i< AllItems.ItemList.Count; i++)
		{
			// Upgrade items are left out, so only base items of the category are listed.
			if( AllItems.ItemList[i].ItemType == ItemType && !AllItems.ItemList[i].IsUpradeItem() )
			{
				ret.Add( AllItems.ItemList[i] );
			}
		}
		
		return ret;
	}

	public static List<ItemBase> GetItemsInCategoryOrder(ItemBase.eItemType[] ItemTypes)
	{
		if(ItemsByName == null) { Init(); }
		
		List<ItemBase> ret = new List<ItemBase>(50);
		
		// Results are grouped in the order of the given types; a type listed twice adds its items
		// twice.
		foreach(ItemBase.eItemType type in ItemTypes)
		{
			for(int i=0; i< AllItems.ItemList.Count; i++)
			{
				if( AllItems.ItemList[i].ItemType == type && !AllItems.ItemList[i].IsUpradeItem() )
				{
					ret.Add( AllItems.ItemList[i] );
				}
			}
		}
		
		return ret;
	}

	public static List<ItemBase> GetItemsInCustomiseOrder()
	{		
		// Matching is exact and case-sensitive; items whose CustomisableName is not in this array
		// are omitted.
		string[] character_name_orders = new string[] { "easter","Redbilly","School","Bunny","Santa","Cop","Pirate","King","Zombie","Ninja","leprechaun" };

		if(ItemsByName == null) { Init(); }
		
		List<ItemBase>                  ret   = new List<ItemBase>(50);
		Dictionary<string, bool>        added = new Dictionary<string, bool>(10);

		for(int j=0; j<character_name_orders.Length; j++)
		{
			for(int i=0; i< AllItems.ItemList.Count; i++)
			{
				if( AllItems.ItemList[i].CustomisableName == character_name_orders[j] && !ret.Contains(AllItems.ItemList[i]))
				{
					ret.Add(AllItems.ItemList[i] );
				}
			}
		}
		
		return ret;
	}
}
