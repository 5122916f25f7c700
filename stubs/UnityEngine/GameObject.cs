// Stand-in for the Unity engine's GameObject (not the real engine): components, activation, tags, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool inScene;
		internal bool keepOnLoad;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool addToScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (addToScene) Host.EnterScene(this);
		}

		// ---- activation ----
		public bool activeSelf { get { return activeFlag; } }
		/// <summary>
		/// Unity makes activeInHierarchy public; here it is internal, so game code sees it only
		/// through the active property.
		/// </summary>
		internal bool activeInHierarchy
		{
			get { return activeFlag && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}
		internal bool IsLive { get { return inScene && !destroyed && activeInHierarchy; } }

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Host.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagRecursively(state);
			Host.Refresh(this);
		}
		void SetFlagRecursively(bool state)
		{
			activeFlag = state;
			foreach (Transform c in transform.children) c.gameObject.SetFlagRecursively(state);
		}

		/// <summary>
		/// Any string is compared here, and an unknown tag just gives false; Unity logs an error
		/// when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		// ---- components ----
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + componentType.Name + "' is not a component class that can be added");
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.required) == null) AddComponent(req.required);
			Component c = (Component)Cloner.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			Host.Refresh(c);
			return c;
		}
		public Component AddComponent(string className)
		{
			Type t = Host.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Unity's GetComponent(Type) is public; here game code reaches lookup only through the
		/// generic and string forms.
		/// </summary>
		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			Type t = Host.FindType(type);
			return t == null ? null : GetComponent(t);
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T tc) list.Add(tc);
			return list.ToArray();
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) { found.Add(c); if (firstOnly) return; }
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.CollectInChildren(type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}
		public T GetComponentInChildren<T>()
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), false, found, true);
			return found.Count > 0 ? (T)(object)found[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found, false);
			return found.ConvertAll(c => (T)(object)c).ToArray();
		}
		internal Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, false, found, false);
			return found.ToArray();
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(new List<GameObject> { this }, methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			CollectTree(targets);
			Messages.Send(targets, methodName, parameter, options);
		}
		void CollectTree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform c in transform.children) c.gameObject.CollectTree(list);
		}

		// ---- finding ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Host.scene)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parentT;
					if (t == null || t.gameObject.name != parts[i]) break;
				}
				if (i < 0 && (!rooted || t.parentT == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// An unknown tag gives an empty array here; Unity throws when the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.scene)
				if (!go.destroyed && go.activeInHierarchy && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
