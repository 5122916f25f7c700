using UnityEngine;

/// <summary>
/// Guards against duplicate loaders across scene loads: any loader that finds another instance
/// destroys itself, so LoadGame runs only in the first one.
/// </summary>
public class TheGameLoader : MonoBehaviour {
	
	void Awake() {
		
		UnityEngine.Object[] game_loader_array = GameObject.FindSceneObjectsOfType(typeof(TheGameLoader));
		
		bool clear_self = false;
		
		foreach(TheGameLoader the_game_loader in game_loader_array) {
			
			if (the_game_loader.gameObject.GetInstanceID() != this.gameObject.GetInstanceID()) { 
				clear_self = true;
				GameObject.Destroy(this.gameObject);
			}
		}
		
		if (clear_self == false) {
			// Kept across scene loads, so later loaders find it and OnApplicationQuit still runs.
			GameObject.DontDestroyOnLoad(this.gameObject);
			this.LoadGame();
		} 
	}
	
	public void LoadGame() {// only called once per execution - simply initializes minor data that doesn't need to be initialized in scenes automatically
			
		ItemBaseManager.Init();		

		PlayerProfile.I().LoadPlayerProfile();


		// Keeps the screen from dimming during play.
		UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
	}	

	public void OnApplicationQuit() {
		HSPlayerPrefs.Save();
	}

	public void OnApplicationPause(bool paused) {
		
	}
}
