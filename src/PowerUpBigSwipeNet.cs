/*
 * Swipe power-up with a limited number of uses that refill one at a time. Init reads the use count
 * and the refill time from two upgrade items, and Activate fires a big swipe and spends one use.
 * Update starts a timer whenever uses are below the starting count and adds one use when it runs
 * out, updating the fill bar and the usage label.
 */
using UnityEngine;

public class PowerUpBigSwipeNet : PowerUp
{
	/// <summary>
	/// Seconds to refill one use; 30 unless the upgrade item sets it.
	/// </summary>
	private float RechargeTime = 30;
    /// <summary>
    /// Time.time at which the next use is refilled; 0 means no refill is running.
    /// </summary>
    private float CurrentRechargeTimer = 0;
    public float StartUsages = 0;

	public PowerUpBigSwipeNet()
	{
	}

    public override void Init()
    {
        base.Init();
		
        UsesPowerUpCharge = false;

        Name = "PowerSwipe";
        IsDepleted = false;

        ItemBase power_up1 = ItemBaseManager.GetItemFromHash("5FE56437DB9F71EFFC1B4DE22A14E7409CBB41DB");
        ItemBase power_up2 = ItemBaseManager.GetItemFromHash("8C74587FDB135870A25F05C17D242EC7D38F32B9");
		
		// Both upgrade values are read at level minus one; with no upgrade, the count is 1 and the
		// refill time is 30 s.
		if(power_up1 != null && power_up1.GetItemCurrentLevel() > 0)
			this.StartUsages = this.Usages = (int)power_up1.ItemUpgradeLevelValue[power_up1.GetItemCurrentLevel() - 1];
		else
			this.StartUsages = this.Usages = 1;
		
		if(power_up2 != null && power_up2.GetItemCurrentLevel() > 0)
			RechargeTime = power_up2.ItemUpgradeLevelValue[power_up2.GetItemCurrentLevel() - 1];
		else
			RechargeTime = 30;

        PowerUpManager.I().PowerUp2Usage.text = "" + Usages;
    }
	
	public override bool Activate()
	{
        if (IsDepleted == false)
        {
            // The swipe fires only if the player is not already swiping. Every path deactivates
            // the power-up at once, so it is not left active after this call.
            if (base.Activate() == true)
            {
                if (PlayerControl.I().IsSwiping() == false)
                {
                    PlayerControl.I().SwipeBig();
                    DecreaseUsage();
                    PowerUpManager.I().PowerUp2Usage.text = "" + Usages;
                    Deactivate();
                    GUIScript.I().SetPowerUpFillBar(0.0f, false);
                    return true;
                }
            }
        }
        else
        {
            SFXGlobalPlayer.I().PlaySFXPowerUpFail();
        }

        Deactivate();
		return false;
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	public override void Remove()
	{
		base.Remove();
        PowerUpManager.I().PowerUp2Usage.text = "";
        this.CurrentRechargeTimer = 0;
    }
	
	public override void Update()
	{
		base.Update();
		
		if(this.Usages < this.StartUsages)
		{
            // For example, with a refill time of 30 and the timer started at 100, the bar shows 1
            // - 15/30 = 0.5 at 115. After 130, one use is added and the timer is reset, so the
            // next missing use starts a new cycle.
            if (this.CurrentRechargeTimer == 0)
            {
                this.CurrentRechargeTimer = Time.time + RechargeTime;
                GUIScript.I().SetPowerUpFillBar(0.0f, false);
            }
            else if (Time.time < this.CurrentRechargeTimer)
            {
                GUIScript.I().SetPowerUpFillBar(1 - (this.CurrentRechargeTimer - Time.time) / RechargeTime, false);
            }
            else if (Time.time > this.CurrentRechargeTimer)
            {
                GUIScript.I().SetPowerUpFillBar(1.0f, false);
                this.Usages++;
                PowerUpManager.I().PowerUp2Usage.text = "" + Usages;
                this.CurrentRechargeTimer = 0;
            }
		}
        else if (this.CurrentRechargeTimer != 0)
        {
            // Uses are back to the starting count, so any pending timer is dropped.
            this.CurrentRechargeTimer = 0;
        }
    }
}
