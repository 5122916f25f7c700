/*
 * Plays the intro cutscene as one DoScene coroutine with camera, field-of-view and shield motion.
 * Start caches the script camera's starting pose, the close-up camera's pose as the target and a
 * raised shield position, then hides the actor and set. RunScene shows them again, flags the intro
 * as playing and starts DoScene. DoScene steps through conversation lines and sweeps camera and
 * shield once from start to target. It also cuts to SectionCamPos each time IntroPrefabControl
 * shows a panel. CameraMotion is switched off during each scripted move and re-enabled with a new
 * base position after it. Escape, skip and the end of the sequence lead to FinishThisScene, or to
 * AbortThisCutscene when TitleScreenMenu.IntroFix is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class SpeechSceneIntro_New: CutsceneBase
{
        public List<SpeechLine> Lines = new List<SpeechLine>();

        public string OpenAnimation;
	public Speaker Speaker;
	public GameObject ActivationRoot;
	public GameObject IntroFab;
	public GameObject ActorObject;
	public GameObject SetObject;
	public GameObject ShieldObject;
	public GameObject SectionCamPos;
	public Camera ScriptCamera;
	public Camera CloseUpCamera;
	public ParticleSystem AvatarMaskEffect;
	
	/// <summary>
	/// These poses are cached once in Start and reused by the sweep, by SetCameraPosFinal and by
	/// each return from SectionCamPos.
	/// </summary>
	Quaternion CameraDestOri = Quaternion.identity;
	Quaternion CameraStartOri = Quaternion.identity;
	
	Vector3 CameraDestPos = Vector3.zero;
	Vector3 CameraStartPos = Vector3.zero;
	
	/// <summary>
	/// The shield moves from its scene position to the same x and z at y = 6.3.
	/// </summary>
	Vector3 ShieldDestPos = Vector3.zero;
	Vector3 ShieldStartPos = Vector3.zero;
	
	GameObject IntroScreens;
	CameraMotion CameraMotionScript;
	/// <summary>
	/// When true, FinishThisScene ends the scene without starting ShipIntro.
	/// </summary>
	bool ForcedExit;


	void Start()
	{
		// CloseUpCamera only supplies a target pose; it is deactivated right after its transform
		// is read.
		CameraDestPos = CloseUpCamera.transform.position;
		CameraDestOri = CloseUpCamera.transform.rotation;
		
		CameraStartPos = ScriptCamera.transform.position;
		CameraStartOri = ScriptCamera.transform.rotation;
		
		CloseUpCamera.gameObject.SetActiveRecursively(false);
		
		ShieldStartPos = ShieldObject.transform.position;
		ShieldDestPos = ShieldStartPos;
		ShieldDestPos.y = 6.3f;
		
		ActorObject.SetActiveRecursively(false);
		SetObject.SetActiveRecursively(false);
	}
	
	
	void Update()
	{
		// Escape is checked on key release in every frame the component is enabled. With IntroFix
		// set, the intro is torn down through AbortThisCutscene rather than finishing into
		// ShipIntro.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (TitleScreenMenu.IntroFix)
				AbortThisCutscene();
			else
				OnSkip();
		}
	}
	

	public override void RunScene()
	{
		// Cleanup clears this static flag again.
		SpeechSceneShipIntro_New.IsIntroPlaying = true;
		Singleton<StorySystem>.instance.TurnOffMostCameras();
		
		ActorObject.SetActiveRecursively(true);
		SetObject.SetActiveRecursively(true);
		
		// The inherited MissionSelectionSuspended flag is raised only if a MissionSelection object
		// exists; AbortThisCutscene lowers it.
		MissionSelection = GameObject.Find("MissionSelection");
		if (MissionSelection != null)
			MissionSelectionSuspended = true;
			
		ScriptCamera.enabled = true;
		ScriptCamera.gameObject.active = true;
		// CameraMotionScript can be null, so every use below checks for that.
		CameraMotionScript = ScriptCamera.GetComponent<CameraMotion>();
		
		ActivationRoot.SetActiveRecursively(true);
		if (WorldScreenMenu.I() != null)
			WorldScreenMenu.I().SpaceShipTurnOff();
	
		IntroScreens = (GameObject)UnityEngine.Object.Instantiate(IntroFab);
		
		StartCoroutine(DoScene());
	}


	public override void Cleanup()
	{		
		// Turns back on the cameras that RunScene switched off.
		Singleton<StorySystem>.instance.TurnOnMostCameras();
		ActivationRoot.SetActiveRecursively(false);
		SpeechSceneShipIntro_New.IsIntroPlaying = false;
	}

	public override void OnSkip()
	{
		FinishThisScene();
	}


	/// <summary>
	/// amount grows by 0.0015 per frame, not per second, so reaching 1 takes about 667 frames. That
	/// is about 11 s at 60 fps; at 30 fps the 12 s loop ends near 0.54 and the camera stops short
	/// of its target.
	/// </summary>
	protected IEnumerator DoIntroStartCamera()
	{
		if (CameraMotionScript != null)
			CameraMotionScript.SetMotionState(false);
			
		float elapsedTime = 0.0f;
		float amount = 0.0f;
		
		while (elapsedTime < 12.0f)
		{
			amount += 0.0015f;
			ScriptCamera.transform.localPosition = Vector3.Slerp(ScriptCamera.transform.localPosition, Vector3.zero, amount);
			ScriptCamera.transform.position = Vector3.Slerp(CameraStartPos, CameraDestPos, amount);
			ScriptCamera.transform.rotation = Quaternion.Slerp(CameraStartOri, CameraDestOri, amount);
			ShieldObject.transform.position = Vector3.Slerp(ShieldStartPos, ShieldDestPos, amount);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		if (CameraMotionScript != null)
		{
			CameraMotionScript.SetCameraBasePos(ScriptCamera.transform.localPosition);
			CameraMotionScript.SetMotionState(true);
		}
	}
	
	/// <summary>
	/// rate converts total_time into progress per second: 0.25 s gives 4 per second, about 15
	/// frames at 60 fps. Slerp clamps the overshoot on the last frame, so the move ends exactly on
	/// new_pos and new_rot. The start pose is read at call time. Because it is started with an
	/// IEnumerator, StopCoroutine by name cannot stop it.
	/// </summary>
	protected IEnumerator MoveCamera(Vector3 new_pos, Quaternion new_rot, float total_time)
	{
		if (CameraMotionScript != null)
			CameraMotionScript.SetMotionState(false);
		
		float amount = 0.0f;
		float rate = 1.0f/total_time;
		
		Vector3 LocalCameraStartPos = ScriptCamera.transform.position;
		Quaternion LocalCameraStartOri = ScriptCamera.transform.rotation;
		
		Vector3 LocalCameraDestPos = new_pos;
		Quaternion LocalCameraDestOri = new_rot;
		
		while (amount < 1.0f)
		{
			amount += Time.deltaTime * rate;
			ScriptCamera.transform.position = Vector3.Slerp(LocalCameraStartPos, LocalCameraDestPos, amount);
			ScriptCamera.transform.rotation = Quaternion.Slerp(LocalCameraStartOri, LocalCameraDestOri, amount);
			yield return null;
		}
		
		if (CameraMotionScript != null)
		{
			CameraMotionScript.SetCameraBasePos(ScriptCamera.transform.localPosition);
			CameraMotionScript.SetMotionState(true);
		}
	}
	
	/// <summary>
	/// DoScene starts this by name, so StopCoroutine("SetFOVZoomIn") can end it. It advances per
	/// frame at the same 0.0015 step as the camera sweep.
	/// </summary>
	protected IEnumerator SetFOVZoomIn()
	{
		float elapsedTime = 0.0f;
		float amount = 0.0f;

		while (elapsedTime < 12.0f)
		{
			amount += 0.0015f;
			ScriptCamera.fov = MathS.Lerp(60.0f, 40.0f, amount);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
	
	protected IEnumerator SetFOVZoomOut()
	{
		// Stops zoom-in first so the two coroutines don't both write fov in the same frame.
		StopCoroutine("SetFOVZoomIn");
		float elapsedTime = 0.0f;
		float amount = 0.0f;

		while (elapsedTime < 2.0f)
		{
			// At 0.025 per frame, amount reaches 1 after 40 frames, about 0.67 s at 60 fps, well
			// inside the 2 s loop.
			amount += 0.025f;
			ScriptCamera.fov = MathS.Lerp(40.0f, 60.0f, amount);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
	
	protected void SetCameraPosFinal()
	{
		// Acts only when CameraMotion reports motion off, as it does while a scripted move is in
		// progress. It then stops both FOV coroutines and snaps camera and shield to their targets
		// before handing control back to CameraMotion.
		if (CameraMotionScript != null && !CameraMotionScript.GetMotionState())
		{
			StopCoroutine("SetFOVZoomIn");
			StopCoroutine("SetFOVZoomOut");
			ScriptCamera.transform.localPosition = Vector3.zero;
			ScriptCamera.transform.position = CameraDestPos;
			ScriptCamera.transform.rotation = CameraDestOri;
			ShieldObject.transform.position = ShieldDestPos;
			CameraMotionScript.SetCameraBasePos(ScriptCamera.transform.localPosition);
			CameraMotionScript.SetMotionState(true);
		}
	}

	
	protected IEnumerator DoScene()
	{
		yield return new WaitForSeconds(0.1f);

		// After the 0.1 s delay the camera is switched on again and CameraMotion takes the current
		// local position as its base.
		ScriptCamera.enabled = true;
		ScriptCamera.gameObject.active = true;
		
		if (CameraMotionScript != null)
		{
			CameraMotionScript.SetCameraBasePos(ScriptCamera.transform.localPosition);
			CameraMotionScript.SetMotionState(true);
		}

		// disable world select screen after intro starts
		TitleScreenMenu.I().DisableWorldSelectionScreen();


		StartConversationManually(Speaker.gameObject);
		
		// Started by name so the StopCoroutine calls by name below can end it.
		StartCoroutine("SetFOVZoomIn");
		
		AudioManager.I().PlayGeneralSoundEvent("INTRO;AMBIENCE", SoundManager.Channel.CHANNEL_FX2);

		DoManualConversationLine("GAME_INTRO_10");
		while (IsConversationRunning()) yield return null;
		
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.2f);
			
		DoManualConversationLine("GAME_INTRO_20");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.2f);
		
		// Waits up to 2 s into GAME_INTRO_30, or until it is skipped, then starts the opening
		// effects while the line keeps playing; the line is waited out after the sweep.
		float break_time = Time.time + 2f;
		DoManualConversationLine("GAME_INTRO_30");
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;

		AvatarMaskEffect.Stop();
		AvatarMaskEffect.Clear();
		
		ActivationRoot.animation[OpenAnimation].speed = 1.0f;
		ActivationRoot.animation[OpenAnimation].wrapMode = WrapMode.PingPong;
		ActivationRoot.animation.Play(OpenAnimation);
		AudioManager.I().PlayGeneralSoundEventOneShot("INTRO;OPENANIM", SoundManager.Channel.CHANNEL_FX2);
		
		// CameraMotion is switched off so it doesn't move the camera during the scripted sweep.
		if (CameraMotionScript != null)
			CameraMotionScript.SetMotionState(false);
		
		float elapsedTime = 0.0f;
		
		StartCoroutine("SetFOVZoomOut");

		while (elapsedTime < 1.0f)
		{
			// amount reaches 1 at 0.75 s, and Unity's Slerp clamps t, so the last 0.25 s of the 1
			// s loop holds camera and shield on target. For example, at 0.375 s amount is 0.5,
			// halfway.
			float amount = elapsedTime/0.75f;
			ScriptCamera.transform.localPosition = Vector3.Slerp(ScriptCamera.transform.localPosition, Vector3.zero, amount);
			ScriptCamera.transform.position = Vector3.Slerp(CameraStartPos, CameraDestPos, amount);
			ScriptCamera.transform.rotation = Quaternion.Slerp(CameraStartOri, CameraDestOri, amount);
			ShieldObject.transform.position = Vector3.Slerp(ShieldStartPos, ShieldDestPos, amount);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		if (CameraMotionScript != null)
		{
			CameraMotionScript.SetCameraBasePos(ScriptCamera.transform.localPosition);
			CameraMotionScript.SetMotionState(true);
		}

		while (IsConversationRunning()) yield return null;
		
		// Stops whichever FOV coroutine is still running and pins fov to 60, so later lines start
		// from the same view whatever the zoom reached.
		StopCoroutine("SetFOVZoomIn");
		StopCoroutine("SetFOVZoomOut");
		ScriptCamera.fov = 60.0f;
		
		DoManualConversationLine("GAME_INTRO_50");
		while (IsConversationRunning()) yield return null;
		
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.45f);

		SetCameraPosFinal();

		DoManualConversationLine("GAME_INTRO_60");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.4f);

		// GAME_INTRO_70 plays for up to 3 s, then the camera cuts to SectionCamPos while the
		// planets show for up to 6 s more or until a skip. The same show, wait, return and
		// DisableCamera pattern repeats later for Net, Money, Shop and Indiginous.
		DoManualConversationLine("GAME_INTRO_70");
		break_time = Time.time + 3;
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;


		StartCoroutine(MoveCamera(SectionCamPos.transform.position, SectionCamPos.transform.rotation, 0.25f));
		IntroPrefabControl.I().ShowPlanets();		
		break_time = Time.time + 6f;
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;
			
		// MoveCamera reads its start pose when called, so the return begins wherever the 0.25 s
		// move toward SectionCamPos has got to.
		StartCoroutine(MoveCamera(CameraDestPos, CameraDestOri, 0.25f));
		IntroPrefabControl.I().DisableCamera();

		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);
		
		// GAME_INTRO_82 is not waited on right away: after 2 s the skip button pulses for 2 s,
		// then the line is waited out.
		DoManualConversationLine("GAME_INTRO_82");
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(2.0f);
			
		PulseSkipButton(true);
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(2.0f);

		PulseSkipButton(false);

		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_110");
		
		break_time = Time.time + 2.75f;
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;

		StartCoroutine(MoveCamera(SectionCamPos.transform.position, SectionCamPos.transform.rotation, 0.25f));
		IntroPrefabControl.I().ShowNet();

		while (IsConversationRunning()) yield return null;

		StartCoroutine(MoveCamera(CameraDestPos, CameraDestOri, 0.25f));
		IntroPrefabControl.I().DisableCamera();

		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_120");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_160");
		break_time = Time.time + 3.15f;
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;

		StartCoroutine(MoveCamera(SectionCamPos.transform.position, SectionCamPos.transform.rotation,  0.25f));		
		IntroPrefabControl.I().ShowMoney();
		while (IsConversationRunning()) yield return null;
		StartCoroutine(MoveCamera(CameraDestPos, CameraDestOri,  0.25f));
		IntroPrefabControl.I().DisableCamera();
		
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_200");
		break_time = Time.time + 4.5f;
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;
		StartCoroutine(MoveCamera(SectionCamPos.transform.position, SectionCamPos.transform.rotation, 0.25f));
		IntroPrefabControl.I().ShowShop();

		while (IsConversationRunning()) yield return null;
		StartCoroutine(MoveCamera(CameraDestPos, CameraDestOri, 0.25f));
		IntroPrefabControl.I().DisableCamera();

		
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_260");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);
	
		
		DoManualConversationLine("GAME_INTRO_270");

		break_time = Time.time + 2.5f;
		while (!LastLineWasSkipped() && Time.time < break_time)
			yield return null;
		StartCoroutine(MoveCamera(SectionCamPos.transform.position, SectionCamPos.transform.rotation,  0.25f));

		IntroPrefabControl.I().ShowIndiginous();

		while (IsConversationRunning()) yield return null;
		StartCoroutine(MoveCamera(CameraDestPos, CameraDestOri,  0.25f));
		IntroPrefabControl.I().DisableCamera();

		// This 0.5 s pause has no skip check, so it is kept even after a skip.
		yield return new WaitForSeconds(0.5f);
		
		DoManualConversationLine("GAME_INTRO_320a");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);
		
		// The logo shows only if GAME_INTRO_320a was not skipped, and gets 0.75 s on screen before
		// FinishThisScene.
		if (!LastLineWasSkipped())
		{
			IntroPrefabControl.I().ShowLogo();
			yield return new WaitForSeconds(0.75f);
		}
		
		FinishThisScene();
	}
	

	void PulseSkipButton(bool start)
	{
		// The skip button background is found by its full hierarchy path, so it must exist there
		// or go is null. Calls must alternate: each true adds another TweenScale, and false
		// removes the one GetComponent returns.
		GameObject go = GameObject.Find("SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button/Background");
		
		if (start)
		{
			TweenScale t = go.AddComponent<TweenScale>();
			t.from = new Vector3(96.0f, 96.0f, 1.0f);
			t.to = new Vector3(130.0f, 130.0f, 1.0f);
			t.style = UITweener.Style.PingPong;
			t.duration = 0.35f;
		}
		else
		{
			TweenScale t = go.GetComponent<TweenScale>();
			t.style = UITweener.Style.Once;
			t.Reset();
			// Destroy only takes effect at the end of the frame, so the scale is reset directly to
			// the 96 base size.
			GameObject.Destroy(t);
			go.transform.localScale = new Vector3(96.0f, 96.0f, 1.0f);
		}
	}


	void FinishThisScene()
	{
		// Reached from the end of DoScene and from OnSkip. CameraMotion is switched off first so
		// it no longer moves the camera after the scene ends.
		if (CameraMotionScript != null)
			CameraMotionScript.SetMotionState(false);		
	
		EndConversationManually();
		AudioManager.I().StopGeneralSoundEvent();

		if (!ForcedExit)
			StartScene("ShipIntro");
			
		ActorObject.SetActiveRecursively(false);
		SetObject.SetActiveRecursively(false);
	}
	
	
	/// <summary>
	/// Escape path when IntroFix is set: it calls the base Finish instead of starting ShipIntro,
	/// undoes what RunScene set up, removes leftover intro objects and reopens settings.
	/// </summary>
	void AbortThisCutscene()
	{
		if (CameraMotionScript != null)
			CameraMotionScript.SetMotionState(false);		
	
		Finish();
		EndConversationManually();		
		ActorObject.SetActiveRecursively(false);
		SetObject.SetActiveRecursively(false);
		
		if (MissionSelectionSuspended && MissionSelection != null)
			MissionSelectionSuspended = false;


		AudioManager.I().StopGeneralSoundEvent();
		
		// destroy left over cutscene bits
		GameObject go = null;
		
		// set background manager to false
		go = GameObject.Find("BackgroundRoot");
		if (go != null)
			go.SetActiveRecursively(false);
		
		// Instantiated objects take the prefab name plus "(Clone)", so this finds a spawned copy
		// of a prefab named INTRO.
		go = GameObject.Find("INTRO(Clone)");
		if (go != null)
			UnityEngine.Object.Destroy(go);
		
		go = GameObject.Find("GUIRoot");
		if (go != null)
			UnityEngine.Object.Destroy(go);
		
		// if intro hasn't been played, then show menu again
		if (TitleScreenMenu.IntroFix)
		{
			// IntroFix is cleared, then settings open through TitleScreenMenu when an instance
			// exists.
			TitleScreenMenu.IntroFix = false;
			if (TitleScreenMenu.I() != null)
				TitleScreenMenu.I().OnClickSettings();
		}
		
		// Turns back on the cameras RunScene turned off, because this path doesn't go through
		// ShipIntro.
		Singleton<StorySystem>.instance.TurnOnMostCameras();
	}
}
