// Stands in for HOTween: tweens of named fields and properties, and sequences, moved on the host's frames by the DOTween stand-in's timeline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening.Core;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback ();

		public delegate void TweenCallbackWParms (TweenEvent p_callbackData);
	}

	public abstract class ABSTweenComponent : ABSSequentiable
	{
		public bool isComplete { get { return complete; } }

		public bool isPaused { get { return !playing && !complete && !killed; } }

		public bool isSequenced { get { return sequenced; } }

		public void Play ()
		{
			Resume ();
		}

		public void Pause ()
		{
			playing = false;
		}

		public void Restart ()
		{
			Replay ();
		}

		public void Kill ()
		{
			KillNow ();
		}

		public IEnumerator WaitForCompletion ()
		{
			return WaitUntilDone ();
		}

		// A null callback stays null: nothing is called.
		internal static Action Callback (TweenDelegate.TweenCallback callback)
		{
			if (callback == null) return null;
			return () => callback ();
		}

		internal static Action Callback (TweenDelegate.TweenCallbackWParms callback, object[] parms)
		{
			if (callback == null) return null;
			return () => callback (new TweenEvent { parms = parms });
		}
	}
}

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutCubic,
		EaseInOutCubic,
		EaseOutQuart,
		EaseInOutQuint,
		EaseInCirc,
		EaseOutCirc,
		EaseOutBack,
		EaseInBounce,
		EaseOutBounce,
	}

	public class TweenEvent
	{
		/// <summary>
		/// Real HOTween's TweenEvent also says which tween raised it and what kind of event it was;
		/// in this stub a callback gets only the parameters that were registered with it.
		/// </summary>
		public object[] parms;
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>> ();
		internal Func<float, float> ease = Easing.OutQuad;
		internal float delay;
		internal Action onStart;
		internal Action onStepComplete;
		internal Action onComplete;

		internal static Func<float, float> EaseFunction (EaseType ease)
		{
			switch (ease) {
			case EaseType.EaseInSine: return Easing.InSine;
			case EaseType.EaseOutSine: return Easing.OutSine;
			case EaseType.EaseInOutSine: return Easing.InOutSine;
			case EaseType.EaseInQuad: return Easing.InQuad;
			case EaseType.EaseOutQuad: return Easing.OutQuad;
			case EaseType.EaseInOutQuad: return Easing.InOutQuad;
			case EaseType.EaseOutCubic: return Easing.OutCubic;
			case EaseType.EaseInOutCubic: return Easing.InOutCubic;
			case EaseType.EaseOutQuart: return Easing.OutQuart;
			case EaseType.EaseInOutQuint: return Easing.InOutQuint;
			case EaseType.EaseInCirc: return Easing.InCirc;
			case EaseType.EaseOutCirc: return Easing.OutCirc;
			case EaseType.EaseOutBack: return Easing.OutBack;
			case EaseType.EaseInBounce: return Easing.InBounce;
			case EaseType.EaseOutBounce: return Easing.OutBounce;
			default: return null;
			}
		}

		/// <summary>A field or property of the target, by name, and the value it goes to.</summary>
		public TweenParms Prop (string p_propName, object p_endVal)
		{
			props.Add (new KeyValuePair<string, object> (p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease (EaseType p_easeType)
		{
			ease = EaseFunction (p_easeType);
			return this;
		}

		public TweenParms Ease (AnimationCurve p_animationCurve)
		{
			ease = p_animationCurve.Evaluate;
			return this;
		}

		public TweenParms Delay (float p_delay)
		{
			delay = p_delay;
			return this;
		}

		public TweenParms OnStart (TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onStart = ABSTweenComponent.Callback (p_function, p_funcParms);
			return this;
		}

		public TweenParms OnStepComplete (TweenDelegate.TweenCallback p_function)
		{
			onStepComplete = ABSTweenComponent.Callback (p_function);
			return this;
		}

		public TweenParms OnStepComplete (TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onStepComplete = ABSTweenComponent.Callback (p_function, p_funcParms);
			return this;
		}

		public TweenParms OnComplete (TweenDelegate.TweenCallback p_function)
		{
			onComplete = ABSTweenComponent.Callback (p_function);
			return this;
		}

		public TweenParms OnComplete (TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = ABSTweenComponent.Callback (p_function, p_funcParms);
			return this;
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal Action onComplete;

		/// <summary>-1 loops for ever.</summary>
		public SequenceParms Loops (int p_loops)
		{
			loops = p_loops;
			return this;
		}

		public SequenceParms OnComplete (TweenDelegate.TweenCallback p_function)
		{
			onComplete = ABSTweenComponent.Callback (p_function);
			return this;
		}

		public SequenceParms OnComplete (TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = ABSTweenComponent.Callback (p_function, p_funcParms);
			return this;
		}
	}

	/// <summary>
	/// Moves fields and properties of its target. The values start from what they hold when the
	/// tween starts (or go back to it, for From).
	/// </summary>
	public class Tweener : ABSTweenComponent
	{
		class Prop
		{
			public string name;
			public object value;
			public Type type;
			public Func<object> get;
			public Action<object> set;
			public object from;
			public object to;
		}

		readonly List<Prop> props = new List<Prop> ();
		readonly bool isFrom;
		bool started;

		internal Tweener (object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.duration = duration;
			this.isFrom = isFrom;
			ease = parms.ease;
			delay = parms.delay;
			onStart = parms.onStart;
			onStepComplete = parms.onStepComplete;
			onComplete = parms.onComplete;
			foreach (var p in parms.props) props.Add (new Prop { name = p.Key, value = p.Value });
			playing = true;
			TweenRunner.Add (this);
		}

		void Startup ()
		{
			started = true;
			foreach (Prop p in props) {
				PropertyInfo property = target.GetType ().GetProperty (p.name, BindingFlags.Public | BindingFlags.Instance);
				if (property != null) {
					p.type = property.PropertyType;
					p.get = () => property.GetValue (target, null);
					p.set = v => property.SetValue (target, v, null);
				} else {
					FieldInfo field = target.GetType ().GetField (p.name, BindingFlags.Public | BindingFlags.Instance);
					if (field == null) {
						Debug.LogWarning ("HOTween: " + target.GetType ().Name + " has no field or property " + p.name);
						continue;
					}
					p.type = field.FieldType;
					p.get = () => field.GetValue (target);
					p.set = v => field.SetValue (target, v);
				}
				object current = p.get ();
				object value = Convert (p.value, p.type);
				p.from = isFrom ? value : current;
				p.to = isFrom ? current : value;
			}
			props.RemoveAll (p => p.set == null);
			if (HOTween.overwrite) HOTween.Overwrite (this);
		}

		static object Convert (object value, Type type)
		{
			if (type == typeof (Quaternion) && value is Vector3) return Quaternion.Euler ((Vector3)value);
			if (type == typeof (float) || type == typeof (int)) return System.Convert.ChangeType (value, type);
			return value;
		}

		static object Lerp (object a, object b, float t)
		{
			if (a is float) return TweenMath.Lerp ((float)a, (float)b, t);
			if (a is int) return (int)Math.Round (TweenMath.Lerp ((int)a, (int)b, t));
			if (a is Vector2) return TweenMath.Lerp ((Vector2)a, (Vector2)b, t);
			if (a is Vector3) return TweenMath.Lerp ((Vector3)a, (Vector3)b, t);
			if (a is Color) return TweenMath.Lerp ((Color)a, (Color)b, t);
			if (a is Quaternion) return Quaternion.Slerp ((Quaternion)a, (Quaternion)b, t);
			// Real HOTween also tweens strings, Rects and Vector4 values through its plug-ins;
			// this stub throws for those and for any other type not listed above.
			throw new NotSupportedException ("HOTween cannot tween a " + a.GetType ().Name);
		}

		internal override void Render (float local, int loop)
		{
			if (!started) Startup ();
			float t = Progress (local, loop);
			foreach (Prop p in props.ToArray ()) p.set (Lerp (p.from, p.to, t));
		}

		internal override void RenderStart ()
		{
			if (started) foreach (Prop p in props) p.set (p.from);
		}

		// Drops the fields and properties that a newer tween of the same target takes over.
		internal void GiveUp (Tweener newer)
		{
			props.RemoveAll (p => newer.props.Exists (n => n.name == p.name));
			if (props.Count == 0) KillNow ();
		}
	}

	/// <summary>Starts paused: it plays when Play is called.</summary>
	public class Sequence : ABSTweenComponent
	{
		readonly Timeline timeline = new Timeline ();

		public Sequence () : this (new SequenceParms ())
		{
		}

		public Sequence (SequenceParms p_parms)
		{
			loops = p_parms.loops;
			onComplete = p_parms.onComplete;
			TweenRunner.Add (this);
		}

		internal override void Render (float local, int loop)
		{
			timeline.Render (local, loop);
		}

		internal override void Rewind ()
		{
			base.Rewind ();
			timeline.Rewind ();
		}

		internal override void KillNow ()
		{
			base.KillNow ();
			timeline.Kill ();
		}

		/// <summary>Returns the sequence's new duration.</summary>
		public float Insert (float p_time, ABSTweenComponent p_twMember)
		{
			timeline.Insert (p_time, p_twMember);
			duration = timeline.duration;
			return duration;
		}

		/// <summary>Returns the sequence's new duration.</summary>
		public float Append (ABSTweenComponent p_twMember)
		{
			return Insert (timeline.duration, p_twMember);
		}

		/// <summary>Returns the sequence's new duration.</summary>
		public float AppendInterval (float p_duration)
		{
			timeline.duration += p_duration;
			duration = timeline.duration;
			return duration;
		}

		public void AppendCallback (TweenDelegate.TweenCallback p_callback)
		{
			InsertCallback (timeline.duration, p_callback);
		}

		public void AppendCallback (TweenDelegate.TweenCallbackWParms p_callback, params object[] p_callbackParms)
		{
			timeline.InsertCallback (timeline.duration, Callback (p_callback, p_callbackParms));
			duration = timeline.duration;
		}

		public void InsertCallback (float p_time, TweenDelegate.TweenCallback p_callback)
		{
			timeline.InsertCallback (p_time, Callback (p_callback));
			duration = timeline.duration;
		}
	}

	public static class HOTween
	{
		static bool overwriteAllowed;
		internal static bool overwrite;

		/// <summary>Only the third setting, whether the overwrite manager may be turned on, counts here.</summary>
		public static void Init (bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowOverwriteManager)
		{
			overwriteAllowed = p_allowOverwriteManager;
		}

		/// <summary>When on, a tween that starts takes its fields and properties from older tweens of its target.</summary>
		public static void EnableOverwriteManager (bool p_enable)
		{
			overwrite = p_enable && overwriteAllowed;
		}

		internal static void Overwrite (Tweener newer)
		{
			foreach (ABSSequentiable t in TweenRunner.All ()) {
				var older = t as Tweener;
				if (older != null && older != newer && !older.killed && ReferenceEquals (older.target, newer.target)) older.GiveUp (newer);
			}
		}

		public static Tweener To (object p_target, float p_duration, TweenParms p_parms)
		{
			return new Tweener (p_target, p_duration, p_parms, false);
		}

		public static Tweener To (object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To (p_target, p_duration, new TweenParms ().Prop (p_propName, p_endVal));
		}

		/// <summary>Every caller passes p_isRelative false, so the end value is always absolute.</summary>
		public static Tweener To (object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative, EaseType p_easeType, float p_delay)
		{
			return To (p_target, p_duration, new TweenParms ().Prop (p_propName, p_endVal).Ease (p_easeType).Delay (p_delay));
		}

		/// <summary>Goes from the given value back to the one the field or property holds.</summary>
		public static Tweener From (object p_target, float p_duration, string p_propName, object p_fromVal)
		{
			return new Tweener (p_target, p_duration, new TweenParms ().Prop (p_propName, p_fromVal), true);
		}

		/// <summary>Kills every tween and sequence; returns how many.</summary>
		public static int Kill ()
		{
			int killed = 0;
			foreach (ABSSequentiable t in TweenRunner.All ()) {
				if (!(t is ABSTweenComponent) || t.killed || t.sequenced) continue;
				t.KillNow ();
				killed++;
			}
			return killed;
		}
	}
}
