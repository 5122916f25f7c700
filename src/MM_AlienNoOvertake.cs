/*
 * Completes the mission once a set number of seconds passes with no hostile alien getting behind
 * the player outside a junction block. When the mission is active, LevelStart subscribes to three
 * manager events. The player start event and each qualifying alien-behind event move the reference
 * time forward. A per-frame check compares the elapsed time with the limit. On completion the
 * mission saves, unsubscribes and reports itself to MiniMissionManager.
 */
using System;
using UnityEngine;

public class MM_AlienNoOvertake : MiniMissionBase
{
    /// <summary>
    /// Number of seconds that must pass without StartTime being reset. Each frame compares it with
    /// Time.time minus StartTime.
    /// </summary>
    private float SecondsNoOvertaking;
	private float StartTime;
	
    public MM_AlienNoOvertake(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           float seconds)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        SecondsNoOvertaking = seconds;
	Init ();
	}
	
	public override void LevelStart() {
		// Until the player start event fires, the reference is the level start time, so the
		// elapsed time counts from level start.
		StartTime = Time.time;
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
        MiniMissionManager.ePlayerStart +=
                    HandleMiniMissionManagerPlayerStart;
		// The handler must match the event's signature, which takes the alien and a time and
		// returns an int.
		MiniMissionManager.eAlienBehindPlayer +=
				    HandleMiniMissionManagereAlienBehindPlayer;
		MiniMissionManager.eFrameUpdate +=
					HandleMiniMissionManagerFrameUpdate;
        base.RegisterEvents();
    }
	
	void HandleMiniMissionManagerFrameUpdate() {
		// The IsCompleted test keeps a completed mission from being marked and reported again.
		// Example: with StartTime at 12 s and a limit of 20 s, the first frame at or after 32 s
		// completes.
		if ((Time.time - StartTime) >= SecondsNoOvertaking && !IsCompleted) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
    }
	
	/// <summary>
	/// Always returns 0. TimeCaught is not used; the reset uses Time.time instead.
	/// </summary>
	int HandleMiniMissionManagereAlienBehindPlayer(AlienObject AlienCaught, float TimeCaught) {
		if (!AlienCaught.IsFriendly)
		{
			
	    	// Friendly aliens, aliens with no current block and aliens on a junction block all
	    	// leave the timer running.
	    	if (AlienCaught.CurrentBlockProperty != null && AlienCaught.CurrentBlockProperty.TheBlockType != BlockProperty.BlockType.JUNCTION) 
			{
				StartTime = Time.time;
			}
		}
        return 0;
    }
	
	/// <summary>
	/// Restarts the count when the player actually starts, replacing the level-start time set in
	/// LevelStart.
	/// </summary>
	public void HandleMiniMissionManagerPlayerStart() {
		StartTime = Time.time;
	}

    public override void DeRegisterEvents() {
		MiniMissionManager.ePlayerStart -=
			            HandleMiniMissionManagerPlayerStart;
		MiniMissionManager.eAlienBehindPlayer -=
					    HandleMiniMissionManagereAlienBehindPlayer;
		MiniMissionManager.eFrameUpdate -=
						HandleMiniMissionManagerFrameUpdate;
	}
}
