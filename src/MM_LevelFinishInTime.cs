/*
 * Completes when the level's alien target is reached within FinishInSeconds of the player
 * starting. The player-start event records StartTime. A per-frame check compares the alien count
 * in TheGame with the current level's MinAliens and checks the elapsed time. Once the time window
 * has passed, no later frame in this level can complete the mission.
 */
using UnityEngine;

public class MM_LevelFinishInTime : MiniMissionBase
{
    private float FinishInSeconds;
    private float StartTime;
	
	public MM_LevelFinishInTime(  string ID, string title, string description, string world, int level, float finish_in_seconds )
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
        FinishInSeconds = finish_in_seconds;
        StartTime = 0;
		base.Init();
	}

    public override void LevelStart()
    {
        // Reset so a new level does not reuse the previous start time; until the player-start
        // event fires, elapsed time is measured from 0.
        StartTime = 0;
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
        MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerePlayerStart);
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagereFrameUpdate);
        base.RegisterEvents();
    }

    void HandleMiniMissionManagereFrameUpdate()
    {
        // Example: FinishInSeconds 60 and a player start at 12s; the alien target has to be met on
        // a frame no later than 72s.
        if (TheGame.I().Aliens >= WorldManager.CurrentLevel.MinAliens && Time.time - StartTime <= FinishInSeconds 
            && !IsCompleted)
        {
            IsCompleted = true;
            IsActive = false;
            Save();
            DeRegisterEvents();
            MiniMissionManager.MissionCompleted(this);
        }
    }

    void HandleMiniMissionManagerePlayerStart()
    {
        StartTime = Time.time;
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.ePlayerStart -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerePlayerStart);
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagereFrameUpdate);
    }
}
