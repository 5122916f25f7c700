/*
 * Holds a power-up prefab reference and two private fields, with only an empty constructor.
 */
using UnityEngine;

public class DebugCommands : MonoBehaviour {



    public DebugCommands()
    {

    }

    public GameObject PowerUpPrefab;
    float old_speed;
    bool power1_active = false;

}
