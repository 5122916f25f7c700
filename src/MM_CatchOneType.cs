/*
 * Completes when every catch in a level has been of one alien type and the number caught equals
 * the level's MinAliens. A catch matches when the alien's name contains both the configured name
 * and colour, ignoring case. Every catch raises a total, and matching ones also raise the shown
 * match count. The frame update compares both counts with MinAliens.
 */
using UnityEngine;

public class MM_CatchOneType : MiniMissionBase
{
	public MM_CatchOneType(string ID, string title, string description, string world, int level, string alien_name, string alien_colour)
	{
		AlienColour = alien_colour;
		AlienName = alien_name;
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		Init();
	}
	
	int AlienCaught = 0;
	int AnyAlienCaught = 0;
	bool GlobalState = false;
	bool Consecutively = false;
	string LastCatchName;
	string AlienName = string.Empty;
	string AlienColour = string.Empty;
	string normal_desc = string.Empty;
	
	public override void LevelStart()
	{
		AlienCaught = 0;
		AnyAlienCaught = 0;
		if (IsActive)
		{
			RegisterEvents();
			base.LevelStart();
		}
		// Runs even when inactive, so the status always shows 0 against this level's MinAliens.
		UpdateStatus(0,WorldManager.CurrentLevel.MinAliens);
	}
	
	public override void LevelEnd()
	{
		if (IsActive)
		{
			Save();
			DeRegisterEvents();
			base.LevelEnd();
		}
	}
	
	public override void RegisterEvents()
	{
		MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.eFrameUpdate += HandleMiniMissionFrameUpdate;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject Alien,float TimeCaught)
	{
		AnyAlienCaught += 1;
		// Friendly aliens are counted and tested like any other.
		if (Alien.name.ToLower().Contains(AlienName.ToLower()) && Alien.name.ToLower().Contains(AlienColour.ToLower()))
		{
			AlienCaught += 1;
		}
		
		UpdateStatus(AlienCaught,WorldManager.CurrentLevel.MinAliens);
		
		return 0;
	}
	
	void HandleMiniMissionFrameUpdate()
	{
		 // Requiring AlienCaught to equal AnyAlienCaught means a single non-matching catch blocks
		 // completion for the rest of the level. With MinAliens 8, eight matching catches and no
		 // others complete the mission.
		 if (AlienCaught == AnyAlienCaught && AlienCaught == WorldManager.CurrentLevel.MinAliens)
		 {
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		 }
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
	}
}
