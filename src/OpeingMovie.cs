/*
 * Plays the opening movie when the native checkbox_op preference is true, and loads the Login
 * scene when the movie finishes.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;

public class OpeingMovie : MonoBehaviour {

	NativePreferences preferences;
	
	// Use this for initialization
	IEnumerator Start () {
		preferences = SingletonMonoBehaviour<NativePreferences>.Instance;
		if (preferences.GetBool("checkbox_op"))
		{
			MoviePlayer player = gameObject.AddComponent<MoviePlayer>();
			player.OnFinshMovie += () => { Application.LoadLevel("Login"); };
			player.PlayMovie("RX78_mid_box");
		}
			
		yield return null;
	}
}
