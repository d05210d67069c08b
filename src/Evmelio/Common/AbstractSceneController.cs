/*
 * Base scene controller that runs GameConfig.Init in Awake and, on Android, caches the current
 * activity. On Android, Update turns the Menu key into an activity call to toggleOptionsMenu
 * unless a NowLoadingPopup exists. It turns the Escape key into a back navigation through
 * BackButtonController, with a sound, when no popup, tutorial or loading popup blocks it.
 * OnApplicationPause pauses or resumes background music.
 */
using UnityEngine;
using System;
using FenvaTo;
using Holoville.HOTween;

namespace Evmelio.Common
{
	public abstract class AbstractSceneController : MonoBehaviour
	{
		public UpperBarJSON upperbarJson;
		public StubFlgScript appMain;
		public CommonMenuManager commonMenuManager;

        protected AndroidJavaObject activity;
	    /// <summary>
	    /// Seconds since the last accepted Escape press, used to ignore repeats.
	    /// </summary>
	    protected float timeAmount = 0;

	    protected virtual void Awake()
	    {
	        GameConfig.Init();
			if (Application.platform == RuntimePlatform.Android)
            {
	            // The using block disposes only the UnityPlayer class handle, and the activity
	            // object stays cached.
	            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	            {
	            	activity=  cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}   
			}         
	    }

	    protected virtual void OnDestroy()
		{

        }
		
		protected virtual void OnClickMenu(CommonMenuManager.MenuType type)
		{}

		protected virtual void Update()
		{
            if (Application.platform == RuntimePlatform.Android) 
            {
                timeAmount += Time.deltaTime;
                if (Input.GetKeyDown (KeyCode.Menu)) 
                {

                	NowLoadingPopup[] array = FindObjectsOfType<NowLoadingPopup> ();
					// Menu presses are ignored while any NowLoadingPopup exists.
					if(array.Length!=0)
	                	return;

                    activity.Call("toggleOptionsMenu");
                } 
                else if (Input.GetKeyDown (KeyCode.Escape)) 
                {   
                	// Presses within 0.2 s of the last accepted one are dropped, and the timer
                	// resets only on an accepted press. Because the timer starts at 0, presses in
                	// the first 0.2 s are also dropped.
                	if( timeAmount < 0.2f)
                		return;
                    timeAmount = 0;
                    bool isExistPopup = false;
                    var childArray = FindObjectsOfType<GameObject>();
                    foreach(GameObject g in childArray) {
                        // Any active GameObject whose tag contains "PopPanel" counts as an open
                        // popup.
                        if(g.tag.Contains("PopPanel")) isExistPopup = true;  
                    }
                    bool isBackButtonEnable = true;
                    UpperBarJSON upperbarSceneController = UpperBarJSON.GetInstance ();
                    if (upperbarSceneController != null) {
                        // When no upper bar instance exists, the back button counts as enabled.
                        isBackButtonEnable = upperbarSceneController.GetEnableBackButton ();
                    }
                    LightTutorial tutorial = FindObjectOfType<LightTutorial>();
                    NowLoadingPopup[] NowLoadingArray = FindObjectsOfType<NowLoadingPopup> ();
                    // All five conditions must hold before the back sound plays and the navigation
                    // stack is popped.
                    if (!isExistPopup && tutorial == null && NowLoadingArray.Length==0 && isBackButtonEnable && BackButtonController.Instance.IsBackButtonVaild ()) {
						SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName (), AudioClipLoader.Instance);
						BackButtonController.Instance.Pop ();
                    }      	      					
                }           
            }
		}
	    protected virtual void OnApplicationPause(bool pauseStatus)
		{
            SoundManager sound = SoundManager.Instance;
            if(pauseStatus) {
                sound.PauseBGM();
            }
            else {
                sound.ReplayBGM();
            }
		}

	}
}
