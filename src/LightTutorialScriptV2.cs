/*
 * Shows a tutorial popup, either on demand or when its PlayerPrefs key still reads 0. Debug builds
 * also get an on-screen button, shown while the common menu is open, that closes the menu and
 * opens the tutorial.
 */
using UnityEngine;
using Evmelio.Common;

public class LightTutorialScriptV2 : MonoBehaviour {
	public GameObject tutorialPopup;
	public string middlePath;
	public string keyString;
	public int inActiveCode;
	public int activeCode;
	private CommonMenuManager commonMenuManager;

	// Use this for initialization
	void Start () {
		// With no CommonMenu in the scene, the debug button never appears.
		if (GameObject.Find ("CommonMenu")) {
			commonMenuManager = GameObject.Find ("CommonMenu").GetComponent<CommonMenuManager> ();
		} else {
			Debug.Log("CommonMenu null");
		}
	}

	void OnGUI(){
		if (Debug.isDebugBuild) {
			if (commonMenuManager == null) {
				return;
			}
			if (
				commonMenuManager.menuManger.IsShowing &&
				GUI.Button(
					new Rect(0, 200, 100, 50),
					"Show Tutorial")) {
				commonMenuManager.menuManger.Toggle ();
				ShowTutorial ();
			}
		}
	}

	public void CheckIfTutorialIsActive(){
		// An unset key reads as 0, so the tutorial shows until the key is set to something else.
		if (PlayerPrefs.GetInt (keyString, 0) == 0) {
			ShowTutorial ();
		}
	}

	public void ShowTutorial(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		GameObject obj = (GameObject)Instantiate(tutorialPopup);
		LightTutorial lobj = obj.GetComponent<LightTutorial> ();
		// Passes the path and key on to the new popup.
		lobj.middlePath = middlePath;
		lobj.KeyString = keyString;
	}

}
