/*
 * Drives the sample SDK request screen through its immediate-mode buttons and checks the lines the
 * response handler logs for each one. Successful requests log their answer, the download and
 * purchase calls fail with no network or payment, labels with no button log nothing, and the exit
 * button requests a quit. Press returns only the log lines added by its own press, so each
 * assertion sees the output of one button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>PlayJam SDK sample screen: OnGUI request buttons reach PlayJamServices; the handler takes the answers.</summary>
public class PlayJamTests : GameTest
{
	/// <summary>Presses the OnGUI button with this label; the lines the handler logged in that frame.</summary>
	static string Press(string label)
	{
		// The log length is taken before the press so that Skip drops everything older: with 10
		// earlier lines, Skip(10) keeps only this frame's lines.
		int from = Host.Log.Count;
		Host.PressGuiButton(label);
		Host.Step();
		return string.Join(" | ", Host.Log.Skip(from));
	}

	[Fact]
	public void EachRequestButtonGetsItsAnswerToTheHandler()
	{
		// One frame runs after both objects are created and before the first press, so the handler
		// and the request buttons are live when Press looks for a label.
		new GameObject("ExampleServiceResponseHandler").AddComponent<ExampleServiceResponseHandler>();
		new GameObject("Requests").AddComponent<ExampleServiceRequests>();
		Host.Step();

		Assert.Equal("LeaderBoardSaveScore Success! | [{\"rank\":1,\"score\":1234}]", Press("LeaderBoard_SaveScore"));
		// Only the answers are checked. A second save adds a second entry, which the top-50 answer
		// below then lists with rank 2.
		Press("LeaderBoard_SaveScore");
		Assert.Equal("LeaderBoardGetTop50 Success! | [{\"rank\":1,\"score\":1234},{\"rank\":2,\"score\":1234}]", Press("LeaderBoard_GetTop50"));
		// Only the start of the range answer is fixed by the test, so StartsWith is used.
		Assert.StartsWith("LeaderBoardGetRange Success! | [{\"rank\":1", Press("LeaderBoard_GetRange"));
		Assert.Equal("GameSaveState Success! | {\"bytes\":5}", Press("Game_SaveState"));
		Assert.Equal("GameLoadState Success! | AAECAwQ=", Press("Game_LoadState"));
		Assert.Equal("AchievementSetAchievementComplete Success! | {\"achievement\":\"test achievement\",\"complete\":true}", Press("Achievement_SetAchievmentComplete"));
		Assert.Equal("AchievementGetAllAchievements Success! | [\"test achievement\"]", Press("Achievement_GetAllAchievements"));
		Assert.Equal("AnalyticsGameEvent Success! | {\"gameEvent\":\"gameevent\"}", Press("Analytics_GameEvent"));
		// There is no " | " separator here, so the JNI answer arrives as a single log line, not as
		// a status line followed by a data line.
		Assert.Equal("TestJNI Success! TestJNI answered", Press("test JNI"));

		// No network, nothing paid.
		Assert.Equal("Download Call Failed! | DownloadPackage http://download.thinkbroadband.com/5MB.zip: no network", Press("DownloadPackage"));
		Assert.StartsWith("Download Call Failed! | DownloadResource", Press("DownloadResource"));
		Assert.Equal("InAppPurchaseGetPurchased Success! | []", Press("InAppPurchase_GetPurchasedItems"));
		Assert.Equal("Database Call Failed! | InAppPurchase_PurchaseItem 0: not paid", Press("InAppPurchase_PurchaseItem"));
		// Labels with no button of their own do nothing.
		Assert.Equal("", Press("Analytics_StartGame"));
		Assert.Equal("", Press("clear results"));
		// QuitRequested is still false after every other button, so the quit below comes from the
		// exit button alone.
		Assert.False(Host.QuitRequested);
		Press("exit");
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}
}
