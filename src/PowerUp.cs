/*
 * Base class for a power-up held in a slot. It tracks whether the power-up is active or depleted,
 * how many uses it has, a charge level and several timers, and it drives a GUI fill bar and an
 * optional spawned particle prefab. Callers set the slot and item with SetSlotID before Init,
 * because Init reads ItemData when the GUI exists. Activate starts the power-up. Update runs once
 * per frame: it either counts down a fixed duration or drains a charge, and while idle it refills
 * the charge or waits out a recharge period that Deactivate started. Subclasses override these
 * steps and call the base versions.
 */
using UnityEngine;

public class PowerUp {

    /// <summary>
    /// When set, Activate and Deactivate start and stop the ParticleSystem on the spawned instance.
    /// </summary>
    protected bool HasParticles;
    public bool IsActive;
	/// <summary>
	/// Blocks reuse. It is set while a charge or recharge runs out and cleared once the charge is
	/// refilled or the recharge end time passes; subclasses check it before activating.
	/// </summary>
	public bool IsDepleted;
	
	public string Name;
    public ItemBase ItemData;

    protected int ID;
    protected int SlotID;
    protected GameObject PreFab;
    protected GameObject GOInstance;
    /// <summary>
    /// Name of the scene object looked up with GameObject.Find in Init; the spawned instance is
    /// reparented under it.
    /// </summary>
    protected string PreFabParentObject;

    /// <summary>
    /// -1 means unlimited uses. A positive count is used up by DecreaseUsage, and 0 makes Activate
    /// fail.
    /// </summary>
    public int Usages = 1;

    protected bool UsesPowerUpCharge;
    /// <summary>
    /// Charge level from 0 to 1. When UsesPowerUpCharge is set, it drains while active and refills
    /// while idle.
    /// </summary>
    public float PowerUpCharge;
    protected float PowerUpPowerUsagePerSecond;
    protected float PowerUpLastUsageTime;
	
	public float PowerUpRechargeTime;
    /// <summary>
    /// Time.time at which the recharge ends; 0 means no recharge is pending.
    /// </summary>
    public float PowerUpRechargeEndTime;
    /// <summary>
    /// Seconds a timed activation lasts. When above 0, Activate records the start time and Update
    /// ends the power-up after this long.
    /// </summary>
    public float PowerUpChargeTimerDuration;
	protected float PowerUpDurationStartTimer;
    /// <summary>
    /// Charge added on each idle Update frame, not per second; at 0.005, refilling from empty takes
    /// 200 frames.
    /// </summary>
    public float PowerUpChargeValue = 0.005f;
    protected bool UsePowerUpBoostSlider = false;

	/// <summary>
	/// Plays the ParticleSystem on the spawned instance; does nothing when there is no instance or
	/// no such component.
	/// </summary>
	protected void StartParticles()
	{
		if(GOInstance != null)
		{
			ParticleSystem particlesys = GOInstance.GetComponent<ParticleSystem>();
			if(particlesys != null)
			{
            	particlesys.Play();
			}
		}
	}
	
	protected void StopParticles()
	{
		if(GOInstance != null)
		{
            ParticleSystem particlesys = GOInstance.GetComponent<ParticleSystem>();
			if(particlesys != null)
			{
				particlesys.Stop();
			}
		}
	}

    /// <summary>
    /// Stores the slot and the item found by hash. It returns false when no item is found, leaving
    /// ItemData null while the slot ID is still set.
    /// </summary>
    public bool SetSlotID(int slot_id, string item_data_hash)
    {
        this.SlotID = slot_id;
        this.ItemData = ItemBaseManager.GetItemFromHash(item_data_hash);
        if (this.ItemData == null)
            return false;
        else
            return true;
    }

    public bool SetSlotID(int slot_id, ItemBase item_data)
    {
        this.SlotID = slot_id;
        this.ItemData = item_data;
        if (this.ItemData == null)
            return false;
        else
            return true;
    }

