/*
 * Completes when the player ducks a set number of times within a set number of seconds. Each duck
 * time is added to a queue. Once the queue holds the required count, the oldest time is removed
 * and the span from it to the newest duck is checked against the limit. The queue is emptied at
 * each level start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MM_DuckSeconds : MiniMissionBase
{
    private float DuckSeconds;
    private int AmountDucks;
    /// <summary>
    /// Sliding window of recent duck times. With a required count of one or more, it holds at most
    /// one fewer entry than that count after each duck.
    /// </summary>
    private Queue<float> DuckTimes;

    public MM_DuckSeconds(
           string ID,
           string title,
           string description,
           string world,
           int level,
           float duck_seconds, 
           int duck_amount)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
		AmountDucks = duck_amount;
		DuckSeconds = duck_seconds;
		// 100 is only the starting capacity; the queue can grow past it.
		DuckTimes = new Queue<float>(100);

        Init ();
	}
	
	public override void LevelStart() {
		DuckTimes.Clear();
		if (IsActive) {
            RegisterEvents();
            base.LevelStart();
		}
	}
	
	public override void LevelEnd() {
       if (IsActive) {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
	
	}
	
    public override void RegisterEvents() {
        MiniMissionManager.ePlayerDuck += HandleMiniMissionManagerDuck;
        base.RegisterEvents();
    }
	
	void HandleMiniMissionManagerDuck()
	{	
		float DuckTime = Time.time;
		
		DuckTimes.Enqueue(DuckTime);
		
		if (DuckTimes.Count >= AmountDucks)
		{
			// Removing the oldest entry is what makes the window slide. Example for 3 ducks in 2
			// s: ducks at 1, 2.5 and 3.2 s span 2.2 s and do not complete. A fourth duck at 3.4 s
			// spans 3.4 minus 2.5, which is 0.9 s, and completes.
			float FirstDuck = DuckTimes.Dequeue();
			// Inside this block, Time names this local span and no longer refers to
			// UnityEngine.Time.
			float Time = DuckTime - FirstDuck;
			
			if (Time <= DuckSeconds)
			{
				IsCompleted = true;
				IsActive = false;
				Save();
				DeRegisterEvents();
				MiniMissionManager.MissionCompleted(this);
			}
			
		}
		
	}

    public override void DeRegisterEvents() {
        MiniMissionManager.ePlayerDuck -= HandleMiniMissionManagerDuck;
    }
}
