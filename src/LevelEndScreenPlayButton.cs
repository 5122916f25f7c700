/*
 * Replay handler: restarts the current level, then hides the level-end screen.
 */
using UnityEngine;

public class LevelEndScreenPlayButton : MonoBehaviour {

	void OnClickReplay () {
		UILabel label = GetComponent<UILabel>();
		
		TheGameBehaviour.I().RestartLevel();
		
		LevelEndScreen.I().HideEndScreen();
		
	}
}
