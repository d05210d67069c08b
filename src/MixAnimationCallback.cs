/*
 * Animation-event handlers for the mix animation. Each motionEnd advances the Animator's "index"
 * integer, lastMotionEnd moves on to the mix result, and while enabled the object is UICamera's
 * fall-through target.
 */
using UnityEngine;
using Evmelio.Tutorial;

public class MixAnimationCallback : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnEnable()
	{
		UICamera.fallThrough = this.gameObject;
	}
	
	public void OnDisable()
	{
		UICamera.fallThrough = null;
	}

	public void motionEnd()
	{
		Animator anim = GetComponent<Animator>();
		int index = anim.GetInteger("index");
		// Pre-increment stores the next value, e.g. index 1 becomes 2.
		anim.SetInteger("index", ++index);
	}

	public void lastMotionEnd()
	{
		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// When a tutorial mix result response exists, the tutorial manager loads the result;
		// otherwise DockMixResult is loaded.
		if (TutorialNewManager.MixResultResponse != null)
		{
			TutorialNewManager.LoadMixResultManager();
		}
		else
		{
			LoadTargetControl.LoadTarget("unity:DockMixResult", false, true, false);
		}
	}

	public void playSE()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_UPGRADE_UNIT.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
	}

	private void finalize()
	{
	}

}
