/*
 * On click, stores the easy level path, or the hard one for StartHard, then loads PlayLevel.
 */
using UnityEngine;

public class ClickStartButton : MonoBehaviour {
	
	void OnClick()
	{		
		GameData.LevelToLoad = "Levels/EasyLevel";
		
		if(this.gameObject.name == "StartHard")
			GameData.LevelToLoad = "Levels/HardLevel";
		
		Application.LoadLevel("PlayLevel");
	}
}
