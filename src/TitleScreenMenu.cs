/*
 * Runs the title screen and its transitions to planet selection, settings, shop and bar. Awake
 * loads preferences, device settings, the profile, worlds and mini missions and registers the
 * instance returned by I(). Start loads the "GameMenus" scene additively when no "WorldScreen"
 * object exists; RefreshMenues then caches objects from that scene and acts on
 * TheGame.GoToPlanetMenu. Update waits for that load and one second after Intro before playing the
 * menu intro, and toggles the exit popup on Escape. Screen changes play the "PanelDisappear" and
 * "NewTitleMenuDisappear" clips forward or backward, then Invoke a hide method by name after the
 * panel clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleScreenMenu : MonoBehaviour {

    /// <summary>
    /// Assigned at the end of Awake, so I() returns null before that.
    /// </summary>
    private static TitleScreenMenu Instance = null;
    public GameObject TitleScreenCamera = null;
    public GameObject PlanetContainer   = null;
    public GameObject UIBackDrop        = null;
	public GameObject Menu              = null;
	public GameObject SpaceManContainer = null;
	public GameObject SpaceMan          = null;
	public GameObject Titles            = null;
    public GameObject Panel             = null;
    public GameObject SettingsPanel     = null;
    public GameObject WebViewClose      = null;
    public Camera     BackdropCamera    = null;
    public CloudTest  CloudTest         = null;
    public GameObject DebugPanel        = null;

    public AvatarCharacter MainAvatar   = null;
    protected GameObject WorldSelectionCamera = null;
    public Material RimMaterial         = null;
    public GameObject  MenuPlay         = null;
    public GameObject MenuSettings      = null;
    /// <summary>
    /// Local position given back to the "Information" button when
    /// TurnOnAchievementsLeaderboardsButtons shows the achievement button again.
    /// </summary>
    private Vector3 InformationPosButtonBackup = Vector3.zero; 

    public Camera TheDudeCamera         = null;
    /// <summary>
    /// Set by Update once the "GameMenus" load reports isDone; if it is already true, LoadAllMenues
    /// skips the load and goes straight to RefreshMenues.
    /// </summary>
    public bool AllLevelsLoaded         = false;

    public GameObject PlanetScreen            = null;
    public GameObject GameCirclePrefab        = null;
    public GameObject TitleScreenObjects      = null;
    public GameObject ExitGamePopUp           = null;
    private GameObject MissionSelectionObject = null;
    private GameObject LevelLoadingObject     = null;

    private bool IsLoadingIntro             = false;
    /// <summary>
    /// Start time of the intro, set by Intro; Update sets it to -1 after playing the menu intro so
    /// that this happens once.
    /// </summary>
    private float LoadingIntroTimeStamp     = 0.0f;

    /// <summary>
    /// Kept so Update can poll isDone and set AllLevelsLoaded.
    /// </summary>
    private AsyncOperation LevelLoaderAsync = null;

    /// <summary>
    /// True from OnClickInfo until OnWebViewClose; most button handlers return early while it is
    /// set.
    /// </summary>
    private bool IsInfoViewVisible          = false;
    /// <summary>
    /// Static, so the popup state is shared with other code; Update's Escape toggle and the exit
    /// buttons all keep it in step with ExitGamePopUp.
    /// </summary>
    public  static bool ExitPopUpShown      = false;
    public static bool IntroFix = false;

    private GameObject AchievementButton    = null;
    /// <summary>
    /// Cached by TurnOffAchievementsLeaderbaordsButtons so the button can be found again after it
    /// is deactivated.
    /// </summary>
    private GameObject LeaderboardsButton   = null;   

    void Awake() {
        // Awake runs before the Start of objects active at scene load, so their Start methods see
        // the loaded preferences, profile and worlds.
        HSPlayerPrefs.Load();
        DeviceQualityConfig.Init();
        PlayerProfile.I().Init();

        int num_worlds = WorldManager.LoadWorlds("Data/Worlds");

        MiniMissionManager.Init();
		
        // Found while still active, because GameObject.Find does not return inactive objects and
        // TurnOnAchievementsLeaderboardsButtons needs this reference after the button is hidden.
        AchievementButton = GameObject.Find("Achievements");
		GameObject version_object = GameObject.Find("MenuVersion");
		if (version_object != null) {
			UILabel version_label = version_object.GetComponent<UILabel>();
			if (version_label != null) {
				// No space is put before the suffix, so a version of "1.2" shows "Version 1.2GS".
				version_label.text = "Version " + PlayerProfile.I().GetCurrentVersion() + "GS";
			}
		}
        TheGame.HasOneTimeGameInitAlreadyHappened = true;
        Instance = this;
	}

    public static TitleScreenMenu I() {
        return Instance;
    }

    /// <summary>
    /// Gives every renderer under root_object its own copy of RimMaterial carrying that renderer's
    /// current "_MainTex" texture. Reading r.material makes Unity create a per-renderer instance,
    /// which is then replaced by the copy. Only the first material of each renderer is swapped, and
    /// all other properties come from RimMaterial.
    /// </summary>
    public void RimShaderReplacement(GameObject root_object) {
        string rimTexName = "_MainTex";
        Renderer[] Renderers = root_object.GetComponentsInChildren<Renderer>();
        for(int index = 0; index<Renderers.Length; index++) {
            Renderer r = Renderers[index];
            Material mat = Instantiate(RimMaterial) as Material;
            mat.SetTexture(rimTexName, r.material.GetTexture(rimTexName));
            r.material = mat;
        }
    }
	/// <summary>
	/// Either skips the title screen when a planet menu was requested, hiding its objects through
	/// Invoke, or starts the intro timer that Update waits on.
	/// </summary>
	void Start () {

        ExitGamePopUp.SetActive(false);
        Singleton<StorySystem>.instance.Reset();

        if (!GameCenterManager.I().IsUserAuth()) {
            GameCenterManager.I().Init();
        }

        PlayerProfile.I().FirstTimePlayer();

        UpdateAvatar();
        
        MainAvatar.gameObject.animation.Play("run");

        // The menus scene is loaded only when its "WorldScreen" object is not already present, so
        // it is not loaded a second time.
        if (GameObject.Find("WorldScreen") == null) {
            StartCoroutine("LoadAllMenues");
        }

        // RefreshMenues reads the same value once the menus exist and clears it.
        if (TheGame.GoToPlanetMenu != string.Empty) {
            AudioManager.I().PlayMenuMusic();
            Invoke("DisableTitleScreen", 0.0f);
        } else {
            Intro();
        }
    }

    /// <summary>
    /// Dresses MainAvatar from the profile's character type and customisables, puts it on layer 10
    /// and sets the "MenuChar" label to offer the other character.
    /// </summary>
    public void UpdateAvatar() {
        MainAvatar.Set(PlayerProfile.I().GetPlayerCharacterType(),
                       PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_EXTRAS ),
                       PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_EXTRAS ),
                       PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_JETPACK ),
                       PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_NET ));

        // GetComponentsInChildren includes the root, so the avatar object itself is moved to layer
        // 10 as well.
        Component[] t = MainAvatar.gameObject.GetComponentsInChildren<Transform>();
        for(int i = 0; i<t.Length; i++) {
            ((Transform)t[i]).gameObject.layer = 10;
        }


        AvatarCharacter.AvatarTypes current_type = PlayerProfile.I().GetPlayerCharacterType();
	    // Needs an active "MenuChar" object with a UILabel; otherwise the next lines throw.
	    GameObject MenuCharObject = GameObject.Find("MenuChar");
	    UILabel Menulabel = MenuCharObject.GetComponent<UILabel>();
        // Any other avatar type leaves the label text as it was.
        switch(current_type) {
            case AvatarCharacter.AvatarTypes.AT_ROCKABILLY:
                Menulabel.text = "SWITCH TO M4R14";
                break;

            case AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL:
                Menulabel.text = "SWITCH TO RAY";
                break;

            default:
                break;
        }


    }

    /// <summary>
    /// Caches the world selection camera (switched off here), the mission selection object and the
    /// level loading camera, then acts on TheGame.GoToPlanetMenu. "planet" shows planet selection,
    /// while "Forest", "Ice", "Lava" and "Ghost" show it and open that planet. Any other value
    /// changes nothing and is left set.
    /// </summary>
    public void RefreshMenues() {

        WorldSelectionCamera = GameObject.Find(
            "MissionSelection/MainMenuCamera");

        // The "MissionSelection/MainMenuCamera" object must exist, or this throws.
        WorldSelectionCamera.camera.enabled = false;

        MissionSelectionObject = GameObject.Find("MissionSelection");
        LevelLoadingObject = GameObject.Find("LevelLoading/Camera");

        // P only marks that a planet name matched: for "Ice", P becomes "Planet2", but the entry
        // below is still looked up by "Ice".
        string P = string.Empty;
        if (TheGame.GoToPlanetMenu == "planet") {
            TheGame.GoToPlanetMenu = string.Empty;
            ShowPlanetSelectionDirectly();
        } else if (TheGame.GoToPlanetMenu == "Forest") {
            P = "Planet1";
        } else if (TheGame.GoToPlanetMenu == "Ice") {
            P = "Planet2";
        } else if (TheGame.GoToPlanetMenu == "Lava") {
            P = "Planet3";
        } else if (TheGame.GoToPlanetMenu == "Ghost") {
            P = "Planet4";
        }

        if (P != string.Empty) {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // Puts the title menu in its end-of-intro pose without playing the clip.
            SetMenuPositionUp();

            // The planet as the menus hold it: zooming into another planet turned it off, and
            // its view is set a frame later, once it has started.
            GameObject planet = System.Array.Find(WorldScreenMenu.I().PlanetEntries, e => e.Name == TheGame.GoToPlanetMenu).UnlockedPlanet;
            // Cleared only after the lookup, because the lambda above reads this value; the lookup
            // is an exact, case-sensitive match and throws if no entry has that name.
            TheGame.GoToPlanetMenu = string.Empty;

            ShowPlanetSelectionDirectly();

            planet.SetActive(true);
            StartCoroutine(SetPlanetViewOnceStarted(planet.GetComponent<SelectPlanet>()));

        }


    }

    IEnumerator SetPlanetViewOnceStarted(SelectPlanet planet) {
        yield return null;
        planet.SetPlanetViewImmediatley();
    }

    /// <summary>
    /// Yielding the AsyncOperation resumes once the scene has loaded; the operation is also stored
    /// so Update can see it finish.
    /// </summary>
    IEnumerator LoadAllMenues() {

        if (!AllLevelsLoaded) {
            LevelLoaderAsync = Application.LoadLevelAdditiveAsync("GameMenus");
            yield return LevelLoaderAsync;
       }

        RefreshMenues();
    }

    #region UIMethods

    /// <summary>
    /// Acts only when AmazonGameCircle is false. The Information button takes the achievement
    /// button's position, and each button is destroyed or deactivated. destroy is forced true
    /// unless AndroidStoreAmazon is set, so only that setting keeps the buttons for reactivation.
    /// The achievement button is left alone if "Information" is missing.
    /// </summary>
    public void TurnOffAchievementsLeaderbaordsButtons(bool destroy) {
        if (!DeviceQualityConfig.AndroidStoreAmazon) {
            destroy = true;
        }
        if (!DeviceQualityConfig.AmazonGameCircle) {
            GameObject achievement = GameObject.Find("Achievements");
            if (achievement != null) {
                Vector3 temp = achievement.transform.localPosition;
                GameObject information =  GameObject.Find("Information");
                if (information != null) {
                    information.transform.localPosition = temp;
                    if (destroy) {
                        Destroy(achievement);       
                    }
                    else {
                        achievement.SetActiveRecursively(false);
                    }
                }
            }

            GameObject leaderboards = GameObject.Find("LeaderBoards");
            // Overwritten on each call, with null if "LeaderBoards" is not found or is inactive.
            LeaderboardsButton = leaderboards;
            if (leaderboards != null) {
                if (destroy) {
                    Destroy(leaderboards);
                }
                else {
                    leaderboards.SetActiveRecursively(false);
                }
            }               
        }
    }

    /// <summary>
    /// Acts only when AmazonGameCircle is true, the opposite condition to
    /// TurnOffAchievementsLeaderbaordsButtons. Leaderboards are reactivated only when the cached
    /// achievement button is inactive.
    /// </summary>
    public void TurnOnAchievementsLeaderboardsButtons() {
        if (DeviceQualityConfig.AmazonGameCircle) {
            if (AchievementButton != null) {
                if (!AchievementButton.active) {
                    GameObject achievement = AchievementButton;
                    if (achievement != null) {
                        GameObject information =  GameObject.Find("Information");
                        if (information != null) {
                            information.transform.localPosition = InformationPosButtonBackup;
                            achievement.SetActiveRecursively(true);
                        }
                    }

                    GameObject leaderboards = LeaderboardsButton;
                    if (leaderboards != null) {
                        leaderboards.SetActiveRecursively(true);
                    }   
                }
            }    
        }
    }


    #endregion
    #region UnityMethods

    void Update() {

        // Compared with the title camera's active flag below, so Escape is handled only while that
        // camera object is active.
        bool bIsActive = true;

        if (LevelLoaderAsync != null 
            && LevelLoaderAsync.isDone) {
            AllLevelsLoaded = true;
        }

        if (AllLevelsLoaded) {
            // Example: Intro at Time.time 2.0 lets the menu intro play on the first frame after
            // 3.0 once the menus have loaded. When Intro never ran, the stamp stays 0 and the
            // check passes after the first second.
            if ((Time.time - LoadingIntroTimeStamp) > 1.0f) {
                if (LoadingIntroTimeStamp != -1.0f) {


                    // PlayerPrefs.GetInt returns 0 for a missing key, so players who have not seen
                    // the intro get the story system loading here.
                    if (PlayerPrefs.GetInt("INTRO") != 1) {
                        if (!Singleton<StorySystem>.instance.Loaded &&
                            !Singleton<StorySystem>.instance.Loading) {
                            Singleton<StorySystem>.instance.BeginLoad();
                        }
                    }

                    // Repointed to the "MissionSelection" object that the additive load added.
                    PlanetScreen = GameObject.Find("MissionSelection");
                    MenuSelection();
                    LoadingIntroTimeStamp = -1.0f;
                }
            }
        }

	    // Escape toggles the exit popup only with the title camera active, the world screen
	    // inactive, settings absent or hidden, no shop panel and no intro playing; WorldScreenMenu
	    // handles Escape while the world screen is active.
	    if ((TitleScreenCamera != null) && (TitleScreenCamera.active == bIsActive)) {
	        if (!WorldScreenMenu.WorldScreenMenuActive) {
	            if ((SettingsPanel == null) || !SettingsPanel.active) {
	                if (Input.GetKeyUp(KeyCode.Escape)) {
	                    if ((ShopItemPanelManager.I() == null) &&
	                        (!SpeechSceneShipIntro_New.IsIntroPlaying)) {
	                        if (!ExitPopUpShown) {
	                            ExitGamePopUp.SetActive(true);
	                            ExitPopUpShown = true;
	                        } else {
	                            ExitGamePopUp.SetActive(false);
	                            ExitPopUpShown = false;
	                        }
	                    }
	                }
	            }
	        }
	    }
    }

    /// <summary>
    /// OnEnable runs before Start, so the popup is hidden even before Start does it again.
    /// </summary>
    void OnEnable() {
        ExitGamePopUp.SetActive(false);
    }

    void OnDisable() {

    }
    #endregion
    #region MenuHandlers
	/// <summary>
	/// Only starts music and records the timestamp; Update plays the menu animation later.
	/// </summary>
	void Intro() {

        AudioManager.I().PlayMenuMusic();
        IsLoadingIntro = true;
        LoadingIntroTimeStamp = Time.time;
    }

    void MenuSelection() {
		Menu.animation.Play ("TitleMenuIntro");
        
    }

    /// <summary>
    /// Samples the last frame of "TitleMenuIntro" at full weight, then disables the state so the
    /// clip does not keep running.
    /// </summary>
    void SetMenuPositionUp() {
        AnimationState state = Menu.animation["TitleMenuIntro"];
        state.enabled = true;
        state.weight = 1;
        state.normalizedTime = 1.0f;
        Menu.animation.Sample();
        state.enabled = false; 
    }

    /// <summary>
    /// Plays both clips forward to hide the title UI, activates the world screen and spaceship, and
    /// hides the title objects once the panel clip's length has passed. On a first run it also
    /// starts the "GameIntro" story scene.
    /// </summary>
    void PlanetSelectionScreen() {
        if(IsInfoViewVisible) {
            return;
        }

        PlayIntroFirstTime();

        WorldSelectionCamera.camera.enabled = true;
        // Speed is reset to 1 because the reverse transitions leave it at -1.
        Titles.animation["NewTitleMenuDisappear"].speed = 1.0f;
		Titles.animation.Play ("NewTitleMenuDisappear");

        Panel.animation["PanelDisappear"].speed = 1.0f;
		Panel.animation.Play ("PanelDisappear"); 

        WorldScreenMenu.WorldScreenMenuActive = true;
        WorldScreenMenu.I().SpaceShipTurnOn();

        float length = Panel.animation["PanelDisappear"].length;          
        Invoke("DisableTitleScreen", length);

    }

    /// <summary>
    /// Same switch as PlanetSelectionScreen but with no animation or intro.
    /// </summary>
    public void ShowPlanetSelectionDirectly() {
        WorldSelectionCamera.camera.enabled = true;

        WorldScreenMenu.WorldScreenMenuActive = true;
        WorldScreenMenu.I().SpaceShipTurnOn();
        
        Invoke("DisableTitleScreen", 0.0f);
    }

    /// <summary>
    /// Reverses PlanetSelectionScreen: shows the title objects, plays both clips backward and turns
    /// off the world selection camera after the panel clip's length.
    /// </summary>
    public void PlanetMenuScreen() {
        ActivateTitleScreen(true);

        Panel.animation["PanelDisappear"].speed   = -1.0f;
        // With speed -1 the clip must start at its end; starting at 0 it would finish at once.
        Panel.animation["PanelDisappear"].time    = Panel.animation["PanelDisappear"].length;
        Panel.animation.Play("PanelDisappear");

        Titles.animation["NewTitleMenuDisappear"].time = Titles.animation["NewTitleMenuDisappear"].length;
        Titles.animation["NewTitleMenuDisappear"].speed = -1.0f;
        Titles.animation.Play("NewTitleMenuDisappear");

        float length = Panel.animation["PanelDisappear"].length;          
        Invoke("DisableWorldSelectionScreen", length);
    }

    /// <summary>
    /// Same reverse animation as PlanetMenuScreen but also shows mission selection; returns the
    /// panel clip's length so the caller can time its next step.
    /// </summary>
    public float SlideInMenu() {

        ActivateTitleScreen(true);
        EnableMissionSelection(true);
        Panel.animation["PanelDisappear"].speed = -1.0f;
        Panel.animation["PanelDisappear"].time = Panel.animation["PanelDisappear"].length;
        Panel.animation.Play("PanelDisappear");

        Titles.animation["NewTitleMenuDisappear"].time = Titles.animation["NewTitleMenuDisappear"].length;
        Titles.animation["NewTitleMenuDisappear"].speed = -1.0f;
        Titles.animation.Play("NewTitleMenuDisappear");

        float length = Panel.animation["PanelDisappear"].length;
        return length;
    }

    /// <summary>
    /// The title objects are activated whatever the argument; only the backdrop camera follows it.
    /// A GSTitleScreen must be on the same object.
    /// </summary>
    public void ActivateTitleScreen(bool activate) {     
        TitleScreenObjects.SetActive(true);
        BackdropCamera.enabled = activate;
        base.GetComponent<GSTitleScreen>().HighlightCurrent();
    }

    void EnableTitleScreen(bool is_active) {
        TitleScreenObjects.SetActive(is_active);
    }

    /// <summary>
    /// Called through Invoke by name, so renaming it breaks those calls.
    /// </summary>
    void DisableTitleScreen() {
        TitleScreenObjects.SetActive(false);
    }

    public void DisableWorldSelectionScreen() {
        WorldSelectionCamera.camera.enabled = false;
    }

    public void EnableWorldSelectionScreen() {
        WorldSelectionCamera.camera.enabled = true;
    }

    /// <summary>
    /// Run through Invoke after OldOnClickSettingsBack's animation has played.
    /// </summary>
    public void DisableSettingsScreen() {
        SettingsPanel.SetActiveRecursively(false);
        UIBackDrop.SetActiveRecursively(true);
        BackdropCamera.enabled = true;
    }


    #endregion

    /// <summary>
    /// Deactivating this whole object also disables this component and its Update.
    /// </summary>
    public void OnClickStoryTest () {
        Singleton<StorySystem>.instance.StartScene("TestStory");
        gameObject.SetActiveRecursively(false);
    }

    public void OnClickShipTest() {
        Singleton<StorySystem>.instance.StartScene("TestShip");
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Flips the test object's active state on each click.
    /// </summary>
    public void OnClickCloudTest() {
        CloudTest cloud_test = this.CloudTest;
        if (cloud_test != null) {
            bool is_active = cloud_test.gameObject.active;
            cloud_test.gameObject.SetActiveRecursively(!is_active);
        }
    }

    public void OnClickShopOld() {
        Application.LoadLevel("GameShop");
    }

    /// <summary>
    /// Swaps between the two avatar types; any other type is kept, and UpdateAvatar refreshes the
    /// model and label either way.
    /// </summary>
    public void OnClickChangeChar() {
        AvatarCharacter.AvatarTypes current_type = PlayerProfile.I().GetPlayerCharacterType(); 
        switch(current_type) {
          case AvatarCharacter.AvatarTypes.AT_ROCKABILLY:
            PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
            break;

          case AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL:
            PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
            break;
    
          default:
            break;

        }

        UpdateAvatar();
    }

    public void OnClickShopTest() {
        Application.LoadLevel("GameShop");
    }

    public void OnGameCenterLeaderboard() {
        if(IsInfoViewVisible) {
            return;
        }
        GameCenterManager.I().ShowLeaderboard();
    }

    public void OnGameCenterAchievements() {
        if(IsInfoViewVisible) {
            return;
        }

        GameCenterManager.I().ShowAchievements();
    }

    /// <summary>
    /// Shows settings and hides the title UI; the title objects are deactivated after the panel
    /// clip's length.
    /// </summary>
    public void OnClickSettings() {
        if(IsInfoViewVisible) {
            return;
        }

        SettingsPanel.SetActiveRecursively(true);
        WorldSelectionCamera.camera.enabled = false;
        
        Panel.animation["PanelDisappear"].speed = 1.0f;
        Panel.animation.Play("PanelDisappear");

        Titles.animation["NewTitleMenuDisappear"].speed = -1.0f;
        Titles.animation.Play("NewTitleMenuDisappear");
        float length = Panel.animation["PanelDisappear"].length;
        Invoke("DisableTitleScreen", length);
    
    }

    /// <summary>
    /// Syncs CloudPrefs, plays the title clips backward from their ends, then closes settings once
    /// the panel clip has run.
    /// </summary>
    public void OldOnClickSettingsBack() {
        CloudPrefs.synchronize();
        ActivateTitleScreen(true);

        Panel.animation["PanelDisappear"].speed = -1.0f;
        Panel.animation["PanelDisappear"].time = Panel.animation["PanelDisappear"].length;
        Panel.animation.Play("PanelDisappear");

        Titles.animation["NewTitleMenuDisappear"].speed = -1.0f;
        Titles.animation["NewTitleMenuDisappear"].time = Titles.animation["NewTitleMenuDisappear"].length;
        Titles.animation.Play("NewTitleMenuDisappear");
        float length = Panel.animation["PanelDisappear"].length;
        Invoke("DisableSettingsScreen", length);
        
    }

    /// <summary>
    /// Title objects are hidden 0.1 seconds after the bar scene is loaded.
    /// </summary>
    public void OnClickBar() {
        if(IsInfoViewVisible) {
            return;
        }
        Application.LoadLevelAdditive("TheBar");
        EnableMissionSelection(false);
        Invoke("DisableTitleScreen", 0.1f);
    }

    public void ShowTitleMissionScreen(bool is_active) {
        EnableMissionSelection(is_active);
        EnableTitleScreen(is_active);
    }    

    /// <summary>
    /// MissionSelectionObject is set only by RefreshMenues, hence the null check.
    /// </summary>
    public void DisableMissionScreen() {
        if (MissionSelectionObject != null) {
            MissionSelectionObject.SetActive(false);
        }
    }

    public void EnableMissionSelection(bool is_active) {
        if (MissionSelectionObject != null) {
            MissionSelectionObject.SetActive(is_active);
        }

        if (LevelLoadingObject != null) {
            LevelLoadingObject.SetActive(is_active);
        }
    }

    /// <summary>
    /// Hides mission selection and title objects only after the shop scene has fully loaded.
    /// </summary>
    private IEnumerator SceneShopLoad() {
        AsyncOperation async = Application.LoadLevelAdditiveAsync("GameShop");
        yield return async;
        EnableMissionSelection(false);
        DisableTitleScreen();
    }

    public void OnClickShop() {
        if(IsInfoViewVisible) {
            return;
        }

        Application.LoadLevelAdditive("GameShop");
        EnableMissionSelection(false);
        Invoke("DisableTitleScreen", 0.1f);
    }

    /// <summary>
    /// "INTRO" reads 0 until set, so the first call plays "GameIntro", stores 1 and returns true;
    /// later calls return false and do nothing.
    /// </summary>
    public bool PlayIntroFirstTime() {
        if (PlayerPrefs.GetInt("INTRO") != 1) {
            AudioManager.I().PlayMenuMusic();
            PlayerProfile.I().FirstTimePlayer();
            Singleton<StorySystem>.instance.StartScene("GameIntro");
        }
        else {
            return false;
        }

        PlayerPrefs.SetInt("INTRO", 1);
        return true;

    }

    /// <summary>
    /// Opens the app link when the device can handle it, otherwise the web page.
    /// </summary>
    public void OnClickFBLike() {
        if(IsInfoViewVisible) {
            return;
        }

        if (EtceteraBinding.applicationCanOpenUrl("fb://profile/000000000000000") ) {
            Application.OpenURL("fb://profile/000000000000000");
        } else {
            Application.OpenURL("http://www.facebook.com/ExampleStudio");
        }
    }

	public void OnWebViewClose () {
        EtceteraAndroid.inlineWebViewClose() ;
	    WebViewClose.SetActiveRecursively(false);
        IsInfoViewVisible = false;  
	}

    /// <summary>
    /// Opens the bundled information page in an inline web view at full width and 100 pixels less
    /// than screen height; the flag blocks other buttons until OnWebViewClose.
    /// </summary>
    public void OnClickInfo() {
        IsInfoViewVisible = true;
        
        int collapse_screen_factor = 440;

        EtceteraAndroid.inlineWebViewShow("file:///android_asset/information.htm", 0, 0, Screen.width, Screen.height - 100);
	    WebViewClose.SetActiveRecursively(true);
    }

    public void OnClickTwitterLike() {
        if(IsInfoViewVisible) {
            return;
        }

        if (EtceteraBinding.applicationCanOpenUrl("twitter://user?screen_name=examplestudio")) {
            Application.OpenURL("twitter://user?screen_name=examplestudio");
        } else {
            Application.OpenURL("http://twitter.com/examplestudio");
        }
    
    }

    public void OnClickCatchaLink() {
        if(IsInfoViewVisible) {
            return;
        }

        Application.OpenURL("http://www.game-site.example/?gamesource=1");
    }

    bool CanOpenURL(string url) {
        return false;
    }

    public void OnClickWebInfo() {
        Application.OpenURL("http://studio.example/GameInfoPage");
    }

    public void OnConfirmExitNo() {
        ExitGamePopUp.SetActive(false);
        ExitPopUpShown = false;
    }

    /// <summary>
    /// Cloud preferences are synced before the application quits.
    /// </summary>
    public void OnConfirmExitYes() {
        CloudPrefs.synchronize();
        Application.Quit();
    }

    public void OnClickExit() {
        ExitGamePopUp.SetActive(true);
        ExitPopUpShown = true;
    }
}
