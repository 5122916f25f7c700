/*
 * Completes a mission when a ship is picked up with no aliens caught since the first spaceship
 * despawned in the level. The first despawn sets ShipIgnored, which turns on counting in the catch
 * handler, and the pickup handler completes only with the flag set and the count at zero. Nothing
 * lowers the count within the level, so one catch after that despawn rules out completion until
 * LevelStart clears it.
 */
using UnityEngine;

public class MM_SpaceShipNoCatchOneShot : MiniMissionBase {

	private int AliensCaught;
	private bool ShipIgnored;

    public MM_SpaceShipNoCatchOneShot(string ID, string title, string description, string world, int level)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.Init ();
    }

    public override void LevelStart()
    {

		this.AliensCaught = 0;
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
		

	public void HandleMiniMissionManagerShipPickup()
	{
		// Example: a despawn, no catches and then a pickup complete the mission. A despawn, one
		// catch and then a pickup leave it open for the rest of the level.
		if(this.AliensCaught == 0 && this.ShipIgnored)
		{
			IsCompleted = true;
            IsActive = false;
            this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}
	}

	public int HandleMiniMissionManagerEnemyCaught (AlienObject AlienCaught, float TimeCaught)
	{
		if(this.ShipIgnored)
		{
			this.AliensCaught++;
		}
		// The int return is required by the catch-event delegate, and this handler always returns
		// 0.
		return 0;
	}

	public void HandleMiniMissionManagerShipDespawn()
	{
		// Only the first despawn changes state, and later despawns neither clear AliensCaught nor
		// complete the mission.
		if(!this.ShipIgnored)
		{
			this.ShipIgnored = true;
		}
	}

    public override void DeRegisterEvents()
    {
		MiniMissionManager.eShipDespawn -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
        MiniMissionManager.eEnemyCaught -= new MiniMissionManager.EnemyCaughtEventHandler(HandleMiniMissionManagerEnemyCaught);
		MiniMissionManager.eShipPickup -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipPickup);
    }


}
