/*
 * Lazily creates one shared T on first access, then reuses it.
 */
using UnityEngine;

public class Singleton<T> where T : class, new() {

	public static T instance {
		get {
			if( obj == null )
				obj = new T();
			return obj;
		}
	}

	static T obj;
	Singleton(){}
}