    public virtual void Init()
    {
        // A power-up that already holds its instance keeps it, so calling Init again makes no copy.
        if (PreFab != null && GOInstance == null)
        {
            // Setting the parent keeps the world position, so the prefab's own local position is
            // saved first and restored under the new parent.
            GOInstance = (GameObject)GameObject.Instantiate(PreFab);

            GameObject parent = GameObject.Find(PreFabParentObject);
            Vector3 old = GOInstance.transform.localPosition;
            GOInstance.transform.parent = parent.transform;
            GOInstance.transform.localPosition = old;
        }

        // Resets charge to full and all timers to zero. Subclasses that set durations or recharge
        // times do so after calling base.Init, or these zeros would overwrite them.
        PowerUpCharge = 1.0f;
        PowerUpLastUsageTime = 0;
        IsDepleted = false;
        IsActive = false;
        PowerUpRechargeTime = 0;
        PowerUpRechargeEndTime = 0;
        PowerUpChargeTimerDuration = 0;
        PowerUpDurationStartTimer = 0;
        
        if(GUIScript.I() != null)
        {
            // Gadget items without the boost slider get a fill-bar sprite pair: the item image
            // name with "_off" removed, and the image name as it is.
            if (ItemData.ItemType == ItemBase.eItemType.ITEM_GADGET && this.UsePowerUpBoostSlider == false)
            {
                GUIScript.I().SetPowerUPFillBarSprite(ItemData.ItemImage.Replace("_off", string.Empty), ItemData.ItemImage);
            }
            
            GUIScript.I().SetPowerUpFillBar(1.0f, this.UsePowerUpBoostSlider);
        }
    }

	public virtual bool Activate()
	{
        // No power-up can start while the spaceship is active; this returns false without playing
        // the fail sound itself.
        if (LevelPickupSpaceshipManager.I().IsSpaceShipActive())
            return false;

        // This base method only checks the use count and does not lower it; subclasses call
        // DecreaseUsage.
        if (this.Usages == -1 || this.Usages > 0)
        {
            if (this.ItemData.ItemSoundName != string.Empty)
                SFXGlobalPlayer.I().PlaySFXPowerupActivate( this.ItemData.ItemSoundName );

            // Timed power-ups record their start here; Update uses it to drain the fill bar and to
            // end the power-up.
            if (this.PowerUpChargeTimerDuration > 0)
            {
                PowerUpDurationStartTimer = Time.time;
            }
            IsActive = true;

            MiniMissionManager.EventPowerUp(this, true);
                
            if(HasParticles)
            {
                StartParticles();
            }

            return true;
        }

        // Reached only when no uses remain.
        SFXGlobalPlayer.I().PlaySFXPowerUpFail();

        return false;
	}
	
