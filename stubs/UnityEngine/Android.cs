// Part of the Unity engine stand-in: there is no Android device; Java calls return the caller's default.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject (string className, params object[] args) { }

		// A getter such as getBoolean(key, default) gives back its default: nothing is stored.
		public T Call<T> (string methodName, params object[] args) { return Result<T> (args); }

		public void Call (string methodName, params object[] args) { }

		public T CallStatic<T> (string methodName, params object[] args) { return Result<T> (args); }

		public void CallStatic (string methodName, params object[] args) { }

		public T GetStatic<T> (string fieldName) { return Result<T> (new object[0]); }

		public T Get<T> (string fieldName) { return Result<T> (new object[0]); }

		static T Result<T> (object[] args)
		{
			if (typeof (AndroidJavaObject).IsAssignableFrom (typeof (T))) return (T)(object)new AndroidJavaObject (typeof (T).Name);
			// A (key, default) getter's last argument is the default; a lone argument is no default.
			if (args.Length > 1 && args [args.Length - 1] is T fallback) return fallback;
			return default (T);
		}

		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
