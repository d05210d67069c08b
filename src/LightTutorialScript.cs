/*
 * Shows the tutorial popup on Start unless PlayerPrefs holds a non-zero value under keyString. It
 * passes middlePath and keyString to the spawned LightTutorial. In debug builds, a button drawn
 * while the common menu is showing closes the menu and opens the tutorial again.
 */
using UnityEngine;
using Evmelio.Common;

public class LightTutorialScript : MonoBehaviour
{

	public GameObject tutorialPopup;
	public string middlePath;
	public string keyString;
    public int inActiveCode;
    public int activeCode;


	void Start ()
	{
		CheckIfTutorialIsActive();
	}

	void OnGUI()
	{
		if (Debug.isDebugBuild) {
			if (GameObject.Find ("CommonMenu").GetComponent<CommonMenuManager> ().menuManger.IsShowing) {
				if (GUI.Button (new Rect (0, 200, 100, 50), "Show Tutorial")) {
					GameObject.Find ("CommonMenu").GetComponent<CommonMenuManager> ().menuManger.Toggle ();
					ShowTutorial ();
				}
			}
		}
	}
	
	public void CheckIfTutorialIsActive()
	{
		if(PlayerPrefs.GetInt(keyString, 0) == 0){
			ShowTutorial();
		}
	}

	public void ShowTutorial()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), AudioClipLoader.Instance);
		var instantiatedPopup = GameObject.Instantiate(tutorialPopup) as GameObject;
		var textureScript = instantiatedPopup.GetComponent<LightTutorial>();
		// Set right after instantiation; LightTutorial waits one frame before it reads the path.
		textureScript.middlePath = middlePath;
		textureScript.KeyString = keyString;
	}
}
