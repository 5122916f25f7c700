/*
 * Plays the ship intro cutscene. RunScene activates the scene root and starts DoScene, which
 * speaks an opening line and loads TheBar additively. It then loops while the bar is in intro
 * mode, answering each character selection with a random voice line. The first skip runs
 * LastWords, which cancels the voice, hides the bar and speaks a closing line before finishing; a
 * second skip finishes at once. Cleanup destroys the bar and turns cameras back on, and it also
 * loads GameTitle when TitleScreenMenu.IntroFix is set.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



class SpeechSceneShipIntro : CutsceneBase
{
    public string				OpenAnimation;
    public Speaker				Speaker;
    public List<SpeechLine>		Lines = new List<SpeechLine>();
    public Vector3				CameraPos = Vector3.zero;
	public GameObject			ActivationRoot;

	public GameObject			TheBar;
	public Camera				UICamera;
	private TheBarScript		my_bar;
	private bool				FinishShipCalled;

	public						SpeechSceneShipIntro() : base() {}

	public override void RunScene()
	{
        ActivationRoot.SetActiveRecursively(true);
        StartCoroutine(DoScene());
	}

	public override void Cleanup()
	{
		if (TitleScreenMenu.IntroFix)
		{
			Application.LoadLevel("GameTitle");
			TitleScreenMenu.IntroFix = false;
		}

		if (my_bar != null)
			Destroy(my_bar.gameObject);

		Singleton<StorySystem>.instance.TurnOnMostCameras();
		WorldScreenMenu.I().SpaceShipTurnOn();
	}

	/// <summary>
	/// FinishShipCalled makes sure the closing conversation starts only once; any later skip calls
	/// FinishThisScene directly.
	/// </summary>
	public override void OnSkip()
	{
		if (!FinishShipCalled)
		{
			StartCoroutine("LastWords");
			FinishShipCalled = true;
		}
		else
			FinishThisScene();
	}

	void						FinishThisScene()
	{
        Finish();
	}

	protected IEnumerator		DoScene()
	{
		// Without IntroFix the title screen stays active and only its cameras are disabled; with
		// IntroFix the whole TitleScreen object is deactivated.
		if (!TitleScreenMenu.IntroFix)
		{
			var cam = GameObject.Find("TitleScreen").GetComponentsInChildren<Camera>();
			for (int c = 0; c < cam.Length; ++c)
				cam[c].enabled = false;
		}
		else
			GameObject.Find("TitleScreen").SetActiveRecursively(false);

		VOUI.instance.MakeInterruptable = true;

		DoConversation(Speaker.gameObject,
					   new string[] { "INTRO_SHIP_10" });

		while (IsConversationRunning())
			yield return null;

		Application.LoadLevelAdditive("TheBar");

		// The additive load completes on a later frame, so the coroutine waits here before looking
		// up TheBar objects by name.
		while (Application.isLoadingLevel)
			yield return null;

		my_bar = GameObject.Find("TheBar").GetComponent<TheBarScript>();
		GameObject TheSHIPAI = GameObject.Find("TheBar/TheSHIPAI/MH_char_SHIP").gameObject;

		my_bar.SetIntroMode();

		TextManager.PlayVO("INTRO_SHIP_20");
		TheSHIPAI.animation.Play("talk2");

		while (VOUI.instance.IsPlaying())
			yield return null;

		yield return new WaitForSeconds(0.5f);

		TheBarScript.IntroModeReadyForTouch = true;
		TheSHIPAI.animation.Play("idle1");

		// Polls once per frame until TheBarScript.IsIntroMode becomes false. Resetting
		// HasCharacterSelected makes each selection produce exactly one voice line and one
		// first-time panel.
		while (TheBarScript.IsIntroMode)
		{
			if (TheBarScript.HasCharacterSelected)
			{
				string[] boy_strings = { "INTRO_SHIP_30", "INTRO_SHIP_40", "INTRO_SHIP_60" };
				string[] girl_strings = { "INTRO_SHIP_30", "INTRO_SHIP_40", "INTRO_SHIP_50" };

				if (PlayerProfile.I().GetPlayerCharacterType() == AvatarCharacter.AvatarTypes.AT_ROCKABILLY)
				{
					TheSHIPAI.animation.Play("talk1");
					TextManager.PlayVORand(boy_strings);
				}
				else
				{
					TheSHIPAI.animation.Play("talk1");
					TextManager.PlayVORand(girl_strings);
				}

                my_bar.ShowFirstTimePanel();
				TheBarScript.HasCharacterSelected = false;
			}

			// Returns the ship to idle1 once the voice has stopped but talk1 is still playing.
			if (!VOUI.instance.IsPlaying() && TheSHIPAI.animation.IsPlaying("talk1"))
				TheSHIPAI.animation.Play("idle1");

		    yield return null;
		}
	}

	IEnumerator					LastWords()
	{
		VOUI.instance.CancelVO();
		yield return new WaitForSeconds(0.15f);
		VOUI.instance.MakeInterruptable = false;

		if (my_bar != null && my_bar.gameObject != null)
		    my_bar.gameObject.SetActiveRecursively(false);

		DoConversation(Speaker.gameObject,
					   new string[] { "INTRO_SHIP_70" });

		while (IsConversationRunning())
			yield return null;

		yield return new WaitForSeconds(0.15f);

		FinishThisScene();
	}
}
