/*
 * Shows a result popup that opens on Start. Closing it destroys the popup and reloads the current
 * scene through LoadTargetControl, using a "unity:" prefix before the scene name.
 */
using UnityEngine;
using Evmelio.Common;
public class DockSellCheckPopupManagerV2 : MonoBehaviour
{
	bool isShowing = false;

	public Animator animator;

	[SerializeField]
	GameObject popupObject;

	public UILabel checkTextLabel;

	void Start()
	{
		Toggle();
	}

	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);

		popupObject.transform.localPosition = new Vector3(1000f,0f,0f);
		Destroy(gameObject);
		// The scene is reloaded after Destroy is queued, so the whole screen is rebuilt from
		// scratch.
		string target = "unity:";
		target += Application.loadedLevelName;
		LoadTargetControl.LoadTarget(target);
	}

	public void Toggle()
	{
		if(isShowing == false)
		{
			popupObject.transform.localPosition = new Vector3(0f,0f,0f);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}
}
