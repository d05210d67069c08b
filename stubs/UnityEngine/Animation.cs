// Part of the Unity engine stand-in: animators and animations keep what is set on them; nothing is played.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent> ();

		// A copy, in time order.
		public AnimationEvent[] events
		{
			get { return eventList.ToArray (); }
			set {
				eventList.Clear ();
				foreach (AnimationEvent e in value) AddEvent (e);
			}
		}

		public void AddEvent (AnimationEvent evt)
		{
			int i = eventList.FindLastIndex (e => e.time <= evt.time);
			eventList.Insert (i + 1, evt);
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; } = "";

		public string stringParameter { get; set; } = "";

		public float time { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return Clips (); } }

		/// <summary>
		/// A plain controller reports no clips here, whereas Unity lists every clip that its
		/// controller uses.
		/// </summary>
		internal virtual AnimationClip[] Clips () { return new AnimationClip[0]; }
	}

	// Replaces clips of its controller by name.
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip> ();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this [string name]
		{
			get { return overrides.TryGetValue (name, out AnimationClip c) ? c : null; }
			set { overrides [name] = value; }
		}

		internal override AnimationClip[] Clips ()
		{
			AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
			for (int i = 0; i < clips.Length; i++) {
				if (overrides.TryGetValue (clips [i].name, out AnimationClip c) && c != null) clips [i] = c;
			}
			return clips;
		}
	}

	public class AnimationClipPair
	{
		public AnimationClip overrideClip;
	}

	public class Avatar : Object
	{
	}

	// Keeps the parameters set on it and the state asked for; there is no controller asset to run.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object> ();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public Avatar avatar { get; set; }

		public float speed { get; set; } = 1f;

		// The state last asked for by Play.
		internal string stateName;

		/// <summary>
		/// With no controller asset there are no layers: the count is 0, a layer name gives null
		/// and a name lookup gives -1. Unity reports the layers of the controller.
		/// </summary>
		public int layerCount { get { return 0; } }

		public string GetLayerName (int layerIndex) { return null; }

		public int GetLayerIndex (string layerName) { return -1; }

		// The CRC-32 of the name, so the same name always gives the same id.
		public static int StringToHash (string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes (name)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		T Get<T> (int id) { return parameters.TryGetValue (id, out object v) && v is T t ? t : default (T); }

		public void SetTrigger (string name) { SetTrigger (StringToHash (name)); }

		void SetTrigger (int id) { parameters [id] = true; }

		public void ResetTrigger (string name) { ResetTrigger (StringToHash (name)); }

		void ResetTrigger (int id) { parameters [id] = false; }

		public void SetBool (string name, bool value) { SetBool (StringToHash (name), value); }

		public void SetBool (int id, bool value) { parameters [id] = value; }

		public void SetInteger (string name, int value) { SetInteger (StringToHash (name), value); }

		public void SetInteger (int id, int value) { parameters [id] = value; }

		public int GetInteger (string name) { return Get<int> (StringToHash (name)); }

		public void SetFloat (string name, float value) { SetFloat (StringToHash (name), value); }

		void SetFloat (int id, float value) { parameters [id] = value; }

		public void Play (string stateName) { this.stateName = stateName; }

		public void Play (string stateName, int layer, float normalizedTime) { this.stateName = stateName; }

		public void Play (int stateNameHash) { this.stateName = stateNameHash.ToString (); }

		/// <summary>
		/// Unity advances the animator by deltaTime. Here nothing is evaluated, so the parameters
		/// and the state name stay as they were set.
		/// </summary>
		public void Update (float deltaTime) { }

		// State machine behaviours live in the controller asset; without one there are none.
		public T[] GetBehaviours<T> () where T : StateMachineBehaviour { return new T[0]; }
	}

	public struct AnimatorStateInfo
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

		public virtual void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// The legacy animation component: keeps its clips and which one plays; no time passes on them.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState> ();

		public AnimationClip clip { get; set; }

		public bool playAutomatically { get; set; } = true;

		public WrapMode wrapMode { get; set; }

		public AnimationState this [string name] { get { return states.Find (s => s.name == name); } }

		public IEnumerator GetEnumerator () { return states.ToArray ().GetEnumerator (); }

		public int GetClipCount () { return states.Count; }

		public void AddClip (AnimationClip clip, string newName)
		{
			RemoveClip (newName);
			states.Add (new AnimationState (clip, newName));
		}

		public void RemoveClip (string clipName) { states.RemoveAll (s => s.name == clipName); }

		public bool Play ()
		{
			if (clip == null) return false;
			AnimationState state = states.Find (s => s.clip == clip);
			if (state == null) {
				state = new AnimationState (clip, clip.name);
				states.Add (state);
			}
			return Play (state.name);
		}

		public bool Play (string animation)
		{
			AnimationState state = this [animation];
			if (state == null) return false;
			foreach (AnimationState s in states) s.enabled = s == state;
			state.time = 0f;
			state.normalizedTime = 0f;
			return true;
		}

		public void Stop ()
		{
			foreach (AnimationState s in states) {
				s.enabled = false;
				s.time = 0f;
				s.normalizedTime = 0f;
			}
		}

		public void Rewind ()
		{
			foreach (AnimationState s in states) {
				s.time = 0f;
				s.normalizedTime = 0f;
			}
		}

		/// <summary>
		/// Unity samples the animated properties at each state's time. Here nothing on the object
		/// changes.
		/// </summary>
		public void Sample () { }
	}

	public sealed class AnimationState
	{
		internal AnimationState (AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		internal AnimationClip clip { get; }

		/// <summary>
		/// This is internal here, whereas Unity's AnimationState.enabled is public. Play and Stop
		/// set it.
		/// </summary>
		internal bool enabled { get; set; }

		public string name { get; set; }

		public float speed { get; set; } = 1f;

		public float time { get; set; }

		public float normalizedTime { get; set; }
	}

	public enum WrapMode
	{
		Once = 1,
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> keyList = new List<Keyframe> ();

		public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

		// A copy, in time order.
		public Keyframe[] keys
		{
			get { return keyList.ToArray (); }
			set {
				keyList.Clear ();
				foreach (Keyframe k in value) AddKey (k);
			}
		}

		public int AddKey (Keyframe key)
		{
			if (keyList.Exists (k => k.time == key.time)) return -1;
			int i = keyList.FindLastIndex (k => k.time < key.time) + 1;
			keyList.Insert (i, key);
			return i;
		}

		public void RemoveKey (int index) { keyList.RemoveAt (index); }

		// Hermite interpolation between the keys around the time, held flat outside them.
		public float Evaluate (float time)
		{
			if (keyList.Count == 0) return 0f;
			if (time <= keyList [0].time) return keyList [0].value;
			Keyframe last = keyList [keyList.Count - 1];
			if (time >= last.time) return last.value;
			int i = keyList.FindLastIndex (k => k.time <= time);
			Keyframe a = keyList [i], b = keyList [i + 1];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}

	public struct Keyframe
	{
		public float time { get; set; }

		/// <summary>
		/// This is internal here, whereas Unity's Keyframe value is public, so code outside this
		/// assembly cannot read or set it.
		/// </summary>
		internal float value { get; set; }

		public float inTangent { get; set; }

		public float outTangent { get; set; }
	}

	public class ScriptableObject : Object
	{
	}
}
