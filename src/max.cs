/*
 * Calls MarkAsChanged on this object's UIWidget once every frame, from Update.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Evmelio;


public class max : MonoBehaviour {

	UIWidget widget;


	void Update()
	{
		GetComponent<UIWidget> ().MarkAsChanged ();
	}
}
