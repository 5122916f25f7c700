/*
 * Completes after the player activates one specific power-up a required number of times within a
 * single level. The power-up is identified by its item hash. Every power-up event refreshes the
 * displayed progress, but only activations whose ItemData hash equals ItemHashID add to
 * CurrentAmount. LevelStart resets CurrentAmount to zero.
 */
using UnityEngine;

public class MM_PowerUpUsedTimes : MiniMissionBase
{
    private int CurrentAmount;
    private float StartTime;
    private int TotalAmountRequired;
    private int PowerUpSlot;
    private string ItemHashID;

    public MM_PowerUpUsedTimes( string ID, string title, string description, string world, int level, int x_times, string itemhashid)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        TotalAmountRequired = x_times;
        StartTime = 0;
        ItemHashID = itemhashid;
        Init();
        // Shows 0 of the target from construction, before any level has run.
        UpdateStatus(0, TotalAmountRequired);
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
        MiniMissionManager.ePlayerPowerUp +=  new MiniMissionManager.PowerUpEventHandler(HandleMiniMissionManagerePlayerPowerUp);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerPowerUp(PowerUp power_up, bool activated)
    {
        // An ordinal, case-sensitive comparison; deactivations and other power-ups leave the count
        // unchanged but still refresh the status.
        if (power_up.ItemData.ItemUniqueHash == ItemHashID && activated)
        {
            CurrentAmount++;
        }
        UpdateStatus(CurrentAmount, TotalAmountRequired);
        // Checked on every power-up event, so a target of 0 or less completes on the first event
        // of any kind.
        if (CurrentAmount >= TotalAmountRequired)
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
        MiniMissionManager.ePlayerPowerUp -= new MiniMissionManager.PowerUpEventHandler(HandleMiniMissionManagerePlayerPowerUp);
    }
}
