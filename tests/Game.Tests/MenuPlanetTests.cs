/*
 * Tests the world screen of the title. Planets show locked or unlocked by the number of challenges
 * done (the stars), and a planet whose stars suffice is unlocked in the profile at boot. Clicking
 * a planet zooms the camera to it and switches the score banner to that planet's score. Back works
 * only after a lockout, and it restores the total score and the camera. The Forest level grid
 * shows fifteen labels with the profile's locks and their stored stars. Each test writes the save
 * first and then calls Boot, so the screens read that save when they are built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>The planet screen (locks by stars, zoom with score, level grid).</summary>
public class MenuPlanetTests : GameTest
{
	/// <summary>
	/// This is shorthand for GameObject.Find, used for WorldCamPos.
	/// </summary>
	static GameObject Find(string name) => GameObject.Find(name);

	[Fact]
	public void PlanetsShowTheirLockAndALockedPlanetUnlocksOnceTheStarsSuffice()
	{
		// a player with 20 challenges done: enough for Ice (20), not for Lava (50)
		MiniMissionManager.Init();
		// The first 20 registered challenges are saved as done, and Init runs before that list is
		// read, which gives the 20 stars checked below.
		foreach (MiniMissionBase m in MiniMissionManager.RegisteredMiniMissions.Take(20))
			PlayerProfile.I().SaveMiniMission(m.ID, true, false, null);
		Boot();

		Assert.Equal(20, MiniMissionManager.GetGameStars());
		Assert.True(WorldScreenMenu.I().PlanetEntries[0].UnlockedPlanet.activeSelf);
		Assert.False(WorldScreenMenu.I().PlanetEntries[0].LockedPlanet.activeSelf);
		// Forest is unlocked, but its close-up stays hidden until the planet is clicked.
		Assert.False(WorldScreenMenu.I().PlanetEntries[0].UnlockedPlanet.transform.Find("CloseUp").gameObject.activeSelf);
		// Ice: stars suffice, so it is unlocked in the profile and shown unlocked
		Assert.Contains("ice", PlayerProfile.I().GetUnlockedPlanets());
		Assert.True(WorldScreenMenu.I().PlanetEntries[1].UnlockedPlanet.activeSelf);
		Assert.False(WorldScreenMenu.I().PlanetEntries[1].LockedPlanet.activeSelf);
		// Lava: 30 stars still needed, stays locked
		Assert.DoesNotContain("lava", PlayerProfile.I().GetUnlockedPlanets());
		Assert.True(WorldScreenMenu.I().PlanetEntries[2].LockedPlanet.activeSelf);
		Assert.False(WorldScreenMenu.I().PlanetEntries[2].UnlockedPlanet.activeSelf);
		// Lava needs 50 stars and 20 are done, so 50 − 20 = 30 stars are left.
		Assert.Equal("30", WorldScreenMenu.I().PlanetEntries[2].LockedPlanet.GetComponent<LockedPlanet>().StarsLeft.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ClickingAPlanetZoomsToItWithItsScoreAndGoBackReturnsToTheStars()
	{
		// These Forest scores add up to 1200 + 800 = 2000, the planet score shown after the zoom,
		// formatted with N0.
		PlayerProfile.I().SaveScore("Forest", 1, null, 1200, 2);
		PlayerProfile.I().SaveScore("Forest", 2, null, 800, 1);
		PlayerPrefs.SetInt("INTRO", 1);
		TitleScreenMenu title = Boot();
		title.SendMessage("PlanetSelectionScreen");
		Host.Step();
		Assert.True(WorldScreenMenu.WorldScreenMenuActive);
		SelectPlanet forest = MenuScene.Planet("Forest");
		Camera cam = forest.MainMenuCamera;
		Assert.True(cam.enabled);
		Assert.Equal("TOTAL SCORE", ScoreBanner.I().BannerTitle.text);
		Assert.Equal(TheGame.I().TotalGameScore.ToString("N0"), ScoreBanner.I().PlayerScore.text);

		forest.SendMessage("OnClick");
		Host.Step(20);
		Assert.True(SelectPlanet.IsZoomedPlanet);
		Assert.True(forest.CloseUpObjects.activeSelf);
		Assert.True(WorldScreenMenu.I().PlanetInfoButton.activeSelf);
		Assert.Equal("PLANET SCORE", ScoreBanner.I().BannerTitle.text);
		Assert.Equal(2000.ToString("N0"), ScoreBanner.I().PlayerScore.text);
		// After 20 frames the camera is within one unit of the planet's CameraPos.
		Assert.True(Vector3.Distance(cam.transform.position, forest.transform.Find("CameraPos").position) < 1f);
		// Escape on the world screen does not leave it while a planet is zoomed
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false); Host.Step();
		Assert.True(WorldScreenMenu.WorldScreenMenuActive);

		// go back: within the one-second lockout after the click nothing happens, later it zooms out
		Transform back = forest.CloseUpObjects.transform.Find("Back");
		back.SendMessage("OnClick");
		Host.Step(15);
		// The first Back click falls inside the lockout, so the planet stays zoomed.
		Assert.True(SelectPlanet.IsZoomedPlanet);
		Host.Step(15);
		back.SendMessage("OnClick");
		Host.Step(15);
		// The second click, made later, zooms out within 15 frames.
		Assert.False(SelectPlanet.IsZoomedPlanet);
		Assert.False(forest.CloseUpObjects.activeSelf);
		Assert.False(WorldScreenMenu.I().PlanetInfoButton.activeSelf);
		Assert.Equal("TOTAL SCORE", ScoreBanner.I().BannerTitle.text);
		Assert.Equal(TheGame.I().TotalGameScore.ToString("N0"), ScoreBanner.I().PlayerScore.text);
		Host.Step(60);
		// After 60 more frames the camera is back within one unit of WorldCamPos.
		Assert.True(Vector3.Distance(cam.transform.position, Find("WorldCamPos").transform.position) < 1f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LevelGridShowsFifteenLevelsWithTheirStarsAndTheLocksAsStored()
	{
		// Level 1 stores 3 stars and level 2 stores 1, and level 3 stores nothing; the star
		// colours below show that.
		PlayerProfile.I().SaveScore("Forest", 1, null, 500, 3);
		PlayerProfile.I().SaveScore("Forest", 2, null, 300, 1);
		Boot();

		Transform grid = MenuScene.Planet("Forest").CloseUpObjects.transform.Find("Levels");
		// Inactive labels are included because the close-up stays hidden until its planet is
		// clicked.
		MissionLabelScript[] labels = grid.GetComponentsInChildren<MissionLabelScript>(true);
		Assert.Equal(15, labels.Length);
		for (int i = 0; i < 15; i++)
		{
			Assert.Equal(i + 1, labels[i].Level);
			Assert.Equal("" + (i + 1), labels[i].LevelLabel.text);
			Assert.Equal("Forest", labels[i].WorldName);
			// the first-time player has levels 1-4: the grid and the profile's own check agree
			Assert.Equal(i >= 4, labels[i].IsLocked);
			Assert.Equal(!labels[i].IsLocked, PlayerProfile.I().IsLevelUnlocked("Forest", i + 1));
		}
		// Level 16, past the grid, is also reported locked.
		Assert.False(PlayerProfile.I().IsLevelUnlocked("Forest", 16));
		// five columns 2.5 apart, rows 3 down
		Assert.Equal(new Vector3(0, 0, 0), labels[7].transform.localPosition);
		Color gold = new Color(1f, 0.8235294f, 0f), grey = new Color(70f / 255f, 70f / 255f, 70f / 255f);
		Assert.Equal(new[] { gold, gold, gold }, new[] { labels[0].Star1.color, labels[0].Star2.color, labels[0].Star3.color });
		Assert.Equal(new[] { gold, grey, grey }, new[] { labels[1].Star1.color, labels[1].Star2.color, labels[1].Star3.color });
		Assert.Equal(new[] { grey, grey, grey }, new[] { labels[2].Star1.color, labels[2].Star2.color, labels[2].Star3.color });
		Assert.Empty(Host.Errors);
	}
}
