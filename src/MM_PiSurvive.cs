/*
 * Completes once TheGame's level timer reports a difference of at least 194 during a frame update.
 * Only the frame event is used and no state is kept, so completion depends on the level timer
 * alone.
 */
using System;
using UnityEngine;

public class MM_PiSurvive : MiniMissionBase
{
   public MM_PiSurvive(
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
        MiniMissionManager.eFrameUpdate +=
            HandleMiniMissionFrameUpdate;
        base.RegisterEvents();
    }
	
	public void HandleMiniMissionFrameUpdate() {
  
		// Checked on every frame while the mission is subscribed. The first frame at or past the
		// threshold completes the mission, and DeRegisterEvents stops any further checks.
		if (TheGame.I().LevelTimer.Difference() >= 194f) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
    }
	

    public override void DeRegisterEvents() {
        MiniMissionManager.eFrameUpdate -=
            HandleMiniMissionFrameUpdate;
   
    }
}
