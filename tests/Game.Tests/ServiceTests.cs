/*
 * Exercises GameCenterManager's achievement, leaderboard and overlay calls against the recorded
 * service calls, raising profile counters to the thresholds each check compares against.
 * StartService sets the store flag, calls Init twice and expects one init call, then clears the
 * record and optionally signs in. Reported extracts the achievement ids from the recorded progress
 * updates and clears the record, so each assertion sees only the calls made since the previous
 * one. When signed out, or when the store flag is unset, no call is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Achievements and leaderboards (GameCenterManager over the GameCircle stand-in).</summary>
public class ServiceAchievementTests : GameTest
{
	static GameCenterManager gc => GameCenterManager.I();

	/// <summary>Ids of the achievements reported since the last call, sorted.</summary>
	static string Reported()
	{
		// Substring(26, …) skips the 26 characters of "updateAchievementProgress(" and stops at
		// the first comma, so "updateAchievementProgress(CA17,…" gives "CA17". String sorting puts
		// CA13 before CA2.
		string ids = string.Join(",", GameCircle.Asked.Where(a => a.StartsWith("updateAchievementProgress("))
			.Select(a => a.Substring(26, a.IndexOf(',') - 26)).OrderBy(a => a));
		// Clearing after each read means the next call reports only new updates.
		GameCircle.Asked.Clear();
		return ids;
	}

	static void AtLevel(string world, int level)
	{
		WorldManager.LoadWorlds("Data/Worlds");
		WorldManager.SetCurrentWorld(world);
		WorldManager.LoadLevel(level);
	}

	/// <summary>Amazon build: the title screen's Init starts GameCircle; signed out nothing is reported or shown.</summary>
	static void StartService(bool signIn)
	{
		DeviceQualityConfig.AndroidStoreAmazon = true;
		gc.Init();
		gc.Init();
		// Two Init calls record a single init, so a repeated Init does not start the service
		// again.
		Assert.Equal(new[] { "init(False True True False)" }, GameCircle.Asked);
		GameCircle.Asked.Clear();
		if (signIn) GameCircleManager.TestSignIn();
	}

	[Fact]
	public void LevelEndReportsOnlyTheAchievementsTheProfileMeets()
	{
		AtLevel("Forest", 5);
		StartService(false);
		Assert.False(gc.IsUserAuth());
		gc.CheckForLevelEndAchievements();
		gc.ShowAchievements();
		gc.ShowLeaderboard();
		gc.SendTotalScore();
		// While signed out, the level-end check, both overlays and the score submission make no
		// calls.
		Assert.Empty(GameCircle.Asked);

		GameCircleManager.TestSignIn();
		Assert.True(gc.IsUserAuth());
		gc.CheckForLevelEndAchievements();
		Assert.Equal("CA17", Reported());

		// Forest 15 with Ice open; 1000 aliens, three planets, total play time, both characters, 1000 plays.
		AtLevel("Forest", 15);
		PlayerProfile p = PlayerProfile.I();
		// Each counter stops one short of its threshold (999 aliens, 179,999 seconds, only Forest
		// unlocked), so the next check reports nothing.
		p.AddTotalAliensCaught(999);
		p.UnlockWorld("Forest");
		p.AddTotalTimePlayed(179999f);
		gc.CheckForLevelEndAchievements();
		Assert.Equal("", Reported());
		p.AddTotalAliensCaught(1);
		p.UnlockWorld("Ice");
		p.UnlockWorld("Lava");
		p.AddTotalTimePlayed(1f);
		gc.CheckForLevelEndAchievements();
		// One more alien, the second and third planets and the last second of play add four ids.
		Assert.Equal("CA13,CA2,CA3,CA5", Reported());

		p.SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
		p.AddTotalTimePlayed(900f);
		for (int i = 0; i < 1000; i++) p.IncTotalAmountsPlayed();
		AtLevel("Lava", 15);
		Assert.False(p.IsCharFinished(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL));
		gc.CheckForLevelEndAchievements();
		// Ids already reported (CA2, CA3, CA5) are sent again alongside the new ones, so a check
		// reports every achievement the profile meets, not only new ones.
		Assert.Equal("CA1,CA12,CA2,CA3,CA5,CA7", Reported());
		// The schoolgirl is marked finished by the check itself, since the assertion before the
		// check was still false.
		Assert.True(p.IsCharFinished(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL));
		Assert.False(p.IsCharFinished(AvatarCharacter.AvatarTypes.AT_ROCKABILLY));
	}

	[Fact]
	public void SignedInTheTitlesButtonsOpenTheOverlays()
	{
		// Signing in before Boot lets the title screen's buttons open the overlays straight away.
		StartService(true);
		Boot();
		GameObject.Find("Achievements").SendMessage("OnClick");
		GameObject.Find("LeaderBoards").SendMessage("OnClick");
		Assert.Equal(new[] { "showAchievementsOverlay()", "showLeaderboardsOverlay()" }, GameCircle.Asked);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ScoresGoToTheWorldAndTopBoardsAndRankOneCounts()
	{
		WorldManager.LoadWorlds("Data/Worlds");
		PlayerProfile.I().SaveScore("Forest", 1, null, 700, 1);
		PlayerProfile.I().SaveScore("Forest", 2, null, 300, 1);
		PlayerProfile.I().SaveScore("Ice", 1, null, 50, 1);
		StartService(true);
		gc.SendWorldScore("Forest");
		gc.SendTotalScore();
		// The Forest scores 700 + 300 = 1000 go to the FOREST board, the total adds Ice's 50 to
		// make 1050, and submitting the total also asks for the player's rank.
		Assert.Equal(new[] { "submitScore(FOREST, 1000)", "submitScore(TOPSCORE, 1050)",
			"requestLocalPlayerScore(TOPSCORE, GlobalAllTime)" }, GameCircle.Asked);
		GameCircle.Asked.Clear();
		// The rank answer sets TopScoreAmongstFriends to 1, which the next level-end check reports
		// as CA16.
		Assert.Equal(1, gc.TopScoreAmongstFriends);
		AtLevel("Ice", 2);
		gc.CheckForLevelEndAchievements();
		Assert.Equal("CA16", Reported());
	}

	[Fact]
	public void DeathShopAndBeforeLevelChecks()
	{
		AtLevel("Ice", 2);
		StartService(true);
		PlayerProfile p = PlayerProfile.I();
		// 499 deaths fall short. One more death plus the level play time makes the death check
		// report two ids.
		for (int i = 0; i < 499; i++) p.IncreaseTotalDeaths();
		gc.CheckForDeathAchievements();
		Assert.Equal("", Reported());
		p.IncreaseTotalDeaths();
		// Level play time counts for the death check, not for the level-end check.
		p.LevelAddToTotalTimePlayed(180000f);
		gc.CheckForLevelEndAchievements();
		Assert.Equal("", Reported());
		gc.CheckForDeathAchievements();
		Assert.Equal("CA5,CA6", Reported());

		// Shop: a fully upgraded gadget or in-game spawn item.
		ItemBaseManager.Init();
		ItemBase recharge = ItemBaseManager.GetItems().First(i => i.ItemName == "Mega Net Recharge");
		ItemBase shield = ItemBaseManager.GetItems().First(i => i.ItemName == "Shield");
		recharge.ModifyItemLevel(4);
		// At level 4 neither item qualifies. Shield at 5 reports CA14, and so does Recharge at 5
		// once Shield is back at 4, so either item alone is enough.
		shield.ModifyItemLevel(4);
		gc.CheckForShopAchievements();
		Assert.Equal("", Reported());
		shield.ModifyItemLevel(1);
		gc.CheckForShopAchievements();
		Assert.Equal("CA14", Reported());
		shield.ModifyItemLevel(-1);
		recharge.ModifyItemLevel(1);
		gc.CheckForShopAchievements();
		Assert.Equal("CA14", Reported());

		// Before a level: today is saved first, then all seven days count.
		int today = (int)DateTime.Now.DayOfWeek;
		// The saved week leaves today and tomorrow unset. The check writes today itself, so six of
		// seven days are set and nothing is reported.
		bool[] week = Enumerable.Range(0, 7).Select(d => d != today && d != (today + 1) % 7).ToArray();
		CloudPrefs.setArray<bool>("AC_WEEK", week);
		gc.CheckForBeforeLevelStartAchievements();
		Assert.Equal("", Reported());
		Assert.True(p.GetSavedWeekdays()[today]);
		// Setting tomorrow and clearing today shows that today is written again before the count,
		// making all seven days and reporting CA10.
		week[(today + 1) % 7] = true;
		week[today] = false;
		CloudPrefs.setArray<bool>("AC_WEEK", week);
		gc.CheckForBeforeLevelStartAchievements();
		Assert.Equal("CA10", Reported());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NotAnAmazonBuildNeverStartsTheService()
	{
		AtLevel("Forest", 5);
		// Without the store flag, Init starts nothing, so even a sign-in leaves IsUserAuth false.
		gc.Init();
		GameCircleManager.TestSignIn();
		Assert.False(gc.IsUserAuth());
		gc.CheckForLevelEndAchievements();
		gc.SendTotalScore();
		gc.ShowAchievements();
		Assert.Empty(GameCircle.Asked);
	}
}
