/*
 * Completes after the device's compass heading has kept changing for TotalSeconds. Each frame
 * compares the current heading with LastMagneticHeading, a sample that is refreshed only on frames
 * whose rendered frame count is a multiple of 100. A difference above 0.2 degrees keeps the timer
 * running, and anything smaller resets it. The label is found in the player-start handler and is
 * written only when the timer resets or on completion.
 */
using UnityEngine;

public class MM_RotateAround : MiniMissionBase
{
    private float TotalSeconds;
    private float StartTime;
    UILabel MiniMissionLabel;
    /// <summary>
    /// A value of 0 doubles as no sample yet, so the timer cannot start until the first sample has
    /// been taken at a frame count that is a multiple of 100.
    /// </summary>
    private float LastMagneticHeading;

    public MM_RotateAround(string ID, string title, string description, string world, int level, int total_seconds)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        TotalSeconds = total_seconds;
        StartTime = 0;
        LastMagneticHeading = 0;
        Init();
    }

    public override void LevelStart()
    {
        StartTime = 0;
        LastMagneticHeading = 0;
        if (IsActive)
        {
            Input.compass.enabled = true;
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
        if (MiniMissionLabel != null)
        {
            MiniMissionLabel.text = string.Empty;
        }
        Input.compass.enabled = false;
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
        MiniMissionManager.ePlayerStart += HandleMiniMissionManagerPlayerStart;
        base.RegisterEvents();
    }


    void HandleMiniMissionFrameUpdate()
    {
        if (IsCompleted == false)
        {
           

            // The difference is measured against the last sample rather than the previous frame,
            // so it builds up over as many as 100 frames of turning. Crossing north, for example
            // from 359 to 1 degrees, gives -358 and still counts.
            float value = Input.compass.magneticHeading - LastMagneticHeading;
            if (Mathf.Abs(value) > 0.2f  && LastMagneticHeading != 0)
            {
                if (StartTime == 0)
                {
                    StartTime = Time.time;
                }
                else
                {
                    
                    // Example: with TotalSeconds 10 and movement first seen at 50.0 s, the mission
                    // completes on the first moving frame at or after 60.0 s.
                    if (Time.time - StartTime >= TotalSeconds)
                    {
                        MiniMissionLabel.text = string.Empty;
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
                
                if (StartTime != 0)
                {
                    StartTime = 0;
                    // Shows the heading difference that broke the stretch, as text.
                    MiniMissionLabel.text = string.Empty + value;
                }
            }

            // The sample is taken after the comparison, so a frame that resamples still compares
            // against the older value.
            if (Time.renderedFrameCount % 100 == 0)
            {
                LastMagneticHeading = Input.compass.magneticHeading;
            }

        }
    }

    public void HandleMiniMissionManagerPlayerStart()
    {
        if (MiniMissionLabel == null)
        {
            GameObject label = GameObject.Find("MiniMissionGUILabel");
            MiniMissionLabel = label.GetComponent<UILabel>();
        }

        MiniMissionLabel.text = string.Empty;
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
        MiniMissionManager.ePlayerStart -= HandleMiniMissionManagerPlayerStart;
    }
}
