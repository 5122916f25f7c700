/*
 * Counts catches that alternate between two alien names, starting with the first name, and
 * completes once the required number is reached. Each level start resets the count and the
 * expected name. A catch of the expected alien raises the count and switches the expected name to
 * the other one. Any other catch leaves both the count and the expected name unchanged. Status is
 * published at level start and after every catch event.
 */
using System;
using UnityEngine;

public class MM_CatchAlternate : MiniMissionBase
{

    private string Alien1 = string.Empty;
    private string Alien2 = string.Empty;
    private int AlienCaught;
    private bool GlobalState;
    private bool Consecutively;
    /// <summary>
    /// The name the next catch must contain, matched as a case-insensitive substring of the caught
    /// alien's name.
    /// </summary>
    private string NextCatchName = string.Empty;
    private int AlienRequired;
    
    public MM_CatchAlternate(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           string alien1,
           string alien2,
           int total_number)
    {
		
		Alien1 = alien1;
		Alien2 = alien2;
		AlienRequired = total_number;
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
	
		Init ();
	}

    public override void LevelStart() {
        AlienCaught = 0;
		// Every level's run begins by expecting the first alien.
		NextCatchName = Alien1;
     	if (IsActive) {
            RegisterEvents();
            base.LevelStart();
        }
		UpdateStatus(AlienCaught, AlienRequired);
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
        base.RegisterEvents();
    }

     int HandleMiniMissionManagereEnemyCaught(AlienObject Alien, float TimeCaught) {
		if (Alien.name.ToLower().Contains(NextCatchName.ToLower())) {
				
			AlienCaught++;	
			    // Comparing with Alien1 decides the switch: after Alien1 comes Alien2, and
			    // otherwise it goes back to Alien1. Example with "red" and "blue" and a required
			    // count of 3: catching red, green, blue, red counts 3 and completes, while green
			    // counts nothing.
			    if (NextCatchName.ToLower() == Alien1.ToLower()) 
					{
						NextCatchName = Alien2;
					}
				else 
					{
						NextCatchName = Alien1;
					}				
				
			}
		
		// Checked on every catch, so a required count of zero or less completes on the first catch
		// of any alien.
		if (AlienCaught >= AlienRequired) {
		
				IsCompleted = true;
				IsActive = false;
				Save();
				DeRegisterEvents();
				MiniMissionManager.MissionCompleted(this);
		
		}
		
		UpdateStatus(AlienCaught, AlienRequired);
        return 0;
    }

     public override void DeRegisterEvents() {
        MiniMissionManager.eEnemyCaught -=
                HandleMiniMissionManagereEnemyCaught;
    }

}
