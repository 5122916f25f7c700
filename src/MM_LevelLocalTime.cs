/*
 * Completes when the player starts a level at or after a given time of day on the device's local
 * clock. Only the hour and minute of DateTimeWhenToPlay are compared; its date is ignored, so any
 * day qualifies. The check runs once per player-start event.
 */
using UnityEngine;
using System;

public class MM_LevelLocalTime : MiniMissionBase 
{
    private DateTime DateTimeWhenToPlay;
	
	public MM_LevelLocalTime(  string ID, string title, string description, string world, int level, DateTime time_to_play )
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
        DateTimeWhenToPlay = time_to_play;
		base.Init();
	}

    public override void LevelStart()
    {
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
        MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerePlayerStart);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagerePlayerStart()
    {
        DateTime local_now = DateTime.UtcNow.ToLocalTime();
        // Example: a target of 18:30 passes at 18:30, 18:45 or 21:00 and fails at 18:29 or 07:00;
        // nothing limits the window before midnight.
        if (local_now.Hour > DateTimeWhenToPlay.Hour
            || (local_now.Hour == DateTimeWhenToPlay.Hour && local_now.Minute >= DateTimeWhenToPlay.Minute))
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
        MiniMissionManager.ePlayerStart -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerePlayerStart);
    }
}
