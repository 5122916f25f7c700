using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// Runner controls (PlayerControl, CharacterObject, BlockControls, AccelerationControl).
public class ControlsTests : GameTest
{
	static void Start()
	{
		LevelKit.StartLevel("Forest", 4, LevelSetupTests.NoAliens);
		SpawnControl.I().enabled = false;
	}

	/// Asks the generator for a tile by prefab name and steps until it is placed; the player then
	/// stands on the tile before it (frames are stepped without the kit's floor updates from here).
	static BlockProperty Upcoming(string prefab)
	{
		LevelGenerator.I().ClearDefaultPathQueue();
		LevelGenerator.I().AddBlockToDefaultQueue(prefab);
		BlockProperty tile = null;
		for (int i = 0; i < 400 && tile == null; i++)
		{
			// Keeps the runner on the track's newer tiles so the ones behind are cleaned up.
			System.Collections.Generic.List<BlockProperty> tiles = LevelKit.Tiles();
			LevelKit.StandOn(tiles[System.Math.Max(0, tiles.Count - 12)].gameObject);
			Host.Step();
			tile = LevelKit.Tiles().Find(t => t.BlockName == prefab);
		}
		LevelKit.StandOn(LevelKit.Tiles().Find(t => t.GetNextBlock() == tile).gameObject);
		return tile;
	}

	static void Swipe(Vector2 from, Vector2 to)
	{
		Host.SetTouches(new Touch { position = from, phase = TouchPhase.Began, tapCount = 1 });
		Host.Step();
		Host.SetTouches(new Touch { position = to, phase = TouchPhase.Moved, tapCount = 1 });
		Host.Step();
		Host.SetTouches();
	}

