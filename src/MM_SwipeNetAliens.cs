/*
 * Completes when a single power swipe reports at least TotalAmountRequired aliens. Each swipe
 * event carries its own count, which is compared directly with the target. Nothing is added up
 * across swipes, so several smaller swipes never combine to meet the target. Handlers are attached
 * only while the mission is active.
 */
using UnityEngine;

public class MM_SwipeNetAliens : MiniMissionBase
{
    private int CurrentAmount;
    private float StartTime;
    private int TotalAmountRequired;
    private int PowerUpSlot;

    public MM_SwipeNetAliens(string ID, string title, string description, string world, int level, int alien_amount)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        TotalAmountRequired = alien_amount;
        StartTime = 0;
        Init();
    }

    public override void LevelStart()
    {
        CurrentAmount = 0;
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
        MiniMissionManager.ePlayerPowerSwipe += new MiniMissionManager.IntVoidUpdateEventHandler(HandleMiniMissionManagerPowerSwipe);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerPowerSwipe(int swipe_amount)
    {
        // Example: with a target of 5, a swipe reporting 5 or 7 completes the mission, while
        // swipes of 3 and then 4 do not.
        if (swipe_amount >= TotalAmountRequired)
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
        MiniMissionManager.ePlayerPowerSwipe -= new MiniMissionManager.IntVoidUpdateEventHandler(HandleMiniMissionManagerPowerSwipe);
    }
}
