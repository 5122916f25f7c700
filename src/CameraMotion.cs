/*
 * Adds a slow three-axis sine sway to the camera's local position around a base point while motion
 * is switched on.
 */
using UnityEngine;

public class CameraMotion : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		
	}

	private const float		FREQ_X_SCALER = 0.08f;
	private const float		FREQ_Y_SCALER = 0.04f;
	private const float		FREQ_Z_SCALER = 0.08f;

	private bool			MotionState;	
	private float			FreqX;
	private float			FreqY;
	private float			FreqZ;
	
	private Vector3			CameraBasePos;
	
	// Update is called once per frame
	void Update () 
	{
		if(MotionState == true)
		{
			// Offsets reach at most 0.08, 0.04 and 0.08 units. Phases advance at 0.25, 0.3 and 0.5
			// radians per second, so X repeats about every 25 seconds.
			transform.localPosition = CameraBasePos + 
										new Vector3(Mathf.Sin(FreqX) * FREQ_X_SCALER,
												Mathf.Sin(FreqY) * FREQ_Y_SCALER,
												Mathf.Sin(FreqZ) * FREQ_Z_SCALER);
			
			FreqX += Time.deltaTime * 0.25f;
			FreqY += Time.deltaTime * 0.3f;
			FreqZ += Time.deltaTime * 0.5f;
		}
	}
		
	/// <summary>
	/// Zeroing the phases restarts the sway from the base position with no offset.
	/// </summary>
	public void SetCameraBasePos(Vector3 pos)
	{
		CameraBasePos = pos;
		FreqX = 0.0f;
		FreqY = 0.0f;
		FreqZ = 0.0f;
	}
	
	public void SetMotionState(bool s)
	{
		MotionState = s;
	}
	
	public bool GetMotionState()
	{
		return MotionState;		
	}
}
