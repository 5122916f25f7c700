/*
 * Builds the game's mini missions once, files them by lower-cased world name and level into
 * three-slot arrays, picks the ones for the current level to activate, and passes gameplay
 * happenings to them through static events. Init must run before Register, GetMissionsForLevel or
 * the activation methods, because it creates the lists and the database they read; GetGameStars is
 * the only method here that calls Init itself when the lists are missing. For each level,
 * ActivateValidMiniMissions fills ActiveMiniMissions, and CallLevelStart and CallLevelEnd then
 * walk that list. CallLevelStart also creates or clears LevelSolvedMissions, which
 * MissionCompleted writes to when a mission finishes during play. Each Event method raises its
 * static event only when it has subscribers, and the ones that return a value fall back to a
 * default when there are none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniMissionManager
{
    /// <summary>
    /// Every mission passed to either Register overload, whatever its world or level. Entries are
    /// unique as judged by List.Contains. GetGameStars and the debug and older activation methods
    /// walk this list.
    /// </summary>
    public static List<MiniMissionBase> RegisteredMiniMissions = null;
    /// <summary>
    /// Missions for the level being played. After ActivateValidMiniMissions this is a copy of the
    /// level's three slots, and it can hold null or inactive entries, so each loop over it checks
    /// both.
    /// </summary>
    public static List<MiniMissionBase> ActiveMiniMissions = null;

    /// <summary>
    /// Maps a group name to the mission activated for it, so the older activation methods activate
    /// at most one mission per group.
    /// </summary>
    private static Dictionary<string, MiniMissionBase> ActiveMissionsByGroup = null;
    /// <summary>
    /// IDs of missions finished in the current level. Init does not create this list;
    /// CallLevelStart creates it on first use and clears it at the start of each level.
    /// </summary>
    public static List<string> LevelSolvedMissions = null;

    /// <summary>
    /// Lower-cased world name, then level number, then a fixed array of three mission slots.
    /// Register fills it and GetMissionsForLevel reads it.
    /// </summary>
    public static Dictionary<string, Dictionary<int, MiniMissionBase[]>> MissionDatabase = null;

    /// <summary>
    /// Raised by EventPowerUp, which forwards the power-up and whether it was switched on.
    /// </summary>
    public delegate void PowerUpEventHandler(PowerUp power_up, bool activated);
    public static event PowerUpEventHandler ePlayerPowerUp;

    /// <summary>
    /// Used by both eEnemyCaught and eAlienBehindPlayer. Because the delegate returns an int, a
    /// multicast invocation yields only the last subscriber's return value.
    /// </summary>
    public delegate int EnemyCaughtEventHandler(AlienObject AlienCaught, float TimeCaught);
    public static event EnemyCaughtEventHandler eEnemyCaught;

    /// <summary>
    /// With several subscribers, each one assigns is_friendly in turn, so the caller sees the value
    /// left by the last subscriber, together with that subscriber's return value.
    /// </summary>
    public delegate int EnemyScoreEventHandler(AlienObject AlienCaught, out bool is_friendly);
    public static event EnemyScoreEventHandler eEnemyScore;

    public delegate void VoidUpdateEventHandler();
    /// <summary>
    /// Raised by both GameUpdate and EventFrameUpdate.
    /// </summary>
    public static event VoidUpdateEventHandler eFrameUpdate;

    public static event VoidUpdateEventHandler eMultiplierUpdate;

    /// <summary>
    /// A handler receives the current score and returns a score. EventScoreUpdate passes that
    /// return value back to its caller.
    /// </summary>
    public delegate int IntUpdateEventHandler(int i);
    public static event IntUpdateEventHandler eScoreUpdate;

    public delegate void FloatUpdateEVentHandler(float f);

    /// <summary>
    /// Takes a float and a bool. EventTurnSlide forwards a slide time and whether the turn is to
    /// the left.
    /// </summary>
    public delegate void SlideUpdateEventHandler(float f, bool b);
    public static event SlideUpdateEventHandler eTurnSlide;

    /// <summary>
    /// Shares the caught-enemy signature, so EventAlienBehindPlayer returns the last subscriber's
    /// int, or -1 when there are no subscribers.
    /// </summary>
    public static event EnemyCaughtEventHandler eAlienBehindPlayer;

    public static event VoidUpdateEventHandler ePlayerStart;

    /// <summary>
    /// Used by two events: one for a newly spawned tile and one for the tile the player has just
    /// entered.
    /// </summary>
    public delegate void BlockEventHandler(BlockProperty block);
    public static event BlockEventHandler eNewTileSpawned;

    public static event BlockEventHandler ePlayerNewTileEntered;

    public static event VoidUpdateEventHandler ePlayerDied;

    public static event VoidUpdateEventHandler ePlayerJump;

    public static event VoidUpdateEventHandler ePlayerDuck;

    public static event VoidUpdateEventHandler ePlayerMiss;

    public delegate void IntVoidUpdateEventHandler(int i);
    /// <summary>
    /// EventPowerSwipe forwards an alien count through this event.
    /// </summary>
    public static event IntVoidUpdateEventHandler ePlayerPowerSwipe;

    /// <summary>
    /// Shared by the pickup event and the used-item event. Each handler receives the item involved.
    /// </summary>
    public delegate void ItemPickupHandler(ItemBase picked_up_item);
    public static event ItemPickupHandler ePlayerItemPickupHandler;

    public static event VoidUpdateEventHandler eShipDespawn;

    public static event VoidUpdateEventHandler eLightBeamTouch;

    public static event VoidUpdateEventHandler eShipPickup;

    public static event ItemPickupHandler ePlayerUsedItem;

/*///////////////////////////////////////////////////////////////////////////////////////*/
/*/																						 /*/
/*/						 M I N I   M I S S I O N   M A N A G E M E N T                 /*/
/*/																						 /*/
/*///////////////////////////////////////////////////////////////////////////////////////*/
	public static void Init()
	{
		// Replaces the collections instead of clearing them, so a second call discards every
		// registered and active mission along with the database. LevelSolvedMissions is not
		// touched here.
		RegisteredMiniMissions 	= new List<MiniMissionBase>();
		ActiveMiniMissions		= new List <MiniMissionBase>();
		
		ActiveMissionsByGroup = new Dictionary<string, MiniMissionBase>();
        MissionDatabase = new Dictionary<string, Dictionary<int, MiniMissionBase[]>>();
		
		// Runs only after the collections above exist. The mission constructors called there
		// receive each mission's world name and level.
		InitMiniMissions();
	}
	
	/// <summary>
	/// Raises eFrameUpdate in the same way as EventFrameUpdate.
	/// </summary>
	public static void GameUpdate()
	{
		// A field-like event with no subscribers is null, and invoking it would throw a
		// NullReferenceException. This check, repeated in every raiser below, guards against that.
		if (eFrameUpdate != null)
		{
			eFrameUpdate();
		}		
	}

    /// <summary>
    /// Adds the mission only to the global list, without a database slot. A second call with the
    /// same mission leaves the list unchanged.
    /// </summary>
    public static void Register(MiniMissionBase mission)
    {
        if (!RegisteredMiniMissions.Contains(mission))
        {
            RegisteredMiniMissions.Add(mission);
        }
    }

    /// <summary>
    /// Files the mission under its world and level, and also adds it to the global list so that
    /// GetGameStars counts it.
    /// </summary>
    public static void Register(MiniMissionBase mission, string world_name, int level)
    {
        // An empty world name or a level of 0 or less means the mission is not tied to a level. It
        // goes into the global list only and never appears in GetMissionsForLevel results.
        if (string.IsNullOrEmpty(world_name) || level <= 0)
        {
            if (!RegisteredMiniMissions.Contains(mission))
            {
                RegisteredMiniMissions.Add(mission);
            }
            
            return;
        }

        // World keys are stored lower-case, so "Forest" and "forest" refer to the same entry. The
        // lookup methods lower-case their argument in the same way.
        string lowered_world_name = world_name.ToLower();

        if (!MissionDatabase.ContainsKey(lowered_world_name))
        {
            MissionDatabase.Add(lowered_world_name, new Dictionary<int, MiniMissionBase[]>());
        }

        Dictionary<int, MiniMissionBase[]> levels = MissionDatabase[lowered_world_name];

        if (!levels.ContainsKey(level))
        {
            // The first mission filed for a level creates that level's three-slot array with every
            // slot null.
            levels.Add(level, new MiniMissionBase[3]);
        }

        MiniMissionBase[] missions_levelwise = levels[level];

        if (!RegisteredMiniMissions.Contains(mission))
        {
            RegisteredMiniMissions.Add(mission);
        }
        
        // The loop runs from the last slot to the first, so free_index ends up at the lowest empty
        // slot. Example: slots [A, null, null] give free_index 2 and then 1, so the new mission
        // takes slot 1. Any filled slot whose ID matches blocks a repeat.
        int free_index = -1;
        bool already_registered = false;
        
        for (int i = missions_levelwise.Length - 1; i >= 0; --i)
        {
            if (missions_levelwise[i] != null)
            {
                // Duplicates in a slot array are found by ID, whereas the global list above uses
                // List.Contains, so a different object with the same ID is added to the global
                // list but not to the slots.
                if (missions_levelwise[i].ID == mission.ID)
                {
                    already_registered = true;
                }

                continue;
            }

            free_index = i;
        }

        if (!already_registered)
        {
            // When all three slots are full and the ID is new, the last slot is overwritten. For
            // example, [A, B, C] plus D gives [A, B, D], and C stays only in
            // RegisteredMiniMissions.
            if (free_index == -1)
            {
                free_index = missions_levelwise.Length - 1;
            }

            missions_levelwise[free_index] = mission;
        }
    }

    /// <summary>
    /// The star count is the number of completed missions across the global list, so missions
    /// without a level count as well.
    /// </summary>
    public static int GetGameStars()
    {
        // Builds everything on demand if this is the first call. Once Init has run, it is not
        // called again here.
        if (RegisteredMiniMissions == null)
        {
            Init();
        }

        int stars = 0;

        for (int i = 0; i < RegisteredMiniMissions.Count; ++i)
        {
            if (RegisteredMiniMissions[i].Completed)
            {
                ++stars;
            }
        }

        return stars;
    }

    /// <summary>
    /// The mission parameter is the level number used as the inner key. Because ToLower is called
    /// on world_name, a null world name throws.
    /// </summary>
    public static MiniMissionBase[] GetMissionsForLevel(string world_name, int mission)
    {
        string lowered_world_name = world_name.ToLower();

        if (MissionDatabase.ContainsKey(lowered_world_name))
        {
            Dictionary<int, MiniMissionBase[]> levels = MissionDatabase[lowered_world_name];

            if (levels.ContainsKey(mission))
            {
                // Returns the stored array itself. Arrays are reference types, so the caller
                // shares the three slots with the database, and changing an element changes the
                // database.
                return levels[mission];
            }
        }

        // Null means the world or the level has never had a mission registered.
        // ActivateValidMiniMissions checks for this.
        return null;
    }

    /// <summary>
    /// Counts completed missions over every slot of every level in the world. An unknown world
    /// gives 0.
    /// </summary>
    public static int CountCompletedMiniMissionsForWorld(string world_name)
    {
        int sum = 0;

        string lowered_world_name = world_name.ToLower();

        if (MissionDatabase.ContainsKey(lowered_world_name))
        {
            Dictionary<int, MiniMissionBase[]> levels = MissionDatabase[lowered_world_name];

            foreach (KeyValuePair<int, MiniMissionBase[]> pair in levels)
            {
                for (int i = 0; i < pair.Value.Length; ++i)
                {
                    // Each slot is read without a null check, so every slot the loop reaches must
                    // hold a mission.
                    if (pair.Value[i].Completed)
                    {
                        ++sum;
                    }
                }
            }
        }

        return sum;
    }

    /// <summary>
    /// Starts at true, so a world with no entry in the database reports true.
    /// </summary>
    public static bool HasCompletedMiniMissionsForWorld(string world_name)
    {
        bool complete = true;

        string lowered_world_name = world_name.ToLower();

        if (MissionDatabase.ContainsKey(lowered_world_name))
        {
            Dictionary<int, MiniMissionBase[]> levels = MissionDatabase[lowered_world_name];

            foreach (KeyValuePair<int, MiniMissionBase[]> pair in levels)
            {
                for (int i = 0; i < pair.Value.Length; ++i)
                {
                    if (!pair.Value[i].Completed)
                    {
                        complete = false;
                        // The break leaves only the current level's slots. Later levels are still
                        // scanned, but complete stays false once it has been cleared.
                        break;
                    }
                }
            }
        }

        return complete;
    }
	
	/// <summary>
	/// Returns the last subscriber's value, or -1 when there are no subscribers.
	/// </summary>
	public static int EventEnemyCaught(AlienObject my_obj, float time_caught)
	{
		if(eEnemyCaught != null)
		{
			return eEnemyCaught(my_obj, time_caught);
		}
		
		return -1;
	}

	/// <summary>
	/// Lets subscribers override an alien's score and friendliness. With no subscribers, the
	/// alien's own ScoreValue and IsFriendly are used. The int results are widened to float on
	/// return.
	/// </summary>
	public static float EventEnemyScore(AlienObject my_obj, out bool is_friendly)
	{
		if(eEnemyScore != null)
		{
			return eEnemyScore(my_obj, out is_friendly);
		}

		// An out parameter must be assigned on every path before returning, so the fallback sets
		// it from the alien first.
		is_friendly = my_obj.IsFriendly;

		return my_obj.ScoreValue;
	}
	
	public static void EventFrameUpdate()
	{
		if(eFrameUpdate != null)
		{
			eFrameUpdate();
		}
	}

	public static void EventMultiplierUpdate()
	{
		if(eMultiplierUpdate != null)
		{
			eMultiplierUpdate();
		}
	}
	
	/// <summary>
	/// Forwards the slide time and turn direction unchanged to every subscriber.
	/// </summary>
	public static void EventTurnSlide(float slide_time, bool isLeftTurn)
	{
		if(eTurnSlide != null)
		{
			eTurnSlide(slide_time, isLeftTurn);
		}
	}
		
	/// <summary>
	/// Like EventEnemyCaught, this returns -1 when there are no subscribers, so callers can tell
	/// "no handler" apart from a handler's result.
	/// </summary>
	public static int EventAlienBehindPlayer(AlienObject alien_behind_player, float timestamp)
	{
		if(eAlienBehindPlayer != null)
		{
			return eAlienBehindPlayer(alien_behind_player, timestamp);
		}
	
		return -1;
	}
	
	/// <summary>
	/// Works as a filter chain whose result is the last subscriber's return value. With no
	/// subscribers the score passes through unchanged, so 1200 returns 1200.
	/// </summary>
	public static int EventScoreUpdate(int score)
	{
		if(eScoreUpdate != null)
		{
			return eScoreUpdate(score);
		}
	
		return score;
	}
	
	public static void EventPlayerStart()
	{
		if(ePlayerStart != null)
		{
			ePlayerStart();
		}
	}

	public static void EventShipPickup()
	{
		if(eShipPickup != null)
		{
			eShipPickup();
		}
	}	
	
	public static void EventNewTileSpawned(BlockProperty tile)
	{
		if(eNewTileSpawned != null)
		{
			eNewTileSpawned(tile);
		}
	}
	
	public static void EventPlayerNewTileEntered(BlockProperty tile)
	{
		if(ePlayerNewTileEntered != null)
		{
			ePlayerNewTileEntered(tile);
		}
	}
	
	public static void EventPlayerDied()
	{
		if(ePlayerDied != null)
		{
			ePlayerDied();
		}
	}
	
	public static void EventPlayerJump()
	{
		if(ePlayerJump != null)
		{
			ePlayerJump();
		}
	}
	
	public static void EventPlayerDuck()
	{
		if(ePlayerDuck != null)
		{
			ePlayerDuck();
		}
	}
	
	public static void EventPlayerMiss()
	{
		if(ePlayerMiss != null)
		{
			ePlayerMiss();
		}
	}
	
	public static void EventPowerUp(PowerUp  power_up, bool activated)
	{
		if(ePlayerPowerUp != null)
		{
			ePlayerPowerUp(power_up, activated);
		}
	}
	
	/// <summary>
	/// Forwards the number of aliens involved in the swipe to every subscriber.
	/// </summary>
	public static void EventPowerSwipe(int alien_count)
	{
		if(ePlayerPowerSwipe != null)
		{
			ePlayerPowerSwipe(alien_count);
		}
	}
	
	public static void EventItemPickup(ItemBase item_picked_up)
	{
		if(ePlayerItemPickupHandler != null)
		{
			ePlayerItemPickupHandler(item_picked_up);
		}
	}
		
	public static void EventShipDespawn()
	{
		if(eShipDespawn != null)
		{
			eShipDespawn();
		}
	}

	public static void EventLightBeamTouch()
	{
		if(eLightBeamTouch != null)
		{
			eLightBeamTouch();
		}
	}


	public static void EventPlayerUsedItem(ItemBase item)
	{
		if (ePlayerUsedItem != null)
		{
			ePlayerUsedItem(item);
		}
	}

	/// <summary>
	/// Takes effect only while the game is in STATE_PLAY; in any other state the call does nothing.
	/// CallLevelStart must have run first, because it creates LevelSolvedMissions.
	/// </summary>
	public static void MissionCompleted(MiniMissionBase mission)
	{
		if (TheGame.GameState == TheGame.eGameState.STATE_PLAY)
		{
			// Plays the completion sound and asks the GUI to show the mission's label before the
			// mission is dropped from the active list.
			AudioManager.I().PlayGeneralSoundEvent("COMPLETED;MINIMISSION");
			GUIScript.I().RequestMiniMissionLabel(mission, 0.5f);

			// After this removal, CallLevelEnd no longer reaches the mission, because it walks
			// ActiveMiniMissions.
			ActiveMiniMissions.Remove(mission);
			LevelSolvedMissions.Add(mission.ID);
		}
	}

	
