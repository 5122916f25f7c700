/*
 * Trigger volume for the collector cloud that catches aliens. An entering alien gets a random
 * catch time 0.75 to 3 seconds ahead. Every 15th frame, aliens whose time has come are caught if
 * unfriendly and then dropped from the list, and an unfriendly alien leaving the volume is caught
 * at once. Every 10th frame, the object destroys itself unless the manager's current in-game
 * pickup is one specific item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUp_CloudBeam_CloudSphereTrigger : MonoBehaviour {

    public GameObject ParticleRing;
    /// <summary>
    /// Maps each alien to the Time.time at which it is caught.
    /// </summary>
    Dictionary<AlienObject, float> AlienCollector;
    /// <summary>
    /// Aliens to drop after the scan; the dictionary cannot change while it is being enumerated, so
    /// removals wait until the loop ends.
    /// </summary>
    Queue<AlienObject> AlienUsedQueue;

    // Use this for initialization
    void Start () {
	    AlienCollector = new Dictionary<AlienObject, float>(10);
        AlienUsedQueue = new Queue<AlienObject>(10);
	}
	
	// Update is called once per frame
	void Update () {
	    // For example, an alien that enters at 10.0 with a random delay of 2.0 is caught on the
	    // first 15th frame at or after 12.0.
	    if (Time.frameCount % 15 == 0)
        {
            if (this.AlienCollector.Count > 0)
            {
                float time = 0.0f;
                foreach (KeyValuePair<AlienObject, float> alien in AlienCollector)
                {
                    // Entries whose alien has been destroyed are skipped and stay in the
                    // dictionary.
                    if (alien.Key != null)
                    {
                        time = Time.time;

                        if (time >= alien.Value)
                        {
                            // A friendly alien is dropped when its time comes, without being
                            // caught.
                            if (alien.Key.IsFriendly == false)
                            {
                                AudioManager.I().PlayGeneralSoundEvent((alien.Key.SoundName + ";COLLECTOR_CATCH_ALIEN"));
                                TheGameBehaviour.I().AlienCaughtNow(alien.Key);
                                AlienManager.I().DestroyAlien(alien.Key.gameObject, 0.25f);
                            }

                            AlienUsedQueue.Enqueue(alien.Key);
                        }
                    }
                }

                while (AlienUsedQueue.Count > 0)
                {
                    AlienObject alo = AlienUsedQueue.Dequeue();
                    this.AlienCollector.Remove(alo);
                }
            }
        }

        if (Time.frameCount % 10 == 0)
        {
            PowerUp temp_power_up = PowerUpManager.I().CurrentInGamePowerUp;
            // The item comparison ignores case; a missing pickup or item also destroys the cloud.
            if (temp_power_up == null || temp_power_up.ItemData == null || temp_power_up.ItemData.ItemUniqueHash.ToLower() != ("80CF99BE016C24957973D5BD63A0000B58525FEC").ToLower())
            {
                GameObject.Destroy(this.gameObject);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 20)
        {
            // The alien component is looked up two levels above the collider that entered.
            AlienObject ao = other.gameObject.transform.parent.parent.GetComponent<AlienObject>();

            if (ao != null)
            {
                // An alien that re-enters while still waiting keeps its first catch time.
                if (this.AlienCollector.ContainsKey(ao) == false)
                {
                    this.AlienCollector.Add(ao, (Time.time + UnityEngine.Random.Range(0.75f, 3.0f)));
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 20)
        {
            AlienObject ao = other.gameObject.transform.parent.parent.GetComponent<AlienObject>();

            if (ao != null)
            {
                // Leaving the cloud catches an unfriendly alien at once, whether or not its delay
                // has run out, and drops it from the waiting list so it is not caught again.
                if (ao.IsFriendly == false)
                {
                    this.AlienCollector.Remove(ao);
                    // A new ring effect is spawned and handed to the alien to play.
                    GameObject eff = (GameObject)GameObject.Instantiate(this.ParticleRing);

                    ao.PlayParticle(eff);
                    AudioManager.I().PlayGeneralSoundEvent((ao.SoundName + ";COLLECTOR_CATCH_ALIEN"));
                    TheGameBehaviour.I().AlienCaughtNow(ao);
                    AlienManager.I().DestroyAlien(ao.gameObject, 0.25f);
                }
            }
        }
    }
}
