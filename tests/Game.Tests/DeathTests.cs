/*
 * Tests that runner deaths end a run or offer a revive. Each test starts a level, then causes a
 * death by sending OnTriggerEnter for a wall that Wall() builds on the current tile, or for a
 * hand-made obstacle. The outcome is read from TheGame.GameState, the panels' active flags and the
 * gel counts. The clone-gel and repeated-death tests go through several deaths in turn. The
 * counts, money and attempt numbers that one step leaves are what the next step checks against.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class DeathTests : GameTest
{
	/// <summary>
	/// These hash strings are used only as keys for ItemBaseManager.GetItemFromHash, one for each
	/// gel tier.
	/// </summary>
	const string GelStandard = "52F5FF0D466DBDD77A323B3ED09A6E0FA4854680", GelAdvanced = "06503ABCAA019CE6309F57A679074F4682877C59",
		GelElite = "AEC938027878612D34226C17C492399DA8293B06";

	/// <summary>
	/// The number of that item the player holds now.
	/// </summary>
	static int Gels(string hash) { return ItemBaseManager.GetItemFromHash(hash).GetItemCount(); }

	/// A collider tagged "Wall" on the tile the runner is on, as the wall tiles hold.
	static Collider Wall()
	{
		// A new wall is built on each call under whatever tile the runner is on at that moment.
		// BlockColliderProperty ties the collider back to that tile.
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
		// After one death on a fresh level, the level counts exactly one consecutive attempt.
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
		// With god mode on, the obstacle's trigger leaves the game in STATE_PLAY. The same message
		// with god mode off kills the runner.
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
		// The first ObstacleIce found under the manager is taken as the one just dropped.
		GameObject obstacle = ObstacleManager.I().GetComponentInChildren<ObstacleIce>().gameObject;
		LevelKit.Step(1);
		Assert.True(obstacle.activeSelf);   // ahead: the level camera sees it
		LevelKit.Step(60);
		// Sixty frames later the runner has passed the obstacle, so it is deactivated and moved
		// under the pool's RecycleNode.
		Assert.False(obstacle.activeSelf);
		Assert.Equal("RecycleNode", obstacle.transform.parent.name);
		Assert.Empty(Host.Errors);
	}

	/// A tap on the panel's button of that name.
	static void Tap(GameObject panel, string button) { panel.transform.Find(button).gameObject.SendMessage("OnClick"); }

	[Fact]
	public void TheCloneGelPanelPausesAndEachGelRevivesAsItsTierSays()
	{
		// The setup gives one Standard, one Advanced and two Elite gels. This is why the labels
		// read "1", "1", "2".
		AlienKit.StartLevel("Forest", 4, () => { foreach (string g in new[] { GelStandard, GelAdvanced, GelElite, GelElite }) ItemBaseManager.GetItemFromHash(g).ModifyItemCount(1); });
		GUIScript gui = GUIScript.I();
		GameObject panel = gui.CloneGelPanel;
		TheGame.I().CreditLevelScore = 1000;
		TheGame.I().Multiplier = 3;

		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.True(panel.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { "1", "1", "2" }, new[] { gui.CloneRegenStandard, gui.CloneRegenAdvanced, gui.CloneRegenElite }.Select(l => l.text));
		Tap(panel, "OnRegenStandard");
		Assert.False(panel.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		// A Standard revive takes 1000 down to 900 and sets the score factor to 0.9. It also
		// resets the multiplier from 3 to 1.
		Assert.Equal(900, TheGame.I().CreditLevelScore);
		Assert.Equal(0.9f, TheGame.I().ScoreFactor, 4);
		Assert.Equal(1, TheGame.I().Multiplier);
		Assert.Equal(0, Gels(GelStandard));
		// The revive leaves the runner in god mode, so a second wall right away does not kill.
		Assert.True(PlayerControl.I().IsGodMode);
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);

		// The pad: the menu starts on the first gel; right moves on, A or X takes it.
		LevelKit.Step(40);
		LevelKit.Touch("OnTriggerEnter", Wall());
		Pad.Press("ButtonA");
		Assert.True(panel.activeSelf);
		Pad.Push("Horizontal", 1f);
		Pad.Press("ButtonX");
		Assert.False(panel.activeSelf);
		// The Advanced revive leaves the credit score at 900, and the Advanced count drops to 0.
		Assert.Equal(900, TheGame.I().CreditLevelScore);
		Assert.Equal(0, Gels(GelAdvanced));

		LevelKit.Step(40);
		LevelKit.Touch("OnTriggerEnter", Wall());
		Tap(panel, "OnRegenElite");
		// The Elite revive starts an invincible power-up, and the runner is still in god mode 200
		// frames on.
		Assert.IsType<PowerUpInvincible>(PowerUpManager.I().CurrentInGamePowerUp);
		LevelKit.Step(200);
		Assert.True(PlayerControl.I().IsGodMode);

		// "No": the death goes through and the gel is kept.
		LevelKit.Step(200);
		LevelKit.Touch("OnTriggerEnter", Wall());
		// One Elite gel is left, so the panel shows again. "No" lets the death go through.
		Tap(panel, "OnDontUseCloneGel");
		Assert.False(panel.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_DEATH, TheGame.GameState);
		Assert.Equal(1, Gels(GelElite));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AfterFourAttemptsTheRepeatedDeathPanelSellsAGelOrGivesUp()
	{
		// A failed run; a look in the shop from the end screen (its speech bubble takes the pad and gives it back); played again.
		AlienKit.StartLevel("Forest", 4);
		LevelKit.Touch("OnTriggerEnter", Wall());
		LevelEndTests.Shown(LevelEndScreen.I());
		GameObject.Find("ShopButton").SendMessage("OnClick");
		Host.Step(10);
		GameObject.Find("StoreFront/Back").SendMessage("OnClick");
		Host.Step(60);
		GameObject.Find("ReplayButton").SendMessage("OnClick");
		LevelEndTests.Restarted();

		DeathRepeatedPanel panel = AlienKit.RepeatedDeathPanel;
		// Four consecutive attempts bring up the repeated-death panel in place of the clone-gel
		// one, because no gels were given here. Opening the panel resets the count to 0.
		WorldManager.CurrentLevel.ConsecutiveAttempts = 4;
		LevelKit.Touch("OnTriggerEnter", Wall());
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.Equal(0, WorldManager.CurrentLevel.ConsecutiveAttempts);

		// Its in-app shop button: the shop over the paused level; its Back leaves it.
		Tap(panel.gameObject, "GoToInAppShop");
		Host.Step(10);
		Assert.NotNull(GameObject.Find("StoreFront"));
		GameObject.Find("StoreFront/Back").SendMessage("OnClick");
		Host.Step(30);
		Assert.Null(GameObject.Find("StoreFront"));
		Assert.True(panel.gameObject.activeSelf);

		// The pad: A on the first gel, too dear: the OK box; A again closes it.
		ItemBase gel = ItemBaseManager.GetItemFromHash(GelStandard);
		// With money M and cost C, spending M - C + 1 leaves C - 1, which is one short of the
		// Standard gel.
		PlayerProfile.I().SpendMoney(PlayerProfile.I().GetTotalMoneyRemaining() - gel.GetItemCost() + 1);
		Pad.Press("ButtonA");
		Assert.True(panel.MessageBox.activeSelf);
		Assert.Equal("YOU DON'T HAVE ENOUGH ZHILLINGS!", panel.MessageString.text);
		Pad.Press("ButtonA");
		Assert.False(panel.MessageBox.activeSelf);

		// One more coin makes the money exactly C. Buying then leaves 0 money, and the gel is used
		// at once, so its count stays 0.
		PlayerProfile.I().EarnMoney(1);
		Tap(panel.gameObject, "OnBuyStandard");
		Assert.StartsWith("BUY AND USE REBIRTH STANDARD", panel.MessageString.text);
		// "No" only closes the confirm box; nothing is bought.
		panel.NoButton.SendMessage("OnClick");
		Assert.False(panel.MessageBox.activeSelf);
		Tap(panel.gameObject, "OnBuyStandard");
		panel.YesButton.SendMessage("OnClick");
		Assert.Equal(0, PlayerProfile.I().GetTotalMoneyRemaining());
		Assert.Equal(0, gel.GetItemCount());
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.True(PlayerControl.I().IsGodMode);

		LevelKit.Step(40);
		PlayerProfile.I().EarnMoney(1000);
		WorldManager.CurrentLevel.ConsecutiveAttempts = 4;
		LevelKit.Touch("OnTriggerEnter", Wall());
		// The money shown is read when the panel reopens: 0 after the purchase plus 1000,
		// formatted with N0.
		Assert.Equal(1000.ToString("N0"), panel.UserZhillings.text);   // opened again: the money held now
		Tap(panel.gameObject, "GiveUp");
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(TheGame.eGameState.STATE_DEATH, TheGame.GameState);
		// The message lists any errors so a failure shows them.
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}
}
