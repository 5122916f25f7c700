/*
 * Completes once the hostile catches in the level reach the current level's MinAliens. The catch
 * handler counts the aliens and the frame handler does the comparison. Completion is therefore
 * noticed on the next frame update after the count reaches the threshold. The count resets at each
 * level start.
 */
using System;
using UnityEngine;

public class MM_TutorialFinish : MiniMissionBase
{
	/// <summary>
	/// Hostile catches this level; friendly catches are not counted.
	/// </summary>
	private int Aliens;

   	 public MM_TutorialFinish(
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
		Aliens = 0;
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
            HandleMiniMissionManagerFrameUpdate;
		MiniMissionManager.eEnemyCaught +=
					HandleMiniMissionManagereEnemyCaught;
        base.RegisterEvents();
    }
	
	int HandleMiniMissionManagereEnemyCaught(AlienObject TheAlien, float TimeCaught) {
        	if (!TheAlien.IsFriendly)
				{
	            	Aliens++;
				}
			return 0;
    }
							
	void HandleMiniMissionManagerFrameUpdate() {
		// Reads WorldManager.CurrentLevel on every frame, so the threshold follows whichever level
		// is current. A MinAliens of zero or less completes on the first frame.
		if (Aliens >= WorldManager.CurrentLevel.MinAliens) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
	}

    public override void DeRegisterEvents() {
        MiniMissionManager.eFrameUpdate -=
            HandleMiniMissionManagerFrameUpdate;
		MiniMissionManager.eEnemyCaught -=
					HandleMiniMissionManagereEnemyCaught;
    }
}
