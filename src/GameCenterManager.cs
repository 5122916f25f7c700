/*
 * Bridges the game to Amazon GameCircle for achievements and leaderboards, with a few Unity Social
 * calls alongside. Init subscribes to GameCircle events once. The ready and not-ready handlers set
 * GameCircleReady and DeviceQualityConfig.AmazonGameCircle, and those two flags gate every submit,
 * overlay and progress call. Gameplay code calls the CheckFor... methods at level end, death, shop
 * and level start. Each compares PlayerProfile or TheGame values with the static thresholds and
 * reports a reached achievement as 100 percent progress under "CA" plus the enum number.
 * SendTotalScore submits the top score and then asks for the player's rank, which feeds
 * TopScoreAmongstFriends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterManager
{
    /// <summary>
    /// The first Init call sets this whatever the store, so GameCircle events are subscribed at
    /// most once per run.
    /// </summary>
    public static bool FirstTime = false;
    public static bool GameCircleReady = false;

    /// <summary>
    /// Holds 1 when the last rank answer was exactly "1" and -1 otherwise; it stays -1 until a rank
    /// answer arrives.
    /// </summary>
    public int TopScoreAmongstFriends = -1;

    /// <summary>
    /// These thresholds are used by the CheckFor... methods. They are not readonly because
    /// SetDebugValues lowers them in debug builds.
    /// </summary>
    static int ACHIEVEMENT_CATCH_TOTAL_X_ALIENS = 1000;
    static int ACHIEVEMENT_TOTAL_SCORE = 500000;
    static int ACHIEVEMENT_LEVEL_SCORE = 100000;
    static int ACHIEVEMENT_TOTAL_LEVEL_STARS = 135;
    static int ACHIEVEMENT_TOTAL_DEATH = 500;
    static float ACHIEVEMENT_TOTAL_PLAY_TIME = 180000.0f;
    static int ACHIEVEMENT_AMOUNT_PLAYED = 1000;
    static float ACHIEVEMENT_CHARACTER_PLAY_TIME = 900.0f;

    /// <summary>
    /// Only in debug builds, lowers every threshold so achievements can be reached quickly, and
    /// logs the profile counters they are compared with. Checks made before this call use the full
    /// values.
    /// </summary>
    public static void SetDebugValues()
    {
        if(Debug.isDebugBuild)
        {
            Debug.Log("SETTING DEBUG VALUES FOR ACHIEVEMENTS");

            ACHIEVEMENT_CATCH_TOTAL_X_ALIENS = 10;
            ACHIEVEMENT_TOTAL_SCORE = 1500;
            ACHIEVEMENT_LEVEL_SCORE = 500;
            ACHIEVEMENT_TOTAL_LEVEL_STARS = 5;
            ACHIEVEMENT_TOTAL_DEATH = 10;
            ACHIEVEMENT_TOTAL_PLAY_TIME = 300.0f;
            ACHIEVEMENT_AMOUNT_PLAYED = 10;
            ACHIEVEMENT_CHARACTER_PLAY_TIME = 15.0f;

            Debug.Log("CURRENT total aliens cauhgt: " + PlayerProfile.I().GetTotalAliensCaught());
            Debug.Log("CURRENT total DEATHS: " + PlayerProfile.I().GetTotalDeaths());
            Debug.Log("CURRENT total amount played: " + PlayerProfile.I().GetTotalAmountPlayed());
            Debug.Log("CURRENT character playing time: " + PlayerProfile.I().GetCurrentCharTotalPlayTime());
            Debug.Log("CURRENT Level playing time: " + PlayerProfile.I().GetTotalLevelPlayedTime());

            // Logs one entry per saved weekday with a trailing comma; for example {true,false}
            // gives "true,false,".
            bool[] saved_weekdays = PlayerProfile.I().GetSavedWeekdays();
            string weekdays_str = string.Empty;
            for (int i = 0; i < saved_weekdays.Length; ++i)
            {
                if (saved_weekdays[i])
                    weekdays_str += "true,";
                else
                    weekdays_str += "false,";
            }
            Debug.Log("CURRENT saved weekdays: " + weekdays_str);
        }
    }

    static GameCenterManager instance;
    /// <summary>
    /// Creates the shared instance on first use.
    /// </summary>
    public static GameCenterManager I()
    {
        if (instance == null)
            instance = new GameCenterManager();

        return instance;
    }

    /// <summary>
    /// GetAchievement searches this cache; while it is null, every lookup returns null.
    /// </summary>
    private UnityEngine.SocialPlatforms.IAchievement[] achievements;

    /// <summary>
    /// Hooks the GameCircle events and starts the service only on an Amazon store build and only on
    /// the first call. Readiness arrives later through the handlers, so IsUserAuth stays false
    /// until serviceReadyEvent fires.
    /// </summary>
    public void Init()
    {
        if (FirstTime == false && DeviceQualityConfig.AndroidStoreAmazon)
        {
            GameCircleManager.serviceReadyEvent += HandleGameCircleManagerserviceReadyEvent;
            GameCircleManager.serviceNotReadyEvent += HandleGameCircleManagerserviceNotReadyEvent;
            GameCircleManager.onSynchronizeFailureEvent += HandleGameCircleManageronSynchronizeFailureEvent;
            GameCircleManager.onNewGameDataEvent += HandleGameCircleManageronNewGameDataEvent;
            GameCircleManager.requestLocalPlayerScoreSucceededEvent += HandleGameCircleManagerrequestLocalPlayerScoreSucceededEvent;
            GameCircle.init(false, true, true, false);
        }
        FirstTime = true;
    }

    /// <summary>
    /// Clears both readiness flags, which turns every report, submit and overlay call into a no-op.
    /// It also hides the title-screen buttons when that menu exists.
    /// </summary>
    void HandleGameCircleManagerserviceNotReadyEvent(string obj)
    {
        DeviceQualityConfig.AmazonGameCircle = GameCircleReady = false;

        if (TitleScreenMenu.I() != null)
        {
            TitleScreenMenu.I().TurnOffAchievementsLeaderbaordsButtons(true);
        }
    }

    /// <summary>
    /// The rank arrives as a string; only exactly "1" counts as first place, and any other rank
    /// resets the value to -1.
    /// </summary>
    void HandleGameCircleManagerrequestLocalPlayerScoreSucceededEvent(string rank, string score)
    {
        if (rank == "1")
            this.TopScoreAmongstFriends = 1;
        else this.TopScoreAmongstFriends = -1;
    }

    void HandleGameCircleManageronNewGameDataEvent()
    {
    }

    void HandleGameCircleManageronSynchronizeFailureEvent(string obj)
    {
    }

    /// <summary>
    /// Sets both flags that gate GameCircle calls and shows the title-screen buttons when that menu
    /// exists.
    /// </summary>
    void HandleGameCircleManagerserviceReadyEvent()
    {
        DeviceQualityConfig.AmazonGameCircle = GameCircleReady = true;

        if (TitleScreenMenu.I() != null)
        {
            TitleScreenMenu.I().TurnOnAchievementsLeaderboardsButtons();
        }
    }

    /// <summary>
    /// Returns true only when the GameCircle flag is set and the service has reported ready.
    /// </summary>
    public bool IsUserAuth()
    {
        if (DeviceQualityConfig.AmazonGameCircle)
            return GameCircleReady;

        return false;
    }

    public void ShowLeaderboard()
    {
        if (DeviceQualityConfig.AmazonGameCircle)
        {
            GameCircle.showLeaderboardsOverlay();
        }
    }
    
    /// <summary>
    /// Adds percentage to the cached completion; for example, cached 40 plus 25 reports 65. With no
    /// cached entry, percentage is reported on its own. Returns ReportProgressAchievement's result.
    /// </summary>
    public bool AddProgressAchievement(string aID, float percentage)
    {
        UnityEngine.SocialPlatforms.IAchievement curr_a = this.GetAchievement(aID);
        if (curr_a == null)
        {
            return this.ReportProgressAchievement(aID, percentage);
        }
        else
        {
            return this.ReportProgressAchievement(aID, ((float)curr_a.percentCompleted + percentage));
        }
    }

    public void ShowAchievements()
    {
        if (DeviceQualityConfig.AmazonGameCircle)
        {
            GameCircle.showAchievementsOverlay();
        }
    }

    /// <summary>
    /// Returns true whenever GameCircle is active, without waiting for the service to confirm the
    /// update; false means nothing was sent.
    /// </summary>
    public bool ReportProgressAchievement(string aID, float progress)
    {
        if (DeviceQualityConfig.AmazonGameCircle)
        {
            GameCircle.updateAchievementProgress(aID, progress);
            return true;
        }

        return false;
    }
    public void ResetAchievements()
    {
    }

    void LoadAchievements()
    {
    }
    void AchievementProcess(UnityEngine.SocialPlatforms.IAchievement[] achievements)
    {
    }

    /// <summary>
    /// Returns false for every ID. HasAchievement is therefore false, and every CheckFor...
    /// condition is evaluated again on each call.
    /// </summary>
    bool IsAchievementComplete(string achievementID)
    {
        return false;
    }

    /// <summary>
    /// After a successful sign-in, loads achievements, turns on the Game Center completion banner
    /// and requests the friend list with an empty callback.
    /// </summary>
    void AuthProcess(bool success)
    {
        if (success)
        {
            LoadAchievements();
            UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            UnityEngine.Social.localUser.LoadFriends((bool friend_success) =>
            {
            });
        }
        else
        {

        }
    }

    /// <summary>
    /// Searches the cached array linearly by id and returns null when the array is null or no entry
    /// matches.
    /// </summary>
    UnityEngine.SocialPlatforms.IAchievement GetAchievement(string achievementID)
    {
        UnityEngine.SocialPlatforms.IAchievement[] achievements = this.achievements;

        if (achievements != null)
        {
            foreach (UnityEngine.SocialPlatforms.IAchievement a in achievements)
            {
                if (a.id == achievementID)
                {
                    return a;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// After a successful reset, drops the cache so stale percentages are not reused, then reloads.
    /// </summary>
    void ResetAchievementsHandler(bool status)
    {
        if (status)
        {
            if (this.achievements != null)
            {
                this.achievements = null;
            }

            this.LoadAchievements();
        }
        else
        {

        }
    }

    public UnityEngine.SocialPlatforms.IScore[] LoadedScores;
    public bool ScoreLoading = false;

    /// <summary>
    /// Uses Unity Social rather than GameCircle. ScoreLoading is set before the authentication
    /// check, so for an unauthenticated user it remains true and LoadedScores keeps its previous
    /// value. Otherwise the callback stores the scores and clears the flag.
    /// </summary>
    public void LoadScores(string leaderboardID)
    {
        this.ScoreLoading = true;
        if (UnityEngine.Social.localUser.authenticated)
        {
            UnityEngine.Social.LoadScores(leaderboardID, (UnityEngine.SocialPlatforms.IScore[] scores) =>
            {
                this.LoadedScores = scores;
                this.ScoreLoading = false;
            });
        }
    }

    /// <summary>
    /// Submits only while GameCircle is active; otherwise the score is not sent.
    /// </summary>
    public void SendScore(string leaderboardID, long score)
    {
        if(DeviceQualityConfig.AmazonGameCircle)
        {
            GameCircle.submitScore(leaderboardID, score);
        }
    }

    /// <summary>
    /// The leaderboard ID is the world name in upper case; for example, "Ice" becomes "ICE".
    /// </summary>
    public void SendWorldScore(string world)
    {
        long score = PlayerProfile.I().LoadTotalScoreForWorld(world);

        string trip2 = world.ToUpper();

        this.SendScore(trip2, score);
    }

    /// <summary>
    /// Submits the total before asking for the rank. The rank answer arrives asynchronously, so
    /// TopScoreAmongstFriends reflects it only after the success event.
    /// </summary>
    public void SendTotalScore()
    {
        this.SendScore("TOPSCORE", PlayerProfile.I().LoadTotalScore());
        this.LoadPositionAmongstFriends();
    }

    /// <summary>
    /// Builds the ID from the enum's number (a value of 7 gives "CA7") and, when signed in, reports
    /// it as 100 percent.
    /// </summary>
    public void SetAchievementComplete(eGameCenterAchievement the_a)
    {
        if (this.IsUserAuth())
        {
            string achievement_string = "CA" + (int)the_a;

            if (this.IsAchievementComplete(achievement_string) == false)
            {
                this.ReportProgressAchievement(achievement_string, 100.0f);
            }
        }
    }

    public bool HasAchievement(eGameCenterAchievement the_a)
    {
        string achievement_string = "CA" + (int)the_a;

        return this.IsAchievementComplete(achievement_string);
    }

    /// <summary>
    /// Requests the player's global all-time rank on the TOPSCORE board; the answer lands in the
    /// requestLocalPlayerScoreSucceeded handler.
    /// </summary>
    public void LoadPositionAmongstFriends()
    {
        if (this.IsUserAuth() && DeviceQualityConfig.AmazonGameCircle)
        {
            GameCircle.requestLocalPlayerScore("TOPSCORE", GameCircleLeaderboardScope.GlobalAllTime);
        }
    }

    /// <summary>
    /// Each block is independent, so one call can report several achievements.
    /// </summary>
    public void CheckForLevelEndAchievements()
    {
        // The world name is lowercased first, so any casing of "forest" matches.
        if (this.HasAchievement(eGameCenterAchievement.GA_FIRST_FIVE_LEVELS) == false &&
            WorldManager.CurrentWorld.WorldName.ToLower() == "forest" && WorldManager.CurrentLevel.LevelNumber == 5)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_FIRST_FIVE_LEVELS);
        }

        if (this.HasAchievement(eGameCenterAchievement.GA_CATCH_X_ALIENS) == false &&
            PlayerProfile.I().GetTotalAliensCaught() >= GameCenterManager.ACHIEVEMENT_CATCH_TOTAL_X_ALIENS)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_CATCH_X_ALIENS);
        }

        if (this.HasAchievement(eGameCenterAchievement.GA_UNLOCK_ALL_PLANETS) == false)
        {
            Dictionary<string, WorldData> unlocked_worlds = PlayerProfile.I().UnlockedWorlds();
            // Three or more unlocked worlds count as all planets.
            if (unlocked_worlds.Count >= 3)
            {
                this.SetAchievementComplete(eGameCenterAchievement.GA_UNLOCK_ALL_PLANETS);
            }
        }

        // Unlike the forest checks, this name comparison is case-sensitive. Finishing Lava level
        // 15 also marks the current character as finished.
        if (this.HasAchievement(eGameCenterAchievement.GA_COMPLETE_ALL_LEVELS) == false &&
            WorldManager.CurrentLevel.LevelNumber == 15 &&
            WorldManager.CurrentWorld.WorldName == "Lava")
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_COMPLETE_ALL_LEVELS);
            PlayerProfile.I().SetCharFinished(PlayerProfile.I().GetPlayerCharacterType());
        }

        if (this.HasAchievement(eGameCenterAchievement.GA_WIN_LEVEL_X_SCORE) == false &&
            TheGame.I().Score >= GameCenterManager.ACHIEVEMENT_LEVEL_SCORE)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_WIN_LEVEL_X_SCORE);
        }

        if (this.HasAchievement(eGameCenterAchievement.GA_EARN_ALL_STARS) == false &&
            PlayerProfile.I().GetPlayerStars() >= GameCenterManager.ACHIEVEMENT_TOTAL_LEVEL_STARS)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_EARN_ALL_STARS);
        }

        // Tests total play time here, whereas CheckForDeathAchievements tests total level-played
        // time against the same threshold.
        if (this.HasAchievement(eGameCenterAchievement.GA_PLAY_LEAST_HOURS) == false &&
            PlayerProfile.I().GetTotalPlayTime() >= GameCenterManager.ACHIEVEMENT_TOTAL_PLAY_TIME)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_PLAY_LEAST_HOURS);
        }

        // Requires Ice to be unlocked as well as being on forest level 15.
        if (this.HasAchievement(eGameCenterAchievement.GA_FINISH_FOREST_WORLD) == false &&
            WorldManager.CurrentWorld.WorldName.ToLower() == "forest" &&
            WorldManager.CurrentLevel.LevelNumber == 15 &&
            PlayerProfile.I().IsWorldUnlocked("Ice"))
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_FINISH_FOREST_WORLD);
        }

        // Depends on an earlier rank answer from LoadPositionAmongstFriends; until one arrives the
        // value is -1 and this block does not fire.
        if (this.HasAchievement(eGameCenterAchievement.GA_LEADERBOARD_FIRST) == false &&
            this.TopScoreAmongstFriends == 1)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_LEADERBOARD_FIRST);
        }

        // Both characters must reach the threshold: 900 normally, or 15 after SetDebugValues.
        if (this.HasAchievement(eGameCenterAchievement.GA_PLAY_EACH_CHAR_X_TIME) == false)
        {
            float rockabilly_playtime = PlayerProfile.I().GetCharBasedPlayTime(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
            float schoolgirl_playtime = PlayerProfile.I().GetCharBasedPlayTime(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);

            if (rockabilly_playtime >= GameCenterManager.ACHIEVEMENT_CHARACTER_PLAY_TIME &&
                schoolgirl_playtime >= GameCenterManager.ACHIEVEMENT_CHARACTER_PLAY_TIME)
            {
                this.SetAchievementComplete(eGameCenterAchievement.GA_PLAY_EACH_CHAR_X_TIME);
            }
        }

        if (this.HasAchievement(eGameCenterAchievement.GA_PLAY_X_TIMES) == false &&
            PlayerProfile.I().GetTotalAmountPlayed() >= GameCenterManager.ACHIEVEMENT_AMOUNT_PLAYED)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_PLAY_X_TIMES);
        }
    }

    public void CheckForDeathAchievements()
    {
        // Expects the death counter to be raised first, as GameDeath does, so the current death
        // counts.
        if (this.HasAchievement(eGameCenterAchievement.GA_DIE_X_TIMES) == false &&
            PlayerProfile.I().GetTotalDeaths() >= GameCenterManager.ACHIEVEMENT_TOTAL_DEATH)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_DIE_X_TIMES);
        }

        if (this.HasAchievement(eGameCenterAchievement.GA_PLAY_LEAST_HOURS) == false &&
            PlayerProfile.I().GetTotalLevelPlayedTime() >= GameCenterManager.ACHIEVEMENT_TOTAL_PLAY_TIME)
        {
            this.SetAchievementComplete(eGameCenterAchievement.GA_PLAY_LEAST_HOURS);
        }
    }

    /// <summary>
    /// Stops at the first item that qualifies. A gadget with dependent items qualifies when every
    /// dependent is fully upgraded, whatever its own level. A gadget with none must itself be fully
    /// upgraded, and so must an in-game spawn item. Other item types do not qualify.
    /// </summary>
    public void CheckForShopAchievements()
    {
        List<ItemBase> allItems = ItemBaseManager.GetItems();
        foreach (ItemBase item in allItems)
        {
            bool currupgrade = false;
            if (item.ItemType == ItemBase.eItemType.ITEM_GADGET)
            {
                List<ItemBase> dependedItems = ItemBaseManager.GetDependedItems(item);
                if (dependedItems.Count > 0)
                {
                    currupgrade = true;
                    for (int i = 0; i < dependedItems.Count; i++)
                    {
                        if (dependedItems[i].IsFullyUpgraded() == false)
                            currupgrade = false;
                    }
                }
                else if (item.IsFullyUpgraded())
                {
                    currupgrade = true;
                }
            }
            else if (item.ItemType == ItemBase.eItemType.ITEM_INGAME_SPAWN &&
                item.IsFullyUpgraded())
            {
                currupgrade = true;
            }

            if (currupgrade)
            {
                if (this.HasAchievement(eGameCenterAchievement.GA_UPGRADE_GADGET) == false)
                {
                    this.SetAchievementComplete(eGameCenterAchievement.GA_UPGRADE_GADGET);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Records today's weekday before asking whether all days have been played, so the current day
    /// counts. Once the achievement is held, nothing is recorded.
    /// </summary>
    public void CheckForBeforeLevelStartAchievements()
    {
        if (this.HasAchievement(eGameCenterAchievement.GA_PLAY_ONCE_DAY_FOR_WEEK) == false)
        {
            PlayerProfile.I().SaveCurrentWeekday();
            if (PlayerProfile.I().PlayedAllWeekDays())
            {
                this.SetAchievementComplete(eGameCenterAchievement.GA_PLAY_ONCE_DAY_FOR_WEEK);
            }
        }
    }
}
