// Stand-in for the Unity engine's legacy Animation (not the real engine): clip states keep their time,
// speed, weight and wrap mode, advance once per stepped frame, stop at the clip's end unless they
// loop, start queued clips and fire the clips' AnimationEvents; nothing is moved or drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationEvent
	{
		public string functionName;
		/// Seconds into the clip.
		public float time;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		/// A clip without curves (missing art) lasts one second.
		public AnimationClip() { length = 1f; }

		/// Seconds.
		public float length { get; internal set; }
		internal WrapMode wrapMode = WrapMode.Default;

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		internal bool startedNow;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0f; }
			set { time = value * length; }
		}

		/// A state reads as true when it exists.
		public static implicit operator bool(AnimationState s) { return s != null; }

		internal bool StopsAtEnd { get { return wrapMode == WrapMode.Default || wrapMode == WrapMode.Once; } }

		/// Moves time on by dt * speed, firing the clip's events passed on the way; a clip that does not
		/// loop stops at its end and rewinds.
		internal void Step(float dt, GameObject target)
		{
			float len = length, prev = time, now = time + dt * speed;
			bool ended = StopsAtEnd && (speed > 0 ? now >= len : speed < 0 && now <= 0f);
			if (ended) now = speed > 0 ? len : 0f;
			time = now;
			float lo = Mathf.Min(prev, now), hi = Mathf.Max(prev, now);
			bool fromStart = startedNow;
			startedNow = false;
			if (len > 0 && clip.events.Count > 0 && (hi > lo || fromStart))
			{
				foreach (AnimationEvent e in clip.events.ToArray())
				{
					int k0 = StopsAtEnd ? 0 : (int)System.MathF.Floor(lo / len), k1 = StopsAtEnd ? 0 : (int)System.MathF.Floor(hi / len);
					for (int k = k0; k <= k1; k++)
					{
						float et = e.time + k * len;
						bool hit = speed >= 0 ? (et > lo || (fromStart && et == lo)) && et <= hi : et >= lo && (et < hi || (fromStart && et == hi));
						if (hit && target != null) target.SendMessage(e.functionName, e, SendMessageOptions.RequireReceiver);
					}
				}
			}
			if (ended) { enabled = false; time = 0f; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		// Kept by Instantiate: the clips and their names. The states are made anew for a copy.
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> clipNames = new List<string>();
		AnimationClip defaultClip;
		[System.NonSerialized] List<AnimationState> stateList;
		[System.NonSerialized] List<string> queue = new List<string>();

		List<AnimationState> states
		{
			get
			{
				if (stateList == null)
				{
					stateList = new List<AnimationState>();
					for (int i = 0; i < clips.Count; i++) stateList.Add(new AnimationState { name = clipNames[i], clip = clips[i], wrapMode = clips[i].wrapMode });
				}
				return stateList;
			}
		}

		/// The default clip, played by Play().
		public AnimationClip clip
		{
			get { return defaultClip; }
			set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		/// The state of that name, or null when the animation has no such clip.
		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> st = states;
			int i = clipNames.IndexOf(newName);
			if (i >= 0) { clips[i] = clip; st[i].clip = clip; return; }
			clips.Add(clip);
			clipNames.Add(newName);
			st.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		AnimationState Find(string name)
		{
			AnimationState s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		void Start(AnimationState s, float weight, bool stopOthers)
		{
			if (stopOthers)
				foreach (AnimationState o in states)
					if (o != s && o.layer == s.layer) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.startedNow = true;
			s.enabled = true;
			s.weight = weight;
		}

		/// Plays the default clip.
		public bool Play() { return defaultClip != null && Play(defaultClip.name); }
		/// Plays from the state's current time, stopping the others of its layer.
		public bool Play(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null) return false;
			Start(s, 1f, true);
			return true;
		}

		/// As Play; the fade is immediate here.
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		/// Turns the state on with that weight, leaving the others playing.
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState s = Find(animation);
			if (s != null) Start(s, targetWeight, false);
		}

		/// Plays the clip from its start once all others have stopped.
		public void CrossFadeQueued(string animation) { if (Find(animation) != null) queue.Add(animation); }
		public void PlayQueued(string animation) { CrossFadeQueued(animation); }

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } queue.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }

		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }

		/// Applies the current state to the object in the engine; nothing to apply here.
		public void Sample() { }

		void Step(float dt)
		{
			foreach (AnimationState s in states.ToArray())
				if (s.enabled) s.Step(dt, gameObject);
			if (queue.Count > 0 && !isPlaying)
			{
				AnimationState s = this[queue[0]];
				queue.RemoveAt(0);
				s.time = 0f;
				Start(s, 1f, false);
			}
		}

		/// Once a frame (called by the host loop): advances every enabled Animation in the scene.
		internal static void StepAll()
		{
			foreach (Object o in FindObjectsOfType(typeof(Animation)))
			{
				Animation a = (Animation)o;
				if (a.enabled && a.gameObject != null) a.Step(Time.deltaTime);
			}
		}
	}
}
