/*
 * Base class for popups that open and close through animator triggers while tracking whether they
 * are showing and whether an animation is running. Outside the Login scene, Show closes every
 * other showing popup, so only one stays open at a time. In the listed scenes, Show also creates
 * an upper bar from a prefab if none exists. In Dock scenes, Close destroys that upper bar. Both
 * Show and Close ask BackButtonController to recheck back-button validity. isPlayingAnim is set
 * when an animation starts and is cleared only by OnOpenAnimationFinished or
 * OnCloseAnimationFinished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Holoville.HOTween;

public abstract class AbstractPopup : MonoBehaviour {
	public delegate void OnClosed();
	/// <summary>
	/// Raised at the end of every Close call, including calls made when the popup was already
	/// hidden.
	/// </summary>
	public event OnClosed onClosed;

	public System.Action AfterCloseAnimCallBack;

	public UILabel title;
	public UIWidget background;
	protected Animator animator;
	protected bool isPlayingAnim = false;
	protected bool isShowing = false;
	protected bool upperBarActive = false;
	public bool IsShowing {
		get { return isShowing; }
	}
	public bool IsPlayingAnim {
		get { return isPlayingAnim; }
	}

	protected virtual void Awake () {
		// May be null, and then Show and Close call the finish handlers at once instead of setting
		// a trigger.
		animator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Scans every active AbstractPopup and returns true as soon as any one is mid-animation.
	/// </summary>
	public static bool CheckIfPopupIsPlayingAnim() {
		var array = FindObjectsOfType<AbstractPopup>();
		foreach(var p in array) {
			if(p.IsPlayingAnim) return true;
		}
		return false;
	}
		
	public void Toggle() {
		if (isShowing) {
			Close();
		} else {
			Show();
		}
	}

	public virtual void Show() {
		WebViewController.SetVisibliltyWebView (false);
		string option_show_animation = PlayerPrefs.GetString ("option_show_animation");

		if(!string.Equals(Application.loadedLevelName, "Login")) {
			var array = FindObjectsOfType<AbstractPopup>();
			foreach(var p in array) {
				// Only other popups that are showing are closed, so each closed popup raises its
				// own onClosed.
				if(!p.Equals(this) && p.isShowing) {
					p.Close();
				}
			}
		}

		// Guard so a second Show on an already showing popup does not fire the open trigger again.
		if (!isShowing) {
			isShowing = true;
			isPlayingAnim = true;
			transform.position = new Vector3(0.0f, 0.0f, 0.0f);
			if (animator) {
				animator.SetTrigger("open");
			} else {
				OnOpenAnimationFinished ();
			}
		}

		GameObject slot = GameObject.Find ("UpperBarRoot");
		// An upper bar made by Instantiate carries the "(Clone)" suffix, so both names are tried.
		if (slot == null) slot = GameObject.Find ("UpperBarRoot(Clone)");
		string currentSceneName = SceneManager.GetActiveScene().name;
		if (	Application.loadedLevelName.StartsWith("Dock") ||
				currentSceneName.Equals ("MSList") ||
				currentSceneName.Equals ("MSAwakeList") ||
				currentSceneName.Equals ("TermsOfService") ||
				currentSceneName.Equals ("Migration") ||
				currentSceneName.Equals("Constraint") ||
				currentSceneName.Equals("Help") ||
				currentSceneName.Equals("StartBonus_ugui") ||
				currentSceneName.Equals("AwakeResult")
		  ) 
		{		
			// A new upper bar is created only when neither name was found, and its NoticeMessage
			// child is switched on.
			if (slot == null)
			{
				GameObject newPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Common/UpperBarRoot"));
				newPrefab.transform.Find("NoticeMessage").gameObject.SetActive(true);
			}
		}
		BackButtonController.Instance.CheckIfBackButtonIsVaild ();
	}

	public virtual void Close() {
		// This runs even when the popup is not showing.
		if (Application.loadedLevelName.StartsWith("Dock")) 
		{
			// Kill GameObject.
			GameObject top_slot = GameObject.Find("UpperBarRoot(Clone)");
			NGUITools.Destroy( top_slot );
		}

		if (isShowing) {
			isShowing = false;
			isPlayingAnim = true;
			if (animator) {
				animator.SetTrigger ("close");
			} else {
				OnCloseAnimationFinished ();
			}
		}
		BackButtonController.Instance.CheckIfBackButtonIsVaild ();

		// Fired whether or not this call actually hid the popup.
		if (onClosed != null) {
			onClosed();
		}
	}

	public abstract void OnPressedCloseButton();

	/// <summary>
	/// Starts the title 300 units left and the background 250 units down and transparent. After a
	/// 0.2 s interval, the title moves to (1,1,1) over 0.4 s, the background slides to the origin
	/// over 0.6 s and fades in over 0.4 s. The sequence is returned without being played.
	/// </summary>
	protected virtual Sequence GetShowMotion() {
		title.transform.localPosition = new Vector3(-300.0f, 0.0f);
		background.transform.localPosition = new Vector3(0.0f, -250.0f);
		background.alpha = 0.0f;
		
		Sequence seq = new Sequence ();
		
		float delay = 0.2f;
		seq.AppendInterval(delay);
		seq.Insert(delay, HOTween.To(title.transform, 0.4f, "localPosition", Vector3.one));
		seq.Insert(delay, HOTween.To(background.transform, 0.6f, "localPosition", Vector3.zero, false, EaseType.EaseOutSine, 0.0f));
		seq.Insert(delay, HOTween.To(background, 0.4f, "alpha", 1, false, EaseType.Linear, 0.0f));
		
		return seq;
	}
	
	/// <summary>
	/// All three tweens start together and last 0.2 s, moving the title left, sliding the
	/// background down and fading it out.
	/// </summary>
	protected virtual Sequence GetCloseMotion () {
		Sequence seq = new Sequence ();
		
		seq.Insert (0.0f, HOTween.To(title.transform, 0.2f, "localPosition", new Vector3(-200.0f, 0.0f)));
		seq.Insert (0.0f, HOTween.To(background.transform, 0.2f, "localPosition", new Vector3(0.0f, -250.0f), false, EaseType.EaseInSine, 0.0f));
		seq.Insert (0.0f, HOTween.To(background, 0.2f, "alpha", 0, false, EaseType.Linear, 0.0f));
		
		return seq;
	}
	
	public virtual void OnOpenAnimationFinished () {
		isPlayingAnim = false;
	}
	
	public virtual void OnCloseAnimationFinished() {
		isPlayingAnim = false;
		bool isExistPopup = false;
		var array = FindObjectsOfType<AbstractPopup>();
		foreach(var p in array) {
			if(p.isShowing) isExistPopup = true;
		}
	}
}
