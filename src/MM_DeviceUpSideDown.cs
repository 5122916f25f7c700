/*
 * Completes once Input.deviceOrientation has stayed PortraitUpsideDown for TotalUpSideDownSeconds
 * without interruption, checked on every frame update while the mission is unfinished. StartTime
 * holds the Time.time when the current upside-down stretch began, with 0 meaning none. Any other
 * orientation clears it. Unlike the compass missions, this one uses no label and turns on no
 * sensor.
 */
using UnityEngine;

public class MM_DeviceUpSideDown : MiniMissionBase
{
    private float TotalUpSideDownSeconds;
    private float StartTime;

    public MM_DeviceUpSideDown(string ID, string title, string description, string world, int level, int upside_seconds)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        TotalUpSideDownSeconds = upside_seconds;
        StartTime = 0;
        Init();
    }

    public override void LevelStart()
    {
        StartTime = 0;

        if (IsActive)
        {
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
        if (IsActive == true)
        {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
    }

    public override void RegisterEvents()
    {
        MiniMissionManager.eFrameUpdate += HandleMiniMissionFrameUpdate;
        base.RegisterEvents();
    }

    void HandleMiniMissionFrameUpdate()
    {
        if (IsCompleted == false)
        {
            if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                // Example: with 3 seconds required and the device turned over at 40.0 s, the first
                // frame records 40.0 and the mission completes on the first frame at or after 43.0
                // s.
                if (StartTime == 0)
                {
                    StartTime = Time.time;
                }
                else
                {
                    if (Time.time - StartTime >= TotalUpSideDownSeconds)
                    {
                        IsCompleted = true;
                        IsActive = false;

                        Save();

                        DeRegisterEvents();
                        MiniMissionManager.MissionCompleted(this);
                    }
                }
            }
            else
            {
                // Any other reported orientation, including face up or face down, breaks the
                // stretch.
                if (StartTime != 0)
                {
                    StartTime = 0;
                }
            }
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
    }
}
