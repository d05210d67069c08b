/*
 * Drives one unit icon in the mix screen. A short tap picks the icon as material and asks the
 * server to preview the mix; a hold of over 0.4 s opens the detail popup. ChkPress and ChkRelease
 * share the press and mTime fields with Update. A tap stores base_id under dock_user_unit_id and
 * posts to /api/unit/mix_ms. On success, the unit, the cost and the material id go to
 * DockMSMixSceneManager.
 */
using FenvaTo.ServerRequest;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using UnityEngine;

public class MSMixPopScript : MonoBehaviour {

	public GameObject msPilotDetailedPrefab;

	private float mTime = 0.0f;
	private bool press;

	/// <summary>
	/// The base unit id, read from the scene manager once in Start.
	/// </summary>
	private string base_id;
	private UILabel unitIDLabel;
	private DockMSMixSceneManager msMixSceneManager;

	// Use this for initialization
	void Start () {
		this.unitIDLabel = gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>();

		this.msMixSceneManager = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>();
		this.base_id = this.msMixSceneManager.user_unit_id;
	}

	void Update()
	{
		if (this.press == true)
		{
			UIScrollView view = transform.parent.GetComponent<UIScrollView>();

			// Dragging the scroll view cancels the hold, so scrolling never opens the popup.
			if (view.isDragging == true)
			{
				this.press = false;
				return;
			}

			mTime += Time.deltaTime;
			// Fires at most once per press, because press is cleared before the popup opens.
			if (mTime > 0.4f)
			{
				this.press = false;
				this.OnPressedIconButton();
			}
		}
	}

	public void SelectMSIcon()
	{
		// 選択
		if (transform.FindChild("Block").gameObject.activeInHierarchy) {
			return;
		}
		// SR and SRP icons go to the manager's ChkSR with this icon as srChkObj, instead of
		// sending the request here.
		if( transform.FindChild("Rarity").GetComponent<UISprite>().spriteName == "ico_rearity_sr" || transform.FindChild("Rarity").GetComponent<UISprite>().spriteName == "ico_rearity_srp" )
		{
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().srChkObj = gameObject;
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().ChkSR();
			return;
		}

		// The request reads base_user_unit_id back from this key, so it must be written first.
		// OnPressedIconButton overwrites the same key with this icon's own id.
		PlayerPrefs.SetString("dock_user_unit_id", this.base_id);
		this.RequestSelectingMSIcon();
	}

	public void SelectMSIcon_forSR()
	{
		PlayerPrefs.SetString("dock_user_unit_id", this.base_id);
		this.RequestSelectingMSIcon();
	}

	public void OnPressedIconButton()
	{
		Evmelio.Common.SingletonMonoBehaviour<SoundManagerScript>.Instance.PlaySEonPushMSPilotIcon();
		PlayerPrefs.SetString("dock_user_unit_id", this.unitIDLabel.text);
		Instantiate(this.msPilotDetailedPrefab);
	}

	public void ChkPress()
	{
		press = true;
		mTime = 0.0f;
	}
	
	public void ChkRelease()
	{
		if (!press) { return; }
		
		press = false;

		// A hold longer than 0.4 s is left to Update's popup and is not treated as a tap.
		if (mTime > 0.4f)
		{
			return;
		}

		this.SelectMSIcon();
	}

	#region 通信

	private void RequestSelectingMSIcon() {
		string path = "/api/user/index";
		path = "/api/unit/mix_ms";

		ServerRequestJson request = ServerRequest.NewJsonRequest (
			FenvaTo.GameConfig.ServerDomain + path,
			ResponseType.Text,
			0, 10.0f
		);
		
		request.SuccessRequestEvent += (
			(FenvaTo.ServerRequest.ServerRequestJson req, IDictionary jsonResponse) => {			
			
			// The response replaces the shared DockResponse, so its nonce becomes the post_nonce
			// for the next dock request.
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			DockResponseManager.m_response.nonce = jsonResponse["nonce"] as string;
			
			IDictionary errorObj = req.Error;
			// MiniJSON yields integers as long, so the value is cast to long before int. The error
			// fields come from req.Error, not from jsonResponse.
			DockResponseManager.m_response.error.error_code = (int)((long)errorObj["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)errorObj["error_message"];

			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			// The error dialog shows only when the code is non-zero and the message non-empty; any
			// other case runs the success path.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null);
			}
			else
			{
				GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().material_user_unit_id = this.gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>().text;

				GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().dumy_unit = jsonResponse["unit"] as IDictionary;
				GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().yeen_cost = (int)((long)jsonResponse["yeen_cost"]);
				
				GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().OnPressedDesitionBtn();
			}
		});
		
		request.FailRequestEvent += ((IServerRequest loginRequest, string reason) => {

			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null);
		});
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		
		// With execute false and move_skill_slot 0, the reply carries the unit and yeen_cost for
		// the manager to show.
		dic["execute"] = false;
		dic["base_user_unit_id"] = PlayerPrefs.GetString("dock_user_unit_id", "0");
		dic["material_user_unit_id"] = this.gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>().text;
		dic["move_skill_slot"] = 0;
		
		string input = Json.Serialize(dic);

		WWWForm parameters = new WWWForm();
		// The nonce from the previous dock response is sent as a form field alongside the JSON
		// input.
		parameters.AddField("post_nonce", DockResponseManager.m_response.nonce);
		parameters.AddField("input", input);
		
		StartCoroutine(request.Request(parameters));
	}
	#endregion
}
