// Stand-in for the Unity player loop (not the real engine): the world the game's objects live in.
// Only the host side (example/, tests) calls the public members: step frames, reset, set input, read logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// ---- host API ----
		public static Action<string> OnLoadLevel;
		public static readonly List<string> LevelsRequested = new List<string>();
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; private set; }
		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }
		public static void SetButton(string name, bool down) { if (down) Input.buttons.Add(name); else Input.buttons.Remove(name); }
		public static void SetAxis(string name, float v) { Input.axes[name] = v; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void SetMouse(Vector3 position, bool button0Down) { Input.mousePosition = position; Input.mouse0 = button0Down; }
		public static void SetAcceleration(Vector3 a) { Input.acceleration = a; }
		public static void SetCompass(float magneticHeading) { Input.compass.magneticHeading = magneticHeading; }
		public static void SetDeviceOrientation(DeviceOrientation orientation) { Input.deviceOrientation = orientation; }
		public static void SetJoystickNames(params string[] names) { Input.joysticks = names ?? new string[0]; }
		public static void PressGuiButton(string text) { GUI.PendingPress = text; }

		/// Makes a host-built object the prefab that Resources.Load(path) gives: it leaves the scene and is
		/// active again, as a prefab asset is. Build it inactive so that none of its components wake.
		public static GameObject AddPrefab(string path, GameObject prefab)
		{
			foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) { t.gameObject.inScene = false; scene.Remove(t.gameObject); }
			prefab.activeFlag = true;
			Resources.Register(path, prefab);
			return prefab;
		}

		// ---- world state ----
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float time; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool inStep;

		/// Destroys every object (scene and loaded assets), clears time, input, logs and pending work,
		/// re-reads PlayerPrefs from its file and reseeds Random.
		public static void Reset()
		{
			inStep = false;
			for (int pass = 0; pass < 3 && scene.Count > 0; pass++)   // OnDestroy code may make new objects
				foreach (GameObject go in scene.ToArray())
					if (go.transform.parentT == null) DestroyNow(go);
			foreach (GameObject go in scene) go.destroyed = true;
			Resources.Reset();
			scene.Clear(); routines.Clear(); invokes.Clear(); toDestroy.Clear(); delayedDestroy.Clear(); pendingLoads.Clear();
			Time.Reset();
			Input.Reset();
			Log.Clear(); Errors.Clear(); LevelsRequested.Clear(); OpenedURLs.Clear();
			QuitRequested = false;
			Application.loadedLevelName = "";
			GUI.PendingPress = null;
			PlayerPrefs.Reload();
			Random.Reseed(0);
		}

		/// Runs `frames` frames of `deltaTime` seconds each (Time.deltaTime is that times Time.timeScale).
		public static void Step(int frames = 1, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < frames; i++) StepOne(deltaTime);
		}

		static void StepOne(float dt)
		{
			inStep = true;
			try
			{
				Time.frameCount++;
				Time.deltaTime = dt * Time.timeScale;
				Time.time += Time.deltaTime;
				// Real time here grows only by the stepped seconds; Unity reads it from the wall
				// clock, so it also counts time spent between frames.
				Time.realtimeSinceStartup += dt;
				Input.StartFrame();
				foreach (KeyValuePair<Object, float> d in delayedDestroy.ToArray())
					if (d.Value <= Time.time) { delayedDestroy.Remove(d); QueueDestroy(d.Key, 0f); }

				foreach (MonoBehaviour mb in LiveBehaviours())
					if (mb.enabledState && !mb.started && !mb.destroyed && mb.go.IsLive)
					{
						mb.started = true;
						if (Messages.Callback(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
					}
				// FixedUpdate runs exactly once per step here, whatever the step's length; Unity
				// runs it on its own fixed timestep, zero or several times in a frame.
				Run("FixedUpdate");
				Run("Update");
				foreach (Invocation inv in invokes.ToArray())
				{
					if (inv.time > Time.time || !invokes.Remove(inv) || inv.owner.destroyed) continue;
					if (Messages.Has(inv.owner, inv.method)) Messages.Invoke(inv.owner, inv.method, null);
					else Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				}
				ResumeRoutines(false);
				Animation.StepAll();
				Run("LateUpdate");
				// OnGUI runs once per step here with nothing drawn; Unity calls it several times a
				// frame, once for each GUI event such as layout, repaint and input.
				Run("OnGUI");
				GUI.PendingPress = null;
				ResumeRoutines(true);
				PerformLoads();
				while (toDestroy.Count > 0)
				{
					Object o = toDestroy[0];
					toDestroy.RemoveAt(0);
					DestroyNow(o);
				}
			}
			finally { inStep = false; }
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in scene.ToArray())
				if (go.IsLive)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void Run(string callback)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.started && mb.enabledState && !mb.destroyed && mb.go.IsLive) Messages.Callback(mb, callback);
		}

		internal static void AddLog(string line, bool error)
		{
			Log.Add(line);
			if (error) Errors.Add(line);
		}
		internal static void LogException(Exception e)
		{
			AddLog("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace, true);
		}

		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (found != null) break;
			}
			if (found != null) types[name] = found;
			return found;
		}

		// ---- scene membership and activation ----
		internal static void EnterScene(GameObject go)
		{
			if (!go.inScene) { go.inScene = true; scene.Add(go); }
			foreach (Transform c in go.transform.children) EnterScene(c.gameObject);
		}

		/// Brings every component below `go` in line with its object's state: Awake when it first becomes
		/// live, OnEnable/OnDisable as it goes live-and-enabled or not, coroutines stopped when not live.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void Refresh(Component c)
		{
			if (c.destroyed || !(c is MonoBehaviour mb)) return;
			bool live = mb.go.IsLive;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Messages.Callback(mb, "Awake");
				live = mb.go.IsLive && !mb.destroyed;
			}
			bool want = live && mb.enabled && mb.awoken;
			if (want != mb.enabledState)
			{
				mb.enabledState = want;
				Messages.Callback(mb, want ? "OnEnable" : "OnDisable");
			}
			if (!mb.go.IsLive) mb.StopAllCoroutines();
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object o, float t)
		{
			if (t > 0f) delayedDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
			else if (!toDestroy.Contains(o)) toDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			switch (o)
			{
				case GameObject go: DestroyTree(go); break;
				case Transform t: Debug.LogError("Can't destroy Transform component of '" + t.name + "'."); break;
				case Component c: DestroyComponent(c); break;
				default: o.destroyed = true; break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform)) DestroyComponent(c);
			go.transform.SetParentKeepLocal(null);
			go.transform.destroyed = true;
			go.destroyed = true;
			scene.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.enabledState) { mb.enabledState = false; Messages.Callback(mb, "OnDisable"); }
				mb.StopAllCoroutines();
				invokes.RemoveAll(i => i.owner == mb);
				if (mb.awoken) Messages.Callback(mb, "OnDestroy");
			}
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		// ---- coroutines and invokes ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.destroyed || !owner.go.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			routines.Add(co);
			owner.coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co.done = true;
			routines.Remove(co);
			co.owner.coroutines.Remove(co);
		}

		/// Runs the coroutine up to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); StopCoroutine(co); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					StopCoroutine(co);
					foreach (Coroutine w in co.waiters.ToArray())
						if (!w.done && w.wait == Coroutine.Wait.Routine && w.routine == co) Advance(w);
					return;
				}
				co.frame = Time.frameCount;
				switch (top.Current)
				{
					case WaitForSeconds s: co.wait = Coroutine.Wait.Seconds; co.resumeTime = Time.time + s.seconds; return;
					case WaitForEndOfFrame _: co.wait = Coroutine.Wait.EndOfFrame; return;
					case Coroutine c:
						if (c.done) continue;
						co.wait = Coroutine.Wait.Routine; co.routine = c; c.waiters.Add(co); return;
					case IEnumerator nested: co.stack.Push(nested); continue;
					case AsyncOperation op: co.wait = Coroutine.Wait.Operation; co.operation = op; return;
					default: co.wait = Coroutine.Wait.Frame; co.frame = Time.frameCount + 1; return;
				}
			}
		}

		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				bool ready;
				if (endOfFrame) ready = co.wait == Coroutine.Wait.EndOfFrame;
				else switch (co.wait)
				{
					case Coroutine.Wait.Frame: ready = Time.frameCount >= co.frame; break;
					case Coroutine.Wait.Seconds: ready = Time.frameCount > co.frame && Time.time >= co.resumeTime; break;
					case Coroutine.Wait.Routine: ready = co.routine.done; break;
					case Coroutine.Wait.Operation: ready = co.operation.isDone; break;
					default: ready = false; break;
				}
				if (ready) Advance(co);
			}
		}

		// ---- levels and quitting ----
		internal static bool IsLoadingLevel { get { return pendingLoads.Count > 0; } }

		/// A load happens at the end of the requesting frame (at once when asked outside a step).
		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			LevelsRequested.Add(name);
			pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
			AsyncOperation op = new AsyncOperation();
			if (!inStep) PerformLoads();
			return op;
		}

		static void PerformLoads()
		{
			while (pendingLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if (!load.Value)
				{
					foreach (GameObject go in scene.ToArray())
						if (go.transform.parentT == null && !go.keepOnLoad) DestroyNow(go);
					Application.loadedLevelName = load.Key;
				}
				try { OnLoadLevel?.Invoke(load.Key); }
				catch (Exception e) { LogException(e); }
			}
		}

		internal static void Quit()
		{
			QuitRequested = true;
			foreach (MonoBehaviour mb in LiveBehaviours()) Messages.Callback(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
