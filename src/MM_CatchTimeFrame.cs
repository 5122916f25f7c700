/*
 * Completes when the latest CatchAliens hostile catches all fall within CatchSeconds. Each hostile
 * catch pushes Time.time onto a queue. Once the queue holds CatchAliens entries, the oldest is
 * removed and compared with now, which forms a sliding window. The queue is emptied at every
 * LevelStart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MM_CatchTimeFrame : MiniMissionBase
{
	public MM_CatchTimeFrame(string ID, string title, string description, string world, int level, float catch_seconds, int aliens)
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		CatchSeconds = catch_seconds;
		CatchAliens = aliens;
		CatchTimes = new Queue<float>(100);
		Init();
	}
	
	float CatchSeconds = 0.0f;
	int CatchAliens = 0;
	Queue<float> CatchTimes;

	public override void LevelStart()
	{
		CatchTimes.Clear();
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
			// Stamps Time.time rather than the event's TimeCaught.
			CatchTimes.Enqueue(Time.time);
			if (CatchTimes.Count >= CatchAliens)
			{
				// Dequeuing keeps the queue at CatchAliens minus one entries between catches. With
				// CatchAliens 3 and CatchSeconds 5, catches at 1, 2 and 4 compare 4 against 1, a
				// gap of 3, and complete. A CatchAliens of 1 completes on the first hostile catch.
				float OldestCatchTime = CatchTimes.Dequeue();

				if ((Time.time - OldestCatchTime) <= CatchSeconds)
				{
					IsCompleted = true;
					IsActive = false;
					Save();
					DeRegisterEvents();
					MiniMissionManager.MissionCompleted(this);
				}
			}
		}
		return 0;
	}
	
	public override void DeRegisterEvents()
	{
		MiniMissionManager.eEnemyCaught -= HandleMiniMissionManagereEnemyCaught;
	}
}
