/*
 * Completes when the player goes NoMissTime seconds without an alien slipping behind them in the
 * current block group. MissTimer is restamped when the player starts. It is also restamped
 * whenever an alien behind the player sits under the same parent transform as
 * BlockIdentifier.CurrentBlock. Each frame update compares the elapsed time with the limit.
 * Handlers are subscribed at LevelStart only when active and removed on completion or LevelEnd.
 */
using UnityEngine;

public class MM_CatchAll : MiniMissionBase
{
	public MM_CatchAll(string ID, string title, string description, string world, int level, float no_miss_time)
	{
		NoMissTime = no_miss_time;
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		Init();
	}
	
	float NoMissTime = 0.0f;
	/// <summary>
	/// Time.time of the last restart. It is not cleared in LevelStart, so a fresh window begins
	/// when ePlayerStart fires.
	/// </summary>
	float MissTimer = 0.0f;
	
	public override void LevelStart()
	{
		if (IsActive)
		{
			RegisterEvents();
			base.LevelStart();
		}
	}
	
	public void HandleMiniMissionManagerePlayerStart()
	{
		MissTimer = Time.time;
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
		MiniMissionManager.eAlienBehindPlayer += HandleMiniMissionManagereAlienBehindPlayer;
		MiniMissionManager.ePlayerStart += HandleMiniMissionManagerePlayerStart;
		MiniMissionManager.eFrameUpdate += HandleMiniMissionManagereFrameUpdate;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereAlienBehindPlayer (AlienObject Alien, float time)
	{
		// Each link is null-checked before the parents are compared. Aliens in other block groups
		// leave the timer running.
		if ((BlockIdentifier.CurrentBlock != null) && (Alien.CurrentBlockProperty != null) && (Alien.CurrentBlockProperty.gameObject != null) && (Alien.CurrentBlockProperty.gameObject.transform.parent == BlockIdentifier.CurrentBlock.transform.parent))
		{
			MissTimer = Time.time;
		}
		
		return 0;
	}
	
	void HandleMiniMissionManagereFrameUpdate ()
	{
		// With NoMissTime 30 and the last restamp at t=12, the mission completes on the first
		// frame at or after t=42.
		if ((Time.time - MissTimer) >= NoMissTime)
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
		MiniMissionManager.eAlienBehindPlayer -= HandleMiniMissionManagereAlienBehindPlayer;
		MiniMissionManager.ePlayerStart -= HandleMiniMissionManagerePlayerStart;
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionManagereFrameUpdate;
	}
}
