/*
 * Forwards camera animation events to the level manager's intro steps: monster run, panels and
 * countdown.
 */
using UnityEngine;

public class CameraAnimationEvents : MonoBehaviour 
{
	public void StartLevelPreRoll() { LevelManager.I().IntroMonstersStartRunning(); }
	public void SetGameUIPanels() { LevelManager.I().IntroSetGamePanels(); }
	public void StartCountDown() { LevelManager.I().StartCountDownTimer(); }
}
