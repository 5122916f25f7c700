/*
 * Turns off every Renderer directly on each listed object at start; children and colliders are
 * left as they are.
 */
using UnityEngine;

public class HideObjectsOnStart : MonoBehaviour {

	public GameObject[] ObjectsToHide;
	// Use this for initialization
	void Start () {
		foreach (GameObject _go in ObjectsToHide)
		{
			Renderer[] rend = _go.GetComponents<Renderer>();
			foreach (Renderer _r in rend)
			{
				_r.enabled = false;
			}
		}
	}
}
