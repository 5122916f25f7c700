/*
 * Completes a mission when the player's remaining money meets a fixed threshold at the moment play
 * starts. LevelStart subscribes the check to the manager's player-start event only while the
 * mission is active, and LevelEnd saves and unsubscribes. The check runs once per start event, so
 * a balance below MinScore leaves the mission open until a later start.
 */
using UnityEngine;

public class MM_MinimumEntranceFee : MiniMissionBase {

	private int MinScore;

    public MM_MinimumEntranceFee(string ID, string title, string description, string world, int level, int minimum_score)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.MinScore = minimum_score;
		this.Init ();
    }

    public override void LevelStart()
    {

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
		MiniMissionManager.ePlayerStart += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);

		base.RegisterEvents();
	}

	public void HandleMiniMissionPlayerStart()
	{

		// Inclusive comparison: with MinScore 500, a balance of exactly 500 completes the mission.
		if(PlayerProfile.I().GetTotalMoneyRemaining() >= this.MinScore)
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
		MiniMissionManager.ePlayerStart -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionPlayerStart);
    }


}
