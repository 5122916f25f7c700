/*
 * Completes a mission once the game's score reaches MinScore during a level. While the mission is
 * active, a handler on the manager's per-frame event compares TheGame's Score with the threshold
 * each frame. The first frame at or above it marks the mission done, deactivates it, saves,
 * unsubscribes and reports it to the manager.
 */
using UnityEngine;

public class MM_MinimumScore : MiniMissionBase {

	private int MinScore;
	private int CurrScore;

    public MM_MinimumScore(string ID, string title, string description, string world, int level, int minimum_score)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.MinScore = minimum_score;
		this.CurrScore = 0;
		this.Init ();
    }

    public override void LevelStart()
    {

		this.CurrScore = 0;

        // Inactive or completed missions subscribe to nothing, so they receive no frame updates.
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
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagereScoreUpdate);

        base.RegisterEvents();
    }

    private void HandleMiniMissionManagereScoreUpdate()
    {
		if(TheGame.I().Score >= this.MinScore)
		{
			// Guards against reporting the same mission twice if this handler runs again after
			// completion.
			if(!IsCompleted)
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
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagereScoreUpdate);
    }


}
