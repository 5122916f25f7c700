/*
 * Counts hostile catches made less than three seconds after a jump, and completes once the target
 * count is reached. A jump records its time. A catch that qualifies raises the count and zeroes
 * the jump time. The count and jump time are reset at each level start. Status is published at
 * construction and after every catch event.
 */
using System;
using UnityEngine;

public class MM_JumpCatch : MiniMissionBase
{
	private int NoTotalAliens;
	private int NoCurrentAliens;
	/// <summary>
	/// Time.time of the last jump, or zero when no jump is pending.
	/// </summary>
	private float StartTime;
	
	public MM_JumpCatch (
		string ID,
		string title,
		string description,
		string world,
		int level,
		int amount_of_aliens)
	{
		MiniMissionID = ID.ToUpper ();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		StartTime = 0f;
		NoTotalAliens = amount_of_aliens;
		base.Init ();
		UpdateStatus(0, NoTotalAliens);
	}
	
	public override void LevelStart ()
	{
		StartTime = 0f;
		NoCurrentAliens = 0;
		if (IsActive) {
			RegisterEvents ();
			base.LevelStart ();
		} 
	}
	
	public override void LevelEnd ()
	{
			if (IsActive) {
				Save ();
				DeRegisterEvents ();
				base.LevelEnd ();
			}
	}
	
	public override void RegisterEvents ()
	{
		MiniMissionManager.ePlayerJump += HandleMiniMPlayerJump;
		MiniMissionManager.eEnemyCaught += HandleMiniMissionManagereEnemyCaught;
		base.RegisterEvents ();
	}
	
	void HandleMiniMPlayerJump ()
	{
		StartTime = Time.time;	
	}
	
	int HandleMiniMissionManagereEnemyCaught(AlienObject AlienCaught, float TimeCaught)
	{
		if (!AlienCaught.IsFriendly)
			if (Time.time - StartTime < 3f) 
	        {
				NoCurrentAliens++;
				StartTime = 0f;
			}
		
		UpdateStatus(NoCurrentAliens, NoTotalAliens);
		
		// Checked on every catch event, friendly ones included, so a target of zero or less
		// completes on the first catch.
		if (NoCurrentAliens >= NoTotalAliens)
		{
			IsCompleted = true;
			IsActive = false;
			Save ();
			DeRegisterEvents();
			MiniMissionManager.MissionCompleted(this);
		}
		
		return 0;
	} 
	
	
	public override void DeRegisterEvents ()
	{
		MiniMissionManager.ePlayerJump -= HandleMiniMPlayerJump;
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
	}
}
