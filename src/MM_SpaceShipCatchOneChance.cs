/*
 * Counts catches after the first spaceship goes unpicked, but judges them only when a ship is
 * picked up, and gives a single window. The first despawn turns on counting of catches. A ship
 * pickup with at least AliensToCatch catches counted completes the mission, while a second despawn
 * raises the active target. LevelStart restores the configured target and clears the count and the
 * flag.
 */
using UnityEngine;

public class MM_SpaceShipCatchOneChance : MiniMissionBase {

	private int AliensToCatch;	
	/// <summary>
	/// Holds the configured target so LevelStart can undo the raise made by a second despawn.
	/// </summary>
	private int AliensToCatchTarget;
	private int AliensCaught;
	private bool ShipIgnored;

    public MM_SpaceShipCatchOneChance(string ID, string title, string description, string world, int level, int aliens_to_catch)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.AliensToCatch = aliens_to_catch;
		this.AliensToCatchTarget = aliens_to_catch;
		this.Init ();
    }

    public override void LevelStart()
    {

		this.AliensCaught = 0;
		this.AliensToCatch = this.AliensToCatchTarget;
		this.ShipIgnored = false;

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
        MiniMissionManager.eEnemyCaught += new MiniMissionManager.EnemyCaughtEventHandler(HandleMiniMissionManagerEnemyCaught);
        MiniMissionManager.eShipDespawn += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
        MiniMissionManager.eShipPickup += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipPickup);
        base.RegisterEvents();
    }
		
	public int HandleMiniMissionManagerEnemyCaught (AlienObject AlienCaught, float TimeCaught)
	{
		if(this.ShipIgnored)
		{
			this.AliensCaught++;
		}
		// Returns 0 because the catch-event delegate returns an int. This class never calls
		// UpdateStatus, so catches show no progress.
		return 0;
	}

	public void HandleMiniMissionManagerShipPickup()
	{
		// Example with a target of 4: a despawn, four catches and then a pickup complete the
		// mission. Three catches and then a pickup leave it open, and a pickup before the first
		// despawn finds zero catches.
		if(this.AliensCaught >= this.AliensToCatch)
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
		if(!this.ShipIgnored)
		{
			this.ShipIgnored = true;
		}
		else
		{
			// Raising the target this far keeps later pickups from completing the mission for the
			// rest of the level.
			this.AliensToCatch = 1337;
		}
	}

    public override void DeRegisterEvents()
    {
		MiniMissionManager.eShipDespawn -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
        MiniMissionManager.eEnemyCaught -= new MiniMissionManager.EnemyCaughtEventHandler(HandleMiniMissionManagerEnemyCaught);
        MiniMissionManager.eShipPickup -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipPickup);
    }


}
