/*
 * Power-up that multiplies mission scores while active. Init sets its duration from the upgrade
 * level. Activate adds a score filter to MiniMissionManager's static eScoreUpdate event, and
 * Deactivate removes it and refills the charge.
 */
using UnityEngine;

public class PowerUpQuantifiver : PowerUp
{
    public override void Init()
    {
        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/quantifiver") as GameObject;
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
            // Each Activate adds one copy of the handler and each Deactivate removes one, so the
            // two calls must stay paired. Two copies would multiply by 25.
            MiniMissionManager.eScoreUpdate += HandleMiniMissionManagereScoreUpdate;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Positive scores are multiplied by 5, so 40 becomes 200; zero and negative scores pass
    /// unchanged.
    /// </summary>
    private int HandleMiniMissionManagereScoreUpdate(int score)
    {
        if (score > 0)
            score *= 5;

        return score;
    }


    public override void Deactivate()
    {
        base.Deactivate();

        MiniMissionManager.eScoreUpdate -= HandleMiniMissionManagereScoreUpdate;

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
