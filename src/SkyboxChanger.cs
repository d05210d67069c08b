/*
 * Tracks three flags, one per skybox choice. InitFlag and each button handler set exactly one flag
 * true, with space as the initial choice, and then call ChangeSkybox.
 */
using UnityEngine;

public class SkyboxChanger : MonoBehaviour {
	public bool spaceflag;
	public bool skyFlag;
	public bool cityFLag;

	public void InitFlag(){
		spaceflag = true;
		skyFlag = false;
		cityFLag = false;
		ChangeSkybox();
	}

	public void pushSpaceButton(){
		spaceflag = true;
		skyFlag = false;
		cityFLag = false;
		ChangeSkybox ();
	}

	public void pushSkyButton(){
		spaceflag = false;
		skyFlag = true; 
		cityFLag = false;
		ChangeSkybox ();
	}

	public void pushCityButton(){
		spaceflag = false;
		skyFlag = false;
		cityFLag = true;
		ChangeSkybox ();
				
	}

	public void ChangeSkybox(){
	}
    
}
