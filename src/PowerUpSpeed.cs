/*
 * Timed speed boost with unlimited uses. Init picks a boost particle prefab by the first upgrade
 * item's level, finds or creates two recharge particle objects under the character collider, and
 * sets the boost duration and recharge time from the two upgrade items. Activate and Deactivate
 * switch the player's boost. Update plays recharge smoke while a recharge is pending, then stops
 * it and plays the full-charge effect once the recharge ends.
 */
using UnityEngine;

public class PowerUpSpeed : PowerUp
{

    private ParticleSystem RechargeBoost;
    private ParticleSystem RechargeBoostFull;
    /// <summary>
    /// Cleared on Deactivate so that the full-charge effect plays once after the next recharge
    /// ends.
    /// </summary>
    private bool ChargedUp = true;

	public PowerUpSpeed()
	{
	}

    public override void Init()
    {
        Name = "Speed";

        ItemBase power_up1 = ItemBaseManager.GetItemFromHash("3F981A445D2FAAA2E04C9AB7AC47FC37AEEEE0EB");
        ItemBase power_up2 = ItemBaseManager.GetItemFromHash("48F3317D346831EAB2B5B68C54D620B3F3C5B079");

        // The prefab path ends in the level number: for example, level 2 loads
        // particle_SpeedBoost_02, and no upgrade item gives 0.
        PreFab = (GameObject)Resources.Load("Prefabs/PowerUps/particle_SpeedBoost_0" + (power_up1 != null ? power_up1.GetItemCurrentLevel() : 0).ToString());
        PreFabParentObject = "CharacterCollider";

        GameObject new_boost_recharge_smoke = GameObject.Find("particle_boost_recharge_smoke");
        GameObject new_boost_recharge_full = GameObject.Find("particle_boost_recharge_full");
        GameObject new_char_col = GameObject.Find("CharacterCollider");

        // Each recharge effect is created only when none exists in the scene yet, and it is named
        // so that later Init calls find and reuse it.
        if (new_boost_recharge_smoke == null)
        {
            GameObject new_boost_recharge_smoke_res = (GameObject)Resources.Load("Prefabs/PowerUps/particle_boost_recharge_smoke");
            new_boost_recharge_smoke = (GameObject)GameObject.Instantiate(new_boost_recharge_smoke_res);
            new_boost_recharge_smoke.name = "particle_boost_recharge_smoke";
            new_boost_recharge_smoke.transform.parent = new_char_col.transform;
        }

        if (new_boost_recharge_full == null)
        {
            GameObject new_boost_recharge_full_res = (GameObject)Resources.Load("Prefabs/PowerUps/particle_boost_recharge_full");
            new_boost_recharge_full = (GameObject)GameObject.Instantiate(new_boost_recharge_full_res);
            new_boost_recharge_full.name = "particle_boost_recharge_full";
            new_boost_recharge_full.transform.parent = new_char_col.transform;
        }

        RechargeBoost = new_boost_recharge_smoke.GetComponent<ParticleSystem>();
        RechargeBoostFull = new_boost_recharge_full.GetComponent<ParticleSystem>();

        RechargeBoost.Stop();
        RechargeBoost.Clear();
        RechargeBoostFull.Clear();
        RechargeBoostFull.Clear();
        // Must be set before base.Init, which uses it to choose the slider and to skip the gadget
        // sprite.
        this.UsePowerUpBoostSlider = true;

        base.Init();
        this.UsePowerUpBoostSlider = true;
		
        // The duration is cast to whole seconds; for example, an upgrade value of 7.5 gives 7.
        if (power_up1 != null && power_up1.GetItemCurrentLevel() > 0)
            PowerUpChargeTimerDuration = (int)power_up1.ItemUpgradeLevelValue[power_up1.GetItemCurrentLevel() - 1];
        else
            PowerUpChargeTimerDuration = 5f;

        if(power_up2 != null && power_up2.GetItemCurrentLevel() > 0)
			PowerUpRechargeTime = power_up2.ItemUpgradeLevelValue[power_up2.GetItemCurrentLevel() - 1];
		else
			PowerUpRechargeTime = 30f;
		
		UsesPowerUpCharge = false;
		IsDepleted = false;

        // -1 means unlimited uses, so the base Activate never runs out and DecreaseUsage leaves it
        // unchanged.
        this.Usages = -1;

        this.HasParticles = true;
    }

    /// <summary>
    /// Also destroys the two recharge effects, which Init would otherwise reuse.
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        if (RechargeBoost != null)
        {
            GameObject.Destroy(RechargeBoost.gameObject);
        }

        if (RechargeBoostFull != null)
        {
            GameObject.Destroy(RechargeBoostFull.gameObject);
        }
    }

    public override bool Activate()
    {
        // Refuses while a recharge keeps IsDepleted set.
        if (IsDepleted == false && PowerUpChargeTimerDuration > 0 && base.Activate() == true)
        {
            PlayerControl.I().Boost(true);
            return true;
        }
        return false;
    }
	
	public override void Deactivate()
	{
		base.Deactivate();
		PlayerControl.I().Boost(false);
        ChargedUp = false;
	}
	
	public override void Update()
	{
		base.Update();
		
		if(IsActive)
		{
			if(IsDepleted == false)
			{
				PlayerControl.I().SetPowerUpActive(0, true);
			}
		}
        else
        {
            // While a recharge is pending, the smoke is started if it is not already playing. An
            // end time of 0 means no recharge, so the smoke stops and, after a deactivation, the
            // full-charge effect plays one time.
            if (PowerUpRechargeEndTime > 0.0f && RechargeBoost != null && RechargeBoost.isPlaying == false)
                RechargeBoost.Play();
            else if (PowerUpRechargeEndTime == 0.0f)
            {
                if (RechargeBoost.isPlaying == true)
                    RechargeBoost.Stop();

                if (ChargedUp == false)
                {
                    RechargeBoostFull.Play();
                    ChargedUp = true;
                }
            }
        }
	}

    public override void AlienCollected(AlienObject obj)
    {
        
    }
}
