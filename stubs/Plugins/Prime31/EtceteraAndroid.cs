// Stand-in for the Prime31 Etcetera plugin (not the real plugin): alerts, prompts, review requests and web views
// are recorded in Asked, nothing is shown; no other app is installed, so no app URL can be opened.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	/// <summary>Every call made, in order, as "name(args)".</summary>
	public static readonly List<string> Asked = new List<string>();

	public static void showAlert(string title, string message, string positiveButton)
	{
		CallLog.Add(Asked, "showAlert", title, message, positiveButton);
	}

	/// <summary>The player's answer comes back through EtceteraAndroidManager.promptFinishedWithTextEvent.</summary>
	public static void showAlertPrompt(string title, string message, string placeholder, string text, string positiveButton, string negativeButton)
	{
		CallLog.Add(Asked, "showAlertPrompt", title, message, placeholder, text, positiveButton, negativeButton);
	}

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		CallLog.Add(Asked, "askForReview", launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message, isAmazonAppStore);
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		CallLog.Add(Asked, "askForReviewNow", title, message, isAmazonAppStore);
	}

	public static void inlineWebViewShow(string url, int x, int y, int width, int height)
	{
		CallLog.Add(Asked, "inlineWebViewShow", url, x, y, width, height);
	}

	public static void inlineWebViewClose()
	{
		CallLog.Add(Asked, "inlineWebViewClose");
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> promptFinishedWithTextEvent;

	/// <summary>Test-side call: the player answered the prompt with this text.</summary>
	public static void TestPromptFinishedWithText(string text)
	{
		if (promptFinishedWithTextEvent != null)
			promptFinishedWithTextEvent(text);
	}
}

public static class EtceteraBinding
{
	/// <summary>Always false: no app is installed that handles the URL.</summary>
	public static bool applicationCanOpenUrl(string url)
	{
		return false;
	}
}
