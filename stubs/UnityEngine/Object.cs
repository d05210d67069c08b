// Part of the Unity engine stand-in: engine objects, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		internal bool destroyed;
		internal bool dontDestroyOnLoad;

		string nameValue;

		// A component shares the name of its game object.
		public string name
		{
			get { return this is Component c && c.owner != null ? c.owner.name : nameValue; }
			set { if (this is Component c && c.owner != null) c.owner.name = value; else nameValue = value; }
		}

		public int GetInstanceID () { return instanceId; }

		public override string ToString () { return (name ?? "") + " (" + GetType ().FullName + ")"; }

		public override bool Equals (object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode () { return instanceId; }

		static bool IsNull (Object o) { return (object)o == null || o.destroyed; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			if (an || bn) return an && bn;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t)
		{
			if (!IsNull (obj)) Host.ScheduleDestroy (obj, Time.time + t);
		}

		public static void DestroyImmediate (Object obj) { Host.DestroyNow (obj); }

		/// <summary>
		/// allowDestroyingAssets is ignored and the call is the same as the one-argument form,
		/// whereas Unity refuses to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate (Object obj, bool allowDestroyingAssets) { Host.DestroyNow (obj); }

		public static void DontDestroyOnLoad (Object target)
		{
			// Nothing checks that the target is a root object, whereas Unity logs a warning for an
			// object with a parent and does not keep it across loads.
			if (IsNull (target)) return;
			target.dontDestroyOnLoad = true;
			if (target is Component c) c.gameObject.dontDestroyOnLoad = true;
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate ((Object)original, null); }

		/// <summary>
		/// worldPositionStays is ignored, so true takes the same path as the two-argument overload
		/// and keeps the local placement under the parent, whereas Unity with true keeps the
		/// original's world position.
		/// </summary>
		public static T Instantiate<T> (T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate ((Object)original, parent); }

		public static Object Instantiate (Object original) { return Instantiate (original, (Transform)null); }

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate ((Object)original, position, rotation); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Instantiate (original, null, position, rotation); }

		public static Object Instantiate (Object original, Transform parent) { return Instantiate (original, parent, null, Quaternion.identity); }

		// A copy placed under the parent, or at the world position and rotation, before it wakes.
		static Object Instantiate (Object original, Transform parent, Vector3? position, Quaternion rotation)
		{
			if (IsNull (original)) throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = (Object)original.MemberwiseClone ();
				CopyFields (original, copy, new Dictionary<Object, Object> ());
				copy.Reset (original.name + "(Clone)");
				return copy;
			}
			var map = new Dictionary<Object, Object> ();
			GameObject clone = CloneTree (source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map) {
				if (pair.Key is Component) CopyFields (pair.Key, pair.Value, map);
			}
			clone.transform.CopyPlacement (source.transform);
			if (parent == null) {
				// With no parent the copy keeps the original's place in the world.
				clone.transform.position = source.transform.position;
				clone.transform.rotation = source.transform.rotation;
			}
			Host.AddTree (clone);
			if (parent != null) clone.transform.SetParent (parent, false);
			if (position.HasValue) {
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation;
			}
			clone.Activate ();
			return original is GameObject ? clone : map [original];
		}

		void Reset (string newName)
		{
			instanceId = ++nextId;
			name = newName;
			destroyed = false;
			dontDestroyOnLoad = false;
		}

		static GameObject CloneTree (GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject (source.name, true);
			go.activeSelfValue = source.activeSelfValue;
			go.tag = source.tag;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			map [source] = go;
			map [source.transform] = go.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				// Engine components are copied whole; scripts are made anew and get their serialized fields.
				var copy = IsEngine (c.GetType ()) ? (Component)c.MemberwiseClone () : (Component)Activator.CreateInstance (c.GetType (), true);
				copy.Reset (c.name);
				copy.ResetComponent (go);
				if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
				go.components.Add (copy);
				map [c] = copy;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree (child.gameObject, map);
				childCopy.transform.parentValue = go.transform;
				go.transform.children.Add (childCopy.transform);
				childCopy.transform.CopyPlacement (child);
			}
			return go;
		}

		static bool IsEngine (Type t) { return t.Assembly == typeof (Object).Assembly; }

		// Copies the fields that derived classes declare, pointing references into the copied tree at the copies:
		// an engine component's fields as they are (its arrays, lists and dictionaries copied, so that the copy keeps
		// its own values), a script's serialized fields as Unity's serialization copies them.
		static void CopyFields (object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = from.GetType (); t != null && t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component) && t != typeof (Transform) && t != typeof (object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (IsEngine (t)) f.SetValue (to, Copy (f.GetValue (from), map, 6));
					else if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined (typeof (SerializeField), true)) && Serializable (f.FieldType)) {
						f.SetValue (to, Copy (f.GetValue (from), map, depth));
					}
				}
			}
		}

		static bool Serializable (Type t)
		{
			// Nested containers such as int[][] or List<List<int>> pass this check through the
			// recursion and are copied into the clone, whereas Unity's serializer does not handle
			// them and leaves such fields as the new script instance sets them.
			if (t.IsArray) return t.GetArrayRank () == 1 && Serializable (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) return Serializable (t.GetGenericArguments () [0]);
			return t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t) || IsEngine (t)
				|| (t.IsSerializable && !typeof (Delegate).IsAssignableFrom (t) && t.Assembly != typeof (object).Assembly);
		}

		static object Copy (object value, Dictionary<Object, Object> map, int depth)
		{
			if (value is Object o) return map.TryGetValue (o, out Object m) ? m : value;
			// A null field of a serializable class type stays null in the clone, whereas Unity's
			// serializer gives such a field a new instance instead of null.
			if (value == null || depth >= 7 || value is string || value.GetType ().IsPrimitive || value.GetType ().IsEnum) return value;
			if (value is Array a) {
				var copy = (Array)a.Clone ();
				for (int i = 0; i < copy.Length; i++) copy.SetValue (Copy (copy.GetValue (i), map, depth + 1), i);
				return copy;
			}
			// The copy is made from the value's runtime type, so a derived instance held in a
			// base-typed field stays derived, whereas Unity's serializer without
			// SerializeReference stores it as the field's declared type.
			Type t = value.GetType ();
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				var copy = (IList)Activator.CreateInstance (t);
				foreach (object item in list) copy.Add (Copy (item, map, depth + 1));
				return copy;
			}
			if (value is IDictionary dictionary && t.IsGenericType && t.GetGenericTypeDefinition () == typeof (Dictionary<,>)) {
				var copy = (IDictionary)Activator.CreateInstance (t);
				foreach (DictionaryEntry entry in dictionary) copy [entry.Key] = Copy (entry.Value, map, depth + 1);
				return copy;
			}
			if (IsEngine (t) || !t.IsSerializable || t.Assembly == typeof (object).Assembly) return value;
			object made = t.IsValueType ? value : t.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance (t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (t);
			CopyFields (value, made, map, depth + 1);
			return made;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach (Object o in Host.LiveObjects (typeof (T))) return (T)o;
			return null;
		}

		public static Object FindObjectOfType (Type type)
		{
			foreach (Object o in Host.LiveObjects (type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			var list = new List<T> ();
			foreach (Object o in Host.LiveObjects (typeof (T))) list.Add ((T)o);
			return list.ToArray ();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner?.transform; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		internal virtual void ResetComponent (GameObject go) { owner = go; }

		public bool CompareTag (string tag) { return owner.CompareTag (tag); }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }

		public Component GetComponent (Type type) { return owner.GetComponent (type); }

		public T[] GetComponents<T> () { return owner.GetComponents<T> (); }

		public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T> (); }

		public T GetComponentInChildren<T> (bool includeInactive) { return owner.GetComponentInChildren<T> (includeInactive); }

		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }

		public T[] GetComponentsInChildren<T> (bool includeInactive) { return owner.GetComponentsInChildren<T> (includeInactive); }

		public T GetComponentInParent<T> () { return owner.GetComponentInParent<T> (); }

		public void SendMessage (string methodName) { owner.SendMessage (methodName); }

		public void BroadcastMessage (string methodName, object parameter) { owner.BroadcastMessage (methodName, parameter); }

		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage (methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set {
				if (enabledValue == value) return;
				bool was = isActiveAndEnabled;
				enabledValue = value;
				if (was != isActiveAndEnabled) Host.ChangeEnabled (this, !was);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && owner != null && owner.activeInHierarchy && !destroyed; } }

		internal override void ResetComponent (GameObject go)
		{
			base.ResetComponent (go);
			if (this is MonoBehaviour m) m.ResetBehaviour ();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
