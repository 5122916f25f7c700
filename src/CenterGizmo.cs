using UnityEngine;





public class CenterGizmo : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDrawGizmos()
	{
		// Only casts the collider; nothing is drawn.
		BoxCollider bc = (BoxCollider)gameObject.collider;

	}
}
