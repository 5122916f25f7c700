// Stand-in for the Prime31 Amazon GameCircle plugin (not the real plugin): the player is not signed in unless the
// test-side call GameCircleManager.TestSignIn says so; overlays and achievement updates are recorded in Asked.
using System;
using System.Collections.Generic;

public enum GameCircleLeaderboardScope { GlobalAllTime }

public static class GameCircle
{
	/// <summary>Every call made, in order, as "name(args)".</summary>
	public static readonly List<string> Asked = new List<string>();

	internal static bool SignedIn;

	/// <summary>Best score submitted per leaderboard while signed in: a board of this one player.</summary>
	internal static readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

	/// <summary>Answers serviceReadyEvent when signed in, else serviceNotReadyEvent.</summary>
	public static void init(params bool[] options)
	{
		CallLog.Add(Asked, "init", string.Join(" ", options));
		if (SignedIn)
			GameCircleManager.RaiseServiceReady();
		else
			GameCircleManager.RaiseServiceNotReady("Player not signed in");
	}

	public static void showLeaderboardsOverlay()
	{
		CallLog.Add(Asked, "showLeaderboardsOverlay");
	}

	public static void showAchievementsOverlay()
	{
		CallLog.Add(Asked, "showAchievementsOverlay");
	}

	public static void updateAchievementProgress(string achievementId, float progress)
	{
		CallLog.Add(Asked, "updateAchievementProgress", achievementId, progress);
	}

	public static void submitScore(string leaderboardId, long score)
	{
		CallLog.Add(Asked, "submitScore", leaderboardId, score);
		long best;
		if (SignedIn && (!BestScores.TryGetValue(leaderboardId, out best) || score > best))
			BestScores[leaderboardId] = score;
	}

	/// <summary>Signed in with a submitted score: rank 1 (the only player) and the best score.</summary>
	public static void requestLocalPlayerScore(string leaderboardId, GameCircleLeaderboardScope scope)
	{
		CallLog.Add(Asked, "requestLocalPlayerScore", leaderboardId, scope);
		long best;
		if (SignedIn && BestScores.TryGetValue(leaderboardId, out best))
			GameCircleManager.RaiseRequestLocalPlayerScoreSucceeded("1", best.ToString());
	}
}

public static class GameCircleManager
{
	public static event Action serviceReadyEvent;
	public static event Action<string> serviceNotReadyEvent;
	public static event Action<string> onSynchronizeFailureEvent;
	public static event Action onNewGameDataEvent;
	public static event Action<string, string> requestLocalPlayerScoreSucceededEvent;

	/// <summary>Test-side call: the player signed in; the service becomes ready.</summary>
	public static void TestSignIn()
	{
		GameCircle.SignedIn = true;
		RaiseServiceReady();
	}

	/// <summary>Test-side: drops every listener (handlers of earlier tests' objects).</summary>
	internal static void TestClearListeners()
	{
		serviceReadyEvent = null;
		serviceNotReadyEvent = null;
		onSynchronizeFailureEvent = null;
		onNewGameDataEvent = null;
		requestLocalPlayerScoreSucceededEvent = null;
	}

	internal static void RaiseServiceReady()
	{
		if (serviceReadyEvent != null)
			serviceReadyEvent();
	}

	internal static void RaiseServiceNotReady(string error)
	{
		if (serviceNotReadyEvent != null)
			serviceNotReadyEvent(error);
	}

	internal static void RaiseRequestLocalPlayerScoreSucceeded(string rank, string score)
	{
		if (requestLocalPlayerScoreSucceededEvent != null)
			requestLocalPlayerScoreSucceededEvent(rank, score);
	}
}
