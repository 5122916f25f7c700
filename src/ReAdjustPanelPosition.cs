using UnityEngine;

public class ReAdjustPanelPosition : MonoBehaviour 
{		
	public GameObject SourceObject;
	
	private Transform SourceObjectTransform;
	private Vector3 SourceObjectStoredPosition;
	// Use this for initialization
	void Start () 
	{
		Init();
	}
	
	// Use this for initialization
	void Init () 
	{
		SourceObjectTransform = SourceObject.transform;
		// Baseline the next frame's change in height is measured against.
		SourceObjectStoredPosition = SourceObjectTransform.localPosition;
	}
    
	// Update is called once per frame
    void Update()
    {
        if (SourceObjectTransform == null)
        {
            Init();
        }

        // Follows the source's vertical change: a source move of +30 moves this panel by +30.
        if (SourceObjectStoredPosition.y != SourceObjectTransform.localPosition.y)
        {
            // position this thing relatively correct
            transform.localPosition = new Vector3(transform.localPosition.x,
                                                transform.localPosition.y + (SourceObjectTransform.localPosition.y - SourceObjectStoredPosition.y),
                                                transform.localPosition.z);

            // Rebaselined so each move is applied once.
            SourceObjectStoredPosition = SourceObjectTransform.localPosition;
        }

        // While the source is inactive, this panel sits at the source's height minus its vertical
        // scale.
        if (!SourceObjectTransform.gameObject.active)
        {
            transform.localPosition = new Vector3(transform.localPosition.x,
                                                SourceObjectTransform.localPosition.y - SourceObjectTransform.localScale.y,
                                                transform.localPosition.z);
        }
    }
}
