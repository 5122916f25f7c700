/*
 * Keeps the static catalogue of worlds and levels and the current selection that LevelManager
 * reads. WorldData assets are loaded from Resources into Worlds, and SetCurrentWorld and LoadLevel
 * pick CurrentWorld and CurrentLevel. The progression methods move through levels by LevelNumber
 * and through worlds by WorldOrder, recording unlocks in PlayerProfile. CurrentWorld, and for the
 * progression methods CurrentLevel, must be set before these are called, since they are
 * dereferenced without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level code assumes Levels[n - 1] holds the level whose LevelNumber is n.
/// </summary>
[System.Serializable]
public class WorldData
    : ScriptableObject
{
    public string WorldName;
    public int MinimumStarsForUnlock;
    public List<LevelData> Levels;
}

public static class WorldManager
{
    public static List<WorldData> Worlds;
	
	/// <summary>
	/// Sets the order of world progression. These names must equal WorldName exactly for
	/// SetCurrentWorld, while the "forest" checks ignore case.
	/// </summary>
	public static string[] WorldOrder = new string[] {"Forest", "Ice", "Lava", "Ghost"};

    public static LevelData CurrentLevel;

    public static WorldData CurrentWorld;

    /// <summary>The endless mode's scenery templates: the first level of each world, in WorldOrder.</summary>
    public static LevelData[] GetEndlessModeTemplates() { return Array.ConvertAll(WorldOrder, name => Worlds.Find(world => world.WorldName == name).Levels[0]); }

    /// <summary>
    /// Appends to Worlds the worlds it does not hold yet, so loading the same path again adds none.
    /// Returns only the count added by this call.
    /// </summary>
    public static int LoadWorlds(string resource_path)
    {
        // The list is created lazily, so loading can happen before any other setup.
        if (Worlds == null)
        {
            Worlds = new List<WorldData>();
        }

        UnityEngine.Object[] world_data = Resources.LoadAll(resource_path, typeof(WorldData));

        int num_worlds_loaded = 0;

        foreach (WorldData world in world_data)
        {
            if (Worlds.Contains(world)) continue;
            Worlds.Add(world);
            num_worlds_loaded += 1;
        }

        return num_worlds_loaded;
    }

	public static int IsTutorialLevel()
	{
		// Example: Forest level 2 returns 2; Ice level 2 and Forest level 4 return -1.
		if (CurrentLevel.LevelNumber <= 3 && CurrentWorld.WorldName.ToLower() == "forest")
		{
			return CurrentLevel.LevelNumber;
		}
		
		return -1;
	}
  
    public static bool LoadWorld(string resource_file)
    {
        if (Worlds == null)
        {
            Worlds = new List<WorldData>();
        }

        // Resources.Load returns null for a missing asset, which gives false.
        WorldData world = (WorldData)Resources.Load(resource_file, typeof(WorldData));

        if (world != null)
        {
            Worlds.Add(world);
            return true;
        }

        return false;
    }

    public static bool SetCurrentWorld(string world_name)
    {
        // Takes the first world whose name matches. On false, CurrentWorld is left as it was.
        for (int world_loop = 0; world_loop < Worlds.Count; world_loop++)
        {
            if (Worlds[world_loop].WorldName == world_name)
            {
                CurrentWorld = Worlds[world_loop];
                return true;
            }
        }

        return false;
    }
	
	public static int UnlockNextLevel()
	{
        // The attempt count is reset even when there is no next level.
        CurrentLevel.ConsecutiveAttempts = 0;

		// Return -1 if no more levels
		if (CurrentLevel.LevelNumber >= CurrentWorld.Levels.Count)
		{
			return -1;
		}
		
		// Because Levels[n - 1] is level n, Levels[LevelNumber] is the next one. Example: level 3
		// of 5 unlocks and returns 4, and level 5 of 5 returns -1.
		LevelData next_level = CurrentWorld.Levels[CurrentLevel.LevelNumber];
		
		PlayerProfile.I().UnlockLevel(CurrentWorld.WorldName, next_level.LevelNumber);
		
		return next_level.LevelNumber;
	}

    public static string GetNextWorldName(string current_world)
    {
        string next_world_name = string.Empty;

        // Example: "Lava" gives "Ghost"; "Ghost", or a name not in WorldOrder, gives string.Empty.
        for (int world_loop = 0; world_loop < WorldOrder.Length; world_loop++)
        {
            if (WorldOrder[world_loop] == current_world)
            {
                if (world_loop < WorldOrder.Length - 1)
                {
                    world_loop++;
                    return WorldOrder[world_loop];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        return next_world_name;
    }
    
	public static string UnlockNextWorld(string current_world)
	{
        CurrentLevel.ConsecutiveAttempts = 0;

        string  next_world_name = string.Empty;

		for (int world_loop = 0; world_loop < WorldOrder.Length; world_loop++)
		{
			if (WorldOrder[world_loop] == current_world)
			{
				if (world_loop < WorldOrder.Length - 1)
				{
					world_loop++;
					next_world_name = WorldOrder[world_loop];
					break;
				}
			}
		}
		
		// Only a world found after current_world is unlocked, so the last world unlocks nothing.
		if (next_world_name != string.Empty)
		{
			PlayerProfile.I().UnlockWorld(next_world_name);
		}

        return next_world_name;
	}
	
    public static bool LoadLevel(int level_number)
    {
        // Make sure the level is valid
        if (level_number > CurrentWorld.Levels.Count)
        {
            return false;
        }

        // level_number is 1-based: 1 selects Levels[0].
        CurrentLevel = CurrentWorld.Levels[level_number - 1];

        return true;
    }

    public static bool LoadNextLevel()
    {
        CurrentLevel.ConsecutiveAttempts = 0;

        int next_level = CurrentLevel.LevelNumber + 1;

        // Past the last level, play moves to level 1 of the next world in WorldOrder and the
        // object recycler is rebuilt for it. False means the last world is finished.
        if (next_level > CurrentWorld.Levels.Count)
        {
            // Go to the next world
            string next_world_name = GetNextWorldName(CurrentWorld.WorldName);

            if (next_world_name != string.Empty)
            {
                SetCurrentWorld(next_world_name);

                CurrentLevel = CurrentWorld.Levels[0];

                ObjectRecycler.Instance.CleanUp();

                ObjectRecycler.Instance.InitObjectListPrefab();

                ObjectRecycler.Instance.PreloadAsync();

                return true;
            }

            // Finished the game
			return false;
        }

        CurrentLevel = CurrentWorld.Levels[next_level - 1];

        return true;
    }
	
	public static bool HasGameBeenCompleted(string[] completion_worlds)
	{
		// Forest is exempt from the unlock check. Each listed world must have a level status
		// array, with every entry true; an empty list counts as completed.
		for (int world_loop = 0; world_loop < completion_worlds.Length; world_loop++)
		{
			// Check if the world has been completed
			if (completion_worlds[world_loop].ToLower() != "forest" && !PlayerProfile.I().IsWorldUnlocked(completion_worlds[world_loop]))
			{
				return false;
			}
		
			bool[] level_status = PlayerProfile.I().GetLevelStatusForWorld(completion_worlds[world_loop]);
			
			if (level_status == null)
			{
				return false;
			}
			for (int level_loop = 0; level_loop < level_status.Length; level_loop++)
			{
				if (!level_status[level_loop])
				{
					return false;
				}

			}
		}
		
		return true;
	}
}
