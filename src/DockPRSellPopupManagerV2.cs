/*
 * Shows a confirmation popup for discharging the pilot whose id is stored in PlayerPrefs under
 * "dock_user_unit_id", and sells that pilot when the player confirms. Start plays the open
 * animation and fills two labels from the pilot, unit and user data cached in DockResponseManager.
 * The confirm button posts the id to the sell endpoint. On success it destroys the detail panel
 * and itself, then spawns a DockSellCheckPopupManagerV2 that shows the sale price and the new
 * funds taken from the response. PopInit supplies the detail panel and popup that removeMenu and
 * the success path use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo.ServerRequest;
using Evmelio.Manager;
using Evmelio.Common;
using MiniJSON;
using FenvaTo;

public class DockPRSellPopupManagerV2 : MonoBehaviour
{
	/// <summary>
	/// Chooses which trigger Toggle fires next; it starts false, so the call in Start opens the
	/// popup.
	/// </summary>
	bool isShowing = false;

	public Animator animator;

	public string user_unit_id;
	IList units;
	IList pilots;
	IDictionary user;

	public DockSellCheckPopupManagerV2 SellChkPopPrefab;

	[SerializeField]
	GameObject popupObject;

	[SerializeField]
	UILabel checkTextLabel;

	[SerializeField]
	UILabel checkText2Label;

	GameObject detailPopPanel;
	GameObject detailPopup;

	public void PopInit(GameObject _detailPopPanel, GameObject _detailPopup)
	{
		detailPopPanel = _detailPopPanel;
		detailPopup = _detailPopup;
	}

	void Start()
	{
		Toggle();
		MessageSetting();
	}

	void MessageSetting()
	{
		// Falls back to "0" when no key is stored; the id is compared as a string against each
		// pilot's "user_unit_id".
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;
		user = DockResponseManager.user;

		// Only the first matching pilot fills the labels; if none matches, both labels keep their
		// prefab text.
		foreach(IDictionary pilot in pilots)
		{
			if(pilot["user_unit_id"].ToString() == user_unit_id)
			{
				checkTextLabel.text = pilot["pilot_name"].ToString() + "\nを" + string.Format("{0}", pilot["sale_price"]) + "で除隊します。\nよろしいですか。";
				// Shows the funds before and after the sale with thousands separators, e.g. yeen
				// 12000 and sale_price 500 give "資金 12,000 ↓ 資金 12,500", the second in an NGUI
				// cyan colour tag; both values must parse as long.
				checkText2Label.text = "資金 " + string.Format("{0:#,0}", user["yeen"]) + "\n↓\n資金 " + string.Format("[00ffff]{0:#,0}", long.Parse(user["yeen"].ToString()) + long.Parse(pilot["sale_price"].ToString()));
				break;
			}
		}

	}

	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);

		// Re-shows the detail popup, so PopInit must have run before this.
		detailPopup.SetActive(true);

		popupObject.transform.localPosition = new Vector3(1000f,0f,0f);
		Destroy(gameObject);
	}

	public void Toggle()
	{
		if(isShowing == false)
		{
			popupObject.transform.localPosition = new Vector3(0f,0f,0f);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Raises the pressed desition button event.
	/// </summary>
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		string method = "/api/user/index";

		method = "/api/unit/sell";

		var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + method,
		                                           ResponseType.Text, 0, 30, true);

		// A delivered response can still carry a server error: it is copied from req.Error into a
		// fresh DockResponseManager.m_response and treated as failure only when the code is
		// nonzero and the message is non-empty.
		request.SuccessRequestEvent += (req, jsonResponse) =>
		{

			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			
			IDictionary jsonError = req.Error;
			
			// MiniJSON boxes JSON integers as long, so the value is unboxed as long before
			// narrowing to int.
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
				if(detailPopPanel)
				{
					//Sell時に残ってしまっていたのでこの処理が必要
					Destroy(detailPopPanel);
				}


				//PopUpSellDeleteBtnをDestroyして作り直す
				if(gameObject)
				{
					Destroy(gameObject);
				}

				// Unity's Destroy takes effect at the end of the frame, so this handler can still
				// instantiate the result popup, which lives on independently.
				DockSellCheckPopupManagerV2 popup = Instantiate(SellChkPopPrefab) as DockSellCheckPopupManagerV2;

				IDictionary res = jsonResponse["sell_result"] as IDictionary;

				//popupにメッセージを渡す
				popup.checkTextLabel.text = string.Format("{0}", res["sale_price"]) + "で除隊させました。" + "\n資金 " + string.Format("{0:#,0}", ((IDictionary)jsonResponse["user"])["yeen"]);

			}

		};

		request.FailRequestEvent += (loginRequest, reason) =>
		{
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};

		// The server receives a one-element array holding the stored id; long.Parse throws if that
		// id is not numeric.
		var param = new Dictionary<string,object> {
			{"sell_targets", new long[]{long.Parse(user_unit_id)}}
		};
		
		var input = Json.Serialize(param);
		
		// The JSON body travels as the form field "input", next to the current nonce.
		var wwwform = new WWWForm();
		wwwform.AddField("post_nonce", ApiManager.Nonce);
		wwwform.AddField("input", input);
		
		StartCoroutine(request.Request(wwwform));
	}
}
