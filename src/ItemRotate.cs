/*
 * Spins a child object each frame at RotationSpeed degrees per second, in local or world space;
 * Start finds a child named "Object" when none is assigned.
 */
using UnityEngine;

public class ItemRotate : MonoBehaviour {

	public Vector3 RotationSpeed;
	public bool LocalRotation = false;
	
	public GameObject ItemObject;
	public Transform ItemObjectTransform;
	
	
	void Start()
	{
		if(this.ItemObject == null)
		{
			this.ItemObject = transform.FindChild("Object").gameObject;
		}

		ItemObjectTransform = ItemObject.transform;
	}	

	void Awake() {
		useGUILayout = false;
	}

	void Update () {

		if(this.ItemObject != null)
		{
			if(LocalRotation)
			{
				ItemObjectTransform.Rotate(RotationSpeed * Time.deltaTime, Space.Self);
			}
			else
			{
				ItemObjectTransform.Rotate(RotationSpeed * Time.deltaTime, Space.World);
			}
		}
	}
}
