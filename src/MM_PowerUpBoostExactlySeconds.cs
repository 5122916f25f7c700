/*
 * Completes when the power-up named Speed is deactivated after being active for ActiveForSeconds,
 * give or take half a second. A power-up event with activated true records StartTime. An event
 * with activated false measures the elapsed time against that window. Events for other power-ups
 * are ignored.
 */
using UnityEngine;

public class MM_PowerUpBoostExactlySeconds : MiniMissionBase
{
    private float ActiveForSeconds;
    private float StartTime;
    private PowerUp ThePowerUp;
    private int PowerUpSlot;

    public MM_PowerUpBoostExactlySeconds(string ID, string title, string description, string world, int level, int slot_id, float active_for_seconds)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        ActiveForSeconds = active_for_seconds;
        StartTime = 0;
        PowerUpSlot = slot_id;
        Init();
    }

    public override void LevelStart()
    {
        StartTime = 0;
        ThePowerUp = PowerUpManager.I().GetPowerUpObject(PowerUpSlot);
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
        MiniMissionManager.ePlayerPowerUp += new MiniMissionManager.PowerUpEventHandler(HandleMiniMissionManagerePlayerPowerUp);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerPowerUp(PowerUp power_up, bool activated)
    {
        if (power_up.Name == "Speed")
        {
            if (activated == true)
            {
                // Each activation restarts the measurement, so only the most recent activation
                // counts.
                StartTime = Time.time;
            }
            else if (Time.time - StartTime >= ActiveForSeconds - 0.5 && Time.time - StartTime <= ActiveForSeconds + 0.5)
            {
                // Example: with a target of 5, a deactivation 4.5 to 5.5 seconds after activation
                // completes the mission, while 4.4 or 5.6 does not. StartTime is not reset after a
                // miss.
                IsCompleted = true;
                IsActive = false;
                Save();
                DeRegisterEvents();
                MiniMissionManager.MissionCompleted(this);

            }
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.ePlayerPowerUp -= new MiniMissionManager.PowerUpEventHandler(HandleMiniMissionManagerePlayerPowerUp);
    }
}
