using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class DeathTests : GameTest
{
	const string GelStandard = "52F5FF0D466DBDD77A323B3ED09A6E0FA4854680", GelAdvanced = "06503ABCAA019CE6309F57A679074F4682877C59",
		GelElite = "AEC938027878612D34226C17C492399DA8293B06";

	static int Gels(string hash) { return ItemBaseManager.GetItemFromHash(hash).GetItemCount(); }

	/// A collider tagged "Wall" on the tile the runner is on, as the wall tiles hold.
	static Collider Wall()
	{
		BlockProperty tile = BlockIdentifier.CurrentBlockProperty;
		GameObject wall = new GameObject("Wall");
		wall.tag = "Wall";
		wall.transform.parent = tile.transform;
		wall.AddComponent<BlockColliderProperty>().SetBlockProperty(tile);
		return wall.AddComponent<BoxCollider>();
	}

	[Fact]
	public void AWallKillsAndTheRunEndsWithTheFailureScreen()
	{
		AlienKit.StartLevel("Forest", 4);
		int deaths = PlayerProfile.I().GetTotalDeaths();
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.Equal(TheGame.eGameState.STATE_DEATH, TheGame.GameState);
		Assert.Equal(1, WorldManager.CurrentLevel.ConsecutiveAttempts);
		LevelKit.Step(100);
		Assert.True(LevelEndScreen.I().EndScreenPanel.gameObject.activeSelf);
		Assert.True(LevelEndScreen.I().ScreenComponents[(int)LevelEndScreen.EndScreenTypes.ES_FAILURE].gameObject.activeSelf);
		Assert.Equal(deaths + 1, PlayerProfile.I().GetTotalDeaths());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DroppedObstaclesKillButNotInGodMode()
	{
		AlienKit.StartLevel("Ice", 4);
		GameObject obstacle = new GameObject("Obstacle_Ice");
		obstacle.AddComponent<ObstacleIce>();
		PlayerControl.I().SetGodMode(true);
		obstacle.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		PlayerControl.I().SetGodMode(false);
		obstacle.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
		Assert.Equal(TheGame.eGameState.STATE_DEATH, TheGame.GameState);
	}

	[Fact]
	public void AnObstacleTheRunnerHasPassedGoesBackToThePool()
	{
		AlienKit.StartLevel("Ice", 4);
		AlienObject alien = AlienKit.Aliens()[0];
		// The alien's drop, as it asks for one (the level's spawn chance decides; asked until one comes).
		for (int i = 0; i < 100 && !ObstacleManager.I().CreateObstacle(alien, LevelGenerator.I().GetObstacleLevelData()); i++) { }
		GameObject obstacle = ObstacleManager.I().GetComponentInChildren<ObstacleIce>().gameObject;
		LevelKit.Step(1);
		Assert.True(obstacle.activeSelf);   // ahead: the level camera sees it
		LevelKit.Step(60);
		Assert.False(obstacle.activeSelf);
		Assert.Equal("RecycleNode", obstacle.transform.parent.name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheCloneGelPanelPausesAndEachGelRevivesAsItsTierSays()
	{
		AlienKit.StartLevel("Forest", 4, () => { foreach (string g in new[] { GelStandard, GelAdvanced, GelElite }) ItemBaseManager.GetItemFromHash(g).ModifyItemCount(1); });
		GUIScript gui = GUIScript.I();
		GameObject gm = LevelKit.GameManager;
		TheGame.I().CreditLevelScore = 1000;
		TheGame.I().Multiplier = 3;

		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.True(gui.CloneGelPanel.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("1", gui.CloneRegenStandard.text);
		gm.SendMessage("OnRegenStandard");
		Assert.False(gui.CloneGelPanel.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.Equal(900, TheGame.I().CreditLevelScore);
		Assert.Equal(0.9f, TheGame.I().ScoreFactor, 4);
		Assert.Equal(1, TheGame.I().Multiplier);
		Assert.Equal(0, Gels(GelStandard));
		Assert.True(PlayerControl.I().IsGodMode);
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);

		LevelKit.Step(40);
		LevelKit.Touch("OnTriggerEnter", Wall());
		gm.SendMessage("OnRegenStandard");
		Assert.True(gui.CloneGelPanel.activeSelf);
		gm.SendMessage("OnRegenAdvanced");
		Assert.False(gui.CloneGelPanel.activeSelf);
		Assert.Equal(900, TheGame.I().CreditLevelScore);
		Assert.Equal(0, Gels(GelAdvanced));

		LevelKit.Step(40);
		LevelKit.Touch("OnTriggerEnter", Wall());
		gm.SendMessage("OnRegenElite");
		Assert.IsType<PowerUpInvincible>(PowerUpManager.I().CurrentInGamePowerUp);
		LevelKit.Step(200);
		Assert.True(PlayerControl.I().IsGodMode);

		// With no gel left the death goes through and is counted.
		LevelKit.Step(200);
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.False(gui.CloneGelPanel.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_DEATH, TheGame.GameState);
		Assert.Equal(1, WorldManager.CurrentLevel.ConsecutiveAttempts);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AfterFourAttemptsTheRepeatedDeathPanelSellsAGelOrGivesUp()
	{
		AlienKit.StartLevel("Forest", 4);
		DeathRepeatedPanel panel = AlienKit.RepeatedDeathPanel;
		WorldManager.CurrentLevel.ConsecutiveAttempts = 4;
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.Equal(0, WorldManager.CurrentLevel.ConsecutiveAttempts);
		LevelKit.Step(1);

		ItemBase gel = ItemBaseManager.GetItemFromHash(GelStandard);
		PlayerProfile.I().SpendMoney(PlayerProfile.I().GetTotalMoneyRemaining() - gel.GetItemCost() + 1);
		panel.OnBuyStandard();
		Assert.True(panel.MessageBox.activeSelf);
		Assert.Equal("YOU DON'T HAVE ENOUGH ZHILLINGS!", panel.MessageString.text);
		Assert.Equal("HideMessageBox", panel.YesButton.GetComponent<UIButtonMessage>().functionName);

		PlayerProfile.I().EarnMoney(1);
		panel.OnBuyStandard();
		string buy = panel.YesButton.GetComponent<UIButtonMessage>().functionName;
		panel.SendMessage(buy);
		Assert.Equal(0, PlayerProfile.I().GetTotalMoneyRemaining());
		Assert.Equal(0, gel.GetItemCount());
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.True(PlayerControl.I().IsGodMode);

		LevelKit.Step(40);
		PlayerProfile.I().EarnMoney(1000);
		WorldManager.CurrentLevel.ConsecutiveAttempts = 4;
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.Equal(1000.ToString("N0"), panel.UserZhillings.text);   // opened again: the money held now
		panel.GiveUp();
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_DEATH, TheGame.GameState);
		Assert.Empty(Host.Errors);
	}
}
