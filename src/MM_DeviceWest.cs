/*
 * Completes once the device has pointed west, at a magnetic heading of 260 to 280 degrees, for
 * TotalSeconds in one unbroken stretch. The frame handler stamps the entry time, compares elapsed
 * time on later frames and resets on leaving the window. It writes to the label that the
 * player-start handler finds by name. The compass runs only between the level start of an active
 * mission and the next level end.
 */
using UnityEngine;

public class MM_DeviceWest : MiniMissionBase
{
    private float TotalSeconds;
    /// <summary>
    /// Time.time at which the current stretch facing west began; 0 means the device is not
    /// currently being timed.
    /// </summary>
    private float StartTime;
    UILabel MiniMissionLabel;

    public MM_DeviceWest(string ID, string title, string description, string world, int level, int total_seconds)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        TotalSeconds = total_seconds;
        StartTime = 0;
        Init();
    }

    public override void LevelStart()
    {
        StartTime = 0;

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
          

            // The window is inclusive at both ends, so a heading of 259.9 degrees resets the
            // stretch while 260 keeps it.
            if (Input.compass.magneticHeading >= 260 && Input.compass.magneticHeading <= 280)
            {
                MiniMissionLabel.text = "THE WEST";

                // Completion is never checked on the entry frame. Example: with TotalSeconds 10
                // and entry at 3.0 s, the mission completes on the first frame at or after 13.0 s.
                if (StartTime == 0)
                {
                    StartTime = Time.time;
                }
                else
                {
                   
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
                // Turning out of the window restarts the full wait and blanks the label.
                if (StartTime != 0)
                {
                    StartTime = 0;
                    MiniMissionLabel.text = string.Empty;
                }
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
