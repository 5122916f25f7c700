/*
 * When god rays are disabled, Awake stops, clears and removes the particle system and destroys
 * this whole object; UseObject then blocks a repeat.
 */
using UnityEngine;

public class ForestGodRaysAdjuster : MonoBehaviour {
	[HideInInspector]
	public bool UseObject = true;
	
	void Awake () {
		if(DeviceQualityConfig.ShowGodRays == false && UseObject == true) {
			ParticleSystem ph = gameObject.GetComponent<ParticleSystem>();
			if(ph != null) {
				ph.Stop();
				ph.Clear();
				Destroy(ph);
			}
			Destroy(gameObject);
			UseObject = false;
		}
	}
	
	void Start () {
		useGUILayout = false;
	}
}