	public virtual void Update()
	{
       
		if(IsActive)
		{
            // A recorded start time selects timed mode. For example, with a duration of 5 and 2 s
            // elapsed, the bar shows 1 - 2/5 = 0.6.
            if(PowerUpDurationStartTimer > 0 && PowerUpDurationStartTimer != 0f)
            {
                if(this.ItemData.ItemType != ItemBase.eItemType.ITEM_INGAME_SPAWN)
                    GUIScript.I().SetPowerUpFillBar( 1 - (Time.time - PowerUpDurationStartTimer) / PowerUpChargeTimerDuration, this.UsePowerUpBoostSlider );
				// Once the duration has passed, an in-game spawned pickup is handed to the
				// manager, which deactivates and removes it; any other power-up is marked depleted
				// and deactivated.
				if(Time.time - PowerUpDurationStartTimer > PowerUpChargeTimerDuration)
				{
					if(this.ItemData.ItemType == ItemBase.eItemType.ITEM_INGAME_SPAWN)
						PowerUpManager.I ().RemoveInGamePickup ( this );
					else
					{
						IsDepleted = true;
						Deactivate();
					}
				}
			}
            else if(UsesPowerUpCharge)
			{
				// A charge at or below 0.05 counts as empty. Otherwise the charge drops by the
				// per-second rate scaled by frame time; for example, 0.1 per second over a 0.02 s
				// frame removes 0.002.
				if(PowerUpCharge <= 0.05f)
				{
					IsDepleted = true;
					Deactivate();
				}
				else
				{
                    PowerUpLastUsageTime = Time.time;
					PowerUpCharge -= PowerUpPowerUsagePerSecond * Time.deltaTime * 1f;
					PowerUpManager.I().SetChargeForPowerSlot(SlotID, PowerUpCharge);
				}
			}
		}
		else
		{
			//Idle: Recharge
			if(UsesPowerUpCharge)
			{	
				// Each idle frame adds PowerUpChargeValue and keeps IsDepleted set. Once the
				// charge reaches 1, the bar shows exactly 1, stops showing as charging, and
				// IsDepleted is cleared.
				if(PowerUpCharge < 1.0f)
				{
					PowerUpCharge += PowerUpChargeValue;	
					PowerUpManager.I().SetChargeForPowerSlot(SlotID, PowerUpCharge);
					PowerUpManager.I().SetChargeBarToCharging(SlotID, true);
					IsDepleted = true;
				}

				if(PowerUpCharge >= 1.0f)
				{		
					IsDepleted = false;
					PowerUpManager.I().SetChargeForPowerSlot(SlotID, 1f);
					PowerUpManager.I().SetChargeBarToCharging(SlotID, false);
				}
			}
			else if(PowerUpRechargeTime > 0)
			{
                // A nonzero end time means Deactivate has started a recharge; in-game spawned
                // items skip the fill bar.
                if (this.ItemData.ItemType != ItemBase.eItemType.ITEM_INGAME_SPAWN && PowerUpRechargeEndTime != 0.0f)
                {
                    GUIScript.I().SetPowerUpFillBarLoading(true, this.UsePowerUpBoostSlider);
                    // Runs from 0 up to 1 as the recharge nears its end time; e.g. 10 s left of 30
                    // shows about 0.67.
                    GUIScript.I().SetPowerUpFillBar(1f - (PowerUpRechargeEndTime - Time.time) / PowerUpRechargeTime, this.UsePowerUpBoostSlider);
                }

                // When the end time passes, it is reset to 0, which marks no recharge pending, and
                // the power-up can be used again.
                if (PowerUpRechargeEndTime != 0.0f && Time.time >= PowerUpRechargeEndTime)
				{
                    if (this.ItemData.ItemType != ItemBase.eItemType.ITEM_INGAME_SPAWN)
                    {
                        GUIScript.I().SetPowerUpFillBarLoading(false, this.UsePowerUpBoostSlider);
                    }

					PowerUpRechargeEndTime = 0.0f;
					IsDepleted = false;	
				}
			}
		}
	}
	
	/// <summary>
	/// Only positive counts are lowered, so the unlimited value -1 and a count of 0 stay as they
	/// are.
	/// </summary>
	public void DecreaseUsage()
	{
		if(Usages > 0)
			Usages--;
	}
	
	/// <summary>
	/// Only an active power-up stops its sound, starts a recharge and reports its end to
	/// MiniMissionManager. Particles are stopped and IsActive is cleared in every case, so a second
	/// call repeats only those last steps.
	/// </summary>
	public virtual void Deactivate()
	{
		if(IsActive)
		{
            SFXGlobalPlayer.I().StopSFXPowerup(this.ItemData.ItemSoundName);

			if(PowerUpRechargeTime > 0.0f)
			{
				// For example, a recharge time of 30 and deactivation at Time.time 100 give an end
				// time of 130; IsDepleted stays set until Update sees that time pass.
				PowerUpRechargeEndTime = Time.time + PowerUpRechargeTime;
				IsDepleted = true;
			}

			//LogEvent
            MiniMissionManager.EventPowerUp(this, false);
		}
		
		if(HasParticles)
			StopParticles();
		
		IsActive = false;
	}
	
	/// <summary>
	/// Destroys the spawned instance but does not clear the reference or any other state.
	/// </summary>
	public virtual void Remove()
	{
		if(GOInstance != null)
			GameObject.Destroy(GOInstance);
	}

    /// <summary>
    /// Hook that the manager calls for each collected alien; it does nothing here.
    /// </summary>
    public virtual void AlienCollected(AlienObject obj)
    {

    }
}
