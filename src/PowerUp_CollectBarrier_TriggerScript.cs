/*
 * Particle barrier that catches aliens it touches. Activate plays the particle system and arms the
 * trigger, and Deactivate stops both. When armed, OnTriggerEnter takes a collider on layer 20 and
 * finds the AlienObject on its grandparent. For a non-friendly alien it plays a sound, reports the
 * catch and destroys the alien with no delay.
 */
using UnityEngine;

public class PowerUp_CollectBarrier_TriggerScript : MonoBehaviour
{
    public ParticleSystem Barrier;

    private bool BarrierActive = false;

    public void Activate()
    {
        Barrier.Play();

        BarrierActive = true;
    }

    public void Deactivate()
    {
        Barrier.Stop();

        BarrierActive = false;
    }

    /// <summary>
    /// Returns null unless both parent and grandparent exist and the grandparent carries an
    /// AlienObject.
    /// </summary>
    public AlienObject GetAlienObjectFromCollider(Collider other)
    {
        // Check for the alien objects
        if (other.gameObject.transform.parent != null &&
            other.gameObject.transform.parent.parent != null)
        {
            AlienObject my_alien = other.gameObject.transform.parent.parent.GetComponent<AlienObject>();

            if (my_alien != null)
            {
                return my_alien;
            }
        }

        return null;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only iterate if barrier is active
        if (!BarrierActive)
            return;

        // Aliens layer
        if (other.gameObject.layer == 20)
        {
            // Get alien object
            AlienObject my_alien = GetAlienObjectFromCollider(other);

            // Friendly aliens pass through the barrier untouched.
            if (my_alien != null && !my_alien.IsFriendly)
            {
                // Play sound
                AudioManager.I().PlayGeneralSoundEvent(my_alien.SoundName + ";" + "COLLECTOR_CATCH_ALIEN");

                TheGameBehaviour.I().AlienCaughtNow(my_alien);

                AlienManager.I().DestroyAlien(my_alien.gameObject, 0.0f);
            }
        }
    }
}
