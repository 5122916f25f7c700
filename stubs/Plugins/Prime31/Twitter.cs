// Stand-in for the Prime31 Twitter plugin (not the real plugin): nobody is logged in unless the test-side call
// TwitterAndroidManager.TestLoginSucceeded says so; log-in dialogs and posts are recorded in Asked.
using System;
using System.Collections;
using System.Collections.Generic;

public static class TwitterAndroid
{
	/// <summary>Every call made, in order, as "name(args)".</summary>
	public static readonly List<string> Asked = new List<string>();

	internal static bool LoggedIn;

	public static bool isLoggedIn()
	{
		return LoggedIn;
	}

	/// <summary>Recorded; answers twitterInitializedEvent.</summary>
	public static void init(string consumerKey, string consumerSecret)
	{
		CallLog.Add(Asked, "init", consumerKey, consumerSecret);
		TwitterAndroidManager.RaiseTwitterInitialized();
	}

	/// <summary>Recorded; the player stays logged out.</summary>
	public static void showLoginDialog()
	{
		CallLog.Add(Asked, "showLoginDialog");
	}

	/// <summary>Recorded; when logged in, answers requestSucceededEvent with the posted status.</summary>
	public static void postUpdate(string status)
	{
		CallLog.Add(Asked, "postUpdate", status);
		if (LoggedIn)
		{
			Hashtable response = new Hashtable();
			response["id_str"] = Asked.Count.ToString();
			response["text"] = status;
			TwitterAndroidManager.RaiseRequestSucceeded(response);
		}
	}
}

public static class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action twitterInitializedEvent;
	public static event Action<object> requestSucceededEvent;

	/// <summary>Test-side call: the player logged in under this name.</summary>
	public static void TestLoginSucceeded(string username)
	{
		TwitterAndroid.LoggedIn = true;
		if (loginDidSucceedEvent != null)
			loginDidSucceedEvent(username);
	}

	internal static void RaiseTwitterInitialized()
	{
		if (twitterInitializedEvent != null)
			twitterInitializedEvent();
	}

	internal static void RaiseRequestSucceeded(object response)
	{
		if (requestSucceededEvent != null)
			requestSucceededEvent(response);
	}
}
