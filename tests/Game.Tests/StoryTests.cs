/*
 * Runs story scenes on the booted game and records each subtitle the speech bubble shows. The
 * tests cover the intro's lines and sections, the hand-over to the bar, skipping by button, tap
 * and pad, subtitles turned off, standard scenes with their music ducking, one-off voice lines,
 * and an older set of scene classes. The instance StepUntil both advances the host and samples the
 * bubble after every frame, so a test that must see subtitles waits through it rather than through
 * Host.Step alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class StoryTests : GameTest
{
	/// Subtitles seen in the bubble, in order, while its UI and subtitle roots were showing.
	readonly List<string> shown = new List<string>();

	/// <summary>
	/// Samples after each step, so a line shown and replaced within one frame is missed, and the
	/// same line twice in a row is kept once; 3000 frames bounds a whole intro.
	/// </summary>
	bool StepUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done()) return true;
			Host.Step();
			SpeechBubble b = SpeechBubble.instance;
			// Both roots must be active, so with subtitles off nothing is recorded, as the
			// subtitles test asserts with an empty list.
			if (b != null && b.RootOfUI.active && b.RootOfSubtitles.active && b.Label.text != ""
				&& (shown.Count == 0 || shown[shown.Count - 1] != b.Label.text))
				shown.Add(b.Label.text);
		}
		return done();
	}

	/// <summary>
	/// A speaker counts as talking only while its talk1 animation plays under the standard scene's
	/// root, so this reads false once that scene is gone.
	/// </summary>
	static bool Talking(string who)
	{
		GameObject go = GameObject.Find("StoryScreen/StoryScriptRoot/StandardScene/" + who + "Root/" + who);
		return go != null && go.animation.IsPlaying("talk1");
	}

	/// <summary>
	/// Expected subtitles are looked up through the text table, not written as fixed strings.
	/// </summary>
	static string T(string key) => TextManager.GetText(key);

	[Fact]
	public void IntroTalksShowsTheSectionsHandsOnToTheBarAndFinishes()
	{
		Boot();
		Camera worldCam = GameObject.Find("MissionSelection/MainMenuCamera").camera;
		// Switched on by hand so the test can see the story turn it off and then back on.
		worldCam.enabled = true;

		StorySystem story = Singleton<StorySystem>.instance;
		story.StartScene("GameIntro");
		Assert.Contains("StoryLevel_New", Host.LevelsRequested);
		var sections = new List<string>();
		bool camOff = false, skipUnseen = false;
		Camera skipCam = ManualSingleton<SkipButton>.instance.Root.camera;   // the skip button's
		// The lambda runs before each step and accumulates whether either camera was ever off,
		// plus the order in which INTRO's non-camera children first became active; it stops once
		// the bar exists.
		Assert.True(StepUntil(() =>
		{
			camOff |= !worldCam.enabled;
			skipUnseen |= !skipCam.enabled;
			var intro = GameObject.Find("INTRO(Clone)");
			if (intro != null)
				foreach (Transform t in intro.transform)
					if (t.gameObject.activeSelf && t.camera == null && !sections.Contains(t.name)) sections.Add(t.name);
			return GameObject.Find("TheBar") != null;
		}));
		Assert.True(camOff);
		// The skip button's camera must stay on for the whole intro.
		Assert.False(skipUnseen);
		Assert.Equal(new[] { T("GAME_INTRO_10"), T("GAME_INTRO_20"), T("GAME_INTRO_30") }, shown.GetRange(0, 3));
		Assert.Contains(T("GAME_INTRO_320a"), shown);
		Assert.Equal(T("INTRO_SHIP_10"), shown[shown.Count - 1]);
		Assert.Equal(new[] { "Planets", "Net", "Money", "Shop", "Indiginous", "Logo" }, sections);

		// The bar: the ship welcomes on VOUI, the player picks a character, the ship answers.
		Assert.True(StepUntil(() => TheBarScript.IsIntroMode && TheBarScript.IntroModeReadyForTouch));
		Assert.Contains(T("INTRO_SHIP_20"), shown);
		GameObject.Find("TheBar").SendMessage("PickCharPlateGirl");
		// Allows up to 5 frames for the ship's voiced answer to start.
		Assert.True(StepUntil(() => VOUI.instance.IsPlaying(), 5));
		// The answer may be any of three lines, so any of them is accepted as the last one shown.
		Assert.Contains(shown[shown.Count - 1], new[] { T("INTRO_SHIP_30"), T("INTRO_SHIP_40"), T("INTRO_SHIP_50") });
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, PlayerProfile.I().GetPlayerCharacterType());

		// Skip: the ship's last words, then the story hands back to the planet screen.
		GameObject.Find("SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button").SendMessage("OnClick");
		Assert.True(StepUntil(() => !story.Running));
		// Skipping in the bar still plays the ship's closing line before the story ends.
		Assert.Equal(T("INTRO_SHIP_70"), shown[shown.Count - 1]);
		Assert.False(TheBarScript.IsIntroMode);
		Assert.False(story.Loaded);
		Assert.True(worldCam.enabled);
		// The story screen and the skip button's camera are removed one frame after the story
		// stops.
		Host.Step();
		Assert.Null(GameObject.Find("StoryScreen"));
		Assert.Null(GameObject.Find("SkipButton/Camera"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASceneAskedForWhileTheStoryLevelLoadsStartsOnItsOneLoad()
	{
		PlayerPrefs.SetInt("INTRO", 1);   // the title loads no story ahead
		Boot();
		StorySystem story = Singleton<StorySystem>.instance;
		story.BeginLoad();
		// The scene is asked for before the story level arrives; it must start on that one load
		// rather than request the level again.
		story.StartScene("GameIntro");
		Assert.True(StepUntil(() => GameObject.Find("INTRO(Clone)") != null));
		// Exactly one request for the story level, and exactly one StoryScreen in the scene.
		Assert.Single(Host.LevelsRequested, "StoryLevel_New".Equals);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(StoryScreen)));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SubtitlesOffHideTheTextAndATapOnTheBubbleSkipsTheLineOrGamepadYTheScene()
	{
		// Set before boot: the bubble still fills its label, but its subtitle root stays hidden.
		PlayerProfile.I().ShowSubtitles = false;
		Boot();
		StorySystem story = Singleton<StorySystem>.instance;
		story.StartScene("GameIntro");
		SpeechBubble bubble = SpeechBubble.instance;
		Assert.True(StepUntil(() => bubble.Label.text == T("GAME_INTRO_10")));
		Assert.True(bubble.RootOfUI.active);
		Assert.False(bubble.RootOfSubtitles.active);

		// A tap on the bubble's Next ends the line: the next one comes in the next frame.
		GameObject.Find("SpeechBubble/UI/Next").SendMessage("OnClick");
		Host.Step();
		Assert.Equal(T("GAME_INTRO_20"), bubble.Label.text);

		// Gamepad Y on the skip button: the whole intro is skipped, the ship intro starts.
		Host.SetButton("ButtonY", true);
		Host.Step();
		Host.SetButton("ButtonY", false);
		GameObject scripts = GameObject.Find("StoryScreen/StoryScriptRoot");
		Assert.False(scripts.transform.Find("GameIntro").gameObject.active);
		Assert.True(scripts.transform.Find("ShipIntro").gameObject.active);

		// Before the bar is ready a skip only ends the current line: the bar comes at once.
		Assert.True(StepUntil(() => bubble.Label.text == T("INTRO_SHIP_10")));
		GameObject.Find("SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button").SendMessage("OnClick");
		Host.Step(2);
		Assert.NotNull(GameObject.Find("TheBar"));
		Assert.True(story.Running);
		// With subtitles off, the recorder saw nothing at all.
		Assert.Empty(shown);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlanetUnlockedStandardSceneTalksWithZubZubOrTheShipAndDucksTheMusic()
	{
		Boot();
		AudioManager.I().PlayMenuMusic();
		AudioSource music = AudioManager.I().gameObject.GetComponents<AudioSource>()[0];
		Host.Step();
		// Read one frame after the music starts, as the full level the ducking is measured
		// against.
		float full = music.volume;
		StorySystem story = Singleton<StorySystem>.instance;

		story.CallStandardScene("BOSS", new[] { "PLANET_UNLOCKED_ICE" });
		Assert.True(StepUntil(() => shown.Contains(T("PLANET_UNLOCKED_ICE"))));
		Host.Step();
		Assert.True(Talking("ZubZub"));
		Assert.False(Talking("Ship"));
		// During the line the music drops to a fifth, so a full volume of 1 becomes 0.2, compared
		// to four decimal places.
		Assert.Equal(full * 0.2f, music.volume, 4);
		Assert.True(StepUntil(() => !story.Running));
		Host.Step();
		// One frame after the story stops, the volume is back to full.
		Assert.Equal(full, music.volume, 4);

		// Both keys play in order and are appended after the ICE line, since shown is not cleared.
		story.CallStandardScene("SHIP", new[] { "PLANET_UNLOCKED_LAVA", "PLANET_UNLOCKED_GHOST" });
		Assert.True(StepUntil(() => Talking("Ship"), 60));
		Assert.True(StepUntil(() => !story.Running));
		Assert.Equal(new[] { T("PLANET_UNLOCKED_ICE"), T("PLANET_UNLOCKED_LAVA"), T("PLANET_UNLOCKED_GHOST") }, shown);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OneOffVoiceLinePlaysOnVOUIWithItsSubtitleAndRandomLinesPickOneOfTheirKeys()
	{
		Boot();
		VOUI vo = VOUI.instance;
		TextManager.PlayVO("LC_SHIP_LEVEL_FAIL_10");
		Assert.True(vo.IsPlaying());
		Assert.Equal(T("LC_SHIP_LEVEL_FAIL_10"), SpeechBubble.instance.Label.text);
		Assert.Equal("LC_SHIP_LEVEL_FAIL_10", vo.audio.clip.name);
		TextManager.PlayVO("LC_SHIP_LEVEL_FAIL_20"); // not interruptable: ignored while playing
		Assert.Equal(T("LC_SHIP_LEVEL_FAIL_10"), SpeechBubble.instance.Label.text);
		// The voice still plays after 25 frames and has stopped by 35.
		Host.Step(25);
		Assert.True(vo.IsPlaying()); // until the bubble has shown the line for the clip's length
		Host.Step(10);
		Assert.False(vo.IsPlaying());
		Host.Step(20);
		Assert.False(SpeechBubble.instance.RootOfUI.active); // slid out

		// A locked planet's tap says one of PLANET_LOCKED_10.._30.
		var planet = GameObject.Find("Planet4Locked");
		WorldScreenMenu.WorldScreenMenuActive = true;
		// The planet screen flag lets the locked planet answer taps, and the interruptable flag
		// lets each tap replace the previous line.
		vo.MakeInterruptable = true;
		var said = new HashSet<string>();
		// Twenty taps, one frame each, are expected to hit all three random lines; the set must be
		// exactly those three.
		for (int i = 0; i < 20; i++)
		{
			planet.SendMessage("OnClick");
			Host.Step();
			said.Add(SpeechBubble.instance.Label.text);
		}
		Assert.Equal(new HashSet<string> { T("PLANET_LOCKED_10"), T("PLANET_LOCKED_20"), T("PLANET_LOCKED_30") }, said);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OlderIntroShipIntroAndTemplateScenesRunTheSameWay()
	{
		// Replaces the host's level builder before Boot, so the story level is built from the
		// older scene classes.
		StoryWorld.Older();
		Boot();
		StorySystem story = Singleton<StorySystem>.instance;
		story.StartScene("GameIntro");
		Assert.True(StepUntil(() => TheBarScript.IsIntroMode && TheBarScript.IntroModeReadyForTouch));
		Assert.Equal(T("GAME_INTRO_10"), shown[0]);
		Assert.Contains(T("GAME_INTRO_280"), shown);
		// the bar's pad menu picks its first plate as it opens: the ship may answer that pick already
		Assert.Equal(new[] { T("INTRO_SHIP_10"), T("INTRO_SHIP_20") }, shown.GetRange(shown.IndexOf(T("INTRO_SHIP_10")), 2));
		GameObject.Find("SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button").SendMessage("OnClick");
		Assert.True(StepUntil(() => !story.Running));
		Assert.Equal(T("INTRO_SHIP_70"), shown[shown.Count - 1]);

		shown.Clear();
		// Counts the title requests so far, so the wait below ends on the next request, which the
		// template scene makes when it finishes.
		int titles = Host.LevelsRequested.FindAll(n => n == "GameTitle").Count;
		story.StartScene("TemplateScene");
		Assert.True(StepUntil(() => Host.LevelsRequested.FindAll(n => n == "GameTitle").Count > titles));
		// The template's own lines, in order: its first line, then its other two.
		Assert.Equal(new[] { "First", "Second", "Third" }, shown);
		Assert.False(story.Running);
		Assert.Empty(Host.Errors);
	}
}
