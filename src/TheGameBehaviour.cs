/*
 * Drives the running level. Init resets TheGame, and each frame TheGame.GameState is watched so
 * the death sequence runs once. Alien catches are scored with floating messages and multiplier
 * feedback. Pause, resume, level end, scene changes and the additive shop load are handled here
 * too. Pausing sets Time.timeScale to 0 and enables the camera's grayscale effect, while resuming
 * and leaving the level set it back to 1. Most methods read and write other singletons such as
 * TheGame, LevelManager, GUIScript and PlayerProfile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TheGameBehaviour : MonoBehaviour {

    private QuickTimer ScoreTimer;
    public QuickTimer MultiplierTimer;

    public Transform CoinDespawn;
    public Transform BatteryDespawn;

    private Color CurrentScoreColor = Color.white;

    private bool DeathDone = false;
    private bool KillPlayer = false;

    private static bool IsLoadingLevel = false;
    private static AsyncOperation LevelLoadAsyncStatus = null;

    public static TheGameBehaviour GameBehaviourInstance;

    /// <summary>
    /// Creates a bare GameObject carrying this component when none is registered; Init, run from
    /// Start, also registers a scene-placed instance.
    /// </summary>
    public static TheGameBehaviour I() {
        if (GameBehaviourInstance == null) {
            GameObject the_game_behavior_go = new GameObject();
            the_game_behavior_go.name = "GameBehaviour";
            GameBehaviourInstance = the_game_behavior_go.AddComponent<TheGameBehaviour>();
        }
        return GameBehaviourInstance;
    }

    // Use this for initialization
    void Start() {
        this.Init();
    }

    /// <summary>
    /// Clears both death guards and resets TheGame, so a new level starts in STATE_NONE with white
    /// score text.
    /// </summary>
    public void Init() {

        this.ScoreTimer = new QuickTimer();

        this.MultiplierTimer = new QuickTimer();

        GameBehaviourInstance = this;

        DeathDone = false;
        KillPlayer = false;

        TheGame.GameState = TheGame.eGameState.STATE_NONE;

        TheGame.I().Reset();

        this.CurrentScoreColor = Color.white;
    }

    /// <summary>
    /// Starts an analytics session each time this component awakes.
    /// </summary>
    void Awake() {

        this.useGUILayout = false;

        AnalyticsManager.StartSession();
    }

    // Update is called once per frame
    void LateUpdate() {
        // Mini missions get a per-frame update while playing and during the death sequence, but
        // not while paused.
        switch (TheGame.GameState) {
            case TheGame.eGameState.STATE_PLAY:
            case TheGame.eGameState.STATE_DEATH:
                MiniMissionManager.EventFrameUpdate();
                break;
        }
    }

    void Update() {

        switch (TheGame.GameState) {
            case TheGame.eGameState.STATE_DEATH:

                // KillPlayer stops the death coroutine from starting again on later frames of the
                // same death; only Init clears it.
                if (KillPlayer == false) {

                    this.StartCoroutine("GameDeath");
                    KillPlayer = true;
                }

                break;

            case TheGame.eGameState.STATE_PLAY:

                break;
        }
    }

    /// <summary>
    /// Plays the death, then waits 3 seconds of scaled time before showing the failure screen. The
    /// death counter is raised before the achievement check so this death counts toward the
    /// threshold.
    /// </summary>
    IEnumerator GameDeath() {

        if (DeathDone == false) {

            if (TheGame.GameState == TheGame.eGameState.STATE_DEATH) {

				SFXGlobalPlayer.I().PlaySFXDeath();

                PlayerControl.I().Die();

                yield return new WaitForSeconds(3.0f);

				BlockProperty current_block = (BlockIdentifier.CurrentBlock != null)
					? BlockIdentifier.CurrentBlock.GetComponent<BlockProperty>()
					: null;
				
                int score_to_save = Mathf.RoundToInt(TheGame.I().Score);

                LevelEndScreen.I().ShowEndScreen(LevelEndScreen.EndScreenTypes.ES_FAILURE);

                LevelManager.I().ClearLevel();

                PlayerProfile.I().IncreaseTotalDeaths();

                GameCenterManager.I().CheckForDeathAchievements();

                DeathDone = true;
            }

        }

    }

    /// <summary>
    /// Scores a catch immediately. Enemy catches add their score to CreditLevelScore, clamped at
    /// zero, show a red message and reset the multiplier; for example, a credit of 30 and a score
    /// of -50 gives 0. Other aliens go through AlienCollected, which returns the final score and
    /// whether the multiplier rose.
    /// </summary>
    public void AlienCaughtNow(AlienObject alien_object) {

        bool is_enemy = false;
        int score_value = (int)MiniMissionManager.EventEnemyScore(alien_object, out is_enemy);

        if (is_enemy)
        {
            // Wait a second, it's a tutorial... and we in the tutorial!?!?! No good!
            if (TutorialManager.I() != null && TutorialManager.I().PlayerFinishLevelMode &&
                WorldManager.IsTutorialLevel() > 0 &&
                TutorialManager.I().CaughtIndiginous())
            {
                // In tutorial finish mode, a caught native alien is ignored entirely: no score,
                // message or unlock check.
                return;
            }

            string message = "";

            TheGame.I().CreditLevelScore += score_value;
            if (TheGame.I().CreditLevelScore < 0)
                TheGame.I().CreditLevelScore = 0;

            // Maps the alien's world position to the game camera's viewport, then into the GUI
            // camera's world space, so the message appears over the alien. Zeroing z keeps it on
            // the GUI plane.
            Vector3 floatMsgPos = LevelManager.I().GameCamera.WorldToViewportPoint(alien_object.MeshObject.transform.position);

            floatMsgPos = GUIScript.I().GetGUICamera().ViewportToWorldPoint(floatMsgPos);

            floatMsgPos.z = 0.0f;

            
            UIFloatingMessageManager.I().DisplayFloatingMessage(message + score_value, 
                                                                floatMsgPos, 
                                                                Color.red);

            ResetMultiplier();

        }
        else
        {
            bool multiplayer_upped = TheGame.I().AlienCollected(score_value, out score_value);

            string message = "";

            // The gold colour stays in CurrentScoreColor for later messages until ResetMultiplier
            // sets it back to white.
            if (multiplayer_upped)
            {
                CurrentScoreColor.r = 1.0f;
                CurrentScoreColor.g = 0.8235294f;
                CurrentScoreColor.b = 0.0f;
                CurrentScoreColor.a = 1.0f;

                GUIScript.I().UpdateMultiplier();

                AudioManager.I().PlayGeneralSoundEvent("GAINED;MULTIPLIER");
            }

            GUIScript.I().UpdateMultiplierProgress();

            Vector3 floatMsgPos = LevelManager.I().GameCamera.WorldToViewportPoint(alien_object.MeshObject.transform.position);

            floatMsgPos = GUIScript.I().GetGUICamera().ViewportToWorldPoint(floatMsgPos);

            floatMsgPos.z = 0.0f;

            UIFloatingMessageManager.I().DisplayFloatingMessage(message + score_value, 
                                                                floatMsgPos, 
                                                                CurrentScoreColor);

            SFXGlobalPlayer.I().PlayCatchSuccessClip();

            // Testing equality rather than >= spawns the pickup ship only on the catch that
            // reaches MinAliens, and only if no ship is already active.
            if (TheGame.I().Aliens == WorldManager.CurrentLevel.MinAliens &&
                LevelPickupSpaceshipManager.I().IsSpaceShipActive() == false) {

                LevelPickupSpaceshipManager.I().SpawnShip();
            }
        }

        // NextLevelUnlocked makes the unlock message show only once.
        if (TheGame.I().Aliens >= WorldManager.CurrentLevel.MinAliens &&
            TheGame.I().NextLevelUnlocked == false) {

            TutorialPanel.I().ShowTutorialMessage("NEXT LEVEL\nUNLOCKED!", 2.0f, true, 160.0f, true);

            TheGame.I().NextLevelUnlocked = true;
        }

    }

    /// <summary>
    /// Starts the delayed scoring by name, so a StopCoroutine call with the same name can cancel
    /// it.
    /// </summary>
    public void AlienCaught(AlienObject alien_object) {
        StartCoroutine("AlienCaughtInternal", alien_object);
    }

    /// <summary>
    /// Unlike AlienCaughtNow, this path has no enemy branch, no spaceship or unlock check and no
    /// multiplier sound. It finds the GUI camera from the score display's layer.
    /// </summary>
    IEnumerator AlienCaughtInternal(AlienObject alien_object) {
        yield return new WaitForSeconds(0.26f); // delay so that the flash happens after big alien catch

        int final_score = 0;
        bool multiplayer_upped = TheGame.I().AlienCollected((int)alien_object.ScoreValue, out final_score);
        string message = "";

        if (multiplayer_upped) {
            CurrentScoreColor.r = 1.0f;
            CurrentScoreColor.g = 0.8235294f;
            CurrentScoreColor.b = 0.0f;
            CurrentScoreColor.a = 1.0f;

            GUIScript.I().UpdateMultiplier();
        }

        GUIScript.I().UpdateMultiplierProgress();

        Vector3 pos = LevelManager.I().GameCamera.WorldToViewportPoint(alien_object.MeshObject.transform.position);

        pos = NGUITools.FindCameraForLayer(GUIScript.I().AlienScoreDisplay.gameObject.layer).ViewportToWorldPoint(pos);

        pos.z = 0.0f;

        UIFloatingMessageManager.I().DisplayFloatingMessage(message + final_score,
                                                            pos,
                                                            CurrentScoreColor);

        SFXGlobalPlayer.I().PlayCatchSuccessClip();
    }

    /// <summary>
    /// Marks the level as loading before resetting TheGame and rebuilding the level.
    /// </summary>
    public void RestartLevel() {

        LevelManager.I().SetLoadingLevel();
        TheGame.I().Reset();
        LevelManager.I().InitLevel();
    }

    /// <summary>
    /// Runs two independent steps. A multiplier above 1 drops to 1, with white text, a GUI reset, a
    /// mission event and a sound. Progress toward the next multiplier is then cleared even when the
    /// multiplier was already 1.
    /// </summary>
    public void ResetMultiplier() {

        if (TheGame.I().Multiplier > 1) {
            TheGame.I().Multiplier = 1;
            TheGame.I().AlienCaughtSinceMultiplier = 0.0f;

            this.CurrentScoreColor.r = 1.0f;
            this.CurrentScoreColor.g = 1.0f;
            this.CurrentScoreColor.b = 1.0f;
            this.CurrentScoreColor.a = 1.0f;

            GUIScript.I().ResetMultiplier();

            MiniMissionManager.EventMultiplierUpdate(); // mainly for streak breaking alien mini mission event

            AudioManager.I().PlayGeneralSoundEvent("RESET;MULTIPLIER");
        }

        if (TheGame.I().AlienCaughtSinceMultiplier > 0.0f) {
            TheGame.I().AlienCaughtSinceMultiplier = 0.0f;
            GUIScript.I().UpdateMultiplierProgress();
        }

    }

    /// <summary>
    /// Returns null when no object has that name or the object has no UILabel.
    /// </summary>
    public UILabel GetLabelFromObject(string object_name) {
        GameObject the_go = GameObject.Find(object_name);
        if (the_go != null) {
            UILabel the_label = the_go.GetComponent<UILabel>();
            return the_label;
        }
        return null;
    }

    /// <summary>
    /// Pausing happens only from STATE_PLAY, but unpausing always sets STATE_PLAY and a time scale
    /// of 1 whatever the current state. Unlike PauseGame and ResumeGame, it does not switch
    /// LevelManager's pause mode.
    /// </summary>
    public void SetIngamePauseMode(bool should_pause) {

        if (should_pause == true) {
            if (TheGame.GameState == TheGame.eGameState.STATE_PLAY) {
                Time.timeScale = 0.0f;

                TheGame.GameState = TheGame.eGameState.STATE_PAUSED;

                GrayscaleEffect the_grayscale_effect = LevelManager.I().GameCamera.GetComponent<GrayscaleEffect>();

                if (the_grayscale_effect != null)
                    the_grayscale_effect.enabled = true;
            }
        }
        else {
            Time.timeScale = 1.0f;

            TheGame.GameState = TheGame.eGameState.STATE_PLAY;

            GrayscaleEffect the_grayscale_effect = LevelManager.I().GameCamera.GetComponent<GrayscaleEffect>();

            if (the_grayscale_effect != null)
                the_grayscale_effect.enabled = false;
        }
    }

    public void PauseGame() {

        if (TheGame.GameState == TheGame.eGameState.STATE_PLAY) {
            Time.timeScale = 0.0f;

            TheGame.GameState = TheGame.eGameState.STATE_PAUSED;

            GrayscaleEffect the_grayscale_effect = LevelManager.I().GameCamera.GetComponent<GrayscaleEffect>();

            if (the_grayscale_effect != null)
                the_grayscale_effect.enabled = true;

            LevelManager.I().PauseMode(true);
        }
    }

    /// <summary>
    /// Time scale is global and outlives the scene, so it is restored before the title scene loads.
    /// </summary>
    public void GoToMainMenu() {

        Time.timeScale = 1.0f;

        Application.LoadLevel("GameTitle");
    }

    /// <summary>
    /// Restores time scale and removes the grayscale effect so a paused state does not carry over
    /// into the success screen.
    /// </summary>
    public void GoToFinishLevel() {
        Time.timeScale = 1.0f;

        GrayscaleEffect the_grayscale_effect = LevelManager.I().GameCamera.GetComponent<GrayscaleEffect>();

        if (the_grayscale_effect != null)
            the_grayscale_effect.enabled = false;

        GUIScript.I().ShowPauseMenu(false);

        LevelEndScreen.I().ShowEndScreen(LevelEndScreen.EndScreenTypes.ES_SUCCESS);

        LevelManager.I().ClearLevel();
    }

    /// <summary>
    /// Unlike GoToFinishLevel, this leaves Time.timeScale and the grayscale effect untouched.
    /// Setting STATE_PAUSED stops the mini-mission frame updates.
    /// </summary>
    public void FinishLevel() {

        TheGame.GameState = TheGame.eGameState.STATE_PAUSED;

        GUIScript.I().ShowPauseMenu(false);

        LevelEndScreen.I().ShowEndScreen(LevelEndScreen.EndScreenTypes.ES_SUCCESS);

        LevelManager.I().ClearLevel();
    }

    public void ResumeGame() {
        Time.timeScale = 1.0f;

        TheGame.GameState = TheGame.eGameState.STATE_PLAY;

        GrayscaleEffect the_grayscale_effect = LevelManager.I().GameCamera.GetComponent<GrayscaleEffect>();

        if (the_grayscale_effect != null)
            the_grayscale_effect.enabled = false;

        LevelManager.I().PauseMode(false);
    }

    /// <summary>
    /// The game pauses only if it is playing, but cloud preferences are synchronized on every pause
    /// event.
    /// </summary>
    public void OnApplicationPause(bool pause) {// Handles the MISSING functionality of pausing when the user switches applications!
        if (pause) {
            this.PauseGame();
            CloudPrefs.synchronize();
        }
    }

    /// <summary>
    /// Declining the gel hides the panel and lets the character die.
    /// </summary>
    public void OnDontUseCloneGel() {
		GUIScript.I ().ShowCloneGelPanel (false);
		CharacterObject.I ().CharacterDies ();
    }

    /// <summary>
    /// Each regen option passes its own argument to UseCloneGel. The panel closes only when that
    /// call returns true, so a use that returns false leaves it open.
    /// </summary>
    public void OnRegenAdvanced(){
        if (CharacterObject.I().UseCloneGel(2))
			GUIScript.I ().ShowCloneGelPanel (false);
    }

    public void OnRegenStandard(){
        if (CharacterObject.I().UseCloneGel(1))
			GUIScript.I ().ShowCloneGelPanel (false);
    }

    public void OnRegenElite(){
        if (CharacterObject.I().UseCloneGel(3))
            GUIScript.I().ShowCloneGelPanel(false);
    }

    /// <summary>
    /// Loads the shop scene additively and waits for it to finish. Only then does it clear the
    /// Loading flag and switch the shop to in-game mode; passing true shows only the in-app
    /// category.
    /// </summary>
    IEnumerator LoadShopInternal(bool show_zhillings) {

        AsyncOperation LevelLoaderAsync = Application.LoadLevelAdditiveAsync("GameShop");

        yield return LevelLoaderAsync;

        ShopItemPanelManager.Loading = false;
        ShopItemPanelManager.I().SetShopModeToIngame();

        if (show_zhillings) {
            ShopItemPanelManager.I().ShowCategoryInAppOnly();
        }
    }

    /// <summary>
    /// The StoreFront lookup and the Loading flag stop a second load from starting while the shop
    /// is open or still loading.
    /// </summary>
    public void GoToShop() {
        if (GameObject.Find("StoreFront") == null && ShopItemPanelManager.Loading == false) {
            ShopItemPanelManager.Loading = true;

            if (ManualSingleton<VOUI>.instance != null) ManualSingleton<VOUI>.instance.CancelVO();

            this.StartCoroutine("LoadShopInternal", false);
        }
    }
    /// <summary>
    /// Unlike GoToShop, this checks only for an existing StoreFront and does not set
    /// ShopItemPanelManager.Loading before starting the load.
    /// </summary>
    public void GoToShopZhillings() {
        if (GameObject.Find("StoreFront") == null) {
            if (ManualSingleton<VOUI>.instance != null) ManualSingleton<VOUI>.instance.CancelVO();
            this.StartCoroutine("LoadShopInternal", true);
        }
    }
}
