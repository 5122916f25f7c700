/*
 * Completes when the player dies after collecting at least AmountRequired items, as long as the
 * death comes within DeathTime seconds of reaching that count. Pickups increase ItemAmount. A
 * per-frame check stamps Timer on the first frame the count is met, and the death handler measures
 * the time elapsed since then. A DeathTime of 0 removes the time limit. The counter and the timer
 * both reset on each LevelStart.
 */
using UnityEngine;

public class MM_ItemCollectDeath : MiniMissionBase
{
    private int ItemAmount;
    private int AmountRequired;
    private float DeathTime;
    private float Timer;

    public MM_ItemCollectDeath(string ID, string title, string description, string world, int level, int amount_required, float death_time)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        AmountRequired = amount_required;
        DeathTime = death_time;
        Init();
    }

    public override void LevelStart()
    {
        Timer = 0f;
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
        MiniMissionManager.ePlayerDied += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerDied);
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        MiniMissionManager.ePlayerItemPickupHandler += new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
        base.RegisterEvents();
    }

    /// <summary>
    /// Timer starts on the first frame the count reaches AmountRequired (LevelStart zeroes it).
    /// </summary>
    void HandleMiniMissionFrameUpdate()
    {
        if (ItemAmount >= AmountRequired && Timer == 0f)
        {
            Timer = Time.time;
        }
    }

    void HandleMiniMissionManagerePlayerItemPickupHandler(ItemBase picked_up_item)
    {
        // Any item counts, whatever its type.
        ItemAmount++;
    }

    public void HandleMiniMissionPlayerDied()
    {
        if (!IsCompleted)
        {
            // If death comes before the count is met, Timer is still 0 and the elapsed time is the
            // whole game clock, but the count test below rejects that death anyway. Example:
            // DeathTime 5 and the count met at 40s; a death at 44s passes and a death at 46s does
            // not.
            if (Time.time - Timer <= DeathTime || DeathTime == 0)
            {


                // Collecting more than required still passes here.
                if (ItemAmount >= AmountRequired)
                {
                    IsCompleted = true;
                    IsActive = false;
                    Save();
                    DeRegisterEvents();
                    MiniMissionManager.MissionCompleted(this);
                }
            }
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.ePlayerDied -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerDied);
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        MiniMissionManager.ePlayerItemPickupHandler -= new MiniMissionManager.ItemPickupHandler(HandleMiniMissionManagerePlayerItemPickupHandler);
    }

}
