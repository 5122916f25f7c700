using UnityEngine;

public class ReloadMainScreen : MonoBehaviour {
    void Start()
    {
        // Frees assets from the previous scene before the title scene is loaded.
        Resources.UnloadUnusedAssets();
        // Game state is reset before the title loads.
        TheGame.I().Reset();
        Application.LoadLevel("GameTitle");
    }

	// Update is called once per frame
	void Update () {
		
	}
}
