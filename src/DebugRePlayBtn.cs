/*
 * Draws a RePlay button near the top-left that reloads the currently loaded scene.
 */
using UnityEngine;

public class DebugRePlayBtn : MonoBehaviour {
	private	string	nowScene;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI()	{
		if(GUI.Button(new Rect(20,40,80,20),"RePlay"))	{
			nowScene	=	Application.loadedLevelName;
			Application.LoadLevel(nowScene);
		}
	}
}
