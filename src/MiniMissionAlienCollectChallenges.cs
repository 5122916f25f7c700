/*
 * Tracks catches of aliens whose name contains both a configured name and a configured color, and
 * completes once the target is reached on a matching catch. In global mode the count carries
 * across levels through MiniMissionStates: Save writes it as text and Load parses it back.
 * Otherwise the count resets at each level start. In consecutive mode, a catch that does not match
 * resets the count. CanBeActivated refuses and deactivates the mission when the current level or
 * world differs from the assigned one.
 */
using System;
using UnityEngine;

public class MiniMissionAlienCollectChallenges : MiniMissionBase
{
   	private string AlienName = string.Empty;
	private string AlienColor = string.Empty;
	private int AliensCaught;
	private int AlienTarget;
	private bool GlobalState;
	private bool Consecutively;
	
	private string LastCatchName;
	private string normal_desc = string.Empty;
 
 	public MiniMissionAlienCollectChallenges( 
		string id, 
		string title, 
		string desc,
		int points,
		int level,
		string world,
		int caught_number, 
		string alien_name,
		string alien_color,
		bool global_game, 
		bool consecutive,
		string mission_group)
	{
		MiniMissionID = id.ToUpper();
		MiniMissionTitle = title;
		MiniMissionPoints = points;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
        // Name and color are lowered here, so the handler only has to lower the alien's name to
        // match without regard to case.
        AlienName = alien_name.ToLower();
		AlienColor = alien_color.ToLower();
		AlienTarget = caught_number;
		GlobalState = global_game;
		MiniMissionGroup = mission_group;
		
		// A single state slot holds the caught count as text for global mode.
		MiniMissionStates = new string[1];
		MiniMissionStates[0] = string.Empty; 

		normal_desc = desc;
		MiniMissionDescription = desc;

		IsCompleted = false;

		Consecutively = consecutive;
		Init ();

		UpdateStatus(0, AlienTarget);
	}
	
   public override void Init ()
    {		

		base.Init ();
    }
	
public override void Load() {
        base.Load();
        // Only global mode restores a count. If parsing fails, AliensCaught keeps its value; for
        // example, a stored "7" restores 7 catches.
        if (GlobalState && MiniMissionStates != null &&
            MiniMissionStates.Length > 0) {
            int thisInt = 0;
            if (int.TryParse(MiniMissionStates[0], out thisInt)) {
                AliensCaught = thisInt;
            }
        }
    }

    public override void Save() {
        if (GlobalState) {
            // Concatenating with an empty string turns the count into text, so 12 becomes "12"
            // before the base save.
            MiniMissionStates[0] = string.Empty + AliensCaught;
        }
        base.Save();
    }

    public override void MarkAsIncomplete() {
        // Cleared both before and after the base call, so the count is zero both while the base
        // call runs and after it returns.
        AliensCaught = 0;
        base.MarkAsIncomplete();
        AliensCaught = 0;
    }

    public override bool CanBeActivated() {
        //make sure that we are in the same world as the mission
		if (WorldManager.CurrentLevel != null && WorldManager.CurrentWorld != null && (WorldManager.CurrentLevel.LevelNumber != MiniMissionAssignedWorldLevel || !WorldManager.CurrentWorld.WorldName.ToLower().Contains(MiniMissionAssignedWorldName.ToLower()))) 
			{
	            IsActive = false;
	            return false;
			}
        return base.CanBeActivated();
    }
	
	public override void LevelStart() {
		if (IsActive) {
			// Global mode keeps the count restored by Load, while non-global mode starts each
			// level from zero.
			if(!GlobalState) {
				AliensCaught = 0;
			}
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
        base.RegisterEvents();
    }
	
   public override void DeRegisterEvents() {
        MiniMissionManager.eEnemyCaught -=
            HandleMiniMissionManagereEnemyCaught;
        base.DeRegisterEvents();
    }

	int HandleMiniMissionManagereEnemyCaught(AlienObject AlienCaught, float TimeCaught) {
		bool TheCatch = false;
			
		// Both parts are substring tests on the lowered name. Example: name "blob" and color "red"
		// both match an alien named "RedBlob01".
		if (AlienCaught.name.ToLower().Contains(AlienName) && AlienCaught.name.ToLower().Contains(AlienColor)) {
			
			AliensCaught ++;	
			
			if (Consecutively) {
				LastCatchName = AlienCaught.name;
			}
			TheCatch = true;
		
		} else if (Consecutively) {
			AliensCaught = 0;
		}
		
		UpdateStatus(AliensCaught, AlienTarget);

		// Completion also requires the current event to be a match. A count that is already at the
		// target is therefore acted on only at the next matching catch.
		if (AliensCaught >= AlienTarget && TheCatch)
		{
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
		
        return 0;
    }
}
