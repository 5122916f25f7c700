using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class TutorialTests : GameTest
{
	const string PathFinder = "D4BBEC0E0D51A41E160D686488D8EE206F53A771";

	/// <summary>A Forest tutorial level in play; the tutorial's track sets wired as the scene holds them.</summary>
	static TutorialManager Play(int level, Action setup = null)
	{
		LevelKit.StartLevel("Forest", level, setup);
		return TutorialManager.I();
	}

	static string Message => TutorialPanel.I().TutorialMessage.text;

	static void Until(Func<bool> done, string what, Action step = null)
	{
		step ??= () => LevelKit.Step(1);
		for (int i = 0; i < 30 * 120 && !done(); i++) step();
		Assert.True(done(), what + " (message: " + Message + ")\n" + string.Join("\n", Host.Errors));
	}

	[Fact]
	public void TheFirstTutorialTeachesSteerCatchAndGadgetThenHandsBackThePlayersGadget()
	{
		var tm = Play(1, () =>
		{
			ItemBaseManager.GetItemFromHash(PathFinder).ModifyItemCount(1);
			PlayerProfile.I().SetCurrentSpecialWeaponID(PathFinder);
		});
		var player = PlayerControl.I();
		Assert.True(tm.TutorialMode);
		Assert.False(player.IsTiltActive());
		Assert.True(SpawnControl.PauseSpawning);
		Assert.True(MM_NoCatch.SuspendNoCatch);

		Until(() => Message == "TO STEER\nUSE LEFT STICK", "steer prompt");
		Assert.True(player.IsTiltActive());
		Until(() => Message == "TO CATCH ALIENS\nRUN UP\nBEHIND THEM", "catch prompt");
		Assert.False(SpawnControl.PauseSpawning);
		LevelKit.Step(30 * 3);
		Assert.False(tm.TutorialMode);
		int score;
		TheGame.I().AlienCollected(25, out score);

		Until(() => Message == "TO ACTIVATE GADGET\nPRESS RIGHT TRIGGER", "gadget prompt");
		var net = Assert.IsType<PowerUpBigSwipeNet>(PowerUpManager.I().GetPowerUpObject(2));
		Assert.Equal(2, net.Usages);
		Host.SetButton("ButtonR", true);
		LevelKit.Step(1);
		Host.SetButton("ButtonR", false);
		Until(() => tm.PlayerFinishLevelMode, "tutorial end");
		RunsOn(t => t.TheBlockType == BlockProperty.BlockType.STRAIGHT);   // jump, duck and turns are still off
		Assert.False(MM_NoCatch.SuspendNoCatch);
		Assert.False(TheGame.I().DoTutorialScoring);

		// The end screen stops the tutorial and gives the player's own gadget back to slot 2.
		LevelEndScreen.I().ScreenComponents = new EndScreenComponents[3];
		LevelEndScreen.I().ShowEndScreen(LevelEndScreen.EndScreenTypes.ES_NONE);
		Assert.Equal(PathFinder, PowerUpManager.I().GetPowerUpObject(2).ItemData.ItemUniqueHash);
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}

	/// <summary>Runs the level on for 30 s after its tutorial: each tile placed meanwhile must be one the runner can pass.</summary>
	static void RunsOn(Predicate<BlockProperty> passable)
	{
		long last = LevelKit.Tiles()[^1].BlockID;
		for (int i = 0; i < 30; i++)
		{
			LevelKit.Step(30);
			BlockProperty bad = LevelKit.Tiles().Find(t => t.BlockID > last && !passable(t));
			Assert.True(bad == null, bad?.BlockName + " placed " + i + " s after the tutorial");
		}
	}

	/// <summary>
	/// Runs the runner over n tiles of that name, pressing the pad button as it comes onto each; a tile's
	/// counter enters and leaves the runner's trigger as the runner's collider meets and leaves its box.
	/// </summary>
	static void PassCounters(string tile, int n, string button)
	{
		HashSet<BlockProperty> onto = new HashSet<BlockProperty>(), past = new HashSet<BlockProperty>();
		HashSet<Collider> met = new HashSet<Collider>();
		for (int i = 0; i < 30 * 120 && past.Count < n; i++)
		{
			foreach (var t in LevelKit.Tiles().FindAll(t => t.BlockName == tile))
			{
				float z = t.transform.InverseTransformPoint(LevelKit.Character.transform.position).z;
				if (z > 0f && onto.Add(t))
				{
					Host.SetButton(button, true);
					LevelKit.Step(1);
					Host.SetButton(button, false);
				}
				if (z > Scenes.TileLength && onto.Contains(t)) past.Add(t);
			}
			LevelKit.StepThrough(met, "Counter");
		}
	}

	[Fact]
	public void TheSecondAndThirdTutorialsWaitForDucksJumpsTurnsAndABoost()
	{
		var tm = Play(2);
		Until(() => Message == "TO DUCK\nPUSH RIGHT STICK DOWN\nOR PRESS A", "duck prompt");
		LevelKit.Step(30 * 5);
		Assert.Equal("", Message);
		PassCounters("Forest_Duck4_Tutorial", 2, "ButtonA");
		Until(() => Message == "TO JUMP\nPUSH RIGHT STICK UP\nOR PRESS Y", "jump prompt");
		PassCounters("Forest_Spiderweb_Tutorial", 2, "ButtonY");
		Until(() => tm.PlayerFinishLevelMode, "second tutorial end");
		Assert.False(SpawnControl.PauseSpawning);
		RunsOn(t => t.TheBlockType != BlockProperty.BlockType.LEFT && t.TheBlockType != BlockProperty.BlockType.RIGHT);   // turns are still off

		// Tutorial 3, its third turn either the last right or the junction's left branch, as its prompt offers.
		foreach (var (third, key) in new[] { ("Forest_Right_Tutorial", "ButtonB"), ("Forest_Junction_L_Tutorial", "ButtonX") })
		{
			Restart();   // the old level's track would lie under the new one
			tm = Play(3);
			// The runner meets each turn tile's tutorial trigger first, which opens the turn; the pad turns then
			// (X left, B right; a junction run past), taken in the turn trigger met after it, with no crash; the
			// junction's boxes keep or clear its branch.
			HashSet<Collider> met = new HashSet<Collider>();
			BlockProperty under = null;   // the tile under the runner after the last frame
			void Run()
			{
				LevelKit.StepThrough(met, "TutorialBlock", "TurnTrigger", "KeepAddPath", "ClearAddPath");
				under = Scenes.TileUnder(LevelKit.Character.transform.position);
				Assert.True(under != null, "off the track after " + third);
			}
			BlockProperty Opened() => met.Where(c => c.name == "TutorialBlock").Select(c => c.GetComponent<BlockColliderProperty>().MasterBlockProperty).FirstOrDefault();
			long tileId = -1;   // tiles are pooled: told apart by BlockID
			foreach (var (name, button) in new[] { ("Forest_Left_Tutorial", "ButtonX"), ("Forest_Right_Tutorial", "ButtonB"), (third, key) })
			{
				Until(() => Opened() is BlockProperty t && t.BlockName == name && t.BlockID != tileId, name, Run);
				BlockProperty tile = Opened();
				tileId = tile.BlockID;
				Collider trigger = LevelKit.Part(tile.gameObject, "TurnTrigger");
				Assert.DoesNotContain(trigger, met);
				Host.SetButton(button, true);
				Run();
				Host.SetButton(button, false);
				Until(() => met.Contains(trigger), name + "'s turn trigger", Run);
				Until(() => !met.Contains(trigger), name + " passed", Run);
				Assert.True(PlayerControl.I().IsTurning && !PlayerControl.I().IsStunned(), name + " not turned in its trigger");
			}
			// From the third turn on (the boost lesson, and 10 s after the tutorial) the track lays no tutorial tile,
			// and the runner meets none past the third turn's.
			long last = LevelKit.Tiles()[^1].BlockID;
			HashSet<string> laid = new HashSet<string>();
			void Lay()
			{
				Run();
				foreach (BlockProperty t in LevelKit.Tiles().FindAll(t => t.BlockID > last || t == under && t.BlockID != tileId))
				{
					last = Math.Max(last, t.BlockID);
					if (t.BlockName.EndsWith("_Tutorial")) laid.Add(t.BlockName + " " + t.BlockID);
				}
			}
			Until(() => Message == "TO BOOST\nPRESS LEFT TRIGGER", "boost prompt", Lay);
			ParticleSystem hint = TutorialPanel.I().transform.Find("tutorial_particle_touch1").GetComponentInChildren<ParticleSystem>();
			Until(() => hint.isPlaying, "the boost hint's particles", Lay);   // played after its start delay
			Host.SetButton("ButtonL", true);
			Lay();
			Host.SetButton("ButtonL", false);
			Until(() => tm.PlayerFinishLevelMode, "third tutorial end", Lay);
			for (int i = 0; i < 30 * 10; i++) Lay();
			Assert.True(laid.Count == 0, third + ": " + string.Join(", ", laid));
			Assert.False(tm.TutorialMode);
			// (An alien pooled away while its animation starts a coroutine is logged by the engine.)
			var errors = Host.Errors.FindAll(e => !e.Contains("game object 'Mesh' is inactive"));
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}
}
