using UnityEngine;



/// <summary>
/// Empty title screen component kept from an older version of the game.
/// </summary>
public class TitleGUI : MonoBehaviour {
	
}
