/*
 * Each frame, including in the editor, replaces the camera's projection with an off-centre
 * perspective frustum whose near-plane edges are left, right, top and bottom.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraMatrix : MonoBehaviour
{
	public float left = -.2f;
	public float right = .2f;
	public float top = .2f;
	public float bottom = -.2f;


	void LateUpdate ()
	{	
		Camera cam = camera;
		Matrix4x4 mat = PerspectiveOffCenter(left, right, bottom, top,
				cam.nearClipPlane, cam.farClipPlane);
		cam.projectionMatrix = mat;
	}
	
	/// <summary>
	/// Builds the standard OpenGL-style frustum matrix. For example, with the default ±0.2 edges
	/// and a near plane of 0.3, x = y = 0.6 / 0.4 = 1.5 and a = b = 0, which gives a centred view.
	/// Equal left and right, or equal top and bottom, divide by zero.
	/// </summary>
	static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
        float x = 2.0F * near / (right - left);
        float y = 2.0F * near / (top - bottom);
        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2.0F * far * near) / (far - near);
        float e = -1.0F;
        
			Matrix4x4 m = new Matrix4x4();
        m[0, 0] = x;  m[0, 1] = 0;  m[0, 2] = a;  m[0, 3] = 0;
        m[1, 0] = 0;  m[1, 1] = y;  m[1, 2] = b;  m[1, 3] = 0;
        m[2, 0] = 0;  m[2, 1] = 0;  m[2, 2] = c;  m[2, 3] = d;
        m[3, 0] = 0;  m[3, 1] = 0;  m[3, 2] = e;  m[3, 3] = 0;
        return m;
	}
}
