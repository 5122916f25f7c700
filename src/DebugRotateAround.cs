/*
 * Drives a one-off turn of currentAngle (90) degrees around Childbject's position through a
 * RotateUtility built in Start from this transform, calling it each frame until it reports
 * completion, while also moving Childbject's local X every frame. The three private rotation
 * methods share step, lastStep, smoothStep and rate as progress state, so only one of them can be
 * mid-rotation at a time. Each returns false on every frame until the turn finishes, then sets
 * step and lastStep back to zero so that the next call starts a fresh rotation.
 */
using UnityEngine;

public class DebugRotateAround : MonoBehaviour {
	public GameObject Childbject;
	private int rotate_num;
	private float rate = 1;
	private float currentAngle = 90;
	private float step;
	private float smoothStep;
	private float lastStep;
	
	private Quaternion rotation;
	private Vector3 startPos;
	private Vector3 endPos;
	private Quaternion startRot;
	
	private bool isRotatingDone = false;
	
	private RotateUtility MyRotate;

	void Start () {
		MyRotate = new RotateUtility(transform);
	}
	
	// Update is called once per frame
	void Update () {
		if(!isRotatingDone) {
			// Passes 0.98 as the duration and currentAngle as the total angle; the returned flag
			// latches isRotatingDone, so the rotation is requested only until it first reports
			// done.
			isRotatingDone = MyRotate.RotateObjectAroundPoint(Childbject.transform.position, Vector3.up, currentAngle, 0.98f);
		}
		Vector3 m_pos = Childbject.transform.localPosition;
		
		// Below 10 the child climbs 1 unit per second; at or above 10 it falls back, so it ends up
		// hovering around x = 10 by one frame's step.
		if(m_pos.x < 10) {
			m_pos.x += 1 * Time.deltaTime;
		}
		else {
			m_pos.x -= 1 * Time.deltaTime;
		}
		
		if(m_pos.x < -10) {
			m_pos.x += 1 * Time.deltaTime;
		}
		
		Childbject.transform.localPosition = m_pos;
	}
	
	/// <summary>
	/// Rotation is applied in increments: each frame turns by rotateAmount times the growth of the
	/// eased fraction, so the increments add up to rotateAmount. With rotateTime 0.98, rate is
	/// about 1.02, so at 60 frames per second step grows about 0.017 a frame and finishes in
	/// roughly 59 frames.
	/// </summary>
	bool RotateObjectAroundPoint(Vector3 point, Vector3 axis, float rotateAmount, float rotateTime) {
		if(step == 0 && lastStep == 0) {
			 step = 0.0f;
			 rate = 1.0f/rotateTime;
			 smoothStep = 0.0f;
			 lastStep = 0.0f;
		}
			if (step < 1) {
				 step += Time.deltaTime * rate;
				 smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);				
				 transform.RotateAround(point, axis, rotateAmount*(smoothStep - lastStep));  
				 lastStep = smoothStep;
			}
		// Mathf.SmoothStep clamps its input, so once step passes 1 lastStep is already 1 and this
		// final turn is normally zero; it only catches any remainder before resetting.
		if(step > 1) {
			transform.RotateAround(point, axis, rotateAmount*(1.0f-lastStep));  
			step = 0;
			lastStep = 0.0f;
			return true;
		}
		return false;
	}
	
	bool RotateObjectAroundPointAngle(Vector3 point, Vector3 axis, float rotateAmount, float rotateTime) {
		if(step == 0 && lastStep == 0) {
			 step = 0.0f;
			 rate = 1.0f/rotateTime;
			 smoothStep = 0.0f;
			 lastStep = 0.0f;
		}
			if (step < 1) {
				 step += Time.deltaTime * rate;
				 smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);				
				 transform.RotateAround(point, axis, rotateAmount*(smoothStep - lastStep));  
				 lastStep = smoothStep;
			}
		bool rotate_done = false;
		if(step >= 1) {
			transform.RotateAround(point, axis, rotateAmount*(1.0f-lastStep));  
			step = 0;
			lastStep = 0.0f;
			rotate_done = true;
		}
		
		if(rotate_done) {
			// Only an overshoot is corrected: with rotateAmount 90 and a resulting Y angle of 93,
			// it turns a further -3 degrees around axis.
			if(rotateAmount < transform.rotation.eulerAngles.y)
				transform.RotateAround(point, axis, rotateAmount-transform.rotation.eulerAngles.y);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Unlike the incremental versions, each frame sets position and rotation absolutely from the
	/// pose captured at the start, so rounding does not build up; the offset from point is slerped
	/// and the rotation blended from identity toward the full angle.
	/// </summary>
	bool RotateObjectV2(Vector3 point, Vector3 axis, float rotateAmount, float rotateTime) {
		if(step == 0 && lastStep == 0) {
			 rotation = Quaternion.AngleAxis(rotateAmount, axis);
		     startPos = transform.position - point;
		     endPos = rotation * startPos;
		
		     startRot = transform.rotation;
		     step = 0.0f;
			 smoothStep = 0.0f;
			 rate = 1.0f/rotateTime;
		}
		
		if(step < 1) {
			 step += Time.deltaTime * rate;
			 smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);
		
			 transform.position = point + Vector3.Slerp(startPos,endPos, smoothStep);
		     transform.rotation = startRot * Quaternion.Slerp(Quaternion.identity, rotation, smoothStep);
		}
		
		if(step > 1) {
			transform.position = point + endPos;
		     transform.rotation = startRot * rotation;
			step = 0;
			lastStep = 0.0f;
			return true;
		}
		return false;
	}
}
