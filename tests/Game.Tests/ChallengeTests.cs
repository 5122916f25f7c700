using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;
using static ChallengeKit;
using static MiniMissionManager;

public class ChallengeTests : GameTest
{
	[Fact]
	public void ALevelsChallengesAreBuiltArmedCompletedSavedAndRated()
	{
		Level("Forest", 1);
		var gui = Hud();
		var missions = GetMissionsForLevel("Forest", 1);
		Assert.Equal(new[] { "MM_1", "MM_2", "MM_3" }, missions.Select(m => m.ID));
		Assert.All(missions, m => Assert.False(m.Title.StartsWith("[ERROR]") || m.Description.StartsWith("[ERROR]")));
		Assert.Equal(TextManager.GetText("MM_1_TITLE"), missions[0].Title);

		StartRun();
		Assert.All(missions, m => Assert.True(m.Active));
		Catch(Alien("Spider_Yellow_A"), Alien("Spider_Blue_A"), Alien("Spider_Yellow_B"));
		Assert.False(missions[0].Completed);
		Assert.EndsWith("(2/3)", missions[0].Description);
		Catch(Alien("Spider_Yellow_C"));
		Assert.True(missions[0].Completed);
		Assert.False(missions[0].Active);
		Assert.Equal(new[] { "MM_1" }, LevelSolvedMissions);
		Assert.DoesNotContain(missions[0], ActiveMiniMissions);
		Assert.Equal(1, GetGameStars());
		Assert.Equal(1, TheGame.I().ScoreGetStars());

		// The pop-up shows half a second later; the HUD's first star is lit.
		Host.Step(20);
		Assert.Equal(missions[0].Title, gui.MiniMissionTitle.text);
		Assert.True(gui.Star1SpriteDone.enabled);
		Assert.False(gui.Star2SpriteDone.enabled);
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));

		// The run ends: the open challenges are saved and hear no more events.
		CallLevelEnd();
		Catch(Alien("Spider_Pink"));
		Host.Step(30 * 25);
		Assert.False(missions[1].Completed);
		Assert.False(missions[2].Completed);

		// A new session: the won challenge is loaded as done, the open ones are armed again.
		Init();
		missions = GetMissionsForLevel("Forest", 1);
		Assert.Equal(new[] { true, false, false }, missions.Select(m => m.Completed));
		ActivateValidMiniMissions();
		Assert.Equal(new[] { false, true, true }, missions.Select(m => m.Active));
		Assert.Equal(1, GetGameStars());
	}

	[Fact]
	public void NewTilesBringNumbersAndTouchItems()
	{
		Level("Ice", 8);
		Hud();
		var player = Player();

		// Ice 8 counts 1 up to 15, Ice 14 counts 20 down to 1: each tile may bring a number, touching the wanted one advances.
		foreach (var (level, id) in new[] { (8, "MM_69A"), (14, "MM_88") })
		{
			Run("Ice", level);
			var mission = Mission("Ice", level, id);
			int max = 0;
			for (int i = 0; i < 1500 && !mission.Completed; i++)
			{
				var tile = Tile("Straight", BlockProperty.BlockType.STRAIGHT, 3, 12);
				EventNewTileSpawned(tile);
				Host.Step(1, 3.1f);
				var spawned = tile.GetComponentInChildren<MiniMission_CollectNumbers_Object>();
				if (spawned == null) continue;
				max = Mathf.Max(max, spawned.NumberPicked);
				int wanted = MM_CollectNumbers.NumberWanted;
				spawned.SendMessage("OnTriggerEnter", player);
				Assert.Equal(spawned.NumberPicked == wanted ? wanted + (level == 8 ? 1 : -1) : wanted, MM_CollectNumbers.NumberWanted);
				Object.Destroy(tile.gameObject);
			}
			Assert.True(mission.Completed, id + " reached " + MM_CollectNumbers.NumberWanted + ", numbers drawn up to " + max);
			Assert.Equal(level == 8 ? 15 : 20, max);
		}

		Assert.Empty(Host.Errors);
	}

	/// <summary>The level from the start; the player runs through the touch items on its first ten tiles (straights). Its challenge of that id.</summary>
	static MiniMissionBase Touched(string world, int level, string id)
	{
		LevelKit.StartLevel(world, level, () => PlayerProfile.I().UnlockLevel(world, level));
		foreach (var tile in LevelKit.Tiles().GetRange(0, 10))
			foreach (var c in tile.GetComponentsInChildren<BoxCollider>())
				if (c.gameObject.layer == 2) c.SendMessage("OnTriggerEnter", AlienKit.CharacterCollider);
		LevelKit.Step(1);
		return Mission(world, level, id);
	}

	[Fact]
	public void OrbsAndLightBeamsOnTheTilesCompleteTheTouchChallenges()
	{
		// Ghost 2: ten orbs, taken as touched; the flames beside them are Ghost 11's and stay.
		Assert.True(Touched("Ghost", 2, "MM_233").Completed);
		Assert.All(LevelKit.Tiles().GetRange(0, 10), t => Assert.True(!t.transform.Find("orb").gameObject.activeSelf && t.transform.Find("flame").gameObject.activeSelf));
		// Forest 14: six light beams.
		Restart();   // the old level's track would lie under the new one
		Assert.True(Touched("Forest", 14, "MM_42").Completed);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CaughtAliensCompleteTheCatchChallengesByTheirRules()
	{
		Level("Forest", 5);
		Hud();

		// Forest 5: ten blue spiders in a row; another catch breaks the row.
		var row = Run("Forest", 5)[0];
		Catch(9, "Spider_Blue");
		Catch(1, "Spider_Yellow");
		Catch(9, "Spider_Blue");
		Assert.False(row.Completed);
		Catch(1, "Spider_Blue");
		Assert.True(row.Completed);

		// Forest 6: blue and yellow in turn, six times; a repeat of the same colour doesn't count.
		Run("Forest", 6);
		var alternate = Mission("Forest", 6, "MM_20");
		foreach (string c in new[] { "Blue", "Blue", "Yellow", "Yellow", "Blue", "Yellow", "Blue" }) Catch(1, "Spider_" + c);
		Assert.EndsWith("(5/6)", alternate.Description);
		Catch(1, "Spider_Yellow");
		Assert.True(alternate.Completed);

		// Forest 9: ten catches without a blue spider; a blue one starts the count again.
		var noBlue = Run("Forest", 9)[1];
		Catch(9, "Spider_Yellow");
		Catch(1, "Spider_Blue");
		Catch(9, "Spider_Pink");
		Assert.False(noBlue.Completed);
		Catch(1, "Spider_Pink");
		Assert.True(noBlue.Completed);

		// Forest 3: five catches within 30 seconds.
		var fast = Run("Forest", 3)[1];
		Catch(4, "Spider_Pink");
		Host.Step(30 * 40);
		Catch(4, "Spider_Pink");
		Assert.False(fast.Completed);
		Catch(1, "Spider_Pink");
		Assert.True(fast.Completed);

		// Ice 3: only green jellies up to the level's aliens; five catches, each at most 10 s after the one before
		// (a late catch starts the row and is not counted).
		var ice3 = Run("Ice", 3);
		Catch(1, "Jelly_Blue");
		Catch(WorldManager.CurrentLevel.MinAliens - 1, "Jelly_Green");
		Host.Step();
		Assert.False(ice3[0].Completed);
		ice3 = Run("Ice", 3);
		Host.Step(30 * 12);
		for (int i = 0; i < 5; i++) { Catch(1, "Jelly_Green"); Host.Step(30 * 5); }
		Assert.Equal(new[] { false, false }, ice3.Take(2).Select(m => m.Completed));
		Catch(1, "Jelly_Green");
		Host.Step();
		Assert.Equal(new[] { false, true }, ice3.Take(2).Select(m => m.Completed));
		Catch(WorldManager.CurrentLevel.MinAliens - 6, "Jelly_Green");
		Host.Step();
		Assert.True(ice3[0].Completed);

		// Forest 12: eight friendly aliens in a row; while the row runs they score nothing and count as no friend.
		var friends = Run("Forest", 12)[0];
		Catch(7, "Spider_Pink", true);
		Catch(1, "Spider_Blue");
		Catch(7, "Spider_Pink", true);
		bool friendly;
		Assert.Equal(0, EventEnemyScore(Alien("Spider_Pink", true), out friendly));
		Assert.False(friendly);
		Assert.Equal(25, EventEnemyScore(Alien("Spider_Blue"), out friendly));
		Assert.False(friends.Completed);
		Catch(1, "Spider_Pink", true);
		Assert.True(friends.Completed);

		// Forest 8: a set order of colours, shown on the challenge label; a wrong catch starts over.
		var label = GameObject.Find("MiniMissionGUILabel").GetComponent<UILabel>();
		var order = Run("Forest", 8)[1];
		Assert.Equal("CATCH BLUE SPIDER!", label.text);
		Catch(1, "Spider_Blue");
		Assert.Equal("CATCH WHITE SPIDER!", label.text);
		Catch(1, "Spider_Yellow");
		Assert.Equal("CATCH BLUE SPIDER!", label.text);
		foreach (string c in new[] { "Blue", "Pink", "Yellow", "Blue", "Yellow" }) Catch(1, "Spider_" + c);
		Assert.True(order.Completed);
		Assert.Equal("", label.text);

		// A collect challenge arms only on its own planet and level: Forest 1's not on Ice 1.
		WorldManager.SetCurrentWorld("Ice");
		WorldManager.LoadLevel(1);
		Assert.False(GetMissionsForLevel("Forest", 1)[0].CanBeActivated());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TimePassingScoreMoneyAndLooksCompleteTheFrameChallenges()
	{
		Level("Forest", 1);
		Hud();
		PlayerProfile.I().SpendMoney(PlayerProfile.I().GetTotalMoneyRemaining() - 8000);
		PlayerProfile.I().CharacterSaveCustomisable(ItemBase.eCustomisable.eC_EXTRAS, "Santa");
		TheGame game = TheGame.I();
		int score;

		// Forest 1: 20 s without a catch.
		var noCatch = Run("Forest", 1)[1];
		Host.Step(30 * 15);
		Catch(1, "Spider_Pink");
		Host.Step(30 * 15);
		Assert.False(noCatch.Completed);
		Host.Step(30 * 6);
		Assert.True(noCatch.Completed);

		// Forest 2 (no compass and gyro): survive 60 s; catch twice the level's aliens.
		var forest2 = Run("Forest", 2);
		Assert.Equal("MM_205", forest2[0].ID);
		Host.Step(30 * 59);
		Assert.False(forest2[0].Completed);
		for (int i = 0; i < 2 * WorldManager.CurrentLevel.MinAliens - 1; i++) game.AlienCollected(100, out score);
		Host.Step(30 * 2);
		Assert.Equal(new[] { true, false }, forest2.Take(2).Select(m => m.Completed));
		game.AlienCollected(100, out score);
		Host.Step();
		Assert.True(forest2[1].Completed);

		// Forest 3: a level score of 2500.
		var minScore = Run("Forest", 3)[2];
		game.Score = 2499;
		Host.Step();
		Assert.False(minScore.Completed);
		game.Score = 2500;
		Host.Step();
		Assert.True(minScore.Completed);

		// Forest 9: 8000 money at the start; Forest 12: Santa worn at the start, the level's aliens within 240 s.
		Assert.True(Run("Forest", 9)[0].Completed);
		var forest12 = Run("Forest", 12);
		Assert.True(forest12[1].Completed);
		Host.Step(30 * 241);
		for (int i = 0; i < WorldManager.CurrentLevel.MinAliens; i++) game.AlienCollected(100, out score);
		Host.Step();
		Assert.False(forest12[2].Completed);
		forest12 = Run("Forest", 12);
		for (int i = 0; i < WorldManager.CurrentLevel.MinAliens; i++) game.AlienCollected(100, out score);
		Host.Step();
		Assert.True(forest12[2].Completed);

		// Forest 10: multiplier 3 within 180 s of the last multiplier 1.
		var mp = Run("Forest", 10)[1];
		Host.Step();
		for (int i = 0; i < 6 + 11; i++) game.AlienCollected(100, out score);
		Host.Step();
		Assert.Equal(3, game.GetCurrentMultiplier());
		Assert.True(mp.Completed);

		// With compass and gyro the device challenges take the survival ones' places.
		Input.compass.enabled = Input.gyro.enabled = true;
		Level("Forest", 2);
		Assert.Equal("MM_4", GetMissionsForLevel("Forest", 2)[0].ID);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DeathsCompleteTheDeathChallengesByTheirRules()
	{
		Level("Forest", 3);
		Hud();
		TheGame game = TheGame.I();

		// Forest 3: die after exactly one catch.
		var one = Run("Forest", 3)[0];
		Catch(2, "Spider_Pink");
		EventPlayerDied();
		Assert.False(one.Completed);
		one = Run("Forest", 3)[0];
		Catch(1, "Spider_Pink");
		EventPlayerDied();
		Assert.True(one.Completed);

		// Forest 10: die within 55 s of the start.
		var quick = Run("Forest", 10)[0];
		Host.Step(30 * 56);
		EventPlayerDied();
		Assert.False(quick.Completed);
		quick = Run("Forest", 10)[0];
		Host.Step(30 * 54);
		EventPlayerDied();
		Assert.True(quick.Completed);

		// Forest 15: die with a score between 15000 and 16000.
		var precise = Run("Forest", 15)[0];
		game.Score = 16001;
		EventPlayerDied();
		Assert.False(precise.Completed);
		game.Score = 15000;
		EventPlayerDied();
		Assert.True(precise.Completed);

		// Ice 2: die one alien short of the level's aliens.
		var shortOne = Run("Ice", 2)[2];
		Catch(WorldManager.CurrentLevel.MinAliens - 1, "Jelly_Blue");
		EventPlayerDied();
		Assert.True(shortOne.Completed);

		// Ice 4: die within 10 s of the fifth and last catch.
		var timed = Run("Ice", 4)[1];
		Catch(5, "Jelly_Blue");
		Host.Step(30 * 11);
		EventPlayerDied();
		Assert.False(timed.Completed);
		timed = Run("Ice", 4)[1];
		Catch(5, "Jelly_Blue");
		Host.Step(30 * 9);
		EventPlayerDied();
		Assert.True(timed.Completed);

		// Ice 5: three items picked up, then death within 15 s.
		var items = Run("Ice", 5)[2];
		for (int i = 0; i < 3; i++) EventItemPickup(new ItemBase());
		Host.Step(30 * 15);
		EventItemPickup(new ItemBase());
		Host.Step(30 * 1);
		EventPlayerDied();
		Assert.False(items.Completed);
		items = Run("Ice", 5)[2];
		for (int i = 0; i < 3; i++) EventItemPickup(new ItemBase());
		Host.Step(30 * 14);
		EventPlayerDied();
		Assert.True(items.Completed);
		Assert.Empty(Host.Errors);
	}

	static void Repeat(int n, System.Action a, float gap = 0f)
	{
		for (int i = 0; i < n; i++) { a(); if (gap > 0f) Host.Step(1, gap); }
	}

	[Fact]
	public void JumpsDucksAndTilesEnteredCompleteTheMoveChallenges()
	{
		Level("Forest", 6);
		Hud();

		// Forest 6: ten jumps within 20 s.
		var jumps = Run("Forest", 6)[0];
		Repeat(10, EventPlayerJump, 2.5f);
		Assert.False(jumps.Completed);
		Repeat(9, EventPlayerJump, 2f);
		Assert.True(jumps.Completed);

		// Forest 14: ten catches, each within 3 s of a jump; Forest 13: the same after ducks.
		foreach (var (level, slot, move) in new[] { (14, 1, (System.Action)EventPlayerJump), (13, 1, EventPlayerDuck) })
		{
			var afterMove = Run("Forest", level)[slot];
			move();
			Host.Step(1, 3.1f);
			Catch(1, "Spider_Blue");
			Repeat(9, () => { move(); Host.Step(1, 2.9f); Catch(1, "Spider_Blue"); });
			Assert.EndsWith("(9/10)", afterMove.Description);
			move();
			Catch(1, "Spider_Blue");
			Assert.True(afterMove.Completed);
		}

		// Ice 12: ten ducks within 30 s.
		var ducks = Run("Ice", 12)[1];
		Repeat(10, EventPlayerDuck, 3.4f);
		Assert.False(ducks.Completed);
		Repeat(10, EventPlayerDuck, 3f);
		Assert.True(ducks.Completed);
		Assert.Empty(Host.Errors);
	}

	/// <summary>Forest 7 from the start tile on: three venus-trap gaps run over without a jump there (counted when the next tile is entered).</summary>
	[Fact]
	public void VenusGapsRunOverWithoutAJumpCompleteTheGapChallenge()
	{
		LevelKit.StartLevel("Forest", 7, LevelSetupTests.NoAliens);
		var gaps = Mission("Forest", 7, "MM_23");
		LevelGenerator.I().ClearDefaultPathQueue();
		for (int i = 0; i < 4; i++) { LevelGenerator.I().AddBlockToDefaultQueue("Forest_VenusGap"); LevelGenerator.I().AddBlockToDefaultQueue("Forest_Straight1"); }
		int gap = 0;
		for (long id = 0; id < 60 && !gaps.Completed; id++)
		{
			BlockProperty tile = null;
			for (int i = 0; i < 60 && (tile = LevelKit.Tiles().Find(t => t.BlockID == id)) == null; i++) Host.Step();
			LevelKit.StandOn(tile.gameObject);
			if (tile.BlockName == "Forest_VenusGap" && ++gap == 2) Pad.Press("ButtonY");   // the second one jumped
			Host.Step();
		}
		Assert.Equal(4, gap);
		Assert.True(gaps.Completed);
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}

	[Fact]
	public void PickedAndUsedItemsCompleteTheItemChallenges()
	{
		ItemBaseManager.Init();
		const string rare = "49B296457D7E3EBE73A0282651812DC818DEEB1B";
		var gel = ItemBaseManager.GetItemFromHash("52F5FF0D466DBDD77A323B3ED09A6E0FA4854680");
		Level("Ice", 10);
		Hud();

		// Ice 10: four pickups.
		var four = Run("Ice", 10)[2];
		Repeat(3, () => EventItemPickup(gel));
		Host.Step();
		Assert.False(four.Completed);
		EventItemPickup(gel);
		Host.Step();
		Assert.True(four.Completed);

		// Ice 7: 60 s without a pickup.
		var none = Run("Ice", 7)[1];
		Host.Step(30 * 50);
		EventItemPickup(gel);
		Host.Step(30 * 50);
		Assert.False(none.Completed);
		Host.Step(30 * 11);
		Assert.True(none.Completed);

		// Ice 8: the rare item at level 3 or more; Ice 9: use a standard rebirth gel.
		Run("Ice", 8);
		var specific = Mission("Ice", 8, "MM_71");
		var item = new ItemBase { ItemUniqueHash = rare };
		PlayerProfile.I().ModifyItemLevel(rare, 2);
		EventItemPickup(item);
		EventItemPickup(gel);
		Assert.False(specific.Completed);
		PlayerProfile.I().ModifyItemLevel(rare, 1);
		EventItemPickup(item);
		Assert.True(specific.Completed);
		var use = Run("Ice", 9)[0];
		EventPlayerUsedItem(item);
		Assert.False(use.Completed);
		EventPlayerUsedItem(gel);
		Assert.True(use.Completed);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheShipLeavingOrPickedUpCompletesTheShipChallenges()
	{
		Level("Ice", 5);
		Hud();

		// Ice 5: after the ship was let go once, eight catches before it leaves again.
		var catchAfter = Run("Ice", 5)[1];
		Catch(8, "Jelly_Blue");
		Host.Step();
		Assert.False(catchAfter.Completed);
		EventShipDespawn();
		Catch(7, "Jelly_Blue");
		EventShipDespawn();
		Catch(7, "Jelly_Blue");
		Host.Step();
		Assert.False(catchAfter.Completed);
		Catch(1, "Jelly_Blue");
		Host.Step();
		Assert.True(catchAfter.Completed);

		// Ice 6: let it go once, then board it without a catch in between.
		var oneShot = Run("Ice", 6)[2];
		EventShipDespawn();
		Catch(1, "Jelly_Blue");
		EventShipPickup();
		Assert.False(oneShot.Completed);
		oneShot = Run("Ice", 6)[2];
		EventShipDespawn();
		EventShipPickup();
		Assert.True(oneShot.Completed);

		// Ice 7: let it go twice with no catch in between.
		var twice = Run("Ice", 7)[0];
		EventShipDespawn();
		Catch(1, "Jelly_Blue");
		EventShipDespawn();
		Assert.False(twice.Completed);
		EventShipDespawn();
		Assert.True(twice.Completed);

		// Ice 8: one chance: eight catches after letting it go once, then board it; letting it go again loses the chance.
		var chance = Run("Ice", 8)[0];
		EventShipDespawn();
		Catch(8, "Jelly_Blue");
		EventShipDespawn();
		Catch(8, "Jelly_Blue");
		EventShipPickup();
		Assert.False(chance.Completed);
		chance = Run("Ice", 8)[0];
		EventShipDespawn();
		Catch(8, "Jelly_Blue");
		EventShipPickup();
		Assert.True(chance.Completed);

		// Ice 10: let it go twice.
		var ignore = Run("Ice", 10)[0];
		EventShipDespawn();
		Host.Step();
		Assert.False(ignore.Completed);
		EventShipDespawn();
		Host.Step();
		Assert.True(ignore.Completed);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TurnsAndSlidesCompleteTheTurnChallenges()
	{
		Level("Forest", 4);
		Hud();
		var junction = Tile("Junction", BlockProperty.BlockType.JUNCTION);
		var straight = Tile("Straight", BlockProperty.BlockType.STRAIGHT);

		// Forest 4: five left turns in a row at junctions; a right turn at a junction starts over, a slide elsewhere is no turn.
		var left = Run("Forest", 4)[0];
		BlockIdentifier.CurrentBlockProperty = junction;
		Repeat(4, () => EventTurnSlide(0f, true));
		EventTurnSlide(0f, false);
		Repeat(4, () => EventTurnSlide(0f, true));
		BlockIdentifier.CurrentBlockProperty = straight;
		Repeat(3, () => EventTurnSlide(0f, true));
		Host.Step();
		Assert.False(left.Completed);
		BlockIdentifier.CurrentBlockProperty = junction;
		EventTurnSlide(0f, true);
		Host.Step();
		Assert.True(left.Completed);

		// Forest 9: five slides longer than a quarter second.
		var slides = Run("Forest", 9)[2];
		Repeat(4, () => EventTurnSlide(0.3f, false));
		EventTurnSlide(0.25f, true);
		Assert.False(slides.Completed);
		EventTurnSlide(0.3f, true);
		Assert.True(slides.Completed);

		// Ice 1: one catch between turns, five times.
		var perTurn = Run("Ice", 1)[0];
		Repeat(4, () => { Catch(1, "Jelly_Blue"); EventTurnSlide(0f, true); });
		Catch(2, "Jelly_Blue");
		EventTurnSlide(0f, true);
		Host.Step();
		Assert.False(perTurn.Completed);
		Catch(1, "Jelly_Blue");
		EventTurnSlide(0f, false);
		Host.Step();
		Assert.True(perTurn.Completed);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PowerUpsMultiplierAndOvertakesCompleteTheirChallenges()
	{
		ItemBaseManager.Init();
		Level("Forest", 4);
		Hud();
		TheGame game = TheGame.I();
		int score;

		// Forest 4: one mega-net swipe that takes three aliens; Forest 11: the speed boost used once.
		var swipe = Run("Forest", 4)[2];
		EventPowerSwipe(2);
		Assert.False(swipe.Completed);
		EventPowerSwipe(3);
		Assert.True(swipe.Completed);
		var boost = Run("Forest", 11)[1];
		var net = new PowerUp();
		net.SetSlotID(0, "9953B709133A9A18609E5C10F4FCC49E0EE060B3");
		var speed = new PowerUp();
		speed.SetSlotID(1, "A73AA4490A823390B62E0877D6C3D4EF8351D28E");
		EventPowerUp(net, true);
		EventPowerUp(speed, false);
		Assert.False(boost.Completed);
		EventPowerUp(speed, true);
		Assert.True(boost.Completed);

		// Ice 1: lose a multiplier of 4 within 15 s of having it.
		var lost = Run("Ice", 1)[1];
		for (int i = 0; i < 6 + 11 + 16; i++) game.AlienCollected(100, out score);
		Assert.Equal(4, game.GetCurrentMultiplier());
		Host.Step(30 * 16);
		game.Multiplier = 1;
		EventMultiplierUpdate();
		Assert.False(lost.Completed);
		lost = Run("Ice", 1)[1];
		for (int i = 0; i < 6 + 11 + 16; i++) game.AlienCollected(100, out score);
		Host.Step(30 * 14);
		game.Multiplier = 1;
		EventMultiplierUpdate();
		Assert.True(lost.Completed);

		// Aliens getting behind the player: Forest 2 wants six blue ones (not at junctions), Forest 10 none for 25 s.
		var blue = Alien("Spider_Blue(Clone)");
		blue.CurrentBlockProperty = Tile("Straight", BlockProperty.BlockType.STRAIGHT);
		var atJunction = Alien("Spider_Blue(Clone)");
		atJunction.CurrentBlockProperty = Tile("Junction", BlockProperty.BlockType.JUNCTION);
		var overtaken = Run("Forest", 2)[2];
		Repeat(5, () => EventAlienBehindPlayer(blue, Time.time));
		EventAlienBehindPlayer(atJunction, Time.time);
		Assert.False(overtaken.Completed);
		EventAlienBehindPlayer(blue, Time.time);
		Assert.True(overtaken.Completed);
		var noOvertake = Run("Forest", 10)[2];
		Host.Step(30 * 20);
		EventAlienBehindPlayer(blue, Time.time);
		Host.Step(30 * 20);
		Assert.False(noOvertake.Completed);
		Host.Step(30 * 6);
		Assert.True(noOvertake.Completed);
		Assert.Empty(Host.Errors);
	}
}
