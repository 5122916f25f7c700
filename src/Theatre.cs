using UnityEngine;

public class Theatre : MonoBehaviour {

    
	// Use this for initialization
	void Start ()
    {
        // Keeps this object across level loads.
        Object.DontDestroyOnLoad(this.gameObject);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
