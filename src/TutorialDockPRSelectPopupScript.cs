/*
 * Drives a tutorial version of the dock detail popup. Instead of asking the server, it reads a
 * bundled JSON file for the first unit and pilot and fills the scene's "DetailContainer" status
 * window with that data. Start opens the popup through Toggle, loads the dummy data, fills the UI
 * with MSSetting and advances MSPilotTutorial.currentStep. It then disables the close, detail,
 * skill and cancel buttons, which leaves the decision button as the way forward.
 * OnPressedDesitionBtn clears the detail and message panels, shows the result popup and advances
 * the tutorial step again. The priority slider methods fill attack_priority and defense_priority,
 * which ChgPriority posts to the server.
 */
using UnityEngine;
using System.Collections;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Manager;
using System.Collections.Generic;
using Evmelio.Util;
using System;

public class TutorialDockPRSelectPopupScript : MonoBehaviour
{
	/// <summary>
	/// Parsed with long.Parse by ChgPriority, so it must hold a whole number in long range when a
	/// priority change is sent.
	/// </summary>
	public string user_unit_id;
	public GameObject msDetailPrefab;
	public GameObject prDetailPrefab;
	public GameObject sellDesitionPrefab;
	public GameObject prsellDesitionPrefab;
	public GameObject dropCheckPrefab;
	public GameObject skillDetailPrefab;
	public GameObject skillDetailPRPrefab;
	public GameObject rusultPopPrefab;

	/// <summary>
	/// Holds the first entry of the dummy file's "units" list; SetDummyTutorialData must fill it
	/// before MSSetting reads it.
	/// </summary>
	private System.Collections.IDictionary unit;
	/// <summary>
	/// Holds the first entry of the dummy file's "pilots" list; MSSetting reads its "unit_id",
	/// "total_cost" and "pilot_matches" keys.
	/// </summary>
	private System.Collections.IDictionary pilot;

	/// <summary>
	/// Tracks which trigger Toggle fires next; it starts false, so the first call opens the popup.
	/// </summary>
	private bool isShowing;
	public Animator animator;

	public string pilot_id;
	public string ms_id;

	/// <summary>
	/// Set by showSliderCount to a value from 0 to 9 and sent by ChgPriority.
	/// </summary>
	private int attack_priority;
	private int defense_priority;

	void Start () {
		// Toggle runs first, so the popup moves to the local origin and plays its "start"
		// animation before its contents are filled.
		Toggle ();
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive (true);
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive (false);
		// The dummy data must load before MSSetting, because MSSetting reads the unit and pilot
		// fields without checking them for null.
		SetDummyTutorialData();
		MSSetting ();
		// This is the first of two step increments in this class; OnPressedDesitionBtn does the
		// second one.
		MSPilotTutorial.currentStep++;

		// These four buttons stay disabled while the tutorial popup is open, so they do nothing
		// when pressed.
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("CloseButton").GetComponent<UIButton> ().isEnabled = false;
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/DetailBtn").GetComponent<UIButton> ().isEnabled = false;
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/SkillPanel/SkillDetail").GetComponent<UIButton> ().isEnabled = false;
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/CancelButton").GetComponent<UIButton> ().isEnabled = false;
	}

	void SetDummyTutorialData(){
		// Loads the TextAsset at Resources path "Dummy/Dock/dock_dummy". If the asset is missing,
		// the cast yields null and data.text throws.
		object obj = Resources.Load("Dummy/Dock/dock_dummy", typeof(TextAsset));
		TextAsset data = (TextAsset)obj;
		Debug.Log (data.text);
		var jsonData = (MiniJSON.Json.Deserialize (data.text) as System.Collections.IDictionary);
		System.Collections.IList unitList = jsonData ["units"] as System.Collections.IList;
		System.Collections.IList pilotList = jsonData ["pilots"] as System.Collections.IList;

		// Only index 0 of each list is used; an empty list makes this indexer throw.
		unit = unitList [0] as System.Collections.IDictionary;
		pilot = pilotList [0] as System.Collections.IDictionary;
	}

