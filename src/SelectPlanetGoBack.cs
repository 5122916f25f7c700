/*
 * Back button on a planet's close-up that forwards its clicks to the SelectPlanet two levels up.
 */
using UnityEngine;

public class SelectPlanetGoBack : MonoBehaviour {

	private SelectPlanet MySelectPlanetScript;

	// Use this for initialization
	void Start () {
		MySelectPlanetScript = transform.parent.parent.GetComponent<SelectPlanet>();
	}

	void OnClick()
	{
		MySelectPlanetScript.ReturnToStars();
	}
}
