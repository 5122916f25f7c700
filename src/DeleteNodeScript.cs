using UnityEngine;

/// <summary>
/// Each frame despawns "Battery" children of every child, and schedules the other children for
/// destruction after five seconds.
/// </summary>
public class DeleteNodeScript : MonoBehaviour {
	
	// cached transform
	private Transform TransformCached;
	private bool DoingCleanup;
	
	// Use this for initialization
	void Start () {
		TransformCached = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (TransformCached.GetChildCount() > 0)
		{
			foreach (Transform _t in TransformCached)
			{
				bool NoModificationDone = false;
				foreach (Transform _tx in _t)
				{
					if (_tx.name.StartsWith("Battery"))
					{
						ObjectRecycler.Despawn(_tx.gameObject);
						NoModificationDone = true;
					}
				}
				// Despite its name, this flag is true when a battery was recycled.
				if (!NoModificationDone)
				Destroy(_t.gameObject, 5);
			}
			// recycle the battery guys..
		}
	}
}
