/*
 * Power-up that, while active, stops friendlies spawning and removes those already present. Init
 * sets its duration from the item's upgrade level, and Deactivate turns spawning back on and
 * refills the charge.
 */
using UnityEngine;

public class PowerUpIndiginousSafety : PowerUp
{

    public override void Init()
    {
        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/indigenous") as GameObject;
        PreFabParentObject = "CharacterCollider";
        HasParticles = true;

        base.Init();

        Name = this.ItemData.ItemName;

        // Usage stuff
        this.IsDepleted = false;

        // Duration of this powerup
        // find current level
        if (this.ItemData.GetItemCurrentLevel() > 0 && this.ItemData.ItemUpgradeLevelValue[this.ItemData.GetItemCurrentLevel() - 1] > 0.0f)
        {
            // Level 2 reads ItemUpgradeLevelValue[1]; level 0, or a value of 0 or less, uses 10
            // instead.
            this.PowerUpChargeTimerDuration = this.ItemData.ItemUpgradeLevelValue[this.ItemData.GetItemCurrentLevel() - 1];
        }
        else
        {
            this.PowerUpChargeTimerDuration = 10.0f;
        }

        HasParticles = true;
    }


    public override bool Activate()
    {
        if (!this.IsDepleted &&
            this.PowerUpChargeTimerDuration > 0.0f &&
            base.Activate())
        {
            // Stop spawning friendlies and remove the existing ones
            AlienManager.I().SpawnFriendlies(false);

            AlienManager.I().RemoveAllFriendlies();

            return true;
        }

        return false;
    }


    public override void Deactivate()
    {
        base.Deactivate();

        // Spawning is switched back on before the charge is refilled, so friendlies can return as
        // soon as the effect ends.
        AlienManager.I().SpawnFriendlies(true);

        PowerUpCharge = 1.0f;
        IsDepleted = false;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void AlienCollected(AlienObject obj)
    {
    }
}
