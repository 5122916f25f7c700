/*
 * Completes when the power-up in a given slot stays active for ActiveForSeconds. LevelStart
 * fetches that power-up from PowerUpManager and clears StartTime. Each frame, while the power-up
 * is active, the handler holds its charge at 1, stamps StartTime on the first active frame, and
 * completes once the elapsed time reaches the target. If the power-up stops early, StartTime goes
 * back to 0 and timing starts over.
 */
using UnityEngine;

public class MM_PowerUpActiveSeconds : MiniMissionBase
{
    private float ActiveForSeconds;
    private float StartTime;
    private PowerUp ThePowerUp;
    private int PowerUpSlot;
    
    public MM_PowerUpActiveSeconds(string ID, string title, string description, string world, int level, int slot_id, float active_for_seconds)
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
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        base.RegisterEvents();
    }

    void HandleMiniMissionFrameUpdate()
    {
        if (!IsCompleted)
        {
            if (ThePowerUp != null && ThePowerUp.IsActive)
            {
                // Charge is set back to 1 on every active frame of the timed run.
                ThePowerUp.PowerUpCharge = 1;
                if (StartTime == 0)
                {
                    // A StartTime of 0 means timing has not started. Example: active from 10s with
                    // a target of 5; the mission completes on the first active frame at or after
                    // 15s.
                    StartTime = Time.time;
                }
                else if (Time.time - StartTime >= ActiveForSeconds)
                {
                    IsCompleted = true;
                    IsActive = false;
                    Save();
                    DeRegisterEvents();
                    MiniMissionManager.MissionCompleted(this);
                }
            }
            else if (StartTime != 0 && (Time.time - StartTime < ActiveForSeconds))
            {
                // The power-up went inactive before the target, so this run is discarded and
                // timing restarts at the next active frame.
                StartTime = 0;
            }
            else if (Input.touchCount == 0 && StartTime != 0 && (Time.time - StartTime >= ActiveForSeconds))
            {
                // Reached when the power-up went inactive after the target time had passed but
                // before an active frame completed the mission, and no touches are down this
                // frame.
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
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
    }
}
