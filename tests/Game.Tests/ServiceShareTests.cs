using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>Share the score and rate the game from the end screen (Facebook / Twitter / Etcetera stand-ins).</summary>
public class ServiceShareTests : GameTest
{
	/// <summary>The end screen with only what the share and rate handlers touch: its three buttons.</summary>
	static LevelEndScreen EndScreen()
	{
		LevelEndScreen end = new GameObject("LevelEndScreen").AddComponent<LevelEndScreen>();
		end.TwitterButton = new GameObject("Twitter");
		end.FacebookButton = new GameObject("Facebook");
		end.RateMeButton = new GameObject("RateMe");
		return end;
	}

	[Fact]
	public void FacebookLogsInThenPostsAndTwitterAsksLogsInThenPosts()
	{
		LevelEndScreen end = EndScreen();
		PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);

		end.SocialLinkFacebook();
		Assert.Equal(new[] { "init()", "login()" }, FacebookAndroid.Asked);
		FacebookManager.TestSessionOpened();
		end.SocialLinkFacebook();
		Assert.Equal(4, FacebookAndroid.Asked.Count);
		Assert.Equal(FacebookAndroid.Asked[2], FacebookAndroid.Asked[3]);
		Assert.StartsWith("showDialog(stream.publish, auto_publish=false, description=, link=http://", FacebookAndroid.Asked[2]);
		Assert.Contains("CCAFBPostImage2.png", FacebookAndroid.Asked[2]);

		end.SocialLinkTwitter();
		Assert.Equal(new[] { "showAlertPrompt(Tweet, Want to tweet your progress?, , , Yes, tweet!, No!)" }, EtceteraAndroid.Asked);
		EtceteraAndroidManager.TestPromptFinishedWithText("my run");
		Assert.Equal(new[] { "init(YOUR_TWITTER_CONSUMER_KEY, YOUR_TWITTER_CONSUMER_SECRET)", "showLoginDialog()" }, TwitterAndroid.Asked);
		TwitterAndroidManager.TestLoginSucceeded("player");
		Assert.Equal("postUpdate(my run)", TwitterAndroid.Asked.Last());
		Assert.Equal("showAlert(Tweet, Tweet successfully posted!, Great!)", EtceteraAndroid.Asked.Last());
		EtceteraAndroidManager.TestPromptFinishedWithText("again");
		Assert.Equal("postUpdate(again)", TwitterAndroid.Asked.Last());
		Assert.Equal(4, TwitterAndroid.Asked.Count);

		// A hidden end screen no longer listens.
		end.gameObject.SetActive(false);
		EtceteraAndroidManager.TestPromptFinishedWithText("gone");
		FacebookManager.TestSessionOpened();
		Assert.Equal(4, TwitterAndroid.Asked.Count);
		Assert.Equal(4, FacebookAndroid.Asked.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RateAsksForReviewAndTheRateButtonThenStaysHidden()
	{
		LevelEndScreen end = EndScreen();
		end.EnableSocialButtons(2, 9);
		Assert.True(end.TwitterButton.activeSelf && end.FacebookButton.activeSelf && end.RateMeButton.activeSelf);
		end.EnableSocialButtons(1, 9);
		Assert.False(end.RateMeButton.activeSelf);
		end.EnableSocialButtons(3, 8);
		Assert.False(end.RateMeButton.activeSelf);
		Assert.True(end.TwitterButton.activeSelf);

		end.SocialRateMeButton();
		Assert.Equal(new[] { "askForReviewNow(" + TheGame.APP_RATE_TITLE + ", " + TheGame.APP_RATE_MESSAGE + ", False)" }, EtceteraAndroid.Asked);
		Assert.True(PlayerProfile.I().HasCurrentVersionBeenRated());
		end.EnableSocialButtons(3, 15);
		Assert.False(end.RateMeButton.activeSelf);
		Assert.True(end.FacebookButton.activeSelf);
	}
}
