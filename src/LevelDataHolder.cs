using UnityEngine;

/// <summary>
/// This asset holds no data; Start and Update never run on a ScriptableObject.
/// </summary>
public class LevelDataHolder : ScriptableObject
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
    // Update is called once per frame
	void Update () 
    {
	
	}
}
