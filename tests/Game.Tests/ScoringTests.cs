/*
 * Counts alien catches on Ice level 4 after a reset. Five catches leave the multiplier at 1, and
 * the sixth returns true and raises it to 2.
 */
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class ScoringTests : GameTest
{
	[Fact]
	public void EveryCatchScoresAndTheSixthRaisesTheMultiplier()
	{
		WorldManager.LoadWorlds("Data/Worlds");
		WorldManager.SetCurrentWorld("Ice");
		WorldManager.LoadLevel(4);
		TheGame game = TheGame.I();
		game.Reset();
		bool raised = false;
		int score = 0;
		for (int i = 0; i < 5; i++) raised |= game.AlienCollected(100, out score);
		Assert.False(raised);
		Assert.Equal(1, game.GetCurrentMultiplier());
		Assert.True(game.AlienCollected(100, out score));
		Assert.Equal(2, game.GetCurrentMultiplier());
		// The raising catch still reports 100, its value at multiplier 1, and 6 × 100 gives the
		// 600 below.
		Assert.Equal(100, score);
		Assert.Equal(6, game.Aliens);
		Assert.Equal(600, game.CreditLevelScore);
	}
}
