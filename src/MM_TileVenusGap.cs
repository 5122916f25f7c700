/*
 * Counts venus-gap tiles the player crosses in one level and completes the mission once
 * NumberOfTraps have been passed. The tile-entered event tracks the block under the player.
 * Entering a different block whose name contains "venusgap" adds one, and jumping while on such a
 * block takes one away. Completion is tested only when the player enters a tile that does not add
 * to the count, so the mission finishes on the tile after the last gap.
 */
using UnityEngine;

public class MM_TileVenusGap : MiniMissionBase {

	private int NumberOfTraps;
	private int CurrentSuccessfullTraps;
	private BlockProperty CurrentBlock;

    public MM_TileVenusGap(string ID, string title, string description, string world, int level, int no_traps)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.NumberOfTraps = no_traps;
		this.Init ();
		this.UpdateStatus(0,this.NumberOfTraps);
    }

    public override void LevelStart()
    {

		this.CurrentSuccessfullTraps = 0;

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
        MiniMissionManager.ePlayerNewTileEntered += new MiniMissionManager.BlockEventHandler(HandleMiniMissionManagerePlayerNewTileEntered);
		MiniMissionManager.ePlayerJump += new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerPlayerJump);

        base.RegisterEvents();
    }
		
	private void HandleMiniMissionManagerPlayerJump ()
	{
		// The name match ignores case through ToLower. A jump on a gap tile takes back the credit
		// given when that tile was entered.
		if(this.CurrentBlock != null && this.CurrentBlock.BlockName.ToLower().Contains("venusgap"))
		{
			this.CurrentSuccessfullTraps --;
		}
	}
	
	private void HandleMiniMissionManagerePlayerNewTileEntered (BlockProperty block)
	{
		// The previous block is kept so that repeated events for the same object, compared by
		// instance ID, do not count one gap twice.
		BlockProperty OldBlock = this.CurrentBlock;
		this.CurrentBlock = block;

		// Progress is pushed before this tile is counted, so the displayed value lags one event
		// behind the counter.
		this.UpdateStatus(this.CurrentSuccessfullTraps,this.NumberOfTraps);

		// New block determined and is it a venus gap
		if(this.CurrentBlock != null
			&& (OldBlock == null || this.CurrentBlock.GetInstanceID() != OldBlock.GetInstanceID())
			&& this.CurrentBlock.BlockName.ToLower().Contains("venusgap"))
		{
			this.CurrentSuccessfullTraps++;
		}
		else
		{
			// Did we make it this far?
			if(this.CurrentSuccessfullTraps >= this.NumberOfTraps)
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
        MiniMissionManager.ePlayerNewTileEntered -= new MiniMissionManager.BlockEventHandler(HandleMiniMissionManagerePlayerNewTileEntered);
		MiniMissionManager.ePlayerJump -= new MiniMissionManager.VoidUpdateEventHandler(HandleMiniMissionManagerPlayerJump);
    }


}
