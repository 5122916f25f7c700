using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// Jobs 1, 2 and 26: the start scene, the title screen and the profile kept across a restart,
/// with the scenes built as the example (the start) builds them.
public class StartTests : GameTest
{
	static string SaveFile => Path.Combine(Environment.GetEnvironmentVariable("GAME_PREFS_DIR"), "prefs.json");

	/// Loads the start scene and steps until the title and its menus are up.
	static TitleScreenMenu Boot(int frames = 40)
	{
		Host.OnLoadLevel = name => Scenes.Build(name);
		Scenes.BuildStart();
		Host.Step(frames);
		return TitleScreenMenu.I();
	}

	static void Release(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
		Host.Step();
	}

	[Fact]
	public void StartLoadsItemsAndProfileKeepsScreenAwakeResetsLoadsTitleAndSavesOnQuit()
	{
		CloudPrefs.SYNC_HIGHEST_setInt("lvl_score_ice_2", 700);
		Host.OnLoadLevel = name => Scenes.Build(name);
		Scenes.BuildStart();
		Assert.NotEmpty(ItemBaseManager.AllItems.ItemList);
		Assert.Equal(700, TheGame.I().TotalGameScore);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

		Host.Step();
		Assert.Equal(0, TheGame.I().TotalGameScore);
		Assert.Equal(new[] { "GameTitle" }, Host.LevelsRequested);
		Assert.NotNull(TitleScreenMenu.I());
		TheGameLoader loader = (TheGameLoader)UnityEngine.Object.FindObjectOfType(typeof(TheGameLoader));
		Assert.NotNull(loader);

		// The loader's own quit handler saves (the engine's Application.Quit would save anyway).
		Assert.False(File.Exists(SaveFile));
		loader.SendMessage("OnApplicationQuit");
		Host.Reset();
		Assert.Equal(35000, PlayerProfile.I().GetMoneyEarned());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASecondLoaderDestroysItselfWithoutLoadingAgain()
	{
		Scenes.BuildStart();
		Screen.sleepTimeout = 30;   // seconds, as a scene could set it
		GameObject second = new GameObject("GameLoader");
		second.AddComponent<TheGameLoader>();
		Host.Step();
		Assert.True(second == null);
		Assert.Equal(30, Screen.sleepTimeout);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(TheGameLoader)));
	}

	[Fact]
	public void TitleSetsUpAFirstTimePlayerAndLoadsTheMenus()
	{
		TitleScreenMenu title = Boot();
		PlayerProfile profile = PlayerProfile.I();
		Assert.Equal(WorldManager.WorldOrder.OrderBy(w => w), WorldManager.Worlds.Select(w => w.WorldName).OrderBy(w => w));
		Assert.Equal(3 * 15 * WorldManager.WorldOrder.Length, MiniMissionManager.RegisteredMiniMissions.Count);
		Assert.True(DeviceQualityConfig.LowQuality);
		Assert.True(TheGame.HasOneTimeGameInitAlreadyHappened);

		Assert.Equal(35000, profile.GetTotalMoneyRemaining());
		Assert.Equal(new[] { "forest" }, profile.GetUnlockedPlanets());
		Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(1, 15).Where(l => profile.GetLevelStatusForWorld("Forest")[l - 1]));
		Assert.DoesNotContain(true, profile.GetLevelStatusForWorld("Ice"));
		Assert.Equal("redbilly", profile.GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_NET));
		Assert.Equal("school", profile.GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, ItemBase.eCustomisable.eC_BODY));

		Assert.Equal(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, title.MainAvatar.GetCurrentAvatarType());
		Assert.Equal(new[] { "mh_char_male_body_redbilly", "mh_char_male_extras_redbilly", "mh_char_male_jetpack_redbilly", "mh_char_male_net_redbilly" },
			title.MainAvatar.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.name));
		Assert.True(title.MainAvatar.animation.IsPlaying("run"));
		Assert.Equal("SWITCH TO M4R14", GameObject.Find("MenuChar").GetComponent<UILabel>().text);
		Assert.Equal("Version 1.0.1GS", GameObject.Find("MenuVersion").GetComponent<UILabel>().text);

		Assert.Equal(new[] { "GameTitle", "GameMenus", "StoryLevel_New" }, Host.LevelsRequested);
		Assert.True(title.AllLevelsLoaded);
		Assert.False(GameObject.Find("MissionSelection/MainMenuCamera").camera.enabled);
		Assert.True(title.Menu.animation.IsPlaying("TitleMenuIntro"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ExitPopUpOpensAndClosesByEscapeAndButtonsAndYesQuits()
	{
		TitleScreenMenu title = Boot();
		Release(KeyCode.Escape);
		Assert.True(title.ExitGamePopUp.activeSelf && TitleScreenMenu.ExitPopUpShown);
		Release(KeyCode.Escape);
		Assert.False(title.ExitGamePopUp.activeSelf || TitleScreenMenu.ExitPopUpShown);

		// Not over the planet screen.
		WorldScreenMenu.WorldScreenMenuActive = true;
		Release(KeyCode.Escape);
		Assert.False(title.ExitGamePopUp.activeSelf);
		WorldScreenMenu.WorldScreenMenuActive = false;

		GameObject.Find("Exit").SendMessage("OnClick");
		Assert.True(title.ExitGamePopUp.activeSelf && TitleScreenMenu.ExitPopUpShown);
		GameObject.Find("ExitGamePopUp/No").SendMessage("OnClick");
		Assert.False(title.ExitGamePopUp.activeSelf || TitleScreenMenu.ExitPopUpShown);
		Assert.False(Host.QuitRequested);

		title.OnClickExit();
		GameObject.Find("ExitGamePopUp/Yes").SendMessage("OnClick");
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ProfileIsKeptAcrossARestart()
	{
		Boot();
		PlayerProfile profile = PlayerProfile.I();
		GameObject.Find("MenuChar").SendMessage("OnClick");
		profile.CharacterSaveCustomisable(ItemBase.eCustomisable.eC_BODY, "Punk");
		profile.SpendMoney(5000);
		profile.EarnMoney(1200);
		profile.SaveScore("Forest", 2, new float[] { 1f, 2f }, 4300, 2);
		string mission = MiniMissionManager.RegisteredMiniMissions[5].ID;
		profile.SaveMiniMission(mission, true, false, new string[0]);
		profile.UnlockWorld("Ice");
		profile.UnlockLevel("Ice", 1);
		ItemBase item = ItemBaseManager.AllItems.ItemList[0];
		profile.ModifyItemCount(item.ItemUniqueHash, 3);
		profile.ModifyItemLevel(item.ItemUniqueHash, 2);
		Application.Quit();

		Restart();
		TitleScreenMenu title = Boot();
		profile = PlayerProfile.I();
		Assert.Equal(31200, profile.GetTotalMoneyRemaining());
		Assert.Equal(4300, profile.LoadTotalScoreForWorld("Forest"));
		Assert.Equal(2, profile.LoadRatingsForWorld("Forest")[1]);
		profile.LoadMiniMission(mission, out bool completed, out bool active);
		Assert.True(completed);
		Assert.Equal(new[] { "forest", "ice" }, profile.GetUnlockedPlanets());
		Assert.True(profile.IsWorldUnlocked("ICE") && !profile.IsWorldUnlocked("Lava"));
		Assert.True(profile.GetLevelStatusForWorld("Ice")[0]);
		Assert.Equal(3, profile.GetItemCount(item.ItemUniqueHash));
		Assert.Equal(2, profile.GetItemLevel(item.ItemUniqueHash));
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, title.MainAvatar.GetCurrentAvatarType());
		Assert.Equal("SWITCH TO RAY", GameObject.Find("MenuChar").GetComponent<UILabel>().text);
		Assert.Equal("punk", profile.GetCharacterCustomisable(ItemBase.eCustomisable.eC_BODY));
		Assert.Equal("redbilly", profile.GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_NET));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheTitleLoadedAgainKeepsFourWorlds()
	{
		Boot();
		Application.LoadLevel("GameTitle");
		Host.Step(40);
		Assert.Equal(WorldManager.WorldOrder.Length, WorldManager.Worlds.Count);
		Assert.Equal(new[] { "forest" }, PlayerProfile.I().GetUnlockedPlanets());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BackFromALevelToThePlanetMenuSkipsTheTitle()
	{
		TheGame.GoToPlanetMenu = "planet";
		TitleScreenMenu title = Boot(5);
		Assert.Equal(string.Empty, TheGame.GoToPlanetMenu);
		Assert.False(title.TitleScreenObjects.activeSelf);
		Assert.True(WorldScreenMenu.WorldScreenMenuActive);
		Assert.True(GameObject.Find("MissionSelection/MainMenuCamera").camera.enabled);
		Assert.True(WorldScreenMenu.I().SpaceShip.activeSelf);
		Assert.True(GameObject.Find("Planet1") != null && GameObject.Find("Planet1Locked") == null);
		Assert.True(GameObject.Find("Planet2") == null && GameObject.Find("Planet2Locked") != null);

		// Escape on the planet menu goes back to the title.
		Release(KeyCode.Escape);
		Assert.False(WorldScreenMenu.WorldScreenMenuActive);
		Assert.True(title.TitleScreenObjects.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
