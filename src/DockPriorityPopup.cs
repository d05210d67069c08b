/*
 * Edits a dock unit's attack and defense priorities with two sliders and sends them to the server.
 * Awake loads the stored priorities of the unit under "dock_user_unit_id" into the sliders. The
 * change handlers show each slider as an integer from 0 to 9. The decision button reads the Number
 * labels under each slider, posts them with the unit id, and loads the party setting scene on
 * success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Manager;
using FenvaTo.ServerRequest;
using FenvaTo;
using Evmelio.Common;
using Evmelio.Dock;

/// <summary>
/// ドッグ優先順位ポップアップ
/// </summary>
public class DockPriorityPopup : MonoBehaviour {

	public string user_unit_id;

	public UISlider attackSlider;
	public UISlider defenseSlider;

	public UILabel attackLabel;
	public UILabel defenseLabel;

	void Awake()
	{
		// "0" is the fallback id; if no unit matches, the sliders keep their scene values.
		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", 0.ToString());

		foreach (IDictionary obj in DockResponseManager.units){
			if(obj ["user_unit_id"].ToString()==user_unit_id){
				// A priority of 0 to 9 is mapped to the slider's 0 to 1 range: priority 3 gives
				// about 0.333.
				float attack = int.Parse(obj ["attack_priority"].ToString()) / 9.0f;
				Debug.Log ("aa: " + attack);
				GameObject.Find ("AttackSlider").GetComponent<UISlider> ().value = attack;
				// Forces the slider to apply the value right away, before any user input.
				GameObject.Find ("AttackSlider").GetComponent<UISlider> ().ForceUpdate();
				
				float defense = int.Parse(obj ["defense_priority"].ToString()) / 9.0f;
				GameObject.Find ("DefenseSlider").GetComponent<UISlider> ().value = defense;
				GameObject.Find ("DefenseSlider").GetComponent<UISlider> ().ForceUpdate();
				break;
			}
		}
	}


	/// <summary>
	/// ボタン処理実行(閉じる）
	/// </summary>
	public void OnPressedCloseButton()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		// Re-shows the "Popup" child of the object tagged DetailPopPanel before this popup
		// destroys itself.
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
		
		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// 攻撃の値が変更された場合。
	/// </summary>
	public void OnChangedAttackNumber()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// Turns the slider value back into 0 to 9 with rounding: 0.34×9 = 3.06 shows "3".
		attackLabel.text = Mathf.Round ((attackSlider.value * 9)).ToString ();
	}
	
	/// <summary>
	/// 防御の値が変更された場合。
	/// </summary>
	public void OnChangedDefenseNumber()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		defenseLabel.text= Mathf.Round ((defenseSlider.value * 9)).ToString ();
	}
	
	/// <summary>
	/// 決定ボタンを押した場合。
	/// </summary>
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		string url = GameConfig.ServerDomain + "/api/unit/priority";

		ServerRequestJson request = ServerRequest.NewJsonRequest (url);
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse) {
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error ();
			IDictionary errorDic = req.Error;
			// The error code is unboxed as long before the int cast; a direct int cast of a boxed
			// long would throw.
			DockResponseManager.m_response.error.error_code = (int)(long)errorDic ["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errorDic ["error_message"];
			Debug.Log ("errorCode: " + DockResponseManager.m_response.error.error_code);

			// As elsewhere, an error is shown only when the code is non-zero and the message is
			// non-empty; any other result counts as success and changes scene.
			if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// 正常動作。
				LoadTargetControl.LoadTarget("unity:DockPartySetting", false, true, true);
			}
			
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason) {
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		
		// The priorities are parsed from the slider Number labels, so those labels must hold
		// integer text; long.Parse throws on a non-numeric stored unit id.
		string jsonValue = MiniJSON.Json.Serialize(new Dictionary<string, object>{
			{"user_unit_id", long.Parse(user_unit_id)},
			{"attack_priority", int.Parse(GameObject.Find ("AttackSlider/Number"). GetComponent<UILabel>().text)},
			{"defense_priority", int.Parse(GameObject.Find ("DefenseSlider/Number"). GetComponent<UILabel>().text)},
			 });
		
		WWWForm form = new WWWForm();
		// The JSON goes in the "input" form field, sent with the nonce from ApiManager.
		form.AddField("post_nonce", ApiManager.Nonce);
		form.AddField("input", jsonValue);

		StartCoroutine(request.Request(form));
	}
}
