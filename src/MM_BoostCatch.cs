/*
 * Counts hostile aliens caught while power-up 1 is active and completes when the count reaches a
 * fixed target. Progress is reported after every catch. LevelStart resets the count and subscribes
 * only when active; LevelEnd or completion saves and unsubscribes.
 */
using UnityEngine;

public class MM_BoostCatch : MiniMissionBase
{
	public MM_BoostCatch(string ID, string title, string description, string world, int level, int amount_of_aliens)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		NoTotalAliens = amount_of_aliens;
		Init();
		// Shows 0 against the target before any level has run.
		UpdateStatus(0,NoTotalAliens);
	}
	
	int NoTotalAliens = 0;
	int NoCurrentAliens = 0;
	
	public override void LevelStart()
	{
		NoCurrentAliens = 0;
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
		if (!AlienCaught.IsFriendly)
		{
			if (PowerUpManager.I().IsPowerUpActive(1))
			{
				NoCurrentAliens += 1;
			}
		}
		
		// Runs for every catch event, friendly or not, so the shown status refreshes even when the
		// count is unchanged.
		UpdateStatus(NoCurrentAliens,NoTotalAliens);
		
		// Because the test uses >=, a target of 0 completes on the first catch event of any kind.
		if (NoCurrentAliens >= NoTotalAliens)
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
