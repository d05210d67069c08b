/*
 * Popup asking the player to confirm disbanding a team. Start plays a sound, opens the popup and
 * writes the question. Confirm only destroys the popup, exactly as removeMenu does.
 */
using System;
using Evmelio.Common;
using UnityEngine;

public class DockMissionDismissCheckPopupV2 : MonoBehaviour
{
	private bool isShowing;

	public Animator animator;

	[SerializeField]
	private UILabel checkTextLabel;

	private void Start()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		this.Toggle();
		// The team number is fixed at 1 here.
		int teamNumber = 1;
		// [00FFFF] and [-] are NGUI color tags, so only the team name is drawn in cyan.
		this.checkTextLabel.text = "[00FFFF]部隊" + teamNumber + " [-]を解散します。\nよろしいですか？";
	}

	public void Toggle()
	{
		if (!this.isShowing)
		{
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
