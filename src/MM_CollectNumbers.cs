/*
 * Spawns number pickups on newly created tiles and completes when the player collects them in
 * order, either 1 up to FinalNumber or FinalNumber down to 1. Each tile-spawn event may place at
 * most one NumberItem prefab, and only once the random interval has passed. Pickup code calls the
 * static Process with the number collected. Only a number equal to the shared NumberWanted
 * advances the active Instance through CheckIfFinished, which moves NumberWanted one step and
 * calls Finish when the sequence runs out. LevelStart has to run before tiles spawn, because it
 * loads the prefab and resets NumberWanted.
 */
using UnityEngine;
using System;

public class MM_CollectNumbers : MiniMissionBase
{
    /// <summary>
    /// Static state is shared by all instances; only the last active one to run LevelStart receives
    /// Process callbacks.
    /// </summary>
    public static MM_CollectNumbers Instance;
    public int FinalNumber;
    private float LastSpawnedTime;
    private GameObject PrefabResource;
    private bool IsDecending;
    /// <summary>
    /// The next number in the sequence. It is static, so every instance reads and writes the same
    /// value, and each constructor sets it back to 1.
    /// </summary>
    public static int NumberWanted = 1; 

    public MM_CollectNumbers(string ID, string title, string description, string world, int level, int final_number, bool desc_order = false)
    {
        MiniMissionID = ID.ToUpper();
        MiniMissionTitle = title;
        MiniMissionDescription = description;
        MiniMissionAssignedWorldLevel = level;
        MiniMissionAssignedWorldName = world;
        IsCompleted = false;
        LastSpawnedTime = 0;
        NumberWanted = 1;
        FinalNumber = final_number;
        IsDecending = desc_order;
        Init();
    }

    public override void LevelStart()
    {
        // Starts the spawn interval at level start, so no number appears in the first few seconds
        // of the level.
        LastSpawnedTime = Time.time;
        if (IsActive)
        {
            NumberWanted = 1;
            if (IsDecending)
            {
                NumberWanted = FinalNumber;
            }
            // Set only when active, so Process advances the active mission.
            Instance = this;
        }
    	// Loaded whether or not the mission is active; the spawn handler checks for null before it
    	// instantiates.
    	PrefabResource = (GameObject)Resources.Load("Prefabs/MiniMissions/NumberItem");
        // The status display starts at 1 of FinalNumber, even in descending mode.
        UpdateStatus(1, FinalNumber);
        if (IsActive)
        {
            RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd() 
    {
        PrefabResource = null;
        if (IsActive)
        {
            Save();
            DeRegisterEvents();
            base.LevelEnd();
        }
    }

    public override void RegisterEvents()
    {
        MiniMissionManager.eNewTileSpawned += new MiniMissionManager.BlockEventHandler(HandleeNewTileSpawned);
        base.RegisterEvents();
              
    }

    void HandleeNewTileSpawned(BlockProperty block)
    {
        // Random.Range with int arguments leaves out the upper bound, so the required gap is 2 or
        // 3 seconds, drawn again on each tile event.
        if (Time.time > (LastSpawnedTime) + UnityEngine.Random.Range(2,4))
        {
            // The timestamp is taken before the spawn points are checked, so a block with no spawn
            // points still restarts the interval.
            LastSpawnedTime = Time.time;
            ItemSpawnPoint[] spawn_points = block.GetItemSpawnPoints();

            if (spawn_points == null || spawn_points.Length == 0)
                return;

            // After the shuffle, the loop uses the first point with SpawnID below 10, so the
            // chosen point varies between tiles.
            spawn_points.Shuffle();
            foreach (ItemSpawnPoint spawn in spawn_points)
            {
                if (spawn.SpawnID < 10 && PrefabResource != null)
                {
    		        GameObject number = (GameObject)UnityEngine.Object.Instantiate(PrefabResource);
    		        // Parented to the block so the number moves with it; the world position is set
    		        // after parenting, 4 units above the chosen spawn point.
    		        number.transform.localPosition = new Vector3(0,0,0);
    		        number.transform.parent = block.gameObject .transform;
    		        number.transform.position = new Vector3(spawn.SpawnPoint.transform.position.x, spawn.SpawnPoint.transform.position.y + 4,spawn.SpawnPoint.transform.position.z);

                    break;
                }
            }            
        }
    }

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eNewTileSpawned -= new MiniMissionManager.BlockEventHandler(HandleeNewTileSpawned);
        base.DeRegisterEvents();
    }

    public void CheckIfFinished()
    {
        // The status shows the number just collected, before NumberWanted steps on. Example,
        // ascending with FinalNumber 3: picking 1, 2 and 3 raises NumberWanted to 4, which is
        // greater than 3, so the mission finishes.
        UpdateStatus(NumberWanted, FinalNumber);
        if (IsDecending)
        {
            // Descending from FinalNumber: after 1 is picked, NumberWanted becomes 0 and the
            // mission finishes.
            NumberWanted--;
            if (NumberWanted <= 0)
            {
                Instance.Finish();
            }   
        }
        else
        {
            NumberWanted++;
            if (NumberWanted > Instance.FinalNumber)
            {
                Instance.Finish();
            }   
        }

    }

    public void Finish()
    {
        IsCompleted = true;
        IsActive = false;
        Save();
        DeRegisterEvents();
        MiniMissionManager.MissionCompleted(this);
    }

    public static bool Process(int number_picked)
    {
        // Returns true for the expected number even when Instance is null, so the result depends
        // only on the sequence match.
        if (number_picked == NumberWanted)
        {
            if (Instance != null)
            {
                Instance.CheckIfFinished();
            }

            return true;
        }
        return false;

    }
}
