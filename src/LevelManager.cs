/*
 * Runs one level from load to play inside a Unity scene. Start removes the title screen and calls
 * InitLevel, which starts InitLevelAsync; that coroutine first launches UpdateIntro and then
 * prepares the level. UpdateIntro waits for object preloading, shows a start prompt and waits for
 * StartLevel to be set elsewhere. It then plays the camera intro and switches the shared
 * TheGame.GameState to STATE_PLAY. While in play, FixedUpdate recomputes the score every physics
 * step, Update toggles pause on Escape, and tutorial coroutines can hold the game paused until the
 * player makes the requested swipe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public GameObject		PlayerPrefab;
    /// <summary>
    /// Its position and rotation are copied onto the object named "LevelCamera" just before the
    /// intro camera animation plays.
    /// </summary>
    public GameObject		IntroCamera;
    /// <summary>
    /// Receives the per-world SetupWorld_ message and the ResetLevel broadcast.
    /// </summary>
    public GameObject		GameManager;
    /// <summary>
    /// Disabled while InitLevelAsync loads. Its start transform is captured in Awake and restored
    /// by SetupLevel, and its "CameraLevelStart" animation drives the intro.
    /// </summary>
    public Camera			GameCamera;
	public Color			CountdownColour;

	// GUII
	public UIPanel			LevelInfo;
	public UIPanel			LevelGUI;
	public GameObject		LevelGUIGameObject;
	public GameObject		TheUIRoot;

	/// <summary>
	/// Cleared by InitLevel and set by UpdateIntro once object preloading has finished.
	/// </summary>
	public bool IsLevelReady = false;

	/// <summary>
	/// UpdateIntro loops until this is true. Nothing in this class sets it to true, so another
	/// component has to.
	/// </summary>
	public bool StartLevel = false;

    private GameObject		PlayerRig;
    /// <summary>
    /// Starting transform of the rig, captured in Awake and written back by SetupLevel on every
    /// run.
    /// </summary>
    private Vector3			PlayerRigBackupPos;
    private Quaternion		PlayerRigBackupRot;

    /// <summary>
    /// Captured once in Awake, then given to PlayerControl and reapplied to the camera by
    /// SetupLevel.
    /// </summary>
    private Vector3			GameCamPos;
    private Quaternion		GameCamRot;

	private GameObject		BackgroundPanel;		// For Loading Level
	private GameObject		LoadingMan;
	/// <summary>
	/// Found by path in Start. It is hidden when play begins and reshown by SetLoadingLevel and
	/// PauseMode.
	/// </summary>
	private GameObject		LoadingInfoPanel;

	/// <summary>
	/// Upper bound applied to the score in tutorial levels; see FixedUpdate.
	/// </summary>
	private const float TUTORIAL_MAX_SCORE= 25000.0f;

    // Instance
    public static LevelManager Instance;

    /// <summary>
    /// Real time before which a second Escape cannot resume. It uses realtimeSinceStartup, so it
    /// keeps counting whatever Time.timeScale is.
    /// </summary>
    private float PauseKeyTimer = 0.0f;
	
	/// <summary>
	/// Phase of the level: NONE while initializing, INTRO once SetupLevel has run, PLAY after the
	/// intro camera finishes.
	/// </summary>
	private enum eLevelState
	{
		LEVEL_NONE,
		LEVEL_INTRO,
		LEVEL_PLAY
	}
	
	private eLevelState LevelState = eLevelState.LEVEL_NONE;

	private void Awake()
	{
		// I() returns this, so any object calling I() before this Awake gets null.
		Instance = this;

		// Needs an object named "PlayerRig" and an assigned GameCamera, or these lines throw.
		PlayerRig = GameObject.Find("PlayerRig");

		PlayerRigBackupPos = PlayerRig.transform.position;
		PlayerRigBackupRot = PlayerRig.transform.rotation;

		GameCamPos = GameCamera.transform.localPosition;
		GameCamRot = GameCamera.transform.rotation;

        PauseKeyTimer = 0.0f;
	}

	public IEnumerator InitLevelAsync()
	{
		float start_time = Time.time;

		// Out of STATE_PLAY, FixedUpdate stops scoring; out of PLAY and PAUSED, Escape does
		// nothing while loading.
		TheGame.GameState = TheGame.eGameState.STATE_NONE;

        // We got into this mode by playing a level again (there's no level suspending)
        TheGameBehaviour.I().Init();

        LevelState = eLevelState.LEVEL_NONE;

        GameCamera.enabled = false;

 		// Keeps UpdateIntro's preload wait loop blocked until this method has finished preparing
 		// the level.
 		ObjectRecycler.IsLoading = true;

		// Unity runs a started coroutine immediately up to its first yield. UpdateIntro therefore
		// does SetupLevel and its recycler checks now, then yields in its wait loop because
		// IsLoading is true.
		StartCoroutine("UpdateIntro");

		LevelGenerator.LevelGeneratorInstance.PrepareLevel();

		// Builds the method name from the world, e.g. world "Ice" sends "SetupWorld_Ice" with the
		// level number. With DontRequireReceiver, no error is raised if nothing handles it.
		GameManager.SendMessage("SetupWorld_" + WorldManager.CurrentWorld.WorldName, WorldManager.CurrentLevel.LevelNumber, SendMessageOptions.DontRequireReceiver);

        WorldManager.CurrentLevel.CurrentPlayerStars = 0;

        WorldManager.CurrentLevel.CurrentPlayerStars = TheGame.I().ScoreGetStars();

        ObjectRecycler.IsLoading = false;

		// Yielding the unload operation resumes this coroutine only after it completes.
		yield return Resources.UnloadUnusedAssets();
		Resources.UnloadUnusedAssets();

        GameCamera.enabled = true;

        yield return null;
	}

	// Loading from scene start is slow to respond...this eliminates the "pop" and flicker of the UI
	public void InitLevel()
	{
		// Both flags are cleared, so a replay waits for a fresh preload and a fresh start
		// confirmation.
		IsLevelReady = false;

		StartLevel = false;
		
		TheGame.GameState = TheGame.eGameState.STATE_NONE;

		StartCoroutine("InitLevelAsync");
	}

	private void Start()
	{
		GameObject title_screen = GameObject.Find("TitleScreen");

        Destroy(title_screen);

        GameObject audio_object = GameObject.Find("AudioManager");

        if (audio_object != null)
        {
            // The audio object is parented to the game camera, so it follows it from here on.
            audio_object.transform.parent = GameCamera.transform;

            audio_object.transform.position = GameCamera.transform.position;
        }

		// Start runs after every Awake, so this is set before InitLevel, and it is needed again in
		// UpdateIntro.
		LoadingInfoPanel = GameObject.Find("LevelLoading/Camera");
		
		InitLevel();
	}
	
	private void FixedUpdate()
	{
		if (TheGame.GameState == TheGame.eGameState.STATE_PLAY)
		{
            // The score is rebuilt from elapsed time each step, not accumulated. Example:
            // Difference() 12.37 gives int 123, times level 2, multiplier 3 and factor 1 gives
            // 738.
            TheGame.I().Score = (int)(TheGame.I().LevelTimer.Difference() * 10.0f) * WorldManager.CurrentLevel.LevelNumber * TheGame.I().GetCurrentMultiplier() * TheGame.I().ScoreFactor;

            // IsTutorialLevel returns the level number for tutorial levels and -1 otherwise, so a
            // positive value means cap the score.
            if (WorldManager.IsTutorialLevel() > 0)
            {
                TheGame.I().Score = Mathf.Min(TheGame.I().Score, TUTORIAL_MAX_SCORE);
            }
		}
	}
	
	private void Update()
	{
        // Escape is ignored while the end screen is active or while a panel named "ResurrectPanel"
        // or "DieEnoughPanel" exists.
        if (Input.GetKeyUp(KeyCode.Escape) && LevelEndScreen.I().EndScreenPanel.gameObject.active == false && GameObject.Find("ResurrectPanel") == null && GameObject.Find("DieEnoughPanel") == null)
		{
            if (TheGame.GameState == TheGame.eGameState.STATE_PLAY)
            {
                TheGameBehaviour.I().PauseGame();

                // Blocks resuming for 0.25 s of real time, so two quick Escape presses don't pause
                // and immediately resume.
                PauseKeyTimer = Time.realtimeSinceStartup + 0.25f;
            }
            else if (TheGame.GameState == TheGame.eGameState.STATE_PAUSED && Time.realtimeSinceStartup > PauseKeyTimer)
            {
                TheGameBehaviour.I().ResumeGame();
            }
		}
	}

	public static LevelManager I()
	{
		return Instance;
	}

    public void StartLevelPlayAction()
    {
        TheGame.GameState = TheGame.eGameState.STATE_PLAY;
    }

    /// <summary>
    /// Runs the whole intro: reset, wait for preload, wait for the player to confirm, camera
    /// animation, then hand over to play. It is started from InitLevelAsync.
    /// </summary>
    private IEnumerator UpdateIntro()
    {
        TheGame.GameState = TheGame.eGameState.STATE_NONE;

        // The label reads LOADING... while waiting and switches to the start prompt once ready.
        // All label steps are skipped if no "LoadingButton" object exists.
        GameObject game_load_button = GameObject.Find("LoadingButton");

        if (game_load_button)
        {
            UILabel my_start_button_label = game_load_button.GetComponent<UILabel>();

            my_start_button_label.text = "LOADING...";

            LoadLevelScreen.I().ButtonX.SetActive(false);
        }

        SetupLevel();

        // The same local offsets are applied again after the short pause and after the camera
        // intro.
        CharacterObject.I().transform.localPosition = new Vector3(0, 0, 0);
        CharacterObject.A().transform.localPosition = new Vector3(0, -0.2064381f, 0);

        LevelState = eLevelState.LEVEL_INTRO;

        MainGUIManager.I().Activate(false);

		if(LevelEndScreen.I() != null)
		{
        	LevelEndScreen.I().HideEndScreen();
		}

        // Start player movement
        AnimationState anim = CharacterObject.A().animation["run"];

        anim.enabled = true;

        anim.weight = 1;

        anim.normalizedTime = 0;

        CharacterObject.A().animation.Sample();

        anim.enabled = false;


     // MODIFICATION FOR RECYCLER-----------------------  
        if (ObjectRecycler.Instance != null)
        {
            if (ObjectRecycler.Instance.NextRecyclerTime == 0)
            {
                ObjectRecycler.Instance.NextRecyclerTime = Time.time + 300.0f;
            }

            if (Time.time > ObjectRecycler.Instance.NextRecyclerTime)
            {
                Debug.Log("--Memory cleanup");

                ObjectRecycler.Instance.CleanUp();

                ObjectRecycler.Instance.InitObjectListPrefab();

                ObjectRecycler.Instance.PreloadAsync();

                ObjectRecycler.Instance.NextRecyclerTime = Time.time + 300.0f;
            }
        }
     // ---------------------------------------------------


        // Wait until preloaded
        while (ObjectRecycler.GetPreloadCount() > 0 || ObjectRecycler.IsLoading)
        {
            yield return null;
        }

        // Show the level stuff (the sprites are behind the objects)
        BackgroundPanel = GameObject.Find("LoadingBackgroundPanel");

        LoadingMan = GameObject.Find("LoadingMan");

        IsLevelReady = true;

        if (game_load_button)
        {
			UILabel my_start_button_label = game_load_button.GetComponent<UILabel>();
			
			my_start_button_label.text = "PRESS   TO START";
            LoadLevelScreen.I().ButtonX.SetActive(true);
        }

        // Holds here, with the start prompt shown, until another component sets StartLevel.
        while (!StartLevel)
        {
           yield return null;
        }

        if (BackgroundPanel != null)
        {
            BackgroundPanel.SetActive(false);

            LoadingMan.SetActiveRecursively(false);
        }

        // Spawning is set up only after the player confirms the start.
        SpawnControl.I().SetupLevelStart(WorldManager.CurrentLevel.StartWithNoAliens);

        if (game_load_button)
        {
            UILabel my_start_button_label = game_load_button.GetComponent<UILabel>();

            my_start_button_label.text = "LOADING...";

            LoadLevelScreen.I().ButtonX.SetActive(false);
        }

        LoadingInfoPanel.SetActive(false);

        MainGUIManager.I().Activate(true);
		
		GameObject.Find("LevelCamera").transform.position = IntroCamera.transform.position;

		GameObject.Find("LevelCamera").transform.rotation = IntroCamera.transform.rotation;

        AudioManager.I().PlayCharacterMusic();

        // Quick pause to load everything
        yield return new WaitForSeconds(0.25f);

        // Turn body to show character in correct rotation when camera turns
        CharacterObject.I().transform.localPosition = new Vector3(0, 0, 0);
        CharacterObject.A().transform.localPosition = new Vector3(0, -0.2064381f, 0);

        PlayerControl.I().GetReady();

        TutorialManager.I().StartTutorial();

        // At speed 0.5 the clip takes twice its authored length.
        GameCamera.animation["CameraLevelStart"].speed = 0.5f;

        GameCamera.animation.Play("CameraLevelStart");

        // The do-while waits at least one frame, then waits until the camera clip stops.
        do
        {
            yield return null;
        }while (GameCamera.animation.isPlaying);

        TutorialManager.I().SetIntroCameraDone();

        CharacterObject.I().transform.localPosition = new Vector3(0, 0, 0);
        CharacterObject.A().transform.localPosition = new Vector3(0, -0.2064381f, 0);

        // From here on, FixedUpdate scores and Escape can pause.
        TheGame.GameState = TheGame.eGameState.STATE_PLAY;

        LevelState = eLevelState.LEVEL_PLAY;

        PlayerControl.I().Run();
		
        // FixedUpdate derives the score from this timer's Difference(), so stopping and resetting
        // it here starts scoring from zero.
        TheGame.I().LevelTimer.Stop();

        TheGame.I().LevelTimer.Reset();
		
		MiniMissionManager.EventPlayerStart();

        AnalyticsManager.LevelLogStart();
        PlayerProfile.I().IncTotalAmountsPlayed(); // for GC achiements

        GameCenterManager.I().CheckForBeforeLevelStartAchievements();

        yield break;
    }


	public void IntroMonstersStartRunning()
	{
        // Neither FixedUpdate nor Update acts in PREROLL: no scoring, and Escape is ignored.
        TheGame.GameState = TheGame.eGameState.STATE_PREROLL;
	}

    public void IntroSetGamePanels()
    {
    }


    public void ClearLevel()
    {
        LevelGenerator.I().Reset();

        AlienManager.I().ResetLevel();
    }
    
    /// <summary>
    /// Puts the camera, score credit, generator and player rig back to their level-start state,
    /// then broadcasts ResetLevel to every object under GameManager and PlayerRig. UpdateIntro
    /// calls it before each intro.
    /// </summary>
    public void SetupLevel()
    {
        PlayerControl.I().CurrentCameraPos = GameCamPos;
        PlayerControl.I().CurrentCameraRotation = GameCamRot;

        GameCamera.transform.localPosition = GameCamPos;
        GameCamera.transform.localRotation = GameCamRot;

        MiniMissionManager.CallLevelStart();

        TheGame.I().CreditLevelScore = 0;

        LevelGenerator.I().Reset();

        PlayerRig.transform.position = PlayerRigBackupPos;
        PlayerRig.transform.rotation = PlayerRigBackupRot;

        GameManager.BroadcastMessage("ResetLevel", SendMessageOptions.DontRequireReceiver);

        // Clears a couple of objects and sets the UI points to 0
        PlayerRig.BroadcastMessage("ResetLevel", SendMessageOptions.DontRequireReceiver);
		
		CharacterObject.A().transform.rotation = Quaternion.identity;

		PowerUpManager.I().LevelInitPowerUps();
    }

    public void SetLoadingLevel()
    {
        // Shows the loading panel and sets up the load screen with false, where pause mode passes
        // true.
        LoadingInfoPanel.SetActiveRecursively(true);
        LoadLevelScreen.I().SetupPanel(false);	
    }

    public void PauseMode(bool do_pause)
    {
        // Pausing reuses the loading panel as the pause screen but hides its avatar and loading
        // background.
        if (do_pause)
        {
            GUIScript.I().ShowInGamePanel(false);

		    LoadingInfoPanel.SetActive(true);
            LoadLevelScreen.I().SetupPanel(true);
            LoadLevelScreen.I().Avatar.SetActiveRecursively(false);
            LoadLevelScreen.I().LoadingBackground.SetActiveRecursively(false);
        }
        else
        {
		    LoadingInfoPanel.SetActive(false);

          GUIScript.I().ShowInGamePanel(true);
        }
    }

    private IEnumerator DisplayTutorialInternal(TutorialMessage message)
    {
        // Pausing stops scoring until the player performs the requested swipe.
        TheGame.GameState = TheGame.eGameState.STATE_PAUSED;

        GUIScript.I().ShowLevelMessage(message.TutorialDescription, 0.0f, 55.0f);

        // The turn voice line plays only for the first left or right swipe tutorial.
        if (!TutorialManager.I().SwipeTutorialTurnDone)
        {
            if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_LEFT || message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_RIGHT)
            {
                TutorialManager.I().SwipeTutorialTurnDone = true;
                TextManager.PlayVO("TUTORIAL_SHIP_90");
            }
        }

        // Index 0 holds the intro line, set only before either vertical tutorial is done; index 1
        // holds the direction line, set the first time for each. For example, a first up plays
        // both lines, a later first down plays only its line, and repeats play nothing.
        if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_UP || message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_DOWN)
        {
            string[] tutorial_lines = { string.Empty, string.Empty };

            if (!TutorialManager.I().SwipeTutorialDownDone && !TutorialManager.I().SwipeTutorialUpDone)
            {
                tutorial_lines[0] = "TUTORIAL_SHIP_140";
            }

            if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_UP)
            {
                if (!TutorialManager.I().SwipeTutorialUpDone)
                {
                    tutorial_lines[1] = "TUTORIAL_SHIP_160";
                    TutorialManager.I().SwipeTutorialUpDone = true;
                }
            }
            if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_DOWN)
            {
                if (!TutorialManager.I().SwipeTutorialDownDone)
                {
                    tutorial_lines[1] = "TUTORIAL_SHIP_150";
                    TutorialManager.I().SwipeTutorialDownDone = true;
                }
            }

            if (tutorial_lines[0] == string.Empty && tutorial_lines[1] != string.Empty)
            {
                TextManager.PlayVO(tutorial_lines[1]);
            }

            if (tutorial_lines[0] != string.Empty)
            {
                TextManager.PlayVO(tutorial_lines);
            }
        }

        // Input is not accepted until the voice line finishes.
        while (ManualSingleton<VOUI>.instance.IsPlaying())
        {
            yield return null;
        }

		bool action_done = false;
		
		bool right = false;
		bool left = false;
		bool down = false;
		bool up = false;
		int tap_count;
		float touch_time;

        yield return new WaitForSeconds(0.05f);

        // Polls touch input every frame and ends only on the matching swipe, ignoring the others.
        // DisplayTutorial never starts this for TUTORIAL_SWIPE_NONE, which would match no branch.
        while (action_done == false)
        {
            PlayerControl.I().GetTouch(out down, out up, out left, out right, out tap_count, out touch_time);

            if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_LEFT && left)
            {
                action_done = true;
            }
            else if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_RIGHT && right)
            {
                action_done = true;
            }
            else if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_UP && up)
            {
                action_done = true;
            }
            else if (message.TutorialSwipe == eTutorialSwipe.TUTORIAL_SWIPE_DOWN && down)
            {
                action_done = true;
            }

            yield return null;
        }

        // Resumes play and clears the tutorial message.
        TheGame.GameState = TheGame.eGameState.STATE_PLAY;

        GUIScript.I().ShowLevelMessage(string.Empty, 0.0f, 20.0f);
    }

    public void DisplayTutorial(string tutorial_text, float on_screen_timer, eTutorialSwipe swipe_state)
    {
        // Filled field by field without new, which C# allows only for a struct.
        TutorialMessage my_tutorial;

        my_tutorial.TutorialDescription = tutorial_text;
        my_tutorial.TutorialTimer = on_screen_timer;
        my_tutorial.TutorialSwipe = swipe_state;

        // A message with no swipe is only shown for on_screen_timer and does not pause the game.
        if (swipe_state == eTutorialSwipe.TUTORIAL_SWIPE_NONE)
        {
            GUIScript.I().ShowLevelMessage(tutorial_text, on_screen_timer, 50.0f);
        }
        else
        {
            StartCoroutine("DisplayTutorialInternal", my_tutorial);
        }
    }

    public void StartCountDownTimer()
    {
        StartCoroutine("CountDownTimerInternal");
    }

    /// <summary>
    /// Shows 3, 2 and 1 for 0.75 s each, waiting for each message to finish before the next, with
    /// the matching sound event. It ends by clearing the message and playing the final event.
    /// </summary>
    public IEnumerator CountDownTimerInternal()
    {
		GUIScript.I().SetLevelMessageColour(CountdownColour);

		GUIScript.I().SetLevelMessageFade(true);
		
        GUIScript.I().ShowLevelMessage("3", 0.75f, 200); 

        AudioManager.I().PlayGeneralSoundEvent("3;COUNTDOWN");

        while (!GUIScript.I().HasLevelMessageFinished())
        {
            yield return null;
        }

        GUIScript.I().ShowLevelMessage("2", 0.75f, 200);

		AudioManager.I().PlayGeneralSoundEvent("2;COUNTDOWN");

        while (!GUIScript.I().HasLevelMessageFinished())
        {
            yield return null;
        }

        GUIScript.I().ShowLevelMessage("1", 0.75f, 200);
        AudioManager.I().PlayGeneralSoundEvent("1;COUNTDOWN");

        while (!GUIScript.I().HasLevelMessageFinished())
        {
            yield return null;
        }

        GUIScript.I().ShowLevelMessage(string.Empty, 0.0f, 200);

        AudioManager.I().PlayGeneralSoundEvent("0;COUNTDOWN");
    }

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the static event doesn't call into a
        // disabled or destroyed manager.
        IXTADORControllerConnection.eJoystickConnection += HandleIXTADORControllerConnectioneJoystickConnection;
    }

    private void HandleIXTADORControllerConnectioneJoystickConnection(bool is_connected)
    {
        // Only a disconnect is handled; reconnecting does not resume the game.
        if (is_connected == false)
        {
            TheGameBehaviour.I().PauseGame();
        }
    }

	private void OnDisable()
	{
        IXTADORControllerConnection.eJoystickConnection -= HandleIXTADORControllerConnectioneJoystickConnection;
    }
}
