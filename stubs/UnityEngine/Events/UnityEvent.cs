// Part of the Unity engine stand-in: events that invoke their listeners, in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate> ();

		internal void Add (Delegate call) { listeners.Add (call); }

		internal void Remove (Delegate call)
		{
			// Only the first equal delegate is removed, so a listener added twice stays registered
			// once, unlike Unity, which removes every matching call.
			int i = listeners.IndexOf (call);
			if (i >= 0) listeners.RemoveAt (i);
		}

		// A snapshot, so listeners may add or remove listeners while they run.
		internal Delegate[] Calls () { return listeners.ToArray (); }

		public void RemoveAllListeners () { listeners.Clear (); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener (UnityAction call) { Add (call); }

		public void RemoveListener (UnityAction call) { Remove (call); }

		public void Invoke ()
		{
			foreach (Delegate d in Calls ()) ((UnityAction)d) ();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener (UnityAction<T0> call) { Add (call); }

		public void RemoveListener (UnityAction<T0> call) { Remove (call); }

		public void Invoke (T0 arg0)
		{
			foreach (Delegate d in Calls ()) ((UnityAction<T0>)d) (arg0);
		}
	}

	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener (UnityAction<T0, T1> call) { Add (call); }

		public void RemoveListener (UnityAction<T0, T1> call) { Remove (call); }

		public void Invoke (T0 arg0, T1 arg1)
		{
			foreach (Delegate d in Calls ()) ((UnityAction<T0, T1>)d) (arg0, arg1);
		}
	}

	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener (UnityAction<T0, T1, T2> call) { Add (call); }

		public void Invoke (T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate d in Calls ()) ((UnityAction<T0, T1, T2>)d) (arg0, arg1, arg2);
		}
	}
}