	void MSSetting(){
		// An attack_priority of exactly "10" gives the frame the leader sprite. Any other value
		// leaves the frame sprite unchanged.
		if (unit ["attack_priority"].ToString () == "10") {
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame").GetComponent<UISprite> ().spriteName = "frm_unitleader";
		}

		// The priority warning and priority button are toggled only in the "DockPartySetting"
		// scene. In that scene, a leader hides the priority button and shows the warning instead.
		if (Application.loadedLevelName == "DockPartySetting") {
			if (unit ["attack_priority"].ToString () == "10") {
				GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityWarning").gameObject.SetActive (true);
				GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityBtn").gameObject.SetActive (false);
			} else {
				GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityWarning").gameObject.SetActive (false);
				GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityBtn").gameObject.SetActive (true);
			}
		}

		// DockImage receives the unit's "unit_id" and, as "pilot_id", the pilot's "unit_id" key,
		// and draws both onto the MSFrame under this popup's own transform.
		System.Collections.IDictionary unit_json_dic = new System.Collections.Generic.Dictionary<string, object>();
		unit_json_dic.Add("unit_id", unit["unit_id"]);
		unit_json_dic.Add("pilot_id", pilot["unit_id"]);
		GameObject unitImage = base.transform.Find("Container/StatusWindow/MSFrame").transform.gameObject;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(unit_json_dic, unitImage, DockImage.For.BOTH);

		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Name").GetComponent<UILabel>().text= unit["ms_name"].ToString();

		// Maps rarity codes to sprites: 1 to n, 2 to np, 3 and 4 to r, 5 to 7 to rp, 8 and 9 to
		// sr, 10 to srp, and 13 to ur. Codes 11 and 12, and any unlisted code, leave the rarity
		// sprite as it was.
		switch(unit["rarity"].ToString())
		{
		case "1":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_n";
			break;
		case "2":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_np";
			break;
		case "3":
		case "4":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_r";
			break;
		case "5":
		case "6":
		case "7":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_rp";
			break;
		case "8":
		case "9":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_sr";
			break;
		case "10":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_srp";
			break;
		case "13":
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_ur";
			break;
		}

		string range_type = unit ["ms_type"].ToString ();
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Type").GetComponent<UISprite> ().spriteName = ImageUtil.GetSpriteNameByRangeType (range_type);

		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Level").GetComponent<UILabel>().text= unit["level"]+"/"+unit["max_level"];

		// Shows 100 minus the stored exp. For example, exp 30 gives the label 70 and a slider
		// value of 0.7.
		int next_exp = 100 - int.Parse(unit["exp"].ToString());
		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text= next_exp.ToString();
		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/NextLevelBar").GetComponent<UISlider>().value =next_exp/100f;

		// limitover_part from 1 to 4 fills that many of the four limit slots with v1 to vN and
		// sets the rest to "none". Any other value leaves all four sprites untouched.
		if (int.Parse (unit ["limitover_part"].ToString ()) == 1) {
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName ="ico_limit_v1";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName ="ico_limit_none";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName ="ico_limit_none";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName ="ico_limit_none";
		}else if(int.Parse (unit ["limitover_part"].ToString ()) == 2){
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName ="ico_limit_v1";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName ="ico_limit_v2";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName ="ico_limit_none";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName ="ico_limit_none";
		}else if(int.Parse (unit ["limitover_part"].ToString ()) == 3){
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName ="ico_limit_v1";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName ="ico_limit_v2";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName ="ico_limit_v3";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName ="ico_limit_none";
		}else if(int.Parse (unit ["limitover_part"].ToString ()) == 4){
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName ="ico_limit_v1";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName ="ico_limit_v2";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName ="ico_limit_v3";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName ="ico_limit_v4";
		}



		// up_unit comes from the pilot-select scene manager. Each pilot stat whose value is null
		// stays 0 instead of being parsed.
		System.Collections.IDictionary up_unit = GameObject.Find("TutorialDockPilotSelectSceneScript").GetComponent<TutorialDockPilotSelectSceneManager>().up_unit;
		int pilot_attack =0;
		if(up_unit["pilot_attack"] != null){
			pilot_attack = int.Parse(up_unit["pilot_attack"].ToString());
		}
		int pilot_defense =0;
		if(up_unit["pilot_defense"] != null){
			pilot_defense = int.Parse(up_unit["pilot_defense"].ToString());
		}
		int pilot_cost =0;
		if(up_unit["pilot_cost"] != null){
			pilot_cost = int.Parse(up_unit["pilot_cost"].ToString());
		}

		// With a pilot present, the label shows the total in cyan with a "(ms + pilot)" breakdown
		// on the second label. Without one, it shows only the unit's "attack". Attack is parsed as
		// float and defense below as int.
		if(pilot != null){
			float base_attack = float.Parse(unit["ms_attack"].ToString());
			float p_attack = float.Parse(unit["pilot_attack"].ToString());
			float attack = float.Parse(unit["attack"].ToString());
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Attack").GetComponent<UILabel>().text= "[00ffff]"+attack+"[-]";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Attack2").GetComponent<UILabel>().text= "[00ffff]("+ base_attack +"+"+p_attack+")[-]";
		}else{
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Attack").GetComponent<UILabel>().text= string.Format("{0}", unit["attack"]);
		}

