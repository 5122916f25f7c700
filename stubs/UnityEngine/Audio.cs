// Stand-in for the Unity engine's audio (not the real engine): sources keep what was set and how long
// their clips play in game time (Time.time); no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// A clip without sound data (missing art) lasts one second.
		public AudioClip() { length = 1f; }

		/// Seconds.
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float startTime, oneShotsEnd = float.NegativeInfinity;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		/// True from Play until the clip's length has passed (or Stop); a looping clip plays until Stop.
		/// Sounds started by PlayOneShot count while they last.
		public bool isPlaying
		{
			get
			{
				float now = Time.time;
				if (playing && !loop && (clip == null || now >= startTime + clip.length)) playing = false;
				return playing || now < oneShotsEnd;
			}
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
			oneShotsEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) oneShotsEnd = Mathf.Max(oneShotsEnd, Time.time + clip.length);
		}
	}
}
