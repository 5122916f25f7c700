/*
 * Lets a tester pause the run, pick a fixed player speed from a row of buttons and resume play.
 * While the panel is closed, Update re-applies the remembered speed to the player every frame.
 * Opening the panel sets the game state to none, and picking a speed sets it back to play. The
 * chosen value is copied into the shared GameSpeed so Update keeps enforcing it.
 */
using UnityEngine;

public class DebugGUISpeed : MonoBehaviour 
{
	
	private bool DebugActivated;
	/// <summary>
	/// -1 means no speed captured yet; being static, the value is shared by every instance of this
	/// component.
	/// </summary>
	static float GameSpeed=-1;
	float MovementSpeed;
	
	void Start()
	{
	}
	
	void Update()
	{
		if(!DebugActivated){
			// The first closed-panel frame records the player's current speed, which then becomes
			// the enforced value.
			if(GameSpeed == -1){
				GameSpeed = PlayerControl.I().GetCurrentSpeed();
			}
			// Re-applied every frame, so speed changes made elsewhere are overwritten while the
			// panel is closed.
			PlayerControl.I().SetCurrentSpeed(GameSpeed);
		}
	}
	
	void OnNotGUI()
	{
		if(GUI.Button(new Rect(5,Screen.height-60,80,50),"Debug")){
			// Opening sets the state to none and closing sets it to play.
			DebugActivated = (DebugActivated) ? false : true;
			if(DebugActivated){
				TheGame.GameState = TheGame.eGameState.STATE_NONE;
			}else{
				TheGame.GameState = TheGame.eGameState.STATE_PLAY;
			}
		}
		
		if(DebugActivated){
			GUI.Box(new Rect(150,150,300,30),"CURRENT SPEED: "+PlayerControl.I().GetCurrentSpeed().ToString());
			if(GUI.Button(new Rect(20,200,100,300),"SPEED 50")){
				PlayerControl.I().SetCurrentSpeed(50);
				DebugActivated = false;
				TheGame.GameState = TheGame.eGameState.STATE_PLAY;
			}
			if(GUI.Button(new Rect(130,200,100,300),"SPEED 60")){
				PlayerControl.I().SetCurrentSpeed(60);
				DebugActivated = false;
				TheGame.GameState = TheGame.eGameState.STATE_PLAY;
			}
			if(GUI.Button(new Rect(240,200,100,300),"SPEED 65")){
				PlayerControl.I().SetCurrentSpeed(65);
				DebugActivated = false;
				TheGame.GameState = TheGame.eGameState.STATE_PLAY;
			}
			if(GUI.Button(new Rect(350,200,100,300),"SPEED 70")){
				PlayerControl.I().SetCurrentSpeed(70);
				DebugActivated = false;
				TheGame.GameState = TheGame.eGameState.STATE_PLAY;
			}
			if(GUI.Button(new Rect(460,200,100,300),"SPEED 75")){
				PlayerControl.I().SetCurrentSpeed(75);
				DebugActivated = false;
				TheGame.GameState = TheGame.eGameState.STATE_PLAY;
			}
			// Still runs in the pass where a speed button closed the panel, so GameSpeed takes the
			// new value, for example 60, and Update keeps applying it.
			GameSpeed = PlayerControl.I().GetCurrentSpeed();
		}
	}
}
