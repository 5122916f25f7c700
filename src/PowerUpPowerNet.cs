/*
 * Net power-up with five uses. Each activation spawns a net prefab, triggers its PowerNetPickup,
 * spends one use and deactivates at once, and it counts the aliens reported through
 * AlienCollected.
 */
using UnityEngine;

public class PowerUpPowerNet : PowerUp
{

    private GameObject NetPrefab;
    private int AliensCollected;

	public PowerUpPowerNet()
	{
	}

    public override void Init()
    {
        // The net prefab is kept apart from PreFab, so base.Init spawns nothing for this power-up.
        NetPrefab = (GameObject)Resources.Load("Prefabs/PowerUps/PPowerNet");

        base.Init();

        Name = "PowerNet";

        UsesPowerUpCharge = false;
        // These charge settings have no effect while UsesPowerUpCharge is off, because Update's
        // charge branches do not run.
        PowerUpPowerUsagePerSecond = 0.1f;
        IsDepleted = false;
        PowerUpCharge = 1.0f;
        Usages = 5;

        PowerUpManager.I().PowerUp2Usage.text = "" + Usages;
    }

    public override bool Activate()
    {
        if (IsDepleted == false && base.Activate() == true)
        {
            GameObject net = (GameObject)GameObject.Instantiate(NetPrefab);
            PowerNetPickup pickup = net.GetComponent<PowerNetPickup>();
            pickup.Trigger();
            DecreaseUsage();
            PowerUpManager.I().PowerUp2Usage.text = "" + Usages;
            Deactivate();
            return true;
        }
        return false;
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void AlienCollected(AlienObject obj)
    {
        AliensCollected++;
    }
}
