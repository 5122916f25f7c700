/*
 * Power-up that lets the player tap aliens to catch them while the game runs slowly. Init loads
 * the force-field prefab and a pickup-ring prefab, then reads the allowed target count and the
 * recharge time from two upgrade items looked up by hash. Activate turns on god mode, refills
 * TargetsRemaining and sets timeScale to 0.1. While active, each Update casts a ray from a
 * finished touch and catches one alien per tap until no targets remain. Deactivate turns god mode
 * off and restores normal time.
 */
using UnityEngine;

public class PowerUpSmartTargeting : PowerUp
{
    private float StopTime = 0.0f;
    private float UsageTime = 0.0f;
    private float LoadingTime = 0.0f;

    private float StopLoadingTime = 0.0f;

    private GameObject ParticleRing = null;
    /// <summary>
    /// The number of catches allowed per activation; Activate copies it into TargetsRemaining each
    /// time.
    /// </summary>
    private int TargetsAllowed = 3;
    private int TargetsRemaining = 0;

    public override void Init()
    {
        Name = this.ItemData.ItemName;

        // This is the prefab that is loaded when this powerup is
        PreFab = Resources.Load("Prefabs/PowerUps/ForceField") as GameObject;
        PreFabParentObject = "CharacterCollider";

        base.Init();

        GOInstance.transform.localPosition = new Vector3(0.0f, 6.9f, 0.0f);

        // This power up is not charged, but allways on
        UsesPowerUpCharge = false;

        // The ring object
        ParticleRing = Resources.Load("Prefabs/PowerUps/PowerUpBeamCloud/PickupRing") as GameObject;

        // The duration is fixed at 5 here; the upgrade item changes TargetsAllowed rather than the
        // duration.
        PowerUpChargeTimerDuration = 5.0f;

        // Get the reference of the powerup
        ItemBase my_powerup = ItemBaseManager.GetItemFromHash("69E5058E3E332E8FE8F5A680568E118B053AF260");
        ItemBase my_powerup_recharge_time = ItemBaseManager.GetItemFromHash("D6B77F26A6CE91188B16EF5D708A2D9FA5A02AA5"); 

        // Usage
        if (my_powerup != null && my_powerup.GetItemCurrentLevel() > 0)
        {
            // Level values start at level 1, so level 2 reads ItemUpgradeLevelValue[1], cast to
            // int so 4.0 allows 4 targets. A missing item or level 0 keeps 3.
            TargetsAllowed = (int)my_powerup.ItemUpgradeLevelValue[my_powerup.GetItemCurrentLevel() - 1];
        }
        else
        {
            TargetsAllowed = 3;
        }

        // Recharge
        if (my_powerup_recharge_time != null && my_powerup_recharge_time.GetItemCurrentLevel() > 0)
        {
            // NOte, that the recharge time is written in the message BUT it is a static value, never upgraded
            PowerUpRechargeTime = my_powerup_recharge_time.ItemUpgradeLevelValue[my_powerup_recharge_time.GetItemCurrentLevel() - 1];
        }
        else
        {
            PowerUpRechargeTime = 10.0f;
        }

        IsDepleted = false;

        HasParticles = true;
    }

    public override bool Activate()
    {
        if (!this.IsDepleted &&
            this.PowerUpChargeTimerDuration > 0.0f &&
            base.Activate())
        {
            PlayerControl.I().SetGodMode(true);

            TargetsRemaining = TargetsAllowed;

            // A timeScale of 0.1 runs game time at a tenth of normal speed. Deactivate sets it
            // back to 1 whatever it was before.
            Time.timeScale = 0.1f;

            return true;
        }

        return false;
    }


    public override void Deactivate()
    {
        base.Deactivate();

        PlayerControl.I().SetGodMode(false);

        Time.timeScale = 1.0f;
    }

    public override void Update()
    {
        base.Update();

        if (IsActive)
        {
            Vector3 my_input_position = Vector3.zero;

            // Only the first touch is read, and only on the frame it ends, so a tap counts on
            // release.
            Touch[] my_touches = Input.touches;

            if (my_touches.Length > 0)
            {
                if (my_touches[0].phase == TouchPhase.Ended)
                {
                    my_input_position = my_touches[0].position;
                }
            }


            // Vector3.zero stands for no tap this frame, so a release exactly at the screen origin
            // is ignored.
            if (my_input_position != Vector3.zero && TargetsRemaining > 0)
            {
                Ray my_ray = LevelManager.I().GameCamera.ScreenPointToRay(my_input_position);
                RaycastHit[] my_hits = Physics.RaycastAll(my_ray, 1000.0f);

                // RaycastAll returns hits in no set order, so the alien caught is the first one in
                // the array, not necessarily the nearest. The break limits each tap to one alien.
                for (int i = 0; i < my_hits.Length; i++)
                {
                    // Aliens layer
                    if (my_hits[i].collider.gameObject.layer == 20)
                    {
                        // Check for the alien objects
                        AlienObject my_alien = my_hits[i].collider.gameObject.transform.parent.parent.GetComponent<AlienObject>();

                        // The AlienObject is looked for on the hit collider's grandparent; hits
                        // without one are skipped and the loop moves on.
                        if (my_alien != null)
                        {
                            GameObject particle_ring = (GameObject)GameObject.Instantiate(ParticleRing);

                            my_alien.PlayParticle(particle_ring);

                            // Play sound
                            AudioManager.I().PlayGeneralSoundEvent(my_alien.SoundName + ";" + "COLLECTOR_CATCH_ALIEN");

                            TheGameBehaviour.I().AlienCaughtNow(my_alien);

                            // Counts down per catch; at 0, further taps are ignored until the next
                            // Activate.
                            TargetsRemaining--;

                            AlienManager.I().DestroyAlien(my_alien.gameObject, 0.25f);

                            break;
                        }
                    }
                }
            }
        }
    }

    public override void AlienCollected(AlienObject obj)
    {
    }
}
