using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DigiButton : MonoBehaviour {
	public UIPanel downPanel;	// The down UIPanel
	public UIPanel upPanel;		// The up UIPanel
	public UIAnchor myAnchor;	// UIAnchor
	public bool requireReactivate = false;	// click > !!blocking!! > animation ended > reactivated
	
	// Assign these when you instantiate the button (optional, less hassle when dynamically instantiating buttons)
	public GameObject OnClickTarget;
	public string functionName;
	
// PRIVATE
	private UISprite[] sprites;
	private bool delayPress;
	
	public void Start() {
		sprites = GetComponentsInChildren<UISprite>();
		// Runs with a 1 s tween, so the initial colour fades in rather than snapping.
		ChangeColor (sColor, 1);
		
		if(myAnchor==null) { 
			Debug.LogWarning("A DigiButton ("+ name +") is missing its anchor."); 
		} else {
			StartCoroutine(AdjustToMatchAspect());
		}
	}
	
	public void Press() {
		// used by UIbutton
		ButtonDown();
	}
	
	/// <summary>
	/// The collider stays disabled until ButtonReset completes, which blocks repeat clicks during
	/// the animation.
	/// </summary>
	public void Click() {
		// used by both UIbutton and UIEventListener
		
		GetComponent<Collider>().enabled = false;
		// With requireReactivate set, nothing re-enables the collider here; Reactivate must be
		// called afterwards.
		if(!requireReactivate) {
			// Click is false, reactivating quietly... WAIT for initial animation to end, 6x0.05 seconds
			ButtonRelease();
		} else {
			// Click is true, DO NOT reactivate until the animation is done AND AFTER the OnClickTarget is called.
			WaitForReactivation(); 
		}
		
		// If assigned, call function with given name
		if(OnClickTarget != null && functionName != null) {
			// The message is sent right after the animation starts, not when it ends.
			OnClickTarget.SendMessage(functionName); 
		}
	}
	
	public float fade = 0.05f;
	private Tweener haltableTweener;
	
	void ButtonDown() {
		downPanel.enabled = true;	
		HOTween.To(upPanel, fade, new TweenParms().Prop("alpha", 0.0f));
		haltableTweener = HOTween.To(downPanel, fade/2f, new TweenParms().Prop("alpha", 1.0f));
	}
	
	void ButtonRelease() {
		// Comes from down state, quickly changes to down state, then fades up
		downPanel.enabled = true;
		
		// Runs two sequences in parallel that mirror each other: downPanel blinks bright while
		// upPanel blinks out. With fade 0.05 the main sequence lasts about 1 + 0.05 + 0.075 +
		// 0.033 + 0.075 + 0.033 ≈ 1.27 s before ButtonReset runs.
		Sequence mainSeq = new Sequence(new SequenceParms().OnComplete(ButtonReset));
		Sequence doubleSeq = new Sequence();
		mainSeq.AppendInterval(1);
		mainSeq.Append(HOTween.To(downPanel, fade, "alpha",1f));
		mainSeq.Append(HOTween.To(downPanel, fade*1.5f, "alpha",0.3f));
		mainSeq.AppendInterval(0);
		mainSeq.Append(HOTween.To(downPanel, fade/1.5f, "alpha",1f));
		mainSeq.Append(HOTween.To(downPanel, fade*1.5f, "alpha",0.3f));
		mainSeq.Append(HOTween.To(downPanel, fade/1.5f, "alpha",1f));
		
		doubleSeq.AppendInterval(1);
		doubleSeq.Append(HOTween.To(upPanel, fade, "alpha",0f));
		doubleSeq.Append(HOTween.To(upPanel, fade*1.5f, "alpha",1f));
		doubleSeq.AppendInterval(0);
		doubleSeq.Append(HOTween.To(upPanel, fade/1.5f, "alpha",0f));
		doubleSeq.Append(HOTween.To(upPanel, fade*1.5f, "alpha",1f));
		doubleSeq.Append(HOTween.To(upPanel, fade/1.5f, "alpha",0f));
		
		mainSeq.Play();
		doubleSeq.Play();
	}
	
	public void ButtonReset() {
		upPanel.enabled = true; // reenable upPanel
		HOTween.To(upPanel, fade/2f, new TweenParms().Prop("alpha", 1.0f));	// Fade up upPanel slightly faster
		HOTween.To(downPanel, fade*2f, new TweenParms().Prop("alpha",0.0f)	// Fade out downPanel
			.OnComplete(delegate(TweenEvent x){ 
				// Disables downPanel only if its fade really reached 0, then re-enables input.
				if(downPanel.alpha == 0f) { downPanel.enabled = false; } GetComponent<Collider>().enabled = true;  }));
	}
	
	/// <summary>
	/// Hides upPanel, so the button shows no up state until Reactivate.
	/// </summary>
	void WaitForReactivation() {
		// Stop click from forcing the button down, then fade downPanel to 0 alpha.
		upPanel.enabled = false;
		GetComponent<Collider>().enabled = false;
		haltableTweener = HOTween.To(downPanel, fade, new TweenParms().Prop("alpha", 0.0f));
	}
	
	public void Reactivate() {
		ButtonReset();
	}
	
	public Color sColor = new Color(52/255f,118/255f,238/255f);
	public float brightness = 1.7f;
	public void ChangeColor(Color newColor, float time) {
		// HOTWEEN
		foreach(UISprite dSprite in sprites) {
			// Sprites whose names start with "Button" get the colour multiplied by brightness.
			// With the default 1.7, a channel of 0.5 becomes 0.85.
			if(dSprite.name.StartsWith("Button", StringComparison.Ordinal)) {
				HOTween.To(dSprite, time, "color", newColor*brightness);
			} else {
				HOTween.To(dSprite, time, "color", newColor);
			}
		}
	}
	
	IEnumerator AdjustToMatchAspect() {
		// Waits 0.2 s before reading Camera.main.aspect and the anchor side.
		yield return new WaitForSeconds(0.2f);
		// Applies only to aspects from 0.75 up to but not including 1. At aspect 0.75, wide = 0.75
		// / 0.5625 × 1.2 = 1.6.
		if(Camera.main.aspect>=3f/4f && Camera.main.aspect<1f) {
			float wide = Camera.main.aspect/(9f/16f) *1.2f;
			
			UIAnchor.Side mySide = myAnchor.side;
			
			// First set constraints
			if(mySide!=UIAnchor.Side.Bottom) { yield break; }
			
			BoxCollider collider = GetComponent<BoxCollider>();
			foreach(UISprite dSprite in sprites) {
				if(dSprite.name.Contains("UpFill")) {
					dSprite.enabled = true;
				} else if(dSprite.name.Contains("Frame")) {
					Vector3 deltaPos = dSprite.transform.localPosition*wide;
					// The collider is widened once, using the first Frame sprite found; it is then
					// nulled so later frames leave it alone.
					if(collider!=null) { 
						collider.size += new Vector3(Mathf.Abs((deltaPos-dSprite.transform.localPosition).x)+dSprite.width,0f,0f);
						collider = null;
					}
					dSprite.transform.localPosition = deltaPos;
				}
			}
			
		}
	}
}
