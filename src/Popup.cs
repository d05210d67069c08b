/*
 * Routes NGUI button presses by pointing the UIButtonMessage on named child buttons at a target
 * object and method name, either for a single confirm button or for a yes/no pair.
 */
using UnityEngine;
public class Popup : MonoBehaviour{

	void Start(){
		
	}
	
	void Update(){
		
	}
	/// <summary>
	/// 確認ボタンへメソッドを設定する
	/// </summary>
	/// <param name="target"></param>
	public void setCallBackMethod(GameObject target, string methodName){
		// A null target, an empty name, a missing child or a missing UIButtonMessage each return
		// silently and leave the buttons as they were.
		if(target == null || string.IsNullOrEmpty(methodName)){
			return;
		}
		
		// 確認ボタンを確認
		Transform confirmButton = transform.Find("ConfirmButton");
		if(confirmButton == null){
			return;
		}
		
		UIButtonMessage ubm = confirmButton.GetComponent<UIButtonMessage>();
		if(ubm == null){
			return;
		}
		
		ubm.target = target;
		ubm.functionName = methodName;
	}
	/// <summary>
	/// はいいいえボタンへメソッドを設定する
	/// </summary>
	/// <param name="target"></param>
	public void setYesNoCallBackMethod(GameObject target, string yesMethodName, string noMethodName){
		if(target == null || string.IsNullOrEmpty(yesMethodName) || string.IsNullOrEmpty(noMethodName)){
			return;
		}
		
		// はいボタン
		Transform yesButton = transform.Find("YesButton");
		if(yesButton == null){
			return;
		}
		// いいえボタン
		Transform noButton = transform.Find("NoButton");
		if(noButton == null){
			return;
		}
		
		// はいボタン
		UIButtonMessage yesUbm = yesButton.GetComponent<UIButtonMessage>();
		if(yesUbm == null){
			return;
		}
		yesUbm.target = target;
		yesUbm.functionName = yesMethodName;
		// いいえボタン
		UIButtonMessage noUbm = noButton.GetComponent<UIButtonMessage>();
		if(noUbm == null){
			return;
		}
		noUbm.target = target;
		noUbm.functionName = noMethodName;
	}

}
