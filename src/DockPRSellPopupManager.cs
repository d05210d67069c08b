/*
 * Shows a confirmation popup for selling the unit whose id is stored in PlayerPrefs under
 * "dock_user_unit_id", then posts the sale to the server. On Start it moves the popup into view
 * and fills its two labels from the shared DockResponseManager unit, pilot and user data.
 * Confirming sends that id as a one-element "sell_targets" JSON array with a nonce. On success it
 * destroys the detail and message panels and spawns a result popup from the response. Cancelling
 * through removeMenu re-enables the detail panel's inner popup and destroys the message panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;

public class DockPRSellPopupManager : MonoBehaviour
{
	/// <summary>
	/// Decides which trigger Toggle fires next; it starts false, so the first Toggle opens the
	/// popup.
	/// </summary>
	private bool isShowing;

	public Animator animator;

	/// <summary>
	/// Public, but MessageSetting overwrites it from PlayerPrefs, with "0" when the key is absent.
	/// </summary>
	public string user_unit_id;

	private IList units;

	private IList pilots;

	private IDictionary user;

	public GameObject SellChkPopPrefab;

	// Use this for initialization
	private void Start()
	{
		// Toggle must run before MessageSetting only for the visuals; because isShowing starts
		// false, this call always fires "start".
		Toggle();
		MessageSetting();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	private void MessageSetting()
	{
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;
		user = DockResponseManager.user;
		// Pilots are matched by comparing user_unit_id as strings; if none matches, both labels
		// keep their prefab text.
		foreach (IDictionary pilot in pilots)
		{
			if (pilot["user_unit_id"].ToString() == user_unit_id)
			{
				transform.Find("Container/Body/CheckText").GetComponent<UILabel>().text = pilot["pilot_name"].ToString() + "\nを" + $"{pilot["sale_price"]}" + "で除隊します。\nよろしいですか。";
				// For example, yeen 120000 and sale_price 3500 show 120,000, then 123,500 in
				// [00ffff] NGUI colour markup; long.Parse throws if either value is not an integer
				// string.
				transform.Find("Container/Body/CheckText2").GetComponent<UILabel>().text = "資金 " + $"{user["yeen"]:#,0}" + "\n↓\n資金 " + $"[00ffff]{(long.Parse(user["yeen"].ToString()) + long.Parse(pilot["sale_price"].ToString())):#,0}";
				break;
			}
		}
	}

	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Restores the Popup child under the object tagged DetailPopPanel; FindWithTag returns
		// null if nothing has that tag, and the chained call then throws.
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(value: true);
		// Moves this popup to x=1000 before the destroy below, which only takes effect at the end
		// of the frame.
		base.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
	}

	public void Toggle()
	{
		if (!isShowing)
		{
			base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string path = "/api/user/index";
		path = "/api/unit/sell";
		ServerRequestJson loginRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);
		// The success event carries the server's error block, so a successful HTTP request can
		// still report a game error.
		loginRequest.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary error = req.Error;
			// The JSON parser gives numbers as boxed long, so the value is unboxed as long before
			// narrowing to int.
			DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
			DockResponseManager.m_response.error.error_message = (string)error["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			// An error needs both a non-zero code and a non-empty message; code 0, or an empty
			// message, goes down the success path.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// Each panel is looked up by tag and destroyed only if present, since either may
				// already be gone.
				if ((bool)GameObject.FindGameObjectWithTag("DetailPopPanel"))
				{
					UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
				}
				if ((bool)GameObject.FindGameObjectWithTag("MessagePopPanel"))
				{
					UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
				}
				GameObject gameObject = UnityEngine.Object.Instantiate(SellChkPopPrefab);
				// The cast with as gives null when "sell_result" is not a dictionary, and the
				// indexer below then throws.
				IDictionary sellResult = jsonResponse["sell_result"] as IDictionary;
				// The funds shown are those after the sale, from this response.
				gameObject.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = $"{sellResult["sale_price"]}" + "で除隊させました。\n資金 " + $"{((IDictionary)jsonResponse["user"])["yeen"],0:#,0}";
			}
		};
		// Transport failures, as opposed to server error codes, are reported under
		// ERROR_CODE_REQUEST_FAILED with the failure reason.
		loginRequest.FailRequestEvent += delegate(IServerRequest _, string reason)
		{
			Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// The server takes a list of targets; this popup always sends exactly one, parsed from the
		// stored id (0 when none was stored).
		long[] array = new long[1]
		{
			long.Parse(user_unit_id)
		};
		dictionary["sell_targets"] = array;
		string text = MiniJSON.Json.Serialize(dictionary);
		WWWForm wWWForm = new WWWForm();
		// The nonce and the serialized JSON travel as two separate form fields, "post_nonce" and
		// "input".
		wWWForm.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
		wWWForm.AddField("input", text);
		// The request runs as a coroutine on this component, so it stops if this object is
		// destroyed first.
		StartCoroutine(loginRequest.Request(wWWForm));
	}
}
