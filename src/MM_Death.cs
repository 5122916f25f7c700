/*
 * Completes when the player dies within a set number of seconds of starting. The player start
 * event records the start time, and the death handler compares the elapsed time with the limit.
 * Level start zeroes the start time so that no value is carried over from an earlier level.
 */
using System;
using UnityEngine;

public class MM_Death : MiniMissionBase
{
    private float DeathWithinSeconds;
	private float CurrentTimerStart;
	
    public MM_Death(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           float death_within)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        DeathWithinSeconds = death_within;

        Init ();
	}
	
	public override void LevelStart() {
		// If no player start event arrives, elapsed time is measured from zero, which makes it the
		// full Time.time.
		CurrentTimerStart = 0f;
		if (IsActive) {
            RegisterEvents();
            base.LevelStart();
		}
	}
	
	public override void LevelEnd()
	{
       if (IsActive) {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
	
	}
	
    public override void RegisterEvents() {
        MiniMissionManager.ePlayerStart +=
            HandleMiniMissionPlayerStart;
		MiniMissionManager.ePlayerDied +=
			HandleMiniMissionPlayerDied;
        base.RegisterEvents();
    }
	
	/// <summary>
	/// A later start event in the same level replaces the reference, so each life is timed from its
	/// own start.
	/// </summary>
	public void HandleMiniMissionPlayerStart(){
		CurrentTimerStart = Time.time;
	}
	
	public void HandleMiniMissionPlayerDied() {
		// The test is strictly less than. Example: with a start at 10 s and a limit of 5 s, a
		// death at 14.9 s completes but a death at 15 s does not.
		if (Time.time - CurrentTimerStart < DeathWithinSeconds) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
    }

    public override void DeRegisterEvents() {
        MiniMissionManager.ePlayerStart -=
            HandleMiniMissionPlayerStart;
		MiniMissionManager.ePlayerDied -=
			HandleMiniMissionPlayerDied;
    }
}