		if(pilot != null){
			int base_defense = int.Parse(unit["ms_defense"].ToString());
			int p_defense = int.Parse(unit["pilot_defense"].ToString());
			int defense = int.Parse(unit["defense"].ToString());
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Defense").GetComponent<UILabel>().text= "[00ffff]"+defense+"[-]";
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Defense2").GetComponent<UILabel>().text= "[00ffff]("+ base_defense+"+"+p_defense+")[-]";
		}else{
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Defense").GetComponent<UILabel>().text= string.Format("{0}", unit["defense"]);
		}
			
		// Field type "0" shows both field sprites with their current names. "1" and "2" show only
		// the first sprite and set it to ground or space. Other values change nothing.
		switch (unit["field_type"].ToString ()) {
			case "0":
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive(true);
				break;
			case "1":
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
				break;
			case "2":
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
				break;
		}

		System.Collections.IList skill_list = unit ["skills"] as System.Collections.IList;

		// Because of the break at the end of the loop body, only the first skill in the list is
		// shown.
		if (skill_list.Count > 0) {
			foreach (System.Collections.IDictionary skill in skill_list) {

					GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/SkillPanel/SkillDetail").gameObject.SetActive(true);


					GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/SkillPanel/Skill").GetComponent<UILabel>().text = skill ["name"].ToString() + "Lv" + skill ["level"].ToString();
					if (skill ["exp"] != null) {
						
						// The exp needed for the next skill level is level squared times 10 plus
						// 1. For example, level 3 with exp 40 gives 91, so the label shows 51 and
						// the bar 40/91, about 0.44.
						double next_exp_skill = (Math.Pow((double)int.Parse (skill ["level"].ToString ()), 2)) * 10 + 1;
						double next_skill = next_exp_skill - int.Parse (skill ["exp"].ToString ());
						int current_skill = int.Parse (skill ["exp"].ToString ());

						GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/SkillPanel/NextSkill").GetComponent<UILabel> ().text = next_skill.ToString ();
						GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/SkillPanel/SkillNextLevelBar").GetComponent<UISlider> ().value = (float)(current_skill/next_exp_skill);

					}
					break;
			}
		}
		// The cost text is cyan when the unit's pilot_cost is at least up_unit's pilot_cost, and
		// red otherwise. For example, 12 against 15 gives -3, which is red. Both branches show
		// total_cost as ms_cost plus the pilot's total_cost.
		if(int.Parse(unit["pilot_cost"].ToString())-pilot_cost>=0){
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/TotalCost").GetComponent<UILabel> ().text = "[00ffff]" + unit ["total_cost"] + "(" + unit ["ms_cost"] + "+" + pilot ["total_cost"] + ")[-]";
		}else{
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/TotalCost").GetComponent<UILabel> ().text = "[ff0000]" + unit ["total_cost"] + "(" + unit ["ms_cost"] + "+" + pilot ["total_cost"] + ")[-]";
		}

		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Movement").GetComponent<UILabel>().text= string.Format("{0}", unit["movement"]);

		// Sets star1 as the default match sprite. A matching entry overwrites it only for match
		// "0", "2" or "3", so "1" or no match keeps star1.
		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";

		// Looks for the pilot_matches entry whose ms_id equals the unit's unit_id and stops at the
		// first such entry.
		foreach (System.Collections.IDictionary match in (pilot["pilot_matches"] as System.Collections.IList)) {
			if (match ["ms_id"].ToString () == unit ["unit_id"].ToString ()) {
				switch (match ["match"].ToString ()) {
				case "0":
					GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star0";
					break;
				case "2":
					GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star2";
					break;
				case "3":
					GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star3";
					break;
				}
				break;
			}
		}

