/*
 * Plays a Forest level to its end screen and drives the share and rate buttons, reading the plugin
 * calls recorded in each Asked list. The share test follows the login-then-post order for each
 * service and shows that the end screen ignores plugin callbacks once the player has gone back to
 * the menus. The rate test shows that rating is offered on a pass, and that after the version is
 * rated the rate button stays hidden while sharing remains.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Share the score and rate the game from the end screen (Facebook / Twitter / Etcetera stand-ins).</summary>
public class ServiceShareTests : GameTest
{
	/// <summary>A Forest level passed (its aliens caught): its end screen, all shown.</summary>
	static LevelEndScreen Passed(int level, System.Action setup = null)
	{
		LevelKit.StartLevel("Forest", level, setup);
		// MinAliens is read from the level that StartLevel just loaded, so the catch count fits
		// whatever level number is passed in.
		LevelEndTests.Catch(WorldManager.CurrentLevel.MinAliens);
		LevelKit.Step(1);
		TheGameBehaviour.I().FinishLevel();
		LevelEndTests.Shown(LevelEndScreen.I());
		return LevelEndScreen.I();
	}

	[Fact]
	public void FacebookLogsInThenPostsAndTwitterAsksLogsInThenPosts()
	{
		PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
		LevelEndScreen end = Passed(4);

		end.FacebookButton.SendMessage("OnClick");
		// With no open session, the first click only initialises and asks for a login; nothing is
		// posted yet.
		Assert.Equal(new[] { "init()", "login()" }, FacebookAndroid.Asked);
		FacebookManager.TestSessionOpened();
		end.FacebookButton.SendMessage("OnClick");
		// Once the session is open, a second click adds two identical dialog calls, taking the
		// count from 2 to 4, so only the first of them is checked in detail.
		Assert.Equal(4, FacebookAndroid.Asked.Count);
		Assert.Equal(FacebookAndroid.Asked[2], FacebookAndroid.Asked[3]);
		// The post text is built from the score formatted with N0 group separators, then the level
		// number and the world name.
		Assert.StartsWith("showDialog(stream.publish, auto_publish=false, description=" + TheGame.I().Score.ToString("N0") + " points on level 4 of the Forest planet. , link=http://", FacebookAndroid.Asked[2]);
		Assert.Contains("CCAFBPostImage2.png", FacebookAndroid.Asked[2]);

		end.TwitterButton.SendMessage("OnClick");
		// Twitter first asks through a prompt, and nothing reaches TwitterAndroid until the
		// prompt's text comes back.
		Assert.StartsWith("showAlertPrompt(Tweet, Want to tweet your progress?, , I scored ", EtceteraAndroid.Asked.Single());
		EtceteraAndroidManager.TestPromptFinishedWithText("my run");
		Assert.Equal(new[] { "init(YOUR_TWITTER_CONSUMER_KEY, YOUR_TWITTER_CONSUMER_SECRET)", "showLoginDialog()" }, TwitterAndroid.Asked);
		// After the login succeeds, the text typed into the prompt is posted and a success alert
		// follows.
		TwitterAndroidManager.TestLoginSucceeded("player");
		Assert.Equal("postUpdate(my run)", TwitterAndroid.Asked.Last());
		Assert.Equal("showAlert(Tweet, Tweet successfully posted!, Great!)", EtceteraAndroid.Asked.Last());
		// A later prompt answer posts at once with no new init or login, taking the calls from 3
		// to 4.
		EtceteraAndroidManager.TestPromptFinishedWithText("again");
		Assert.Equal("postUpdate(again)", TwitterAndroid.Asked.Last());
		Assert.Equal(4, TwitterAndroid.Asked.Count);

		// Back to the menus: the end screen is gone and no longer listens.
		GameObject.Find("MenuButton").SendMessage("OnClick");
		// Five frames let the change back to the menus finish before the late callbacks are fired.
		Host.Step(5);
		EtceteraAndroidManager.TestPromptFinishedWithText("gone");
		FacebookManager.TestSessionOpened();
		// Both counts stay at 4, so the callbacks that follow leaving the screen reach nothing.
		Assert.Equal(4, TwitterAndroid.Asked.Count);
		Assert.Equal(4, FacebookAndroid.Asked.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RateAsksForReviewAndTheRateButtonThenStaysHidden()
	{
		// Forest 12 with two stars (Santa worn at the start, the level's aliens within 240 s): rating is offered.
		LevelEndScreen end = Passed(12, () => PlayerProfile.I().CharacterSaveCustomisable(ItemBase.eCustomisable.eC_EXTRAS, "Santa"));
		// All three buttons show together while the version is unrated.
		Assert.True(end.TwitterButton.activeSelf && end.FacebookButton.activeSelf && end.RateMeButton.activeSelf);
		end.RateMeButton.SendMessage("OnClick");
		// The review request carries the game's title and message constants and False as its third
		// argument.
		Assert.Equal(new[] { "askForReviewNow(" + TheGame.APP_RATE_TITLE + ", " + TheGame.APP_RATE_MESSAGE + ", False)" }, EtceteraAndroid.Asked);
		Assert.True(PlayerProfile.I().HasCurrentVersionBeenRated());

		// Passed again: rated already, so share only.
		GameObject.Find("ReplayButton").SendMessage("OnClick");
		LevelEndTests.Restarted();
		LevelEndTests.Catch(WorldManager.CurrentLevel.MinAliens);
		TheGameBehaviour.I().FinishLevel();
		// The same end-screen object shows again on the second pass, so its buttons can be
		// compared with the first pass.
		LevelEndTests.Shown(end);
		Assert.False(end.RateMeButton.activeSelf);
		Assert.True(end.FacebookButton.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
