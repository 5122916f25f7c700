using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class AlienTests : GameTest
{
	[Fact]
	public void SpawnedAliensRunAndAreCaughtThroughTheSwipeEvent()
	{
		AlienKit.StartLevel("Forest", 4);
		var aliens = AlienKit.Aliens();
		Assert.Equal(WorldManager.CurrentLevel.StartWithNoAliens, aliens.Count);
		Assert.All(aliens, a => Assert.Same(AlienManager.I().transform, a.transform.parent));
		AlienObject alien = aliens[0];
		float z = alien.transform.position.z;
		LevelKit.Step(3);
		Assert.True(alien.transform.position.z > z);

		// The alien enters the player's target zone; the player holds steady, swipes, and the
		// swipe clip's AlienCaught event makes the catch.
		AlienKit.Touch(alien, "OnTriggerEnter", AlienKit.CatchZone);
		LevelKit.Step(15);
		Assert.Equal(1, TheGame.I().Aliens);
		Assert.Equal((int)alien.ScoreValue, TheGame.I().CreditLevelScore);
		Assert.Equal(alien.ScoreValue.ToString(), AlienKit.FloatingTexts()[0].text);
		Assert.Null(AlienManager.I().GetAlien(alien.gameObject.GetInstanceID()));

		// The spawn point tops the aliens up, one per SpawnDelay; a friendly follows once
		// FriendlyAlienRespawnCounter invaders were spawned (the starting ones count), or later
		// when the section under the runner has no friendly to give (the first ten tiles).
		for (int i = 0; i < 300 && !AlienKit.Aliens().Exists(a => a.IsFriendly); i++) LevelKit.Step(1);
		Assert.True(AlienManager.I().GetNoInvaderAliens() + TheGame.I().Aliens >= AlienManager.I().CurrentCreatureSpawnData.FriendlyAlienRespawnCounter);
		Assert.Equal(1, AlienManager.I().GetNoAliens() - AlienManager.I().GetNoInvaderAliens());

		// While spawning is paused the spawn point adds none.
		SpawnControl.PauseSpawning = true;
		var before = AlienKit.Aliens();
		LevelKit.Step(90);
		Assert.All(AlienKit.Aliens(), a => Assert.Contains(a, before));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TiltingWhileLockingOnHoldsTheCatchBack()
	{
		AlienKit.StartLevel("Forest", 4);
		AlienObject alien = AlienKit.Aliens()[0];
		AlienKit.Touch(alien, "OnTriggerEnter", AlienKit.CatchZone);
		for (int i = 0; i < 20; i++) { Host.SetAxis("Horizontal", i % 2 == 0 ? 1f : -1f); LevelKit.Step(1); }
		Assert.Equal(0, TheGame.I().Aliens);
		Host.SetAxis("Horizontal", 0f);
		LevelKit.Step(40);
		Assert.Equal(1, TheGame.I().Aliens);
	}

	[Fact]
	public void ACaughtAlienIsNotCaughtAgainAfterAJump()
	{
		AlienKit.StartLevel("Forest", 4);
		AlienKit.Touch(AlienKit.Aliens()[0], "OnTriggerEnter", AlienKit.CatchZone);
		for (int i = 0; i < 30 && TheGame.I().Aliens == 0; i++) LevelKit.Step(1);
		Host.SetButton("ButtonY", true);   // pad Y: jump, while the catch still holds the target
		LevelKit.Step(1);
		Host.SetButton("ButtonY", false);
		Assert.True(PlayerControl.I().IsJumping());
		LevelKit.Step(90);
		Assert.Equal(1, TheGame.I().Aliens);
	}

	[Fact]
	public void ACaughtAlienBackInPlayIsNotCaughtWithoutEnteringTheZone()
	{
		AlienKit.StartLevel("Forest", 4);
		AlienObject alien = AlienKit.Aliens()[0];
		AlienKit.Touch(alien, "OnTriggerEnter", AlienKit.CatchZone);
		for (int i = 0; i < 30 && TheGame.I().Aliens == 0; i++) LevelKit.Step(1);
		// The player keeps ducking (pad A) until the pool has put the caught alien back in play.
		for (int i = 0; i < 300 && (alien.HasBeenCaught || !alien.gameObject.activeSelf); i++)
		{
			if (!PlayerControl.I().IsDucking()) { Host.SetButton("ButtonA", true); LevelKit.Step(1); Host.SetButton("ButtonA", false); }
			LevelKit.Step(1);
		}
		Assert.False(alien.HasBeenCaught);
		LevelKit.Step(90);
		Assert.Equal(1, TheGame.I().Aliens);
	}

	[Fact]
	public void SixthCatchRaisesTheMultiplierAndAFriendlyCostsAndBreaksIt()
	{
		AlienKit.StartLevel("Forest", 4);
		AlienObject alien = AlienKit.Aliens()[0];
		int score = (int)alien.ScoreValue;
		for (int i = 1; i <= 6; i++)
		{
			TheGameBehaviour.I().AlienCaughtNow(alien);
			Assert.Equal(i < 6 ? 1 : 2, TheGame.I().Multiplier);
		}
		Assert.Equal(6 * score, TheGame.I().CreditLevelScore);
		var texts = AlienKit.FloatingTexts();
		Assert.Equal(new Color(1f, 0.8235294f, 0f, 1f), texts.FindLast(l => l.text == score.ToString()).color);
		Assert.Contains(texts, l => l.text == "X2");

		// A friendly from the tile set's default list: its (negative) score is taken, never below
		// zero, the multiplier is reset and the text is red.
		AlienObject friendly = AlienManager.I().CreateAlien(1000, true).GetComponent<AlienObject>();
		Assert.True(friendly.IsFriendly && friendly.ScoreValue < 0);
		TheGameBehaviour.I().AlienCaughtNow(friendly);
		Assert.Equal(6 * score + (int)friendly.ScoreValue, TheGame.I().CreditLevelScore);
		Assert.Equal(1, TheGame.I().Multiplier);
		Assert.Equal(Color.red, AlienKit.FloatingTexts().Find(l => l.text == friendly.ScoreValue.ToString()).color);
		for (int i = 0; i < 4; i++) TheGameBehaviour.I().AlienCaughtNow(friendly);
		Assert.Equal(0, TheGame.I().CreditLevelScore);
		Assert.Equal(6, TheGame.I().Aliens);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PickupShipComesForTheLevelsAliensReturnsWhenMissedAndEndsTheLevelWhenCaught()
	{
		AlienKit.StartLevel("Forest", 4);
		LevelPickupSpaceshipManager ship = LevelPickupSpaceshipManager.I();
		AlienObject alien = AlienKit.Aliens()[0];
		TheGame.I().Aliens = WorldManager.CurrentLevel.MinAliens - 2;
		TheGameBehaviour.I().AlienCaughtNow(alien);
		Assert.False(ship.IsSpaceShipActive());
		TheGameBehaviour.I().AlienCaughtNow(alien);
		Assert.True(ship.IsSpaceShipActive() && ship.ShipObject.activeSelf && AlienKit.StraightOnly());
		Assert.True(TheGame.I().NextLevelUnlocked);
		Assert.False(PowerUpManager.I().GetPowerUpObject(1).Activate());

		LevelKit.Step((int)(ship.ShipStayTime * 30f) + 2);
		Assert.False(ship.IsSpaceShipActive() || ship.ShipObject.activeSelf || AlienKit.StraightOnly());
		LevelKit.Step((int)(ship.ShipReturnTime * 30f) + 2);
		Assert.True(ship.IsSpaceShipActive());

		ship.gameObject.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
		Assert.False(ship.IsSpaceShipActive());
		Assert.Equal(TheGame.eGameState.STATE_PAUSED, TheGame.GameState);
		Assert.True(LevelEndScreen.I().EndScreenPanel.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AliensOnTheTrackPassTheirFloorCheckAndOnePushedOffTheTrackIsRemoved()
	{
		LevelKit.StartLevel("Forest", 4);
		var aliens = AlienKit.Aliens();
		LevelKit.Step(1);
		Assert.All(aliens, a => Assert.NotNull(AlienManager.I().GetAlien(a.gameObject.GetInstanceID())));
		AlienObject pushed = aliens[0];
		pushed.transform.position += pushed.transform.right * 30f;
		LevelKit.Step(61);   // its next check, two seconds on
		Assert.Null(AlienManager.I().GetAlien(pushed.gameObject.GetInstanceID()));
		Assert.Equal(eAlienObjectState.ALIEN_STUNNED, pushed.AlienState);
		Assert.All(aliens.GetRange(1, aliens.Count - 1), a => Assert.NotNull(AlienManager.I().GetAlien(a.gameObject.GetInstanceID())));
		Assert.Empty(Host.Errors);
	}
}
