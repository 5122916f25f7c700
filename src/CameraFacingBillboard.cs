/*
 * Rotates this object each frame so that its forward and up directions match the main camera's,
 * keeping it parallel to the screen.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    private Transform cachedTransform;

    public CameraFacingBillboard()
    {
    }

    private void Start()
    {
        this.cachedTransform = base.transform;
    }

    private void Update()
    {
        this.cachedTransform.LookAt(base.transform.position + (Camera.main.transform.rotation * Vector3.forward), Camera.main.transform.rotation * Vector3.up);
    }
}