	[Fact]
	public void SwipesAndPadButtonsDuckJumpPreTurnAndTheTriggerTurnsTheRig()
	{
		Start();
		BlockProperty left = Upcoming("Forest_Left");
		PlayerControl pc = PlayerControl.I();
		Quaternion turned = Quaternion.Euler(new Vector3(0f, -90f, 0f)) * pc.transform.rotation;

		Host.SetButton("ButtonA", true);   // pad A: duck
		Host.Step();
		Host.SetButton("ButtonA", false);
		Assert.True(pc.IsDucking());
		Host.Step(60);
		Assert.False(pc.IsDucking());

		Swipe(new Vector2(200, 100), new Vector2(100, 100));   // left, on the tile before a left turn: pre-turn
		Assert.True(left.TheControls.DidTurnActionHappen);
		Assert.True(left.TheControls.DeferredTurn);
		Assert.False(pc.IsTurning);
		LevelKit.StandOn(left.gameObject);
		LevelKit.Touch("OnTriggerEnter", LevelKit.Part(left.gameObject, "TurnTrigger"));
		Assert.True(pc.IsTurning);
		Assert.False(left.TheControls.DeferredTurn);
		Host.Step(60);
		Assert.False(pc.IsTurning);
		Assert.True(Quaternion.Angle(turned, pc.transform.rotation) < 0.5f);
		LevelKit.Touch("OnTriggerExit", LevelKit.Part(left.gameObject, "TurnTrigger"));
		Assert.False(pc.IsStunned());

		Swipe(new Vector2(100, 100), new Vector2(100, 200));   // up: jump
		Assert.True(pc.IsJumping());
		Assert.True(pc.JumpMoveDirection.y > 0f);
		float y = CharacterObject.I().transform.position.y;
		Host.Step(3);
		Assert.True(CharacterObject.I().transform.position.y > y);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AJumpComesDownOnTheFloorTheRunnersSensorFinds()
	{
		Start();
		Transform ch = LevelKit.Character.transform;
		LevelKit.Step(10);
		Swipe(new Vector2(100, 100), new Vector2(100, 200));   // up: jump
		LevelKit.Step(5);
		Assert.True(ch.position.y > 1f && !CharacterObject.IsGrounded());
		LevelKit.Step(40);
		Assert.Equal(0f, ch.position.y);   // the tile floor's top
		Assert.True(CharacterObject.IsGrounded());
		Assert.Equal(Vector3.zero, PlayerControl.I().JumpMoveDirection);
	}

	[Fact]
	public void LeavingATurnTileUnturnedCrashesButAJunctionLetsTheRunnerRunOn()
	{
		Start();
		BlockProperty left = Upcoming("Forest_Left");
		PlayerControl pc = PlayerControl.I();
		Quaternion turned = Quaternion.Euler(new Vector3(0f, -90f, 0f)) * pc.transform.rotation;
		Host.Step(10);
		float speed = pc.GetCurrentSpeed();
		TheGame.I().Multiplier = 3;
		LevelKit.StandOn(left.gameObject);
		LevelKit.Touch("OnTriggerExit", LevelKit.Part(left.gameObject, "TurnTrigger"));
		Assert.True(pc.IsStunned());
		Assert.True(pc.GetCurrentSpeed() < speed / 2f);
		Assert.Equal(1, TheGame.I().GetCurrentMultiplier());
		Assert.True(pc.IsTurning);   // the turn is forced
		Host.Step(60);
		Assert.True(Quaternion.Angle(turned, pc.transform.rotation) < 0.5f);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);

		BlockProperty junction = Upcoming("Forest_Junction");
		Host.Step(90);
		speed = pc.GetCurrentSpeed();
		Quaternion heading = pc.transform.rotation;
		LevelKit.StandOn(junction.gameObject);
		LevelKit.Touch("OnTriggerExit", LevelKit.Part(junction.gameObject, "TurnTrigger"));
		Assert.False(pc.IsTurning);
		Assert.True(junction.TheControls.DidTurnActionHappen);
		Assert.True(pc.GetCurrentSpeed() >= speed);
		Assert.True(Quaternion.Angle(heading, pc.transform.rotation) < 0.01f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TurnsBegunOnTheirTriggersKeepTheRunnerOnTheTrackAtRunAndBoostSpeed()
	{
		LevelKit.StartLevel("Ice", 2, LevelSetupTests.NoAliens);
		PlayerControl pc = PlayerControl.I();
		HashSet<Collider> met = new HashSet<Collider>();
		List<float> speeds = new List<float>();   // each turn's, once the runner is on the tile after it
		BlockProperty turn = null;   // the last turn tile ahead (tiles are pooled: told apart by BlockID)
		long turnId = -1;
		float speed = 0f;
		for (int i = 0; i < 30 * 90 && speeds.Count < 4; i++)
		{
			BlockProperty next = BlockIdentifier.GetNextBlock();
			string button = null;
			if (next != null && next.BlockID != turnId && (next.TheBlockType == BlockProperty.BlockType.LEFT || next.TheBlockType == BlockProperty.BlockType.RIGHT))
			{
				// Every other turn by the pad at run speed; the others with a boost (pad L), which takes the turn itself.
				turn = next;
				turnId = next.BlockID;
				if (speeds.Count % 2 == 1) PowerUpManager.I().RechargeBoost();
				button = speeds.Count % 2 == 1 ? "ButtonL" : next.TheBlockType == BlockProperty.BlockType.LEFT ? "ButtonX" : "ButtonB";
				Host.SetButton(button, true);
			}
			bool turning = pc.IsTurning;
			LevelKit.StepThrough(met, "TurnTrigger", "KeepAddPath", "ClearAddPath");
			if (button != null) Host.SetButton(button, false);
			if (!turning && pc.IsTurning) speed = pc.GetCurrentSpeed();
			BlockProperty under = Scenes.TileUnder(LevelKit.Character.transform.position);
			Assert.True(under != null, "off the track after " + turn?.BlockName + " at speed " + speed);
			if (turn != null && under == turn.GetNextBlock())
			{
				speeds.Add(speed);
				turn = null;
			}
		}
		Assert.Equal(4, speeds.Count);
		Assert.InRange(speeds[0], 70f, 80f);
		Assert.InRange(speeds[1], 120f, 130f);
		Assert.Empty(Host.Errors);
	}

	/// The wall of that side ("SlowLeft", "SlowRight") on the tile under the runner.
	static Collider Wall(string side) { return LevelKit.Part(Scenes.TileUnder(LevelKit.Character.transform.position).gameObject, side); }

	[Fact]
	public void HorizontalAxisSteersWithinTheTileLimitsAndSlowWallsSlowTheRunner()
	{
		Start();
		Transform ch = LevelKit.Character.transform;
		PlayerControl pc = PlayerControl.I();
		Host.SetAxis("Horizontal", 1f);
		LevelKit.Step(150);
		Assert.InRange(ch.localPosition.x, Scenes.TileLimit - 0.5f, Scenes.TileLimit + 0.01f);
		// Steered to the limit, the runner meets the tile's wall: it slows the runner while it stays there (down to 30).
		Collider wall = Wall("SlowRight");
		Assert.True(LevelKit.Meet(AlienKit.CharacterCollider, wall));
		float speed = pc.GetCurrentSpeed();
		LevelKit.Touch("OnTriggerEnter", wall);
		Assert.Equal(speed - 5f, pc.GetCurrentSpeed(), 3);
		for (int i = 0; i < 20; i++) LevelKit.Touch("OnTriggerStay", wall);
		Assert.Equal(30f, pc.GetCurrentSpeed(), 3);
		Host.SetAxis("Horizontal", -1f);
		LevelKit.Step(150);
		Assert.InRange(ch.localPosition.x, -Scenes.TileLimit - 0.01f, -Scenes.TileLimit + 0.5f);
		// Steered to the other limit, it has left that wall (its speed comes back) and meets the other one.
		Assert.False(LevelKit.Meet(AlienKit.CharacterCollider, Wall("SlowRight")));
		LevelKit.Touch("OnTriggerExit", wall);
		Assert.True(LevelKit.Meet(AlienKit.CharacterCollider, Wall("SlowLeft")));
		PlayerControl.I().AllowTilt(false);   // tilt masked: back to the middle
		LevelKit.Step(150);
		Assert.InRange(ch.localPosition.x, -0.5f, 0.5f);
		Host.SetAxis("Horizontal", 0f);
		Assert.True(pc.GetCurrentSpeed() > speed - 1f);
		Assert.Empty(Host.Errors);
	}
}
