/*
 * Timed power-up that spawns a collector cloud under the player rig. Its duration comes from the
 * item's upgrade level, or is 10 seconds without an upgrade. Deactivation destroys the cloud,
 * tells AlienManager to stop spawn particles and resets charge and depletion, so a later Init
 * spawns a fresh cloud.
 */
using UnityEngine;

public class PowerUpBeamField : PowerUp
{
	public PowerUpBeamField()
	{
	}

    public override void Init()
    {
        PreFab = (GameObject)Resources.Load("Prefabs/PowerUps/PowerUpBeamCloud/collector_cloud");
        PreFabParentObject = "PlayerRig";

        base.Init();
        
        // Replaces the local position that base.Init restored with a fixed offset under the player
        // rig.
        GOInstance.transform.localPosition = new Vector3(1.7f, 0f, 86f);
        
        Name = this.ItemData.ItemName;
        IsDepleted = false;

        // Upgrade values are indexed by level minus one; for example, level 2 uses entry 1, but
        // only when that entry is above 0.
        if (this.ItemData.GetItemCurrentLevel() > 0 && this.ItemData.ItemUpgradeLevelValue[this.ItemData.GetItemCurrentLevel() - 1] > 0.0f)
        {
            PowerUpChargeTimerDuration = this.ItemData.ItemUpgradeLevelValue[this.ItemData.GetItemCurrentLevel() - 1];
        }
        else
        {
            PowerUpChargeTimerDuration = 10;
        }
    }

    public override bool Activate()
    {
        if (IsDepleted == false && PowerUpChargeTimerDuration > 0 && base.Activate() == true)
        {
            return true;
        }
        return false;
    }

    int HandleMiniMissionManagereScoreUpdate(int score)
    {
        if (score > 0)
        {
            score *= (int)ItemData.ItemUpgradeLevelValue[ItemData.GetItemCurrentLevel()];
        }
        return score;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        AlienManager.I().StopPlayingParticlesOnSpawn();

        PowerUpCharge = 1.0f;
        IsDepleted = false;
        GameObject.Destroy(GOInstance);
    }

    public override void Update()
    {
        base.Update();
    }

    public override void AlienCollected(AlienObject obj)
    {

    }
}
