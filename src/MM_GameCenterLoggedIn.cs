/*
 * Completes the mission when the player starts a level while GameCenterManager reports the user as
 * authenticated with Game Center. The check runs only on the player-start event, so signing in
 * partway through a run counts from the next start.
 */
using UnityEngine;

public class MM_GameCenterLoggedIn : MiniMissionBase
{
    private float TotalTiltSeconds;
    private float TiltTimer;
    private float TiltLesser;
    private float TiltGreater;
    private bool TimerActivated;

	
	public MM_GameCenterLoggedIn(  string ID, string title, string description, string world, int level )
	{
		MiniMissionID = ID.ToUpper();
		MiniMissionTitle = title;
		MiniMissionDescription = description;
		MiniMissionAssignedWorldLevel = level;
		MiniMissionAssignedWorldName = world;
		IsCompleted = false;
		base.Init();
	}

    public override void LevelStart()
    {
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
        MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);
        base.RegisterEvents();
    }

    public void HandleMiniMissionPlayerStart()
    {

        if (GameCenterManager.I().IsUserAuth())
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
        // Removal through a method group matches the delegate added in RegisterEvents, just like
        // the explicit constructor form.
        MiniMissionManager.ePlayerStart -= HandleMiniMissionPlayerStart;
    }
}
