// Stand-in for the Prime31 Facebook plugin (not the real plugin): no session is open unless the test-side call
// FacebookManager.TestSessionOpened says so; log-ins and dialogs are recorded in Asked, nothing is posted.
using System;
using System.Collections.Generic;

public static class FacebookAndroid
{
	/// <summary>Every call made, in order, as "name(args)".</summary>
	public static readonly List<string> Asked = new List<string>();

	internal static bool SessionValid;

	public static bool isSessionValid()
	{
		return SessionValid;
	}

	public static void init()
	{
		CallLog.Add(Asked, "init");
	}

	/// <summary>Recorded; the player stays logged out.</summary>
	public static void login()
	{
		CallLog.Add(Asked, "login");
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		List<string> args = new List<string> { dialogType };
		foreach (KeyValuePair<string, string> p in parameters)
			args.Add(p.Key + "=" + p.Value);
		CallLog.Add(Asked, "showDialog", args.ToArray());
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;

	/// <summary>Test-side call: the player logged in and a session is open.</summary>
	public static void TestSessionOpened()
	{
		FacebookAndroid.SessionValid = true;
		if (sessionOpenedEvent != null)
			sessionOpenedEvent();
	}
}
