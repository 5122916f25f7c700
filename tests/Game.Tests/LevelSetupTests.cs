/*
 * Tests that a level is set up and waits for the start press, then counts down to play, pauses and
 * resumes on Escape, and gives each world its own look. Each test enters through
 * LevelKit.LoadLevel or StartLevel and passes NoAliens as the setup hook. It switches SpawnControl
 * off once the level is in, and it ends by checking that Host recorded no errors. Press is the key
 * input used by the pause test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// Level set-up and intro, pause and resume.
public class LevelSetupTests : GameTest
{
	/// The aliens' own job is elsewhere: these levels start with none (the tests then switch SpawnControl off).
	internal static void NoAliens()
	{
		// This runs as LoadLevel's setup hook, after the level is picked and before its button
		// loads it, so the level set-up reads this value.
		WorldManager.CurrentLevel.StartWithNoAliens = 0;
	}

	/// <summary>
	/// Presses the key for one frame and releases it for the next, so the game sees both the down
	/// and the up; each press costs two frames.
	/// </summary>
	static void Press(KeyCode key)
	{
		Host.SetKey(key, true);
		LevelKit.Step(1);
		Host.SetKey(key, false);
		LevelKit.Step(1);
	}

	[Fact]
	public void LevelIsSetUpWaitsForStartThenCountsDownToPlay()
	{
		// The load screen asked for again while the level loads: one load.
		LevelKit.LoadLevel("Forest", 4, NoAliens, () => LoadLevelScreen.I().ShowLoadLevelScreen());
		// This is switched off only after LoadLevel returns, once the level scene is loaded.
		SpawnControl.I().enabled = false;
		Assert.Empty(Host.Errors);
		// The clicked hook asked for the load screen a second time, yet exactly one request for
		// GameLevel is made.
		Assert.Single(Host.LevelsRequested, "GameLevel".Equals);
		// Set up: track prepared, world look applied, challenges armed, waiting for the press.
		Assert.True(LevelManager.I().IsLevelReady);
		Assert.NotNull(GameObject.Find("StartBlock"));
		Assert.NotNull(GameObject.Find("ForestFogPlane"));
		Assert.True(RenderSettings.fog);
		Assert.NotEmpty(MiniMissionManager.ActiveMiniMissions);
		Assert.Equal("PRESS   TO START", GameObject.Find("LoadingButton").GetComponent<UILabel>().text);
		Assert.True(LoadLevelScreen.I().ButtonX.activeSelf);
		// Thirty frames without the press still leave the state at STATE_NONE: the level waits.
		LevelKit.Step(30);
		Assert.Equal(TheGame.eGameState.STATE_NONE, TheGame.GameState);
		Assert.True(LevelKit.Tiles().Count >= 10);
		Vector3 start = LevelKit.PlayerRig.transform.position;

		LoadLevelScreen.I().StartLevel();
		// This records each change of LevelMessage and stops after 60 frames in play or 300 frames
		// in all. Blanks are dropped at the check, so the countdown must read exactly 3, 2, 1.
		List<string> shown = new List<string>();
		int after = 0;
		for (int i = 0; i < 300 && after < 60; i++)
		{
			LevelKit.Step(1);
			string text = GUIScript.I().LevelMessage.text;
			if (shown.Count == 0 || shown[shown.Count - 1] != text) shown.Add(text);
			if (TheGame.GameState == TheGame.eGameState.STATE_PLAY) after++;
		}
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.Equal(new[] { "3", "2", "1" }, shown.FindAll(s => s != ""));
		Assert.Equal("", GUIScript.I().LevelMessage.text);
		Assert.Null(GameObject.Find("LevelLoading/Camera"));
		Assert.True(LevelKit.GameCamera.GetComponent<Camera>().enabled);
		Assert.True(LevelKit.PlayerRig.transform.position.z > start.z + 10f);
		// The 60 play frames at the default 1/30 s make about 2 s, hence the range 1.5 to 2.5.
		Assert.InRange(TheGame.I().LevelTimer.Difference(), 1.5f, 2.5f);
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}

	[Fact]
	public void EscapePausesAndResumesButNotTooSoonNorUnderAPanel()
	{
		LevelKit.StartLevel("Forest", 4, NoAliens);
		SpawnControl.I().enabled = false;
		GameObject pausePanel = LoadLevelScreen.I().PausePanel;
		Press(KeyCode.Escape);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(LevelKit.GameCamera.GetComponent<GrayscaleEffect>().enabled);
		Assert.True(pausePanel.active);
		Assert.False(GUIScript.I().IngameGUIPanel.activeSelf);
		Vector3 held = LevelKit.PlayerRig.transform.position;
		Press(KeyCode.Escape);   // within a quarter second of real time: ignored
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		// With the game paused, ten frames leave the rig where it was.
		LevelKit.Step(10);
		Assert.Equal(held, LevelKit.PlayerRig.transform.position);
		// After those ten frames a further press is no longer ignored and resumes play.
		Press(KeyCode.Escape);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(LevelKit.GameCamera.GetComponent<GrayscaleEffect>().enabled);
		Assert.False(pausePanel.active);
		Assert.True(GUIScript.I().IngameGUIPanel.activeSelf);

		// The revive panel up: Escape does nothing; the panel's own pause works only from play.
		GUIScript.I().CloneGelPanel.SetActive(true);
		Press(KeyCode.Escape);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		// Called from play, this pauses the game even with the revive panel up.
		TheGameBehaviour.I().SetIngamePauseMode(true);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		// From STATE_DEATH, with timeScale reset to 1, the pause call leaves timeScale at 1.
		TheGame.GameState = TheGame.eGameState.STATE_DEATH;
		Time.timeScale = 1f;
		TheGameBehaviour.I().SetIngamePauseMode(true);
		Assert.Equal(1f, Time.timeScale);
		TheGameBehaviour.I().SetIngamePauseMode(false);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Ice")]
	[InlineData("Lava")]
	[InlineData("Ghost")]
	public void EachWorldGetsItsOwnLook(string world)
	{
		LevelKit.StartLevel(world, 2, NoAliens);
		SpawnControl.I().enabled = false;
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Camera cam = LevelKit.GameCamera.GetComponent<Camera>();
		Assert.Null(GameObject.Find("ForestFogPlane"));
		// For every world, SpawnControl's local z lies beyond 270.
		Assert.True(SpawnControl.I().transform.localPosition.z > 270f);
		switch (world)
		{
			case "Ice": Assert.Equal(RenderSettings.fogColor, cam.backgroundColor); Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags); break;
			case "Lava": Assert.Equal(CameraClearFlags.Skybox, cam.clearFlags); break;
			case "Ghost": Assert.False(GameObject.Find("FloorPlane").GetComponent<UVScroller>().enabled); break;
		}
		// Thirty more frames of play must add no errors.
		LevelKit.Step(30);
		Assert.Empty(Host.Errors);
	}
}
