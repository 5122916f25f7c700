/*
 * Counts hostile catches made within three seconds of the player ducking, and completes once the
 * count reaches the target. A duck stamps StartTime. A qualifying catch counts and clears it, so
 * each duck can credit at most one catch. Progress is shown after every catch, and both values
 * reset at LevelStart.
 */
using UnityEngine;

public class MM_DuckCatch : MiniMissionBase
{
	public MM_DuckCatch(string ID, string title, string description, string world, int level, int amount_of_aliens)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		StartTime = 0.0f;
		NoTotalAliens = amount_of_aliens;
		Init();
		UpdateStatus(0,NoTotalAliens);
	}
	
	int NoTotalAliens = 0;
	int NoCurrentAliens = 0;
	float StartTime = 0.0f;
	
	public override void LevelStart()
	{
		StartTime = 0.0f;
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
		MiniMissionManager.ePlayerDuck += HandleMiniMPlayerDuck;
		MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
		base.RegisterEvents();
	}
	
	void HandleMiniMPlayerDuck ()
	{
		StartTime = Time.time;
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject AlienCaught,float TimeCaught)
	{
		// With StartTime at 0, the test passes only while Time.time is under 3. A duck at t=40
		// lets catches up to just before t=43 count.
		if (!AlienCaught.IsFriendly && (Time.time - StartTime) < 3.0f)
		{
			NoCurrentAliens += 1;
			StartTime = 0.0f;
		}
		
		UpdateStatus(NoCurrentAliens,NoTotalAliens);
		
		// A target of 0 completes on the first catch event.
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
		MiniMissionManager.ePlayerDuck -= HandleMiniMPlayerDuck;
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
	}
}
