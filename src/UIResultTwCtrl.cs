/*
 * Plays groups of UI tweeners set in the inspector. The open group starts with no delay on Start,
 * and the open, close and loop groups can each be replayed later through a public method that
 * skips an empty group.
 */
using UnityEngine;

public class UIResultTwCtrl : MonoBehaviour {
	public UITweener[] open;
	public UITweener[] close;
	public UITweener[] loop;

	//-------------------------------------------------------------
	// Use this for initialization
	//-------------------------------------------------------------
	void Start () {
		TweenPlay( ref open, 0.0f );
	}

	//-------------------------------------------------------------
	// Update is called once per frame
	//-------------------------------------------------------------
	void Update () {
	}

	/// <summary>
	/// Overwrites each tweener's delay before playing it forward.
	/// </summary>
	public void TweenPlay( ref UITweener[] tweeners, float _delay ) {
		foreach( UITweener tw in tweeners ) {
			tw.delay = _delay;
			tw.Play( true );
		}
	}

	public void TweenPlayClose( float _delay = 0.0f ) {
		if( close.Length > 0 )
			TweenPlay( ref close, _delay );
	}
	public void TweenPlayOpen( float _delay = 0.0f ) {
		if( open.Length > 0 )
			TweenPlay( ref open, _delay );
	}
	public void TweenPlayLoop() {
		if( loop.Length > 0 )
			TweenPlay( ref loop, 0.0f );
	}
}
