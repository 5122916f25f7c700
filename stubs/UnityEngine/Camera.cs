// Stand-in for the Unity engine's Camera (not the real engine): keeps the settings the game sets and
// projects points with a real perspective (or orthographic) projection; nothing is drawn.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		Matrix4x4? customProjection;

		float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		internal bool orthographic;
		public float orthographicSize = 5f;
		/// Normalized viewport rect on the screen.
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		/// Field of view in degrees (vertical).
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		/// The first enabled camera tagged "MainCamera" in the scene.
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		/// Old name of main.
		public static Camera mainCamera => main;

		/// Enabled cameras on active objects in the scene.
		internal static Camera[] allCameras
		{
			get
			{
				System.Collections.Generic.List<Camera> list = new System.Collections.Generic.List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}

		float aspect
		{
			get
			{
				float h = Screen.height * rect.height;
				return h <= 0 ? 1f : Screen.width * rect.width / h;
			}
		}

		/// The projection set by the game, else the one made from the camera's settings.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection.HasValue) return customProjection.Value;
				float n = nearClipPlane, f = farClipPlane;
				Matrix4x4 m = new Matrix4x4();
				if (orthographic)
				{
					m.m00 = 1f / (orthographicSize * aspect); m.m11 = 1f / orthographicSize;
					m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
				}
				else
				{
					float cot = 1f / System.MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
					m.m00 = cot / aspect; m.m11 = cot;
					m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
				}
				return m;
			}
			set { customProjection = value; }
		}

		/// World to camera space: the camera looks down its -z there, as in the engine.
		Matrix4x4 worldToCamera
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return Matrix4x4.Mul(flip, Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse);
			}
		}

		/// Viewport point: x, y from 0 to 1 across the camera's rect, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = worldToCamera.MultiplyPoint3x4(position);
			Vector3 ndc = projectionMatrix.MultiplyPoint(c);
			return new Vector3((ndc.x + 1f) * 0.5f, (ndc.y + 1f) * 0.5f, -c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}

		/// The world point at viewport x, y and distance z in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 near, far;
			ViewportLine(position, out near, out far);
			Vector3 fwd = transform.rotation * Vector3.forward, eye = transform.position;
			float dn = Vector3.Dot(near - eye, fwd), df = Vector3.Dot(far - eye, fwd);
			return near + (far - near) * ((position.z - dn) / (df - dn));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near, far;
			ViewportLine(ScreenToViewport(position), out near, out far);
			return new Ray(near, far - near);
		}

		Vector3 ScreenToViewport(Vector3 p)
		{
			return new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z);
		}

		/// The points on the near and far planes that project to viewport x, y.
		void ViewportLine(Vector3 v, out Vector3 near, out Vector3 far)
		{
			Matrix4x4 inv = Matrix4x4.Mul(projectionMatrix, worldToCamera).inverse;
			float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
			near = inv.MultiplyPoint(new Vector3(x, y, -1f));
			far = inv.MultiplyPoint(new Vector3(x, y, 1f));
		}

		/// Inside the view volume (used for Renderer.isVisible).
		internal bool Sees(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}
	}
}
