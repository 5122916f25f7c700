/*
 * Runs the screen shown when a level ends. ShowEndScreen picks the success or failure sub-screen,
 * Init resets per-visit state, and Calculate judges the level (a pass means aliens caught reach
 * the level's minimum), unlocks levels or worlds and starts the ShowCompletionBonus and ShowStars
 * coroutines. ShowStars waits for the completion bonus, reveals stars with their money bonuses,
 * saves the score, plays any planet-unlock story and finally sets AllDisplayed, which gates the
 * next, replay, shop and main menu handlers. Flags set in Calculate then steer OnLoadNextLevel and
 * LEGoToMainMenu through finish stories, and the social handlers chain through plugin events
 * subscribed in OnEnable.
 */
using UnityEngine;
using System.Collections;

public class LevelEndScreen : MonoBehaviour
{

    /// <summary>
    /// GetTip draws tips from 1 to 36 inclusive and looks each one up under ten times its number.
    /// </summary>
    private const int MAX_TIPS = 36;

    /// <summary>
    /// Static, so the no-repeat rule in GetTip carries over between end screens and instances; 0 is
    /// never drawn, so the first pick is unrestricted.
    /// </summary>
    private static int TIP_LAST_TIP_USED = 0;
    /// <summary>
    /// GetTip never draws this tip number.
    /// </summary>
    private const int TIP_IOS_ICLOUD = 35;

    /// <summary>
    /// Seconds between shop particle bursts in Update; Init schedules the first burst after half of
    /// this, which is 5 seconds by integer division.
    /// </summary>
    private const int SHOP_ICON_FLASH_SEC = 10;

    /// <summary>
    /// The values double as indices into ScreenComponents, so ES_SUCCESS reads element 1 and
    /// ES_FAILURE reads element 2.
    /// </summary>
    public enum EndScreenTypes
    {
        ES_NONE,
        ES_SUCCESS,
        ES_FAILURE,
        ES_MAX
    };

    /// <summary>
    /// ShowEndScreen sets this before calling Init and Calculate, and both dereference it, so
    /// neither of them may run first.
    /// </summary>
    private EndScreenComponents CurrentSubScreen = null;
    public EndScreenComponents[] ScreenComponents = null;

    /// <summary>
    /// Kept so that ShowCompletionBonus and ShowStars still know which sub-screen they run on after
    /// ShowEndScreen has returned.
    /// </summary>
    private EndScreenTypes RequestedScreenType = EndScreenTypes.ES_NONE;

    /// <summary>
    /// Set in Start, so I() returns null until this component has started.
    /// </summary>
    public static LevelEndScreen Instance = null;

    public UIPanel GameGUI = null;
    public UIPanel EndScreenPanel = null;
    public UILabel MissionTitel1 = null;
    public UILabel MissionTitel2 = null;
    public UILabel LevelTimeSpent = null;
    public UILabel LevelAlienCaught = null;
    public UILabel TimeBonusCredit = null;
    public UILabel Verdict = null;
    public UISprite NextLevel = null;
    public GameObject NextLevelLabel = null;
    public Material GirlFailureScreen = null;
    public Material RockaDudeFailureScreen = null;
    public UILabel TipsLabel = null;

    public GameObject TwitterButton = null;
    public GameObject FacebookButton = null;
    public GameObject RateMeButton = null;

    public ParticleSystem ShopParticle = null;

    public UILabel CompletitionBonusLabel = null;
    public UILabel CompletitionBonusNumber = null;

    /// <summary>
    /// Holds the name of a world whose level 15 was just passed. While it is non-empty,
    /// CallShowPlanetsFinished plays that world's story, and ShowPlanetFinished empties it
    /// afterwards; Init does not reset it.
    /// </summary>
    private string CompletedWorld = string.Empty;
    /// <summary>
    /// True from the end of ShowEndScreen until HideEndScreen. It blocks a second ShowEndScreen or
    /// Calculate, and it enables the shop bursts and Escape handling in Update.
    /// </summary>
    private bool CalcDone = false;
    private bool HalfWayUnlocked = false;
    private bool NewPlanetUnlocked = false;
    private bool PlanetFinished = false;
    private bool GameFinished = false;
    private bool CompletedAllChallenges = false;
    private bool LastLevelLastPlanet = false;
    /// <summary>
    /// Set only at the end of ShowStars; the next, replay, shop and main menu handlers do nothing
    /// until then.
    /// </summary>
    [HideInInspector]
    public bool AllDisplayed = false;

    private string UnlockedPlanetName = string.Empty;

    /// <summary>
    /// Holds the tweet text, which is also offered as the editable default in the Twitter prompt.
    /// </summary>
    private string SocialMediaMessage = string.Empty;
    /// <summary>
    /// A longer share text built next to the tweet in ShowStars; FacebookPost sends FBMediaMessage
    /// as its description.
    /// </summary>
    private string FaceBookMediaMessage= string.Empty;
    private string FBMediaMessage = string.Empty;
    /// <summary>
    /// The realtimeSinceStartup time after which Update next plays the shop particle.
    /// </summary>
    private float ShopIconFlash = 0;
    /// <summary>
    /// True while ShowCompletionBonus runs; ShowStars waits on it before counting stars.
    /// </summary>
    private bool IsCompletitionBonusShown = false;
    /// <summary>
    /// Guards LEGoToMainMenu against a second press; the finish stories clear it so that they can
    /// re-enter.
    /// </summary>
    private bool ClickedMainLevel = false;
    /// <summary>
    /// Makes sure the level advance in OnLoadNextLevel happens once, even when that handler runs
    /// again after a finish story.
    /// </summary>
    private bool NextLevelLoaded = false;

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        // Uses real time, so the bursts do not depend on Time.timeScale. For example, with Init at
        // 100 s the bursts come at about 105, 115 and 125 s while the screen stays up.
        if (CalcDone &&
            ShopParticle != null &&
            Time.realtimeSinceStartup > ShopIconFlash)
        {
            StartCoroutine("PlayShopParticle");
            ShopIconFlash = Time.realtimeSinceStartup + SHOP_ICON_FLASH_SEC;
        }
        // Escape, which Unity reports for the Android back key, leads to the main menu except
        // while a shop item panel is open; LEGoToMainMenu still waits for AllDisplayed.
        if (CalcDone &&
            Input.GetKeyUp(KeyCode.Escape) &&
            ShopItemPanelManager.I() == null)
            LEGoToMainMenu();

