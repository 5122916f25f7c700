/*
 * Completes when the player dies having caught exactly the configured number of hostile aliens,
 * and the death comes within a set number of seconds of the last catch. Each catch event records
 * the current time and counts the alien if it is not friendly. The death handler checks both the
 * count and the time gap. The count resets at each level start.
 */
using UnityEngine;

public class MM_CatchDeathTimed : MiniMissionBase
{
    private int NoAliensCaught;
	private int AliensToCatch;
	/// <summary>
	/// Number of whole seconds allowed between the last catch and the death.
	/// </summary>
	private int DeathTime;
	/// <summary>
	/// Time.time at the most recent catch event of any alien, friendly or not.
	/// </summary>
	private float TheDeathTimer;
	
	public MM_CatchDeathTimed(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level, int aliens_to_catch, int death_time)
    {
        AliensToCatch = aliens_to_catch;
    	DeathTime = death_time;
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

    public override void DeRegisterEvents() {
        MiniMissionManager.eEnemyCaught -=
            HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.ePlayerDied -=
			HandleMiniMissionPlayerDied;
    }
    int HandleMiniMissionManagereEnemyCaught(AlienObject AlienCaught, float TimeCaught) {

		// Set before the friendly check, so a friendly catch also restarts the death window.
		TheDeathTimer = Time.time;
        if (!AlienCaught.IsFriendly)
        	{
                NoAliensCaught ++;
			}
            return 0;
    }
	
	public void HandleMiniMissionPlayerDied() {

		// Example: with AliensToCatch 3, DeathTime 5 and the last catch at 40 s, a death at 44 s
		// with three hostile catches completes, while a death at 46 s does not. Four catches fail
		// the equality test.
		if ((NoAliensCaught == AliensToCatch) &&  (Time.time - TheDeathTimer  <= DeathTime))
		{
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
	}

}
