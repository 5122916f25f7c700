/*
 * Tracks hostile alien catches during a level. It completes the mission when the player dies
 * having caught exactly one fewer than the level's MinAliens. LevelStart clears the count and
 * subscribes to the catch and death events, but only while the mission is active. Completion or
 * LevelEnd saves and unsubscribes.
 */
using UnityEngine;

public class MM_AlmostFinishDeath : MiniMissionBase
{
	public MM_AlmostFinishDeath(string ID, string title, string description, string world, int level)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		Init();
	}
	
	/// <summary>
	/// Hostile catches this level. It is reset at every LevelStart, so progress does not carry from
	/// one attempt to the next.
	/// </summary>
	int AmountAliensCaught = 0;
	
	public override void LevelStart()
	{
		AmountAliensCaught = 0;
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
		MiniMissionManager.ePlayerDied += HandleMiniMissionPlayerDied;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject AlienCaught,float TimeCaught)
	{
		if (!AlienCaught.IsFriendly)
		{
			AmountAliensCaught += 1;
		}
		
		return 0;
	}
	
	public void HandleMiniMissionPlayerDied()
	{
		// With MinAliens at 10, a death after 9 hostile catches completes the mission; 8 or 10 do
		// not.
		if (AmountAliensCaught == WorldManager.CurrentLevel.MinAliens - 1)
		{
			IsCompleted = true;
			// Clearing IsActive here makes a later LevelEnd skip its own save and deregistration.
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
		MiniMissionManager.ePlayerDied -= HandleMiniMissionPlayerDied;
	}
}