#region Activation of Minimissions


    /// <summary>
    /// The missions should be checked for editor Devices.
    /// </summary>
    /// <returns></returns>
    public static bool IsCompassOrGyrosAvailable()
    {
        // Returns true only when the compass and the gyroscope both exist and are both enabled; a
        // device with just one of them gets false.
        if (Input.compass == null)
        {
            return false;
        }

        if (!Input.compass.enabled)
        {
            return false;
        }

        if (Input.gyro == null)
        {
            return false;
        }

        if (!Input.gyro.enabled)
        {
            return false;
        }       

        return true;
    }

    /// <summary>
    /// Creates every mission with its ID, world name, level and settings. The local variables are
    /// not read afterwards, and this method itself adds nothing to RegisteredMiniMissions or
    /// MissionDatabase.
    /// </summary>
    public static void InitMiniMissions()
    {
        // Every mission here passes string.Empty for both of its second and third arguments. For
        // MiniMissionAlienCollectChallenges the level comes after a leading 1 rather than after
        // the world name.
        MiniMissionAlienCollectChallenges mm_1 = new MiniMissionAlienCollectChallenges("MM_1", string.Empty, string.Empty, 1, 1, "Forest", 3, "Spider", "yellow", false, false, string.Empty);
        MM_NoCatch mm_2 = new MM_NoCatch("MM_2", string.Empty, string.Empty, "Forest", 1, 20.0f, string.Empty);
        MM_TutorialFinish mm_3 = new MM_TutorialFinish("MM_3", string.Empty, string.Empty, "Forest", 1);

        // On devices that pass the check, the level gets a device mission; otherwise it gets a
        // replacement with a different ID, here MM_205 instead of MM_4. The ID in that level slot
        // therefore depends on the device.
        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceWest mm_4 = new MM_DeviceWest("MM_4", string.Empty, string.Empty, "Forest", 2, 5);
        }
        else
        {
            MM_Survive mm_4 = new MM_Survive("MM_205", string.Empty, string.Empty, "Forest", 2, 60.0f);
        }

        MM_CatchDoubleReq mm_5 = new MM_CatchDoubleReq("MM_5", string.Empty, string.Empty, "Forest", 2);
        MM_AlienOvertakeInARow mm_6 = new MM_AlienOvertakeInARow("MM_6", string.Empty, string.Empty, "Forest", 2, "Blue", 6, false);
        MM_CatchDeath mm_7 = new MM_CatchDeath("MM_7", string.Empty, string.Empty, "Forest", 3);
        MM_CatchTimeFrame mm_8 = new MM_CatchTimeFrame("MM_8", string.Empty, string.Empty, "Forest", 3, 30.0f, 5);
        MM_MinimumScore mm_9 = new MM_MinimumScore("MM_9", string.Empty, string.Empty, "Forest", 3, 2500);
        MM_Turns mm_12 = new MM_Turns("MM_12", string.Empty, string.Empty, "Forest", 4, 5, true);
        MM_BoostCatch mm_13 = new MM_BoostCatch("MM_13", string.Empty, string.Empty, "Forest", 4, 15);
        MM_SwipeNetAliens mm_14 = new MM_SwipeNetAliens("MM_14", string.Empty, string.Empty, "Forest", 4, 3);
        MiniMissionAlienCollectChallenges mm_15 = new MiniMissionAlienCollectChallenges("MM_15", string.Empty, string.Empty, 1, 5, "Forest", 10, "Spider", "blue", false, true, string.Empty);
        MM_CollectNumbers mm_16 = new MM_CollectNumbers("MM_16", string.Empty, string.Empty, "Forest", 5, 5, false);
        MM_LevelLocalTime mm_17 = new MM_LevelLocalTime("MM_17", string.Empty, string.Empty, "Forest", 5, new DateTime(1, 1, 1, 18, 00, 01));
        MM_JumpSeconds mm_18 = new MM_JumpSeconds("MM_18", string.Empty, string.Empty, "Forest", 6, 20.0f, 10);
        MM_NoCatch mm_19 = new MM_NoCatch("MM_19", string.Empty, string.Empty, "Forest", 6, 20.0f, "yellow");
        MM_CatchAlternate mm_20 = new MM_CatchAlternate("MM_20", string.Empty, string.Empty, "Forest", 6, "blue", "yellow", 6);
        MiniMissionAlienCollectChallenges mm_21 = new MiniMissionAlienCollectChallenges("MM_21", string.Empty, string.Empty, 1, 7, "Forest", 15, "Spider", "pink", false, false, string.Empty);
        MM_CatchTimeFrame mm_22 = new MM_CatchTimeFrame("MM_22", string.Empty, string.Empty, "Forest", 7, 45.0f, 10);
        MM_TileVenusGap mm_23 = new MM_TileVenusGap("MM_23", string.Empty, string.Empty, "Forest", 7, 3);
        MM_Turns mm_24 = new MM_Turns("MM_24", string.Empty, string.Empty, "Forest", 8, 8, false);

        // Each row pairs a name with the text shown for it, and MM_CatchOrder receives the rows in
        // order. The first dimension sets how many entries the sequence has: five here.
        string[,] m_pszAlienToCatch = new string[5, 2] { { "Blue", "Catch Blue Spider!" }, { "Pink", "Catch White Spider!" }, { "Yellow", "Catch Yellow Spider!" }, { "Blue", "Catch Blue Spider!" }, { "Yellow", "Catch Yellow Spider!" } };
                                      
        MM_CatchOrder mm_25 = new MM_CatchOrder("MM_25", string.Empty, string.Empty, "Forest", 8, m_pszAlienToCatch);
        
        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceNorth mm_26 = new MM_DeviceNorth("MM_26", string.Empty, string.Empty, "Forest", 8, 10);
        }
        else
        {
            MM_Survive mm_26 = new MM_Survive("MM_200", string.Empty, string.Empty, "Forest", 8, 120.0f);
        }

        MM_MinimumEntranceFee mm_27 = new MM_MinimumEntranceFee("MM_27", string.Empty, string.Empty, "Forest", 9, 8000);
        MM_NoCatchForAmount mm_28 = new MM_NoCatchForAmount("MM_28", string.Empty, string.Empty, "Forest", 9, 10, "blue");
        MM_Slides mm_29 = new MM_Slides("MM_29", string.Empty, string.Empty, "Forest", 9, 5, 0.25f);
        MM_Death mm_30 = new MM_Death("MM_30", string.Empty, string.Empty, "Forest", 10, 55.0f);
        MM_Multiplier mm_31 = new MM_Multiplier("MM_31", string.Empty, string.Empty, "Forest", 10, 3, 180.0f);
        MM_AlienNoOvertake mm_32 = new MM_AlienNoOvertake("MM_32", string.Empty, string.Empty, "Forest", 10, 25.0f);
        MiniMissionAlienCollectChallenges mm_33 = new MiniMissionAlienCollectChallenges("MM_33", string.Empty, string.Empty, 1, 11, "Forest", 50, "Spider", "yellow", false, false, string.Empty);
        // The long string argument is passed to the constructor exactly as written.
        MM_PowerUpUsedTimes mm_211 = new MM_PowerUpUsedTimes("MM_211", string.Empty, string.Empty, "Forest", 11, 1, "A73AA4490A823390B62E0877D6C3D4EF8351D28E");
        MM_Turns mm_35 = new MM_Turns("MM_35", string.Empty, string.Empty, "Forest", 11, 20, false);
        MM_CatchFriendly mm_36 = new MM_CatchFriendly("MM_36", string.Empty, string.Empty, "Forest", 12, 8);
        MM_PlayerWearItem mm_37 = new MM_PlayerWearItem("MM_37", string.Empty, string.Empty, "Forest", 12, "santa", ItemBase.eCustomisable.eC_EXTRAS);
        MM_LevelFinishInTime mm_38 = new MM_LevelFinishInTime("MM_38", string.Empty, string.Empty, "Forest", 12, 240.0f);
        MM_Slides mm_39 = new MM_Slides("MM_39", string.Empty, string.Empty, "Forest", 13, 20, 0.25f);
        MM_DuckCatch mm_40 = new MM_DuckCatch("MM_40", string.Empty, string.Empty, "Forest", 13, 10);
        MM_Multiplier mm_41 = new MM_Multiplier("MM_41", string.Empty, string.Empty, "Forest", 13, 4, 0.0f);
        MM_TouchLightBeams mm_42 = new MM_TouchLightBeams("MM_42", string.Empty, string.Empty, "Forest", 14, 6);
        MM_JumpCatch mm_43 = new MM_JumpCatch("MM_43", string.Empty, string.Empty, "Forest", 14, 10);
        MM_MinimumScore mm_44 = new MM_MinimumScore("MM_44", string.Empty, string.Empty, "Forest", 14, 9999);
        MM_DeathPrecision mm_45 = new MM_DeathPrecision("MM_45", string.Empty, string.Empty, "Forest", 15, 15000.0f, 16000.0f);

        // The same layout as the earlier order table, with ten rows for a longer sequence.
        string[,] m_pszAlienToCatch_15 = new string[10, 2] { { "Yellow", "Catch Yellow Spider!" }, { "Blue", "Catch Blue Spider!" }, { "Pink", "Catch White Spider!" }, { "Yellow", "Catch Yellow Spider!" }, { "Blue", "Catch Blue Spider!" }, { "Yellow", "Catch Yellow Spider!" }, { "Blue", "Catch Blue Spider!" }, { "Yellow", "Catch Yellow Spider!" }, { "Blue", "Catch Blue Spider!" }, { "Pink", "Catch White Spider!" } };

        MM_CatchOrder mm_46 = new MM_CatchOrder("MM_46", string.Empty, string.Empty, "Forest", 15, m_pszAlienToCatch_15);
        MiniMissionAlienCollectChallenges mm_70 = new MiniMissionAlienCollectChallenges("MM_70", string.Empty, string.Empty, 1, 15, "Forest", 10, "Spider", "Pink", false, true, string.Empty);

        // Ice world missions start here. Register lower-cases this name to "ice" when it is used
        // as a key.
        MM_TurnCatch mm_47 = new MM_TurnCatch("MM_47", string.Empty, string.Empty, "Ice", 1, 1, 5);
        MM_MultiplierLost mm_48 = new MM_MultiplierLost("MM_48", string.Empty, string.Empty, "Ice", 1, 4, 15.0f);

        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceWest mm_49 = new MM_DeviceWest("MM_49", string.Empty, string.Empty, "Ice", 1, 10);
        }
        else
        {
            MM_Survive mm_49 = new MM_Survive("MM_201", string.Empty, string.Empty, "Ice", 1, 240.0f);
        }

        MM_CatchAlternate mm_50 = new MM_CatchAlternate("MM_50", string.Empty, string.Empty, "Ice", 2, "blue", "green", 16);
        MM_PowerUpUsedTimes mm_51 = new MM_PowerUpUsedTimes("MM_51", string.Empty, string.Empty, "Ice", 2, 4, "E6D26CF5CEC857E0099E8A6CD7BB60FD6FF718CA");
        MM_AlmostFinishDeath mm_52 = new MM_AlmostFinishDeath("MM_52", string.Empty, string.Empty, "Ice", 2);
        MM_CatchOneType mm_53 = new MM_CatchOneType("MM_53", string.Empty, string.Empty, "Ice", 3, "jelly", "green");
        MM_CatchInterval mm_54 = new MM_CatchInterval("MM_54", string.Empty, string.Empty, "Ice", 3, 10.0f, 5);
        MM_AlienNoOvertake mm_82 = new MM_AlienNoOvertake("MM_82", string.Empty, string.Empty, "Ice", 3, 20.0f);
        MM_CatchAll mm_56 = new MM_CatchAll("MM_56", string.Empty, string.Empty, "Ice", 4, 15.0f);
        MM_CatchDeathTimed mm_57 = new MM_CatchDeathTimed("MM_57", string.Empty, string.Empty, "Ice", 4, 5, 10);
        MM_PiSurvive mm_58 = new MM_PiSurvive("MM_58", string.Empty, string.Empty, "Ice", 4);
        MM_PowerUpUsedTimes mm_212 = new MM_PowerUpUsedTimes("MM_212", string.Empty, string.Empty, "Ice", 5, 1, "D4BBEC0E0D51A41E160D686488D8EE206F53A771");
        MM_SpaceShipCatch mm_66 = new MM_SpaceShipCatch("MM_66", string.Empty, string.Empty, "Ice", 5, 8);
        MM_ItemCollectDeath mm_61 = new MM_ItemCollectDeath("MM_61", string.Empty, string.Empty, "Ice", 5, 3, 15.0f);
        MM_ItemCollectDeath mm_62 = new MM_ItemCollectDeath("MM_62", string.Empty, string.Empty, "Ice", 6, 3, 0.0f);
        MM_DuckCatch mm_77 = new MM_DuckCatch("MM_77", string.Empty, string.Empty, "Ice", 6, 10);
        MM_SpaceShipNoCatchOneShot mm_64 = new MM_SpaceShipNoCatchOneShot("MM_64", string.Empty, string.Empty, "Ice", 6);
        MM_SpaceShipNoCatch mm_65 = new MM_SpaceShipNoCatch("MM_65", string.Empty, string.Empty, "Ice", 7);
        MM_DontCollectItems mm_60 = new MM_DontCollectItems("MM_60", string.Empty, string.Empty, "Ice", 7, 60.0f);
        MM_SwipeNetAliens mm_67 = new MM_SwipeNetAliens("MM_67", string.Empty, string.Empty, "Ice", 7, 5);
        MM_SpaceShipCatchOneChance mm_68 = new MM_SpaceShipCatchOneChance("MM_68", string.Empty, string.Empty, "Ice", 8, 8);
        // This ID, like MM_109A and MM_78A, carries a letter suffix. Register's duplicate check
        // compares whole ID strings.
        MM_CollectNumbers mm_69 = new MM_CollectNumbers("MM_69A", string.Empty, string.Empty, "Ice", 8, 15, false);
        MM_CollectSpecificItem mm_71 = new MM_CollectSpecificItem("MM_71", string.Empty, string.Empty, "Ice", 8, "49B296457D7E3EBE73A0282651812DC818DEEB1B", 3);
        MM_PlayerUseItem mm_72 = new MM_PlayerUseItem("MM_72", string.Empty, string.Empty, "Ice", 9, "52F5FF0D466DBDD77A323B3ED09A6E0FA4854680", 0);
        MM_CatchFrozen mm_73 = new MM_CatchFrozen("MM_73", string.Empty, string.Empty, "Ice", 9, 5);

        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceEast mm_74 = new MM_DeviceEast("MM_74", string.Empty, string.Empty, "Ice", 9, 10);
        }
        else
        {
            MM_Survive mm_74 = new MM_Survive("MM_202", string.Empty, string.Empty, "Ice", 9, 360.0f);
        }

        MM_SpaceShipIgnore mm_75 = new MM_SpaceShipIgnore("MM_75", string.Empty, string.Empty, "Ice", 10, 2);
        MM_JumpCatch mm_76 = new MM_JumpCatch("MM_76", string.Empty, string.Empty, "Ice", 10, 20);
        MM_CollectAmountItem mm_63 = new MM_CollectAmountItem("MM_63", string.Empty, string.Empty, "Ice", 10, 4);
        MM_PowerUpUsedTimes mm_78 = new MM_PowerUpUsedTimes("MM_78A", string.Empty, string.Empty, "Ice", 11, 1, "D4BBEC0E0D51A41E160D686488D8EE206F53A771");
        MM_TurnCatch mm_79 = new MM_TurnCatch("MM_79", string.Empty, string.Empty, "Ice", 11, 3, 5);
        MM_MinimumScore mm_80 = new MM_MinimumScore("MM_80", string.Empty, string.Empty, "Ice", 11, 20000);
        MM_Survive mm_81 = new MM_Survive("MM_81", string.Empty, string.Empty, "Ice", 12, 120.0f);

        MM_DuckSeconds mm_55 = new MM_DuckSeconds("MM_55", string.Empty, string.Empty, "Ice", 12, 30.0f, 10);
        MM_CatchFrozen mm_83 = new MM_CatchFrozen("MM_83", string.Empty, string.Empty, "Ice", 12, 10);
        MM_AlienNoOvertake mm_84 = new MM_AlienNoOvertake("MM_84", string.Empty, string.Empty, "Ice", 13, 45.0f);
        MM_Multiplier mm_85 = new MM_Multiplier("MM_85", string.Empty, string.Empty, "Ice", 13, 4, 240.0f);
        MM_LevelFinishInTime mm_86 = new MM_LevelFinishInTime("MM_86", string.Empty, string.Empty, "Ice", 13, 180.0f);
        MM_Slides mm_87 = new MM_Slides("MM_87", string.Empty, string.Empty, "Ice", 14, 30, 0.25f);
        MM_CollectNumbers mm_88 = new MM_CollectNumbers("MM_88", string.Empty, string.Empty, "Ice", 14, 20, true);

        MM_NoCatch mm_203 = new MM_NoCatch("MM_203", string.Empty, string.Empty, "Ice", 14, 60.0f, string.Empty);

        MM_JumpSeconds mm_90 = new MM_JumpSeconds("MM_90", string.Empty, string.Empty, "Ice", 15, 25.0f, 20);
        MM_DeathPrecision mm_91 = new MM_DeathPrecision("MM_91", string.Empty, string.Empty, "Ice", 15, 20000.0f, 21000.0f);
        MM_CatchDoubleReq mm_92 = new MM_CatchDoubleReq("MM_92", string.Empty, string.Empty, "Ice", 15);



        // Lava world missions start here, with the same device-dependent choices, each replacement
        // using its own ID.
        MM_MultiplierLost mm_93 = new MM_MultiplierLost("MM_93", string.Empty, string.Empty, "Lava", 1, 2, 20.0f);
        MM_DuckCatch mm_94 = new MM_DuckCatch("MM_94", string.Empty, string.Empty, "Lava", 1, 10);

        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceSouth mm_95 = new MM_DeviceSouth("MM_95", string.Empty, string.Empty, "Lava", 1, 20);
        }
        else
        {
            MM_Survive mm_95 = new MM_Survive("MM_204", string.Empty, string.Empty, "Lava", 1, 60.0f);
        }
        MM_MinimumScore mm_96 = new MM_MinimumScore("MM_96", string.Empty, string.Empty, "Lava", 2, 3000);
        MM_AlienOvertakeInARow mm_97 = new MM_AlienOvertakeInARow("MM_97", string.Empty, string.Empty, "Lava", 2, "Green", 5, false);
        MM_CatchAll mm_98 = new MM_CatchAll("MM_98", string.Empty, string.Empty, "Lava", 2, 30.0f);
        MM_SpaceShipCatch mm_99 = new MM_SpaceShipCatch("MM_99", string.Empty, string.Empty, "Lava", 3, 10);

        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceNorth mm_100 = new MM_DeviceNorth("MM_100", string.Empty, string.Empty, "Lava", 3, 25);
        }
        else
        {
            // The replacement for this slot is a turn mission, not a survival one, with ID MM_206.
            MM_Turns mm_100 = new MM_Turns("MM_206", string.Empty, string.Empty, "Lava", 3, 8, true);
        }

        MM_CatchFrozen mm_101 = new MM_CatchFrozen("MM_101", string.Empty, string.Empty, "Lava", 3, 6);
        MM_AlmostFinishDeath mm_102 = new MM_AlmostFinishDeath("MM_102", string.Empty, string.Empty, "Lava", 4);
        MM_NoCatch mm_103 = new MM_NoCatch("MM_103", string.Empty, string.Empty, "Lava", 4, 40.0f, string.Empty);
        MM_Death mm_104 = new MM_Death("MM_104", string.Empty, string.Empty, "Lava", 4, 30.0f);
        MM_JumpCatch mm_105 = new MM_JumpCatch("MM_105", string.Empty, string.Empty, "Lava", 5, 12);
        MM_SwipeNetAliens mm_106 = new MM_SwipeNetAliens("MM_106", string.Empty, string.Empty, "Lava", 5, 5);
        MM_MinimumScore mm_107 = new MM_MinimumScore("MM_107", string.Empty, string.Empty, "Lava", 5, 18000);
        MM_CatchTimeFrame mm_108 = new MM_CatchTimeFrame("MM_108", string.Empty, string.Empty, "Lava", 6, 6.0f, 12);
        MM_CollectSpecificItem mm_109 = new MM_CollectSpecificItem("MM_109A", string.Empty, string.Empty, "Lava", 6, "F0797C66A4F409F871902D691220FFCE152DB4B9", 2);
        MM_BoostCatch mm_110 = new MM_BoostCatch("MM_110", string.Empty, string.Empty, "Lava", 6, 20);
        MM_DuckSeconds mm_111 = new MM_DuckSeconds("MM_111", string.Empty, string.Empty, "Lava", 7, 25.0f, 10);
        MM_Survive mm_112 = new MM_Survive("MM_112", string.Empty, string.Empty, "Lava", 7, 240.0f);
        MM_Turns mm_113 = new MM_Turns("MM_113", string.Empty, string.Empty, "Lava", 7, 8, false);
        MM_TurnCatch mm_114 = new MM_TurnCatch("MM_114", string.Empty, string.Empty, "Lava", 8, 3, 4);
        MM_LevelLocalTime mm_115 = new MM_LevelLocalTime("MM_115", string.Empty, string.Empty, "Lava", 8, new DateTime(1, 1, 1, 12, 00, 01));
        MM_DontCollectItems mm_116 = new MM_DontCollectItems("MM_116", string.Empty, string.Empty, "Lava", 8, 60.0f);
        MM_DeathPrecision mm_117 = new MM_DeathPrecision("MM_117", string.Empty, string.Empty, "Lava", 9, 10000.0f, 11000.0f);

        MM_PlayerWearItem mm_213 = new MM_PlayerWearItem("MM_213", string.Empty, string.Empty, "Lava", 9, "zombie", ItemBase.eCustomisable.eC_EXTRAS);


        MM_CollectSpecificItem mm_119 = new MM_CollectSpecificItem("MM_119", string.Empty, string.Empty, "Lava", 9, "B31153463C9610908AE4A7F9ABF5F5AE92CA223C", 2);
        MM_CatchOneType mm_120 = new MM_CatchOneType("MM_120", string.Empty, string.Empty, "Lava", 10, "Lizard", "Blue");
        MM_DuckSeconds mm_121 = new MM_DuckSeconds("MM_121", string.Empty, string.Empty, "Lava", 10, 15.0f, 5);
        MM_Multiplier mm_122 = new MM_Multiplier("MM_122", string.Empty, string.Empty, "Lava", 10, 3, 60.0f);
        MM_CatchAll mm_208 = new MM_CatchAll("MM_208", string.Empty, string.Empty, "Lava", 11, 45.0f);
        MM_PiSurvive mm_124 = new MM_PiSurvive("MM_124", string.Empty, string.Empty, "Lava", 11);
        MM_JumpSeconds mm_125 = new MM_JumpSeconds("MM_125", string.Empty, string.Empty, "Lava", 11, 30.0f, 10);
        MM_CollectNumbers mm_126 = new MM_CollectNumbers("MM_126", string.Empty, string.Empty, "Lava", 12, 10, true);
        MM_CatchDoubleReq mm_127 = new MM_CatchDoubleReq("MM_127", string.Empty, string.Empty, "Lava", 12);

        MM_LevelFinishInTime mm_128 = new MM_LevelFinishInTime("MM_128", string.Empty, string.Empty, "Lava", 12, 240.0f);

        MM_SpaceShipIgnore mm_129 = new MM_SpaceShipIgnore("MM_129", string.Empty, string.Empty, "Lava", 13, 2);

        if (IsCompassOrGyrosAvailable())
        {
            MM_DeviceEast mm_130 = new MM_DeviceEast("MM_130", string.Empty, string.Empty, "Lava", 13, 15);
        }
        else
        {
            // The replacement here is a catch mission with ID MM_207.
            MM_CatchOneType mm_130 = new MM_CatchOneType("MM_207", string.Empty, string.Empty, "Lava", 13, "Lizard", "Green");
        }

        MM_CatchInterval mm_131 = new MM_CatchInterval("MM_131", string.Empty, string.Empty, "Lava", 13, 10.0f, 15);
        MM_DontCollectItems mm_132 = new MM_DontCollectItems("MM_132", string.Empty, string.Empty, "Lava", 14, 80.0f);
        MM_Slides mm_133 = new MM_Slides("MM_133", string.Empty, string.Empty, "Lava", 14, 25, 0.25f);
        MM_NoCatch mm_134 = new MM_NoCatch("MM_134", string.Empty, string.Empty, "Lava", 14, 60.0f, "Lizard");
        MM_Survive mm_135 = new MM_Survive("MM_135", string.Empty, string.Empty, "Lava", 15, 300.0f);
        MM_CatchAlternate mm_136 = new MM_CatchAlternate("MM_136", string.Empty, string.Empty, "Lava", 15, "red", "green", 24);
        MM_DeathPrecision mm_137 = new MM_DeathPrecision("MM_137", string.Empty, string.Empty, "Lava", 15, 30000.0f, 31000.0f);




        //New minimissions for ghost land:
        MM_AlienOvertakeInARow mm_214 = new MM_AlienOvertakeInARow("MM_214", string.Empty, string.Empty, "Ghost", 1, "red", 10, false);
        // Ghost world missions are passed as "Ghost" and filed under "ghost".
        MM_AlmostFinishDeath mm_215 = new MM_AlmostFinishDeath("MM_215", string.Empty, string.Empty, "Ghost", 1);
        MM_BoostCatch mm_216 = new MM_BoostCatch("MM_216", string.Empty, string.Empty, "Ghost", 1, 15);
        MM_CatchDeath mm_217 = new MM_CatchDeath("MM_217", string.Empty, string.Empty, "Ghost", 2);
        MM_SpaceShipNoCatch mm_218 = new MM_SpaceShipNoCatch("MM_218", string.Empty, string.Empty, "Ghost", 2);
        MM_TouchCollect mm_233 = new MM_TouchCollect("MM_233", string.Empty, string.Empty, "Ghost", 2, "orb", 10);
        MM_MinimumEntranceFee mm_220 = new MM_MinimumEntranceFee("MM_220", string.Empty, string.Empty, "Ghost", 3, 50000);
        MM_CollectAmountItem mm_221 = new MM_CollectAmountItem("MM_221", string.Empty, string.Empty, "Ghost", 3, 5);
        MM_MultiplierLost mm_222 = new MM_MultiplierLost("MM_222", string.Empty, string.Empty, "Ghost", 3, 4, 30.0f);

        // A six-row order table for MM_223, in the same name-and-text layout as the earlier ones.
        string[,] m_pszAlienToCatch_223 = new string[6, 2] { { "Blue", "Catch Blue Tourist!" }, { "Red", "Catch Red Tourist!" }, { "Purple", "Catch Purple Tourist!" }, { "Red", "Catch Red Tourist!" }, { "Purple", "Catch Purple Tourist!" }, { "Blue", "Catch Blue Tourist" } };

        MM_CatchOrder mm_223 = new MM_CatchOrder("MM_223", string.Empty, string.Empty, "Ghost", 4, m_pszAlienToCatch_223);
        MM_SpaceShipCatch mm_224 = new MM_SpaceShipCatch("MM_224", string.Empty, string.Empty, "Ghost", 4, 12);
        MM_PlayerWearItem mm_225 = new MM_PlayerWearItem("MM_225", string.Empty, string.Empty, "Ghost", 4, "easter", ItemBase.eCustomisable.eC_JETPACK);
        MM_CatchInterval mm_226 = new MM_CatchInterval("MM_226", string.Empty, string.Empty, "Ghost", 5, 15.0f, 10);
        MM_Death mm_227 = new MM_Death("MM_227", string.Empty, string.Empty, "Ghost", 5, 30.0f);
        MM_CatchFriendly mm_228 = new MM_CatchFriendly("MM_228", string.Empty, string.Empty, "Ghost", 5, 10);
        MM_NoCatchForAmount mm_229 = new MM_NoCatchForAmount("MM_229", string.Empty, string.Empty, "Ghost", 6, 15, "purple");
        MM_SpaceShipNoCatch mm_230 = new MM_SpaceShipNoCatch("MM_230", string.Empty, string.Empty, "Ghost", 6);
        MM_LevelLocalTime mm_231 = new MM_LevelLocalTime("MM_231", string.Empty, string.Empty, "Ghost", 6, new DateTime(1, 1, 1, 20, 00, 01));
        MiniMissionAlienCollectChallenges mm_232 = new MiniMissionAlienCollectChallenges("MM_232", string.Empty, string.Empty, 1, 7, "Ghost", 15, "Tourist", "red", false, false, string.Empty);
        MM_PlayerUseItem mm_219 = new MM_PlayerUseItem("MM_219", string.Empty, string.Empty, "Ghost", 7, "A73AA4490A823390B62E0877D6C3D4EF8351D28E", 0);
        MM_CatchDoubleReq mm_235 = new MM_CatchDoubleReq("MM_235", string.Empty, string.Empty, "Ghost", 7);
        MM_SpaceShipIgnore mm_236 = new MM_SpaceShipIgnore("MM_236", string.Empty, string.Empty, "Ghost", 8, 4);
        MM_DuckCatch mm_237 = new MM_DuckCatch("MM_237", string.Empty, string.Empty, "Ghost", 8, 15);
        MM_CatchFrozen mm_239 = new MM_CatchFrozen("MM_239", string.Empty, string.Empty, "Ghost", 8, 5);
        MM_TurnCatch mm_238 = new MM_TurnCatch("MM_238", string.Empty, string.Empty, "Ghost", 9, 2, 3);
        MM_CatchOneType mm_240 = new MM_CatchOneType("MM_240", string.Empty, string.Empty, "Ghost", 9, "Tourist", "Red");
        MM_LevelFinishInTime mm_241 = new MM_LevelFinishInTime("MM_241", string.Empty, string.Empty, "Ghost", 9, 180.0f);
        MM_CollectNumbers mm_242 = new MM_CollectNumbers("MM_242", string.Empty, string.Empty, "Ghost", 10, 10, false);
        MM_Slides mm_243 = new MM_Slides("MM_243", string.Empty, string.Empty, "Ghost", 10, 20, 0.15f);
        MM_JumpCatch mm_244 = new MM_JumpCatch("MM_244", string.Empty, string.Empty, "Ghost", 10, 15);
        MM_TouchCollect mm_234 = new MM_TouchCollect("MM_234", string.Empty, string.Empty, "Ghost", 11, "flame", 20);
        MiniMissionAlienCollectChallenges mm_245 = new MiniMissionAlienCollectChallenges("MM_245", string.Empty, string.Empty, 1, 11, "Ghost", 15, "Tourist", "blue", false, false, string.Empty);
        MM_SwipeNetAliens mm_246 = new MM_SwipeNetAliens("MM_246", string.Empty, string.Empty, "Ghost", 11, 4);
        MM_Turns mm_247 = new MM_Turns("MM_247", string.Empty, string.Empty, "Ghost", 12, 8, true);
        MM_CatchDeathTimed mm_248 = new MM_CatchDeathTimed("MM_248", string.Empty, string.Empty, "Ghost", 12, 10, 10);
        MM_SpaceShipCatchOneChance mm_249 = new MM_SpaceShipCatchOneChance("MM_249", string.Empty, string.Empty, "Ghost", 12, 10);
        MM_DuckSeconds mm_250 = new MM_DuckSeconds("MM_250", string.Empty, string.Empty, "Ghost", 13, 30.0f, 25);
        MM_Survive mm_251 = new MM_Survive("MM_251", string.Empty, string.Empty, "Ghost", 13, 420.0f);
        MM_PlayerWearItem mm_252 = new MM_PlayerWearItem("MM_252", string.Empty, string.Empty, "Ghost", 13, "cop", ItemBase.eCustomisable.eC_EXTRAS);
        MM_ItemCollectDeath mm_253 = new MM_ItemCollectDeath("MM_253", string.Empty, string.Empty, "Ghost", 14, 5, 15.0f);
        MM_CatchAlternate mm_258 = new MM_CatchAlternate("MM_258", string.Empty, string.Empty, "Ghost", 14, "red", "blue", 16);
        MM_MinimumScore mm_255 = new MM_MinimumScore("MM_255", string.Empty, string.Empty, "Ghost", 14, 250000);
        MM_AlienOvertakeInARow mm_256 = new MM_AlienOvertakeInARow("MM_256", string.Empty, string.Empty, "Ghost", 15, "blue", 5, false);
        MM_CatchDoubleReq mm_257 = new MM_CatchDoubleReq("MM_257", string.Empty, string.Empty, "Ghost", 15);
        MM_CollectSpecificItem mm_254 = new MM_CollectSpecificItem("MM_254", string.Empty, string.Empty, "Ghost", 15, "F0797C66A4F409F871902D691220FFCE152DB4B9", 3);
    }
	
	/// <summary>
	/// Used to end the current set entirely: each non-null active mission first has its events
	/// deregistered and is then deactivated, after which the list is emptied.
	/// </summary>
	public static void RemoveMiniMission()
	{
		List<MiniMissionBase> remove_me = new List<MiniMissionBase>();
		
		for(int i = 0; i < ActiveMiniMissions.Count; ++i)
		{
			if(ActiveMiniMissions[i] != null)
			{
				// Events are deregistered before DeActivate is called on each mission.
				ActiveMiniMissions[i].DeRegisterEvents();
				ActiveMiniMissions[i].DeActivate();
			}
		}
		
		// Clearing afterwards drops the null entries as well, so CallLevelStart finds nothing
		// until missions are activated again.
		ActiveMiniMissions.Clear();
	}
	
	/// <summary>
	/// Switches the active set to the current world and level. The previous missions are
	/// deactivated and saved, and then the level's slots are copied in.
	/// </summary>
	public static void ActivateValidMiniMissions()
	{
		List<MiniMissionBase> remove_me = new List<MiniMissionBase>();
		
		for(int i = 0; i < ActiveMiniMissions.Count; ++i)
		{
			if(ActiveMiniMissions[i] != null)
			{
				// Each previous mission is saved after it is deactivated. No events are
				// deregistered here, unlike in RemoveMiniMission.
				ActiveMiniMissions[i].DeActivate();
				ActiveMiniMissions[i].Save();
			}
		}
		
		ActiveMiniMissions.Clear();

        // Reads the world name and level number from WorldManager. The world name is lower-cased
        // inside GetMissionsForLevel.
        MiniMissionBase[] missions_for_level = GetMissionsForLevel(WorldManager.CurrentWorld.WorldName, WorldManager.CurrentLevel.LevelNumber);
        
        if (missions_for_level != null)
        {
            for (int i = 0; i < missions_for_level.Length; ++i)
            {
                // A slot is activated only if it holds a mission that is not completed, not
                // already active and reports CanBeActivated.
                if (missions_for_level[i] != null && !missions_for_level[i].Completed && !missions_for_level[i].Active && missions_for_level[i].CanBeActivated())
                {
                    missions_for_level[i].Activate();
                }

                // Every slot is added whether or not it was activated, nulls included. Example:
                // slots [A completed, B, null] give a three-entry list in which only B may be
                // active.
                ActiveMiniMissions.Add(missions_for_level[i]);
            }
        }
	}
	
	public static void MarkMiniMissionsAsCompleted(int no)
	{
	}
	
	/// <summary>
	/// An older activation scheme. It prunes the active list, activates registered missions for the
	/// current level, and then tops the total up to three with at most one mission per group.
	/// </summary>
	public static void ActivateValidMiniMissions_oldold()
	{
		List<MiniMissionBase> remove_me = new List<MiniMissionBase>();
		int no_valid = 0; //total number of valid selected missions
		int no_level_specific = 0; //total number of missions of this level
		
		for (int i = 0; i < ActiveMiniMissions.Count; ++i)
		{
			// A mission is pruned if it is completed or tied to a level other than the current
			// one; this test compares only the level number, not the world name. Missions that
			// stay are counted toward no_valid.
			if (ActiveMiniMissions[i].Completed
			    || (ActiveMiniMissions[i].WorldLevel != 0
			        		&& ActiveMiniMissions[i].WorldLevel != WorldManager.CurrentLevel.LevelNumber
			    )
			)
			{
				ActiveMiniMissions[i].DeActivate();
				ActiveMiniMissions[i].Save();
				remove_me.Add(ActiveMiniMissions[i]);
			}
			else if (ActiveMiniMissions[i].WorldLevel == WorldManager.CurrentLevel.LevelNumber
			         && ActiveMiniMissions[i].WorldName == WorldManager.CurrentWorld.WorldName
			)
			{
				no_valid++;
			}
			else if (ActiveMiniMissions[i].WorldLevel == 0)
			{
				no_valid++;
			}
		}
		
		for (int i = 0; i < remove_me.Count; ++i)
		{
			ActiveMiniMissions.Remove(remove_me[i]);
		}
		
		//activate missions specific to level
		for (int i = 0; i < RegisteredMiniMissions.Count; ++i)
		{
			// A level-specific mission must match both the current level number and the world
			// name, compared with == and without lower-casing.
			if (!RegisteredMiniMissions[i].Completed
			    && !RegisteredMiniMissions[i].Active
			    && RegisteredMiniMissions[i].CanBeActivated()
			    && RegisteredMiniMissions[i].WorldLevel == WorldManager.CurrentLevel.LevelNumber
			    && RegisteredMiniMissions[i].WorldName == WorldManager.CurrentWorld.WorldName
			)
			{

				RegisteredMiniMissions[i].Activate();
				ActiveMiniMissions.Add(RegisteredMiniMissions[i]);
				no_valid++;
				no_level_specific++;
			}
		}
		
		// Group slots are rebuilt from scratch each time, so only the loop below decides which
		// group missions are taken.
		ActiveMissionsByGroup.Clear();
		
		//activate missions not tied to level
		//if at least one level specific is active, only add level 
		//specific or missions without any level defined
		for (int i = 0; i < RegisteredMiniMissions.Count && no_valid < 3;++i)
		{
			if (RegisteredMiniMissions[i].Group != null
			    && RegisteredMiniMissions[i].Group != string.Empty
			    && !ActiveMissionsByGroup.ContainsKey(RegisteredMiniMissions[i].Group)
			    &&!RegisteredMiniMissions[i].Active
			    && RegisteredMiniMissions[i].CanBeActivated()
			)
			{
				RegisteredMiniMissions[i].Activate();
				ActiveMiniMissions.Add(RegisteredMiniMissions[i]);
				
				if (RegisteredMiniMissions[i].Group != null)
				{
					// The ContainsKey check above prevents a duplicate key from being added for a
					// group already taken in this pass.
					ActiveMissionsByGroup.Add(RegisteredMiniMissions[i].Group, RegisteredMiniMissions[i]);
				}
				no_valid++;
			}
		}
	}

	
	
	/// <summary>
	/// Prepares the solved list and tells each active mission the level has started.
	/// ActivateValidMiniMissions should have filled ActiveMiniMissions beforehand.
	/// </summary>
	public static void CallLevelStart()
	{
		if (LevelSolvedMissions == null)
		{
			// Created lazily with room for three entries, matching the three slots per level.
			LevelSolvedMissions = new List<string>(3);
		}
		
		// Cleared at every level start, so the list only holds IDs finished in the level being
		// played.
		LevelSolvedMissions.Clear();
		
		for (int i = 0; i < ActiveMiniMissions.Count; ++i)
		{
			// The list can hold null or inactive slot copies from ActivateValidMiniMissions, so
			// both are skipped.
			if (ActiveMiniMissions[i] != null && ActiveMiniMissions[i].Active)
			{
				ActiveMiniMissions[i].LevelStart();
			}
		}
	}

	/// <summary>
	/// Activates the first activatable, inactive mission of each non-empty group across all
	/// registered missions, with no limit on the total and no level filter.
	/// </summary>
	public static void ActivateValidMiniMissions_old()
	{
		// Cleared first, so a group taken in an earlier call does not block its missions in this
		// pass.
		ActiveMissionsByGroup.Clear();
		
		for (int i = 0; i < RegisteredMiniMissions.Count;++i)
		{
			if (RegisteredMiniMissions[i].Group != null
			    && RegisteredMiniMissions[i].Group != string.Empty
			    && !ActiveMissionsByGroup.ContainsKey(RegisteredMiniMissions[i].Group)
			    &&!RegisteredMiniMissions[i].Active
			    && RegisteredMiniMissions[i].CanBeActivated()
			)
			{
				RegisteredMiniMissions[i].Activate();
				ActiveMiniMissions.Add(RegisteredMiniMissions[i]);
				
				if (RegisteredMiniMissions[i].Group != null)
				{
					ActiveMissionsByGroup.Add(RegisteredMiniMissions[i].Group, RegisteredMiniMissions[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors CallLevelStart over the same list. Missions removed by MissionCompleted during the
	/// level are no longer in the list and do not receive LevelEnd.
	/// </summary>
	public static void CallLevelEnd()
	{
		for (int i = 0; i < ActiveMiniMissions.Count; ++i)
		{
			if (ActiveMiniMissions[i] != null && ActiveMiniMissions[i].Active)
			{
				ActiveMiniMissions[i].LevelEnd();
			}
		}
	}
#endregion // Activation of Minimissions
	
	
#region  Minimission - Debug
	    
	/// <summary>
	/// Rebuilds all missions and then resets each registered mission's saved state through
	/// DebugUnSave.
	/// </summary>
	public static void DEBUGUnSave()
	{
		// Init replaces every list, so missions that were active before this call are no longer
		// tracked by the manager.
		Init();
		
		for (int i = 0; i < RegisteredMiniMissions.Count; ++i)
		{
			if (RegisteredMiniMissions[i] != null)
			{
				// Runs on the freshly built missions, so the missions being reset are the ones
				// InitMiniMissions has just created.
				RegisteredMiniMissions[i].DebugUnSave();
			}
		}
		
	}

#endregion // Minimission - Debug
}
