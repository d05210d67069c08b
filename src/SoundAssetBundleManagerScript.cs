/*
 * Debug IMGUI panel with buttons that clear Unity's asset bundle cache and play a UI sound effect,
 * plus one button per bgmList entry; while isLoading is set, Update shows the download progress of
 * www as a percentage.
 */
using UnityEngine;
using Evmelio.Common;

public class SoundAssetBundleManagerScript : MonoBehaviour {

	string loadUrl;
	WWW www;
	
	public GUIText guitext;
	public bool isLoading;
	
	// Use this for initialization
	void Start () {
		loadUrl = "https://downloads.example/s/missionSound.android.unity3d?dl=1";
		
		isLoading = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isLoading)
		{
			int val = (int)(www.progress * 100);
			guitext.text = val + "%";
		}
		
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(50, 10, 120, 20), "Clean Cache"))
		{
			Caching.CleanCache();
		}
		
		if(GUI.Button(new Rect(50, 50, 120, 40), "Bundle Download"))
		{
		}
		if(GUI.Button(new Rect(50, 150, 120, 40), "SE Player"))
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		}
		if(GUI.Button(new Rect(50, 200, 120, 40), "BGM Player"))
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
			
		}
		
		if(bgmList != null) 
		{
		
			for (int i = 0; i < bgmList.Length; i++) {
				
				Object CurClip = bgmList[i];
				
				// The buttons stack 20 pixels apart from y = 50, so entry 2 sits at y = 90.
				if(GUI.Button(new Rect(200, 50 + (i *20), 200, 20), CurClip.name.ToString()))
				{
					SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
				}
				
			}
		}
	}
	
	public Object[] bgmList;
	
}
