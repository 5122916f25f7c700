/*
 * Force-field power-up. Init loads its prefab under CharacterCollider, raises it 6.9 units and
 * sets the duration from the upgrade level. Activate turns on PlayerControl god mode.
 */
using UnityEngine;

public class PowerUpInvincible : PowerUp
{
    public override void Init()
    {
        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/ForceField") as GameObject;
        PreFabParentObject = "CharacterCollider";
        HasParticles = true;

        base.Init();

        GOInstance.transform.localPosition = new Vector3(0.0f, 6.9f, 0.0f);

        Name = this.ItemData.ItemName;

        // Usage stuff
        this.IsDepleted = false;

        // Duration of this powerup
        // find current level
        if (this.ItemData.GetItemCurrentLevel() > 0 && this.ItemData.ItemUpgradeLevelValue[this.ItemData.GetItemCurrentLevel() - 1] > 0.0f)
        {
            // Level 3 reads ItemUpgradeLevelValue[2]; level 0, or a value of 0 or less, falls back
            // to 10.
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
            PlayerControl.I().SetGodMode(true);

            return true;
        }

        return false;
    }


    public override void Deactivate()
    {
        base.Deactivate();

        // God mode is left on while IsBoosting() is true, so ending this power-up during a boost
        // does not clear it.
        if (!PlayerControl.I().IsBoosting())
        {
            PlayerControl.I().SetGodMode(false);
        }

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
