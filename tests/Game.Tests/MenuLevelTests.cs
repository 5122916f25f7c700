/*
 * Tests the level button on the Forest close-up. A challenge saved as done before boot shows a
 * tick and stays inactive, while the others keep their star. The load screen shows the level
 * number and the required aliens. Input is paused while the level loads. The menu camera goes off,
 * the grid is emptied, and GameLevel is asked for while the title object survives.
 */
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Start a level from its button on the planet close-up.</summary>
public class MenuLevelTests : GameTest
{
	[Fact]
	public void LevelButtonShowsTheLoadScreenWithTheChallengesAndAsksForTheLevelAdditively()
	{
		// MM_2 is saved as done before Boot, so on the load screen its row (index 1) shows
		// GUI_tick.
		PlayerProfile.I().SaveMiniMission("MM_2", true, false, null);
		PlayerPrefs.SetInt("INTRO", 1);
		TitleScreenMenu title = Boot();
		GameObject missions = GameObject.Find("MissionSelection");
		title.SendMessage("PlanetSelectionScreen");
		Host.Step();
		SelectPlanet forest = MenuScene.Planet("Forest");
		forest.SendMessage("OnClick");
		Host.Step(10);
		Transform grid = forest.CloseUpObjects.transform.Find("Levels");
		Camera menuCamera = Camera.main;

		// Child 0 of the grid is the button for level 1.
		grid.GetChild(0).SendMessage("OnClick");
		Assert.Equal("Forest", WorldManager.CurrentWorld.WorldName);
		Assert.Equal(1, WorldManager.CurrentLevel.LevelNumber);
		// Input processing is paused at once by the click, and it is back 20 frames later.
		Assert.True(IXTADORInputControl.PauseProcessing);
		Host.Step();
		LoadLevelScreen screen = LoadLevelScreen.I();
		Assert.True(screen.LoadingCamera.activeSelf);
		Assert.False(screen.PausePanel.activeSelf);
		Assert.Equal("1", screen.LevelTitle.text);
		Assert.Equal("" + WorldManager.CurrentLevel.MinAliens, screen.ReqNo.text);
		string[] ids = { "MM_1", "MM_2", "MM_3" };
		for (int i = 0; i < 3; i++)
		{
			Transform label = GameObject.Find("MissionChallenge" + (i + 1)).transform;
			Assert.Equal(TextManager.GetText(ids[i] + "_TITLE"), label.Find("MissionTitle").GetComponent<UILabel>().text);
			Assert.StartsWith(TextManager.GetText(ids[i] + "_DESC"), label.Find("MissionDescr").GetComponent<UILabel>().text);
			Assert.Equal(i == 1 ? "GUI_tick" : "gui_button_star", label.Find("Star").GetComponent<UISprite>().spriteName);
		}
		Assert.False(MiniMissionManager.ActiveMiniMissions[1].Active);
		Assert.True(MiniMissionManager.ActiveMiniMissions[0].Active);
		Assert.True(LoadLevelScreen.IsLoadScreenActive());
		Assert.False(menuCamera.enabled);
		Assert.Equal(0, grid.childCount);
		Assert.False(missions.activeSelf);
		// the level is added to the menus, which stay
		Assert.Equal("GameLevel", Host.LevelsRequested[Host.LevelsRequested.Count - 1]);
		// The title object still exists after the level request, so the menu scene was not
		// unloaded.
		Assert.True(title != null);
		Host.Step(20);
		Assert.False(IXTADORInputControl.PauseProcessing);
		Assert.Empty(Host.Errors);
	}
}
