/*
 * Completes a mission after the player touches a set number of light beams in a level. Each
 * light-beam event adds one to BeamsTouched and refreshes progress through UpdateStatus. The
 * per-frame handler completes the mission once the count reaches BeamsNeeded. LevelStart clears
 * the count even for inactive missions, while only active ones subscribe.
 */
using UnityEngine;

public class MM_TouchLightBeams : MiniMissionBase {
	
    private int BeamsNeeded;
	private int BeamsTouched;
	
    public MM_TouchLightBeams(string ID, string title, string description, string world, int level, int beams_needed)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.BeamsNeeded = beams_needed;
		this.Init ();
		// Shows 0 of BeamsNeeded before any level has started.
		this.UpdateStatus(0,this.BeamsNeeded);
    }
	
    public override void LevelStart()
    {
		
		this.BeamsTouched = 0;
		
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
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerFrameUpdate);
		MiniMissionManager.eLightBeamTouch += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerLightBeamTouch);
        base.RegisterEvents();
    }
	
	private void HandleMiniMissionManagerLightBeamTouch ()
	{
		this.BeamsTouched++;
		this.UpdateStatus(this.BeamsTouched,this.BeamsNeeded);
	}
	
	private void HandleMiniMissionManagerFrameUpdate()
	{
		// Completion waits for the next frame update after the touch that reaches the target. With
		// BeamsNeeded 0, the first frame of the level completes the mission.
		if(this.BeamsTouched >= this.BeamsNeeded)
		{
			IsCompleted = true;
            IsActive = false;
            this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}
	}
	
    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerFrameUpdate);
		MiniMissionManager.eLightBeamTouch -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerLightBeamTouch);
    }
	
	
}
