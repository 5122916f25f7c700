/*
 * Data types for items. ItemObjectDef is the serialized definition that ItemManager indexes and
 * spawns from, ItemSpawnPoint describes a placement point on a block, and ItemObject holds
 * per-instance flags with overridable hooks.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemObjectDef {

    /// <summary>
    /// The order differs from ItemProperty.eItemType, so values must not be cast between the two
    /// enums.
    /// </summary>
    public enum eItemType { ITEM_NONE, ITEM_COIN, ITEM_BATTERY, ITEM_UPGRADE, ITEM_POWERUP, ITEM_PICKUP };

    public int ItemID;
    public ItemObjectDef.eItemType ItemType;
    public string ItemName;
    public GameObject ItemPrefab;
    public string ItemDescription;
    public int ItemCost;
    public bool ItemSoldInShop;
    public bool ItemStackable;
    public bool ItemCollectForget;

    public int SpawnPointID;
    public int SpawnPointGroup;

    public string ScriptComponentName;

    /// <summary>
    /// The NonSerialized fields are runtime state that ItemManager rewrites each time it picks this
    /// definition, and every use of the definition shares them.
    /// </summary>
    [System.NonSerialized]
    public List<ItemObject> CollectedItems;

    [System.NonSerialized]
    public int LastSpawnPoint;

    [System.NonSerialized]
    public bool CanSpawnAccross;

    [System.NonSerialized]
    public bool MakeCurveRow;
}

public class ItemSpawnPoint
{
    public GameObject SpawnPoint;
    public int SpawnID;
    public int SpawnGroup;
}

public class ItemObject
{
    ItemObjectDef ItemType;
    public bool Active;
    public bool Spawend;
    public bool Used;

    public Transform InGamePosition;

    public virtual void OnPickup()
    { }

    public virtual void OnUse()
    { }

    public virtual void OnUpdate()
    { }

    public virtual void OnDisable()
    { }

    public virtual void OnDestroy()
    { }

    ItemObject(ItemObjectDef item_type)
    {
        Init(item_type);
    }

    void Init(ItemObjectDef item_type)
    {
        ItemType = item_type;
        Active = Spawend = Used = false;
    }
}
