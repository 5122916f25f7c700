/*
 * Completes when the player dies having caught exactly one hostile alien in the current level. The
 * catch counter resets at each level start and rises only for aliens that are not friendly. The
 * death handler reads the counter. Dying with zero catches, or with two or more, leaves the
 * mission open.
 */
using UnityEngine;

public class MM_CatchDeath : MiniMissionBase
{
    /// <summary>
    /// Hostile catches made so far this level. Friendly catches are not counted.
    /// </summary>
    private int NoAliensCaught;
	
	public MM_CatchDeath(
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
		NoAliensCaught = 0;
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
        MiniMissionManager.eEnemyCaught +=
            HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.ePlayerDied +=
			HandleMiniMissionPlayerDied;
        base.RegisterEvents();
    }
	
	/// <summary>
	/// Always returns 0, and TimeCaught is not used.
	/// </summary>
	int HandleMiniMissionManagereEnemyCaught(AlienObject AlienCaught, float TimeCaught) {
		if (!AlienCaught.IsFriendly)
			{
           		 NoAliensCaught ++;
			}
        return 0;
    }
	
	public void HandleMiniMissionPlayerDied() {
		// This is an equality test, not "at least": catching a second hostile alien before dying
		// means this death cannot complete the mission.
		if (NoAliensCaught == 1) {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
    }

    public override void DeRegisterEvents() {
        MiniMissionManager.eEnemyCaught -=
            HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.ePlayerDied -=
			HandleMiniMissionPlayerDied;
    }
}
