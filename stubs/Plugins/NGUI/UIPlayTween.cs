// Stands in for NGUI: plays the tweens of its object together and runs onFinished once all of them have finished.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate> ();

	int mActive;

	/// <summary>Plays the object's tweens forward or in reverse, each from its start.</summary>
	public void Play (bool forward)
	{
		UITweener[] tweens = GetComponents<UITweener> ();
		mActive = tweens.Length;
		if (mActive == 0) {
			EventDelegate.Execute (onFinished);
			return;
		}
		foreach (UITweener tw in tweens) {
			EventDelegate.Add (tw.onFinished, OnTweenFinished);
			tw.Play (forward);
			tw.ResetToBeginning ();
		}
	}

	void OnTweenFinished ()
	{
		EventDelegate.Remove (UITweener.current.onFinished, OnTweenFinished);
		if (--mActive == 0) EventDelegate.Execute (onFinished);
	}
}
