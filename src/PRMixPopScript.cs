/*
 * Handles a pilot icon in the pilot-mix list. A short tap picks the pilot as mix material, and a
 * hold over 0.4 s opens its detail popup. Start reads the base pilot ID from the scene manager.
 * Update and ChkPress/ChkRelease time the hold and cancel it while the parent scroll view drags.
 * Picking the pilot posts a mix request with execute set to false and stores the reply in
 * DockResponseManager.m_response. On success it passes the material ID, pilot data and yeen cost
 * to the manager, then calls the manager's decision handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Evmelio.Common;
using FenvaTo.ServerRequest;
public class PRMixPopScript : MonoBehaviour
{
		public GameObject msPilotDetailedPrefab;
		private float mTime = 0;
		private bool press=false;
		private string base_pilot_id; //素材となるパイロットID
		UILabel unitIDLabel;
		DockPRMixSceneManager pilotMixSceneManager;

		// Use this for initialization
		void Start () {
				unitIDLabel = this.gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>();
				this.pilotMixSceneManager = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>();
				// Read once at start, so later changes to the manager's user_unit_id are not seen
				// by this icon.
				this.base_pilot_id = this.pilotMixSceneManager.user_unit_id;
		}
		
		// Update is called once per frame
		void Update () {
				if(this.press==true){
						UIScrollView sv = this.transform.parent.GetComponent<UIScrollView>();
						// スクロール中は長押しをキャンセル
						if (sv.isDragging){
								this.press = false;
								return;
						}
		
						mTime+= Time.deltaTime;
						// The hold fires from Update as soon as 0.4 s pass, without waiting for
						// release. Clearing press makes the later ChkRelease return early.
						if(mTime>0.4f){
								this.press=false;//多重でメソッド呼ばないように
								this.OnPressedIconButton();
						}
				}


		}


		public void SelectMSIcon(){

				if(this.transform.FindChild("Block").gameObject.activeInHierarchy == true) return;
				// Icons showing either SR rarity sprite are not picked straight away: this object
				// is recorded on the manager and ChkSR is called. SelectMSIcon_forSR is the entry
				// that skips this check.
				if(this.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName == "ico_rearity_sr" || this.transform.FindChild("Rarity").GetComponent<UISprite>().spriteName == "ico_rearity_srp"){
						pilotMixSceneManager.srChkObj = this.gameObject;
						pilotMixSceneManager.ChkSR();
						return;
				}
				PlayerPrefs.SetString("dock_user_unit_id", this.base_pilot_id);
				RequestSelectingPilotIcon();
		}
		public void SelectMSIcon_forSR(){
				PlayerPrefs.SetString("dock_user_unit_id", this.base_pilot_id);
				RequestSelectingPilotIcon();
		}



		public void OnPressedIconButton(){
				SoundManagerScript.Instance.PlaySEonPushMSPilotIcon();

				PlayerPrefs.SetString("dock_user_unit_id", unitIDLabel.text);
				Instantiate (msPilotDetailedPrefab);
		}

	public void ChkPress(){
			this.press=true;
			mTime  =0;
	}
	
	public void ChkRelease(){
			// Returns when Update has already fired the hold or a scroll drag has cancelled the
			// press.
			if(this.press==false)return;
			this.press=false;
			if(mTime>0.4f){
					OnPressedIconButton();
			}else{
					SelectMSIcon();
			}
}
	private void RequestSelectingPilotIcon()
	{
			var urlPath = "/api/unit/mix_pilot";
			var req = ServerRequest.NewJsonRequest (FenvaTo.GameConfig.ServerDomain + urlPath, ResponseType.Text);
			req.SuccessRequestEvent += (ServerRequestJson jsonRequest, IDictionary jsonResponse) => {			
					// レスポンスのセット
					DockResponseManager.m_response = new DockResponse();
					DockResponseManager.m_response.error = new Error();
					
					DockResponseManager.m_response.nonce = jsonResponse["nonce"]  as string;
					var errorDic = jsonRequest.Error as IDictionary;
					// This cast works only if error_code is a boxed long. The value is unboxed to
					// long and then narrowed to int.
					DockResponseManager.m_response.error.error_code = (int)(long)errorDic["error_code"];
					DockResponseManager.m_response.error.error_message = (string)errorDic["error_message"];
					
					Debug.Log ("errorCode: " + DockResponseManager.m_response.error.error_code);
					
					// An error is shown only when the code is nonzero and the message is
					// non-empty. Every other reply takes the success branch.
					if (DockResponseManager.m_response.error.error_code != 0 &&
					    DockResponseManager.m_response.error.error_message != string.Empty){
							SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null);
					}else{
							
							pilotMixSceneManager.material_user_unit_id = unitIDLabel.text;
							pilotMixSceneManager.dumy_unit            = jsonResponse["pilot"] as IDictionary;
							pilotMixSceneManager.yeen_cost = (int)(long)jsonResponse["yeen_cost"];
							pilotMixSceneManager.OnPressedDesitionBtn();
				}
		};			
		
		req.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (-1, reason, null);
		};

				var post_data = new Dictionary<string, object> ();
				post_data ["execute"] = false;
				post_data["base_user_unit_id"] = base_pilot_id;
				post_data["material_user_unit_id"] = unitIDLabel.text;
				post_data["move_skill_slot"] = 0;

				var json    = Json.Serialize(post_data);
				var request = new WWWForm ();
				// The nonce sent here comes from the previously stored response. The success
				// handler then replaces m_response with the nonce returned by this call.
				request.AddField ("post_nonce", DockResponseManager.m_response.nonce);
				request.AddField ("input", json);
				StartCoroutine (req.Request (request));
	}
}
