/*
 * Counts catches made while the current in-game power-up's item hash equals a fixed value, and
 * completes once that count reaches ReqCatch. Each catch updates the shown progress. The
 * completion test runs on each frame update, not in the catch handler. The count resets at each
 * LevelStart, and events are registered only while active.
 */
using UnityEngine;

public class MM_CatchFrozen : MiniMissionBase
{
	public MM_CatchFrozen(string ID, string title, string description, string world, int level, int no_required)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		ReqCatch = no_required;
		Init();
		UpdateStatus(0,ReqCatch);
	}
	
	int AlienCaught = 0;
	int ReqCatch = 0;
	
	public override void LevelStart()
	{
		AlienCaught = 0;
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
		MiniMissionManager.eFrameUpdate += HandleMiniMissionManagerFrameUpdate;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject Alien, float TimeCaught)
	{
		// The hash comparison ignores case on both sides. Friendly aliens count too, since
		// IsFriendly is not checked. The null test skips the comparison when no power-up is
		// running.
		if (PowerUpManager.I().CurrentInGamePowerUp != null && PowerUpManager.I().CurrentInGamePowerUp.ItemData.ItemUniqueHash.ToLower() == "EB8CD163124EF021C795C1959D73629A31F30278".ToLower())
		{
			AlienCaught += 1;
		}
		
		UpdateStatus(AlienCaught,ReqCatch);
		
		return 0;
	}
	
	void HandleMiniMissionManagerFrameUpdate()
	{
		// A ReqCatch of 0 completes on the first frame after registration.
		if (AlienCaught >= ReqCatch)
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
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionManagerFrameUpdate;
	}
}
