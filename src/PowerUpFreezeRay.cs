/*
 * Freeze-ray power-up. Init loads its prefab under CharacterCollider and sets the active duration
 * from the item's upgrade level. Activate stuns aliens through AlienManager, and Deactivate lifts
 * the stun, stops spawn particles and refills the charge.
 */
using UnityEngine;

public class PowerUpFreezeRay : PowerUp
{
    public override void Init()
    {
        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/freeze_ray") as GameObject;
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
            // Upgrade values are indexed from level 1, so level 2 reads ItemUpgradeLevelValue[1].
            // Level 0, or a value of 0 or less, falls back to 10.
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
            // Stun the aliens
            AlienManager.I().SetAlienStunned(true);

            AlienManager.I().StunnAliens();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Multiplies a positive score by the current level's upgrade value cut to an int, so 10 with a
    /// value of 2.5 becomes 20. Zero and negative scores pass unchanged.
    /// </summary>
    private int HandleMiniMissionManagereScoreUpdate(int score)
    {
        if (score > 0)
            score *= (int)this.ItemData.ItemUpgradeLevelValue[this.ItemData.GetItemCurrentLevel() - 1];

        return score;
    }


    public override void Deactivate()
    {
        base.Deactivate();
 
        AlienManager.I().SetAlienStunned(false);
        AlienManager.I().StopPlayingParticlesOnSpawn();

        // Refilling the charge and clearing IsDepleted lets this class's own Activate check pass
        // again.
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
