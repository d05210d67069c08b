/*
 * Confirmation popup whose confirm button only closes it. Start plays a button sound and opens it.
 * Confirm and removeMenu both play the same sound and destroy the object.
 */
using System;
using Evmelio.Common;
using UnityEngine;

public class DockMissionAutoSetCheckPopupV2 : MonoBehaviour
{
	private bool isShowing;

	public Animator animator;

	private void Start()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		this.Toggle();
	}

	public void Toggle()
	{
		if (!this.isShowing)
		{
			// Opening places the object at x 2000 relative to its parent before firing "start".
			// Closing only fires "close".
			base.gameObject.transform.localPosition = new Vector3(2000f, 0f, 0f);
			this.animator.SetTrigger("start");
			this.isShowing = true;
		}
		else
		{
			this.animator.SetTrigger("close");
			this.isShowing = false;
		}
	}

	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnPressedDesitionBtn()
	{
		this.removeMenu();
	}
}
