/*
 * Plays the newer ship intro cutscene with its own ship set, characters and cameras. Start records
 * both camera poses and hides the staged objects; RunScene reveals the ship and set, enables the
 * script camera and starts DoScene. DoScene shows a logo, speaks an opening line, loads TheBar
 * additively and loops while the bar is in intro mode, answering character selections with random
 * voice lines. Skips only advance speech until ActivateSkipButton is set; after that the first
 * skip runs LastWords and a second one finishes. The static IsIntroPlaying flag is true from
 * DoScene's start until a skip, finish, abort or Cleanup.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



class SpeechSceneShipIntro_New : CutsceneBase
{
    /// <summary>
    /// This public static flag is readable from other classes. It is set at the start of DoScene
    /// and cleared on every exit path.
    /// </summary>
    public static bool IsIntroPlaying = false;


    Quaternion CameraDestOri = Quaternion.identity;
    Quaternion CameraStartOri = Quaternion.identity;
    Vector3 CameraDestPos = Vector3.zero;
    Vector3 CameraStartPos = Vector3.zero;

    CameraMotion CameraMotionScript;

 
    public string				OpenAnimation;
    public Speaker				Speaker;
    public GameObject			ActivationRoot;
	public AvatarCharacter			DudeCharacter;
	public AvatarCharacter			DudetteCharacter;
    public GameObject			SetObject;
    public GameObject			ShipObject;
    public Camera			            ScriptCamera;
    public Camera				        SelectionCamera;


    public List<SpeechLine>		Lines = new List<SpeechLine>();
    public Vector3				CameraPos = Vector3.zero;
	
	private TheBarScript		my_bar;
	private bool				FinishShipCalled;

    /// <summary>
    /// Stays false until the ship goes idle after INTRO_SHIP_20. Until then, OnSkip only completes
    /// the current speech bubble line.
    /// </summary>
    private bool ActivateSkipButton;
    
	public						SpeechSceneShipIntro_New() : base() {}



	/// <summary>
	/// Captures both camera poses before hiding the selection camera. It also hides the characters,
	/// ship and set so nothing shows until RunScene activates them.
	/// </summary>
	void						Start()
	{
        CameraDestPos = SelectionCamera.transform.position;
        CameraDestOri = SelectionCamera.transform.rotation;

        CameraStartPos = ScriptCamera.transform.position;
        CameraStartOri = ScriptCamera.transform.rotation;

        SelectionCamera.gameObject.SetActiveRecursively(false); 

        DudeCharacter.gameObject.SetActiveRecursively(false); 
        DudetteCharacter.gameObject.SetActiveRecursively(false);
        ShipObject.SetActiveRecursively(false); 
        SetObject.SetActiveRecursively(false); 
	}




	/// <summary>
	/// Activating ShipObject also enables Escape handling, because Update only checks the key while
	/// ShipObject is active.
	/// </summary>
	public override void RunScene()
	{
        ShipObject.SetActiveRecursively(true);
        SetObject.SetActiveRecursively(true); 

        ScriptCamera.enabled = true;
        ScriptCamera.gameObject.active = true;

        CameraMotionScript = ScriptCamera.GetComponent<CameraMotion>();

        ActivationRoot.SetActiveRecursively(true);

        StartCoroutine(DoScene());
	}

	
	
	/// <summary>
	/// Destroys the bar, INTRO(Clone) and GUIRoot, each looked up by name and touched only if
	/// found. With IntroFix set it opens settings through TitleScreenMenu, restoring cameras only
	/// when that menu exists. Otherwise it restores cameras, the world selection screen and the
	/// space ship.
	/// </summary>
	public override void Cleanup()
	{
        IsIntroPlaying = false;

        if (my_bar != null)
            Destroy(my_bar.gameObject);



        GameObject BG_Root = GameObject.Find("BackgroundRoot");
        if (BG_Root != null)
            BG_Root.SetActiveRecursively(false);


        GameObject INTRO_OBJ = GameObject.Find("INTRO(Clone)");
        if (INTRO_OBJ != null)
            Destroy(INTRO_OBJ);

        GameObject GUIRoot = GameObject.Find("GUIRoot");
        if (GUIRoot != null)
            Destroy(GUIRoot);

        if (TitleScreenMenu.IntroFix)
        {
            TitleScreenMenu.IntroFix = false;
            if (TitleScreenMenu.I() != null)
            {
                TitleScreenMenu.I().OnClickSettings();

                Singleton<StorySystem>.instance.TurnOnMostCameras();
            }
        }
        else
        {
            Singleton<StorySystem>.instance.TurnOnMostCameras();
            TitleScreenMenu.I().EnableWorldSelectionScreen();
            
            WorldScreenMenu.I().SpaceShipTurnOn();
        }

	}
	
	/// <summary>
	/// Before the skip button is active, a skip finishes the current speech bubble line and returns
	/// without ending the scene.
	/// </summary>
	public override void OnSkip()
	{
        if (!ActivateSkipButton)
        {
            ManualSingleton<SpeechBubble>.instance.FinishLine(true);
            return;
        }
          
            IsIntroPlaying = false;  

		    if (!FinishShipCalled)
		    {
			    StartCoroutine("LastWords");
			    FinishShipCalled = true;
		    }
		    else
			    FinishThisScene();
	}

    /// <summary>
    /// Escape aborts directly when IntroFix is set. Otherwise it acts as a skip, but only after
    /// TheBarScript has left intro mode.
    /// </summary>
    void Update()
    {
        if (ShipObject.activeSelf)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (TitleScreenMenu.IntroFix)
                    AbortThisCutscene();

                else if (!TheBarScript.IsIntroMode)
                    OnSkip();

            }
        }
    }

    /// <summary>
    /// FinishThisScene and AbortThisCutscene run the same steps: clear IsIntroPlaying, call Finish,
    /// hide the staged objects, clear MissionSelectionSuspended when a MissionSelection exists,
    /// then synchronize CloudPrefs.
    /// </summary>
    void FinishThisScene()
    {
        IsIntroPlaying = false;
        
        Finish();

        DudeCharacter.gameObject.SetActiveRecursively(false);
        DudetteCharacter.gameObject.SetActiveRecursively(false);
        ShipObject.SetActiveRecursively(false);
        SetObject.SetActiveRecursively(false);

        if (MissionSelectionSuspended && MissionSelection != null)
        {
            MissionSelectionSuspended = false;
        }
        CloudPrefs.synchronize();
    }

    /// <summary>
    /// Reached from Escape in the IntroFix case; it bypasses LastWords and the closing line.
    /// </summary>
    void AbortThisCutscene()
    {
        IsIntroPlaying = false;

        Finish();

        DudeCharacter.gameObject.SetActiveRecursively(false);
        DudetteCharacter.gameObject.SetActiveRecursively(false);
        ShipObject.SetActiveRecursively(false);
        SetObject.SetActiveRecursively(false);

        if (MissionSelectionSuspended && MissionSelection != null)
        {
            MissionSelectionSuspended = false;
        }
        CloudPrefs.synchronize();
    }
	

	protected IEnumerator			DoScene()
	{
        ActivateSkipButton = false;
        
        IsIntroPlaying = true;

        IntroPrefabControl.I().ShowLogo();

        ScriptCamera.enabled = true;
        ScriptCamera.gameObject.active = true;

        // CameraMotionScript is fetched in RunScene and is null when ScriptCamera lacks a
        // CameraMotion component; camera motion then stays off.
        if (CameraMotionScript != null)
        {
            CameraMotionScript.SetCameraBasePos(ScriptCamera.transform.localPosition);
            CameraMotionScript.SetMotionState(true);
        }

        // The logo stays up for one second before the intro prefab camera is disabled.
        yield return new WaitForSeconds(1.0f);
	    IntroPrefabControl.I().DisableCamera();


		VOUI.instance.MakeInterruptable = true;

		DoConversation(Speaker.gameObject, new string[] { "INTRO_SHIP_10" });
		while (IsConversationRunning())
			yield return null;

		Application.LoadLevelAdditive("TheBar");
		while (Application.isLoadingLevel)
			yield return null;

		my_bar = GameObject.Find("TheBar").GetComponent<TheBarScript>();
		GameObject TheSHIPAI = GameObject.Find("TheBar/TheSHIPAI/MH_char_SHIP").gameObject;

		my_bar.SetIntroMode();

		TextManager.PlayVO("INTRO_SHIP_20");
        ShipSpeak(TheSHIPAI.animation, "talk2");

		while (VOUI.instance.IsPlaying())
			yield return null;

		yield return new WaitForSeconds(0.5f);

		TheBarScript.IntroModeReadyForTouch = true;
		ShipIdle(TheSHIPAI.animation, "idle1");

        // From this point OnSkip ends the scene instead of only advancing speech.
        ActivateSkipButton = true;

		while (TheBarScript.IsIntroMode)
		{
			if (TheBarScript.HasCharacterSelected)
			{
				string[] boy_strings = { "INTRO_SHIP_30", "INTRO_SHIP_40", "INTRO_SHIP_60" };
				string[] girl_strings = { "INTRO_SHIP_30", "INTRO_SHIP_40", "INTRO_SHIP_50" };

				if (PlayerProfile.I().GetPlayerCharacterType() == AvatarCharacter.AvatarTypes.AT_ROCKABILLY)
				{
				    ShipSpeak(TheSHIPAI.animation, "talk1");

				    TextManager.PlayVORand(boy_strings);
				}
				else
				{
				    ShipSpeak(TheSHIPAI.animation, "talk1");

				    TextManager.PlayVORand(girl_strings);
				}

				my_bar.ShowFirstTimePanel();
				TheBarScript.HasCharacterSelected = false;
			}

			// When the voice has stopped but talk1 is still running, the ship cross-fades back to
			// idle1.
			if (!VOUI.instance.IsPlaying() && TheSHIPAI.animation.IsPlaying("talk1"))
                ShipIdle(TheSHIPAI.animation, "idle1");

		    yield return null;
		}
	}

	IEnumerator						LastWords()
	{
		VOUI.instance.CancelVO();
		yield return new WaitForSeconds(0.15f);
		VOUI.instance.MakeInterruptable = false;

		if (my_bar != null && my_bar.gameObject != null)
            my_bar.gameObject.SetActiveRecursively(false);

		DoConversation(Speaker.gameObject, new string[] { "INTRO_SHIP_70" });
		while (IsConversationRunning())
			yield return null;

		yield return new WaitForSeconds(0.15f);

		FinishThisScene();
	}



    /// <summary>
    /// Blends the talk clip toward weight 0.6 and idle1 toward 0.4 so both play together. ShipIdle
    /// instead cross-fades to a single clip.
    /// </summary>
    void ShipSpeak(Animation anim, string talk_anim)
    {
        anim.Blend(talk_anim, 0.6f);
        anim.Blend("idle1", 0.4f);
    }

    void ShipIdle(Animation anim, string idle_anim)
    {
        anim.CrossFade(idle_anim);
    }
}
