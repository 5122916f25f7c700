using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class LevelEndTests : GameTest
{
	/// <summary>The level scene in play, its end screen with the success and failure sub-screens (by EndScreenTypes order).</summary>
	static LevelEndScreen Play(string world, int level)
	{
		LevelKit.StartLevel(world, level);
		return LevelEndScreen.I();
	}

	internal static void Shown(LevelEndScreen les)
	{
		for (int i = 0; i < 900 && !(les.AllDisplayed && les.EndScreenPanel.gameObject.activeSelf); i++) Host.Step();
		Assert.True(les.AllDisplayed, "timeScale " + Time.timeScale + " " + string.Join("\n", Host.Errors));
	}

	/// <summary>After a restart: the level waits for the start press, then plays.</summary>
	internal static void Restarted()
	{
		for (int i = 0; i < 200 && !LevelManager.I().IsLevelReady; i++) LevelKit.Step(1);
		LoadLevelScreen.I().StartLevel();
		for (int i = 0; i < 300 && TheGame.GameState != TheGame.eGameState.STATE_PLAY; i++) LevelKit.Step(1);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
	}

	/// <summary>A pad press on the end screen once it takes one: its new-screen pause over, its voice line's bubble gone.</summary>
	static void PadPress(string button)
	{
		for (int i = 0; i < 300 && (IXTADORButtonMessage.IgnoreTimer != 0 || IXTADORButtonMessage.IsSpeechBubble); i++) Host.Step();
		Pad.Press(button);
	}

	static void Escape()
	{
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step();
	}

	internal static void Catch(int n)
	{
		int score;
		for (int i = 0; i < n; i++) TheGame.I().AlienCollected(100, out score);
	}

	[Fact]
	public void APassedLevelUnlocksTheNextPaysOnceAndLoadsIt()
	{
		var les = Play("Forest", 4);
		var profile = PlayerProfile.I();
		int money = profile.GetTotalMoneyRemaining();
		MiniMissionManager.EventPowerSwipe(3);
		Catch(WorldManager.CurrentLevel.MinAliens);
		TheGame.I().Score = 4321;
		int credit = TheGame.I().CreditLevelScore;

		TheGameBehaviour.I().FinishLevel();
		Shown(les);
		Assert.Equal("SUCCESSFUL", les.MissionTitel2.text);
		Assert.True(les.NextLevel.gameObject.activeSelf);
		Assert.True(profile.IsLevelUnlocked("Forest", 5));
		Assert.False(profile.IsLevelUnlocked("Forest", 6));
		// Run money + first-clear reward + 200 for the first star.
		Assert.Equal(money + credit + WorldManager.CurrentLevel.MoneyReward + 200, profile.GetTotalMoneyRemaining());
		Assert.True(profile.HasLevelRewardMoneyBeenRewarded("Forest", 4));
		Assert.Equal(4321, profile.LoadTotalScoreForWorld("Forest"));
		Assert.Equal(1, profile.LoadRatingsForWorld("Forest")[3]);
		Assert.True(les.ScreenComponents[1].Star1.gameObject.activeSelf);
		Assert.False(les.ScreenComponents[1].Star2.gameObject.activeSelf);
		// Share is offered; rating needs two stars past level 8.
		Assert.True(les.TwitterButton.activeSelf && les.FacebookButton.activeSelf);
		Assert.False(les.RateMeButton.activeSelf);
		Assert.False(les.TipsLabel.text.StartsWith("[ERROR]"));
		Assert.Contains(les.TipsLabel.text, Enumerable.Range(1, 36).Select(i => TextManager.GetText("GAME_TIP_" + i * 10)));

		// The pad's A while the voice line's bubble shows only skips the line.
		Assert.True(IXTADORButtonMessage.IsSpeechBubble);
		Pad.Press("ButtonA");
		Assert.False(VOUI.instance.IsPlaying());
		Assert.Equal(4, WorldManager.CurrentLevel.LevelNumber);
		// The same level again with the same star (the pad's X): no reward and no star bonus this time.
		PadPress("ButtonX");
		Assert.False(les.EndScreenPanel.gameObject.activeSelf);
		Restarted();
		Assert.Equal(4, WorldManager.CurrentLevel.LevelNumber);
		money = profile.GetTotalMoneyRemaining();
		Catch(WorldManager.CurrentLevel.MinAliens);
		credit = TheGame.I().CreditLevelScore;
		TheGameBehaviour.I().FinishLevel();
		Shown(les);
		Assert.Equal(money + credit, profile.GetTotalMoneyRemaining());

		PadPress("ButtonA");                    // next
		Assert.Equal(5, WorldManager.CurrentLevel.LevelNumber);
		Assert.False(les.EndScreenPanel.gameObject.activeSelf);
		Restarted();
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFailedLevelPaysOnlyTheRunAndItsButtonsReplayShopAndLeave()
	{
		// Forest 4: none of its challenges is won by the clock, so the run alone is paid.
		var les = Play("Forest", 4);
		var profile = PlayerProfile.I();
		int money = profile.GetTotalMoneyRemaining();
		Catch(WorldManager.CurrentLevel.MinAliens - 1);
		int credit = TheGame.I().CreditLevelScore;

		// The death sequence ends on the failure screen.
		TheGame.GameState = TheGame.eGameState.STATE_DEATH;
		Shown(les);
		Assert.Equal("FAILED", les.MissionTitel2.text);
		Assert.DoesNotContain(les.EndScreenPanel.GetComponentsInChildren<UIButtonMessage>(), b => b.functionName == "OnLoadNextLevel");
		Assert.False(les.ScreenComponents[1].gameObject.activeSelf);
		Assert.False(les.TwitterButton.activeSelf || les.FacebookButton.activeSelf || les.RateMeButton.activeSelf);
		Assert.Same(les.RockaDudeFailureScreen, les.ScreenComponents[2].transform.FindChild("Splat").GetComponent<UITexture>().material);
		Assert.False(profile.IsLevelUnlocked("Forest", 5));
		Assert.False(profile.HasLevelRewardMoneyBeenRewarded("Forest", 4));
		Assert.Equal(money + credit, profile.GetTotalMoneyRemaining());

		// No next after a fail: the pad's A does nothing. X replays: the same level restarts from nothing.
		PadPress("ButtonA");
		Assert.True(les.EndScreenPanel.gameObject.activeSelf);
		PadPress("ButtonX");
		Assert.False(les.EndScreenPanel.gameObject.activeSelf);
		Assert.Equal(0, TheGame.I().Aliens);
		Restarted();
		Assert.Equal(4, WorldManager.CurrentLevel.LevelNumber);

		// Failed again, with the next level already open: the next button is offered.
		profile.UnlockLevel("Forest", 5);
		TheGame.GameState = TheGame.eGameState.STATE_DEATH;
		Shown(les);
		Assert.Equal("FAILED", les.MissionTitel2.text);
		Assert.True(les.NextLevel.gameObject.activeSelf);

		PadPress("ButtonY");                    // the shop
		Assert.Contains("GameShop", Host.LevelsRequested);
		Assert.True(ShopItemPanelManager.I().IsInGameModeAdditive);

		// Escape closes the shop only, as does the pad's B; then Escape leaves for the planet's close-up.
		bool ShopClosed() { for (int i = 0; i < 300 && GameObject.Find("StoreFront") != null; i++) Host.Step(); return GameObject.Find("StoreFront") == null; }
		string tip = les.TipsLabel.text;
		Escape();
		Assert.True(ShopClosed());
		PadPress("ButtonY");
		Assert.NotNull(ShopItemPanelManager.I());
		PadPress("ButtonB");
		Assert.True(ShopClosed());
		Assert.Equal(tip, les.TipsLabel.text);
		Escape();
		Assert.Equal("LOADING...", les.TipsLabel.text);
		Assert.True(SelectPlanet.IsZoomedPlanet && WorldScreenMenu.WorldScreenMenuActive);
		Assert.Equal("Forest", GameObject.Find("Planet1").GetComponent<SelectPlanet>().WorldName);
		Host.Step(5);
		Assert.Null(GameObject.Find("TheLevel"));
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}

	[Fact]
	public void TheMenuAfterAPlanetsLastLevelPlaysThePlanetFinishedSceneThenLeavesForThePlanet()
	{
		var les = Play("Forest", 15);
		Catch(WorldManager.CurrentLevel.MinAliens);
		TheGameBehaviour.I().FinishLevel();
		Shown(les);
		PadPress("ButtonB");
		Assert.True(StorySystem.instance.Running);
		for (int i = 0; i < 30 * 60 && GameObject.Find("TheLevel") != null; i++) Host.Step();
		Assert.Null(GameObject.Find("TheLevel"));
		Assert.True(SelectPlanet.IsZoomedPlanet && MenuScene.Planet("Forest").CloseUpObjects.active);
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}

	[Fact]
	public void PassingTheLastLevelOpensTheNextWorldWithItsStoryScenes()
	{
		var les = Play("Forest", 15);
		Catch(WorldManager.CurrentLevel.MinAliens);
		TheGameBehaviour.I().FinishLevel();
		Shown(les);
		Assert.True(PlayerProfile.I().IsWorldUnlocked("Ice"));
		Assert.Contains("StoryLevel_New", Host.LevelsRequested);
		Assert.False(StorySystem.instance.Running);

		// Next: the planet-finished scene first, then the next world's first level.
		les.OnLoadNextLevel();
		Assert.True(StorySystem.instance.Running);
		for (int i = 0; i < 30 * 60 && WorldManager.CurrentWorld.WorldName == "Forest"; i++) Host.Step();
		Assert.Equal("Ice", WorldManager.CurrentWorld.WorldName);
		Assert.Equal(1, WorldManager.CurrentLevel.LevelNumber);
		Restarted();

		// Its end screen's menu, by pad B from within a frame: back to the new planet's close-up.
		TheGame.GameState = TheGame.eGameState.STATE_DEATH;
		Shown(les);
		PadPress("ButtonB");
		Host.Step(5);
		SelectPlanet ice = MenuScene.Planet("Ice");
		Assert.True(ice.gameObject.active && ice.CloseUpObjects.active);
		Assert.False(MenuScene.Planet("Forest").gameObject.active);
		// Back to the planets: Forest opens again.
		Host.Step(30);
		Escape();
		Host.Step(30);
		MenuScene.Planet("Forest").SendMessage("OnClick");
		Host.Step(30);
		Assert.True(MenuScene.Planet("Forest").CloseUpObjects.active);
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}
}
