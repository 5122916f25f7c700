using UnityEngine;

/// <summary>
/// Always-on barrier: it does not use charge and instead runs for a usage time, then waits out a
/// recharge time.
/// </summary>
public class PowerUpCollectBarrier : PowerUp
{
    private float StopTime = 0.0f;
    private float UsageTime = 0.0f;
    private float LoadingTime = 0.0f;

    private float StopLoadingTime = 0.0f;


    public override void Init()
    {
        Name = this.ItemData.ItemName;

        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/CollectBarrier") as GameObject;
        // Attaches to "Character", unlike the charged power-ups, which attach to
        // "CharacterCollider".
        PreFabParentObject = "Character";

        // This power up is not charged, but allways on
        UsesPowerUpCharge = false;

        // UsesPowerUpCharge is set before base.Init, so the base class sees the uncharged mode.
        base.Init();

        // Get the reference of the powerup
        ItemBase my_powerup = ItemBaseManager.GetItemFromHash("7668AA614BBE60B9C7D893D787A219BCF1A4427D");  // USAGE
        ItemBase my_powerup_recharge_time = ItemBaseManager.GetItemFromHash("E3DE8EBBA430A89CCC296A3342F9DB89D64D038D");  // RECHARGE

        // Usage
        if (my_powerup != null && my_powerup.GetItemCurrentLevel() > 0)
        {
            // Casting drops fractions, so a usage value of 7.8 gives 7 seconds.
            PowerUpChargeTimerDuration = (int)my_powerup.ItemUpgradeLevelValue[my_powerup.GetItemCurrentLevel() - 1];
        }
        else
        {
            PowerUpChargeTimerDuration = 5.0f;
        }

        // Recharge
        if (my_powerup_recharge_time != null && my_powerup_recharge_time.GetItemCurrentLevel() > 0)
        {
            // NOte, that the recharge time is written in the message BUT it is a static value, never upgraded
            PowerUpRechargeTime = my_powerup_recharge_time.ItemUpgradeLevelValue[my_powerup_recharge_time.GetItemCurrentLevel() - 1];
        }
        else
        {
            // Default recharge time when the recharge item is missing or has no level yet.
            PowerUpRechargeTime = 30.0f;
        }

        IsDepleted = false;

        // Starts inactive until it is activated.
        IsActive = false;
    }

    public override bool Activate()
    {
        if (!this.IsDepleted &&
            this.PowerUpChargeTimerDuration > 0.0f &&
            base.Activate())
        {
            // Set barrier active
            GOInstance.GetComponent<PowerUp_CollectBarrier_TriggerScript>().Activate();

            return true;
        }

        return false;
    }


    public override void Deactivate()
    {
        base.Deactivate();

        GOInstance.GetComponent<PowerUp_CollectBarrier_TriggerScript>().Deactivate();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void AlienCollected(AlienObject obj)
    {
    }
}
