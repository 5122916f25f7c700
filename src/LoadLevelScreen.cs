/*
 * Drives the level loading screen and its pause variant. ShowLoadLevelScreen blocks IXTADOR input,
 * switches to the loading camera, fills the panel through SetupPanel and starts an additive async
 * load of the GameLevel scene. When the load completes, ActivateButtons re-enables input after
 * half a second. SetupPanel fills in the level number, the alien requirement and up to three
 * mini-mission rows, and in pause mode also shows the pause avatar and panel. OnFinish and
 * OnResume hand control back to the game, and the static Instance is set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadLevelScreen : MonoBehaviour
{
	// ----------------------------------------------
	// Name: Public variables
	// Desc: References to the ui elements on screen.
	// ----------------------------------------------
    public static LoadLevelScreen Instance = null;
    public string WorldDataPath;

    public UIPanel LoadScreenPanel;
    public UILabel LevelTitle;
    public UILabel ReqNo;
    public UILabel StarInfo1;
    public UILabel StarInfo2;
    public UILabel StarInfo3;
    public UILabel Descr;
    public GameObject Avatar;
    public GameObject PauseAvatar;
    public GameObject LoadingBackground;
    public GameObject PausePanel;
    public GameObject LoadLevelObject;
    public GameObject LoadingCamera;
    public GameObject ButtonX;
    	
    private bool IsLoadingLevel;
    /// <summary>
    /// Handle of the running additive load; it is null until the first load starts, and
    /// IsLoadingLevel is derived from it in Init.
    /// </summary>
    AsyncOperation LevelLoadAsyncStatus;
    
    private float StartTimer;
	
	public static LoadLevelScreen I()
	{
		return Instance;
	}
    
    /// <summary>
    /// True only when an instance exists, its panel carries a LoadLevelScreen component, and that
    /// component's loading camera is itself active; activeSelf ignores whether a parent object is
    /// inactive.
    /// </summary>
    public static bool IsLoadScreenActive()
    {
        if (Instance == null)
        {
            return false;
        }
        if (Instance.LoadScreenPanel == null || Instance.LoadScreenPanel.GetComponent<LoadLevelScreen>() == null || !Instance.LoadScreenPanel.GetComponent<LoadLevelScreen>().LoadingCamera.activeSelf)
        {
            return false;
        }
        return true;
    }
	
    // ---------------------------------------------------------------------
    // Name: Start
	// Desc: Gets called when this item is completely initialised and ready.
    // ---------------------------------------------------------------------
    void Start()
    {
        StartTimer = 0;
        
        // prepare the instance for further use.
        Instance = this; 
        Init();
    }

    // ---------------------------------------------------------------------
    // Name: Init
    // Desc: prepares any buttons / missions / or stuff that is necessary.
    // ---------------------------------------------------------------------
    private void Init()
    {
        // Recomputed each time Start runs, including when SetupPanel re-sends Start, so the flag
        // stays true only while a load is still in progress.
        IsLoadingLevel = LevelLoadAsyncStatus != null && !LevelLoadAsyncStatus.isDone;
    }

    private IEnumerator ActivateButtons()
    {
        // Input stays blocked for 0.5 s after the load completes before processing resumes.
        yield return new WaitForSeconds(0.5f);

        IXTADORInputControl.PauseProcessing = false;
    }

    // ----------------------------------------
    // Name: SetupMissionPanels
    // Desc: Setups mission panels if needed.
    // ----------------------------------------
    public void SetupMiniMissionPanels()
    {        
        // Fills at most three rows, named MissionChallenge1 to MissionChallenge3 and found by name
        // across the scene; a missing row, null mission or missing child is skipped.
        for (int i = 0; i < 3 && i < MiniMissionManager.ActiveMiniMissions.Count; ++i)
        {
            GameObject missionlabel = GameObject.Find("MissionChallenge" + (i + 1));

            if (missionlabel != null)
            {
                if (MiniMissionManager.ActiveMiniMissions[i] != null)
                {
                    Transform label_title = missionlabel.transform.FindChild("MissionTitle");

                    if (label_title != null)
                    {
                        label_title.gameObject.GetComponent<UILabel>().text = MiniMissionManager.ActiveMiniMissions[i].Title;
                    }
                    
                    Transform label_descr = missionlabel.transform.FindChild("MissionDescr");

                    if (label_descr != null)
                    {
                        label_descr.gameObject.GetComponent<UILabel>().text = MiniMissionManager.ActiveMiniMissions[i].Description;
                    }

                    // -----------------
                    //  Update the star
                    // -----------------
                    Transform st = missionlabel.transform.FindChild("Star");
                    if (st != null)
                    {
                        UISprite star = st.gameObject.GetComponent<UISprite>();

                        // Completed missions show the tick sprite in green, while others show the
                        // star sprite in yellow; both get the same 50×50 scale.
                        if (MiniMissionManager.ActiveMiniMissions[i].Completed)
                        {
                            star.spriteName = "GUI_tick";
                            star.color = new Color(125.0f / 255.0f, 181.0f / 255.0f, 0.0f);
                            star.cachedTransform.localScale = new Vector3(50.0f, 50.0f, 1.0f);
                        }
                        else
                        {
                            star.spriteName = "gui_button_star";
                            star.color = new Color(1f, 0.8235294f, 0f); // FFD200
                            star.cachedTransform.localScale = new Vector3(50.0f, 50.0f, 1.0f);
                        }
                    }
                }
            }
        }
    }

    // ---------------------------------------
    // Name: SetupPanel
    // Desc: Setups up the panel (typically)
    // ---------------------------------------
    public void SetupPanel(bool pause_mode)
    {
        StartTimer = 0;
        LoadScreenPanel.Refresh();
        // SendMessage re-runs Start on every component of the panel's GameObject that defines it;
        // if this component is on that object, this resets StartTimer, reassigns Instance and
        // recomputes IsLoadingLevel.
        LoadScreenPanel.gameObject.SendMessage("Start");

        // activate the pause avatar
        if (!pause_mode)
        {
            PauseAvatar.SetActiveRecursively(false);
            PausePanel.SetActiveRecursively(false);
        }
        else
        {
            PauseAvatar.SetActiveRecursively(true);
            PausePanel.SetActiveRecursively(true);
        }

        if (WorldManager.CurrentLevel != null)
        {
            // Valid missions are activated before SetupMiniMissionPanels reads the active list, so
            // the rows describe this level. Without a current level, the rows show whatever list
            // is already active.
            MiniMissionManager.ActivateValidMiniMissions();

            LevelTitle.text = "" + WorldManager.CurrentLevel.LevelNumber;
            ReqNo.text = "" + WorldManager.CurrentLevel.MinAliens;
            // MarkAsChanged makes NGUI rebuild the label with the new text.
            ReqNo.MarkAsChanged();
        }

        SetupMiniMissionPanels();

        if (!pause_mode)
        {
            // Only a real level start clears NextLevelUnlocked; opening the pause view leaves it
            // unchanged.
            TheGame.I().NextLevelUnlocked = false;
        }
        
        IXTADORButtonMessage.NewScreen();
    }

    // ------------------------------
    // Name: StartLevel
    // Desc: Tells the game to start.
    // ------------------------------
    public void StartLevel()
    {
        if (LevelManager.I() != null)
        {
            LevelManager.I().StartLevel = true;
        }        
    }

    /// <summary>
    ///  used from the UI
    /// </summary>
    public void ShowLoadLevelScreen()
    {
        // Input is blocked here and only re-enabled by ActivateButtons once the running load
        // finishes.
        IXTADORInputControl.PauseProcessing = true;
        LoadingCamera.SetActiveRecursively(true);

        Transform buta = LoadingBackground.transform.Find("LButtonXSprite");
        if (buta)
        {
            buta.gameObject.SetActive(false);
        }

        PauseAvatar.SetActiveRecursively(false);
        PausePanel.SetActiveRecursively(false);

        LoadLevelScreen.I().SetupPanel(false);

        Camera.main.enabled = false;

        // Prevents a second additive load from starting while one is running, which would add the
        // level scene twice.
        if (!IsLoadingLevel)
        {
            StartCoroutine("LoadLevelAsync");
        }
    }


    IEnumerator LoadLevelAsync()
    {
        float start_time = Time.time;
        IsLoadingLevel = true;

        if (TitleScreenMenu.I() != null)
        {
            TitleScreenMenu.I().DisableMissionScreen();
        }

        // The load is additive, so the current scene's objects, including this screen, stay loaded
        // alongside GameLevel.
        LevelLoadAsyncStatus = Application.LoadLevelAdditiveAsync("GameLevel");
        
        // Yielding the AsyncOperation suspends the coroutine until loading is done.
        yield return LevelLoadAsyncStatus;
        
        IsLoadingLevel = false;
        StartCoroutine(ActivateButtons());

        IXTADORButtonMessage.NewScreen();
    }

    public void OnFinish()
    {
        // The level's pause is cleared before moving on to the finish flow.
        LevelManager.I().PauseMode(false);
        TheGameBehaviour.I().GoToFinishLevel();
    }

    public void OnResume()
    {
        TheGameBehaviour.I().ResumeGame();
    }    
}
