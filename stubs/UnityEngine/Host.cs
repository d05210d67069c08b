// Part of the Unity engine stand-in: the host's frame loop (stand-in only, not Unity's API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the frames that Unity would run: scene loads, Start, FixedUpdate, Update, coroutines, invokes,
	/// LateUpdate, OnGUI, then the destroys that are due. Time advances by <see cref="FrameStep"/> each frame.
	/// </summary>
	public static class Host
	{
		public const float FrameStep = 1f / 30f;

		static readonly List<GameObject> gameObjects = new List<GameObject> ();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<Invocation> invocations = new List<Invocation> ();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		/// <summary>The scenes that the program asked to load, in order.</summary>
		public static readonly List<string> ScenesRequested = new List<string> ();

		/// <summary>A development build, as Unity's editor and development players are (release by default).</summary>
		public static bool DevelopmentBuild;

		/// <summary>The label of the GUI button or selection-grid entry pressed in the next frame's OnGUI.</summary>
		public static string GUIPress;

		/// <summary>The device's input for the next frame: the mouse position, the mouse buttons pressed, held and released, the touches.</summary>
		public static Vector3 MousePosition;
		public static readonly List<int> MouseDown = new List<int> (), MouseHeld = new List<int> (), MouseUp = new List<int> ();
		public static readonly List<Touch> Touches = new List<Touch> ();

		internal static float time;
		internal static float unscaledTime;
		internal static int frameCount;

		class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
			public float repeatRate;
		}

		/// <summary>Nothing waits: no coroutine, invoke, pending Start, destroy, scene load or web request in flight.</summary>
		public static bool IsIdle
		{
			get {
				if (coroutines.Exists (c => !c.done) || invocations.Count > 0 || destroys.Count > 0 || WWW.Pending || SceneManagement.SceneManager.Loading (false)) return false;
				return !behaviours.Exists (m => !m.started && m.isActiveAndEnabled && Find (m.GetType (), "Start", 0) != null);
			}
		}

		/// <summary>Runs frames until nothing waits or maxFrames have run; returns the frames run.</summary>
		public static int RunUntilIdle (int maxFrames = 100000)
		{
			int n = 0;
			while (n < maxFrames && !IsIdle) {
				RunFrame ();
				n++;
			}
			return n;
		}

		/// <summary>Runs one frame.</summary>
		public static void RunFrame ()
		{
			WWW.WaitForRequests (FrameStep);
			frameCount++;
			time += FrameStep * Time.timeScale;
			unscaledTime += FrameStep;
			SceneManagement.SceneManager.CompleteLoads ();
			foreach (MonoBehaviour m in behaviours.ToArray ()) {
				if (!m.started && m.awoken && m.isActiveAndEnabled) {
					m.started = true;
					if (Invoke (m, "Start", null, out bool found) is IEnumerator routine) Run (m, routine, null);
				}
			}
			Broadcast ("FixedUpdate");
			Broadcast ("Update");
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (!co.done && !co.endOfFrame && Ready (co)) Step (co);
			}
			foreach (Invocation inv in invocations.ToArray ()) {
				if (inv.time > time || !invocations.Contains (inv)) continue;
				if (inv.repeatRate >= 0f) inv.time += Math.Max (inv.repeatRate, FrameStep);
				else invocations.Remove (inv);
				Invoke (inv.owner, inv.methodName, null, out bool found);
			}
			Broadcast ("LateUpdate");
			Broadcast ("OnGUI");
			GUIPress = null;
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (!co.done && co.endOfFrame) {
					co.endOfFrame = false;
					Step (co);
				}
			}
			foreach (var pair in destroys.ToArray ()) {
				if (pair.Value <= time) {
					destroys.Remove (pair);
					DestroyNow (pair.Key);
				}
			}
			coroutines.RemoveAll (c => c.done);
			ClearInput ();
		}

		static void ClearInput ()
		{
			MousePosition = Vector3.zero;
			MouseDown.Clear ();
			MouseHeld.Clear ();
			MouseUp.Clear ();
			Touches.Clear ();
		}

		// A GUI control with this label takes the host's press (one control per press).
		internal static bool Pressed (string label)
		{
			if (label == null || label != GUIPress) return false;
			GUIPress = null;
			return true;
		}

		/// <summary>
		/// Lets the web requests in flight end, destroys every object and clears time, scenes,
		/// preferences and the bundle cache, for a fresh run.
		/// </summary>
		public static void Reset ()
		{
			WWW.EndAll ();
			foreach (GameObject go in gameObjects.ToArray ()) if (go.transform.parentValue == null) DestroyNow (go);
			gameObjects.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			invocations.Clear ();
			destroys.Clear ();
			ScenesRequested.Clear ();
			DevelopmentBuild = false;
			GUIPress = null;
			ClearInput ();
			SceneManagement.SceneManager.Reset ();
			Resources.Supplied.Clear ();
			time = unscaledTime = 0f;
			frameCount = 0;
			Time.timeScale = 1f;
			Time.levelLoadTime = 0f;
			PlayerPrefs.DeleteAll ();
			Caching.CleanCache ();
		}

		static void Broadcast (string message)
		{
			foreach (MonoBehaviour m in behaviours.ToArray ()) {
				if (m.started && m.isActiveAndEnabled) Invoke (m, message, null, out bool found);
			}
		}

		internal static void AddTree (GameObject root)
		{
			foreach (GameObject go in root.Tree (true)) {
				if (go.inScene) continue;
				go.inScene = true;
				gameObjects.Add (go);
				foreach (Component c in go.components) Register (c);
			}
		}

		internal static void Register (Component c)
		{
			if (c is MonoBehaviour m) behaviours.Add (m);
		}

		internal static IEnumerable<Object> LiveObjects (Type type)
		{
			foreach (GameObject go in gameObjects.ToArray ()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType (go)) yield return go;
				foreach (Component c in go.components.ToArray ()) {
					if (type.IsInstanceOfType (c) && !c.destroyed) yield return c;
				}
			}
		}

		internal static IEnumerable<GameObject> SceneObjects ()
		{
			foreach (GameObject go in gameObjects.ToArray ()) if (!go.destroyed) yield return go;
		}

		// Awake (once) and OnEnable for a component that has come into an active object.
		internal static void Wake (Component c)
		{
			if (!(c is MonoBehaviour m) || m.awoken || !m.owner.inScene) return;
			m.awoken = true;
			Invoke (m, "Awake", null, out bool found);
			if (m.isActiveAndEnabled) Invoke (m, "OnEnable", null, out found);
		}

		internal static void ChangeEnabled (Behaviour b, bool on)
		{
			if (!(b is MonoBehaviour m) || !m.owner.inScene) return;
			if (!m.awoken) {
				Wake (m);
				return;
			}
			Invoke (m, on ? "OnEnable" : "OnDisable", null, out bool found);
		}

		// Applies a change to activity or parenting, then calls Awake, OnEnable and OnDisable where
		// the change turned a script on or off; a deactivated object's coroutines stop.
		internal static void Transition (GameObject root, Action change)
		{
			var before = new List<KeyValuePair<GameObject, bool>> ();
			var enabled = new Dictionary<MonoBehaviour, bool> ();
			foreach (GameObject go in root.Tree (true)) {
				before.Add (new KeyValuePair<GameObject, bool> (go, go.activeInHierarchy));
				foreach (Component c in go.components) if (c is MonoBehaviour m) enabled [m] = m.isActiveAndEnabled;
			}
			change ();
			if (!root.inScene) return;
			foreach (var pair in before) {
				GameObject go = pair.Key;
				bool now = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray ()) {
					if (!(c is MonoBehaviour m) || m.destroyed) continue;
					// A script not yet woken gets no OnEnable or OnDisable: it wakes when its object becomes active.
					if (!m.awoken) {
						if (now && !pair.Value) Wake (m);
						continue;
					}
					bool was = enabled.TryGetValue (m, out bool e) && e;
					if (!was && m.isActiveAndEnabled) Invoke (m, "OnEnable", null, out bool found);
					else if (was && !m.isActiveAndEnabled) Invoke (m, "OnDisable", null, out bool found);
					if (pair.Value && !now) m.StopAllCoroutines ();
				}
			}
		}

		internal static void ScheduleDestroy (Object obj, float when)
		{
			destroys.Add (new KeyValuePair<Object, float> (obj, when));
		}

		internal static void DestroyNow (Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray ()) DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ()) DestroyComponent (c);
				go.transform.parentValue?.children.Remove (go.transform);
				go.transform.parentValue = null;
				go.destroyed = true;
				gameObjects.Remove (go);
			} else if (obj is Transform t) {
				DestroyNow (t.gameObject);
			} else if (obj is Component c) {
				DestroyComponent (c);
				c.owner?.components.Remove (c);
			} else {
				obj.destroyed = true;
			}
		}

		static void DestroyComponent (Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour m) {
				bool wasOn = m.isActiveAndEnabled;
				m.StopAllCoroutines ();
				CancelInvoke (m, null);
				if (wasOn && m.awoken) Invoke (m, "OnDisable", null, out bool found);
				if (m.awoken) Invoke (m, "OnDestroy", null, out bool found2);
				behaviours.Remove (m);
			}
			c.destroyed = true;
		}

		internal static Coroutine Run (MonoBehaviour owner, IEnumerator routine, Coroutine parent)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			owner.routines.Add (co);
			coroutines.Add (co);
			Step (co);
			return co;
		}

		internal static void Stop (Coroutine co)
		{
			if (co.done) return;
			co.done = true;
			co.owner.routines.Remove (co);
			if (co.ownsWait && co.waitCoroutine != null) Stop (co.waitCoroutine);
		}

		static bool Ready (Coroutine co)
		{
			if (co.waitCoroutine != null) return co.waitCoroutine.done;
			if (co.waitOperation != null) return co.waitOperation.isDone;
			return frameCount >= co.readyFrame && time >= co.readyTime;
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		static void Step (Coroutine co)
		{
			co.waitCoroutine = null;
			co.waitOperation = null;
			co.ownsWait = false;
			co.readyTime = 0f;
			co.readyFrame = frameCount + 1;
			bool more;
			try {
				more = co.routine.MoveNext ();
			} catch (Exception e) {
				Debug.LogException (e);
				more = false;
			}
			if (co.done) return;
			if (!more || co.owner.destroyed) {
				Stop (co);
				return;
			}
			object y = co.routine.Current;
			if (y is WaitForSeconds w) co.readyTime = time + w.seconds;
			else if (y is WaitForEndOfFrame) co.endOfFrame = true;
			else if (y is Coroutine c) co.waitCoroutine = c;
			else if (y is AsyncOperation op) co.waitOperation = op;
			else if (y is IEnumerator e) {
				co.waitCoroutine = Run (co.owner, e, co);
				co.ownsWait = true;
			}
		}

		internal static void Schedule (MonoBehaviour owner, string methodName, float delay, float repeatRate)
		{
			invocations.Add (new Invocation { owner = owner, methodName = methodName, time = time + delay, repeatRate = repeatRate });
		}

		internal static void CancelInvoke (MonoBehaviour owner, string methodName)
		{
			invocations.RemoveAll (i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
		}

		internal static bool IsInvoking (MonoBehaviour owner, string methodName)
		{
			return invocations.Exists (i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
		}

		/// <summary>Calls a script's method by name as the engine does for its messages.</summary>
		internal static bool Call (MonoBehaviour m, string methodName, object arg)
		{
			object result = Invoke (m, methodName, arg, out bool found);
			if (result is IEnumerator routine && !m.destroyed && m.gameObject.activeInHierarchy) Run (m, routine, null);
			return found;
		}

		internal static object Invoke (MonoBehaviour m, string methodName, object arg, out bool found)
		{
			MethodInfo method = Find (m.GetType (), methodName, arg == null ? 0 : 1) ?? Find (m.GetType (), methodName, arg == null ? 1 : 0);
			found = method != null;
			if (method == null || m.destroyed) return null;
			ParameterInfo[] ps = method.GetParameters ();
			object[] args = ps.Length == 0 ? null : new [] { arg ?? (ps [0].ParameterType.IsValueType ? Activator.CreateInstance (ps [0].ParameterType) : null) };
			try {
				return method.Invoke (m, args);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException (e);
			}
			return null;
		}

		// The most derived method of that name with that many parameters, of any visibility.
		static MethodInfo Find (Type type, string methodName, int parameters)
		{
			string key = type.FullName + ":" + methodName + ":" + parameters;
			if (methods.TryGetValue (key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof (MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name == methodName && mi.GetParameters ().Length == parameters && !mi.ContainsGenericParameters) {
						found = mi;
						break;
					}
				}
				if (found != null) break;
			}
			methods [key] = found;
			return found;
		}
	}
}
