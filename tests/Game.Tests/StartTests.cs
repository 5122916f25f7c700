/*
 * Drives the game through a test host that builds each scene the game asks for. The tests check
 * the start scene's loader, the title screen, the exit pop-up, the title's links, the profile kept
 * across a restart, and a walk from the title through levels, shop, bar and intro. Each test boots
 * through the base class, advances frames with Host.Step or Scenes.Step, and presses buttons by
 * sending OnClick as the engine would. Host records requested levels, opened URLs, quit requests
 * and logged errors, so most tests end by asserting that no errors were logged. PressStart and
 * PauseAndFinish are built from Release, Click and StepUntil.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// The start scene, the title screen and the profile kept across a restart,
/// with the scenes built as the example (the start) builds them; and every screen reached from the start.
public class StartTests : GameTest
{
	/// <summary>
	/// Path.Combine throws if GAME_PREFS_DIR is unset, so the variable must be set for the test
	/// process.
	/// </summary>
	static string SaveFile => Path.Combine(Environment.GetEnvironmentVariable("GAME_PREFS_DIR"), "prefs.json");

	/// <summary>
	/// Holds the key down for one host frame and up for the next, so code reacting to the press or
	/// the release each has one frame to see it; two frames pass in all.
	/// </summary>
	static void Release(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
		Host.Step();
	}

	/// <summary>
	/// Nothing is requested in the boot frame, and the title is asked for only after one more step.
	/// </summary>
	[Fact]
	public void StartResetsLoadsTheTitleWhoseLoaderLoadsItemsAndProfileKeepsScreenAwakeAndSavesOnQuit()
	{
		// The only score seeded, so both TotalGameScore and the returning player's banner must
		// read exactly 700.
		CloudPrefs.SYNC_HIGHEST_setInt("lvl_score_ice_2", 700);
		Boot(0);
		Assert.Empty(Host.LevelsRequested);
		Host.Step();
		Assert.Equal(new[] { "GameTitle" }, Host.LevelsRequested);
		Assert.NotEmpty(ItemBaseManager.AllItems.ItemList);
		// The second-loader test sets another value to show that a duplicate loader leaves this
		// setting alone.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.NotNull(TitleScreenMenu.I());
		// The loader found here is the one still present after the title loaded, and its quit
		// handler is the one exercised below.
		TheGameLoader loader = (TheGameLoader)UnityEngine.Object.FindObjectOfType(typeof(TheGameLoader));
		Assert.NotNull(loader);

		Assert.Equal(700, TheGame.I().TotalGameScore);   // loaded after the game's reset

		// The loader's own quit handler saves (the engine's Application.Quit would save anyway).
		Assert.False(File.Exists(SaveFile));
		// SendMessage calls the handler by name, as the engine does on exit; the file it writes is
		// what Restart reads back.
		loader.SendMessage("OnApplicationQuit");
		Assert.Empty(Host.Errors);
		// 35000 matches the first-time player's money in the title test, since nothing was spent
		// before the quit.
		Restart();
		Assert.Equal(35000, PlayerProfile.I().GetMoneyEarned());

		// A returning player's planet screen shows the saved total.
		Boot();
		// The banner shows the same 700 seeded before the first boot, with no separators.
		Assert.Equal("700", ScoreBanner.I().PlayerScore.text);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// A loader added while one already runs must be gone one frame later, must not reapply its
	/// sleep setting, and must leave exactly one TheGameLoader.
	/// </summary>
	[Fact]
	public void ASecondLoaderDestroysItselfWithoutLoadingAgain()
	{
		Boot(1);
		// A value other than NeverSleep, so the test can tell whether the second loader applied
		// its own setting.
		Screen.sleepTimeout = 30;   // seconds, as a scene could set it
		GameObject second = new GameObject("GameLoader");
		second.AddComponent<TheGameLoader>();
		Host.Step();
		// Unity's overloaded == reports a destroyed object as null, so this holds once the destroy
		// has taken effect during the step.
		Assert.True(second == null);
		Assert.Equal(30, Screen.sleepTimeout);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(TheGameLoader)));
	}

	[Fact]
	public void TitleSetsUpAFirstTimePlayerAndLoadsTheMenus()
	{
		TitleScreenMenu title = Boot();
		PlayerProfile profile = PlayerProfile.I();
		// Both sides are sorted, so only the set of world names matters, not the order Worlds was
		// filled in.
		Assert.Equal(WorldManager.WorldOrder.OrderBy(w => w), WorldManager.Worlds.Select(w => w.WorldName).OrderBy(w => w));
		// Three mini missions for each of 15 levels in each world: four worlds would give 3 × 15 ×
		// 4 = 180.
		Assert.Equal(3 * 15 * WorldManager.WorldOrder.Length, MiniMissionManager.RegisteredMiniMissions.Count);
		Assert.True(DeviceQualityConfig.LowQuality);
		Assert.True(TheGame.HasOneTimeGameInitAlreadyHappened);

		Assert.Equal(35000, profile.GetTotalMoneyRemaining());
		Assert.Equal(new[] { "forest" }, profile.GetUnlockedPlanets());
		// Range yields level numbers 1 to 15 and the status array is zero-based, so l - 1 maps
		// level 1 to slot 0; the open slots must be exactly levels 1 to 4.
		Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(1, 15).Where(l => profile.GetLevelStatusForWorld("Forest")[l - 1]));
		Assert.DoesNotContain(true, profile.GetLevelStatusForWorld("Ice"));
		// Outfits can be read for a named character, not only the current one.
		Assert.Equal("redbilly", profile.GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_NET));
		Assert.Equal("school", profile.GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, ItemBase.eCustomisable.eC_BODY));

		Assert.Equal(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, title.MainAvatar.GetCurrentAvatarType());
		// One mesh each for body, extras, jetpack and net, all of the redbilly outfit, compared in
		// child order.
		Assert.Equal(new[] { "mh_char_male_body_redbilly", "mh_char_male_extras_redbilly", "mh_char_male_jetpack_redbilly", "mh_char_male_net_redbilly" },
			title.MainAvatar.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.name));
		Assert.True(title.MainAvatar.animation.IsPlaying("run"));
		Assert.Equal("SWITCH TO M4R14", GameObject.Find("MenuChar").GetComponent<UILabel>().text);
		Assert.Equal("Version 1.0.1GS", GameObject.Find("MenuVersion").GetComponent<UILabel>().text);

		// Equal on sequences also checks order: the title first, then the menus, then the story
		// level.
		Assert.Equal(new[] { "GameTitle", "GameMenus", "StoryLevel_New" }, Host.LevelsRequested);
		Assert.True(title.AllLevelsLoaded);
		// The planet screen's camera stays off while the title shows; the back-from-level test
		// sees it on.
		Assert.False(GameObject.Find("MissionSelection/MainMenuCamera").camera.enabled);
		Assert.True(title.Menu.animation.IsPlaying("TitleMenuIntro"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ExitPopUpOpensAndClosesByEscapeAndButtonsAndYesQuits()
	{
		TitleScreenMenu title = Boot();
		Release(KeyCode.Escape);
		// The pop-up's object and the static flag must agree whenever it is opened or closed.
		Assert.True(title.ExitGamePopUp.activeSelf && TitleScreenMenu.ExitPopUpShown);
		Release(KeyCode.Escape);
		Assert.False(title.ExitGamePopUp.activeSelf || TitleScreenMenu.ExitPopUpShown);

		// Not over the planet screen.
		WorldScreenMenu.WorldScreenMenuActive = true;
		// While the planet screen is flagged active, Escape must not open the pop-up. The flag is
		// reset afterwards so the rest of the test starts from the title.
		Release(KeyCode.Escape);
		Assert.False(title.ExitGamePopUp.activeSelf);
		WorldScreenMenu.WorldScreenMenuActive = false;

		// The title's Exit button and the pop-up's No work through OnClick messages, like Escape
		// does.
		GameObject.Find("Exit").SendMessage("OnClick");
		Assert.True(title.ExitGamePopUp.activeSelf && TitleScreenMenu.ExitPopUpShown);
		GameObject.Find("ExitGamePopUp/No").SendMessage("OnClick");
		Assert.False(title.ExitGamePopUp.activeSelf || TitleScreenMenu.ExitPopUpShown);
		// Closing with No must not request a quit.
		Assert.False(Host.QuitRequested);

		// OnClickExit is called directly to reopen the pop-up before Yes is pressed.
		title.OnClickExit();
		GameObject.Find("ExitGamePopUp/Yes").SendMessage("OnClick");
		Assert.True(Host.QuitRequested);

		// By the pad, started again: up twice from Play (wrapping) to Exit; A opens the pop-up, B is No, A is Yes.
		Restart();
		// A fresh boot after Restart gives the pad a new title whose selection starts where the
		// comment above assumes.
		title = Boot();
		Pad.Push("Vertical", 1f);
		Pad.Push("Vertical", 1f);
		Pad.Press("ButtonA");
		Assert.True(title.ExitGamePopUp.activeSelf && TitleScreenMenu.ExitPopUpShown);
		Pad.Press("ButtonB");
		Assert.False(title.ExitGamePopUp.activeSelf || TitleScreenMenu.ExitPopUpShown);
		// The first A after closing only reopens the pop-up; the second A, on Yes, quits.
		Pad.Press("ButtonA");
		Assert.False(Host.QuitRequested);
		Pad.Press("ButtonA");
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TitleLinksOpenTheSitesAndTheInformationPageWhichHoldsThemUntilClosed()
	{
		// An Amazon build without GameCircle: Information takes the Achievements' slot, both service buttons go.
		Boot(1);
		// Set after boot and before the 39 steps that lay out the title's buttons.
		DeviceQualityConfig.AndroidStoreAmazon = true;
		Host.Step(39);
		// GameObject.Find returns null for both missing and inactive objects, so either case
		// satisfies this.
		Assert.True(GameObject.Find("Achievements") == null && GameObject.Find("LeaderBoards") == null);

		string[] sites = { "http://www.facebook.com/ExampleStudio", "http://twitter.com/examplestudio", "http://www.game-site.example/?gamesource=1" };
		// Clicks the four link buttons in a fixed order, so the opened list can be compared in
		// order.
		void Links() { foreach (string link in new[] { "FBLike", "TwitterLike", "CatchaLink", "WebInfo" }) Click(link); }
		Links();
		Assert.Equal(sites.Append("http://studio.example/GameInfoPage"), Host.OpenedURLs);
		// The information page holds the first three links until its close button shuts it.
		Host.OpenedURLs.Clear();
		Click("Information");
		// The inline view is placed at the top left, spans the full screen width and the height
		// less 100, and is the only call recorded by the plugin.
		Assert.Equal("inlineWebViewShow(file:///android_asset/information.htm, 0, 0, " + Screen.width + ", " + (Screen.height - 100) + ")", EtceteraAndroid.Asked.Single());
		Links();
		// While the view is open, the three site buttons open nothing and only WebInfo still opens
		// its page.
		Assert.Equal(new[] { "http://studio.example/GameInfoPage" }, Host.OpenedURLs);
		Click("WebViewClose");
		Assert.Equal("inlineWebViewClose()", EtceteraAndroid.Asked.Last());
		// The close button goes away together with the view.
		Assert.Null(GameObject.Find("WebViewClose"));
		// Once the view is closed, the first site button opens its page again.
		Click("FBLike");
		Assert.Equal(sites[0], Host.OpenedURLs.Last());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ProfileIsKeptAcrossARestart()
	{
		Boot();
		PlayerProfile profile = PlayerProfile.I();
		// Switches to the other character before saving, so the body outfit set next belongs to
		// that character, as the checks after the restart show.
		GameObject.Find("MenuChar").SendMessage("OnClick");
		profile.CharacterSaveCustomisable(ItemBase.eCustomisable.eC_BODY, "Punk");
		// 35000 − 5000 + 1200 = 31200, the money read back after the restart.
		profile.SpendMoney(5000);
		profile.EarnMoney(1200);
		profile.SaveScore("Forest", 2, new float[] { 1f, 2f }, 4300, 2);
		// Any registered mission would do; index 5 exists because the title test counts 45
		// missions per world.
		string mission = MiniMissionManager.RegisteredMiniMissions[5].ID;
		profile.SaveMiniMission(mission, true, false, new string[0]);
		profile.UnlockWorld("Ice");
		// Level 1 here sets status slot 0 below, so levels are one-based in this call.
		profile.UnlockLevel("Ice", 1);
		ItemBase item = ItemBaseManager.AllItems.ItemList[0];
		profile.ModifyItemCount(item.ItemUniqueHash, 3);
		profile.ModifyItemLevel(item.ItemUniqueHash, 2);
		// The save here comes from Application.Quit as the host runs it, not from the loader's
		// handler sent by hand.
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
		// World names match regardless of case: "ICE" finds the unlocked Ice, and planets are
		// listed in lower case.
		Assert.True(profile.IsWorldUnlocked("ICE") && !profile.IsWorldUnlocked("Lava"));
		Assert.True(profile.GetLevelStatusForWorld("Ice")[0]);
		Assert.Equal(3, profile.GetItemCount(item.ItemUniqueHash));
		Assert.Equal(2, profile.GetItemLevel(item.ItemUniqueHash));
		Assert.Equal(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL, title.MainAvatar.GetCurrentAvatarType());
		// The label names the other character, so it reads RAY while the schoolgirl is current.
		Assert.Equal("SWITCH TO RAY", GameObject.Find("MenuChar").GetComponent<UILabel>().text);
		// The outfit saved as "Punk" reads back in lower case.
		Assert.Equal("punk", profile.GetCharacterCustomisable(ItemBase.eCustomisable.eC_BODY));
		// The other character's default net is unchanged by the switch and the save.
		Assert.Equal("redbilly", profile.GetCharacterCustomisable(AvatarCharacter.AvatarTypes.AT_ROCKABILLY, ItemBase.eCustomisable.eC_NET));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheTitleLoadedAgainKeepsFourWorlds()
	{
		Boot();
		// Loading the title again must not register the worlds a second time, and must not unlock
		// anything more.
		Application.LoadLevel("GameTitle");
		Host.Step(40);
		Assert.Equal(WorldManager.WorldOrder.Length, WorldManager.Worlds.Count);
		Assert.Equal(new[] { "forest" }, PlayerProfile.I().GetUnlockedPlanets());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BackFromALevelToThePlanetMenuSkipsTheTitle()
	{
		// A non-empty value before boot sends the title straight to the planet screen, and the
		// title clears it to an empty string once it has been used.
		TheGame.GoToPlanetMenu = "planet";
		TitleScreenMenu title = Boot(5);
		Assert.Equal(string.Empty, TheGame.GoToPlanetMenu);
		Assert.False(title.TitleScreenObjects.activeSelf);
		Assert.True(WorldScreenMenu.WorldScreenMenuActive);
		Assert.True(GameObject.Find("MissionSelection/MainMenuCamera").camera.enabled);
		Assert.True(WorldScreenMenu.I().SpaceShip.activeSelf);
		// Planet 1 shows its unlocked object and planet 2 its locked one, matching a first-time
		// profile where only forest is unlocked.
		Assert.True(GameObject.Find("Planet1") != null && GameObject.Find("Planet1Locked") == null);
		Assert.True(GameObject.Find("Planet2") == null && GameObject.Find("Planet2Locked") != null);

		// Escape on the planet menu goes back to the title.
		Release(KeyCode.Escape);
		Assert.False(WorldScreenMenu.WorldScreenMenuActive);
		Assert.True(title.TitleScreenObjects.activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Fails with the path in the message when nothing active is found there, instead of a null
	/// reference on SendMessage.
	/// </summary>
	static void Click(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, path + " not found");
		go.SendMessage("OnClick");
	}

	/// Steps (the floors' trigger part included) until done, at most the given frames.
	static bool StepUntil(Func<bool> done, int frames = 600)
	{
		// Checks before each step, so no frame passes if done already holds. The result is read
		// once more after the loop, so a condition met on the last frame still counts. Unlike
		// Host.Step, this steps through Scenes.
		for (int i = 0; i < frames && !done(); i++) Scenes.Step();
		return done();
	}

	/// The level waits for the start press; pressed, it plays for two seconds.
	static void PressStart()
	{
		// Waits for the level to report ready, presses the loading screen's button, then waits for
		// the play state; the 60 steps after that let the run go on before it is paused.
		Assert.True(StepUntil(() => LevelManager.I().IsLevelReady));
		Click("LoadingButton");
		Assert.True(StepUntil(() => TheGame.GameState == TheGame.eGameState.STATE_PLAY));
		Scenes.Step(60);
	}

	/// Escape pauses the run; the pause panel's Finish ends it on the end screen.
	static void PauseAndFinish()
	{
		Release(KeyCode.Escape);
		// Escape during play must leave the game in the paused state, where the pause panel's
		// Finish button can be found.
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Click("LevelLoading/Camera/PausePanel/Finish");
		Assert.True(StepUntil(() => LevelEndScreen.I().AllDisplayed));
	}

	/// From the start alone: the host builds each scene the game asks for and sends only the button
	/// messages and input Unity would deliver.
	[Fact]
	public void FromTheStartAPlayerReachesEveryScreenAndComesBack()
	{
		// As in the story tests, INTRO set to 1 keeps the title from loading the story ahead, so
		// the intro runs only when asked for from the settings below.
		PlayerPrefs.SetInt("INTRO", 1);
		TitleScreenMenu title = Boot();
		Click("Title/TitleScreenMenu/Panel/Menu/Settings");
		Host.Step(40);
		Assert.True(title.SettingsPanel.activeSelf);
		Click("Title/SettingsMenu/Back");
		Host.Step(40);
		Assert.False(title.SettingsPanel.activeSelf);
		Assert.True(title.TitleScreenObjects.activeSelf);

		// Play, Forest, level 1: the end screen's next level, replay, shop, and back to the planet.
		Click("Title/TitleScreenMenu/Panel/Menu/Play");
		Host.Step(40);
		Click("Planet1");
		Host.Step(40);
		// The level label is a clone added at runtime; the next-level check expecting level 2
		// shows it starts level 1.
		Click("Planet1/CloseUp/Levels/MissionLabel(Clone)");
		PressStart();
		PauseAndFinish();
		Click("NextLevel");
		PressStart();
		// Next level from level 1 gives 2, and replay keeps level 2.
		Assert.Equal(2, WorldManager.CurrentLevel.LevelNumber);
		PauseAndFinish();
		Click("ReplayButton");
		PressStart();
		Assert.Equal(2, WorldManager.CurrentLevel.LevelNumber);
		PauseAndFinish();
		Click("ShopButton");
		// The shop counts as ready once its panel manager singleton exists; Back counts as done
		// only once the store front is removed.
		Assert.True(StepUntil(() => ShopItemPanelManager.I() != null));
		Scenes.Step(30);
		Click("StoreFront/Back");
		Assert.True(StepUntil(() => GameObject.Find("StoreFront") == null));
		Click("MenuButton");
		Scenes.Step(30);
		// Menu from the end screen unloads the level and returns to the zoomed planet, not to the
		// title.
		Assert.Null(GameObject.Find("TheLevel"));
		Assert.True(SelectPlanet.IsZoomedPlanet);
		Click("Planet1/CloseUp/Back");
		Host.Step(40);
		Release(KeyCode.Escape);
		Host.Step(40);
		Assert.True(title.TitleScreenObjects.activeSelf);
		Assert.False(WorldScreenMenu.WorldScreenMenuActive);
		Release(KeyCode.Escape);                // the exit pop-up, also after a level
		Assert.True(title.ExitGamePopUp.activeSelf);
		Release(KeyCode.Escape);
		Assert.False(title.ExitGamePopUp.activeSelf);

		// The title's shop and back.
		Click("Title/TitleScreenMenu/Panel/Menu/Shop");
		Assert.True(StepUntil(() => ShopItemPanelManager.I() != null));
		Click("StoreFront/Back");
		Assert.True(StepUntil(() => GameObject.Find("StoreFront") == null));
		Host.Step(10);
		Assert.True(title.TitleScreenObjects.activeSelf);

		// The bar: M4R14 picked, and back.
		Click("Title/TitleScreenMenu/Panel/Menu/Bar");
		Host.Step(10);
		// Picking the girl plate switches the character, which the title label then shows as
		// "SWITCH TO RAY".
		Click("TheBar/PlateGirl");
		Release(KeyCode.Escape);
		Host.Step(10);
		Assert.Null(GameObject.Find("TheBar"));
		Assert.Equal("SWITCH TO RAY", GameObject.Find("MenuChar").GetComponent<UILabel>().text);

		// The intro from the settings, skipped: the ship intro in the bar, a pick, skipped again.
		Click("Title/TitleScreenMenu/Panel/Menu/Settings");
		Host.Step(10);
		Click("Title/SettingsMenu/PlayIntroButton");
		Assert.True(StepUntil(() => GameObject.Find("StoryScreen/StoryScriptRoot/GameIntro") != null));
		Host.Step(60);
		Click("SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button");
		// Up to 3000 frames, since the skipped game intro must hand over to the bar's intro and
		// reach its touch-ready state.
		Assert.True(StepUntil(() => TheBarScript.IsIntroMode && TheBarScript.IntroModeReadyForTouch, 3000));
		Click("TheBar/PlateRay");
		Click("SkipButton/Camera/Anchor/Panel/BottomRightAnchor/Button");
		// The second skip ends the whole story; the errors are joined into the failure message.
		Assert.True(StepUntil(() => !Singleton<StorySystem>.instance.Running, 3000));
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}
}
