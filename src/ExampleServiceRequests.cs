/*
 * Draws a grid of test buttons on every GUI pass, and each button fires one call on a services
 * object with fixed sample arguments. Start creates the services object, passes it the name of the
 * response-handler object, then finds that object by the same name so the clear-results button can
 * reset it. Layout comes from shared column and row counters: OnGUI resets them and
 * IncrementPosition advances them after each button, so buttons fill six columns per row in the
 * order they are drawn.
 */
using UnityEngine;

public class ExampleServiceRequests : MonoBehaviour
{
	PlayJamServices services;
	ExampleServiceResponseHandler handler;
	int xi = 0;
	int yi = 0;
	/// <summary>
	/// These sizes are computed once, when the component is created, as a sixth of the screen each
	/// way, rounded up; a 1280-pixel-wide screen gives ceil(213.33) = 214.
	/// </summary>
	int buttonWidth = (int) Mathf.Ceil(Screen.width / 6f);
	int buttonHeight = (int) Mathf.Ceil(Screen.height / 6f);
	string[] downloadLabels = new string[] {"DownloadPackage","DownloadResource"};
	string[] databaseInterfaceLabels = new string[] {
		"LeaderBoard_GetTop50"
		,"LeaderBoard_GetRange"
		,"LeaderBoard_GetNearest"
		,"LeaderBoard_SaveScore"
		,"Game_SaveState"
		,"Game_LoadState"
		,"Achievement_GetAllAchievements"
		,"Achievement_SetAchievmentComplete"
		,"Analytics_ApplicationEvent"
		,"Analytics_StartGame"
		,"Analytics_EndGame"
		,"Analytics_GameEvent"
		,"InAppPurchase_GetPurchasedItems"
		,"InAppPurchase_GetItemsForPurchase"
		,"InAppPurchase_PurchaseItem"
		,"InAppPurchase_GetPurchasedItemURL"
	};
	
	// Use this for initialization
	void Start() {
		services = new PlayJamServices();
		services.SetResponseHandler("ExampleServiceResponseHandler");
		// Find returns null when no object has exactly this name, and the ClearResults call below
		// would then throw, so the handler object must exist in the scene under the same name
		// passed to SetResponseHandler.
		handler = GameObject.Find("ExampleServiceResponseHandler").GetComponent("ExampleServiceResponseHandler") as ExampleServiceResponseHandler;
		handler.ClearResults();
	}
	
	/// <summary>
	/// Moves to the next column and wraps after column 5: from (5,0) it goes to (0,1), so the
	/// seventh button starts the second row.
	/// </summary>
	void IncrementPosition() {
		xi++;
		if(xi > 5) {
			xi = 0;
			yi++;
		}
	}
	
	int x {
		get {
			return xi * buttonWidth;
		}
	}
	int y {
		get {
			return yi * buttonHeight;
		}
	}
	
	void OnGUI() {
		// Unity calls OnGUI more than once per frame, so the counters must restart here or each
		// pass would place the buttons further down.
		xi = 0;
		yi = 0;
		// GUI.Button returns true only in the pass where the click happens, so each call below
		// runs once per click.
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), downloadLabels[0])) {
			services.DownloadPackage("http://download.thinkbroadband.com/5MB.zip");
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), downloadLabels[1])) {
			services.DownloadResource("http://www.textfiles.com/100/914bbs.txt");
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[0])) {
			services.LeaderBoard_GetTop50();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[1])) {
			services.LeaderBoard_GetRange(0,2);
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[2])) {
			services.LeaderBoard_GetNearest(7,true);
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[3])) {
			services.LeaderBoard_SaveScore(1234);
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[4])) {
			byte[] bytesToSave = {0,1,2,3,4};
			services.Game_SaveState(bytesToSave);
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[5])) {
			services.Game_LoadState();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[6])) {
			services.Achievement_GetAllAchievements();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[7])) {
			services.Achievement_SetAchievementComplete("test achievement");
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[11])) {
			services.Analytics_GameEvent("gameevent");
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[12])) {
			services.InAppPurchase_GetPurchasedItems();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[13])) {
			services.InAppPurchase_GetItemsForPurchase();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[14])) {
			services.InAppPurchase_PurchaseItem("0");
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), databaseInterfaceLabels[15])) {
			services.InAppPurchase_GetPurchasedItemURL("0");
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), "test JNI")) {
			services.TestJNI();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), "clear results")) {
			handler.ClearResults();
		}
		IncrementPosition();
		if (GUI.Button (new Rect (x,y,buttonWidth,buttonHeight), "exit")) {
			Application.Quit();
		}
		IncrementPosition();
	}
	
}
