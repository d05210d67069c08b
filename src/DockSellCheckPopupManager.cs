/*
 * A popup that shows itself in Start through Toggle, which alternates the start and close animator
 * triggers; removeMenu moves it off-screen, destroys the message panel and reloads the current
 * scene.
 */
using UnityEngine;
using Evmelio.Common;

public class DockSellCheckPopupManager : MonoBehaviour {
	
	private bool isShowing = false;
	public Animator animator;
	
	private void Start() {
		Toggle();
	}
	
	
	public void removeMenu() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Moving the popup to x 1000 takes it off-screen before the scene reloads.
		this.gameObject.transform.localPosition = new Vector3(1000,0,0);
		Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
		
		string url;
		url = "unity:";
		url += Application.loadedLevelName;
		LoadTargetControl.LoadTarget(url,false,true, true);
	}
	
	public void Toggle() {
		if(!isShowing) {
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		} else {
			animator.SetTrigger("close");
			isShowing = false;
		}
	}
	
}
