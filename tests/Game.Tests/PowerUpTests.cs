/*
 * Drives a loaded Forest level 4 through its power-ups: equipped items become slot power-ups
 * started by touch gestures or gamepad buttons, in-level pickups start at once, and the catching
 * gadgets are checked against hostile and friendly aliens. Each test starts the level with
 * AlienKit.StartLevel, whose setup callback changes the save before the level reads it. It then
 * feeds input through Host and advances time with LevelKit.Step at 30 frames a second. Trigger
 * callbacks are sent by hand, with LevelKit.Meet checking the geometry first. Most tests end by
 * asserting that Host logged no errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class PowerUpTests : GameTest
{
	/// <summary>
	/// Item keys used as they stand: the gadget keys go to SetCurrentSpecialWeaponID in a level's
	/// setup, and Targets and TargetingRecharge are looked up with ItemBaseManager.GetItemFromHash
	/// so their levels can be raised.
	/// </summary>
	const string MegaNet = "E6D26CF5CEC857E0099E8A6CD7BB60FD6FF718CA", PathFinder = "D4BBEC0E0D51A41E160D686488D8EE206F53A771",
		SmartTargeting = "A303F61128A07BBB8B245766AFC2D615E2DDA693", Targets = "69E5058E3E332E8FE8F5A680568E118B053AF260",
		TargetingRecharge = "D6B77F26A6CE91188B16EF5D708A2D9FA5A02AA5", CollectBarrier = "841445F53F64AABFA7B0FBDBAC0A83A7DF452DC3";

	/// <summary>
	/// Sets one touch at a fixed screen point with the given phase and tap count, then steps one
	/// level frame so the input code reads it; callers clear touches with an empty
	/// Host.SetTouches() once a gesture ends.
	/// </summary>
	static void Touch(TouchPhase phase, int taps = 1)
	{
		Host.SetTouches(new Touch { position = new Vector2(200f, 200f), phase = phase, tapCount = taps });
		LevelKit.Step(1);
	}

	/// <summary>
	/// Unlike Pad.Press, no frame is stepped after the release, so the test's next step is the one
	/// that sees the button up.
	/// </summary>
	static void Button(string name)
	{
		Host.SetButton(name, true);
		LevelKit.Step(1);
		Host.SetButton(name, false);
	}

	/// <summary>
	/// Turns seconds into 30 fps frames plus two spare, so a timer of exactly s has passed: 0.5 s
	/// gives 15 + 2 = 17 frames; the cast truncates, so 2.51 s gives 75 + 2 = 77.
	/// </summary>
	static void Seconds(float s) { LevelKit.Step((int)(s * 30f) + 2); }

	/// The alien's body collider: layer 20, two levels under the AlienObject.
	static Collider Body(AlienObject a) => a.LocalAlienTransform.Find("Body").GetComponent<Collider>();

	/// <summary>
	/// Puts the alien's body at x across the track, dz past the cloud, and sends the cloud's trigger the message
	/// where a physics world would: an enter where the body meets the cloud's box, an exit where it has left it.
	/// </summary>
	static void Under(GameObject cloud, AlienObject a, float x, float dz, string message)
	{
		// The target point in the player rig's space (x across, height 1, the cloud's local depth
		// plus dz), turned into world space.
		Vector3 at = LevelKit.PlayerRig.transform.TransformPoint(new Vector3(x, 1f, cloud.transform.localPosition.z + dz));
		// Shifts the whole alien by the gap between that point and its body, so the body collider,
		// not the alien's root, lands on it.
		a.transform.position += at - Body(a).transform.position;
		// Keeps the message honest to the geometry: an enter only where the boxes meet, an exit
		// only where they no longer do.
		Assert.Equal(message == "OnTriggerEnter", LevelKit.Meet(cloud.GetComponent<Collider>(), Body(a)));
		cloud.SendMessage(message, Body(a));
	}

	/// <summary>
	/// The barrier and cloud tests use this alien as the friendly one that must pass untouched.
	/// </summary>
	static AlienObject Friendly() => AlienManager.I().CreateAlien(1000, true).GetComponent<AlienObject>();

	[Fact]
	public void EquippedItemsBecomeSlotPowerUpsThatRunOutAndRecharge()
	{
		// The setup runs before the level loads, so the gadget is equipped when the power-up slots
		// are built.
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(MegaNet));
		PowerUp boost = PowerUpManager.I().GetPowerUpObject(1), net = PowerUpManager.I().GetPowerUpObject(2);
		Assert.IsType<PowerUpSpeed>(boost);
		Assert.IsType<PowerUpBigSwipeNet>(net);
		// The level start's second Init of each power-up makes no second copy of its effect.
		Transform effects = GameObject.Find("CharacterCollider").transform;
		// Counts the effect objects under CharacterCollider; a further Init must leave this count
		// unchanged.
		int before = effects.childCount;
		boost.Init();
		Assert.Equal(before, effects.childCount);

		// A hold starts slot 1: the boost runs for its time, empties and recharges.
		Touch(TouchPhase.Began);
		// Twenty stationary frames after Began make the hold; while the boost runs the player is
		// in god mode.
		for (int i = 0; i < 20; i++) Touch(TouchPhase.Stationary);
		Assert.True(boost.IsActive && PlayerControl.I().IsGodMode);
		Touch(TouchPhase.Ended);
		Host.SetTouches();
		// After its run time the boost is off and depleted; after its recharge time it is ready
		// again.
		Seconds(boost.PowerUpChargeTimerDuration);
		Assert.False(boost.IsActive || PlayerControl.I().IsGodMode);
		Assert.True(boost.IsDepleted);
		Seconds(boost.PowerUpRechargeTime);
		Assert.False(boost.IsDepleted);

		// A double tap starts slot 2: the big swipe net is thrown and one use is spent.
		int uses = net.Usages;
		// Began then Ended with a tap count of 2 reads as a double tap: the big swipe plays, one
		// use is spent and the slot's label shows the new count.
		Touch(TouchPhase.Began);
		Touch(TouchPhase.Ended, 2);
		Host.SetTouches();
		Assert.True(CharacterObject.A().animation.IsPlaying("swipeBig"));
		Assert.Equal(uses - 1, net.Usages);
		Assert.Equal((uses - 1).ToString(), PowerUpManager.I().PowerUp2Usage.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AMegaNetSwipeCatchesTheHostileAliensAroundTheRunner()
	{
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(MegaNet));
		List<AlienObject> hostiles = AlienKit.Aliens().FindAll(a => !a.IsFriendly);
		AlienObject near = hostiles[0], far = hostiles[1];
		Transform runner = LevelKit.Character.transform;
		// One hostile 10 units ahead and one 300 units ahead along the runner's forward; only the
		// near one is caught.
		near.transform.position = runner.position + runner.forward * 10f;
		far.transform.position = runner.position + runner.forward * 300f;
		int caught = TheGame.I().Aliens;
		Touch(TouchPhase.Began);
		Touch(TouchPhase.Ended, 2);   // double tap: the big swipe
		Host.SetTouches();
		Seconds(0.5f);
		// A caught alien leaves AlienManager, so looking it up by instance ID gives null.
		Assert.Null(AlienManager.I().GetAlien(near.gameObject.GetInstanceID()));
		Assert.True(TheGame.I().Aliens > caught);
		Assert.False(far.HasBeenCaught);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GamepadStartsTheGadgetAndTheBoost()
	{
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(PathFinder));
		PowerUp path = PowerUpManager.I().GetPowerUpObject(2);
		// ButtonR starts the slot 2 gadget, here the path finder, which keeps the track straight
		// while it runs.
		Button("ButtonR");
		Assert.True(path.IsActive && AlienKit.StraightOnly());
		Seconds(path.PowerUpChargeTimerDuration);
		Assert.False(path.IsActive || AlienKit.StraightOnly());
		// Pressed again right after it ran out, the gadget stays off; ButtonL still starts the
		// slot 1 boost.
		Button("ButtonR");
		Assert.False(path.IsActive);
		Button("ButtonL");
		Assert.True(PowerUpManager.I().IsPowerUpActive(1));
	}

	[Fact]
	public void TheShipLeavingKeepsPathFindersStraightTrack()
	{
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(PathFinder));
		LevelPickupSpaceshipManager ship = LevelPickupSpaceshipManager.I();
		// Shortens the ship's stay so the wait below is two seconds.
		ship.ShipStayTime = 2f;
		PowerUp path = PowerUpManager.I().GetPowerUpObject(2);
		Button("ButtonR");
		// One catch short of the level's minimum, so the next catch brings the pickup ship while
		// the path finder runs.
		TheGame.I().Aliens = WorldManager.CurrentLevel.MinAliens - 1;
		TheGameBehaviour.I().AlienCaughtNow(AlienKit.Aliens()[0]);
		Assert.True(ship.IsSpaceShipActive());
		Seconds(ship.ShipStayTime);
		Assert.False(ship.IsSpaceShipActive());
		Assert.True(path.IsActive && AlienKit.StraightOnly());
		Seconds(path.PowerUpChargeTimerDuration);
		Assert.False(path.IsActive || AlienKit.StraightOnly());
	}

	[Fact]
	public void SmartTargetingAtItsTopLevelLoadsBesideTheOtherPowerUps()
	{
		ItemBase targets = null, recharge = null;
		AlienKit.StartLevel("Forest", 4, () =>
		{
			PlayerProfile.I().SetCurrentSpecialWeaponID(SmartTargeting);
			targets = ItemBaseManager.GetItemFromHash(Targets);
			recharge = ItemBaseManager.GetItemFromHash(TargetingRecharge);
			// Raising each item by the length of its cost array takes it to its top level, which
			// the recharge time below reads from the last ItemUpgradeLevelValue.
			targets.ModifyItemLevel(targets.ItemUpgradeLevelCost.Length);
			recharge.ModifyItemLevel(recharge.ItemUpgradeLevelCost.Length);
		});
		Assert.Empty(Host.Errors);
		Assert.Equal(TheGame.eGameState.STATE_PLAY, TheGame.GameState);
		Assert.IsType<PowerUpSpeed>(PowerUpManager.I().GetPowerUpObject(1));
		PowerUp smart = PowerUpManager.I().GetPowerUpObject(2);
		Assert.Equal(recharge.ItemUpgradeLevelValue[recharge.ItemUpgradeLevelCost.Length - 1], smart.PowerUpRechargeTime);
		Button("ButtonR");
		Assert.True(smart.IsActive && PlayerControl.I().IsGodMode);
		// While smart targeting runs, time moves at a tenth of normal speed.
		Assert.Equal(0.1f, Time.timeScale);
	}

	[Fact]
	public void InLevelPickupsStartAtOnceTakeTheirEffectAndEnd()
	{
		AlienKit.StartLevel("Forest", 4);
		// No gadget equipped: the gadget button says so.
		Button("ButtonR");
		Assert.StartsWith("NO GADGET EQUIPPED!", TutorialPanel.I().TutorialMessage.text);

		// Builds a pickup for the named item and sends it the character's enter; within one frame
		// the pickup is destroyed (Unity's == null) and its power-up becomes the active in-game
		// one.
		PowerUp Pick(string name)
		{
			GameObject go = new GameObject("Pickup");
			ItemInGamePickup pickup = go.AddComponent<ItemInGamePickup>();
			pickup.Item = ItemBaseManager.GetItems().Find(i => i.ItemName == name);
			go.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
			LevelKit.Step(1);
			Assert.True(go == null);
			Assert.True(PowerUpManager.I().CurrentInGamePowerUp.IsActive);
			return PowerUpManager.I().CurrentInGamePowerUp;
		}

		Assert.IsType<PowerUpInvincible>(Pick("Shield"));
		Assert.True(PlayerControl.I().IsGodMode);

		Assert.IsType<PowerUpFreezeRay>(Pick("Freeze Ray"));
		// The freeze ray takes over from the shield, ending god mode, and stuns every alien.
		Assert.False(PlayerControl.I().IsGodMode);
		Assert.All(AlienKit.Aliens(), a => Assert.Equal(eAlienObjectState.ALIEN_STUNNED, a.AlienState));

		Assert.IsType<PowerUpQuantifiver>(Pick("Quantifiver"));
		AlienObject alien = AlienKit.Aliens()[0];
		TheGameBehaviour.I().AlienCaughtNow(alien);
		// Under the Quantifiver one catch credits five times the alien's score value.
		Assert.Equal(5 * (int)alien.ScoreValue, TheGame.I().CreditLevelScore);

		PowerUp safety = Pick("Indigenous Safety");
		// Indigenous Safety stops friendly spawns for its time; afterwards no in-game power-up
		// remains and friendlies spawn again.
		Assert.False(AlienManager.I().AreFriendliesSpawned);
		Assert.False(AlienManager.I().CreateAlien(1000, true).GetComponent<AlienObject>().IsFriendly);
		Seconds(safety.PowerUpChargeTimerDuration);
		Assert.Null(PowerUpManager.I().CurrentInGamePowerUp);
		Assert.True(AlienManager.I().AreFriendliesSpawned);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CollectBarrierCatchesHostileAliensItTouchesOnlyWhileItRuns()
	{
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(CollectBarrier));
		PowerUp barrier = PowerUpManager.I().GetPowerUpObject(2);
		Assert.IsType<PowerUpCollectBarrier>(barrier);
		// Level set-up makes a barrier object per Init (three under the character); the physics would call each of them.
		PowerUp_CollectBarrier_TriggerScript[] triggers = LevelKit.Character.GetComponentsInChildren<PowerUp_CollectBarrier_TriggerScript>();
		// Feeds the body collider to every barrier trigger, since each Init made one; Shows is
		// true while any barrier effect plays.
		void Touch(AlienObject a) { Collider c = Body(a); foreach (var t in triggers) t.OnTriggerEnter(c); }
		bool Shows() => System.Array.Exists(triggers, t => t.Barrier.isPlaying);
		AlienObject hostile = AlienKit.Aliens().Find(a => !a.IsFriendly), friendly = Friendly();
		int caught = TheGame.I().Aliens;

		// Off: a touch catches nothing.
		Touch(hostile);
		Assert.Equal(caught, TheGame.I().Aliens);

		// On (gadget button): hostiles touching it are caught and scored, friendlies pass.
		Button("ButtonR");
		Assert.True(barrier.IsActive && Shows());
		int credit = TheGame.I().CreditLevelScore;
		Touch(friendly);
		// The friendly goes first: only the hostile is counted, credited at its ScoreValue and
		// removed.
		Touch(hostile);
		Assert.Equal(caught + 1, TheGame.I().Aliens);
		Assert.Equal(credit + (int)hostile.ScoreValue, TheGame.I().CreditLevelScore);
		Assert.Null(AlienManager.I().GetAlien(hostile.gameObject.GetInstanceID()));
		Assert.NotNull(AlienManager.I().GetAlien(friendly.gameObject.GetInstanceID()));

		// Its time runs out: off again until it has recharged.
		Seconds(barrier.PowerUpChargeTimerDuration);
		Assert.False(barrier.IsActive || Shows());
		Assert.True(barrier.IsDepleted);
		// A different hostile touching a depleted barrier is not caught, so the count stays at
		// one.
		Touch(AlienKit.Aliens().Find(a => !a.IsFriendly && a != hostile));
		Assert.Equal(caught + 1, TheGame.I().Aliens);
		Seconds(barrier.PowerUpRechargeTime);
		Assert.False(barrier.IsDepleted);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CollectorCloudCatchesHostileAliensInsideItAfterADelayOrAtOnceWhenLeavingUntilItsTimeEnds()
	{
		AlienKit.StartLevel("Forest", 4);
		GameObject pickup = new GameObject("Pickup");
		pickup.AddComponent<ItemInGamePickup>().Item = ItemBaseManager.GetItems().Find(i => i.ItemPowerUpClassName == "PowerUpBeamField");
		pickup.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
		LevelKit.Step(1);
		PowerUp cloudUp = PowerUpManager.I().CurrentInGamePowerUp;
		Assert.True(cloudUp is PowerUpBeamField && cloudUp.IsActive);
		GameObject cloud = LevelKit.PlayerRig.GetComponentInChildren<PowerUp_CloudBeam_CloudSphereTrigger>().gameObject;

		List<AlienObject> hostiles = AlienKit.Aliens().FindAll(a => !a.IsFriendly);
		AlienObject stays = hostiles[0], leaves = hostiles[1], friendly = Friendly();
		int caught = TheGame.I().Aliens;
		// Aliens running under the cloud, at either side of the track and in its middle, enter it; one runs on out of it.
		Under(cloud, stays, -Scenes.TileLimit, 0f, "OnTriggerEnter");
		Under(cloud, friendly, 0f, 0f, "OnTriggerEnter");
		Under(cloud, leaves, Scenes.TileLimit, 0f, "OnTriggerEnter");
		// Fifteen frames, half a second, inside the cloud catch nothing yet.
		LevelKit.Step(15);
		Assert.Equal(caught, TheGame.I().Aliens);
		// Moved 30 past the cloud and sent the exit, the leaving alien is caught at once.
		Under(cloud, leaves, Scenes.TileLimit, 30f, "OnTriggerExit");
		Assert.Equal(caught + 1, TheGame.I().Aliens);
		Assert.Null(AlienManager.I().GetAlien(leaves.gameObject.GetInstanceID()));
		// Three more seconds catch the one still inside; the friendly is left.
		Seconds(3f);
		Assert.Equal(caught + 2, TheGame.I().Aliens);
		Assert.Null(AlienManager.I().GetAlien(stays.gameObject.GetInstanceID()));
		Assert.NotNull(AlienManager.I().GetAlien(friendly.gameObject.GetInstanceID()));

		// When its time ends the cloud power-up is cleared and the cloud object destroyed.
		Seconds(cloudUp.PowerUpChargeTimerDuration);
		Assert.Null(PowerUpManager.I().CurrentInGamePowerUp);
		Assert.False(cloudUp.IsActive);
		Assert.True(cloud == null);
		Assert.Empty(Host.Errors);
	}
}
