using UnityEngine;



/// <summary>
/// Empty title screen component.
/// </summary>
public class TitleGUI : MonoBehaviour {
	
}
