using UnityEngine;

//simple object to add to the object and destroy if set..

public class ObstacleObject : MonoBehaviour {

	private Renderer MyRendererRef;
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == (int)LAYERS.CHARACTER && other.gameObject.tag == "CharacterCollider")
		{
			CharacterObject.I().CharacterNeedsToDie();
		}
	}
	
	protected virtual void Start () 
	{
		// The first renderer found decides visibility; Update expects one to exist.
		MyRendererRef = transform.GetComponentInChildren<Renderer>();
	}
	
	protected virtual void Update () 
	{
		// Once no camera sees the renderer, the obstacle goes back to the recycler.
		if (!MyRendererRef.isVisible)
			ObstacleManager.I().DestroyObstacle(this);	
	}
}
