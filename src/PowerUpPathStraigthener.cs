using UnityEngine;

/// <summary>
/// Forces straight-only level tiles while active.
/// </summary>
public class PowerUpPathStraigthener : PowerUp
{
    public override void Init()
    {
        Name = this.ItemData.ItemName;

        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/path_straightener") as GameObject;
        PreFabParentObject = "CharacterCollider";
        HasParticles = true;


        // Unlike the barrier, UsesPowerUpCharge is set after base.Init here.
        base.Init();

        // This power up is not charged, but allways on
        UsesPowerUpCharge = false;

        PowerUpChargeTimerDuration = 5.0f;

        // Get the reference of the powerup
        ItemBase my_powerup = ItemBaseManager.GetItemFromHash("7F97BEAF6980C4EDD2E1BCA4C8F6EC05224AAFB2");  // PathFinder's USAGE
        ItemBase my_powerup_recharge_time = ItemBaseManager.GetItemFromHash("418C6440C6AD4F82A7D4F10F72947794AA267DC1"); // PathFinder's RECHARGE

        // Usage
        if (my_powerup != null && my_powerup.GetItemCurrentLevel() > 0)
        {
            // Casting drops fractions; the default is 5 seconds.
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

        // Usage stuff
        this.IsDepleted = false;

        // Power up is not active in the first place
        IsActive = false;

        HasParticles = true;
    }


    public override bool Activate()
    {
        if (!this.IsDepleted &&
            this.PowerUpChargeTimerDuration > 0.0f &&
            base.Activate())
        {
            LevelGenerator.I().SetStraightTilesOnlyMode(true);

            return true;
        }

        return false;
    }


    public override void Deactivate()
    {
        base.Deactivate();

        // Straight-only mode stays on while a pickup spaceship is active, so this power-up ends
        // without cutting it short.
        if (!LevelPickupSpaceshipManager.I().IsSpaceShipActive())
        {
            LevelGenerator.I().SetStraightTilesOnlyMode(false);
        }
    }

    public override void Update()
    {
        base.Update();


    }

    public override void AlienCollected(AlienObject obj)
    {
    }
}
