// Stands in for DOTween: tweens, sequences and the DO... shortcuts, moved on the host's frames by the timeline in Core.cs.
using System;
using System.Collections;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback ();

	public enum Ease
	{
		Linear,
		InSine,
		InOutQuad,
		OutQuad,
		OutCubic,
		OutQuint,
		InExpo,
		OutExpo,
		OutCirc,
	}

	public enum LoopType
	{
		Restart,
		Incremental,
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360,
	}

	/// <summary>Plays by itself from the next frame unless it is paused or put into a sequence.</summary>
	public abstract class Tween : ABSSequentiable
	{
		internal Tween ()
		{
			playing = true;
			TweenRunner.Add (this);
		}

		internal static Func<float, float> EaseFunction (Ease ease)
		{
			switch (ease) {
			case Ease.InSine: return Easing.InSine;
			case Ease.InOutQuad: return Easing.InOutQuad;
			case Ease.OutQuad: return Easing.OutQuad;
			case Ease.OutCubic: return Easing.OutCubic;
			case Ease.OutQuint: return Easing.OutQuint;
			case Ease.InExpo: return Easing.InExpo;
			case Ease.OutExpo: return Easing.OutExpo;
			case Ease.OutCirc: return Easing.OutCirc;
			default: return null;
			}
		}
	}

	public abstract class Tweener : Tween
	{
		internal Tweener ()
		{
			ease = Easing.OutQuad;
		}
	}

	/// <summary>
	/// A value read by getter when the tween starts and moved to the end that endOf gives for it.
	/// </summary>
	internal class ValueTweener<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T> endOf;
		readonly Func<T, T, float, T> lerp;
		bool started;
		T from;
		T to;

		internal ValueTweener (object target, Func<T> getter, Action<T> setter, Func<T, T> endOf, Func<T, T, float, T> lerp, float duration)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endOf = endOf;
			this.lerp = lerp;
			this.duration = duration;
		}

		internal override void Render (float local, int loop)
		{
			if (!started) {
				started = true;
				from = getter ();
				to = endOf (from);
			}
			setter (lerp (from, to, Progress (local, loop)));
		}

		internal override void RenderStart ()
		{
			if (started) setter (from);
		}
	}

	public sealed class Sequence : Tween
	{
		readonly Timeline timeline = new Timeline ();

		internal Sequence ()
		{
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

		/// <summary>
		/// This stub adds the tween whenever it is asked, even once the sequence has started or
		/// when the tween is killed or already in a sequence. DOTween refuses all three cases, logs
		/// an error and returns the sequence unchanged.
		/// </summary>
		public Sequence Insert (float atPosition, Tween t)
		{
			timeline.Insert (atPosition, t);
			duration = timeline.duration;
			return this;
		}

		public Sequence Join (Tween t)
		{
			return Insert (timeline.lastInsert, t);
		}

		public Sequence AppendInterval (float interval)
		{
			timeline.duration += interval;
			duration = timeline.duration;
			return this;
		}

		public Sequence AppendCallback (TweenCallback callback)
		{
			timeline.InsertCallback (timeline.duration, TweenSettingsExtensions.Callback (callback));
			duration = timeline.duration;
			return this;
		}
	}

	public static class DOTween
	{
		public static Sequence Sequence ()
		{
			return new Sequence ();
		}

		public static Tweener To (DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new ValueTweener<float> (null, () => getter (), x => setter (x), x => endValue, TweenMath.Lerp, duration);
		}

		public static Tweener To (DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new ValueTweener<Vector3> (null, () => getter (), x => setter (x), x => endValue, TweenMath.Lerp, duration);
		}

		public static Tweener To (DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
		{
			return new ValueTweener<Vector4> (null, () => getter (), x => setter (x), x => endValue, TweenMath.Lerp, duration);
		}

		/// <summary>Moves only the alpha; the other channels are read afresh each frame.</summary>
		public static Tweener ToAlpha (DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return new ValueTweener<float> (null, () => getter ().a, a => {
				Color c = getter ();
				c.a = a;
				setter (c);
			}, x => endValue, TweenMath.Lerp, duration);
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall (float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence s = DOTween.Sequence ().AppendInterval (delay);
			s.independent = ignoreTimeScale;
			s.onComplete = TweenSettingsExtensions.Callback (callback);
			return s;
		}
	}

	public static class TweenSettingsExtensions
	{
		// A null callback stays null: nothing is called.
		internal static Action Callback (TweenCallback action)
		{
			if (action == null) return null;
			return () => action ();
		}

		public static T SetEase<T> (this T t, Ease ease) where T : Tween
		{
			t.ease = Tween.EaseFunction (ease);
			return t;
		}

		public static T SetDelay<T> (this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		/// <summary>-1 loops for ever.</summary>
		public static T SetLoops<T> (this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.incremental = loopType == LoopType.Incremental;
			return t;
		}

		public static T SetAutoKill<T> (this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		/// <summary>True makes the tween ignore Time.timeScale.</summary>
		public static T SetUpdate<T> (this T t, bool isIndependentUpdate) where T : Tween
		{
			t.independent = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = Callback (action);
			return t;
		}

		public static T OnUpdate<T> (this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = Callback (action);
			return t;
		}

		public static T OnPlay<T> (this T t, TweenCallback action) where T : Tween
		{
			t.onPlay = Callback (action);
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T> (this T t) where T : Tween
		{
			t.Resume ();
			return t;
		}

		public static T Pause<T> (this T t) where T : Tween
		{
			t.playing = false;
			return t;
		}

		public static void Restart (this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
		{
			if (changeDelayTo >= 0f) t.delay = changeDelayTo;
			t.Replay ();
			if (!includeDelay) t.delayElapsed = t.delay;
		}

		/// <summary>With complete true the tween first jumps to its end and calls OnComplete.</summary>
		public static void Kill (this Tween t, bool complete = false)
		{
			if (t.killed) return;
			if (complete && !t.Infinite && !t.complete) t.Goto (t.FullDuration);
			t.KillNow ();
		}

		public static bool IsActive (this Tween t)
		{
			return !t.killed;
		}

		public static bool IsPlaying (this Tween t)
		{
			return t.playing && !t.complete && !t.killed;
		}

		public static bool IsComplete (this Tween t)
		{
			return t.complete;
		}
	}

	/// <summary>The DO... shortcuts on transforms; each tween has the transform as its target.</summary>
	public static class ShortcutExtensions
	{
		static float Snap (float f, bool snapping)
		{
			return snapping ? (float)Math.Round (f) : f;
		}

		static Vector3 Snap (Vector3 v, bool snapping)
		{
			return snapping ? new Vector3 (Snap (v.x, true), Snap (v.y, true), Snap (v.z, true)) : v;
		}

		static Tweener Move (Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
		{
			return new ValueTweener<Vector3> (target, getter, v => setter (Snap (v, snapping)), x => endValue, TweenMath.Lerp, duration);
		}

		static Tweener MoveAxis (Transform target, Func<Vector3, float> getter, Func<Vector3, float, Vector3> setter, float endValue, float duration, bool snapping)
		{
			return new ValueTweener<float> (target, () => getter (target.localPosition), f => target.localPosition = setter (target.localPosition, Snap (f, snapping)), x => endValue, TweenMath.Lerp, duration);
		}

		// Fast turns the short way round; FastBeyond360 turns the whole difference of the angles.
		static float EndAngle (float start, float end, RotateMode mode)
		{
			if (mode == RotateMode.FastBeyond360) return end;
			float delta = (end - start) % 360f;
			if (delta > 180f) delta -= 360f;
			else if (delta < -180f) delta += 360f;
			return start + delta;
		}

		static Tweener Rotate (Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			return new ValueTweener<Vector3> (target, () => getter ().eulerAngles, v => setter (Quaternion.Euler (v)),
				start => new Vector3 (EndAngle (start.x, endValue.x, mode), EndAngle (start.y, endValue.y, mode), EndAngle (start.z, endValue.z, mode)),
				TweenMath.Lerp, duration);
		}

		public static Tweener DOMove (this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Move (target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove (this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Move (target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX (this Transform target, float endValue, float duration, bool snapping = false)
		{
			return MoveAxis (target, p => p.x, (p, f) => new Vector3 (f, p.y, p.z), endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY (this Transform target, float endValue, float duration, bool snapping = false)
		{
			return MoveAxis (target, p => p.y, (p, f) => new Vector3 (p.x, f, p.z), endValue, duration, snapping);
		}

		public static Tweener DORotate (this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate (target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate (this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate (target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
		}

		public static Tweener DORotateQuaternion (this Transform target, Quaternion endValue, float duration)
		{
			return new ValueTweener<Quaternion> (target, () => target.rotation, q => target.rotation = q, x => endValue, Quaternion.Slerp, duration);
		}

		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration)
		{
			return Move (target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static Tweener DOScale (this Transform target, float endValue, float duration)
		{
			return DOScale (target, new Vector3 (endValue, endValue, endValue), duration);
		}

		/// <summary>Kills the tweens on their own whose target is this component; returns how many.</summary>
		public static int DOKill (this Component target, bool complete = false)
		{
			int killed = 0;
			foreach (ABSSequentiable t in TweenRunner.All ()) {
				if (t.killed || t.sequenced || !(t is Tween) || !ReferenceEquals (t.target, target)) continue;
				((Tween)t).Kill (complete);
				killed++;
			}
			return killed;
		}
	}
}
