/*
 * Completes a mission after the player touches a set number of named items in one level. While the
 * mission is active, each newly spawned tile is searched for MiniMIssion_ItemCollectOnTouch
 * children whose name contains ObjectName, and each match gets this level's MMCollectorBaseTouch.
 * When such an item reports a touch, the collector forwards the collider to the static Instance
 * and hides the item. Collect counts name-matching colliders, plays a pickup sound and completes
 * at AmountItems.
 */
using UnityEngine;

public class MMCollectorBaseTouch : MMCollectorBase {
	
	public override void CollectCall (Collider other)
	{
		// With no mission registered as Instance, the touch is ignored and the item stays visible.
		// Instance is set at LevelStart and cleared in DeRegisterEvents.
		if(MM_TouchCollect.Instance != null)
		{
    	    MM_TouchCollect.Instance.Collect(other);
			other.gameObject.SetActive(false);
		}
	}

}

public class MM_TouchCollect : MiniMissionBase {

    private int AmountItems;
    private int CollectedItems;
	private string ObjectName;
	private MMCollectorBaseTouch Collector;

    public MM_TouchCollect(string ID, string title, string description, string world, int level, string objectname, int amount)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
        // Lowered once here so the name checks in the tile handler and Collect, which lower the
        // object names, match regardless of case.
        this.ObjectName = objectname.ToLower();
        this.AmountItems = amount;
        this.Init();
    }
    public static MM_TouchCollect Instance = null;

    public override void LevelStart()
    {
        this.CollectedItems = 0;

        if (IsActive)
        {
            MM_TouchCollect.Instance = this;
			this.Collector = new MMCollectorBaseTouch();
            this.RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
		
		if(this.Collector != null)
		{
			this.Collector = null;
		}

        if (IsActive)
        {
            this.Save();
            this.DeRegisterEvents();
            base.LevelEnd();
        }
    }

    public override void RegisterEvents()
    {
        MiniMissionManager.eNewTileSpawned += new MiniMissionManager.BlockEventHandler(HandleMiniMissionManagereNewTileSpawned);

        base.RegisterEvents();
    }



    private void HandleMiniMissionManagereNewTileSpawned(BlockProperty block)
    {

        Object[] GoToStrike = block.gameObject.GetComponentsInChildren<MiniMIssion_ItemCollectOnTouch>();

        foreach (MiniMIssion_ItemCollectOnTouch shooty in GoToStrike)
        {

			if(shooty.gameObject.name.ToLower().Contains(this.ObjectName))
			{
	            shooty.SetCollector(this.Collector);				
			}
			
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eNewTileSpawned -= new MiniMissionManager.BlockEventHandler(HandleMiniMissionManagereNewTileSpawned);

        MM_TouchCollect.Instance = null;
    }



    public void Collect(Collider other)
    {
		if(other.gameObject.name.ToLower().Contains(this.ObjectName))
		{
	        this.CollectedItems++;
	        AudioManager.I().PlayGeneralSoundEventOneShot("PICKUP");
	
	        if (this.CollectedItems >= this.AmountItems)
	        {
	            IsCompleted = true;
	            IsActive = false;
	            this.Save();
	            this.DeRegisterEvents();
	            MiniMissionManager.MissionCompleted(this);
	        }
		}
    }

}
