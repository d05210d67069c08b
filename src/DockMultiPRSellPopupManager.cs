/*
 * Builds a confirmation popup for discharging several pilots at once and sends the request to the
 * server. Start opens the popup through Toggle, then MessageSetting matches cached
 * DockResponseManager pilots against the ids in DockPilotSaleSceneManager.sort_objs, spawns a
 * non-clickable icon per match and collects each user_unit_id in sell_targets.
 * OnPressedDesitionBtn posts that list to /api/unit/sell; on an error-free response it removes the
 * pilots from the cache, closes the open panels, shows a result popup and stores the returned
 * user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Util;

public class DockMultiPRSellPopupManager : MonoBehaviour
{
	/// <summary>
	/// Chooses Toggle's next trigger; false at start means the call from Start opens the popup.
	/// </summary>
	private bool isShowing = false;
	public Animator animator;
	
	public GameObject msIconPrefab;
	/// <summary>
	/// Written only by MessageSetting and read by the confirm handler for both the request body and
	/// the cache removal.
	/// </summary>
	private List<long> sell_targets = new List<long>();
	public GameObject buttonCancel;
	public GameObject buttonDesition;

	private IList units;
	private IList pilots;
	private IDictionary user;
	
	public GameObject SellChkPopPrefab;
	
	private void Start()
	{
		Toggle();
		MessageSetting();
	}
	
	private void MessageSetting()
	{
		units = DockResponseManager.units;
		
		pilots = DockResponseManager.pilots;
		
		user = DockResponseManager.user;
		

		ArrayList del_units = GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().sort_objs;
		
		GameObject grid = GameObject.Find(@"ChkScrollView/Grid");

		int cnt = 0;
		// The loop walks the pilots list, though each entry is still read through the user_unit_id
		// and unit_id keys.
		foreach( IDictionary unitData in pilots )
		{
			// Each element is cast to string; the break below means a pilot appears once even if
			// its id is listed twice.
			foreach (string del in del_units) {
				if(unitData["user_unit_id"].ToString() == del) {
					GameObject icon = (GameObject)Instantiate(msIconPrefab);
					// Setting the parent rewrites localScale to keep world scale, so the prefab
					// scale is saved and put back.
					Vector3 tmp_scale = icon.transform.localScale;
					icon.transform.parent = grid.transform;
					icon.transform.localScale = tmp_scale;
					icon.GetComponent<BoxCollider>().enabled = false;
					icon.transform.FindChild("lamp").gameObject.SetActive(false);

					var tmpUnitData = new Dictionary<string, object>();
					// The pilot's unit_id is passed under the pilot_id key together with
					// DockImage.For.PILOT so the pilot image is loaded.
					tmpUnitData.Add("pilot_id", unitData["unit_id"]);
					GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(tmpUnitData, icon, DockImage.For.PILOT);

					icon.transform.FindChild("MatchInfo").transform.gameObject.SetActive(false);
					icon.transform.FindChild("LvLabel").transform.gameObject.SetActive(true);

					{
						var lvActual = string.Format("{0}", unitData["level"]);
						var lvMax = string.Format("{0}", unitData["max_level"]);
						// For level 3 and max_level 40 the label reads "Lv. 3/40".
						icon.transform.FindChild("LvLabel").GetComponent<UILabel>().text = "Lv. " + lvActual + "/" + lvMax;
					}
					
					{
						// Rarity strings map to sprites, e.g. "9" gives ico_rearity_sr; any
						// unlisted value clears the sprite name.
						switch(unitData["rarity"].ToString())
						{
						case "1": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n"; break;
						case "2": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np"; break;
						case "3":
						case "4": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r"; break;
						case "5":
						case "6":
						case "7": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp"; break;
						case "8":
						case "9": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr"; break;
						case "10": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp"; break;
						case "13": icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur"; break;
						default: icon.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName = string.Empty; break;
						}
					}

					
					// long.Parse throws on a non-numeric user_unit_id, ending MessageSetting
					// before the text labels are set.
					sell_targets.Add(long.Parse(unitData["user_unit_id"].ToString()));	
					cnt++;
					break;
				}
			}
		}

		// Shows the pilot count and total_price with thousands separators, e.g. 2 pilots and 4500
		// gives "2" and "4,500".
		transform.Find("Container/Body/CheckText").GetComponent<UILabel>().text = "選択したパイロット " + cnt.ToString() + " 人を除隊させて、\n" + string.Format("{0:#,0}", GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_price) + "資金獲得します。\nよろしいですか？";

		// Shows current yeen and yeen plus total_price in cyan; 8000 and 4500 give "8,000 →
		// 12,500".
		transform.Find("Container/Body/CheckText2").GetComponent<UILabel>().text = @"資金 " + string.Format("{0:#,0}", user["yeen"]) + @" → [00ffff]" + string.Format("{0:#,0}", long.Parse(user["yeen"].ToString()) + GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_price);
	}
	
    /// <summary>
    /// Moves the popup off screen rather than destroying it, then destroys the panel tagged
    /// MessagePopPanel.
    /// </summary>
    public void removeMenu() {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        gameObject.transform.localPosition = new Vector3(1000, 0, 0);
    	Destroy((GameObject.FindGameObjectWithTag("MessagePopPanel"))); 
    }
	
	public void Toggle()
	{
		if(!isShowing) {
			gameObject.transform.localPosition = new Vector3(0, 0, 0);       
		 	animator.SetTrigger("start");
		 	isShowing = true;
		} else {
			// 演出の開始
		 	animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Disabling both buttons first blocks a second request; this class never enables them again.
	/// </summary>
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		
		buttonCancel.GetComponent<UIButton>().isEnabled = false;
		buttonDesition.GetComponent<UIButton>().isEnabled = false;
		
		string relativeUri;
		
		relativeUri = "/api/unit/sell";
		var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + relativeUri,
		                                           ResponseType.Text, 0, 30);
		
		request.SuccessRequestEvent += (req, jsonResponse) =>
		{
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			
			var errors = req.Error;
			
			// Unboxed as long before narrowing to int, because a boxed long cannot be unboxed
			// directly to int.
			DockResponseManager.m_response.error.error_code = (int)(long)errors["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errors["error_message"];
			
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			
			// Only a nonzero code with a non-empty message is shown as an error; every other
			// response is handled as success.
			if( DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty )
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( DockResponseManager.m_response.error.error_code , DockResponseManager.m_response.error.error_message, null, string.Empty);
				
			} else {
				foreach(long msid in sell_targets)
				{
					// Pilots are dropped from the cache only after the server reports no error.
					DockResponseManager.RemovePilot(msid);
				}
				
				if (GameObject.FindGameObjectWithTag("DetailPopPanel")) Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject); 
				if (GameObject.FindGameObjectWithTag("MessagePopPanel")) Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
				
				GameObject pop = (GameObject)Instantiate(SellChkPopPrefab);
				
				var sell_result = jsonResponse["sell_result"] as IDictionary;
				
				var user = jsonResponse["user"] as IDictionary;

				// Fills the result popup from the server's sale_price and yeen, both formatted
				// with thousands separators.
				pop.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = string.Format("除隊により {0:#,0} 資金得ました。\n資金{1:#,0}", sell_result["sale_price"], user["yeen"]);
				
				// The cached user is replaced so later screens read the new yeen.
				DockResponseManager.user = user;
			}				
		};

		// On a transport failure only the error is shown and the buttons stay disabled.
		request.FailRequestEvent += (loginRequest, reason) =>
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};
		
		// Serialises the ids as {"sell_targets":[ids]} for the input form field.
		string inputs = MiniJSON.Json.Serialize (new Dictionary<string, object> () {
			{"sell_targets", sell_targets}
		});
		
		WWWForm form = new WWWForm ();
		
		form.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
		form.AddField("input", inputs);
		StartCoroutine(request.Request(form));
	}
}
