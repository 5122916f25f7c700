/*
 * Completes when the player dies while PowerUpManager reports power-up 1 as active. Only the death
 * event is used. No state is kept between events, so level start only registers the handler.
 */
using System;
using UnityEngine;

public class MM_DeathBoost : MiniMissionBase
{
	
   public MM_DeathBoost(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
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
		// The check is made when the death event is handled. The result is not stored, so each
		// death is judged on its own.
		if (PowerUpManager.I().IsPowerUpActive (1)) {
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
