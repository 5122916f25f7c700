/*
 * Plays the intro as one timed coroutine of numbered conversation lines. RunScene turns on the
 * script camera and ActivationRoot, spawns IntroFab and starts DoScene. DoScene steps through the
 * lines and fires the open animation, a camera move and IntroPrefabControl displays between them.
 * The end of DoScene and OnSkip both go through FinishThisScene, which hands off to the ShipIntro
 * scene; Cleanup only deactivates ActivationRoot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class SpeechSceneIntro: CutsceneBase
{
        public List<SpeechLine> Lines = new List<SpeechLine>();

        public string OpenAnimation;
	public Speaker Speaker;
	public GameObject ActivationRoot;
	public GameObject IntroFab;
	public Camera ScriptCamera;
	GameObject IntroScreens;
	public Vector3 CameraPos = Vector3.zero;

	public override void RunScene()
	{
		ScriptCamera.enabled = true;
		ScriptCamera.gameObject.active = true;
		// ActivationRoot must be active because DoScene later plays OpenAnimation on its Animation
		// component.
		ActivationRoot.SetActiveRecursively(true);
		if (WorldScreenMenu.I() != null)
			WorldScreenMenu.I().SpaceShipTurnOff();

		IntroScreens = (GameObject)UnityEngine.Object.Instantiate(IntroFab);

		StartCoroutine(DoScene());
	}

        public override void Cleanup()
	{
		ActivationRoot.SetActiveRecursively(false);
	}

        public override void OnSkip()
	{
		FinishThisScene();
	}


	protected IEnumerator DoScene()
	{
		yield return new WaitForSeconds(0.1f);

		// The script camera is switched on again right after TurnOffMostCameras so it stays on
		// whatever that call disables.
		Singleton<StorySystem>.instance.TurnOffMostCameras();
		ScriptCamera.enabled = true;
		ScriptCamera.gameObject.active = true;

		StartConversationManually(Speaker.gameObject);
		AudioManager.I().PlayGeneralSoundEvent("INTRO;AMBIENCE", SoundManager.Channel.CHANNEL_FX2);

		// Each line follows the same pattern: start it, yield every frame while
		// IsConversationRunning is true, then pause only if LastLineWasSkipped is false, so
		// skipping a line also drops the gap after it.
		DoManualConversationLine("GAME_INTRO_10");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_20");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_30");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.25f);

		// GAME_INTRO_40 is not waited on here: the 1 s pause, open animation and camera move run
		// while it plays, and the wait before GAME_INTRO_50 lets it end.
		DoManualConversationLine("GAME_INTRO_40");
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(1.0f);

		ActivationRoot.animation[OpenAnimation].speed = 1.0f;
		// PingPong makes the open animation run forward and back repeatedly instead of stopping at
		// its last frame.
		ActivationRoot.animation[OpenAnimation].wrapMode = WrapMode.PingPong;
		ActivationRoot.animation.Play(OpenAnimation);
		AudioManager.I().PlayGeneralSoundEventOneShot("INTRO;OPENANIM", SoundManager.Channel.CHANNEL_FX2);

		CameraPos = ScriptCamera.transform.position;

		float elapsedTime = 0.0f;
		Vector3 startingPos = ScriptCamera.transform.position;
		Vector3 newPos = new Vector3(0.0f, -2.75f, -20.06f);

		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.75f);

		// The loop ends at 0.5 s but divides by 0.75, so t peaks near 0.67 and the camera stops
		// about two thirds of the way to newPos. Vector3.Slerp treats both positions as vectors
		// from the origin, so the path arcs instead of running straight.
		while (elapsedTime < 0.5f)
		{
			ScriptCamera.transform.position = Vector3.Slerp(startingPos, newPos, (elapsedTime / 0.75f));
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		while (IsConversationRunning()) yield return null;
		DoManualConversationLine("GAME_INTRO_50");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.75f);

		DoManualConversationLine("GAME_INTRO_60");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		// Like GAME_INTRO_40, this line plays during the 3 s pause and is waited out afterwards.
		DoManualConversationLine("GAME_INTRO_70");
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(3.0f);


		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_82");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_100");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_110");
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(5.0f);

		// ShowNet starts about 5 s into GAME_INTRO_110 while the line still plays; DisableCamera
		// waits until the line has ended.
		IntroPrefabControl.I().ShowNet();

		while (IsConversationRunning()) yield return null;
		IntroPrefabControl.I().DisableCamera();

		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_120");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_140");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_150");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_160");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_170");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_180");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_200");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_220");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_260");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_270");
		// This 2.4 s wait has no skip check, so it still applies when the line was skipped; the
		// 0.5 s wait below also has none.
		yield return new WaitForSeconds(2.4f);

		IntroPrefabControl.I().ShowIndiginous();

		while (IsConversationRunning()) yield return null;
		IntroPrefabControl.I().DisableCamera();

		yield return new WaitForSeconds(0.5f);
		DoManualConversationLine("GAME_INTRO_280"); 
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		DoManualConversationLine("GAME_INTRO_320a");
		while (IsConversationRunning()) yield return null;
		if (!LastLineWasSkipped())
			yield return new WaitForSeconds(0.5f);

		FinishThisScene();
	}

	/// <summary>
	/// Ends the conversation and stops the ambience before starting ShipIntro, so neither carries
	/// over into the next scene.
	/// </summary>
	void FinishThisScene()
	{
		EndConversationManually();
		AudioManager.I().StopGeneralSoundEvent();
		StartScene("ShipIntro");
	}
}
