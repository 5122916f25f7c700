/*
 * Counts aliens whose name contains a configured text each time one gets behind the player, and
 * completes once the count reaches the target. An event is ignored when the alien has no block or
 * stands on a junction. In hard mode, a qualifying event with any other alien resets the count to
 * zero. The count starts from zero at each level start.
 */
using System;
using UnityEngine;

public class MM_AlienOvertakeInARow : MiniMissionBase
{
   	private string AlienName;
	private int AlienAmount;
	private int CurrentAlienCount;
	private bool HardMode;
	
   public MM_AlienOvertakeInARow(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           string alien_string, 
           int amount,
           bool hard_mode)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
		AlienAmount = amount;
		// Upper-cased here, so the handler only has to upper-case the alien's name to get a
		// case-insensitive match.
		AlienName = alien_string.ToUpper();
		HardMode = hard_mode;
		Init ();
		// Shows zero progress toward the target as soon as the mission is built.
		UpdateStatus(0, AlienAmount);
	}
	
	public override void LevelStart() {
		CurrentAlienCount = 0;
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
        MiniMissionManager.eAlienBehindPlayer +=
                    HandleMiniMissionManagereAlienBehindPlayer;
        base.RegisterEvents();
    }
	
	int HandleMiniMissionManagereAlienBehindPlayer(AlienObject AlienCaught, float TimeCaught) {
		if (AlienCaught.CurrentBlockProperty != null 
			&& AlienCaught.CurrentBlockProperty.TheBlockType != BlockProperty.BlockType.JUNCTION
			) 
		{
		// This is a substring test. Example: with AlienName "RED", an alien named "red_blob"
		// matches after upper-casing and the count goes up.
		if (AlienCaught.name.ToUpper().Contains(AlienName)) 
			{
			
				CurrentAlienCount ++;
			} 
			else if (HardMode)  
			{
				// Only in hard mode does a qualifying event with a different alien break the run.
				// Outside hard mode such an event leaves the count as it is.
				CurrentAlienCount = 0;
			}
			
		}
		
		// Runs for ignored events too, so the status is published again with an unchanged count.
		UpdateStatus(CurrentAlienCount, AlienAmount);
		
		// Checked on every event, so a target of zero or less completes on the first alien-behind
		// event.
		if (CurrentAlienCount >= AlienAmount) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
        return 0;
    }

    public override void DeRegisterEvents() {
        MiniMissionManager.eAlienBehindPlayer -=
            HandleMiniMissionManagereAlienBehindPlayer;
    }
}
