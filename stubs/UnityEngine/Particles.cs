// Stand-in for the Unity engine's ParticleSystem (not the real engine): keeps whether it emits and how
// long its particles live, in game time (Time.time); nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[System.NonSerialized] bool emitting;
		[System.NonSerialized] float emitStart, emitStop = float.NegativeInfinity, particlesGone = float.NegativeInfinity;

		/// Engine defaults: a looping system emitting for 5 seconds a cycle, particles living 5 seconds.
		public bool loop = true;
		internal float duration = 5f;
		internal float startLifetime = 5f;

		/// Emitting: from Play until Stop, or until its duration ends when it does not loop.
		public bool isPlaying
		{
			get
			{
				if (emitting && !loop && Time.time >= emitStart + duration) { emitting = false; emitStop = emitStart + duration; }
				return emitting;
			}
		}

		public void Play()
		{
			if (isPlaying) return;
			emitting = true;
			emitStart = Time.time;
		}

		/// Stops emitting; particles already out live on.
		public void Stop()
		{
			if (!isPlaying) return;
			emitting = false;
			emitStop = Time.time;
		}

		/// Removes the particles that are out.
		public void Clear() { particlesGone = Time.time; }

		/// Emitting, or some particle still alive.
		public bool IsAlive()
		{
			if (isPlaying) return true;
			return emitStop > particlesGone && Time.time < emitStop + startLifetime;
		}
	}
}