        // Button A skips a playing voice-over, but only while a speech bubble is showing.
        if ((VOUI.instance.IsPlaying() == true) &&
            (SpeechBubble.instance != null) &&
            (SpeechBubble.instance.enabled == true) &&
            (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_A) == true)) {
            
            VOUI.instance.CancelVO();
            }
    }

    /// <summary>
    /// Plays the shop particle for 1.1 seconds, then stops it and clears any particles already
    /// emitted.
    /// </summary>
    private IEnumerator PlayShopParticle()
    {
        ShopParticle.Play();

        yield return new WaitForSeconds(1.1f);

        ShopParticle.Stop();
        ShopParticle.Clear();
    }

    public static LevelEndScreen I()
    {
        return (Instance);
    }

    /// <summary>
    /// Silences the ambience music and switches off power-ups before the end screen is built.
    /// </summary>
    public void PreInit()
    {
        AudioManager.I().StopAmbienceMusic();
        PowerUpManager.I().DisableAllPowerUps();
    }

    /// <summary>
    /// Resets the per-visit flags and share texts so that nothing carries over from the previous
    /// end screen. It also picks a new tip, schedules the first shop burst and hides the completion
    /// bonus until ShowCompletionBonus shows it.
    /// </summary>
    public void Init()
    {
        CurrentSubScreen.LevelScore.text = string.Empty;

        AllDisplayed = false;
        HalfWayUnlocked = false;
        NewPlanetUnlocked = false;
        PlanetFinished = false;
        GameFinished = false;
        CompletedAllChallenges = false;
        LastLevelLastPlanet = false;
        UnlockedPlanetName = string.Empty;
        SocialMediaMessage = string.Empty;
        FaceBookMediaMessage = string.Empty;
        ClickedMainLevel = false;
        FBMediaMessage = string.Empty;
        IsCompletitionBonusShown = false;
        NextLevelLoaded = false;

        TipsLabel.text = GetTip();

        ShopIconFlash = Time.realtimeSinceStartup + (SHOP_ICON_FLASH_SEC / 2);

        CompletitionBonusNumber.gameObject.SetActiveRecursively(false);
        CompletitionBonusLabel.gameObject.SetActiveRecursively(false);
    }

    public void SocialLinkFacebook()
    {
        FacebookPostStart();
    }

    public void SocialLinkTwitter()
    {
        TwitterPostStart();
    }

    public void SocialRateMeButton()
    {

		// Opens the plugin's review prompt with the store flag from DeviceQualityConfig, then
		// marks the current version as rated so that EnableSocialButtons leaves the button hidden
		// afterwards.
		EtceteraAndroid.askForReviewNow( TheGame.APP_RATE_TITLE, TheGame.APP_RATE_MESSAGE, DeviceQualityConfig.AndroidStoreAmazon );

        PlayerProfile.I().SetAppVersionRated();
    }

    /// <summary>
    /// Shows the Twitter and Facebook buttons. The rate button is added only for at least two stars
    /// on a level above 8 when this version is unrated: 2 stars on level 9 shows it, while 3 stars
    /// on level 8 does not.
    /// </summary>
    public void EnableSocialButtons( int stars, int levels )
    {
        TwitterButton.SetActiveRecursively(false);
        FacebookButton.SetActiveRecursively(false);
        RateMeButton.SetActiveRecursively(false);

        TwitterButton.SetActiveRecursively(true);
        FacebookButton.SetActiveRecursively(true);

        if ((stars >= 2) &&
            (levels > 8) &&
            !PlayerProfile.I().HasCurrentVersionBeenRated())
        {
            RateMeButton.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Judges the level and updates progress once per end screen. The CalcDone check turns later
    /// calls into no-ops, because ShowEndScreen sets CalcDone only after calling this.
    /// </summary>
    public void Calculate()
    {
        if (CalcDone)
            return;

        bool shouldplayspec = false;

        NextLevelLoaded = false;

        // The share buttons stay hidden until ShowStars decides to offer them.
        TwitterButton.SetActiveRecursively(false);
        FacebookButton.SetActiveRecursively(false);
        RateMeButton.SetActiveRecursively(false);

        MiniMissionManager.CallLevelEnd();

        // This pass rule is used throughout: aliens caught must be at least the level minimum. A
        // failure hides the next-level button unless the unlock check below finds the next level
        // already open.
        if ((TheGame.I().Aliens >= WorldManager.CurrentLevel.MinAliens))
        {
            MissionTitel1.text = "MISSION " + WorldManager.CurrentLevel.LevelNumber;
            MissionTitel2.text = "SUCCESSFUL";
            MissionTitel1.color = new Color(1.0f, 0.8235294f, 0.0f);
            MissionTitel2.color = new Color(1.0f, 0.8235294f, 0.0f);
            NextLevel.gameObject.active = true;
            NextLevelLabel.SetActive(true);
        }
        else
        {
            MissionTitel1.text = "MISSION " + WorldManager.CurrentLevel.LevelNumber;
            MissionTitel2.text = "FAILED";
            MissionTitel1.color = new Color(0.94117647f, 0.22352941f, 0.12549020f);
            MissionTitel2.color = new Color(0.94117647f, 0.22352941f, 0.12549020f);
            NextLevel.gameObject.active = false;
            NextLevelLabel.SetActive(false);
            // The first Forest level gets a fixed failure line. Elsewhere, a failure line plays on
            // about half of the ends, since Random.Range(0, 100) yields 0 to 99.
            if (WorldManager.CurrentLevel.LevelNumber == 1 &&
                WorldManager.CurrentWorld.WorldName == "Forest")
                TextManager.PlayVO("LC_SHIP_LEVEL_FAIL_FIRST_TIME");
            else
            {
               if (Random.Range(0, 100) < 50)
               {
                TextManager.PlayVO_LF();
                shouldplayspec = true;
               }
            }
        }

        // A failed level can still offer Next when an earlier run already unlocked the following
        // level.
        if (PlayerProfile.I().IsLevelUnlocked(WorldManager.CurrentWorld.WorldName,
                                              WorldManager.CurrentLevel.LevelNumber + 1) == true)
        {
            NextLevel.gameObject.active = true;
            NextLevelLabel.SetActive(true);
        }

        // The stars are counted once here and passed to ShowStars.
        int StarTotal = TheGame.I().ScoreGetStars();

        CurrentSubScreen.InvadersCredit.text = (string.Empty + TheGame.I().CreditLevelScore);

        // The stars start hidden; ShowStars reveals them one at a time.
        CurrentSubScreen.Star1.gameObject.SetActiveRecursively(false);
        CurrentSubScreen.Star2.gameObject.SetActiveRecursively(false);
        CurrentSubScreen.Star3.gameObject.SetActiveRecursively(false);
        // ShowEndScreen took LevelPlayTime before the timer is stopped here.
        PlayerProfile.I().AddTotalTimePlayed(TheGame.I().LevelPlayTime);
        TheGame.I().LevelTimer.Stop();

        PlayerProfile.I().AddTotalAliensCaught(TheGame.I().Aliens);

        GameCenterManager.I().CheckForLevelEndAchievements();

        // A null result means the profile unlocked no world.
        string new_world = PlayerProfile.I().UnlockWorldsIfNeeded();
        if (new_world != null)
        {
            NewPlanetUnlocked = true;
            UnlockedPlanetName = new_world;
        }

        // Level 15 ends a world. Passing it marks the planet finished, records whether all the
        // world's mini missions are done (which picks the story), and tries to unlock the next
        // world. Lava's level 15 also sets LastLevelLastPlanet, which sends OnLoadNextLevel to the
        // main menu.
        if ((TheGame.I().Aliens >= WorldManager.CurrentLevel.MinAliens))
        {
            if (WorldManager.CurrentLevel.LevelNumber == 15)
            {
                if (WorldManager.CurrentWorld.WorldName == "Lava")
                {
                    PlanetFinished = true;
                    LastLevelLastPlanet = true;
                }
                else
                {
                    PlanetFinished = true;
                }

                CompletedAllChallenges = MiniMissionManager.HasCompletedMiniMissionsForWorld(WorldManager.CurrentWorld.WorldName);

                CompletedWorld = WorldManager.CurrentWorld.WorldName;

                // Unlike UnlockWorldsIfNeeded, this call reports that nothing was unlocked with an
                // empty string, not null.
                string new_world_unlocked = WorldManager.UnlockNextWorld(WorldManager.CurrentWorld.WorldName);
                if (new_world_unlocked != string.Empty)
                {
                    NextLevel.gameObject.active = true;
                    NewPlanetUnlocked = true;
                    UnlockedPlanetName = new_world_unlocked;
                }

                // Once all three listed worlds are complete, the game-finished story replaces the
                // planet-unlock story and the half-way report.
                if( WorldManager.HasGameBeenCompleted(new string[]{"Forest", "Ice", "Lava"}) )
                {
                    GameFinished = true;
                    LastLevelLastPlanet = true;
                    HalfWayUnlocked = false;
                    NewPlanetUnlocked = false;
                }
            }
            else
            {
                // Reaching level 9 flags the half-way report that OnLoadNextLevel plays before the
                // next level starts.
                int new_level = WorldManager.UnlockNextLevel();
                HalfWayUnlocked = false;

                if (new_level == 9)
                {
                    HalfWayUnlocked = true;
                }
            }

            // The reward is paid only while the profile reports it unpaid for this level. It is
            // marked paid right after the animation starts, so a later replay of the level does
            // not pay again.
            if (PlayerProfile.I().HasLevelRewardMoneyBeenRewarded(WorldManager.CurrentWorld.WorldName,
                WorldManager.CurrentLevel.LevelNumber) == false)
            {
                // StartCoroutine runs ShowCompletionBonus up to its first yield immediately.
                // IsCompletitionBonusShown is therefore already true when ShowStars starts below,
                // and ShowStars waits for it.
                StartCoroutine("ShowCompletionBonus");

                PlayerProfile.I().SetRewardLevelMoneyAsRewarded(WorldManager.CurrentWorld.WorldName,
                                                                WorldManager.CurrentLevel.LevelNumber);
            }
        }

        int SubScore = (int)TheGame.I().Score;
        CurrentSubScreen.LevelScore.text = string.Empty + SubScore;

        if (shouldplayspec == true)
           base.StartCoroutine("ShowStars", StarTotal);
        else
            base.StartCoroutine("ShowStars", StarTotal);
    }

    /// <summary>
    /// Grows the bonus label and number from zero to their saved scales, adds the level's money
    /// reward to CreditLevelScore, then holds for 0.95 s. Because t steps 5 per second, the loop
    /// ends after about 0.21 s; t1 steps 7 per second, so the number reaches full size first. The
    /// exact scales are restored after the loop.
    /// </summary>
    private IEnumerator ShowCompletionBonus()
    {
        IsCompletitionBonusShown = true;
        CompletitionBonusNumber.gameObject.SetActiveRecursively(true);
        CompletitionBonusLabel.gameObject.SetActiveRecursively(true);

        Vector3 local_scale_label = CompletitionBonusLabel.gameObject.transform.localScale;
        Vector3 local_scale_amount = CompletitionBonusNumber.gameObject.transform.localScale;
        CompletitionBonusLabel.gameObject.transform.localScale = Vector3.zero;
        CompletitionBonusNumber.gameObject.transform.localScale = Vector3.zero;
        CompletitionBonusNumber.text = string.Empty + WorldManager.CurrentLevel.MoneyReward;

        float t = 0;
        float t1 = 0;

        while (t <= 1.05f)
        {
            CompletitionBonusLabel.gameObject.transform.localScale = MathS.Vector3Lerp(Vector3.zero, local_scale_label, t);
            t += Time.deltaTime * 5;

            CompletitionBonusNumber.gameObject.transform.localScale = MathS.Vector3Lerp(Vector3.zero, local_scale_amount, t1);
            t1 += Time.deltaTime * 7;

            yield return null;
        }

        CompletitionBonusLabel.gameObject.transform.localScale = local_scale_label;
        CompletitionBonusNumber.gameObject.transform.localScale = local_scale_amount;

        // This is added before ShowStars reads original_score, so the star bonuses build on top of
        // the reward.
        TheGame.I().CreditLevelScore += WorldManager.CurrentLevel.MoneyReward;
        CurrentSubScreen.InvadersCredit.text = (string.Empty + TheGame.I().CreditLevelScore);

        yield return new WaitForSeconds(0.95f);

        // On the failure sub-screen the bonus is hidden again here; on success, ShowStars hides it
        // before building the share texts.
        if( RequestedScreenType != EndScreenTypes.ES_SUCCESS )
        {
            CompletitionBonusNumber.gameObject.SetActiveRecursively(false);
            CompletitionBonusLabel.gameObject.SetActiveRecursively(false);
        }

         IsCompletitionBonusShown = false;
    }

    /// <summary>
    /// Draws a tip number from 1 to 36, redrawing while it equals the last tip or 35, then reads
    /// the text under ten times that number; a draw of 7 reads GAME_TIP_70. A text that starts with
    /// [ERROR] falls back to GAME_TIP_10.
    /// </summary>
    public string GetTip()
    {
        int tip = Random.Range(1, MAX_TIPS + 1);

        while ((tip == TIP_LAST_TIP_USED) ||
               (tip == TIP_IOS_ICLOUD))
        {
            tip = Random.Range(1, MAX_TIPS + 1);
        }

        TIP_LAST_TIP_USED = tip;

        tip *= 10;

        string thetip = TextManager.GetText("GAME_TIP_" + tip);

        if (thetip.StartsWith("[ERROR]"))
            return (TextManager.GetText("GAME_TIP_10"));
        return (thetip);
    }

    /// <summary>
    /// Entry point for the end of a level. A null ScreenComponents entry, or CalcDone still set
    /// from an earlier call, skips everything after PreInit. Init and Calculate must run in this
    /// order after CurrentSubScreen is set, and CalcDone is raised only after Calculate so that
    /// Calculate's own guard lets it run.
    /// </summary>
    public void ShowEndScreen(EndScreenTypes screen_type = EndScreenTypes.ES_SUCCESS)
    {
        // The play time is taken here, before Calculate stops the level timer.
        TheGame.I().LevelPlayTime = TheGame.I().LevelTimer.Difference();

        TutorialManager.I().StopTutorials();
        PreInit();

        RequestedScreenType = screen_type;
        CurrentSubScreen = ScreenComponents[(int)screen_type];

        if ((CurrentSubScreen != null) && (CalcDone == false))
        {
            EndScreenPanel.gameObject.SetActiveRecursively(true);

            // The failure sub-screen's Splat texture gets the material that matches the player's
            // avatar: one for the school girl, the other for every other character type.
            if (screen_type != EndScreenTypes.ES_SUCCESS)
            {
                ScreenComponents[(int)EndScreenTypes.ES_SUCCESS].gameObject.SetActiveRecursively(false);

                Transform t =
                    ScreenComponents[(int)EndScreenTypes.ES_FAILURE].gameObject.transform.FindChild("Splat");
                if (t != null)
                {
                    if (PlayerProfile.I().GetPlayerCharacterType() == AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL)
                        t.gameObject.GetComponent<UITexture>().material = GirlFailureScreen;
                    else
                        t.gameObject.GetComponent<UITexture>().material = RockaDudeFailureScreen;
                }
            }

            // Only the chosen sub-screen stays active.
            if (screen_type != EndScreenTypes.ES_FAILURE)
            {
                ScreenComponents[(int)EndScreenTypes.ES_FAILURE].gameObject.SetActiveRecursively(false);
            }

            Init();
            Calculate();

            // The main game GUI is turned off while the end screen shows.
            MainGUIManager.I().Activate(false);

            CalcDone = true;

            IXTADORButtonMessage.NewScreen();
        }
    }

    /// <summary>
    /// Clearing CalcDone lets the next ShowEndScreen run, and it stops the shop bursts and Escape
    /// handling in Update.
    /// </summary>
    public void HideEndScreen()
    {
        CalcDone = false;
        if (EndScreenPanel != null)
            EndScreenPanel.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Goes to the main menu once all results are shown, and only on the first press. A pending
    /// planet-finished story plays first, then a game-finished story; each clears its own flag,
    /// resets ClickedMainLevel and calls back here, so the menu is reached after both have run.
    /// </summary>
    public void LEGoToMainMenu()
    {
        if ((AllDisplayed == true) &&
            (ClickedMainLevel == false))
        {
            GameObject o = GameObject.Find("TipTitle");
            if (o != null)
            {
                UILabel label = o.GetComponent<UILabel>();

                if (label != null)
                {
                    label.text = "PLEASE WAIT...";
                }
            }

            TipsLabel.text = "LOADING...";

            ClickedMainLevel = true;

            // Tells the title screen which planet's menu to open.
            TheGame.GoToPlanetMenu = WorldManager.CurrentWorld.WorldName;
            VOUI.instance.CancelVO();

            if (CallShowPlanetsFinished(1) == true)
                return;

            if (CallGameFinished(1) == true)
                return;

            LevelManager.I().ClearLevel();

            GoBackToMainMenuScreen();
        }
    }

    /// <summary>
    /// Acts only when the title screen exists: it removes the level, restarts the menu music and
    /// refreshes the mission selection.
    /// </summary>
    public void GoBackToMainMenuScreen()
    {
        if (TitleScreenMenu.I() != null)
        {
            DisableGameLevel();

            AudioManager.I().PlayMenuMusic();

            TitleScreenMenu.I().ActivateTitleScreen(true);
            TitleScreenMenu.I().EnableMissionSelection(true);
            TitleScreenMenu.I().RefreshMenues();
        }
    }

    /// <summary>
    /// Moves AudioManager out of the level root before destroying that root, so the audio object
    /// survives. Level sounds are stopped first, and the destroy is delayed by 0.1 s.
    /// </summary>
    public void DisableGameLevel()
    {
        GameObject o = GameObject.Find("TheLevel");
        if (o != null)
        {
            GameObject o1 = GameObject.Find("AudioManager");
            if (o1 != null)
            {
                o1.transform.parent = null;
                o1.transform.position = Vector3.zero;
            }

            AudioManager.I().StopAmbienceMusic();
            AudioManager.I().StopGeneralSoundEvent();
            AudioManager.I().StopRandom();
            AudioManager.I().StopBackgroundClip();

            Destroy(o, 0.1f);

            Resources.UnloadUnusedAssets(); // destroys unused assets...
            System.GC.Collect(); // clears up a little space...
        }
    }

    /// <summary>
    /// Loads the GameTitle scene asynchronously and ends when the load completes.
    /// </summary>
    private IEnumerator InternalLoadMainLevel()
    {

        AsyncOperation async = Application.LoadLevelAsync("GameTitle");
        yield return async;
    }

    /// <summary>
    /// Waits for the completion bonus, plays a voice line for the star count, works out the money
    /// for newly earned stars and reveals the stars with staggered bolts and sounds. It then saves
    /// and reports the result, plays any planet-unlock story, builds the share texts and sets
    /// AllDisplayed last.
    /// </summary>
    private IEnumerator ShowStars(int stars)
    {
        while( IsCompletitionBonusShown == true )
        {
            yield return null;   
        }

        // The first Forest level gets a fixed completion line; otherwise 0 to 3 stars pick a line,
        // and any other count plays none.
        if ((TheGame.I().Aliens >= WorldManager.CurrentLevel.MinAliens))
        {
            if (WorldManager.CurrentLevel.LevelNumber == 1 &&
                WorldManager.CurrentWorld.WorldName == "Forest")
                TextManager.PlayVO("LEVEL_COMPLETION_FIRST_10");
            else
            {
                switch (stars)
                {
                    case 0:
                        TextManager.PlayVO_LC0();
                        break;
                    case 1:
                        TextManager.PlayVO_LC1();
                        break;

                    case 2:
                        TextManager.PlayVO_LC2();
                        break;

                    case 3:
                        TextManager.PlayVO_LC3();
                        break;
                }
            }
        }

        // The stars stored for this level before this run; only stars above this count earn a
        // bonus.
        int previous_stars = WorldManager.CurrentLevel.CurrentPlayerStars;
        int original_score = TheGame.I().CreditLevelScore;

        int star_bonus = 0;

        int display_star_bonus1 = 0;
        int display_star_bonus2 = 0;
        int display_star_bonus3 = 0;

        // A bonus is paid for each star tier reached for the first time: 200 for the first, 500
        // for the second, 1000 for the third. For example, 3 stars with 1 stored gives a
        // difference of 2 and previous 1, so 500 and 1000 are shown on stars 2 and 3. Equal or
        // fewer stars than stored pay nothing.
        if (stars > 0)
        {
            if (stars - previous_stars == 0)
            {
                star_bonus = 0;
            }
            else if (stars - previous_stars == 1)
            {
                if (previous_stars == 0)
                {
                    star_bonus = 200;
                    display_star_bonus1 = 200;
                }
                else if (previous_stars == 1)
                {
                    star_bonus = 500;
                    display_star_bonus2 = 500;
                }
                else if (previous_stars == 2)
                {
                    star_bonus = 1000;
                    display_star_bonus3 = 1000;
                }
            }
            else if (stars - previous_stars == 2)
            {
                if (previous_stars == 0)
                {
                    star_bonus = 200 + 500;
                    display_star_bonus1 = 200;
                    display_star_bonus2 = 500;
                }
                else if (previous_stars == 1)
                {
                    star_bonus = 500 + 1000;
                    display_star_bonus2 = 500;
                    display_star_bonus3 = 1000;
                }
            }
            else if (stars - previous_stars == 3)
            {
                star_bonus = 200 + 500 + 1000;
                display_star_bonus1 = 200;
                display_star_bonus2 = 500;
                display_star_bonus3 = 1000;
            }
        }

        // Resets the credit to its value before the star bonuses; it is then raised as each star
        // is revealed, so the total grows with the animation.
        TheGame.I().CreditLevelScore = original_score;

        // For each star: the bolt effect plays, 0.1 s later the star appears in the highlight
        // color with its sound and any new bonus floats up, and then a 0.25 s gap follows.
        if (stars >= 1)
        {
            yield return new WaitForSeconds(0.5f);

            CurrentSubScreen.Bolt1.Play();
            yield return new WaitForSeconds(0.1f);
            CurrentSubScreen.Star1.gameObject.SetActiveRecursively(true);
            CurrentSubScreen.Star1.color = new Color(1.0f, 0.8235294f, 0.0f);
            AudioManager.I().PlayGeneralSoundEvent("STAR_1;ENDSCREEN_STARS");

            if (display_star_bonus1 > 0)
            {
                CurrentSubScreen.FloatMessageManager.DisplayFloatingMessage("" + display_star_bonus1,
                    CurrentSubScreen.Bolt1.transform.position, new Color(1.0f, 0.8235294f, 0.0f, 1.0f),
                    0.0f, 2.5f);
                TheGame.I().CreditLevelScore += display_star_bonus1;
            }
            yield return new WaitForSeconds(0.25f);
        }

        if (stars >= 2)
        {
            CurrentSubScreen.Bolt2.Play();
            yield return new WaitForSeconds(0.1f);
            CurrentSubScreen.Star2.gameObject.SetActiveRecursively(true);
            CurrentSubScreen.Star2.color = new Color(1.0f, 0.8235294f, 0.0f);
            AudioManager.I().PlayGeneralSoundEvent("STAR_2;ENDSCREEN_STARS");

            if (display_star_bonus2 > 0)
            {
                CurrentSubScreen.FloatMessageManager.DisplayFloatingMessage("" + display_star_bonus2,
                    CurrentSubScreen.Bolt2.transform.position, new Color(1.0f, 0.8235294f, 0.0f, 1.0f),
                    0.0f, 2.5f);
                TheGame.I().CreditLevelScore += display_star_bonus2;
            }
            yield return new WaitForSeconds(0.25f);
        }

        if (stars >= 3)
        {
            CurrentSubScreen.Bolt3.Play();
            yield return new WaitForSeconds(0.1f);
            CurrentSubScreen.Star3.gameObject.SetActiveRecursively(true);
            CurrentSubScreen.Star3.color = new Color(1.0f, 0.8235294f, 0.0f);
            AudioManager.I().PlayGeneralSoundEvent("STAR_3;ENDSCREEN_STARS");

            if (display_star_bonus3 > 0)
            {
                CurrentSubScreen.FloatMessageManager.DisplayFloatingMessage("" + display_star_bonus3,
                    CurrentSubScreen.Bolt3.transform.position, new Color(1.0f, 0.8235294f, 0.0f, 1.0f),
                    0.0f, 2.5f);
                TheGame.I().CreditLevelScore += display_star_bonus3;
            }
        }

        // The final credit shown here includes both the completion bonus and the star bonuses.
        CurrentSubScreen.InvadersCredit.text = (string.Empty + TheGame.I().CreditLevelScore);

        PlayerProfile.I().SaveScore(WorldManager.CurrentWorld.WorldName,
                                WorldManager.CurrentLevel.LevelNumber,
                                TheGame.I().GetAlienScoreEntries(),
                                (int)TheGame.I().Score, TheGame.I().ScoreGetStars());

        GameCenterManager.I().SendWorldScore(WorldManager.CurrentWorld.WorldName);

        GameCenterManager.I().SendTotalScore();

        PlayerProfile.I().LoadTotalScore();
        // The whole level credit, both bonuses included, is added to the player's money.
        PlayerProfile.I().EarnMoney(TheGame.I().CreditLevelScore);

        // The solved mini missions are logged as one string joined with "::", and the power-up in
        // slot 2 is logged by name, or as "none".
        string[] solved_challenges_array = MiniMissionManager.LevelSolvedMissions.ToArray();
        string solved_challenges_string = string.Join("::", solved_challenges_array);

        PowerUp pu = PowerUpManager.I().GetPowerUpObject(2);
        string pu_str = "none";
        if( pu != null ) { pu_str = pu.Name; }

        AnalyticsManager.LevelLog(TheGame.I().CreditLevelScore, TheGame.I().LevelTimer.Difference(), solved_challenges_string, TheGame.I().Aliens, pu_str);

        // A planet-unlock story waits for any voice-over to end, then plays and is waited on, so
        // AllDisplayed and the buttons come only after it.
        if (NewPlanetUnlocked == true)
        {
            while (VOUI.instance.IsPlaying() == true)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);

            ShowZubZubNewPlanetUnlocked(UnlockedPlanetName);

            while (StorySystem.instance.Running == true)
            {
                yield return null;
            }

            UnlockedPlanetName = string.Empty;
        }

        // Share texts are built and the share and rate buttons offered only for a passed level on
        // the success sub-screen. Otherwise the texts stay empty from Init and the buttons hidden
        // from Calculate.
        if ((TheGame.I().Aliens >= WorldManager.CurrentLevel.MinAliens) &&
            (RequestedScreenType == EndScreenTypes.ES_SUCCESS))
        {
            CompletitionBonusNumber.gameObject.SetActiveRecursively(false);
            CompletitionBonusLabel.gameObject.SetActiveRecursively(false);

            // Scores use the N0 format, which adds group separators and drops decimals, so 12345
            // becomes 12,345 in an English culture.
            SocialMediaMessage = "I scored " + TheGame.I().Score.ToString("N0") + " pts ";
            FaceBookMediaMessage = "I played \"Catcha Catcha Aliens!\" and scored " + TheGame.I().Score.ToString("N0") + " points ";

            FaceBookMediaMessage += "on level " + WorldManager.CurrentLevel.LevelNumber +
                              " of the " + WorldManager.CurrentWorld.WorldName + " planet";

            // The tweet and the long text mention challenges only when at least one star was
            // earned, with singular wording for exactly one.
            if (stars > 0)
            {
                SocialMediaMessage += "& completed " + stars;
                FaceBookMediaMessage += " with ";
                if (stars == 1)
                {
                    SocialMediaMessage += " challenge ";
                    FaceBookMediaMessage += "1 completed challenge! ";
                }
                else
                {
                    SocialMediaMessage += " challenges ";
                    FaceBookMediaMessage += "" + stars + " completed challenges! ";
                }
            }

            // The tags add the level number and the upper-cased planet name, for example #LEVEL_4
            // #PLANET_ICE.
            SocialMediaMessage += " #LEVEL_" + WorldManager.CurrentLevel.LevelNumber + " #PLANET_" + WorldManager.CurrentWorld.WorldName.ToUpper() + " #CatchaCatchaAliens http://www.game-homepage.example/play";

            FaceBookMediaMessage += " http://www.game-homepage.example/play ";

            // This is the text FacebookPost sends, for example "12,345 points on level 4 of the
            // Ice planet with 2 completed challenges. ".
            FBMediaMessage = "" + TheGame.I().Score.ToString("N0") + " points ";
            FBMediaMessage += "on level " + WorldManager.CurrentLevel.LevelNumber +
                              " of the " + WorldManager.CurrentWorld.WorldName + " planet";

            if (stars == 1)
            {
                FBMediaMessage += " with " + stars + " completed challenge";
            }
            else if (stars > 1)
            {
                FBMediaMessage += " with " + stars + " completed challenges";
            }
            FBMediaMessage += ". ";

            EnableSocialButtons(stars, WorldManager.CurrentLevel.LevelNumber);
        }

        // Cloud preferences are synchronized before the screen counts as fully shown.
        CloudPrefs.synchronize();
        AllDisplayed = true;
    }

    /// <summary>
    /// Plays one of four half-way lines (Random.Range(0, 4) picks an index from 0 to 3) and waits
    /// for the story to finish. It then restarts on the level OnLoadNextLevel already selected and
    /// hides this screen.
    /// </summary>
    public IEnumerator ShowHalfWayReport()
    {
        string[] half_time = { 
                                 "HALF_WAY_10",
                                 "HALF_WAY_20",
                                 "HALF_WAY_30",
                                 "HALF_WAY_40"
                             };

        string[] half_time_to_use = {    
                                        half_time[UnityEngine.Random.Range(0, half_time.Length)]
                                    };

        StorySystem.instance.CallStandardScene("BOSS", half_time_to_use);

        while (StorySystem.instance.Running == true)
        {
            yield return null;
        }

        HalfWayUnlocked = false;
        TheGameBehaviour.I().RestartLevel();
        LevelEndScreen.I().HideEndScreen();
    }

    /// <summary>
    /// The story key is PLANET_UNLOCKED_ followed by the upper-cased planet name, for example
    /// PLANET_UNLOCKED_ICE for Ice.
    /// </summary>
    public void ShowZubZubNewPlanetUnlocked(string planet_name)
    {
        StorySystem.instance.CallStandardScene("BOSS", 
                                        new string[]{
                                                    "PLANET_UNLOCKED_" +
                                                    planet_name.ToUpper() });
    }

    /// <summary>
    /// Returns false when no world was just finished, so the caller carries on. Otherwise it starts
    /// ShowPlanetFinished with the caller's mode and returns true so the caller stops; mode 0 later
    /// continues to the next level, and any other value to the main menu.
    /// </summary>
    public bool CallShowPlanetsFinished(int mode)
    {
        if (CompletedWorld == string.Empty)
            return (false);

        StartCoroutine("ShowPlanetFinished", mode);
        return (true);
    }

    /// <summary>
    /// Follows the same pattern as CallShowPlanetsFinished, keyed on GameFinished.
    /// </summary>
    public bool CallGameFinished(int mode)
    {
        if (GameFinished == false)
            return (false);

        StartCoroutine("ShowGameFinished", mode);
        return (true);
    }

    /// <summary>
    /// Plays all three game-complete lines as one story, then clears GameFinished so the follow-up
    /// call is not caught again, and continues according to mode.
    /// </summary>
    public IEnumerator ShowGameFinished(int mode)
    {
        string[] game_finished = {    
                                        "GAME_COMPLETE_10",
                                        "GAME_COMPLETE_20",
                                        "GAME_COMPLETE_30"
                                 };

        StorySystem.instance.CallStandardScene("BOSS", game_finished);

        while (StorySystem.instance.Running == true)
        {
            yield return null;
        }

        GameFinished = false;

        if (mode == 0)
            OnLoadNextLevel();
        else
        {
            ClickedMainLevel = false;
            LEGoToMainMenu();
        }
    }

    /// <summary>
    /// Chooses the planet story from the finished world and whether all its mini missions were
    /// done; only Forest, Ice, Lava and Ghost have lines. CompletedWorld is emptied after the story
    /// so that the caller, when it re-enters, moves on.
    /// </summary>
    public IEnumerator ShowPlanetFinished(int mode)
    {
        string[] lines_to_call = null;

        string[] forest_lines_normal = {    
                                        "PC_NORMAL_FOREST_10",
                                        "PC_NORMAL_FOREST_20"
                                       };

        string[] forest_lines_complete = {   
                                            "PC_COMPLETE_FOREST_10",
                                            "PC_COMPLETE_FOREST_20"
                                         };

        string[] ice_lines_normal = {  
                                        "PC_NORMAL_ICE_10",
                                        "PC_NORMAL_ICE_20",
                                        "PC_NORMAL_ICE_30"
                                    };

        string[] ice_lines_complete = {  
                                        "PC_COMPLETE_ICE_10",
                                        "PC_COMPLETE_ICE_20"
                                    };

        string[] lava_lines_normal = {     
                                        "PC_NORMAL_LAVA_10",
                                        "PC_NORMAL_LAVA_20"
                                     };

        string[] lava_lines_complete = {     
                                        "PC_COMPLETE_LAVA_10",
                                        "PC_COMPLETE_LAVA_20"
                                       };

        string[] ghost_lines_normal = {     
                                        "PC_NORMAL_GHOST_10",
                                        "PC_NORMAL_GHOST_20"
                                      };

        string[] ghost_lines_complete = {     
                                        "PC_COMPLETE_GHOST_10"
                                        };

        if (CompletedWorld == "Forest")
        {
            if (CompletedAllChallenges == true)
            {
                lines_to_call = forest_lines_complete;
            }
            else
            {
                lines_to_call = forest_lines_normal;
            }
        }
        else if (CompletedWorld == "Ice")
        {
            if (CompletedAllChallenges == true)
            {
                lines_to_call = ice_lines_complete;
            }
            else
            {
                lines_to_call = ice_lines_normal;
            }
        }
        else if (CompletedWorld == "Lava")
        {
            if (CompletedAllChallenges == true)
            {
                lines_to_call = lava_lines_complete;
            }
            else
            {
                lines_to_call = lava_lines_normal;
            }
        }
        else if (CompletedWorld == "Ghost")
        {
            if (CompletedAllChallenges == true)
            {
                lines_to_call = ghost_lines_complete;
            }
            else
            {
                lines_to_call = ghost_lines_normal;
            }
        }

        StorySystem.instance.CallStandardScene("BOSS", lines_to_call);

        while (StorySystem.instance.Running == true)
        {
            yield return null;
        }

        CompletedWorld = string.Empty;

        if (mode == 0)
            OnLoadNextLevel();
        else
        {
            ClickedMainLevel = false;
            LEGoToMainMenu();
        }
    }

    /// <summary>
    /// Continues from the end screen once everything is shown. A pending planet story, then a game
    /// story, runs first and calls back here with mode 0. After the last level of the last planet
    /// it goes to the main menu instead; otherwise the level is advanced once, guarded by
    /// NextLevelLoaded, and restarted.
    /// </summary>
    public void OnLoadNextLevel()
    {

        if (AllDisplayed == false)
            return;

        VOUI.instance.CancelVO();

        if (CallShowPlanetsFinished(0) == true)
            return;

        if (CallGameFinished(0) == true)
            return;

        if (LastLevelLastPlanet == true)
        {
            LEGoToMainMenu();
            return;
        }

        // For the half-way report, the next level is selected here and the restart happens in
        // ShowHalfWayReport. Levels is zero-based, so after level 8 the next level, 9, is element
        // 8.
        if (HalfWayUnlocked == true)
        {
            if (NextLevelLoaded == false)
            {
                
                int next_level = WorldManager.CurrentLevel.LevelNumber + 1;

                WorldManager.CurrentLevel = WorldManager.CurrentWorld.Levels[next_level - 1];
                NextLevelLoaded = true;
            }

            StartCoroutine("ShowHalfWayReport");
        }
        else
        {
            if (NextLevelLoaded == false)
            {
                NextLevelLoaded = true;
                WorldManager.LoadNextLevel();
            }
            TheGameBehaviour.I().RestartLevel();
            LevelEndScreen.I().HideEndScreen();
        }
    }

    /// <summary>
    /// Opens the shop only after all results are shown.
    /// </summary>
    public void OnClickShopEndScreen()
    {
        if (AllDisplayed == false)
            return;

        TheGameBehaviour.I().GoToShop();
    }

    /// <summary>
    /// Replays the level: the current level is left unchanged before RestartLevel, and the end
    /// screen is hidden.
    /// </summary>
    public void OnClickReplay()
    {

        if (AllDisplayed == false)
            return;

        VOUI.instance.CancelVO();

        UILabel label = GetComponent<UILabel>();

        TheGameBehaviour.I().RestartLevel();
        LevelEndScreen.I().HideEndScreen();
    }

    /// <summary>
    /// Subscribes the Facebook, Twitter and prompt callbacks that continue the social flows;
    /// OnDisable removes the same six handlers.
    /// </summary>
    private void OnEnable()
    {
        FacebookManager.sessionOpenedEvent += FBSessionOpened;
        FacebookManager.reauthorizationSucceededEvent += FBReAuthSuccess;

        TwitterAndroidManager.loginDidSucceedEvent += HandleTwitterAndroidManagerloginDidSucceedEvent;

        TwitterAndroidManager.twitterInitializedEvent += TwitterInitEvent;
        TwitterAndroidManager.requestSucceededEvent += HandleTwitterRequestSucceed; ;

        EtceteraAndroidManager.promptFinishedWithTextEvent += TwitterPromptReceived;
    }

    private void HandleTwitterAndroidManagerloginDidSucceedEvent(string obj)
    {
        TwitterLoginSuccess();
    }

    /// <summary>
    /// A posted tweet is recognized by a Hashtable response that contains id_str; any other
    /// response shows nothing.
    /// </summary>
    private void HandleTwitterRequestSucceed(object response_object)
    {
        if (response_object.GetType() == typeof(System.Collections.Hashtable))
        {
            System.Collections.Hashtable response = (System.Collections.Hashtable)response_object;
            if (response.ContainsKey("id_str"))
            {
                EtceteraAndroid.showAlert("Tweet","Tweet successfully posted!","Great!");
            }
        }
    }

    private void OnDisable()
    {
        // Remove all listeners
        FacebookManager.sessionOpenedEvent -= FBSessionOpened;
        FacebookManager.reauthorizationSucceededEvent -= FBReAuthSuccess;

        TwitterAndroidManager.loginDidSucceedEvent -= HandleTwitterAndroidManagerloginDidSucceedEvent;

        EtceteraAndroidManager.promptFinishedWithTextEvent -= TwitterPromptReceived;

        TwitterAndroidManager.twitterInitializedEvent -= TwitterInitEvent;
        TwitterAndroidManager.requestSucceededEvent -= HandleTwitterRequestSucceed; ;
    }

    /// <summary>
    /// Posts at once when the session is valid; otherwise it initializes and logs in, and
    /// FBSessionOpened posts once the session opens.
    /// </summary>
    void FacebookPostStart()
    {
        if (FacebookAndroid.isSessionValid())
        {
            FacebookPost();
        }
        else
        {
            FacebookAndroid.init();
            FacebookAndroid.login();
        }
    }

    /// <summary>
    /// Opens the plugin's feed dialog with FBMediaMessage as the description. The picture name ends
    /// with the numeric avatar type, so each character type gets its own image.
    /// </summary>
    void FacebookPost()
    {
        var parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("auto_publish", "false");
        parameters.Add("description", FBMediaMessage);
        parameters.Add("link", "http://www.game-homepage.example/play");
        parameters.Add("caption", "Look at my \"Catcha Catcha Aliens!\" score!");
        parameters.Add("picture", "http://www.studio-images.example/CCAFBPostImage" + (int)PlayerProfile.I().GetPlayerCharacterType() + ".png");
        parameters.Add("name", "Catcha Catcha Aliens!");
        FacebookAndroid.showDialog("stream.publish", parameters);
    }

    public void FBSessionOpened()
    {
        FacebookPost();
    }

    public void FBReAuthSuccess()
    {
        FacebookPost();
    }

    void TwitterPost()
    {
        TwitterAndroid.postUpdate(SocialMediaMessage);
    }

    /// <summary>
    /// Asks first: the prompt is prefilled with SocialMediaMessage, and the text the player
    /// confirms comes back through TwitterPromptReceived.
    /// </summary>
    void TwitterPostStart()
    {
        EtceteraAndroid.showAlertPrompt("Tweet", "Want to tweet your progress?",
                    string.Empty, SocialMediaMessage, "Yes, tweet!", "No!");
    }

    /// <summary>
    /// The confirmed text replaces SocialMediaMessage. When the player is not logged in, init leads
    /// to TwitterInitEvent, which opens the login dialog, and a successful login posts through
    /// TwitterLoginSuccess.
    /// </summary>
    void TwitterPromptReceived(string twitter_message)
    {
        SocialMediaMessage = twitter_message;

        if (TwitterAndroid.isLoggedIn() == true)
        {
            TwitterPost();
        }
        else
        {
            TwitterAndroid.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
        }
    }

    void TwitterLoginSuccess()
    {
        TwitterPost();
    }

    void TwitterInitEvent()
    {
       TwitterAndroid.showLoginDialog();
    }
}
