/*
 * Completes after AlienCatchTotal catches in a row, none of which has a name containing Alien
 * (ignoring case). A matching catch resets the run to zero. The test runs inside the catch
 * handler, and the run resets at LevelStart.
 */
using UnityEngine;
using System;

public class MM_NoCatchForAmount : MiniMissionBase
{
	public MM_NoCatchForAmount(string ID, string title, string description, string world, int level, int alien_catch, string alien)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		AlienCatchTotal = alien_catch;
		Alien = alien;
		CurrentAlienCatchAmount = 0;
		Init();
	}
	
	int AlienCatchTotal = 0;
	int CurrentAlienCatchAmount = 0;
	string Alien = string.Empty;

	
	public override void LevelStart()
	{
		CurrentAlienCatchAmount = 0;
		if (IsActive)
		{
			RegisterEvents();
			base.LevelStart();
		}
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
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject AlienCaught,float TimeCaught)
	{
		// Friendly aliens count toward the run too, since IsFriendly is not checked.
		if (!AlienCaught.name.ToLower().Contains(Alien.ToLower()))
		{
			CurrentAlienCatchAmount += 1;
		}else
		{
			//don't break the chain...
			CurrentAlienCatchAmount = 0;
		}
			
		// With AlienCatchTotal 5, the catch sequence other, other, Alien, then five others
		// completes on the last catch.
		if (CurrentAlienCatchAmount >= AlienCatchTotal)
		{
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
		
		return 0;
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
	}
}
