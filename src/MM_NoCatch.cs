/*
 * Completes when NoCatchSeconds pass without a qualifying catch. StartTime is restamped when the
 * player starts and when ManualStart is called. It is also restamped on each catch whose name
 * contains Alien, ignoring case, or on any catch when Alien is empty. The frame update then
 * compares the elapsed time with the limit. The static SuspendNoCatch flag holds the timer still
 * while it is set.
 */
using UnityEngine;

public class MM_NoCatch : MiniMissionBase
{
	/// <summary>
	/// Static, so one flag is shared by every instance. Each constructor call clears it.
	/// </summary>
	public static bool SuspendNoCatch = false;
	
	public MM_NoCatch(string ID, string title, string description, string world, int level, float no_catch_seconds, string alien)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		StartTime = 0.0f;
		NoCatchSeconds = no_catch_seconds;
		Alien = alien;
		SuspendNoCatch = false;
		Init();
	}
	
	float StartTime = 0.0f;
	float NoCatchSeconds = 0.0f;
	string Alien = string.Empty;
	
	public override void LevelStart()
	{
		StartTime = 0.0f;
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
		MiniMissionManager.ePlayerStart += HandleMiniMissionManagerePlayerStart;
		MiniMissionManager.eFrameUpdate += HandleMiniMissionFrameUpdate;
		MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject AlienCaught,float TimeCaught)
	{
		if ((Alien != string.Empty && (AlienCaught.name.ToLower().Contains(Alien.ToLower()))) || Alien == string.Empty)
		{
			StartTime = Time.time;
		}
		return 0;
	}
	
	void HandleMiniMissionFrameUpdate()
	{
		// With NoCatchSeconds 20 and the last restamp at t=50, completion comes on the first
		// unsuspended frame at or after t=70.
		if (IsActive && (((Time.time - StartTime) >= NoCatchSeconds)) && !IsCompleted && !SuspendNoCatch)
		{
			IsCompleted = true;
			IsActive = false;
			Save();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
		
		// Restamping on each suspended frame makes the full window start over once the flag
		// clears.
		if (SuspendNoCatch)
		{
			StartTime = Time.time;
		}
	}
	
	void HandleMiniMissionManagerePlayerStart()
	{
		StartTime = Time.time;
	}
	
	public void ManualStart()
	{
		StartTime = Time.time;
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.ePlayerStart -= HandleMiniMissionManagerePlayerStart;
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
	}
}
