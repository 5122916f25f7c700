/*
 * Completes a mission when, after a spaceship has gone unpicked, no aliens are caught before the
 * next ship is picked up or despawns. The first despawn sets ShipIgnored, after which catches are
 * counted. Either a pickup or a later despawn with the count still at zero completes the mission.
 * Later despawns also reset the count, so each stretch between despawns gets its own chance.
 */
using UnityEngine;

public class MM_SpaceShipNoCatch : MiniMissionBase {

	private int AliensCaught;
	private bool ShipIgnored;

    public MM_SpaceShipNoCatch(string ID, string title, string description, string world, int level)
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
		
	public int HandleMiniMissionManagerEnemyCaught (AlienObject AlienCaught, float TimeCaught)
	{
		if(this.ShipIgnored)
		{
			this.AliensCaught++;
		}
		return 0;
	}

	public void HandleMiniMissionManagerShipPickup()
	{
		// Both conditions are needed because the count is always zero before the first despawn, so
		// only ShipIgnored tells a clean stretch apart from the start of the level.
		if(this.AliensCaught == 0 && this.ShipIgnored)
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
		// The check comes before the flag and counter updates so the stretch that just ended is
		// judged on its own catches. On the first despawn ShipIgnored is still false, so nothing
		// completes.
		if(this.AliensCaught == 0 && this.ShipIgnored)
		{
			IsCompleted = true;
            IsActive = false;
            this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}

		if(!this.ShipIgnored)
		{
			this.ShipIgnored = true;
		}
		else
		{
			this.AliensCaught = 0;
		}
	}

    public override void DeRegisterEvents()
    {
		MiniMissionManager.eShipDespawn -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
        MiniMissionManager.eEnemyCaught -= new MiniMissionManager.EnemyCaughtEventHandler(HandleMiniMissionManagerEnemyCaught);
		MiniMissionManager.eShipPickup -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipPickup);
    }


}
