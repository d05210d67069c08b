/*
 * Shows the dock's selected pilot in a skill-deletion popup and sends the delete request for the
 * chosen skill. On Start the popup animates in. PilotSetting then finds the pilot in
 * DockResponseManager.pilots whose user_unit_id matches the "dock_user_unit_id" PlayerPrefs value,
 * fills the status labels and loads the deletable skills into the SkillFrame popup list.
 * ChgSkillExplan reacts to a list selection by showing that skill's text and slot, and
 * OnPressedDesitionBtn posts the slot shown in the SkillSlot label. The item count read from
 * DockResponseManager.skill_delete_items gates both the decision button and the request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Util;
using Evmelio.Manager;
using FenvaTo.ServerRequest;

public class SkillDelPopScript : MonoBehaviour {
	public string user_unit_id;
	public GameObject rusultPopPrefab;
	/// <summary>
	/// Cached from DockResponseManager in PilotSetting.
	/// </summary>
	private IList units;
	private IList pilots;
	/// <summary>
	/// Holds the matched pilot's full skill list, including entries left out of the popup list;
	/// ChgSkillExplan searches it by label text.
	/// </summary>
	private IList skills;

	/// <summary>
	/// Flipped by each Toggle call; false means the next call opens the popup.
	/// </summary>
	bool isShowing;
	public Animator animator;
	public string pilot_id;
	public string ms_id;

	public string itemMessage;
	public string emptyMessage;

	private int attack_priority;
	private int defense_priority;
	/// <summary>
	/// Number of skill deletion items held. It stays 0 when skill_delete_items is null, and any
	/// value below 1 blocks the request and keeps the decision button off.
	/// </summary>
	private int skillItemCount;

	/// <summary>
	/// Toggle runs first, so the popup is at the origin and animating before its labels are filled.
	/// </summary>
	void Start () {
		Toggle();
		PilotSetting();
	}

	void PilotSetting () {
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");
		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;

		// Labels are looked up under the tagged DetailContainer, while the image frame at
		// pilotFrame is found under this object's own transform.
		Transform containerTr = GameObject.FindGameObjectWithTag("DetailContainer").transform;
		Transform containter2Tr = containerTr.Find("PilotStatusWindow");

		skillItemCount = 0;
		string besideMessage = itemMessage;

		if(DockResponseManager.skill_delete_items != null){
			IDictionary skillPilotItem = DockResponseManager.skill_delete_items["pilot"] as IDictionary;
			skillItemCount = GAWUtils.GetInt(skillPilotItem,"count");
			string itemName = skillPilotItem["name"].ToString();
			// The format renders the count, then the count minus one in red NGUI color markup.
			// With 3 items it reads the item name, "3→" and a red "2". Without item data,
			// itemMessage is formatted instead with 0 and -1.
			besideMessage = itemName + "{0}→[FF0000]{1}[-]";
		}

		containter2Tr.Find("CheckText").GetComponent<UILabel>().text = string.Format(besideMessage,skillItemCount,(skillItemCount-1));
		// Whenever no item is held this replaces the text just set, so null item data always ends
		// in emptyMessage.
		if(skillItemCount < 1){
			containter2Tr.Find("CheckText").GetComponent<UILabel>().text = emptyMessage;
		}

		foreach (IDictionary pilot in pilots){
			if(pilot["user_unit_id"].ToString() == user_unit_id){
				Dictionary<string,object> MS = new Dictionary<string, object>();
				// MS collects the ids that DockImage needs: the pilot's unit_id here and, below,
				// the unit_id of the unit it pilots.
				MS.Add("pilot_id",pilot["unit_id"]);

				GameObject pilotFrame = this.transform.Find("Container/PilotStatusWindow/MSFrame").transform.gameObject;
				//名前
				containter2Tr.Find("Name").GetComponent<UILabel>().text = pilot["pilot_name"].ToString();
				//レアリティ
				containter2Tr.Find("MSFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(GAWUtils.GetInt(pilot,"rarity"));
				//レベル
				containter2Tr.Find("Level").GetComponent<UILabel>().text = string.Format("{0}",pilot["level"]) + "/" + string.Format("{0}",pilot["max_level"]);
				//次の段階まで
				int toLvUp = 100 - int.Parse(pilot["exp"].ToString());
				// Experience runs from 0 to 100 per step here: exp 35 shows 65 remaining and a bar
				// at 0.35. int.Parse throws if exp is not numeric.
				int isExp = int.Parse(pilot["exp"].ToString());
				containter2Tr.Find("NextLevel").GetComponent<UILabel>().text = toLvUp.ToString();
				//バー
				containter2Tr.Find("NextLevelBar").GetComponent<UISlider>().value = isExp / 100f;
				//リミッターズ
				string[] limits = ImageUtil.GetLimitList(GAWUtils.GetInt(pilot,"limitover_part"));
				// Sprites go to children named "limit0" plus a 1-based index, so limits[0] fills
				// limit01 and limits[1] fills limit02.
				for(int i = 0;i < limits.Length; i++){
					containter2Tr.Find("limit0"+string.Format("{0}",i+1)).GetComponent<UISprite>().spriteName = limits[i];
				}
				//攻撃・防御
				containter2Tr.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}",pilot["attack"]) + "%";
				containter2Tr.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}",pilot["defense"]) + "%";
				//スキルリスト
				skills = pilot["skills"] as IList;
				// The skills value is cast with as, so a missing or non-list value leaves skills
				// null and Count throws.
				if((skills).Count > 0){
					int i = 0;
					bool j = true;
					foreach(IDictionary skill in skills){
						// Skills flagged org_skill = 1 are left out of the popup list; skills
						// without the key, or with any other value, are listed.
						if(skill.Contains("org_skill")){
							if (GAWUtils.GetInt(skill,"org_skill") == 1){
								continue;
							}
						}
						// Each entry's text is the name plus "Lv." plus the level. ChgSkillExplan
						// later matches skills by rebuilding this exact string, so two skills with
						// the same name and level can't be told apart.
						GameObject.Find("SkillFrame").GetComponent<UIPopupList>().items.Add(skill["name"].ToString()+"Lv."+skill["level"].ToString());
						// Only the first listed skill fills the selected label, explanation and
						// slot, so the popup opens with a slot ready for the request.
						if(j){
							GameObject.Find("SkillFrame/Label").GetComponent<UILabel>().text = skill["name"].ToString()+"Lv."+skill["level"].ToString();
							GameObject.Find("SkillExplane").GetComponent<UILabel>().text = skill["explain"].ToString();
							GameObject.Find("SkillSlot").GetComponent<UILabel>().text = skill["slot"].ToString();
							j = false;
						}
						i++;
					}
				}
				//見積り
				containerTr.Find("PilotStatusWindow/TotalCost").GetComponent<UILabel>().text = string.Format("{0}",pilot["total_cost"]);

				// Finds the unit whose pilot_id equals this pilot's user_unit_id; if none matches,
				// ms_id and the unit id in MS stay unset.
				foreach (IDictionary unit in units){
					if(unit["pilot_id"].ToString() == pilot["user_unit_id"].ToString()){
						ms_id = unit["user_unit_id"].ToString();
						MS.Add("unit_id",unit["unit_id"]);
						break;
					}
				}

				//img処理
				DockImage dockImage = GameObject.Find("DockImageManager").GetComponent<DockImage>();
				dockImage.SetDataFromJson(MS,pilotFrame,DockImage.For.BOTH);
				// Darkens the MS texture to 69/255 on each RGB channel, about 27 percent
				// brightness, at full alpha.
				Color color = new Color(69F/255F,69F/255F,69F/255F,1F);
				pilotFrame.transform.Find("MS").GetComponent<UITexture>().color = color;
				// Stops after the first matching pilot.
				break;
			}
		}
	}

	//スキルの切替
	public void ChgSkillExplan(){
		// Called when the SkillFrame selection changes; it reads the selected label rather than an
		// index.
		Transform containerTr = GameObject.FindGameObjectWithTag("DetailContainer").transform;
		string skillKey = GameObject.Find("SkillFrame/Label").GetComponent<UILabel>().text;
		foreach(IDictionary skill in skills){
			if(skill["name"].ToString()+"Lv."+skill["level"].ToString() == skillKey){
				GameObject.Find("SkillExplane").GetComponent<UILabel>().text = skill["explain"].ToString();
				GameObject.Find("SkillSlot").GetComponent<UILabel>().text = skill["slot"].ToString();
				//自身のスキル以外なら決定ボタンをONに
				if(skillItemCount < 1){
					containerTr.Find("PilotStatusWindow/DecideButton").GetComponent<UIButton>().isEnabled = false;
				}else{
					if(skill.Contains("org_skill")){
						if (GAWUtils.GetInt(skill,"org_skill") == 0){
							containerTr.Find("PilotStatusWindow/DecideButton").GetComponent<UIButton>().isEnabled = true;
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// The first call places the popup at the origin and fires "start"; the next call fires "close"
	/// without moving it.
	/// </summary>
	public void Toggle(){
		if(!isShowing){
			this.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Moves this popup off to x = 1000, re-shows the Popup under DetailPopPanel and destroys the
	/// MessagePopPanel object.
	/// </summary>
	public void removeMenu(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(),AudioClipLoader.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);

		this.gameObject.transform.localPosition = new Vector3(1000f,0f,0f);
		Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
	}

	public void  OnPressedDesitionBtn(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),AudioClipLoader.Instance);

		// This is the same guard as the button state, so a press with no items plays the sound and
		// sends nothing.
		if(skillItemCount < 1) {
			return;
		}

		string urlPath = "/api/unit/skill_delete_pilot";
		ServerRequestJson request = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + urlPath, ResponseType.Text, 0,30,true);

		// This runs when the request completes. The server's own result is in req.Error and
		// decides between the failure and success branches, and a fresh DockResponse replaces the
		// shared one each time.
		request.SuccessRequestEvent += (ServerRequestJson req, IDictionary jsonResponse) => {

			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();

			IDictionary errorResponse = req.Error;
			// MiniJSON parses integers as long, so the code is unboxed to long before narrowing to
			// int.
			DockResponseManager.m_response.error.error_code = (int)(long)errorResponse["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errorResponse["error_message"];

			Debug.Log("errorCode: "+DockResponseManager.m_response.error.error_code);

			// A nonzero code with an empty message falls through to the success branch.
			if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				ErrorManager.Instance.ShowError(
					DockResponseManager.m_response.error.error_code,
					DockResponseManager.m_response.error.error_message);
				// Code 300 closes both panels and opens the result popup with a message that the
				// delete item is missing and deletion failed. Other error codes only show the
				// error.
				if(DockResponseManager.m_response.error.error_code == 300) {
					if(GameObject.FindGameObjectWithTag("DetailPopPanel")) {
						GameObject.Destroy (GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
					}
					if(GameObject.FindGameObjectWithTag("MessagePopPanel")) {
						GameObject.Destroy (GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
					}
					GameObject popobj = GameObject.Instantiate(rusultPopPrefab) as GameObject;
					popobj.transform.Find ("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "スキル削除アイテムを持っていません。"+"\nスキル削除に失敗しました。";
				}
			}else {
				//成功
				if(GameObject.FindGameObjectWithTag("DetailPopPanel")) {
					GameObject.Destroy (GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
				}
				if(GameObject.FindGameObjectWithTag("MessagePopPanel")) {
					GameObject.Destroy (GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
				}
				//成功のポップアップを出す。

				GameObject popobj = GameObject.Instantiate(rusultPopPrefab) as GameObject;

				// The response's item data replaces the shared cache, and the local count is taken
				// from it for the result message.
				DockResponseManager.skill_delete_items = jsonResponse["skill_delete_items"] as IDictionary;
				IDictionary skillPilotItem = DockResponseManager.skill_delete_items["pilot"] as IDictionary;
				skillItemCount = int.Parse(skillPilotItem["count"].ToString());

				DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);

				// The result text is the deleted skill's name and level with a deleted notice,
				// then the remaining item count in red.
				IDictionary deleteSkill = jsonResponse["delete_skill"] as IDictionary;
				popobj.transform.Find ("Popup/Container/Body/CheckText").GetComponent<UILabel>().text =
					deleteSkill["name"].ToString()+"Lv."+deleteSkill["level"].ToString()+"を削除しました。"
					+"\nスキル削除 [ff0000]"+skillItemCount.ToString();
			}

		};

		request.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};

		// The slot comes from the SkillSlot label set in PilotSetting or ChgSkillExplan; int.Parse
		// throws if that label is not a number.
		string skillDelParams = MiniJSON.Json.Serialize(new Dictionary<string, object>
		                                         {
			{"user_unit_id",user_unit_id},
			{"slot",int.Parse(GameObject.Find("SkillSlot").GetComponent<UILabel>().text)}
		});

		// The JSON goes in the "input" field next to the current nonce from ApiManager.
		WWWForm form = new WWWForm();
		form.AddField("post_nonce",ApiManager.Nonce);
		form.AddField("input", skillDelParams);

		StartCoroutine(request.Request(form));

	}
}
