/*
 * Completes once the player has survived a set number of seconds since the player start event.
 * Level start sets the reference time. The start event replaces it with Time.time, and each frame
 * compares the elapsed time with the limit. On completion the mission saves, unsubscribes from the
 * frame event and reports itself.
 */
using System;
using UnityEngine;

public class MM_Survive : MiniMissionBase
{
    /// <summary>
    /// Time.time at the latest player start, or positive infinity before one arrives in the current
    /// level.
    /// </summary>
    private float StartTime;
    /// <summary>
    /// Required seconds of survival after the start event.
    /// </summary>
    private float SurviveTime;

   public MM_Survive(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           float time_alive)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;

        SurviveTime = time_alive;

        Init ();
	}
	
	public override void LevelStart() {
		// Until the player start event fires, the reference time is infinite, so no elapsed time
		// is counted.
		StartTime = float.PositiveInfinity;
		if (IsActive) {
             RegisterEvents();
             base.LevelStart();
        }
	}
	
	public override void LevelEnd() {
       if (IsActive) {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }	
	}
	
    public override void RegisterEvents() {
        MiniMissionManager.eFrameUpdate +=
            HandleMiniMissionFrameUpdate;
		MiniMissionManager.ePlayerStart += HandleMiniMissionPlayerStart;
        base.RegisterEvents();
    }
	
	public void HandleMiniMissionFrameUpdate() {
  
		// With a start at 40 s and a limit of 30 s, completion happens at 70 s.
		if (Time.time - StartTime >= SurviveTime) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
    }
	
	public void HandleMiniMissionPlayerStart() {
		// A later start event in the same level replaces the reference, so the count begins again
		// from that moment.
		StartTime = Time.time;
	}

    public override void DeRegisterEvents() {
        MiniMissionManager.eFrameUpdate -=
            HandleMiniMissionFrameUpdate;
   
    }
}
