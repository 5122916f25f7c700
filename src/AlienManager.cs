/*
 * Tracks the live aliens spawned under this object, keyed by GameObject instance ID, and spawns
 * new ones from the recycler pool. Spawning by block number asks the level generator for that
 * block's alien list and rebuilds weighted shuffle bags whenever a different list comes back, then
 * draws a friendly or enemy index from them. Spawn and removal methods adjust a running friendly
 * count, which yields the number of invaders. A stun flag and a shared particle template are
 * applied to newly spawned aliens, while other methods act on the existing children. Start must
 * run before any spawn, because it builds the dictionary, the bags and the generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlienManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so I() returns null until this component has started.
    /// </summary>
    static AlienManager      Instance;

    /// <summary>
    /// Keys are the alien GameObject's instance ID. CreateAlien() adds the entry even when the
    /// prefab has no AlienObject, so a value can be null.
    /// </summary>
    private Dictionary<int, AlienObject> Aliens;

    // the pseudo random number generator that also supports shuffle bag patterns
    private UnityRandom URandom;
    // cache the shuffle bag, so I don't have to create a new one each time..
    private URandom.ShuffleBagCollection<float> AlienShuffleBag;
    private URandom.ShuffleBagCollection<float> AlienShuffleBagFriendly;
    // current level data so that the shufflebag is spawned again if this changes
    private List<AlienLevelData> CurrentAlienBag = null;
    private List<AlienLevelData> AlienBagFriendly = null;
    private List<AlienLevelData> AlienBagEnemy = null;
    /// <summary>
    /// Keys are indexes into CurrentAlienBag stored as floats, and values are spawn weights. For
    /// example, a list of [enemy weight 3, friendly weight 1, enemy weight 2] gives enemy {0:3,
    /// 2:2} and friendly {1:1}. Each float the bag draws is cast back to a list index.
    /// </summary>
    private Dictionary<float, int> AlienSelectionData = null;
    private Dictionary<float, int> AlienFriendlySelectionData = null;

    /// <summary>
    /// Read only when CreateAlien(long, bool) spawns an alien; StunnAliens handles aliens that
    /// already exist.
    /// </summary>
    private bool AliensStunned = false;

    [HideInInspector]
    public BlockCreatureSpawnData CreatureSpawnData = null;

    [HideInInspector]
    public bool AreFriendliesSpawned = true;

    private int AliensFriendlyCount = 0;

    /// <summary>
    /// Template set by PlayParticleOnAll when on_spawn is true; every new alien receives its own
    /// Instantiate copy, never the template itself.
    /// </summary>
    private GameObject ParticleStartGameObject = null;

    // Use this for initialization
    void Start ()
    {
        Aliens = new Dictionary<int, AlienObject>();

        Instance = this;

        useGUILayout = false;

        // spawn a unity random number generator with a random start seed
        URandom = new UnityRandom(UnityEngine.Random.Range(0, 65000));
        // Empty placeholders until the first block-based spawn replaces them with weighted bags.
        AlienShuffleBag = new URandom.ShuffleBagCollection<float>();
        AlienShuffleBagFriendly = new URandom.ShuffleBagCollection<float>();
        // just make a bit of room, so that the allocation are not in the middle of the game
        AlienSelectionData = new Dictionary<float, int>(50);
        AlienFriendlySelectionData = new Dictionary<float, int>(50);

        // find the currently active aliens in the world
        foreach (Transform t in transform)
        {
            AlienObject AO = t.gameObject.GetComponent<AlienObject>();
            if (AO != null)
            {
                // Children present at startup are registered, but they are not added to
                // AliensFriendlyCount.
                Aliens.Add(t.gameObject.GetInstanceID(), AO);
            }
        }

        AreFriendliesSpawned = true;
    }

    public static AlienManager I()
    {
        return Instance;
    }

    public GameObject CreateAlien()
    {
        // Range(int, int) excludes the upper bound, so this picks a prefab from "Alien1" to
        // "Alien9".
        int no = UnityEngine.Random.Range(1, 10);
        GameObject go = ObjectRecycler.Spawn("Alien" + no, false);
        go.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        AlienObject AO = go.GetComponent<AlienObject>();
        if (AO)
        {
            AO.Init();
            if (AO.IsFriendly)
            {
                ++AliensFriendlyCount;
            }
        }
        // A recycled object can come back with the same instance ID, so any stale entry is removed
        // first; without this, Add would throw on a duplicate key.
        if (Aliens.ContainsKey(go.GetInstanceID()))
        {
            Aliens.Remove(go.GetInstanceID());
        }
        Aliens.Add(go.GetInstanceID(), AO);
        return go;
    }
    
    public GameObject CreateAlien(long current_block_id)
    {
        return CreateAlien(current_block_id, false);
    }

    public GameObject CreateAlien(long current_block_id, bool want_friendly)
    {
        int no = UnityEngine.Random.Range(1, 10);

        List<AlienLevelData> alien_level_data;
        BlockCreatureSpawnData creature_data;
        // The bag is rebuilt only when the returned list is a different reference, not when its
        // contents differ.
        LevelGenerator.I().GetAlienLevelDataForBlockNo(current_block_id, out alien_level_data, out creature_data);

        CreatureSpawnData = creature_data;

        if (alien_level_data != CurrentAlienBag)
        {
            CurrentAlienBag = alien_level_data;
            // need to spawn the shuffle bag
            AlienSelectionData.Clear();
            AlienFriendlySelectionData.Clear();

            for (int i = 0; i < CurrentAlienBag.Count; ++i)
            {
                if (CurrentAlienBag[i].IsFriendly)
                {
                    AlienFriendlySelectionData.Add(i, CurrentAlienBag[i].SpawnWeight);
                }
                else
                {
                    AlienSelectionData.Add(i, CurrentAlienBag[i].SpawnWeight);
                }
            }
            AlienShuffleBag = URandom.ShuffleBag(AlienSelectionData);
            AlienShuffleBagFriendly = URandom.ShuffleBag(AlienFriendlySelectionData);
        }

        // A friendly is drawn only when one is requested and friendlies are enabled. Otherwise the
        // enemy bag is used, even if a friendly was asked for. Either path returns null when its
        // bag has no entries.
        int selected_alien_index = 0;

        // if we want a friendly and friendlies are spawned, pick a friendly
        if (want_friendly && AreFriendliesSpawned)
        {
            if (AlienShuffleBagFriendly.Size == 0)
            {
                return null;
            }
            selected_alien_index = (int)AlienShuffleBagFriendly.Next();
        }
        else
        {
            //1. randomly pick one from the shuffle bag
            if (AlienShuffleBag.Size == 0)
            {
                return null;
            }
            selected_alien_index = (int)AlienShuffleBag.Next();
        }
        // 2. spawn the prefab..

        GameObject go = ObjectRecycler.Spawn(CurrentAlienBag[selected_alien_index].AlienPrefab.name, false);
        if (go != null)
        {
            go.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            AlienObject AO = go.GetComponent<AlienObject>();
            if (AO)
            {
                AO.Init();
                // The score comes from the level data, so the same prefab can be worth different
                // points in different blocks.
                AO.ScoreValue = CurrentAlienBag[selected_alien_index].ScorePoints;
                if (AliensStunned)
                {
                    AO.AlienState = eAlienObjectState.ALIEN_STUNNED;
                }
                // if there is some aliens in the game with particles already set, all new aliens needs to
                // use the same particle system
                if (PowerUpManager.I().CurrentInGamePowerUp == null && ParticleStartGameObject != null)
                {
                    // Make sure we do not try to play the particle on a new alien, if there is not aliens with this particle
                    // system anymore (i.e. all froze.)
                    ParticleStartGameObject = null;
                }
                // now, if we have some particles, that we need to use..
                if (ParticleStartGameObject != null)
                {
                    // make an instance of the particle system..
                    GameObject particle = Instantiate(ParticleStartGameObject) as GameObject;
                    // ..and start it in the alien object
                    AO.PlayParticle(particle);
                }
            }
            // The dictionary and the friendly count change only when the pool returned an object.
            if (Aliens.ContainsKey(go.GetInstanceID()))
            {
                Aliens.Remove(go.GetInstanceID());
            }
            Aliens.Add(go.GetInstanceID(), AO);
            if (AO.IsFriendly)
            {
                ++AliensFriendlyCount;
            }
        }
        return go;
    }

    public void DestroyAlien(GameObject alien_object, float seconds)
    {
        AlienObject AO = alien_object.GetComponent<AlienObject>();

        // Particles are stopped before the object goes back to the pool, so a reused alien does
        // not carry old effects.
        AO.KillParticles();

        // The count is lowered before removal so GetNoInvaderAliens stays equal to tracked aliens
        // minus friendlies.
        if (AO.GetComponent<AlienObject>().IsFriendly)
        {
            --AliensFriendlyCount;
        }
        Aliens.Remove(alien_object.gameObject.GetInstanceID());
        // The delay is passed to the recycler; the dictionary entry is removed at once, not after
        // the delay.
        ObjectRecycler.Despawn(alien_object, seconds);
    }

    public void DestroyAlien(GameObject alien_object)
    {
        AlienObject AO = alien_object.GetComponent<AlienObject>();

        AO.KillParticles();

        if (AO.GetComponent<AlienObject>().IsFriendly)
        {
            --AliensFriendlyCount;
        }
        Aliens.Remove(alien_object.gameObject.GetInstanceID());
        ObjectRecycler.Despawn(alien_object);
    }

    public AlienObject GetAlien(int game_instance_id)
    {
        if (Aliens.ContainsKey(game_instance_id))
        {
            return Aliens[game_instance_id];
        }
        return null;
    }

    public int GetNoAliens()
    {
        return Aliens.Count;
    }

    public int GetNoInvaderAliens()
    {
        // For example, 7 tracked aliens with 2 friendlies gives 5 invaders.
        return Aliens.Count - AliensFriendlyCount;
    }

    public void ResetLevel()
    {
        // Non-null aliens are gathered first and despawned afterwards, then the whole dictionary
        // is cleared in one step.
        List<AlienObject> aliens_to_delete = new List<AlienObject>(20);
        aliens_to_delete.Clear();
        foreach (KeyValuePair<int, AlienObject> kvp in Aliens)
        {
            if (kvp.Value != null)
            {
                aliens_to_delete.Add(kvp.Value);
            }
        }
        for (int i = 0; i < aliens_to_delete.Count; ++i)
        {
            ObjectRecycler.Despawn(aliens_to_delete[i].gameObject);
        }
        Aliens.Clear();
        // Clearing the list reference makes the next block-based spawn rebuild both bags, even if
        // the generator returns the same list.
        CurrentAlienBag = null;
        AliensFriendlyCount = 0;
    }

    public BlockCreatureSpawnData CurrentCreatureSpawnData
    {
        get
        {
            // make sure we always have some data..
            if (CreatureSpawnData == null)
            {
                List<AlienLevelData> alien_level_data;
                LevelGenerator.I().GetAlienLevelDataForBlockNo(1, out alien_level_data, out CreatureSpawnData);
            }
            return CreatureSpawnData;
        }
    }

    public void SpawnFriendlies(bool should_spawn_friendlies)
    {
        AreFriendliesSpawned = should_spawn_friendlies;
    }

    public void RemoveAllFriendlies()
    {
        foreach (Transform t in transform)
        {
            AlienObject AO = t.gameObject.GetComponent<AlienObject>();
            if (AO != null)
            {
                if (AO.IsFriendly)
                {
                    // Uses Destroy with a short delay rather than the recycler, and leaves the
                    // dictionary and the friendly count unchanged.
                    GameObject.Destroy(AO.gameObject, 0.05f);
                }
            }  
        }
    }

    public void RemoveAllAliens()
    {
        foreach (Transform t in transform)
        {
            // Destroys every child, whether or not it has an AlienObject.
            GameObject.Destroy(t.gameObject, 0.05f);
        }
    }

    public void SetAlienStunned(bool set_active)
    {
        AliensStunned = set_active;
    }

    public void StunnAliens()
    {
        // Affects only current children; SetAlienStunned(true) is needed for later spawns to start
        // stunned as well.
        foreach (Transform t in transform)
        {
            AlienObject AO = t.gameObject.GetComponent<AlienObject>();
            if (AO != null)
            {
                AO.AlienState = eAlienObjectState.ALIEN_STUNNED;
            }
        }
    }

    public void PlayParticleOnAll(GameObject particle, bool on_spawn)
    {
        foreach (Transform t in transform)
        {
            AlienObject AO = t.gameObject.GetComponent<AlienObject>();
            if (on_spawn)
            {
                // The template is stored inside the loop, so it is set only when this object has
                // at least one child.
                ParticleStartGameObject = particle;
            }
            if (AO != null)
            {
                // Every alien gets a separate instance, because one particle object cannot play on
                // several aliens at once.
                GameObject particle_instance = Instantiate(particle) as GameObject;
                AO.PlayParticle(particle_instance);
            }
        }
    }

    public void StopPlayingParticlesOnSpawn()
    {
        // Stops new spawns from getting the particle; aliens that are already playing it are not
        // touched.
        ParticleStartGameObject = null;
    }

    // can be used to remove an alien that has been despawned -or destroyed another way
    public void RemoveAlienFromList(int instance_id)
    {
        if (Aliens.ContainsKey(instance_id))
        {
            AlienObject AO = Aliens[instance_id];
            // The object cast compares the raw reference and skips Unity's destroyed-object check.
            // An entry whose GameObject is already destroyed still has its friendly flag read and
            // decremented.
            if ((object)AO != null && AO.IsFriendly)
            {
                --AliensFriendlyCount;
            }
            Aliens.Remove(instance_id);
        }
    }

    public void MakeAliensRunAway()
    {
        foreach (Transform t in transform)
        {
            AlienObject AO = t.gameObject.GetComponent<AlienObject>();
            if (AO != null)
            {
                // Pauses the AI and clears its direction so the speed boost is not steered by
                // triggers. The 100 is added to the current speed, so repeated calls keep
                // stacking.
                AO.MyAITriggerManager.IsPaused = true;
                AO.MyAITriggerManager.SuggestedDirection = AIObjectRecDirection.AID_NONE;
                AO.CurrentSpeed += 100.0f;
            }
        }
    }

    public void SetAliensRunAway(float speed)
    {
        foreach (Transform t in transform)
        {
            AlienObject AO = t.gameObject.GetComponent<AlienObject>();
            if (AO != null)
            {
                AO.MyAITriggerManager.IsPaused = true;
                AO.MyAITriggerManager.SuggestedDirection = AIObjectRecDirection.AID_NONE;
                // Unlike MakeAliensRunAway, this sets an absolute speed and also overwrites
                // DefaultSpeed, so the value persists for any logic that restores the default.
                AO.MyAITriggerManager.SuggestedSpeed = AIObjectSpeed.AIS_DEFAULT;
                AO.CurrentSpeed = speed;
                AO.DefaultSpeed = speed;
            }
        }
    }
}
