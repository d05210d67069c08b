/*
 * Shows a pilot's history text fetched from the server. Start opens the popup and reads the
 * "detail_dock_pilot_user_unit_id" pref. It then requests "/api/unit/text/" plus the unit_id of
 * the first matching entry in DockResponseManager.pilots. On success the "text" value fills the
 * scroll view label, and errors go to ErrorManager. removeMenu re-enables the PRDetailPopPanel
 * popup and destroys HistoryPopPanel.
 */
using UnityEngine;
using System.Collections;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Manager;
using System.Collections.Generic;

public class HistoryPopManager2 : MonoBehaviour {
	public string user_unit_id;				//選ばれたユニットID
	private string history_text;

	bool isShowing = false;
	public Animator animator;

	void Start() {
		Toggle();
		user_unit_id = PlayerPrefs.GetString("detail_dock_pilot_user_unit_id", "0");

		IList units;	//ドックレスポンスから値を取ってくるぞよ
		units = DockResponseManager.pilots;

		// Only the first pilot whose id matches is used. With no match no request is sent and the
		// label keeps its prefab text.
		foreach(IDictionary Mescresponse in units) {
			if(Mescresponse["user_unit_id"].ToString() == user_unit_id) {
				HistorySet (Mescresponse["unit_id"].ToString());
				break;
			}
		}
	}

	void Update() {
	}

	void HistorySet(string unit_id) {
		string apiPath = "/api/user/index";
		apiPath = "/api/unit/text/" + unit_id;

		// The request is sent with no form data once the coroutine starts, and the label is filled
		// asynchronously.
		var serverRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiPath, ResponseType.Text, 0, 30f, true);
		serverRequest.SuccessRequestEvent += (req, jsonResponse) =>
		{
			DockResponse m_response = new DockResponse();
			m_response.error = new Error();

			IDictionary error = req.Error;
			// The JSON error code is a boxed long, so it is unboxed to long before it is narrowed
			// to int.
			m_response.error.error_code = (int)(long)error["error_code"];
			m_response.error.error_message = (string)error["error_message"];
			UnityEngine.Debug.Log("errorCode: " + m_response.error.error_code);

			if (m_response.error.error_code != 0 &&
				m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
					m_response.error.error_code,
					m_response.error.error_message,
					null,
					string.Empty);
			}else{
				// The as-cast leaves null when "text" is missing or is not a string.
				history_text = jsonResponse["text"] as string;
				gameObject.transform.Find("Container/Body/Scroll View/Label").GetComponent<UILabel>().text = history_text;
			}
		};

		serverRequest.FailRequestEvent += (loginRequest, reason) =>
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};

		StartCoroutine(serverRequest.Request(null));
	}


	public void Toggle() {
		if(!isShowing) {
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Moves this popup off-screen instead of destroying it, then destroys the object tagged
	/// HistoryPopPanel.
	/// </summary>
	public void removeMenu() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		gameObject.transform.localPosition = new Vector3(1000, 0, 0);
		GameObject.FindWithTag("PRDetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
		Destroy(GameObject.FindGameObjectWithTag("HistoryPopPanel"));
	}
}
