/*
 * Singleton MonoBehaviour that creates and owns the power-ups. On Start and on LevelInitPowerUps,
 * it rebuilds a list of power-ups and a map from slot number to power-up, creating one for each
 * equipped item that names a known power-up class. Update forwards to every power-up in the list
 * each frame, and the public methods activate, deactivate, replace or remove the power-up in a
 * slot. A single in-game pickup is held in CurrentInGamePowerUp and is also kept in the list so
 * that it receives updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviour {

    /// <summary>
    /// Every power-up that receives Update, including the in-game pickup, which has no slot.
    /// </summary>
    private List<PowerUp> AvailablePowerUps;
	/// <summary>
	/// Maps a slot number to its power-up, holding at most one per slot.
	/// </summary>
	private Dictionary<int, PowerUp> PowerUpSlots;
	private static PowerUpManager PowerUpInstance;
	public UIFilledSprite PowerUpBar;
	public UILabel PowerUp2Usage;
    public PowerUp CurrentInGamePowerUp;

    /// <summary>
    /// Discards the old collections and rebuilds them from equipped items; the old power-ups are
    /// not deactivated or removed here.
    /// </summary>
    private void Init()
	{
        if (AvailablePowerUps != null)
        {
            AvailablePowerUps.Clear();
            AvailablePowerUps = null;
        }

        if (PowerUpSlots != null)
        {
            PowerUpSlots.Clear();
            PowerUpSlots = null;
        }

		AvailablePowerUps = new List<PowerUp>();
		PowerUpSlots = new Dictionary<int, PowerUp>();
		LoadAvailablePowerUps();
	}

    public void LevelInitPowerUps()
    {
        // Init already initialises each new power-up. This second pass resets charge and timers
        // again, but the base Init spawns no second prefab copy because the instance is already
        // set.
        Init();

        if (this.AvailablePowerUps != null)
        {
            for (int i = 0; i < this.AvailablePowerUps.Count; i++)
            {
                if (this.AvailablePowerUps[i] != null)
                {
                    this.AvailablePowerUps[i].Init();
                }
            }
        }
    }

    private void LoadAvailablePowerUps_old()
    {
        PowerUpSpeed power_up_speed = new PowerUpSpeed();
        PowerUpBigSwipeNet power_up_big_swipe = new PowerUpBigSwipeNet();

        //Hard coded for testing
        power_up_speed.SetSlotID(1, string.Empty);
        power_up_speed.Init();

        power_up_big_swipe.SetSlotID(2, string.Empty);
        power_up_big_swipe.Init();

        PowerUpSlots.Add(1, power_up_speed);
        AvailablePowerUps.Add(power_up_speed);

        PowerUpSlots.Add(2, power_up_big_swipe);
        AvailablePowerUps.Add(power_up_big_swipe);
    }

    /// <summary>
    /// Maps a class name, compared in lower case, to its power-up type; returns null for an unknown
    /// name.
    /// </summary>
    public Type GetItemTypeOfPowerUp(string itemclassname)
    {
        if (itemclassname.ToLower() == "powerupnet")
        {
            return typeof(PowerUpNet);
        }
        else if (itemclassname.ToLower() == "powerupspeed")
        {
            return typeof(PowerUpSpeed);
        }
        else if (itemclassname.ToLower() == "powerupbigswipenet")
        {
            return typeof(PowerUpBigSwipeNet);
        }
        else if (itemclassname.ToLower() == "powerupinvincible")
        {
            return typeof(PowerUpInvincible);
        }
        else if (itemclassname.ToLower() == "powerupcollectbarrier")
        {
            return typeof(PowerUpCollectBarrier);
        }
        else if (itemclassname.ToLower() == "powerupquantifiver")
        {
            return typeof(PowerUpQuantifiver);
        }
        else if (itemclassname.ToLower() == "powerupindiginoussafety")
        {
            return typeof(PowerUpIndiginousSafety);
        }
        else if (itemclassname.ToLower() == "powerupfreezeray")
        {
            return typeof(PowerUpFreezeRay);
        }
        else if (itemclassname.ToLower() == "powerupbeamfield")
        {
            return typeof(PowerUpBeamField);
        }
        else if (itemclassname.ToLower() == "powerupsmarttargeting")
        {
            return typeof(PowerUpSmartTargeting);
        }
        else if (itemclassname.ToLower() == "poweruppathstraigthener")
        {
            return typeof(PowerUpPathStraigthener);
        }

        return null;
    }

    private void LoadAvailablePowerUps()
    {
        //Reset powerbar
        if (GUIScript.I() != null)
        {
            GUIScript.I().PowerBarReset();
        }

        List<ItemBase> items = ItemBaseManager.GetItems();

        for (int i = 0; i < items.Count; i++)
        {
            ItemBase item = items[i];
            // Only items with a slot of 0 or more, equipped by the player and naming a known
            // class, are created. Two such items sharing a slot would make Dictionary.Add throw.
            if (item.ItemPowerUpSlot >= 0)
            {
                if (item.PlayerHasEquippedItem() == false)
                    continue;

                if (string.IsNullOrEmpty(item.ItemPowerUpClassName))
                    continue;

                Type powerup_type = GetItemTypeOfPowerUp(item.ItemPowerUpClassName);

                if (powerup_type != null)
                {
                    // Creates the type through its parameterless constructor, then sets slot and
                    // item before Init, which reads ItemData.
                    PowerUp power_up = (PowerUp)Activator.CreateInstance(powerup_type);

                    power_up.SetSlotID(item.ItemPowerUpSlot, item);
                    power_up.Init();

                    PowerUpSlots.Add(item.ItemPowerUpSlot, power_up);
                    AvailablePowerUps.Add(power_up);
                }
            }
        }
    }

    /// <summary>
    /// Returns null for a slot with no power-up, like GetPowerUpObject.
    /// </summary>
    private PowerUp GetPowerUpFromSlot(int slot_id)
    {
		if(PowerUpSlots.ContainsKey(slot_id))
        {
			return PowerUpSlots[slot_id];
		}
        return null;
	}

    /// <summary>
    /// Returns the instance stored in Start; it is null before Start has run.
    /// </summary>
    public static PowerUpManager I()
	{
		return PowerUpInstance;
	}
	
	private void Start()
	{
		PowerUpInstance = this;
		Init();
	}
	
	private void Update()
	{
		for(int i = 0; i < AvailablePowerUps.Count; i++)
        {
			AvailablePowerUps[i].Update();
		}
	}
	
	public PowerUp GetPowerUpObject(int slot_id)
	{
		if(PowerUpSlots.ContainsKey(slot_id))
		{
			PowerUp powerup = PowerUpSlots[slot_id];
			
			return powerup;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns true whenever the slot exists, even if the power-up was already active or failed to
	/// start; a failed start plays the fail sound here.
	/// </summary>
	public bool ActivatePowerUp(int slot_id)
	{
		if(PowerUpSlots.ContainsKey(slot_id))
        {
			PowerUp powerup = PowerUpSlots[slot_id];
			
			if(powerup.IsActive == false)
            {
				if(powerup.Activate() == false)
					SFXGlobalPlayer.I().PlaySFXPowerUpFail();
			}

			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only an active power-up is deactivated, so an idle one starts no recharge.
	/// </summary>
	public void DeactivatePowerUp(int slot_id)
	{
		if(PowerUpSlots.ContainsKey(slot_id))
        {
			PowerUp powerup = PowerUpSlots[slot_id];
			
			if(powerup.IsActive == true)
				powerup.Deactivate();
		}
	}
	
	/// <summary>
	/// Deactivates an active power-up, destroys its instance and removes it from both collections.
	/// The usage label is cleared even when the slot was empty.
	/// </summary>
	public void RemovePowerUp(int slot_id)
	{	
		if(PowerUpSlots.ContainsKey(slot_id))
        {
			PowerUp powerup = PowerUpSlots[slot_id];
			
			if(powerup != null)
			{
                if (powerup.IsActive)
				    powerup.Deactivate();
				
				powerup.Remove();
				PowerUpSlots[slot_id] = null;
				AvailablePowerUps.Remove(powerup);
				PowerUpSlots.Remove(slot_id);
            }
		}

        PowerUpManager.I().PowerUp2Usage.text = string.Empty;
    }
	
	/// <summary>
	/// A slot with no entry counts as inactive.
	/// </summary>
	public bool IsPowerUpActive(int slot_id)
	{
		if(PowerUpSlots.ContainsKey(slot_id))
        {
			PowerUp powerup = PowerUpSlots[slot_id];
			if(powerup.IsActive)
				return true;
		}
		return false;
	}
	
	//Wip
	public void SetChargeForPowerSlot(int slot_id, float charge)
	{		
		// Writes to the single shared bar whatever the slot; the slot number is not used.
		PowerUpBar.fillAmount = charge;
	}
	
	//Wip
	public void SetChargeBarToCharging(int slot_id, bool isCharing)
	{
		// Grey marks a bar that is refilling, white a full one.
		if(isCharing)
            PowerUpBar.color = Color.grey;
        else
        	PowerUpBar.color = Color.white;
	}

    /// <summary>
    /// Deactivates every power-up, which starts recharges for those with a recharge time, then
    /// removes the in-game pickup.
    /// </summary>
    public void DisableAllPowerUps()
    {
        for (int i = 0; i < AvailablePowerUps.Count; i++)
        {
            AvailablePowerUps[i].Deactivate();
        }

        if (this.CurrentInGamePowerUp != null)
        {
            this.RemoveInGamePickup(this.CurrentInGamePowerUp);
        }

        PowerUpManager.I().PowerUp2Usage.text = string.Empty;
    }

	public void DO_NOT_USEPowerUpRemoveObjects()
	{
		for(int i = 0; i < AvailablePowerUps.Count; i++)
		{
			AvailablePowerUps[i].Remove();
		}
	}

    /// <summary>
    /// Passes the alien to the hook of every power-up in the list.
    /// </summary>
    public void AlienCollected(AlienObject obj)
    {
        for (int i = 0; i < AvailablePowerUps.Count; i++)
        {
            AvailablePowerUps[i].AlienCollected(obj);
        }
    }

    public void SetPowerUpForSlot(ItemBase item_power_up, int slot_id)
    {
        // An inactive power-up in the slot is removed and replaced without comparing its item.
        bool powerup_was_active = this.IsPowerUpActive(slot_id);
        if (powerup_was_active == true)
        {
            PowerUp old_power_up = this.PowerUpSlots[slot_id];
            // If the same item is already active in this slot, it is kept unchanged.
            if (old_power_up.ItemData.ItemUniqueHash == item_power_up.ItemUniqueHash)
            {
                return;
            }
            else
            {
                old_power_up.Deactivate();
                old_power_up.Remove();
                AvailablePowerUps.Remove(old_power_up);
            }
        }
        else if (this.PowerUpSlots.ContainsKey(slot_id) && this.PowerUpSlots[slot_id] != null)
        {
            // An inactive power-up has its instance destroyed and is taken out of the list; its
            // slot entry is overwritten below.
            this.PowerUpSlots[slot_id].Remove();
            AvailablePowerUps.Remove(this.PowerUpSlots[slot_id]);
        }

        // An unknown class name gives a null type, which Activator.CreateInstance rejects with an
        // exception.
        Type powerup_type = GetItemTypeOfPowerUp(item_power_up.ItemPowerUpClassName);
        PowerUp new_power_up = (PowerUp)Activator.CreateInstance(powerup_type);
        new_power_up.SetSlotID(slot_id, item_power_up);
        new_power_up.Init();

        // The indexer adds the slot entry or replaces the old one.
        this.PowerUpSlots[slot_id] = new_power_up;
        AvailablePowerUps.Add(new_power_up);
    }


    /// <summary>
    /// An active current pickup is stopped and removed first. The new one gets its item directly,
    /// without a slot, and is then initialised, started and added to the list.
    /// </summary>
    public bool LaunchInGameItem( ItemBase item_power_up)
    {
        if (this.CurrentInGamePowerUp != null)
        {
            if (this.CurrentInGamePowerUp.IsActive == true)
            {
                this.CurrentInGamePowerUp.Deactivate();
                this.CurrentInGamePowerUp.Remove();
                this.CurrentInGamePowerUp = null;
            }
        }

        Type powerup_type = GetItemTypeOfPowerUp(item_power_up.ItemPowerUpClassName);
        PowerUp new_power_up = (PowerUp)Activator.CreateInstance(powerup_type);

        if (new_power_up == null)
        {
            return false;
        }

        this.CurrentInGamePowerUp = new_power_up;
        new_power_up.ItemData = item_power_up;
        new_power_up.Init();
        new_power_up.Activate();
        

        AvailablePowerUps.Add(new_power_up);
        return true;
    }

    /// <summary>
    /// Used when a timed pickup runs out and by DisableAllPowerUps.
    /// </summary>
    public void RemoveInGamePickup(PowerUp to_remove)
    {
        to_remove.Deactivate();
        to_remove.Remove();
        AvailablePowerUps.Remove(to_remove);
        this.CurrentInGamePowerUp = null;
    }

    /// <summary>
    /// Ends the recharge of the power-up in slot 1 at once if it is a PowerUpSpeed; the cast throws
    /// for any other type.
    /// </summary>
    public void RechargeBoost()
    {
        PowerUpSpeed power_up_speed = (PowerUpSpeed)this.GetPowerUpObject(1);
        if (power_up_speed != null)
        {
            power_up_speed.PowerUpRechargeEndTime = 0;
            power_up_speed.IsDepleted = false;
        }
    }
}
