using UnityEngine;

public class DebugAIStartup : MonoBehaviour {

    public TheGame.eGameState CurrentState;
 

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
        // Writes the inspector state every frame, overriding any other change to
        // TheGame.GameState.
        TheGame.GameState = CurrentState;
	}
}
