/*
 * Completes the first time the player uses a particular item, identified by its unique hash, whose
 * current level is at least ItemMinLevel. It listens on the item-used event, which uses the same
 * ItemPickupHandler delegate type as pickups. It saves and detaches as soon as a match occurs.
 */
using UnityEngine;

public class MM_PlayerUseItem : MiniMissionBase
{
    private int ItemMinLevel;
    private string ItemUniqueHash;

    public MM_PlayerUseItem(string ID, string title, string description, string world, int level, string item_hash, int min_level)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        ItemUniqueHash = item_hash;
        ItemMinLevel = min_level;
        Init();
    }

    public override void LevelStart()
    {
        if (IsActive)
        {
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
        if (IsActive)
        {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
    }

    public override void RegisterEvents()
    {
        MiniMissionManager.ePlayerUsedItem += new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerUseItem);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerUseItem(ItemBase use_item)
    {
        // Both hashes are lower-cased, so the match ignores case; an item below the minimum level
        // fails even when its hash matches.
        if (use_item.ItemUniqueHash.ToLower() == ItemUniqueHash.ToLower() && use_item.GetItemCurrentLevel() >= ItemMinLevel)
        {
            IsCompleted = true;
            IsActive = false;
            Save();
            DeRegisterEvents();
            MiniMissionManager.MissionCompleted(this);
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.ePlayerUsedItem -= new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerUseItem);
        base.DeRegisterEvents();
    }
}
