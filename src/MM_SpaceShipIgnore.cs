/*
 * Completes a mission after the player lets a set number of spaceships despawn in one level. Each
 * ship-despawn event adds one to TimesIgnored and refreshes progress, and the per-frame handler
 * completes the mission once the count reaches TimesToIgnore. The count restarts at zero at each
 * LevelStart, so ignores from earlier levels do not carry over.
 */
using UnityEngine;

public class MM_SpaceShipIgnore : MiniMissionBase {

	private int TimesIgnored;
	private int TimesToIgnore;

    public MM_SpaceShipIgnore(string ID, string title, string description, string world, int level, int times_to_ignore)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.TimesToIgnore = times_to_ignore;
		this.Init ();
		this.UpdateStatus(0,this.TimesToIgnore);
    }

    public override void LevelStart()
    {

		this.TimesIgnored = 0;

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
		MiniMissionManager.eShipDespawn += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
        base.RegisterEvents();
    }

	public void HandleMiniMissionManagerFrameUpdate()
	{
		// The test runs on frame updates rather than in the despawn handler. Completion therefore
		// lands on the next frame update after the despawn that reaches the target, for example
		// the third despawn when TimesToIgnore is 3.
		if(this.TimesIgnored >= TimesToIgnore)
		{
			IsCompleted = true;
            IsActive = false;
            this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}
	}

	public void HandleMiniMissionManagerShipDespawn()
	{
		this.TimesIgnored++;
		this.UpdateStatus(this.TimesIgnored,this.TimesToIgnore);
	}

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerFrameUpdate);
		MiniMissionManager.eShipDespawn -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
    }


}
