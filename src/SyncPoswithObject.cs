/*
 * Copies a target transform's position onto this object after the other updates each frame. It can
 * optionally keep its own height and copy the target's rotation.
 */
using UnityEngine;

public class SyncPoswithObject : MonoBehaviour
{
    public Transform SyncGameObject;
    public bool UseRotation = true;
    public bool UseY = true;
    private Transform MyTransform;

    private void Awake()
    {
        // This skips the GUI layout pass for this behaviour.
        base.useGUILayout = false;
    }

    private void LateUpdate()
    {
        // With UseY off, only X and Z follow the target. Y stays where this object is.
        if (this.UseY)
        {
            this.MyTransform.position = this.SyncGameObject.position;
        }
        else
        {
            this.MyTransform.position = new Vector3(this.SyncGameObject.position.x, this.MyTransform.position.y, this.SyncGameObject.position.z);
        }
        if (this.UseRotation)
        {
            this.MyTransform.rotation = this.SyncGameObject.rotation;
        }
    }

    private void Start()
    {
        // This is cached in Start, and SyncGameObject must be assigned before the first
        // LateUpdate.
        this.MyTransform = base.transform;
    }
}
