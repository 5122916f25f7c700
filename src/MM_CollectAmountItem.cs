/*
 * Counts every item the player picks up during a level and completes the mission once that count
 * reaches AmountRequired. Pickup events raise the counter and refresh the displayed status. A
 * per-frame check, not the pickup handler, sees that the target is met and finishes the mission.
 * The counter goes back to zero on each LevelStart, so progress lasts only one level, and the
 * handlers are attached only while the mission is active.
 */
using UnityEngine;

public class MM_CollectAmountItem : MiniMissionBase
{
    private int ItemAmount;
    private int AmountRequired;

    public MM_CollectAmountItem(string ID, string title, string description, string world, int level, int amount_required)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        AmountRequired = amount_required;
        Init();
        // Shows 0 of AmountRequired from construction, before any level has run.
        UpdateStatus(0, AmountRequired);
    }

    public override void LevelStart()
    {
        ItemAmount = 0;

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
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        MiniMissionManager.ePlayerItemPickupHandler += new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerItemPickupHandler(ItemBase picked_up_item)
    {
        // Any item counts; the handler never inspects the picked-up item.
        ItemAmount++;
        UpdateStatus(ItemAmount, AmountRequired);
    }

    void HandleMiniMissionFrameUpdate()
    {
        // IsCompleted stops a second completion if the frame event fires again before the handlers
        // are detached.
        if (!IsCompleted && ItemAmount >= AmountRequired)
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
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        MiniMissionManager.ePlayerItemPickupHandler -= new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
    }
}
