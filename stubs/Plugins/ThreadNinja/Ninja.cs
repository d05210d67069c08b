// Stands in for Thread Ninja: coroutines that may jump between a background thread and Unity's, run here on the host's frames.
using System;
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
	/// <summary>
	/// Yield one of these to move the rest of the coroutine to Unity's thread or back. There is
	/// one thread here, so a jump goes straight on to the next step.
	/// </summary>
	public static class Ninja
	{
		public static readonly object JumpToUnity = new object ();

		public static readonly object JumpBack = new object ();
	}

	/// <summary>
	/// Runs a coroutine, passing jumps over and handing every other yield to the host; an
	/// exception ends it with State Error and is logged.
	/// </summary>
	public class Task : IEnumerator
	{
		readonly IEnumerator routine;

		public Task (IEnumerator routine)
		{
			this.routine = routine;
		}

		public TaskState State { get; private set; }

		public object Current { get; private set; }

		public bool MoveNext ()
		{
			if (State >= TaskState.Done) return false;
			State = TaskState.Running;
			try {
				while (routine.MoveNext ()) {
					if (routine.Current == Ninja.JumpToUnity || routine.Current == Ninja.JumpBack) continue;
					Current = routine.Current;
					return true;
				}
			} catch (Exception e) {
				State = TaskState.Error;
				Debug.LogException (e);
				return false;
			}
			State = TaskState.Done;
			return false;
		}

		public void Reset ()
		{
			throw new NotSupportedException ();
		}
	}

	public static class ThreadNinjaMonoBehaviourExtensions
	{
		public static Coroutine StartCoroutineAsync (this MonoBehaviour behaviour, IEnumerator routine)
		{
			return behaviour.StartCoroutine (new Task (routine));
		}
	}
}
