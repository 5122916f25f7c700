// Stand-in for the Unity engine's renderers, materials, shaders, textures and render settings (not the
// real engine): plain objects keeping the state the game sets and reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		[System.NonSerialized] List<Material> own = new List<Material>();     // the copies this renderer made for itself (a clone makes its own)

		public bool enabled { get; set; } = true;


		Material Own(int i)
		{
			Material m = mats[i];
			if (m == null || !own.Contains(m)) { mats[i] = m = m == null ? new Material() : new Material(m); own.Add(m); }
			return m;
		}

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// The renderer's own copy of its first material, made on first use (a blank one if it has none).
		public Material material
		{
			get { if (mats.Length == 0) mats = new Material[1]; return Own(0); }
			set { sharedMaterial = value; if (value != null) own.Add(value); }
		}
		/// The renderer's own copies of all its materials.
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { sharedMaterials = value; if (value != null) own.AddRange(value); }
		}

		/// World-space box: the object's position (no mesh data, so no extent).
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// Seen by a camera: enabled, on a live object, and its position inside the view of an enabled
		/// camera whose culling mask holds the object's layer.
		public bool isVisible
		{
			get
			{
				if (!enabled || gameObject == null || !gameObject.active) return false;
				foreach (Camera cam in Camera.allCameras)
					if ((cam.cullingMask & (1 << gameObject.layer)) != 0 && cam.Sees(transform.position)) return true;
				return false;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
		public Bounds localBounds;
	}

	public class Mesh : Object { }

	public class Material : Object
	{
		// Never changed in place, only replaced, so a copy made by Instantiate may share them.
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { shader = Shader.Find("Diffuse"); }
		public Material(Material source) : this()
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}


		public Shader shader { get; set; }

		/// "_Color"; white until set.
		public Color color
		{
			get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
			set { colors = new Dictionary<string, Color>(colors) { ["_Color"] = value }; }
		}
		/// "_MainTex".
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// Scroll of "_MainTex".
		public Vector2 mainTextureOffset { get; set; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures = new Dictionary<string, Texture>(textures) { [propertyName] = texture }; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		/// The shader of that name (one object per name; no shader code exists here).
		public static Shader Find(string name)
		{
			if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;
		int w, h;

		/// A blank placeholder texture of 1 x 1.
		public Texture2D() { w = h = 1; pixels = new Color[1]; }

		public int width { get { return w; } }
		public int height { get { return h; } }

		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
		/// Uploads to the graphics card in the engine; nothing to do here.
		public void Apply() { }
	}

	public enum FogMode { Linear = 1, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color fogColor { get; set; } = Color.grey;
	}
}
