// Stands in for NGUI: the callback that widgets keep in their lists (a delegate, or a method named on a script).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	/// <summary>The value handed to one parameter of the named method: an object, or a field or property read from it.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter () { }

		public Parameter (UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public object value
		{
			get {
				if (obj == null || string.IsNullOrEmpty (field)) return obj;
				Type type = obj.GetType ();
				PropertyInfo p = type.GetProperty (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null) return p.GetValue (obj, null);
				FieldInfo f = type.GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				return f != null ? f.GetValue (obj) : null;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCachedCallback;

	public EventDelegate () { }

	public EventDelegate (Callback call) { mCachedCallback = call; }

	public EventDelegate (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set {
			mTarget = value;
			mParameters = null;
		}
	}

	public string methodName
	{
		get { return mMethodName; }
		set {
			mMethodName = value;
			mParameters = null;
		}
	}

	/// <summary>One slot per parameter of the named method.</summary>
	public Parameter[] parameters
	{
		get {
			if (mParameters == null) {
				MethodInfo method = FindMethod ();
				int n = method != null ? method.GetParameters ().Length : 0;
				mParameters = new Parameter [n];
				for (int i = 0; i < n; i++) mParameters [i] = new Parameter ();
			}
			return mParameters;
		}
	}

	MethodInfo FindMethod ()
	{
		if ((object)mTarget == null || string.IsNullOrEmpty (mMethodName)) return null;
		for (Type t = mTarget.GetType (); t != null; t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name == mMethodName) return m;
			}
		}
		return null;
	}

	/// <summary>Calls the delegate, or the named method on its target with the parameters' values.</summary>
	public bool Execute ()
	{
		if (mCachedCallback != null) {
			mCachedCallback ();
			return true;
		}
		if (mTarget == null) return false;
		MethodInfo method = FindMethod ();
		if (method == null) return false;
		Parameter[] ps = parameters;
		object[] args = null;
		if (ps.Length > 0) {
			args = new object [ps.Length];
			for (int i = 0; i < ps.Length; i++) args [i] = ps [i] != null ? ps [i].value : null;
		}
		try {
			method.Invoke (mTarget, args);
		} catch (TargetInvocationException e) {
			throw e.InnerException ?? e;
		}
		return true;
	}

	/// <summary>Calls each delegate of the list in order (a copy, so a callback may change the list).</summary>
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray ()) if (del != null) del.Execute ();
	}

	public static void Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear ();
		list.Add (new EventDelegate (callback));
	}

	public static EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.mCachedCallback == callback) return d;
		var del = new EventDelegate (callback);
		list.Add (del);
		return del;
	}

	public static void Add (List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null || list.Contains (ev)) return;
		list.Add (ev);
	}

	public static bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int i = list.FindIndex (d => d != null && d.mCachedCallback == callback);
		if (i < 0) return false;
		list.RemoveAt (i);
		return true;
	}
}
