// Stand-in for Unity's coroutines and yield instructions (the engine is not available here): a coroutine steps to its
// next yield and waits on null (next frame), WaitForSeconds, WaitForEndOfFrame, WWW, AsyncOperation, another
// Coroutine, or a nested IEnumerator, which runs first.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitOn;
		float resumeAt;
		int stepFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal bool WaitsForEndOfFrame { get { return waitOn is WaitForEndOfFrame; } }

		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready(bool endOfFrame) {
			if (done) return false;
			if (waitOn is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waitOn is WaitForSeconds) return Time.time >= resumeAt;
			if (waitOn is WWW) return ((WWW)waitOn).isDone;
			if (waitOn is AsyncOperation) return ((AsyncOperation)waitOn).isDone;
			if (waitOn is Coroutine) return ((Coroutine)waitOn).done;
			return Time.frameCount > stepFrame;
		}

		internal void Step() {
			stepFrame = Time.frameCount;
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				waitOn = top.Current;
				if (waitOn is IEnumerator) {
					stack.Push((IEnumerator)waitOn);
					continue;
				}
				if (waitOn is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitOn).seconds;
				return;
			}
		}
	}
}
