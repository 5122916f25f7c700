/*
 * Tints this object's UISprite with TintColor 0.1 seconds after Start and again after each enable.
 */
using UnityEngine;
using System.Collections;

public class IXTADORButtonColor : MonoBehaviour {

	public Color TintColor;

	void Start() {

		StartCoroutine(SetButtonColor());
	}

	void OnEnable() {

		StartCoroutine(SetButtonColor());
	}

	IEnumerator SetButtonColor() {

		yield return new WaitForSeconds(0.1f);

		this.GetComponent<UISprite>().color = TintColor;
	}
}
