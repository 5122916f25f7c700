/*
 * Load button that asks the SelectPlanet four levels up to load the game level.
 */
using UnityEngine;

public class SelectPlanetLoadLevel : MonoBehaviour {

	private SelectPlanet MySelectPlanetScript;
	
	private bool HasClicked;
	// Use this for initialization
	void Start () {
		MySelectPlanetScript = transform.parent.parent.parent.parent.GetComponent<SelectPlanet>();
		HasClicked = false;
	}
	
	// =====================
	void OnClick()
	{
		// Only the first click loads, because HasClicked is reset only in Start.
		if (HasClicked == false)
		{
			MySelectPlanetScript.LoadLevel();
			HasClicked = true;
		}
	}
}
