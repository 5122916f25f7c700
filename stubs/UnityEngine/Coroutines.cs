// Stand-in for the Unity engine's coroutine types (not the real engine); the scheduler is in Host.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Operation }
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool done;
		internal Wait wait;
		internal int frame;
		internal float resumeTime;
		internal Coroutine routine;
		internal AsyncOperation operation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int doneFrame;
		internal AsyncOperation() { doneFrame = Time.frameCount + 1; }
		/// <summary>
		/// Counts as done from the frame after it was made, whatever the work; Unity's isDone turns
		/// true only when the real work finishes.
		/// </summary>
		public bool isDone { get { return Time.frameCount >= doneFrame; } }
	}
}
