/*
 * Builds a confirmation popup for selling several MS units at once and sends the sale to the
 * server. On Start it opens itself through Toggle, then MessageSetting matches the cached
 * DockResponseManager units against the ids selected in DockSaleSceneManager.sort_objs. For each
 * match it spawns a non-clickable icon under the ChkScrollView grid and records its user_unit_id
 * in sell_targets. OnPressedDesitionBtn posts sell_targets to /api/unit/sell; on an error-free
 * response it removes those units from the cache, closes the open panels, shows a result popup and
 * stores the returned user, so MessageSetting must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Util;

public class DockMultiMSSellPopupManager : MonoBehaviour
{
	/// <summary>
	/// Decides which animator trigger Toggle fires next; starting false makes the first Toggle,
	/// from Start, open the popup.
	/// </summary>
	private bool isShowing = false;
	public Animator animator;
	
	public GameObject msIconPrefab;
	/// <summary>
	/// Filled only by MessageSetting; it becomes the request body and, after a successful sale, the
	/// list of ids removed from DockResponseManager.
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
		// Toggle runs before MessageSetting, so the popup is moved to the origin and starts
		// animating while its content is being filled.
		Toggle();
		MessageSetting();
	}
	
	private void MessageSetting()
	{
		units = DockResponseManager.units;
		
		pilots = DockResponseManager.pilots;
		
		user = DockResponseManager.user;
		

		// The foreach below casts each element to string, so every entry must be a string id to
		// compare against user_unit_id.
		ArrayList del_units = GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>().sort_objs;
		
		GameObject grid = GameObject.Find(@"ChkScrollView/Grid");

		int cnt = 0;
		foreach( IDictionary unitData in units )
		{
			// The break after a match means a unit is added once even if its id appears twice,
			// e.g. ids "5","5" give one icon and cnt 1.
			foreach (string del in del_units) {
				if(unitData["user_unit_id"].ToString() == del) {
					GameObject icon = (GameObject)Instantiate(msIconPrefab);
					// Setting transform.parent keeps world scale and rewrites localScale, so the
					// prefab's own scale is saved and restored afterwards.
					Vector3 tmp_scale = icon.transform.localScale;
					icon.transform.parent = grid.transform;
					icon.transform.localScale = tmp_scale;

					// Only unit_id is handed to DockImage, which picks the MS image for the icon.
					var tmpUnitData = new Dictionary<string, object>();
					tmpUnitData.Add("unit_id", unitData["unit_id"]);
					GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(tmpUnitData, icon, DockImage.For.MS);

					icon.transform.FindChild("MatchInfo").transform.gameObject.SetActive(false);
					icon.transform.FindChild("LvLabel").transform.gameObject.SetActive(true);
					// The collider is disabled so icons in this confirmation list cannot be
					// tapped.
					icon.GetComponent<BoxCollider>().enabled = false;
					icon.transform.FindChild("lamp").gameObject.SetActive(false);

					{
						// For level 12 and max_level 50 the label reads "Lv. 12/50".
						var lvActual = string.Format("{0}", unitData["level"]);
						var lvMax = string.Format("{0}", unitData["max_level"]);
						icon.transform.FindChild("LvLabel").GetComponent<UILabel>().text = "Lv. " + lvActual + "/" + lvMax;
					}
					
					{
						icon.transform.FindChild("Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(unitData["ms_type"].ToString());
					}
					{
						// Rarity strings map to sprites, e.g. "6" gives ico_rearity_rp; values not
						// listed, such as "11", leave the prefab's sprite as it is.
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
						}
					}

					// long.Parse throws if user_unit_id is not a whole number, which stops the
					// loop for the rest of the units.
					sell_targets.Add(long.Parse(unitData["user_unit_id"].ToString()));	
					cnt++;
					break;
				}
			}
		}

		// Shows cnt and the scene's total_price with thousands separators, e.g. 1234567 becomes
		// "1,234,567".
		transform.Find("Container/Body/CheckText").GetComponent<UILabel>().text = "選択したMS " + cnt.ToString() + " 機を売却して、\n" + string.Format("{0:#,0}", GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>().total_price) + "資金獲得します。\nよろしいですか？";

		// Displays current yeen and a predicted total in NGUI colour markup; yeen 10000 with
		// total_price 2500 shows "10,000 → 12,500".
		transform.Find("Container/Body/CheckText2").GetComponent<UILabel>().text = @"資金 " + string.Format("{0:#,0}", user["yeen"]) + @" → [00ffff]" + string.Format("{0:#,0}", long.Parse(user["yeen"].ToString()) + GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>().total_price);
	}
	
    /// <summary>
    /// Closes by playing the close sound and moving the popup off screen instead of destroying it,
    /// then destroys the panel tagged MessagePopPanel.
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
	/// Both buttons are disabled before sending so the sale cannot be posted twice; nothing in this
	/// class enables them again.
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
			// Each response replaces the shared DockResponse, so other readers see only the latest
			// result.
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			
			var errors = req.Error;
			
			// The boxed value is unboxed as long and then narrowed, since unboxing a boxed long
			// straight to int throws.
			DockResponseManager.m_response.error.error_code = (int)(long)errors["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errors["error_message"];
			
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			
			// A response counts as an error only when the code is nonzero and the message is
			// non-empty; a nonzero code with an empty message goes down the success path.
			if( DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty )
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( DockResponseManager.m_response.error.error_code , DockResponseManager.m_response.error.error_message, null, string.Empty);
				
			} else {
				// Units leave the cache only after the server reports no error.
				foreach(long msid in sell_targets)
				{
					DockResponseManager.RemoveUnit(msid);
				}
				
				if (GameObject.FindGameObjectWithTag("DetailPopPanel")) Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject); 
				if (GameObject.FindGameObjectWithTag("MessagePopPanel")) Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
				
				GameObject pop = (GameObject)Instantiate(SellChkPopPrefab);
				
				var sell_result = jsonResponse["sell_result"] as IDictionary;
				
				var user = jsonResponse["user"] as IDictionary;
				
				// The result text uses the server's sale_price and yeen, not the estimate shown
				// before the sale.
				pop.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = string.Format("{0:#,0}", sell_result["sale_price"]) + "で売却しました。\n資金 " + string.Format("{0:#,0}", user["yeen"]);
				
				// Replacing the cached user lets later screens read the updated yeen.
				DockResponseManager.user = user;
			}				
		};

		request.FailRequestEvent += (loginRequest, reason) =>
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};
		
		// The body is {"sell_targets":[ids]} sent in the form field input alongside post_nonce.
		string inputs = MiniJSON.Json.Serialize (new Dictionary<string, object> () {
			{"sell_targets", sell_targets}
		});
		
		WWWForm form = new WWWForm ();
		
		form.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
		form.AddField("input", inputs);
		StartCoroutine(request.Request(form));
	}
}
