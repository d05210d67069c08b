// Part of the Unity engine stand-in: game objects, their components and activation.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		internal bool inScene;
		readonly Transform transformValue;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project. For the same reason, FindGameObjectsWithTag returns an empty
		/// array for such a tag instead of throwing.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
		/// </summary>
		public int layer;
		public bool isStatic;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name) : this (name, true)
		{
			Host.AddTree (this);
		}

		public GameObject (string name, params Type[] components) : this (name)
		{
			foreach (Type t in components) AddComponent (t);
		}

		// A game object that is not in the scene (an asset, or a copy being built).
		internal GameObject (string name, bool detached)
		{
			this.name = name;
			transformValue = new Transform ();
			transformValue.ResetComponent (this);
			transformValue.name = name;
			components.Add (transformValue);
		}

		public Transform transform { get { return transformValue; } }

		public GameObject gameObject { get { return this; } }

		// The engine's old shortcut for GetComponent<Renderer> ().
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get {
				for (Transform t = transformValue; t != null; t = t.parentValue) {
					if (!t.gameObject.activeSelfValue) return false;
				}
				return true;
			}
		}

		public bool active { get { return activeInHierarchy; } set { SetActive (value); } }

		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			Host.Transition (this, () => activeSelfValue = value);
		}

		public bool CompareTag (string tag) { return this.tag == tag; }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type componentType)
		{
			// The components that the type requires come first, when the object lacks them.
			foreach (RequireComponent required in componentType.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (GetComponent (required.type) == null) AddComponent (required.type);
			}
			var c = (Component)Activator.CreateInstance (componentType, true);
			c.name = name;
			c.ResetComponent (this);
			components.Add (c);
			if (inScene) {
				Host.Register (c);
				if (activeInHierarchy) Host.Wake (c);
			}
			return c;
		}

		internal void Activate ()
		{
			foreach (GameObject go in Tree (true)) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray ()) Host.Wake (c);
			}
		}

		// This object and all below it, in hierarchy order.
		internal IEnumerable<GameObject> Tree (bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transformValue.children.ToArray ()) {
				foreach (GameObject go in child.gameObject.Tree (includeInactive)) yield return go;
			}
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default (T);
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType (c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent (string type)
		{
			foreach (Component c in components) if (c.GetType ().Name == type && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T> ()
		{
			var list = new List<T> ();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add (t);
			return list.ToArray ();
		}

		public T GetComponentInChildren<T> () { return GetComponentInChildren<T> (false); }

		public T GetComponentInChildren<T> (bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T> (includeInactive);
			return all.Length > 0 ? all [0] : default (T);
		}

		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			var list = new List<T> ();
			foreach (GameObject go in Tree (includeInactive)) list.AddRange (go.GetComponents<T> ());
			return list.ToArray ();
		}

		public T GetComponentInParent<T> ()
		{
			T[] all = GetComponentsInParent<T> (false);
			return all.Length > 0 ? all [0] : default (T);
		}

		public T[] GetComponentsInParent<T> (bool includeInactive)
		{
			var list = new List<T> ();
			for (Transform t = transformValue; t != null; t = t.parentValue) {
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange (t.gameObject.GetComponents<T> ());
			}
			return list.ToArray ();
		}

		public static GameObject Find (string name)
		{
			string[] path = name.Trim ('/').Split ('/');
			foreach (GameObject go in Host.SceneObjects ()) {
				if (!go.activeInHierarchy || go.name != path [path.Length - 1]) continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= 0 && t.parentValue != null && t.parentValue.gameObject.name == path [i]; i--) t = t.parentValue;
				if (i < 0 && (!name.StartsWith ("/") || t.parentValue == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag (tag); }

		public static GameObject FindGameObjectWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag (tag);
			return all.Length > 0 ? all [0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			var list = new List<GameObject> ();
			foreach (GameObject go in Host.SceneObjects ()) if (go.tag == tag && go.activeInHierarchy) list.Add (go);
			return list.ToArray ();
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				if (c is MonoBehaviour m && Host.Call (m, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage (string methodName, object parameter) { BroadcastMessage (methodName, parameter, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options)
		{
			// The options argument is ignored and each object gets the message with
			// DontRequireReceiver, so no error is logged when nothing receives it, unlike Unity
			// with RequireReceiver.
			foreach (GameObject go in Tree (false)) go.SendMessage (methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
