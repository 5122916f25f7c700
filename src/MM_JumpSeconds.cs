/*
 * Completes when the player jumps a set number of times within a set number of seconds. Each jump
 * time is added to a queue. Once the queue holds the required count, the oldest time is removed
 * and the span from it to the newest jump is checked against the limit. The queue is emptied at
 * each level start, so jumps are never counted across levels.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MM_JumpSeconds : MiniMissionBase
{
	
   	private float JumpSeconds;
    private int NoJumps;
    /// <summary>
    /// Sliding window of recent jump times. It shrinks by one each time it reaches the required
    /// count.
    /// </summary>
    private Queue<float> JumpTimes;

   public MM_JumpSeconds(
           string ID, 
           string title, 
           string description, 
           string world, 
           int level,
           float amount_of_time, 
           int no_jumps_within_time)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
		NoJumps = no_jumps_within_time;
		JumpSeconds = amount_of_time;
		// 100 is only the starting capacity; the queue can grow past it.
		JumpTimes = new Queue<float>(100);

        Init ();
	}
	
	public override void LevelStart() {
		JumpTimes.Clear();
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
        MiniMissionManager.ePlayerJump += HandleMiniMissionManagerJump;
        base.RegisterEvents();
    }
	
	void HandleMiniMissionManagerJump()
	{	
		float JumpTime = Time.time;
		
		JumpTimes.Enqueue(JumpTime);
		
		if (JumpTimes.Count >= NoJumps)
		{
			// Removing the oldest entry makes the window slide. Example for 4 jumps in 3 s: jumps
			// at 1, 2, 3 and 4.5 s span 3.5 s and fail. A fifth jump at 5 s is compared with 2 s,
			// a 3 s span, and completes.
			float FirstJump = JumpTimes.Dequeue();
			// From here to the end of the block, Time is this local span rather than
			// UnityEngine.Time.
			float Time = JumpTime - FirstJump;
			
			// With a required count of one, the single jump is both the newest and the oldest. The
			// span is then zero, so the first jump completes whenever the limit is zero or more.
			if (Time <= JumpSeconds)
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
        MiniMissionManager.ePlayerJump -= HandleMiniMissionManagerJump;
        
    }
}
