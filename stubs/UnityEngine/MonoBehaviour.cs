// Part of the Unity engine stand-in: scripts, their coroutines and invokes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine> ();

		internal void ResetBehaviour ()
		{
			awoken = false;
			started = false;
			routines = new List<Coroutine> ();
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (routine == null) throw new System.NullReferenceException ("routine is null");
			if (destroyed || owner == null || !owner.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Host.Run (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }

		public Coroutine StartCoroutine (string methodName, object value)
		{
			var routine = Host.Invoke (this, methodName, value, out bool found) as IEnumerator;
			if (routine == null) return null;
			Coroutine co = StartCoroutine (routine);
			if (co != null) co.methodName = methodName;
			return co;
		}

		public void StopCoroutine (IEnumerator routine)
		{
			foreach (Coroutine co in routines.ToArray ()) if (co.routine == routine) Host.Stop (co);
		}

		public void StopCoroutine (Coroutine routine)
		{
			if (routine != null) Host.Stop (routine);
		}

		public void StopCoroutine (string methodName)
		{
			foreach (Coroutine co in routines.ToArray ()) if (co.methodName == methodName) Host.Stop (co);
		}

		public void StopAllCoroutines ()
		{
			foreach (Coroutine co in routines.ToArray ()) Host.Stop (co);
		}

		public void Invoke (string methodName, float time) { Host.Schedule (this, methodName, time, -1f); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) { Host.Schedule (this, methodName, time, repeatRate); }

		public void CancelInvoke () { Host.CancelInvoke (this, null); }

		public void CancelInvoke (string methodName) { Host.CancelInvoke (this, methodName); }

		public bool IsInvoking (string methodName) { return Host.IsInvoking (this, methodName); }

		public static void print (object message) { Debug.Log (message); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int readyFrame;
		internal float readyTime;
		internal bool endOfFrame;
		internal Coroutine waitCoroutine;
		internal bool ownsWait;
		internal AsyncOperation waitOperation;

		internal Coroutine () { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext () { return keepWaiting; }

		public virtual void Reset () { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly System.Func<bool> predicate;

		public WaitWhile (System.Func<bool> predicate) { this.predicate = predicate; }

		public override bool keepWaiting { get { return predicate (); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;

		/// <summary>
		/// A plain event here: a handler added after Finish has run is never called, whereas Unity
		/// calls a handler added to an already finished operation at once.
		/// </summary>
		public event System.Action<AsyncOperation> completed;

		internal void Finish ()
		{
			isDone = true;
			progress = 1f;
			completed?.Invoke (this);
		}
	}
}
