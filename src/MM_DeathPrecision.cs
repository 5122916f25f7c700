/*
 * Completes when the player dies with the level score inside an inclusive range. The only
 * subscription is to the death event. Its handler reads the score from TheGame and compares it
 * with both limits. No state is kept between deaths.
 */
using System;
using UnityEngine;

public class MM_DeathPrecision : MiniMissionBase
{
    /// <summary>
    /// Lower end of the score range; the range includes both limits.
    /// </summary>
    private float DeathScoreLowLimit;
	/// <summary>
	/// Upper end of the score range. If it is below the lower limit, no score can complete the
	/// mission.
	/// </summary>
	private float DeathScoreHighLimit;
	private float CurrentTimerStart;

   public MM_DeathPrecision(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           float death_score_low_limit,
           float death_score_high_limit)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        DeathScoreHighLimit = death_score_high_limit;
        DeathScoreLowLimit = death_score_low_limit;

        Init ();
	}
	
	public override void LevelStart() {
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
        MiniMissionManager.ePlayerDied +=
            HandleMiniMissionPlayerDied;
        base.RegisterEvents();
    }
	
	public void HandleMiniMissionPlayerDied() {
		// Example: limits of 100 and 200 complete at a score of 100, 150 or 200, but not at 99 or
		// 201.
		if ((TheGame.I().GetLevelScore() >= DeathScoreLowLimit) && (TheGame.I().GetLevelScore() <= DeathScoreHighLimit))
		{
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);

		}
    }

    public override void DeRegisterEvents() {
        MiniMissionManager.ePlayerDied -=
            HandleMiniMissionPlayerDied;
    }
}
