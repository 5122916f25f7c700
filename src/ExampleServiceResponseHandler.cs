/*
 * Collects service responses and shows the latest ones on screen. Each callback logs its response
 * and stores it in one of three text fields: one for the JNI test, one for downloads, and one
 * shared by every database-style result and failure. OnGUI draws those fields as three labels side
 * by side along the bottom of the screen, and ClearResults puts placeholder text back.
 */
using UnityEngine;

public class ExampleServiceResponseHandler : ServiceResponseHandler {
	string testJNILabelText;
	string downloadLabelText;
	/// <summary>
	/// Shared by all leaderboard, save, achievement, analytics and purchase callbacks and by
	/// OnDatabaseFailed, so only the most recent of these responses is visible.
	/// </summary>
	string databaseLabelText;
	/// <summary>
	/// Fixed when the component is created; at a screen width of 1280, each label is about 426.67
	/// pixels wide.
	/// </summary>
	float labelWidth = Screen.width / 3f;
	
	public void OnTestJNI(string response) {
		Debug.Log("TestJNI Success! " + response);
		testJNILabelText = response;
	}
	
	public void OnConnectSuccess(string response) {
		Debug.Log("OnConnectSuccess");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnLeaderBoardGetTop50Success(string response) {
		Debug.Log("LeaderBoardGetTop50 Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnLeaderBoardGetRangeSuccess(string response) {
		Debug.Log("LeaderBoardGetRange Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnLeaderBoardGetNearestSuccess(string response) {
		Debug.Log("LeaderBoardGetNearest Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnLeaderBoardSaveScoreSuccess(string response) {
		Debug.Log("LeaderBoardSaveScore Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnGameSaveStateSuccess(string response) {
		Debug.Log("GameSaveState Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnGameLoadStateSuccess(string response) {
		Debug.Log("GameLoadState Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnAchievementGetAllAchievementsSuccess(string response) {
		Debug.Log("AchievementGetAllAchievements Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnAchievementSetAchievementCompleteSuccess(string response) {
		Debug.Log("AchievementSetAchievementComplete Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnAnalyticsGameEventSuccess(string response) {
		Debug.Log("AnalyticsGameEvent Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnInAppPurchaseGetPurchasedItemsSuccess(string response) {
		Debug.Log("InAppPurchaseGetPurchased Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnInAppPurchaseGetItemsForPurchaseSuccess(string response) {
		Debug.Log("InAppPurchaseGetItemsForPurchase Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnInAppPurchasePurchaseItemSuccess(string response) {
		Debug.Log("InAppPurchasePurchaseItem Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnInAppPurchaseGetPurchasedItemURLSuccess(string response) {
		Debug.Log("InAppPurchaseGetPurchasedItemURL Success!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnDatabaseFailed(string response) {
		Debug.Log("Database Call Failed!");
		Debug.Log(response);
		databaseLabelText = response;
	}
	
	public void OnDownloadSuccess(string response) {
		Debug.Log("Download Call Success!");
		Debug.Log(response);
		downloadLabelText = response;
	}
	
	public void OnDownloadFailed(string response) {
		Debug.Log("Download Call Failed!");
		Debug.Log(response);
		downloadLabelText = response;
	}
	
	/// <summary>
	/// Each progress report replaces the download column text, so the column shows the latest
	/// report until a success or failure response overwrites it.
	/// </summary>
	public void OnDownloadProgress(string response) {
		Debug.Log("Download Call Progress...");
		Debug.Log(response);
		downloadLabelText = response;
	}
	
	/// <summary>
	/// Until this runs, the three fields are null; the request screen calls it from its Start and
	/// from its clear-results button.
	/// </summary>
	public void ClearResults() {
		testJNILabelText = "(no testJNI response)";
		downloadLabelText = "(no download response)";
		databaseLabelText = "(no database response)";
	}
	
	/// <summary>
	/// Each label is 100 pixels tall and starts 100 pixels above the bottom edge; on a 1280x720
	/// screen the three labels start at x = 0, 426.67 and 853.33, all at y = 620.
	/// </summary>
	void OnGUI() {
		GUI.Label(new Rect(0,Screen.height-100, labelWidth, 100), testJNILabelText);
		GUI.Label(new Rect(labelWidth,Screen.height-100, labelWidth, 100), downloadLabelText);
		GUI.Label(new Rect(labelWidth*2,Screen.height-100, labelWidth, 100), databaseLabelText);
	}
}
