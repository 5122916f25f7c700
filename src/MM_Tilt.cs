/*
 * Completes once the device's sideways acceleration, Input.acceleration.x, has stayed between
 * TiltLesser and TiltGreater inclusive for TotalTiltSeconds. TiltTimer stores the Time.time when
 * the current stretch began, and TimerActivated stops it from being restamped on later frames
 * inside the range. Leaving the range clears both.
 */
using UnityEngine;

public class MM_Tilt : MiniMissionBase
{
    private float TotalTiltSeconds;
    private float TiltTimer;
    private float TiltLesser;
    private float TiltGreater;

    private bool TimerActivated;

    public MM_Tilt(string ID, string title, string description, string world, int level, int tilt_seconds, float tilt_lesser, float tilt_greater)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        TotalTiltSeconds = tilt_seconds;
        TiltTimer = 0;
        TiltLesser = tilt_lesser;
        TiltGreater = tilt_greater;
        Init();
    }

    public override void LevelStart()
    {
        TimerActivated = false;
        TiltTimer = 0;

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

    public void HandleMiniMissionFrameUpdate()
    {
        

        Vector3 accel = Input.acceleration;
       
        // Example: with a range of -0.2 to 0.2 and 4 seconds required, holding x at 0.1 from 20.0
        // s completes the mission on the first frame at or after 24.0 s.
        if(accel.x <= TiltGreater && accel.x >= TiltLesser)
        {
            if(TimerActivated == false)
            {
                TimerActivated = true;
                TiltTimer = Time.time;
            }
            
        }
        else
        {
            TimerActivated = false;
            TiltTimer = 0;
        }
        
        // A TiltTimer of 0 means no stretch is running, so this check fails outside the range.
        // Inside the range, it can pass on the same frame the timer is set if the required time is
        // 0.
        if(Time.time - TiltTimer >= TotalTiltSeconds && TiltTimer != 0)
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
        MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
    }
}
