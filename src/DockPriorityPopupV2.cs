/*
 * Lets the player set a unit's attack and defense priority with two sliders and sends the result
 * to the server. Awake finds the unit in DockResponseManager.units whose id matches PlayerPrefs
 * "dock_user_unit_id" and maps each priority onto the slider by dividing by 9. The change handlers
 * scale the slider back by 9 and write the rounded integer into a label. The confirm button sends
 * the label values, not the slider values, and on success loads the DockPartySetting scene.
 * PopInit passes in the object that closing re-shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo.ServerRequest;
using Evmelio.Manager;
using MiniJSON;
using Evmelio.Common;
using FenvaTo;
public class DockPriorityPopupV2 : MonoBehaviour
{
	[SerializeField]
	UISlider attackSlider;

	[SerializeField]
	UISlider defenseSlider;

	[SerializeField]
	UILabel attackLabel;

	[SerializeField]
	UILabel defenseLabel;

	//ユニットIdを受け取る
	public string user_unit_id;
	
	//memoryobjectを受け取る
	GameObject memoryObject;
	
	/// <summary>
	/// Must run before OnPressedCloseButton, which re-activates this object.
	/// </summary>
	public void PopInit(GameObject _memoryObject)
	{
		memoryObject = _memoryObject;
	}
	
	void Awake()
	{
		// Uses the same PlayerPrefs key as the other dock popups; if no unit matches, the sliders
		// keep their prefab values.
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		foreach(IDictionary unit in DockResponseManager.units) {
			
			if(unit["user_unit_id"].ToString() == this.user_unit_id)
			{
				
				// Maps the priority to the slider position, e.g. attack_priority 3 gives 3/9 ≈
				// 0.333 and 9 gives 1.
				float attackPriorityNumber = (int.Parse(unit["attack_priority"].ToString()))/9f;

				Debug.Log("aa: "+attackPriorityNumber);

				attackSlider.value = attackPriorityNumber;
				
				attackSlider.ForceUpdate();
				
				float defensePriorityNumber = (int.Parse(unit["defense_priority"].ToString()))/9f;
				defenseSlider.value = defensePriorityNumber;
				
				defenseSlider.ForceUpdate();
				
				break;
			}
		}
	}
	
	public void OnPressedCloseButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		
		memoryObject.SetActive(true);
		NGUITools.Destroy(gameObject);
	}
	
	/// <summary>
	/// Raises the changed attack number event.
	/// </summary>
	public void OnChangedAttackNumber()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		// Inverts the mapping in Awake, e.g. 0.333 × 9 ≈ 3 gives "3"; a halfway value such as 0.5
		// gives 4.5, which Mathf.Round sends to the even 4.
		attackLabel.text = Mathf.Round(attackSlider.value * 9f).ToString();
	}
	
	
	/// <summary>
	/// Raises the changed defense number event.
	/// </summary>
	public void OnChangedDefenseNumber()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		defenseLabel.text = Mathf.Round(defenseSlider.value * 9f).ToString();
	}
	
	/// <summary>
	/// Raises the pressed desition button event.
	/// </summary>
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		string method = "/api/user/index";
		
		method = "/api/unit/priority";
		
		var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + method,
		                                           ResponseType.Text, 0, 30, true);

		// The same error pattern as the other dock requests: a nonzero code with a non-empty
		// message is shown, and anything else counts as success.
		request.SuccessRequestEvent += (req, jsonResponse) =>
		{
			
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			
			IDictionary jsonError = req.Error;
			
			DockResponseManager.m_response.error.error_code = (int)(long)jsonError["error_code"];
			DockResponseManager.m_response.error.error_message = (string)jsonError["error_message"];
			
			Debug.Log("errorCode: "+ DockResponseManager.m_response.error.error_code);
			
			if(DockResponseManager.m_response.error.error_code != 0
			   && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
				                                DockResponseManager.m_response.error.error_message);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:DockPartySetting");
				
			}
			
		};

		request.FailRequestEvent += (loginRequest, reason) =>
		{
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		
		// The priorities are read back from the labels with int.Parse, so each label must already
		// hold an integer when the button is pressed.
		var param = new Dictionary<string,object>{
			{"user_unit_id", long.Parse(user_unit_id)},
			{"attack_priority", int.Parse(attackLabel.text)},
			{"defense_priority", int.Parse(defenseLabel.text)}
		};
		
		var input = Json.Serialize(param);
		
		var wwwform = new WWWForm();
		
		wwwform.AddField("post_nonce", ApiManager.Nonce);
		wwwform.AddField("input", input);
		
		StartCoroutine(request.Request(wwwform));
	}
	
}
