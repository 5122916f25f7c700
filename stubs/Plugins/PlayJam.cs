// Stand-in for the PlayJam SDK (not the real SDK): each request is answered at once by sending its On... message,
// with one string argument (JSON where there is data), to the GameObject named in SetResponseHandler. Scores,
// saved state and achievements are kept in a small local store in UnityEngine.PlayerPrefs; there is no network,
// so downloads fail, and nothing is paid, so purchases fail and no item is owned.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class PlayJamServices
{
	const string ScoresKey = "PlayJam.scores";
	const string StateKey = "PlayJam.state";
	const string AchievementsKey = "PlayJam.achievements";

	string handlerName;

	public void SetResponseHandler(string gameObjectName)
	{
		handlerName = gameObjectName;
	}

	public void TestJNI()
	{
		Send("OnTestJNI", "TestJNI answered");
	}

	public void DownloadPackage(string url)
	{
		Send("OnDownloadFailed", "DownloadPackage " + url + ": no network");
	}

	public void DownloadResource(string url)
	{
		Send("OnDownloadFailed", "DownloadResource " + url + ": no network");
	}

	public void LeaderBoard_GetTop50()
	{
		List<KeyValuePair<int, int>> ranked = Ranked();
		Send("OnLeaderBoardGetTop50Success", Entries(ranked, Enumerable.Range(0, Math.Min(50, ranked.Count))));
	}

	/// <summary>The count entries from 0-based position start, best first.</summary>
	public void LeaderBoard_GetRange(int start, int count)
	{
		List<KeyValuePair<int, int>> ranked = Ranked();
		Send("OnLeaderBoardGetRangeSuccess", Entries(ranked, Enumerable.Range(0, ranked.Count).Skip(start).Take(count)));
	}

	/// <summary>The count entries ranked nearest the latest saved score, that score's own entry listed when includeOwn.</summary>
	public void LeaderBoard_GetNearest(int count, bool includeOwn)
	{
		List<KeyValuePair<int, int>> ranked = Ranked();
		int own = ranked.FindIndex(e => e.Key == ranked.Count - 1);
		Send("OnLeaderBoardGetNearestSuccess", Entries(ranked, Enumerable.Range(0, ranked.Count)
			.Where(i => includeOwn || i != own).OrderBy(i => Math.Abs(i - own)).Take(count).OrderBy(i => i)));
	}

	public void LeaderBoard_SaveScore(int score)
	{
		Store(ScoresKey, Load<int>(ScoresKey).Append(score).ToArray());
		List<KeyValuePair<int, int>> ranked = Ranked();
		Send("OnLeaderBoardSaveScoreSuccess", Entries(ranked, new[] { ranked.FindIndex(e => e.Key == ranked.Count - 1) }));
	}

	public void Game_SaveState(byte[] state)
	{
		PlayerPrefs.SetString(StateKey, Convert.ToBase64String(state));
		Send("OnGameSaveStateSuccess", JsonSerializer.Serialize(new { bytes = state.Length }));
	}

	/// <summary>Answers with the saved state in base64.</summary>
	public void Game_LoadState()
	{
		if (PlayerPrefs.HasKey(StateKey))
			Send("OnGameLoadStateSuccess", PlayerPrefs.GetString(StateKey));
		else
			Send("OnDatabaseFailed", "Game_LoadState: no saved state");
	}

	public void Achievement_GetAllAchievements()
	{
		Send("OnAchievementGetAllAchievementsSuccess", JsonSerializer.Serialize(Load<string>(AchievementsKey)));
	}

	public void Achievement_SetAchievementComplete(string achievement)
	{
		Store(AchievementsKey, Load<string>(AchievementsKey).Union(new[] { achievement }).ToArray());
		Send("OnAchievementSetAchievementCompleteSuccess", JsonSerializer.Serialize(new { achievement = achievement, complete = true }));
	}

	public void Analytics_GameEvent(string gameEvent)
	{
		Send("OnAnalyticsGameEventSuccess", JsonSerializer.Serialize(new { gameEvent = gameEvent }));
	}

	/// <summary>Nothing is ever paid for, so no item is owned.</summary>
	public void InAppPurchase_GetPurchasedItems()
	{
		Send("OnInAppPurchaseGetPurchasedItemsSuccess", "[]");
	}

	/// <summary>No store catalogue without a network: nothing is offered.</summary>
	public void InAppPurchase_GetItemsForPurchase()
	{
		Send("OnInAppPurchaseGetItemsForPurchaseSuccess", "[]");
	}

	public void InAppPurchase_PurchaseItem(string itemId)
	{
		Send("OnDatabaseFailed", "InAppPurchase_PurchaseItem " + itemId + ": not paid");
	}

	public void InAppPurchase_GetPurchasedItemURL(string itemId)
	{
		Send("OnDatabaseFailed", "InAppPurchase_GetPurchasedItemURL " + itemId + ": item not purchased");
	}

	void Send(string message, string response)
	{
		GameObject handler = handlerName == null ? null : GameObject.Find(handlerName);
		if (handler != null)
			handler.SendMessage(message, response);
	}

	/// <summary>Saved scores, best first, as (save order, score).</summary>
	static List<KeyValuePair<int, int>> Ranked()
	{
		return Load<int>(ScoresKey).Select((s, i) => new KeyValuePair<int, int>(i, s))
			.OrderByDescending(e => e.Value).ThenBy(e => e.Key).ToList();
	}

	/// <summary>JSON list of {"rank","score"} for the given 0-based positions in the ranking.</summary>
	static string Entries(List<KeyValuePair<int, int>> ranked, IEnumerable<int> positions)
	{
		return JsonSerializer.Serialize(positions.Select(i => new { rank = i + 1, score = ranked[i].Value }));
	}

	static T[] Load<T>(string key)
	{
		string json = PlayerPrefs.GetString(key);
		return string.IsNullOrEmpty(json) ? new T[0] : JsonSerializer.Deserialize<T[]>(json);
	}

	static void Store<T>(string key, T[] values)
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(values));
	}
}

/// <summary>Base of the component that receives the PlayJamServices answers as On... messages.</summary>
public class ServiceResponseHandler : MonoBehaviour
{
}

/// <summary>High-score component of the SDK; the game only names the type.</summary>
public class HiScoreDev : MonoBehaviour
{
}
