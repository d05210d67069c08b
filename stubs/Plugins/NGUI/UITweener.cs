// Stands in for NGUI: the base of the tweens; each frame it moves its factor from 0 to 1 over its duration and fires onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>The tween whose onFinished list is running.</summary>
	public static UITweener current;

	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate> ();

	bool mStarted;
	float mStartTime;
	float mFactor;
	bool mForward = true;

	/// <summary>Where the tween is, from 0 (from) to 1 (to).</summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01 (value); }
	}

	public Direction direction { get { return mForward ? Direction.Forward : Direction.Reverse; } }

	float amountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * (mForward ? 1f : -1f); } }

	protected virtual void Start ()
	{
		Update ();
	}

	protected void Update ()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? RealTime.time : Time.time;
		if (!mStarted) {
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor (mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil (-mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) {
				mFactor = 1f - (mFactor - Mathf.Floor (mFactor));
				mForward = false;
			} else if (mFactor < 0f) {
				mFactor = -mFactor;
				mFactor -= Mathf.Floor (mFactor);
				mForward = true;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f)) {
			mFactor = Mathf.Clamp01 (mFactor);
			Sample (mFactor, true);
			enabled = false;
			UITweener outer = current;
			current = this;
			try {
				EventDelegate.Execute (onFinished);
			} finally {
				current = outer;
			}
		} else {
			Sample (mFactor, false);
		}
	}

	void Sample (float factor, bool isFinished)
	{
		OnUpdate (Mathf.Clamp01 (factor), isFinished);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	/// <summary>
	/// Plays forward (towards 'to') or in reverse (towards 'from') from where the tween is; a tween that had
	/// stopped starts a new run, its delay counting again.
	/// </summary>
	public void Play (bool forward = true)
	{
		mForward = forward;
		if (!enabled) {
			enabled = true;
			mStarted = false;
		}
		Update ();
	}

	public void PlayForward () { Play (true); }

	public void PlayReverse () { Play (false); }

	/// <summary>Goes back to the start of the current direction; the delay counts again.</summary>
	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample (mFactor, false);
	}

	public void SetOnFinished (EventDelegate del)
	{
		onFinished.Clear ();
		onFinished.Add (del);
	}

	public void AddOnFinished (EventDelegate.Callback del)
	{
		EventDelegate.Add (onFinished, del);
	}

	public void RemoveOnFinished (EventDelegate del)
	{
		if (onFinished != null) onFinished.Remove (del);
	}

	/// <summary>Starts a tween of type T on the object (added if missing) from its present value, over that many seconds.</summary>
	public static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T> ();
		if (comp == null) comp = go.AddComponent<T> ();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
