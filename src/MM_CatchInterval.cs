/*
 * Completes when a chain of hostile catches reaches AlienAmount, where each catch follows the
 * previous one within TimeInterval seconds. Each catch either extends the chain or resets it to
 * zero, and in both cases becomes the new reference time. The frame update tests for an exact
 * match with AlienAmount. Chain state is cleared at every LevelStart.
 */
using UnityEngine;

public class MM_CatchInterval : MiniMissionBase
{
	public MM_CatchInterval(string ID, string title, string description, string world, int level, float time_interval, int alien_amount)
	{
		AlienAmount = alien_amount;
		TimeInterval = time_interval;
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		Init();
	}
	
	int AlienAmount = 0;
	float TimeInterval = 0;
	int AliensCaught = 0;
	float TimeLastCatch = 0;
	
	public override void LevelStart()
	{
		AliensCaught = 0;
		TimeLastCatch = 0;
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
		MiniMissionManager.eFrameUpdate += HandleMiniMissionFrameUpdate;
		base.RegisterEvents();
	}
	
	int HandleMiniMissionManagereEnemyCaught (AlienObject AlienCaught,float TimeCaught)
	{
		// TimeLastCatch starts at 0, so the first catch of a level counts only if it comes within
		// TimeInterval of time 0. For example, with an interval of 2 and an amount of 3, catches
		// at 10, 11, 12.5 and 13 give counts 0, 1, 2 and 3, completing on the fourth.
		if (!AlienCaught.IsFriendly && (TimeCaught - TimeLastCatch) <= TimeInterval)
		{
			AliensCaught += 1;
			TimeLastCatch = TimeCaught;
		}else
		{
			// A friendly or late catch drops the count to 0, not 1, but its time still anchors the
			// next gap.
			AliensCaught = 0;
			TimeLastCatch = TimeCaught;
		}
		
		return 0;
	}
	
	void HandleMiniMissionFrameUpdate()
	{
		if (AliensCaught == AlienAmount)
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
		MiniMissionManager.eFrameUpdate -= HandleMiniMissionFrameUpdate;
	}
}
