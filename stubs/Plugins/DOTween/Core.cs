// Stands in for DOTween's core: the timeline that moves tweens and sequences on the host's frames (HOTween's stand-in runs on it too).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T> ();

	public delegate void DOSetter<in T> (T pNewValue);

	/// <summary>
	/// One tween or sequence. It waits its delay, then plays its loops of duration seconds;
	/// Render sets the values for a time within a loop. A tween put into a sequence is moved by
	/// that sequence instead of by the frames.
	/// </summary>
	public abstract class ABSSequentiable
	{
		internal object target;
		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal bool incremental;
		internal Func<float, float> ease;
		internal bool autoKill = true;
		internal bool playing;
		internal bool complete;
		internal bool killed;
		internal bool independent;
		internal bool sequenced;
		internal bool begun;
		internal float delayElapsed;
		internal float elapsed;
		internal int completedLoops;
		internal Action onPlay;
		internal Action onStart;
		internal Action onUpdate;
		internal Action onStepComplete;
		internal Action onComplete;

		internal bool Infinite { get { return loops < 0; } }

		internal float FullDuration { get { return duration * Math.Max (loops, 1); } }

		/// <summary>Sets the values for a time within loop number loop.</summary>
		internal abstract void Render (float local, int loop);

		/// <summary>Puts back the values that the tween started from, if it has started.</summary>
		internal virtual void RenderStart ()
		{
		}

		/// <summary>Back to the start, for a restart or the next loop of a sequence.</summary>
		internal virtual void Rewind ()
		{
			elapsed = 0f;
			complete = false;
			completedLoops = 0;
			begun = false;
		}

		/// <summary>The eased part of the loop done, plus the loops done when each loop adds on.</summary>
		internal float Progress (float local, int loop)
		{
			float t = duration > 0f ? local / duration : 1f;
			float e = ease != null ? ease (t) : t;
			return incremental ? loop + e : e;
		}

		// A frame's time for a tween on its own.
		internal void Advance (float dt)
		{
			if (killed || !playing || complete) return;
			if (delayElapsed < delay) {
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
			}
			if (!begun && onPlay != null) onPlay ();
			elapsed += dt;
			Goto (elapsed);
		}

		/// <summary>Renders the time since the delay ended and calls the callbacks that it reaches.</summary>
		internal void Goto (float time)
		{
			if (!begun) {
				begun = true;
				if (onStart != null) onStart ();
			}
			bool done = !Infinite && time >= FullDuration;
			int loop;
			float local;
			if (done) {
				loop = Math.Max (loops, 1) - 1;
				local = duration;
			} else if (duration <= 0f) {
				loop = 0;
				local = 0f;
			} else {
				loop = (int)(time / duration);
				local = time - loop * duration;
			}
			while (completedLoops < loop) {
				completedLoops++;
				if (onStepComplete != null) onStepComplete ();
			}
			Render (local, loop);
			if (onUpdate != null) onUpdate ();
			if (!done) return;
			completedLoops = Math.Max (loops, 1);
			complete = true;
			playing = false;
			if (onStepComplete != null) onStepComplete ();
			if (onComplete != null) onComplete ();
			if (autoKill && !sequenced) KillNow ();
		}

		internal void Resume ()
		{
			if (killed || complete || playing) return;
			playing = true;
			TweenRunner.Wake ();
			if (begun && onPlay != null) onPlay ();
		}

		internal void Replay ()
		{
			Rewind ();
			delayElapsed = 0f;
			if (killed) return;
			playing = true;
			TweenRunner.Wake ();
		}

		internal virtual void KillNow ()
		{
			killed = true;
			playing = false;
		}

		internal IEnumerator WaitUntilDone ()
		{
			while (!complete && !killed) yield return null;
		}
	}

	/// <summary>
	/// What a sequence holds: its tweens and callbacks, each at a time on the sequence's line.
	/// </summary>
	internal class Timeline
	{
		class Entry
		{
			public float start;
			public ABSSequentiable tween;
			public Action callback;
		}

		readonly List<Entry> entries = new List<Entry> ();
		internal float duration;
		internal float lastInsert;
		float lastLocal = -1f;
		int lastLoop;

		internal void Insert (float at, ABSSequentiable t)
		{
			t.sequenced = true;
			t.playing = false;
			if (t.Infinite) t.loops = 1;
			at += t.delay;
			t.delay = 0f;
			lastInsert = at;
			entries.Add (new Entry { start = at, tween = t });
			duration = Math.Max (duration, at + t.FullDuration);
		}

		internal void InsertCallback (float at, Action callback)
		{
			entries.Add (new Entry { start = at, callback = callback });
			duration = Math.Max (duration, at);
		}

		internal void Render (float local, int loop)
		{
			if (loop != lastLoop) {
				RewindTweens ();
				lastLoop = loop;
			}
			foreach (Entry e in entries.ToArray ()) {
				if (e.tween == null) {
					if (e.callback != null && e.start > lastLocal && e.start <= local) e.callback ();
				} else if (local >= e.start && !e.tween.complete && !e.tween.killed) {
					e.tween.Goto (local - e.start);
				}
			}
			lastLocal = local;
		}

		internal void Rewind ()
		{
			RewindTweens ();
			lastLoop = 0;
		}

		void RewindTweens ()
		{
			for (int i = entries.Count - 1; i >= 0; i--) {
				ABSSequentiable t = entries [i].tween;
				if (t == null || !t.begun) continue;
				t.RenderStart ();
				t.Rewind ();
			}
			lastLocal = -1f;
		}

		internal void Kill ()
		{
			foreach (Entry e in entries) if (e.tween != null) e.tween.KillNow ();
		}
	}

	/// <summary>
	/// The hidden object whose Update moves every tween on its own. While a tween that ends
	/// is playing, it keeps a coroutine waiting, so the host does not count itself idle.
	/// </summary>
	internal class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance;
		static readonly List<ABSSequentiable> tweens = new List<ABSSequentiable> ();
		bool holding;

		internal static void Add (ABSSequentiable t)
		{
			if (instance == null) {
				tweens.Clear ();
				var go = new GameObject ("[DOTween]");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<TweenRunner> ();
			}
			tweens.Add (t);
			instance.Hold ();
		}

		internal static void Wake ()
		{
			if (instance != null) instance.Hold ();
		}

		internal static IEnumerable<ABSSequentiable> All ()
		{
			return tweens.ToArray ();
		}

		void Hold ()
		{
			if (!holding) StartCoroutine (HoldWhilePlaying ());
		}

		static bool Waiting ()
		{
			return tweens.Exists (t => t.playing && !t.killed && !t.sequenced && !t.complete && !t.Infinite);
		}

		IEnumerator HoldWhilePlaying ()
		{
			holding = true;
			while (Waiting ()) yield return null;
			holding = false;
		}

		void Update ()
		{
			foreach (ABSSequentiable t in tweens.ToArray ()) {
				if (t.sequenced) continue;
				try {
					t.Advance (t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
				} catch (Exception e) {
					// A tween whose target or callback fails is logged and killed; the others go on.
					Debug.LogException (e);
					t.KillNow ();
				}
			}
			tweens.RemoveAll (t => t.killed || t.sequenced);
		}
	}

	/// <summary>Interpolation by components, t not clamped, so eases that overshoot carry on past the end.</summary>
	internal static class TweenMath
	{
		internal static float Lerp (float a, float b, float t) { return a + (b - a) * t; }

		internal static Vector2 Lerp (Vector2 a, Vector2 b, float t) { return new Vector2 (Lerp (a.x, b.x, t), Lerp (a.y, b.y, t)); }

		internal static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return new Vector3 (Lerp (a.x, b.x, t), Lerp (a.y, b.y, t), Lerp (a.z, b.z, t)); }

		internal static Vector4 Lerp (Vector4 a, Vector4 b, float t) { return new Vector4 (Lerp (a.x, b.x, t), Lerp (a.y, b.y, t), Lerp (a.z, b.z, t), Lerp (a.w, b.w, t)); }

		internal static Color Lerp (Color a, Color b, float t) { return new Color (Lerp (a.r, b.r, t), Lerp (a.g, b.g, t), Lerp (a.b, b.b, t), Lerp (a.a, b.a, t)); }
	}

	internal static class Easing
	{
		static float Pow (float f, float p) { return (float)Math.Pow (f, p); }

		internal static float InSine (float t) { return 1f - (float)Math.Cos (t * Math.PI / 2); }

		internal static float OutSine (float t) { return (float)Math.Sin (t * Math.PI / 2); }

		internal static float InOutSine (float t) { return -((float)Math.Cos (Math.PI * t) - 1f) / 2f; }

		internal static float InQuad (float t) { return t * t; }

		internal static float OutQuad (float t) { return 1f - (1f - t) * (1f - t); }

		internal static float InOutQuad (float t) { return t < 0.5f ? 2f * t * t : 1f - Pow (-2f * t + 2f, 2f) / 2f; }

		internal static float OutCubic (float t) { return 1f - Pow (1f - t, 3f); }

		internal static float InOutCubic (float t) { return t < 0.5f ? 4f * t * t * t : 1f - Pow (-2f * t + 2f, 3f) / 2f; }

		internal static float OutQuart (float t) { return 1f - Pow (1f - t, 4f); }

		internal static float OutQuint (float t) { return 1f - Pow (1f - t, 5f); }

		internal static float InOutQuint (float t) { return t < 0.5f ? 16f * Pow (t, 5f) : 1f - Pow (-2f * t + 2f, 5f) / 2f; }

		internal static float InExpo (float t) { return t <= 0f ? 0f : Pow (2f, 10f * t - 10f); }

		internal static float OutExpo (float t) { return t >= 1f ? 1f : 1f - Pow (2f, -10f * t); }

		internal static float InCirc (float t) { return 1f - (float)Math.Sqrt (1f - t * t); }

		internal static float OutCirc (float t) { return (float)Math.Sqrt (1f - (t - 1f) * (t - 1f)); }

		internal static float OutBack (float t)
		{
			const float c1 = 1.70158f;
			return 1f + (c1 + 1f) * Pow (t - 1f, 3f) + c1 * (t - 1f) * (t - 1f);
		}

		internal static float OutBounce (float t)
		{
			const float n = 7.5625f;
			const float d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}

		internal static float InBounce (float t) { return 1f - OutBounce (1f - t); }
	}
}
