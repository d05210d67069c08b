/*
 * Shows a confirmation popup for selling one unit and sends the sale to the server. Start opens
 * the popup and fills its text from the unit whose id is stored under "dock_user_unit_id", taking
 * price and funds from the cached DockResponseManager data. Confirming posts that id to
 * /api/unit/sell. On success without an error, the detail panel and this popup are destroyed and a
 * result popup shows the sale. The caller must pass the detail objects through PopInit before the
 * user can close or confirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using UnityEngine;

public class DockMSSellPopupManagerV2 : MonoBehaviour
{
	/// <summary>
	/// Flips on each Toggle call and starts false, so the first call, made from Start, opens the
	/// popup.
	/// </summary>
	private bool isShowing;

	public Animator animator;

	public string user_unit_id;

	private IList units;

	private IList pilots;

	private IDictionary user;

	public DockSellCheckPopupManagerV2 SellChkPopPrefab;

	[SerializeField]
	private GameObject popupObject;

	[SerializeField]
	private UILabel checkTextLabel;

	[SerializeField]
	private UILabel checkText2Label;

	private GameObject detailPopPanel;

	private GameObject detailPopup;

	/// <summary>
	/// removeMenu reactivates the detail popup and the success handler destroys the detail panel,
	/// so both should be set here first.
	/// </summary>
	public void PopInit(GameObject _detailPopPanel, GameObject _detailPopup)
	{
		this.detailPopPanel = _detailPopPanel;
		this.detailPopup = _detailPopup;
	}

	private void Start()
	{
		this.Toggle();
		this.MessageSetting();
	}

	private void MessageSetting()
	{
		// Falls back to "0". If no cached unit has a matching id, the loop finds nothing and both
		// labels keep their prefab text.
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		this.units = DockResponseManager.units;
		this.pilots = DockResponseManager.pilots;
		this.user = DockResponseManager.user;
		foreach (IDictionary dictionary in this.units)
		{
			if (dictionary["user_unit_id"].ToString() == this.user_unit_id)
			{
				// The "{0:#,0}" format adds thousands separators, so a price of 1234567 shows as
				// "1,234,567".
				this.checkTextLabel.text = dictionary["ms_name"].ToString() + "を\n" + string.Format("{0:#,0}", dictionary["sale_price"]) + "で売却します。\nよろしいですか。";
				// The new balance is computed as a long sum. For example, funds of 1000 and a sale
				// price of 250 show 1,000 above the arrow and 1,250 below it.
				this.checkText2Label.text = "資金 " + string.Format("{0:#,0}", this.user["yeen"]) + "\n↓\n資金 " + string.Format("{0:#,0}", long.Parse(this.user["yeen"].ToString()) + long.Parse(dictionary["sale_price"].ToString()));
				break;
			}
		}
	}

	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		this.detailPopup.SetActive(true);
		// The popup is moved off to the side before Destroy takes effect, which happens at the end
		// of the frame.
		this.popupObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Toggle()
	{
		if (!this.isShowing)
		{
			// Opening resets the popup to the origin. Closing only fires the animation trigger and
			// leaves the position unchanged.
			this.popupObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.animator.SetTrigger("start");
			this.isShowing = true;
		}
		else
		{
			this.animator.SetTrigger("close");
			this.isShowing = false;
		}
	}

	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string path = "/api/unit/sell";
		ServerRequestJson serverRequestJson = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);
		// The error code is read from req.Error rather than from the response body. It is unboxed
		// as long and then narrowed to int, because MiniJSON parses integers as long.
		serverRequestJson.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary dictionary = req.Error;
			DockResponseManager.m_response.error.error_code = (int)((long)dictionary["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)dictionary["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			// An error is shown only when the code is nonzero and the message is non-empty. Any
			// other combination is treated as success.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
				return;
			}
			if (this.detailPopPanel)
			{
				UnityEngine.Object.Destroy(this.detailPopPanel);
			}
			if (base.gameObject)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			// This still runs after the Destroy calls above, because Unity defers object
			// destruction until the end of the frame.
			DockSellCheckPopupManagerV2 dockSellCheckPopupManagerV = (DockSellCheckPopupManagerV2)UnityEngine.Object.Instantiate(this.SellChkPopPrefab);
			IDictionary dictionary2 = jsonResponse["sell_result"] as IDictionary;
			IDictionary dictionary3 = jsonResponse["user"] as IDictionary;
			// The sale price is printed without separators, while the new funds come from the
			// response's user record with thousands separators.
			dockSellCheckPopupManagerV.checkTextLabel.text = string.Format("{0}", dictionary2["sale_price"]) + "で売却しました。\n" + "資金 " + string.Format("{0:#,0}", dictionary3["yeen"]);
		};
		serverRequestJson.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};
		Dictionary<string, object> value = new Dictionary<string, object>();
		// The stored id must be numeric, or long.Parse throws before the request starts. The
		// serialized input looks like {"sell_targets":[123]}.
		long[] sellTargets = new long[] { long.Parse(this.user_unit_id) };
		Debug.Log("aaaa: " + sellTargets[0]);
		value["sell_targets"] = sellTargets;
		string text = Json.Serialize(value);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("post_nonce", ApiManager.Nonce);
		wwwform.AddField("input", text);
		StartCoroutine(serverRequestJson.Request(wwwform));
	}
}
