/*
 * Converts a direction into a 0-360 bearing around an up axis: AngleDir says which side of fwd the
 * target lies on, and AngleVec uses that to unfold Vector3.Angle's 0-180 result.
 */
using UnityEngine;

public class AITools
{
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
		
		if (dir > 0f)    //right'ish
			return 1f;
		else if (dir < 0f)   //left'ish
			return -1f;
		else //forward..or no good
			return 0f;
	}
	
	public static float AngleVec(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		float angle = Vector3.Angle(fwd, targetDir);
		
		// A target 90 degrees to the left comes back as 270; one straight behind stays 180.
		if(AngleDir(fwd, targetDir, up) == -1)
			return (360 - angle);
		else
			return angle;
	}
}