		// The confirmation text is set only in the "DockPilotSelect" and "DockMSSelect" scenes. In
		// any other scene, ChkText keeps its existing text.
		if (Application.loadedLevelName == "DockPilotSelect") {
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/ChkText").GetComponent<UILabel> ().text = "このパイロットを搭乗させますか？";
		} else if (Application.loadedLevelName == "DockMSSelect") {
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/ChkText").GetComponent<UILabel> ().text = "このMSに搭乗させますか？";
		}

		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText2").GetComponent<UILabel>().text= "[ff0000]※必要指揮力が増減し、部隊編成に影響が出る可能性があります。";
	}

	/// <summary>
	/// Alternates between opening and closing. Opening also resets the local position to the
	/// origin, which undoes the offscreen offset that removeMenu applies.
	/// </summary>
	public void Toggle(){
		if(!isShowing){
			gameObject.transform.localPosition = new Vector3(0,0,0);
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			// Closing only fires the "close" trigger. The position is left as it is.
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Plays the close sound, moves this object to x = 1000 so it is out of view, and destroys the
	/// object tagged "DetailPopPanel".
	/// </summary>
	public void removeMenu(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		gameObject.transform.localPosition = new Vector3(1000,0,0);
		Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
	}

	/// <summary>
	/// Turns the slider value into a digit from 0 to 9, shown in the child "Num" label. Values
	/// below 1 are floored after scaling by 10, so 0.57 gives 5, and exactly 1.0 is capped at 9
	/// instead of 10.
	/// </summary>
	public void showSliderCount(GameObject obj){
		if (obj.GetComponent<UISlider> ().value == 1.0f) {
			obj.transform.Find ("Num").GetComponent<UILabel> ().text = "9";
		} else {
			obj.transform.Find ("Num").GetComponent<UILabel> ().text = Math.Floor (obj.GetComponent<UISlider> ().value * 10).ToString ();
		}

		// Only sliders named "AttackSlider" or "DefenseSlider" update a stored priority. The value
		// is read back from the label text just written.
		if (obj.name == "AttackSlider") {
			attack_priority = int.Parse (obj.transform.Find ("Num").GetComponent<UILabel> ().text);
		} else if (obj.name == "DefenseSlider") {
			defense_priority = int.Parse (obj.transform.Find ("Num").GetComponent<UILabel> ().text);
		}

	}

	/// <summary>
	/// Builds a JSON request to the priority endpoint with a 30-second timeout argument. The
	/// handlers are attached before the coroutine starts, so a response is always handled.
	/// </summary>
	public void ChgPriority(GameObject obj){

		string urlPath = "/api/unit/priority";
		ServerRequestJson mypage_request = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + urlPath, ResponseType.Text, 0, 30, true);
		mypage_request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
			#region ResponseSuccessProcess

			// Each response replaces the shared static DockResponseManager.m_response, so other
			// code that reads it sees this request's error data.
			DockResponseManager.m_response = new DockResponse ();
			DockResponseManager.m_response.error = new Error ();

			var jsonData = req.Error;

			// error_code arrives as a boxed long and is cast down to int.
			DockResponseManager.m_response.error.error_code = (int)((long)jsonData ["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)jsonData ["error_message"];

			Debug.Log ("errorCode: " + DockResponseManager.m_response.error.error_code);

			// An error popup appears only when the code is nonzero and the message is non-empty.
			// Otherwise, the passed object's TweenScale is played in reverse.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
			} else {
				obj.GetComponent<TweenScale> ().PlayReverse ();
			}

			#endregion ResponseSuccessProcess
		};
		// A transport failure is reported with code -1 and the failure reason as the message.
		mypage_request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason) {
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (-1, reason, null, string.Empty);
		};

		// Sends the current attack_priority and defense_priority, which are 0 unless
		// showSliderCount has set them.
		Dictionary<string, object> json_data = new Dictionary<string, object>()
		{
			{"user_unit_id", long.Parse(user_unit_id)},
			{"attack_priority", attack_priority},
			{"defense_priority", defense_priority},
		};

		string json_data_string = MiniJSON.Json.Serialize (json_data);
		WWWForm form = new WWWForm();

		// The body is posted as form fields: the nonce from ApiManager and the serialized JSON
		// under "input".
		form.AddField ("post_nonce", ApiManager.Nonce);
		form.AddField ("input", json_data_string);
		StartCoroutine(mypage_request.Request(form));
	}

	/// <summary>
	/// Resets both sliders to 0 and forces them to update, so their display refreshes at once.
	/// </summary>
	public void SetPriorityPop(GameObject obj){
		obj.transform.Find ("AttackSlider").GetComponent<UISlider> ().value = 0.0f;
		obj.transform.Find ("AttackSlider").GetComponent<UISlider> ().ForceUpdate ();

		obj.transform.Find ("DefenseSlider").GetComponent<UISlider> ().value = 0.0f;
		obj.transform.Find ("DefenseSlider").GetComponent<UISlider> ().ForceUpdate ();
	}

	public void OnPressedDesitionBtn(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Each panel is destroyed only if an object with its tag exists, so a panel that is
		// already gone is skipped.
		if (GameObject.FindGameObjectWithTag("DetailPopPanel"))
		{
			GameObject.Destroy (GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
		}

		if (GameObject.FindGameObjectWithTag("MessagePopPanel"))
		{
			GameObject.Destroy (GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
		}

		// Instantiates the result popup from its prefab and sets its check text to the completion
		// message.
		GameObject rusultPop = (GameObject)Instantiate(rusultPopPrefab);
		rusultPop.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "搭乗を完了しました。";


		// This second step increment is followed by checkTutorialSuccess, which is called only
		// when the "MSPilotTutorialRoot" object is found in the scene.
		MSPilotTutorial.currentStep++;
		GameObject tutGoObj = GameObject.Find ("MSPilotTutorialRoot");
		if (tutGoObj != null) {
			tutGoObj.GetComponent<MSPilotTutorial> ().checkTutorialSuccess ();
		}
	}
}
