/*
 * Counts aliens caught after the first spaceship has gone unpicked and completes when the count
 * reaches AliensToCatch. The first ship-despawn event in a level sets ShipIgnored, which switches
 * on counting in the catch handler. Every later despawn sets the count back to zero, so the target
 * must be met between two despawns. Completion is tested on each frame update, not in the catch
 * handler.
 */
using UnityEngine;

public class MM_SpaceShipCatch : MiniMissionBase {

	private int AliensToCatch;	
	private int AliensCaught;
	private bool ShipIgnored;

    public MM_SpaceShipCatch(string ID, string title, string description, string world, int level, int aliens_to_catch)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.AliensToCatch = aliens_to_catch;
		this.Init ();
		this.UpdateStatus(0,this.AliensToCatch);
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
        MiniMissionManager.eFrameUpdate += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerFrameUpdate);
		MiniMissionManager.eShipDespawn += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerShipDespawn);
        base.RegisterEvents();
    }
		
	/// <summary>
	/// The int return is required by the catch-event delegate, and this handler always returns 0.
	/// Catches before the first despawn leave the count unchanged but still refresh the status.
	/// </summary>
	public int HandleMiniMissionManagerEnemyCaught (AlienObject AlienCaught, float TimeCaught)
	{
		if(this.ShipIgnored)
		{
			this.AliensCaught++;
		}

		this.UpdateStatus(this.AliensCaught,this.AliensToCatch);

		return 0;
	}

	public void HandleMiniMissionManagerFrameUpdate()
	{
		if(this.AliensCaught >= this.AliensToCatch)
		{
			IsCompleted = true;
            IsActive = false;
            this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}
	}

	/// <summary>
	/// Example with AliensToCatch 3: the first despawn enables counting, three catches bring the
	/// count to 3, and the next frame completes. If only two catches happen before another despawn,
	/// the count drops back to 0.
	/// </summary>
	public void HandleMiniMissionManagerShipDespawn()
	{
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
        MiniMissionManager.eFrameUpdate -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerFrameUpdate);
    }


}
