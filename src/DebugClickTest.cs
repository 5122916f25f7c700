/*
 * A component with an empty constructor and an empty OnClick handler.
 */
using UnityEngine;

public class DebugClickTest : MonoBehaviour {

    public DebugClickTest()
    {
    }

    public void OnClick()
    {
        
    }
}
