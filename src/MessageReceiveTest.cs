using UnityEngine;

/// <summary>
/// All handlers are empty, so messages sent here have no effect.
/// </summary>
public class MessageReceiveTest : MonoBehaviour
{
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {	
	}

    void OnClick()
    {
    }
}
