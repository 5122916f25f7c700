/*
 * Completes the first time the player picks up one particular item that is at or above a minimum
 * level. The item is identified by its unique hash, compared without regard to case, and its
 * current level must be at least ItemMinLevel. Handlers are attached at level start only while the
 * mission is active. The mission saves and detaches as soon as it succeeds.
 */
using UnityEngine;

public class MM_CollectSpecificItem : MiniMissionBase
{
    private int ItemMinLevel;
    private string ItemUniqueHash;

    public MM_CollectSpecificItem(string ID, string title, string description, string world, int level, string item_hash, int min_level)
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
        MiniMissionManager.ePlayerItemPickupHandler += new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerItemPickupHandler(ItemBase picked_up_item)
    {
        // Example: with ItemMinLevel 2, an item whose hash differs only in letter case matches at
        // level 2 or 3 but not at level 1.
        if (picked_up_item.ItemUniqueHash.ToLower() == ItemUniqueHash.ToLower() && picked_up_item.GetItemCurrentLevel() >= ItemMinLevel)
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
        MiniMissionManager.ePlayerItemPickupHandler -= new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
        base.DeRegisterEvents();
    }

}
