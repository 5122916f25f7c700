/*
 * Completes when the multiplier falls to 1 or below within MPLostWithinSeconds of the last update
 * at which it stood at or above MPAmount. The check runs only on multiplier-update events, not
 * every frame. The timer resets at LevelStart.
 */
using UnityEngine;

public class MM_MultiplierLost : MiniMissionBase
{
	public MM_MultiplierLost(string ID, string title, string description, string world, int level, int amount_mp, float lost_within_seconds)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		MPAmount = amount_mp;
		MPLostWithinSeconds = lost_within_seconds;
		Init();
	}
	
	float MPLostWithinSeconds = 0.0f;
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
		MiniMissionManager.eMultiplierUpdate += HandleMiniMissionMultiplierUpdate;	
		base.RegisterEvents();
	}
	
	public void HandleMiniMissionMultiplierUpdate()
	{
		if (TheGame.I().GetCurrentMultiplier() >= MPAmount)
		{
			// Restamped on every update at or above MPAmount, so the window is measured from the
			// last such update.
			MPTimerStart = Time.time;
		}
		// With MPAmount 5 and a 3-second limit, a last high update at t=40 and a drop to 1 at t=42
		// completes; a drop at t=44 does not. Because MPTimerStart starts at 0, a drop while
		// Time.time is within the limit also passes.
		if (TheGame.I().GetCurrentMultiplier() <= 1 && ((Time.time - MPTimerStart) <= MPLostWithinSeconds))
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
		MiniMissionManager.eMultiplierUpdate -= HandleMiniMissionMultiplierUpdate;
	}
}
