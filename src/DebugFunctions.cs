/*
 * Each click toggles between paused and playing. It flips IsPaused, writes TheGame.GameState, sets
 * the label to RESUME or PAUSE, and shows or hides the debug panel to match.
 */
using UnityEngine;

public class DebugFunctions : MonoBehaviour {


    bool IsPaused;
    public UILabel PauseLabel;
    public GameObject DebugPanel;

	// Use this for initialization
	void Start ()
    {
        // Start resets the flag, so the first click always pauses.
        IsPaused = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        if (!IsPaused)
        {
            PauseLabel.text = "RESUME";
            TheGame.GameState = TheGame.eGameState.STATE_PAUSED;
            IsPaused = true;

            // Show Debug Panel
            DebugPanel.SetActiveRecursively(true);
        }
        else
        {
            PauseLabel.text = "PAUSE";
            TheGame.GameState = TheGame.eGameState.STATE_PLAY;
            IsPaused = false;
            DebugPanel.SetActiveRecursively(false);
        }
    }

}
