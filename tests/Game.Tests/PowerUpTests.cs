using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class PowerUpTests : GameTest
{
	const string MegaNet = "E6D26CF5CEC857E0099E8A6CD7BB60FD6FF718CA", PathFinder = "D4BBEC0E0D51A41E160D686488D8EE206F53A771",
		SmartTargeting = "A303F61128A07BBB8B245766AFC2D615E2DDA693", Targets = "69E5058E3E332E8FE8F5A680568E118B053AF260",
		TargetingRecharge = "D6B77F26A6CE91188B16EF5D708A2D9FA5A02AA5";

	static void Touch(TouchPhase phase, int taps = 1)
	{
		Host.SetTouches(new Touch { position = new Vector2(200f, 200f), phase = phase, tapCount = taps });
		AlienKit.Step(1);
	}

	static void Button(string name)
	{
		Host.SetButton(name, true);
		AlienKit.Step(1);
		Host.SetButton(name, false);
	}

	static void Seconds(float s) { AlienKit.Step((int)(s * 30f) + 2); }

	[Fact]
	public void EquippedItemsBecomeSlotPowerUpsThatRunOutAndRecharge()
	{
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(MegaNet));
		PowerUp boost = PowerUpManager.I().GetPowerUpObject(1), net = PowerUpManager.I().GetPowerUpObject(2);
		Assert.IsType<PowerUpSpeed>(boost);
		Assert.IsType<PowerUpBigSwipeNet>(net);

		// A hold starts slot 1: the boost runs for its time, empties and recharges.
		Touch(TouchPhase.Began);
		for (int i = 0; i < 20; i++) Touch(TouchPhase.Stationary);
		Assert.True(boost.IsActive && PlayerControl.I().IsGodMode);
		Touch(TouchPhase.Ended);
		Host.SetTouches();
		Seconds(boost.PowerUpChargeTimerDuration);
		Assert.False(boost.IsActive || PlayerControl.I().IsGodMode);
		Assert.True(boost.IsDepleted);
		Seconds(boost.PowerUpRechargeTime);
		Assert.False(boost.IsDepleted);

		// A double tap starts slot 2: the big swipe net is thrown and one use is spent.
		int uses = net.Usages;
		Touch(TouchPhase.Began);
		Touch(TouchPhase.Ended, 2);
		Host.SetTouches();
		Assert.True(CharacterObject.A().animation.IsPlaying("swipeBig"));
		Assert.Equal(uses - 1, net.Usages);
		Assert.Equal((uses - 1).ToString(), PowerUpManager.I().PowerUp2Usage.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GamepadStartsTheGadgetAndTheBoost()
	{
		AlienKit.StartLevel("Forest", 4, () => PlayerProfile.I().SetCurrentSpecialWeaponID(PathFinder));
		PowerUp path = PowerUpManager.I().GetPowerUpObject(2);
		Button("ButtonR");
		Assert.True(path.IsActive && AlienKit.StraightOnly());
		Seconds(path.PowerUpChargeTimerDuration);
		Assert.False(path.IsActive || AlienKit.StraightOnly());
		Button("ButtonR");
		Assert.False(path.IsActive);
		Button("ButtonL");
		Assert.True(PowerUpManager.I().IsPowerUpActive(1));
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
		Assert.Equal(0.1f, Time.timeScale);
	}

	[Fact]
	public void InLevelPickupsStartAtOnceTakeTheirEffectAndEnd()
	{
		AlienKit.StartLevel("Forest", 4);
		// No gadget equipped: the gadget button says so.
		Button("ButtonR");
		Assert.StartsWith("NO GADGET EQUIPPED!", TutorialPanel.I().TutorialMessage.text);

		PowerUp Pick(string name)
		{
			GameObject go = new GameObject("Pickup");
			ItemInGamePickup pickup = go.AddComponent<ItemInGamePickup>();
			pickup.Item = ItemBaseManager.GetItems().Find(i => i.ItemName == name);
			go.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
			AlienKit.Step(1);
			Assert.True(go == null);
			Assert.True(PowerUpManager.I().CurrentInGamePowerUp.IsActive);
			return PowerUpManager.I().CurrentInGamePowerUp;
		}

		Assert.IsType<PowerUpInvincible>(Pick("Shield"));
		Assert.True(PlayerControl.I().IsGodMode);

		Assert.IsType<PowerUpFreezeRay>(Pick("Freeze Ray"));
		Assert.False(PlayerControl.I().IsGodMode);
		Assert.All(AlienKit.Aliens(), a => Assert.Equal(eAlienObjectState.ALIEN_STUNNED, a.AlienState));

		Assert.IsType<PowerUpQuantifiver>(Pick("Quantifiver"));
		AlienObject alien = AlienKit.Aliens()[0];
		TheGameBehaviour.I().AlienCaughtNow(alien);
		Assert.Equal(5 * (int)alien.ScoreValue, TheGame.I().CreditLevelScore);

		PowerUp safety = Pick("Indigenous Safety");
		Assert.False(AlienManager.I().AreFriendliesSpawned);
		Assert.False(AlienManager.I().CreateAlien(1000, true).GetComponent<AlienObject>().IsFriendly);
		Seconds(safety.PowerUpChargeTimerDuration);
		Assert.Null(PowerUpManager.I().CurrentInGamePowerUp);
		Assert.True(AlienManager.I().AreFriendliesSpawned);
		Assert.Empty(Host.Errors);
	}
}
