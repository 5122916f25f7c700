// Stand-in helpers for the Prime31 plugin stand-ins (not part of the real plugins): call records and a test-side reset.
using System.Collections.Generic;

static class CallLog
{
	/// <summary>Adds "call(arg, arg, ...)" to the list.</summary>
	internal static void Add(List<string> list, string call, params object[] args)
	{
		list.Add(call + "(" + string.Join(", ", args) + ")");
	}
}

/// <summary>Test-side: puts the Prime31 stand-ins back to their start (records, catalogues, purchases, sign-ins).</summary>
public static class PluginStandIns
{
	public static void TestReset()
	{
		EtceteraAndroid.Asked.Clear();
		GoogleIAB.Asked.Clear();
		GoogleIAB.TestCatalog.Clear();
		GoogleIAB.Owned.Clear();
		AmazonIAP.Asked.Clear();
		AmazonIAP.TestCatalog.Clear();
		GameCircle.Asked.Clear();
		GameCircle.SignedIn = false;
		GameCircle.BestScores.Clear();
		GameCircleManager.TestClearListeners();
		FacebookAndroid.Asked.Clear();
		FacebookAndroid.SessionValid = false;
		TwitterAndroid.Asked.Clear();
		TwitterAndroid.LoggedIn = false;
	}
}
