/*
 * Completes a mission once the screen is held for TouchForSeconds without release. A per-frame
 * handler records Time.time when a single touch is first seen and clears it when no finger is
 * down. It completes once the time elapsed since that start reaches the duration, and a StartTime
 * of 0 means no hold is being timed.
 */
using UnityEngine;

public class MM_TouchForSeconds : MiniMissionBase {
	
    private float TouchForSeconds;
	private float StartTime;
	
    public MM_TouchForSeconds(string ID, string title, string description, string world, int level, float touch_for_seconds)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.TouchForSeconds = touch_for_seconds;
		this.StartTime = 0;
		this.Init ();
    }
	
    public override void LevelStart()
    {
		
		this.StartTime = 0;
		
        if (IsActive)
        {
            this.RegisterEvents();
            base.LevelStart();
        }
    }
	
    public override void LevelEnd()
    {
        if (IsActive)
        {
			this.Save();
            this.DeRegisterEvents();
            base.LevelEnd();
        }
    }
	
    public override void RegisterEvents()
    {
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
        base.RegisterEvents();
    }
	
	private void HandleMiniMissionFrameUpdate ()
	{
		if(!IsCompleted)
		{
			if(Input.touchCount == 1)
			{
				// Example with TouchForSeconds 2: a touch first seen at 10.0 sets StartTime, and
				// the frame at 12.0 or later completes the mission. Lifting the finger at 11.5
				// resets the timer.
				if(StartTime == 0)
				{
					StartTime = Time.time;
				}
				else if((Time.time - StartTime) >= TouchForSeconds)
				{
					IsCompleted = true;
		            IsActive = false;
		            this.Save();
					this.DeRegisterEvents();
				    MiniMissionManager.MissionCompleted(this);
				}
			}
			
			if(Input.touchCount == 0)
			{
				StartTime = 0;
			}
			
			// This second test covers frames with two or more touches. A hold already being timed
			// is then neither reset nor restarted, so it can still complete.
			if(!IsCompleted && StartTime != 0 && (Time.time - StartTime) >= TouchForSeconds)
			{
				IsCompleted = true;
	            IsActive = false;
	            this.Save();
				this.DeRegisterEvents();
			    MiniMissionManager.MissionCompleted(this);
			}
		}
	}
	
    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionFrameUpdate);
    }
	
	
}
