/*
 * Scales this object by the screen's aspect ratio relative to the NGUI root's active height. Awake
 * records the starting scale once and applies it; UIRootAfterSet applies it again.
 */
using UnityEngine;

public class ScreenOptimizer : MonoBehaviour {
	public UIRoot nguiRootObject;

    private Vector3 fastSize = Vector3.one;

    void Awake() {
		if(fastSize == Vector3.one) {
			fastSize = transform.localScale;
		}

		ObjectViewReSize();
	}

	public void UIRootAfterSet() {
		ObjectViewReSize();
	}
	
	private void ObjectViewReSize() {
		if(nguiRootObject == null) return;

		Vector2 screenRate 		= new Vector2(Screen.width, Screen.height);
		float   screenPower    	= screenRate.x/screenRate.y;
		float   nguiPower      	= 640f/nguiRootObject.activeHeight;
		int     screenAfterWith = Mathf.RoundToInt(((float)nguiRootObject.activeHeight) * screenPower);
		// This rounds back to 640. For example, height 640 on a 1136x640 screen gives 1136/640, a
		// scale of 1.775.
		int    	screenAfter 	= Mathf.RoundToInt(((float)nguiRootObject.activeHeight) * nguiPower);
		float   expandRate      = (float)screenAfterWith / (float)screenAfter;
		transform.localScale 	= new Vector3(fastSize.x * expandRate, fastSize.y * expandRate, fastSize.z * expandRate);
		
	}
}
