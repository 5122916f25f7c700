using UnityEngine;

public class DebugBlocks : MonoBehaviour {


    public Vector3 CurrentPos;
    public Vector3 DebugView;

    public float XChange = 1;
    public float Speed = 10;


	// Use this for initialization
	void Start () {
        CurrentPos = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // The forward term is multiplied by zero, so DebugView is position plus right.
        DebugView = transform.right + transform.position + transform.forward * 0;


	}
}
