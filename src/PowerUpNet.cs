/*
 * Power-up whose Init only copies the item name without calling base.Init; Activate always returns
 * false and the other overrides do nothing.
 */
using UnityEngine;

public class PowerUpNet : PowerUp
{
    public override void Init()
    {
        Name = this.ItemData.ItemName;
    }


    public override bool Activate()
    {
        return false;
    }


    public override void Deactivate()
    {
    }

    public override void Update()
    {
    }

    public override void AlienCollected(AlienObject obj)
    {


    }
}
