/*
 * Completes when the game's current multiplier reaches MPAmount within MPWithinSeconds of the last
 * frame on which it stood at 1. Each frame update first restarts the timer if the multiplier is 1,
 * then tests the threshold. The timer resets at LevelStart.
 */
using UnityEngine;

public class MM_Multiplier : MiniMissionBase
{
	public MM_Multiplier(string ID, string title, string description, string world, int level, int amount_mp, float within_seconds)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		MPAmount = amount_mp;
		MPWithinSeconds = within_seconds;
		Init();
	}
	
	float MPWithinSeconds = 0.0f;
	int MPAmount = 0;
	float MPTimerStart = 0.0f;
	int LastMP = 0;
	
	public override void LevelStart()
	{
		MPTimerStart = 0.0f;
		LastMP = 0;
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
		MiniMissionManager.eFrameUpdate += HandleMiniMissionFrameUpdate;
		base.RegisterEvents();
	}
	
	private void HandleMiniMissionFrameUpdate()
	{
		if (TheGame.I().GetCurrentMultiplier() == 1)
		{
			MPTimerStart = Time.time;
		}
		
		if (TheGame.I().GetCurrentMultiplier() >= MPAmount)
		{
			// A limit of 0 turns off the time check. With MPAmount 4 and a 10-second limit, a
			// multiplier last at 1 at t=20 that reaches 4 at t=27 completes the mission, since 7
			// is at most 10.
			if (MPWithinSeconds == 0.0f || (Time.time - MPTimerStart) <= MPWithinSeconds)
			{
				IsCompleted = true;
				IsActive = false;
				Save();
				DeRegisterEvents();
				MiniMissionManager.MissionCompleted(this);
			}
		}
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
	}
}
