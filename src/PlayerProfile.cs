/*
 * Keeps the player's saved progress as CloudPrefs keys: world and level unlocks, scores and
 * ratings, mini-mission states, item counts and levels, money, settings and play statistics.
 * Volumes and some version marks live in PlayerPrefs. The shared instance is reached through I(),
 * whose first call runs the constructor: it turns cloud use off, marks this version as installed,
 * and grants the starting money once. Per-level keys join a prefix, the lower-cased world name and
 * a 1-based level number, so reads and writes must use matching names. CloudSyncCatcha calls
 * merges on the same key families that OnKeyValueStoreChanged handles.
 */
using System;
using Prime31;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlayerProfile
{
    /// <summary>
    /// Granted once, through EarnMoney, by NeedsToAddStartMoney.
    /// </summary>
    private const int PLAYER_START_MONEY = 35000;
    private const int PLAYER_UPGRADE_MONEY = 20000; // V1.0.9
    private const string APP_VERSION = "1.0.1";
    /// <summary>
    /// Suffix of the GV_ and RATE_ keys, so install and rating marks are tracked per version.
    /// </summary>
    private const string APP_VERSION_KEY = "1_0_1";
    private const string APP_PLATFORM = "GS";

    /// <summary>
    /// Set by every constructor call as well as by I(), so constructing a PlayerProfile directly
    /// replaces the shared one.
    /// </summary>
    private static PlayerProfile Instance;
    /// <summary>
    /// Cached star total. -1 means stale, and GetPlayerStars recomputes it on the next read;
    /// mini-mission changes reset it to -1.
    /// </summary>
    public int CollectedStars = -1;

    /// <summary>
    /// Every construction repeats these steps, but the starting money is still granted only once,
    /// because of the PLSTRTMNY flag.
    /// </summary>
    public PlayerProfile()
    {
        Instance = this;
        CloudPrefs.SetUseCloud(false);
        SetGameVersion();
        NeedsToAddStartMoney();
    }

    /// <summary>
    /// Money is stored as two running totals, earned and spent. The balance is their difference, so
    /// spending never lowers the earned total.
    /// </summary>
    static string MoneySpentKey = "TotalMoneySpent";
    static string MoneyEarnedKey = "TotalMoneyEarned";

    public static PlayerProfile I()
    {
        if (Instance == null)
        {
            Instance = new PlayerProfile();
        }

        return Instance;
    }

    public void Init()
    {
        Debug.Log("Loading Catcha Catcha Aliens!\n");
    }

    /// <summary>
    /// Dispatches each changed key by prefix to the matching CloudPrefs merge, but only when the
    /// user's cloud preference is on. Mini-mission keys also invalidate the star cache, and keys
    /// matching no prefix are ignored. The lengths 15 and 2 match the world-state and item array
    /// layouts used elsewhere in this class.
    /// </summary>
    private void OnKeyValueStoreChanged(ArrayList keys)
    {
        Debug.Log("iCloud Sync");
        if (CloudPrefs.GetUserCloudPreferences())
        {
            foreach (string key in keys)
            {
                if (key.StartsWith("lvl_score")) { CloudPrefs.mergeInt_HIGHEST(key); }
                if (key.StartsWith("lvl_rating")) { CloudPrefs.mergeInt_HIGHEST(key); }
                if (key.StartsWith("MMS_")) { CloudPrefs.mergeInt_HIGHEST(key); CollectedStars = -1; }
                if (key.StartsWith("worlds_unlocked")) { CloudPrefs.mergeArray_UNION<string>(key); }
                if (key.StartsWith("TotalMoneyEarned")) { CloudPrefs.mergeInt_HIGHEST(key); }
                if (key.StartsWith("TotalMoneySpent")) { CloudPrefs.mergeInt_HIGHEST(key); }
                if (key.StartsWith("world_state_")) { CloudPrefs.mergeArray_HIGHEST<bool>(key, 15); }
                if (key.StartsWith("IT_")) { CloudPrefs.mergeArray_HIGHEST<int>(key, 2); }
            }
        }
    }

    /// <summary>
    /// Grants the starting money only while PLSTRTMNY is unset. A fresh profile earns 35000, sets
    /// the flag and returns true; later calls return false. ResetGame clears the flag, so the next
    /// call grants the money again.
    /// </summary>
    public bool NeedsToAddStartMoney()
    {
        if (CloudPrefs.getBool("PLSTRTMNY") == false)
        {
            EarnMoney(PLAYER_START_MONEY);
            CloudPrefs.setBool("PLSTRTMNY", true);
            return true;
        }


        return false;
    }

    /// <summary>
    /// True when either store marks the version as installed. A mark found only in PlayerPrefs is
    /// copied into CloudPrefs before returning.
    /// </summary>
    public bool HasVersionEverInstalledOrUpgrade(string versionid)
    {
        if ((1 == PlayerPrefs.GetInt("GV_" + versionid)) || (1 == CloudPrefs.getInt("GV_" + versionid)))
        {
            if (1 != CloudPrefs.getInt("GV_" + versionid))
            {
                CloudPrefs.setInt("GV_" + versionid, 1);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same check as HasVersionEverInstalledOrUpgrade, for the current version key. The
    /// constructor's SetGameVersion already writes that mark, so this returns true once a profile
    /// exists.
    /// </summary>
    public bool HasPreviousGameVersion()
    {
        // V1.0.4.
        if ((1 == PlayerPrefs.GetInt("GV_" + APP_VERSION_KEY)) || (1 == CloudPrefs.getInt("GV_" + APP_VERSION_KEY)))
        {
            if (1 != CloudPrefs.getInt("GV_" + APP_VERSION_KEY))
            {
                CloudPrefs.setInt("GV_" + APP_VERSION_KEY, 1);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when PlayerPrefs has no install mark for this version, meaning the first run of
    /// this version on this device. It then writes the mark to both stores, and the platform and
    /// version string to PlayerPrefs. The constructor ignores the result.
    /// </summary>
    public bool SetGameVersion()
    {
        bool is_update = false;

        // V1.0.4.
        // Detect if We Need to update for this version
        if ((1 != PlayerPrefs.GetInt("GV_" + APP_VERSION_KEY)))
        {
            is_update = true;
        }

        PlayerPrefs.SetInt("GV_" + APP_VERSION_KEY, 1);
        CloudPrefs.setInt("GV_" + APP_VERSION_KEY, 1);
        PlayerPrefs.SetString("GV_PLATFORM", APP_PLATFORM);
        PlayerPrefs.SetString("GV_Current", APP_VERSION);

        return is_update;
    }

    /// <summary>
    /// Defaults to true. The getter writes true when the key is missing, so reading it also creates
    /// the key.
    /// </summary>
    public bool TypewriterMode
    {
        get
        {
            if (!CloudPrefs.HasKey("TypewriterMode"))
            {
                CloudPrefs.setBool("TypewriterMode", true);
            }
            return CloudPrefs.getBool("TypewriterMode");
        }
        set
        {
            CloudPrefs.setBool("TypewriterMode", value);
        }
    }

    /// <summary>
    /// Same read-creates-default pattern as TypewriterMode.
    /// </summary>
    public bool ShowSubtitles
    {
        get
        {
            if (!CloudPrefs.HasKey("ShowSubtitles"))
            {
                CloudPrefs.setBool("ShowSubtitles", true);
            }
            return CloudPrefs.getBool("ShowSubtitles");
        }
        set
        {
            CloudPrefs.setBool("ShowSubtitles", value);
        }
    }

    public void SetAppVersionRated()
    {
        // V1.0.4
        PlayerPrefs.SetInt("RATE_" + APP_VERSION_KEY, 1);
        CloudPrefs.setInt("RATE_" + APP_VERSION_KEY, 1);
    }

    /// <summary>
    /// True if either store holds 1 under this version's rating key.
    /// </summary>
    public bool HasCurrentVersionBeenRated()
    {
        // V1.0.4
        if ((1 == PlayerPrefs.GetInt("RATE_" + APP_VERSION_KEY)) || (1 == CloudPrefs.getInt("RATE_" + APP_VERSION_KEY)))
        {
            return true;
        }

        return false;
    }

    public string GetCurrentVersionKey()
    {
        return APP_VERSION_KEY;
    }

    public string GetCurrentVersion()
    {
        return APP_VERSION;
    }

    public bool IsLevelUnlocked(string world_name, int level)
    {
        // Levels are 1-based, as in UnlockLevel: level 1 reads index 0. A value past the end returns false.
        bool[] status = CloudPrefs.SYNC_HIGHEST_getArray<bool>("world_state_" + world_name.ToLower(), 15);
        if (level > status.Length)
            return false;
        return status[level - 1];
    }

    /// <summary>
    /// Returns null when the stored array has fewer than 15 entries. LoadWorldLevelStatus returns
    /// the same array unchecked.
    /// </summary>
    public bool[] GetLevelStatusForWorld(string world_name)
    {
        bool[] status = CloudPrefs.SYNC_HIGHEST_getArray<bool>("world_state_" + world_name.ToLower(), 15);
        if (status.Length < 15)
            return null;
        return status;
    }

    /// <summary>
    /// Sets the flag for the 1-based level, so level 1 sets index 0, and writes the whole 15-entry
    /// array back. It then calls CloudPrefs.synchronize and PlayerPrefs.Save, so every unlock is
    /// saved immediately.
    /// </summary>
    public void UnlockLevel(string world_name, int level)
    {
        bool[] status = CloudPrefs.SYNC_HIGHEST_getArray<bool>("world_state_" + world_name.ToLower(), 15);

        status[level - 1] = true;

        CloudPrefs.SYNC_HIGHEST_setArray<bool>("world_state_" + world_name.ToLower(), status);
        status = CloudPrefs.SYNC_HIGHEST_getArray<bool>("world_state_" + world_name.ToLower(), 15);
        CloudPrefs.synchronize();
        PlayerPrefs.Save();
    }

    public bool[] LoadWorldLevelStatus(string world_name)
    {
        bool[] status = CloudPrefs.SYNC_HIGHEST_getArray<bool>("world_state_" + world_name.ToLower(), 15);
        return status;
    }

    /// <summary>
    /// Unlocks every world in WorldOrder and all 15 of its levels. Each UnlockLevel saves, so this
    /// performs 15 saves per world.
    /// </summary>
    public void UnlockAllLevels()
    {
        foreach (string worldname in WorldManager.WorldOrder)
        {
            UnlockWorld(worldname);

            for (int i = 0; i < 15; ++i)
            {
                UnlockLevel(worldname, i + 1);
            }
        }
    }

    public int GetAmountStars()
    {
        // Fixed retrieval of Stars. They shouldn't change !
        // V1.0.4
        return TheGame.I().ScoreGetStars();
    }

    protected void SetUnlockedWorlds(string[] unlocked_worlds)
    {
        CloudPrefs.SYNC_UNION_setArray<string>("worlds_unlocked", unlocked_worlds);
    }

    /// <summary>
    /// Appends the lower-cased world name to the stored list and writes the list back whole. It
    /// always returns true.
    /// </summary>
    public bool UnlockWorld(string world_name)
    {
        string[] unlocked_worlds = GetUnlockedPlanets();

        if (System.Array.FindIndex(unlocked_worlds, e => e == world_name.ToLower()) <= 0) // can't be 0
        {
            List<string> list = new List<string>(unlocked_worlds);
            list.Add(world_name.ToLower());
            SetUnlockedWorlds(list.ToArray());
        }

        return true;
    }

    public string[] GetUnlockedPlanets()
    {
        string[] worlds = CloudPrefs.SYNC_UNION_getArray<string>("worlds_unlocked");
        return worlds;
    }

    /// <summary>
    /// Maps each stored name to its WorldData by case-insensitive comparison against
    /// WorldManager.Worlds, keyed by the lower-cased name. Stored names with no matching world are
    /// dropped, and repeated names are kept once.
    /// </summary>
    public Dictionary<string, WorldData> UnlockedWorlds()
    {
        string[] worlds = GetUnlockedPlanets();
        Dictionary<string, WorldData> current_worlds = new Dictionary<string, WorldData>(5);
        for (int i = 0; i < worlds.Length; ++i)
        {
            for (int j = 0; j < WorldManager.Worlds.Count; ++j)
            {
                if (WorldManager.Worlds[j].WorldName.ToLower() == worlds[i].ToLower())
                {
                    if (!current_worlds.ContainsKey(worlds[i].ToLower()))
                    {
                        current_worlds.Add(worlds[i].ToLower(), WorldManager.Worlds[j]);
                    }
                }
            }
        }

        return current_worlds;
    }

    // return the name of the world if the player collected enough stars to unlock new world,
    // else return null.
    public string UnlockWorldsIfNeeded()
    {
        // Worlds whose MinimumStarsForUnlock is 0 are never unlocked here. When several worlds
        // qualify in one call, all are unlocked but only the last one in WorldManager.Worlds order
        // is returned. For example, 40 stars with thresholds 30 and 35 unlocks both and returns
        // the second.
        int stars = MiniMissionManager.GetGameStars();
        string unlocked_world = null;
        var current_worlds = UnlockedWorlds();

        for (int i = 0; i < WorldManager.Worlds.Count; ++i)
        {
            // The minimum stars review.
            if (WorldManager.Worlds[i].MinimumStarsForUnlock != 0 &&
                stars >= WorldManager.Worlds[i].MinimumStarsForUnlock &&
                !current_worlds.ContainsKey(WorldManager.Worlds[i].WorldName.ToLower()))
            {
                UnlockWorld(WorldManager.Worlds[i].WorldName);
                unlocked_world = WorldManager.Worlds[i].WorldName;
            }
        }

        return unlocked_world;
    }

    public void CloudSyncCatcha()
    {
        // Save levels
        PlayerPrefs.Save();

        // Player Profile InfoPrefs
        CloudPrefs.mergeArray_UNION<string>("worlds_unlocked");
        CloudPrefs.mergeInt_HIGHEST("TotalMoneyEarned");
        CloudPrefs.mergeInt_HIGHEST("TotalMoneySpent");

        // Sync Level Data
        CloudSyncLevels();

        // Sync Mini Missions
        CloudSyncMiniMissions();

        // Sync Items
        CloudSyncItems();

        CloudPrefs.synchronize();
    }

    /// <summary>
    /// Level keys use level numbers 1 to 15, matching SaveScore, LoadRatingsForWorld and
    /// LoadTotalScoreForWorld.
    /// </summary>
    void CloudSyncLevels()
    {
        //Storing bool array for level complete

        for (int i = 0; i < WorldManager.Worlds.Count; ++i)
        {
            string world_name = WorldManager.Worlds[i].WorldName;

            CloudPrefs.mergeArray_HIGHEST<bool>("world_state_" + WorldManager.Worlds[i].WorldName.ToLower(), 15);

            for (int level = 1; level <= 15; ++level)
            {
                CloudPrefs.mergeInt_HIGHEST("lvl_score_" + world_name.ToLower() + "_" + level);

                CloudPrefs.mergeInt_HIGHEST("lvl_rating_" + world_name.ToLower() + "_" + level);
            }


        }
    }

    /// <summary>
    /// Mission keys upper-case the ID, matching SaveMiniMission and LoadMiniMission.
    /// </summary>
    void CloudSyncMiniMissions()
    {
        for (int i = 0; i < MiniMissionManager.RegisteredMiniMissions.Count; ++i)
        {
            CloudPrefs.mergeInt_HIGHEST("MMS_" + MiniMissionManager.RegisteredMiniMissions[i].ID.ToUpper());
        }
    }

    /// <summary>
    /// Each item key holds a two-entry array: index 0 is the count and index 1 is the level.
    /// </summary>
    void CloudSyncItems()
    {
        for (int i = 0; i < ItemBaseManager.AllItems.ItemList.Count; ++i)
        {
            CloudPrefs.mergeArray_HIGHEST<int>("IT_" + ItemBaseManager.AllItems.ItemList[i].ItemUniqueHash, 2);
        }
    }

    // Caution here, the length of catches depend on the amount of allowed missiles for the level (it can be modified from level to level)
    // and the number of "balls" inside the array has to mactch it.
    public void SaveScore(string world_name, int level, float[] catches, int score, int rating)
    {
        // I have to say it again, when SAVING something, the HIGHEST needs to be checeek in the process...
        int old_score = CloudPrefs.SYNC_HIGHEST_getInt("lvl_score_" + world_name.ToLower() + "_" + level);
        int old_rating = CloudPrefs.SYNC_HIGHEST_getInt("lvl_rating_" + world_name.ToLower() + "_" + level);

        // Score and rating are compared separately, so a run can raise the rating without beating
        // the score. Catches are stored only with a new best score; for example, an old score of
        // 900 and a new one of 850 keeps the old catches.
        if (score > old_score)
        {
            CloudPrefs.SYNC_HIGHEST_setInt("lvl_score_" + world_name.ToLower() + "_" + level, score);
            if (catches != null)
                CloudPrefs.SYNC_HIGHEST_setArray<float>("lvl_catches_" + world_name.ToLower() + "_" + level, catches);
        }

        if (rating > old_rating)
            CloudPrefs.SYNC_HIGHEST_setInt("lvl_rating_" + world_name.ToLower() + "_" + level, rating);
    }

    /// <summary>
    /// Writes zeros with the plain setters rather than the SYNC_HIGHEST ones, and replaces the
    /// catches entry with an empty dictionary.
    /// </summary>
    public void ResetLevelData(string world_name, int level)
    {
        CloudPrefs.setInt("lvl_score_" + world_name.ToLower() + "_" + level, 0);
        CloudPrefs.setDictionary("lvl_catches_" + world_name.ToLower() + "_" + level, new Hashtable());
        CloudPrefs.setInt("lvl_rating_" + world_name.ToLower() + "_" + level, 0);
    }

    /// <summary>
    /// Index i holds the rating of level i + 1.
    /// </summary>
    public int[] LoadRatingsForWorld(string world_name)
    {
        int[] ratings = new int[15];

        for (int i = 0; i < 15; ++i)
        {
            ratings[i] = CloudPrefs.SYNC_HIGHEST_getInt("lvl_rating_" + world_name.ToLower() + "_" + (i + 1));
        }

        return ratings;
    }

    /// <summary>
    /// Sums the 15 level scores into a long. LoadTotalScore sums the same keys into an int.
    /// </summary>
    public long LoadTotalScoreForWorld(string world_name)
    {
        long total = 0;

        for (int i = 0; i < 15; ++i)
        {
            total += CloudPrefs.SYNC_HIGHEST_getInt("lvl_score_" + world_name.ToLower() + "_" + (i + 1));
        }

        return total;
    }

    /// <summary>
    /// Status 0 means neither active nor completed; see SaveMiniMission for values 1 and 2.
    /// </summary>
    public void ResetMiniMission(string mission_id)
    {
        int minimission_status = 0;
        CloudPrefs.setInt("MMS_" + mission_id.ToUpper(), minimission_status);
        CollectedStars = -1;
    }

    /// <summary>
    /// Encodes the mission as 0 (inactive), 1 (active) or 2 (completed), with completed taking
    /// precedence. Only a completion invalidates the star cache.
    /// </summary>
    public void SaveMiniMission(string mission_id, bool completed, bool is_active, string[] save_states)
    {
        int minimission_status = 0;
        if (completed)
        {
            minimission_status = 2;
        }
        else if (is_active)
        {
            minimission_status = 1;
        }
        CloudPrefs.SYNC_HIGHEST_setInt("MMS_" + mission_id.ToUpper(), minimission_status);
        if (completed)
            CollectedStars = -1;
    }


    public int GetPlayerStars()
    {
        // V1.0.4 - CollectedStars = -1 does not works when MiniMissions "is_complete" instead only WORKS when the MMS 
        // is re-Loaded....
        if (-1 == CollectedStars) { CollectedStars = MiniMissionManager.GetGameStars(); }

        return CollectedStars;
    }

    /// <summary>
    /// Decodes the status written by SaveMiniMission. Any other value leaves both flags false, and
    /// the returned save states are always an empty array.
    /// </summary>
    public string[] LoadMiniMission(string mission_id, out bool is_completed, out bool is_active)
    {
        int minimission_status = CloudPrefs.SYNC_HIGHEST_getInt("MMS_" + mission_id.ToUpper());

        is_completed = false;
        is_active = false;

        if (2 == minimission_status)
        {
            is_completed = true;
        }
        else if (1 == minimission_status)
        {
            is_active = true;
        }

        string[] save_states = new string[0];
        return save_states;
    }

    /// <summary>
    /// Writes [0, 0] for every known item, so the level becomes 0 even though ModifyItemLevel never
    /// stores a level below 1.
    /// </summary>
    public void ResetPlayerItems()
    {
        int[] item_info = new int[2];
        for (int i = 0; i < ItemBaseManager.AllItems.ItemList.Count; ++i)
        {
            item_info[0] = 0;
            item_info[1] = 0;
            CloudPrefs.setArray<int>("IT_" + ItemBaseManager.AllItems.ItemList[i].ItemUniqueHash, item_info);
        }
    }

    public int GetItemCount(string hash)
    {
        int[] item_info = CloudPrefs.SYNC_HIGHEST_getArray<int>("IT_" + hash, 2);
        int count = item_info[0];
        return count;
    }

    public int GetItemLevel(string hash)
    {
        int[] item_info = CloudPrefs.SYNC_HIGHEST_getArray<int>("IT_" + hash, 2);
        int level = item_info[1];
        return level;
    }

    /// <summary>
    /// Adds amount to the count and clamps it at 0; for example, a count of 2 with amount -5 stores
    /// 0. The level entry is written back unchanged.
    /// </summary>
    public void ModifyItemCount(string hash, int amount)
    {
        int[] item_info = CloudPrefs.SYNC_HIGHEST_getArray<int>("IT_" + hash, 2);

        int count = item_info[0];
        count += amount;

        count = Mathf.Max(count, 0);

        item_info[0] = count;
        CloudPrefs.setArray<int>("IT_" + hash, item_info);
    }

    /// <summary>
    /// Works like ModifyItemCount but on the level, clamped at 1, so a stored level of 0 plus 0
    /// becomes 1.
    /// </summary>
    public void ModifyItemLevel(string hash, int amount)
    {
        int[] item_info = CloudPrefs.SYNC_HIGHEST_getArray<int>("IT_" + hash, 2);

        int level = item_info[1];
        level += amount;

        level = Mathf.Max(level, 1);

        item_info[1] = level;
        CloudPrefs.setArray<int>("IT_" + hash, item_info);
    }

    /// <summary>
    /// Rebuilds TheGame's TotalGameScore from zero by summing the 15 level scores of every world in
    /// WorldOrder, then returns it.
    /// </summary>
    public int LoadTotalScore()
    {
        TheGame.I().TotalGameScore = 0;
        foreach (string worldname in WorldManager.WorldOrder)
        {
            for (int level = 0; level < 15; ++level)
            {
                TheGame.I().TotalGameScore += CloudPrefs.SYNC_HIGHEST_getInt("lvl_score_" + worldname.ToLower() + "_" + (level + 1));
            }
        }

        return TheGame.I().TotalGameScore;
    }

    public int GetMoneyEarned()
    {
        ValidateMoney();
        return CloudPrefs.getInt(MoneyEarnedKey);
    }

    /// <summary>
    /// The balance is earned minus spent; for example, 35000 earned and 12000 spent leaves 23000.
    /// </summary>
    public int GetTotalMoneyRemaining()
    {
        ValidateMoney();
        return CloudPrefs.getInt(MoneyEarnedKey) - CloudPrefs.getInt(MoneySpentKey);
    }

    public int GetMoneySpent()
    {
        return CloudPrefs.getInt(MoneySpentKey);
    }

    /// <summary>
    /// Adds to the spent total without checking the balance; a negative amount lowers it.
    /// </summary>
    public void SpendMoney(int amount)
    {
        ValidateMoney();
        int total_spent = CloudPrefs.getInt(MoneySpentKey);
        total_spent += amount;
        CloudPrefs.setInt(MoneySpentKey, total_spent);
    }

    public void EarnMoney(int amount)
    {
        ValidateMoney();
        int total_earned = CloudPrefs.getInt(MoneyEarnedKey);
        total_earned += amount;
        CloudPrefs.setInt(MoneyEarnedKey, total_earned);
    }

    /// <summary>
    /// The flag is stored inverted: SHOPFIRST true means the shop has been seen.
    /// </summary>
    public bool IsFirstTimeShop()
    {
        return !CloudPrefs.getBool("SHOPFIRST");
    }

    public void SetFirstTimeShopFalse()
    {
        CloudPrefs.setBool("SHOPFIRST", true);
    }

    public void ValidateMoney()
    {
    }

    /// <summary>
    /// The volumes live only in PlayerPrefs and read as 1.0 when unset. The getters do not create
    /// the key.
    /// </summary>
    public float SpeechVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("SpeechVolume"))
            {
                return PlayerPrefs.GetFloat("SpeechVolume");
            }

            return 1.0f;
        }

        set
        {
            PlayerPrefs.SetFloat("SpeechVolume", value);
        }
    }

    public float SFXVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("SFXVolume"))
            {
                return PlayerPrefs.GetFloat("SFXVolume");
            }

            return 1.0f;
        }

        set
        {
            PlayerPrefs.SetFloat("SFXVolume", value);
        }
    }

    public float MusicVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("MusicVolume"))
            {
                return PlayerPrefs.GetFloat("MusicVolume");
            }

            return 1.0f;
        }

        set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
        }
    }

    public void SavePlayerProfile()
    {
    }

    public void LoadPlayerProfile()
    {
        LoadTotalScore();
    }

    public void ResetMiniMissions()
    {
        MiniMissionManager.DEBUGUnSave();
    }

    /// <summary>
    /// CloudPrefs.reset runs first, and the defaults are written afterwards, leaving only Forest
    /// unlocked with its level 1. Clearing PLSTRTMNY lets NeedsToAddStartMoney grant the starting
    /// money again on its next call. Money is zeroed by spending the whole remaining balance, so
    /// the earned and spent totals become equal rather than returning to zero.
    /// </summary>
    public void ResetGame()
    {
        // V1.0.4
        PlayerPrefs.SetInt("RATE_" + APP_VERSION_KEY, 0);
        CloudPrefs.setInt("RATE_" + APP_VERSION_KEY, 0);

        CloudPrefs.reset();

        CloudPrefs.setArray<string>("worlds_unlocked", new string[] { "Forest" });
        CloudPrefs.setInt("PM_1", 0);

        // Clears every world's level flags and the data of levels 1 to 15.
        foreach (string worldname in WorldManager.WorldOrder)
        {
            for (int level = 0; level < 15; ++level)
            {
                CloudPrefs.setArray<bool>("world_state_" + worldname.ToLower(), new bool[15]);
                TheGame.I().TotalGameScore += CloudPrefs.getInt("lvl_score_" + worldname.ToLower() + "_" + (level + 1));
                ResetLevelData(worldname, level + 1);
            }

        }
        // Restores the starting unlock after the world arrays were cleared above.
        UnlockLevel("Forest", 1);

        ResetMiniMissions();

        I().SpendMoney(I().GetTotalMoneyRemaining());
        ResetPlayerItems();

        SetCurrentSpecialWeaponID(string.Empty);

        TypewriterMode = false;
        GameCenterManager.I().ResetAchievements();

        CloudPrefs.setInt("A_AC", 0);
        CloudPrefs.setInt("A_DEATH", 0);
        CloudPrefs.setFloat("A_PTIME", 0);
        // Only the current character's play time is cleared here.
        CloudPrefs.setFloat("A_PTIME_C" + (int)GetPlayerCharacterType(), 0);
        CloudPrefs.setFloat("AC_T", 0);
        CloudPrefs.setArray<bool>("AC_WEEK", new bool[7]);
        CloudPrefs.setFloat("A_PLAYAMOUNT", 0);
        CloudPrefs.setBool("A_CF_" + 0, false);
        CloudPrefs.setBool("A_CF_" + 1, false);
        CloudPrefs.setBool("A_CF_" + 2, false);
        CloudPrefs.setBool("PLSTRTMNY", false);
        CloudPrefs.setBool("UPGRMNY10", true);
        CloudPrefs.setBool("MONDAY", false);
        CloudPrefs.setBool("TUESDAY", false);

        PlayerPrefs.DeleteKey("INTRO");
    }

    public string GetCurrentSpecialWeaponID()
    {
        return CloudPrefs.getString("CURSP1");
    }

    public void SetCurrentSpecialWeaponID(string weapon_id)
    {
        CloudPrefs.setString("CURSP1", weapon_id);
    }

    /// <summary>
    /// The golden card flag is stored under the MONDAY key and the platinum one under TUESDAY;
    /// ResetGame sets both to false.
    /// </summary>
    public void SetPlayerGoldenStoreCard( bool has_card )
    {
        CloudPrefs.setBool("MONDAY", has_card);
    }

    public bool HasPlayerGoldenStoreCard()
    {
       	 bool has_card = CloudPrefs.getBool("MONDAY");

        return has_card;
    }

    public void SetPlayerPlatinumStoreCard( bool has_card )
    {
        CloudPrefs.setBool("TUESDAY", has_card);
    }

    public bool HasPlayerPlatinumStoreCard()
    {
       	 bool has_card = CloudPrefs.getBool("TUESDAY");

        return has_card;
    }

    /// <summary>
    /// Maps the stored CHRT string to a type. Any unknown or missing value falls back to
    /// AT_ROCKABILLY and writes ROCKDUDE, so a read can also save.
    /// </summary>
    public AvatarCharacter.AvatarTypes GetPlayerCharacterType()
    {
        AvatarCharacter.AvatarTypes avatar_type = AvatarCharacter.AvatarTypes.AT_ROCKABILLY;

        if (CloudPrefs.getString("CHRT") == "ROCKDUDE")
        {
            avatar_type = AvatarCharacter.AvatarTypes.AT_ROCKABILLY;
        }

        else if (CloudPrefs.getString("CHRT") == "ROBOGIRL")
        {
            avatar_type = AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL;
        }

        else
        {
            avatar_type = AvatarCharacter.AvatarTypes.AT_ROCKABILLY;
            SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
        }

        return avatar_type;
    }

    /// <summary>
    /// Any type other than the two handled here is stored as ROCKDUDE.
    /// </summary>
    public void SetPlayerCharacterType(AvatarCharacter.AvatarTypes avatar_type)
    {
        if (avatar_type == AvatarCharacter.AvatarTypes.AT_ROCKABILLY)
        {
            CloudPrefs.setString("CHRT", "ROCKDUDE");
        }
        else if (avatar_type == AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL)
        {
            CloudPrefs.setString("CHRT", "ROBOGIRL");
        }
        else
        {
            CloudPrefs.setString("CHRT", "ROCKDUDE");
        }
    }

    /// <summary>
    /// Stored inverted, under MUSIC_OFF.
    /// </summary>
    public void SetMusicOn(bool music_on)
    {
        CloudPrefs.setBool("MUSIC_OFF", !music_on);
    }

    public bool IsMusicOff()
    {
        return CloudPrefs.getBool("MUSIC_OFF");
    }

    public void AddTotalAliensCaught(int aliens)
    {
        CloudPrefs.setInt("A_AC", GetTotalAliensCaught() + aliens);
    }

    public int GetTotalAliensCaught()
    {
        return CloudPrefs.getInt("A_AC");
    }

    public void IncreaseTotalDeaths()
    {
        CloudPrefs.setInt("A_DEATH", GetTotalDeaths() + 1);
    }

    public int GetTotalDeaths()
    {
        return CloudPrefs.getInt("A_DEATH");
    }

    /// <summary>
    /// Also adds the same time to the current character's total, keyed A_PTIME_C plus the integer
    /// value of the character's enum.
    /// </summary>
    public void AddTotalTimePlayed(float time)
    {
        CloudPrefs.setFloat("A_PTIME", GetTotalPlayTime() + time);

        AddCurrentCharTotalTimePlayed(time);
    }

    public float GetTotalPlayTime()
    {
        return CloudPrefs.getFloat("A_PTIME");
    }

    public void AddCurrentCharTotalTimePlayed(float time)
    {
        CloudPrefs.setFloat("A_PTIME_C" + (int)GetPlayerCharacterType(), GetCurrentCharTotalPlayTime() + time);
    }

    public float GetCurrentCharTotalPlayTime()
    {
        return CloudPrefs.getFloat("A_PTIME_C" + (int)GetPlayerCharacterType());
    }

    public float GetCharBasedPlayTime(AvatarCharacter.AvatarTypes char_type)
    {
        return CloudPrefs.getFloat("A_PTIME_C" + (int)char_type);
    }

    public float GetTotalLevelPlayedTime()
    {
        return CloudPrefs.getFloat("AC_T");
    }

    public void LevelAddToTotalTimePlayed(float the_time)
    {
        CloudPrefs.setFloat("AC_T", CloudPrefs.getFloat("AC_T") + the_time);
    }

    /// <summary>
    /// UnlockedWorlds already keys by lower-cased name, so this scan matches case-insensitively. A
    /// world unknown to WorldManager never counts as unlocked.
    /// </summary>
    public bool IsWorldUnlocked(string worldname)
    {
        Dictionary<string, WorldData> unlocked = UnlockedWorlds();
        foreach (KeyValuePair<string, WorldData> kvp in unlocked)
        {
            if (kvp.Key.ToLower() == worldname.ToLower())
                return true;
        }

        return false;
    }

    public bool[] GetSavedWeekdays()
    {
        bool[] ret = CloudPrefs.getArray<bool>("AC_WEEK", 7);
        return ret;
    }

    /// <summary>
    /// Marks today, in local time, in a 7-entry array indexed by DayOfWeek, from Sunday 0 to
    /// Saturday 6.
    /// </summary>
    public void SaveCurrentWeekday()
    {
        bool[] weekdays = GetSavedWeekdays();
        int day = (int)System.DateTime.Now.DayOfWeek;
        weekdays[day] = true;
        CloudPrefs.setArray<bool>("AC_WEEK", weekdays);
    }

    /// <summary>
    /// True only when all seven days are marked. ResetGame clears the marks.
    /// </summary>
    public bool PlayedAllWeekDays()
    {
        bool[] weekdays = GetSavedWeekdays();
        for (int i = 0; i < weekdays.Length; ++i)
        {
            if (!weekdays[i])
                return false;
        }

        return true;
    }

    public void IncTotalAmountsPlayed()
    {
        CloudPrefs.setFloat("A_PLAYAMOUNT", GetTotalAmountPlayed() + 1.0f);
    }

    public float GetTotalAmountPlayed()
    {
        return CloudPrefs.getFloat("A_PLAYAMOUNT");
    }

    public void SetCharFinished(AvatarCharacter.AvatarTypes char_type)
    {
        CloudPrefs.setBool("A_CF_" + (int)char_type, true);
    }

    public bool IsCharFinished(AvatarCharacter.AvatarTypes char_type)
    {
        return CloudPrefs.getBool("A_CF_" + (int)char_type);
    }

    /// <summary>
    /// The key is CUST_ plus the character type and the part, all lower-cased, and the item name is
    /// lower-cased too. GetCharacterCustomisable builds the same key.
    /// </summary>
    public void CharacterSaveCustomisable(ItemBase.eCustomisable custom_part, string item_name)
    {
        CloudPrefs.setString(("CUST_" + GetPlayerCharacterType() + "_" + custom_part.ToString()).ToLower(), item_name.ToLower());
    }

    /// <summary>
    /// Returns the stored item name lower-cased, or an empty string when getString gives null.
    /// </summary>
    public string GetCharacterCustomisable(ItemBase.eCustomisable custom_part)
    {
        string ret_string = CloudPrefs.getString(("CUST_" + GetPlayerCharacterType() + "_" + custom_part.ToString()).ToLower());
        if (null != ret_string)
            return ret_string.ToLower();
        return string.Empty;
    }

    /// <summary>
    /// Parses a JSON string from PlayerPrefs into a Hashtable, and returns an empty table when
    /// parsing yields null, so callers never get null.
    /// </summary>
    public static Hashtable PlayerPrefs_getDictionary(string key)
    {
        Hashtable ret = null;
        string ret_str = PlayerPrefs.GetString(key);
        ret = MiniJsonExtensions.hashtableFromJson(ret_str);
        if (null == ret)
        {
            ret = new Hashtable();
        }

        return ret;
    }

    public string GetCharacterCustomisable(AvatarCharacter.AvatarTypes TheType, ItemBase.eCustomisable custom_part)
    {
        string ret_string = CloudPrefs.getString(("CUST_" + TheType + "_" + custom_part.ToString()).ToLower());
        if (null != ret_string)
            return ret_string.ToLower();
        return string.Empty;
    }

    /// <summary>
    /// A level's reward is marked by storing 1; any other value reads as not rewarded.
    /// </summary>
    public bool HasLevelRewardMoneyBeenRewarded(string world, int level)
    {
        if (1 == CloudPrefs.SYNC_HIGHEST_getInt("LVLR_" + world.ToUpper() + "_" + level))
        {
            return true;
        }

        return false;
    }

    public void SetRewardLevelMoneyAsRewarded(string world, int level)
    {
        CloudPrefs.SYNC_HIGHEST_setInt("LVLR_" + world.ToUpper() + "_" + level, 1);
    }

    /// <summary>
    /// The default outfits are written only when the rockabilly net slot is empty, so existing
    /// customisations survive. The Forest unlock and its first four levels are applied on every
    /// call.
    /// </summary>
    public void FirstTimePlayer()
    {
        if (GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_NET) == string.Empty)
        {
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_ROCKABILLY + "_" + ItemBase.eCustomisable.eC_BODY.ToString()).ToLower(), "redbilly");
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_ROCKABILLY + "_" + ItemBase.eCustomisable.eC_EXTRAS.ToString()).ToLower(), "redbilly");
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_ROCKABILLY + "_" + ItemBase.eCustomisable.eC_JETPACK.ToString()).ToLower(), "redbilly");
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_ROCKABILLY + "_" + ItemBase.eCustomisable.eC_NET.ToString()).ToLower(), "redbilly");

            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL + "_" + ItemBase.eCustomisable.eC_BODY.ToString()).ToLower(), "school");
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL + "_" + ItemBase.eCustomisable.eC_NET.ToString()).ToLower(), "school");
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL + "_" + ItemBase.eCustomisable.eC_EXTRAS.ToString()).ToLower(), "school");
            CloudPrefs.setString(("CUST_" + AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL + "_" + ItemBase.eCustomisable.eC_JETPACK.ToString()).ToLower(), "school");
        }

        UnlockWorld("Forest");
        UnlockLevel("Forest", 1);
        UnlockLevel("Forest", 2);
        UnlockLevel("Forest", 3);
        UnlockLevel("Forest", 4);
    }


}
