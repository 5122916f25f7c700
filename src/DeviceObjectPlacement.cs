/*
 * Holds position, scale and panel clipping values for two device layouts, set in the Inspector. It
 * also exposes the last-awakened instance through the static Instance field and I().
 */
using UnityEngine;

public class DeviceObjectPlacement : MonoBehaviour
{
    public Vector3 iPadPosition;
    public Vector3 iPadScale;
    public Vector2 iPadPanelClipping;
    public Vector2 iPadPanelClippingPos;
    public Vector3 iPhone5Position;
    public Vector3 iPhone5Scale;
    public Vector2 iPhone5PanelClipping;
    public Vector2 iPhone5PanelClippingPos;
    public static DeviceObjectPlacement Instance;

    public DeviceObjectPlacement()
    {
    }

    public static DeviceObjectPlacement I()
    {
        return Instance;
    }

    public void Awake()
    {
        // Instance stays null until this runs. If several components exist, the last one to wake
        // replaces the others.
        Instance = this;
    }

    public void Start()
    {
    }

    private void Update()
    {
    }
}
