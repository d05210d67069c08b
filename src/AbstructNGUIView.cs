/*
 * Marks the target sprite changed every frame while IsMarkAsChanged is set.
 */
using UnityEngine;

public class AbstructNGUIView : MonoBehaviour {
	public  bool   IsMarkAsChanged;
	public  UIBasicSprite target;

	void Awake () {

	}
	
	void Update () {
		if(IsMarkAsChanged && target){
			target.MarkAsChanged();
		}
	}
}
