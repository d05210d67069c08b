/*
 * Shows a popup that removes one skill from a unit by using up one skill-delete item. On Start it
 * plays the open animation and fills the labels from the cached data in DockResponseManager. The
 * unit is found through the id saved in PlayerPrefs under "dock_user_unit_id". The dropdown lists
 * only the deletable skills, and ChgSkillExplan keeps the selected slot and skill_type in step
 * with the selection; OnPressedDesitionBtn posts both to the server. The success callback stores
 * the returned error on DockResponseManager.m_response, then either shows an error or refreshes
 * the cached item and unit data and opens a result popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Util;

public class MSSkillDelPopScript : MonoBehaviour {

	[SerializeField] private GameObject resultPopPrefab;
	[SerializeField] private GameObject msDetailPrefab;
	[SerializeField] private Animator animator;
	[SerializeField] private UILabel checkText;
	[SerializeField] private UILabel msName;
	[SerializeField] private GameObject msFrame;
	[SerializeField] private UILabel msLevel;
	[SerializeField] private UILabel msNextLevel;
	[SerializeField] private UISlider msNextLevelSlider;
	[SerializeField] private UISprite[] msLimitSprites;
	[SerializeField] private UISprite msRarity;
	[SerializeField] private UISprite msRangeType;
	[SerializeField] private UILabel msTotalAttack;
	[SerializeField] private UILabel msDetailedAttack;
	[SerializeField] private UILabel msTotalDefence;
	[SerializeField] private UILabel msDetailedDefence;
	[SerializeField] private UILabel msSpeed;
	[SerializeField] private UILabel msMovement;
	[SerializeField] private UISprite[] msFieldTypes;
	[SerializeField] private UILabel msTotalCost;
	[SerializeField] private UIPopupList msSkillPopupList;
	[SerializeField] private UILabel currentSelectedSkillName;
	[SerializeField] private UILabel currentSelectedSkillDescription;
	[SerializeField] private UIButton confirmButton;
	[SerializeField] private UIButton cancelButton;
	
	/// <summary>
	/// InitializeUI always overwrites this from PlayerPrefs, so a value set in the inspector is
	/// never the one sent to the server.
	/// </summary>
	[SerializeField] private string user_unit_id;
	/// <summary>
	/// Number of skill-delete items held for this unit kind; any value below 1 keeps the confirm
	/// button disabled and makes the confirm handler return early.
	/// </summary>
	private int deleteMSSkillItemCount;
	private bool isShowing;
	/// <summary>
	/// Kept as text from the response and parsed to int only when the request is built.
	/// </summary>
	private string currentSelectedSkillSlot;
    /// <summary>
    /// Zero means no skill_type was read, and in that case the request leaves the key out.
    /// </summary>
    private int skill_type;

	private IList units;
	private IList pilots;
	private IList skills;
	
	/// <summary>
	/// {0} is the current item count and {1} the count after one is used, shown in red through the
	/// NGUI colour tag.
	/// </summary>
	private const string itemMessage = "スキル削除{0}→[FF0000]{1}[-]";
	private const string deleteItemNotEnoughMessage = "[FF0000]アイテムを所持していません[-]";
	private const string deleteFailureMessage = "スキル削除アイテムを持っていません。\nスキル削除に失敗しました。";

	void Start () {
		OpenDialogWithAnimation();
		InitializeUI();	
	}
	
	private void InitializeUI () {
		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;

		// レスポンスのユニット情報から target のユニット情報を探して取り出す
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		IDictionary unit = null;
		foreach (IDictionary tmpUnit in units) {
			// Ids are compared as strings, so the match works whatever numeric type the response
			// used for user_unit_id.
			if (tmpUnit["user_unit_id"].ToString() == user_unit_id) {
				unit = tmpUnit;
				break;
			}
		}

		// This reads the "ms" entry before the null check on skill_delete_items further down, so
		// it checks for missing item data itself and counts that as zero items.
		IDictionary skillItem = DockResponseManager.skill_delete_items != null ? DockResponseManager.skill_delete_items["ms"] as IDictionary : null;
		deleteMSSkillItemCount = skillItem != null ? int.Parse (skillItem ["count"].ToString ()) : 0;
		// The built-in template is used only when no item data is cached; otherwise the item's
		// name replaces the leading text and the same two placeholders follow.
		string itemMessageTmp = itemMessage;
		if (DockResponseManager.skill_delete_items != null) {
            IDictionary skill_delete_item = DockResponseManager.skill_delete_items["ms"] as IDictionary;
            string item_name = skill_delete_item["name"].ToString();
			itemMessageTmp = item_name + "{0}→[FF0000]{1}[-]";
		}

		// Example: a count of 3 gives "<name>3→2", with the 2 in red. A count of 0 would give
		// "0→-1", which the next check replaces with the not-enough message.
		checkText.text = string.Format(itemMessageTmp, deleteMSSkillItemCount, deleteMSSkillItemCount - 1);
        if (deleteMSSkillItemCount < 1)
        {
            checkText.text = deleteItemNotEnoughMessage;
			confirmButton.isEnabled = false;
        }
		
		// When attack_priority is "10", the frame uses a different sprite from its prefab default.
		if (unit["attack_priority"].ToString () == "10") {
			msFrame.GetComponent <UISprite> ().spriteName = "frm_unitleader_sht";
		}
		
		// This needs an object named DockImageManager in the scene; the unit's image is loaded
		// into msFrame by unit_id.
		var dockImage = GameObject.Find ("DockImageManager").GetComponent <DockImage> ();

        Dictionary<string, object> paramUnit = new Dictionary<string, object>();
        paramUnit.Add("unit_id", unit["unit_id"]);
		dockImage.SetDataFromJson (paramUnit, msFrame, DockImage.For.MS);
				
		// 機体名
		msName.text = unit["ms_name"].ToString ();

		// レアリティ
		msRarity.spriteName = ImageUtil.GetSpriteNameByRarity (GAWUtils.GetInt (unit, "rarity"));

		// 距離
		msRangeType.spriteName = ImageUtil.GetSpriteNameByRangeType (GAWUtils.GetInt (unit, "ms_type"));
		
		// 機体レベル
		msLevel.text = unit["level"] + "/" + unit["max_level"];
		
		// 次のレベルまでの残り経験値
		int nextLevelMargin = 100 - int.Parse (unit["exp"].ToString ());
		// exp is treated as a value out of 100: exp 35 gives a label of 65 and a slider value of
		// 0.35.
		int nextLevelbar = int.Parse (unit["exp"].ToString ());
		msNextLevel.text = nextLevelMargin.ToString ();
		msNextLevelSlider.value = nextLevelbar / 100f;
		
		// リミット解除状態
		int limitLevel = int.Parse (unit["limitover_part"].ToString ());
		// Every limit sprite is made visible. With limitLevel 2 and four sprites, they become
		// ico_limit_v1, ico_limit_v2, ico_limit_none and ico_limit_none.
		for (int i = 0; i < msLimitSprites.Length; i++) {
			msLimitSprites [i].gameObject.SetActive (true);
			msLimitSprites [i].spriteName = limitLevel >= (i + 1) ? "ico_limit_v" + (i + 1) : "ico_limit_none";
		}
		
		// 攻撃力
		msTotalAttack.text = unit["attack"].ToString ();
		// The breakdown label is written only when the pilot adds a non-zero value; otherwise it
		// keeps whatever text the prefab gave it.
		if (unit.Contains ("pilot_attack")) {
			if (unit ["pilot_attack"].ToString () != "0") {
				msDetailedAttack.text = "(" + unit["ms_attack"].ToString () + "+" + unit["pilot_attack"] + ")";
			}
		}
		
		// 防御力
		msTotalDefence.text = unit["defense"].ToString ();
		if (unit.Contains ("pilot_defense")) {
			if (unit ["pilot_defense"].ToString () != "0") {
				msDetailedDefence.text = "(" + unit["ms_defense"].ToString () + "+" + unit["pilot_defense"] + ")";
			}
		}

		// スキル ※ポップアップのリストをここで作る
		skills = unit["skills"] as IList;
		bool hasSkillToDelete = false;
		// A skill without a "deletable" key counts as deletable; a skill with the key passes only
		// when its value is 1. The first skill that passes becomes the initial selection.
		foreach (IDictionary skill in skills) {
			// 削除できないスキルは含めない
			if (skill.Contains ("deletable")) {
				if (GAWUtils.GetInt(skill, "deletable") != 1) {
					continue;
				}
			}
			if (!hasSkillToDelete) {
				// 選択中の行に情報を表示
				currentSelectedSkillName.text = skill["name"].ToString () + "Lv." + skill["level"].ToString ();
				currentSelectedSkillDescription.text = skill["explain"].ToString ();
				currentSelectedSkillSlot = skill["slot"].ToString ();

				// skill_type を取得
                if (skill.Contains("skill_type"))
                {
                    skill_type = int.Parse(skill["skill_type"].ToString());
                }
				hasSkillToDelete = true;
			}
			// Entries use the same "name" + "Lv." + "level" text that ChgSkillExplan compares
			// against, so both places must build it the same way.
			msSkillPopupList.items.Add (skill["name"].ToString () + "Lv." + skill["level"].ToString ());
		}
		// 削除できるスキルが一つもなかったら決定ボタンを押せないようにしておく
		if (!hasSkillToDelete) {
			confirmButton.isEnabled = false;
		}

		// コスト
		if (unit["pilot_cost"] != null) {
			if (unit["pilot_cost"].ToString () != "0") {
				msTotalCost.text = unit ["total_cost"].ToString () + "(" + unit ["ms_cost"].ToString () + "+" + unit ["pilot_cost"].ToString () + ")";
			} else {
				msTotalCost.text = unit ["total_cost"].ToString ();
			}
		} else {
			msTotalCost.text = unit ["total_cost"].ToString ();
		}
		
		// 移動速度
		msSpeed.text = unit["speed"].ToString ();

		// 移動力
		msMovement.text = unit["movement"].ToString ();

		// 地形適性
		if (unit["field_type"].ToString() == "0") {
			// 全地形適性
			msFieldTypes [0].gameObject.SetActive (true);
			msFieldTypes [1].gameObject.SetActive (true);
		} else {
			// 単地形適性
			msFieldTypes [0].gameObject.SetActive (true);
			msFieldTypes [0].spriteName = ImageUtil.GetSpriteNameByFieldType (unit ["field_type"].ToString ()) + "_s";
		}
	}
	
	// ドロップダウンでの選択が変わったときの処理
	public void ChgSkillExplan () {
		// This looks up the skill whose "name" + "Lv." + "level" text equals the name label's
		// current text, and stops at the first match if two skills share that text.
		foreach (IDictionary skill in skills) {
			if (skill["name"].ToString() + "Lv." + skill["level"].ToString() == currentSelectedSkillName.text) {

                // 説明、スロット番号を切り替え
                currentSelectedSkillDescription.text = skill["explain"].ToString ();
				currentSelectedSkillSlot = skill["slot"].ToString ();

                // skill_type を取得
                if (skill.Contains("skill_type"))
                {
                    skill_type = int.Parse(skill["skill_type"].ToString());
                }
				
				// 削除アイテム数が 0 の場合には、無条件で決定ボタンを押せないようにしておく
				if (deleteMSSkillItemCount < 1) {
					confirmButton.isEnabled = false;
				} else if (skill.Contains ("deletable")) {
					if (GAWUtils.GetInt (skill, "deletable") == 1) {
						confirmButton.isEnabled = true;
					}
				}
				break;
			}
		}
	}
	
	public void Toggle () {
		// isShowing records which trigger was sent last, so each call to Toggle flips between the
		// open and close animations.
		if (!isShowing) {
			OpenDialogWithAnimation();
		} else {
			CloseDialogWithAnimation();
		}
	}
	
	private void OpenDialogWithAnimation () {
		// Moves the popup back to the centre, because cancelling parks it off screen at x = 1000
		// instead of destroying it.
		transform.localPosition = new Vector3 (0, 0, 0);
		animator.SetTrigger ("start");
		isShowing = true;
	}
	
	private void CloseDialogWithAnimation () {
		animator.SetTrigger ("close");
		isShowing = false;
	}
	
	/// <summary>
	/// Cancelling hides this popup by moving it away, shows the detail panel's "Popup" child again
	/// and destroys the message panel.
	/// </summary>
	public void OnCancelButtonPressed() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(1000, 0, 0);
		Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
	}
	
	
	// 決定ボタン
	public void OnPressedDesitionBtn() {
		
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		// アイテムが 0 個ならなにもしないで終了
		if (deleteMSSkillItemCount < 1) {
			return;
		}
		
		// リクエスト送信
		string api_name = "/api/unit/skill_delete_ms";
		
		FenvaTo.ServerRequest.ServerRequestJson request = FenvaTo.ServerRequest.ServerRequest
			.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + api_name, FenvaTo.ServerRequest.ResponseType.Text);
		
		// Both handlers are attached before the request coroutine starts, so they are in place
		// when it finishes.
		request.SuccessRequestEvent += OnDeleteSkillRequestSucceeded;
		request.FailRequestEvent += OnDeleteSkillRequestFailed;

		Dictionary<string, object> input_data = new Dictionary<string, object>();
		input_data["user_unit_id"] = user_unit_id;
		// The slot is sent as an int, so currentSelectedSkillSlot must hold numeric text by this
		// point.
		input_data["slot"] = int.Parse(currentSelectedSkillSlot);
        if (skill_type != 0) {
            input_data["skill_type"] = skill_type;
        }
		string json = MiniJSON.Json.Serialize(input_data);
		
		WWWForm form = new WWWForm();
		// The server receives the nonce and the JSON payload as two separate form fields.
		form.AddField ("post_nonce", Evmelio.Manager.ApiManager.Nonce);
		form.AddField ("input", json);
		
		StartCoroutine(request.Request(form));
	}
	
	private void OnDeleteSkillRequestSucceeded(FenvaTo.ServerRequest.ServerRequestJson req , IDictionary jsonResponse) {

		// エラーコードにより、処理判断
		DockResponseManager.m_response = new DockResponse();
		DockResponseManager.m_response.error = new Error();
		
		IDictionary error = req.Error;
		
		// The boxed value has to be a long for this unboxing to work; unboxing it straight to int
		// would throw an InvalidCastException.
		DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
		DockResponseManager.m_response.error.error_message = (string)error["error_message"];
		
		Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
		
		// The error is shown only when the code is non-zero and the message is non-empty. A
		// non-zero code with an empty message falls through to the success branch.
		if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != String.Empty) {
			Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			
			// スキル削除でエラーが発生したら失敗メッセージを表示
			if (DockResponseManager.m_response.error.error_code == 300) {
				if (GameObject.FindGameObjectWithTag("DetailPopPanel")) {
					Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
				}
				
				if (GameObject.FindGameObjectWithTag("MessagePopPanel")) {
					Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
				}
				
				var resultPopup = (GameObject)Instantiate(resultPopPrefab);

				var label = resultPopup.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>();
				label.text = deleteFailureMessage;
			}
		} else {
			// On success, both panels are destroyed before the result popup is created, so only
			// the result stays on screen.
			if (GameObject.FindGameObjectWithTag("DetailPopPanel")) {
				Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
			}
			
			if (GameObject.FindGameObjectWithTag("MessagePopPanel")) {
				Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
			}
			
			var resultPopup = (GameObject)Instantiate(resultPopPrefab);
			IDictionary deleteedSkillData = jsonResponse["delete_skill"] as IDictionary;
			IDictionary skillDeleteItemData = jsonResponse["skill_delete_items"] as IDictionary;
			IDictionary msItem = skillDeleteItemData["ms"] as IDictionary;
			// The cached item data is replaced with the server's data, so the next popup opened
			// reads the new count.
			DockResponseManager.skill_delete_items = skillDeleteItemData;

			// リクエストに成功したら、レスポンスに合わせて機体情報アイコンの再生成
			DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
			string itemMessageTmp = "スキル削除";
			if (DockResponseManager.skill_delete_items != null) {
				IDictionary skill_delete_item = DockResponseManager.skill_delete_items["ms"] as IDictionary;
				string item_name = skill_delete_item["name"].ToString();
				itemMessageTmp = item_name + "";
			}
			
			var label = resultPopup.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>();
			// Example text: "<skill>Lv.2を削除しました。\n<item name>4", where the remaining item count is
			// drawn in red.
			label.text = deleteedSkillData["name"].ToString () + "Lv." + deleteedSkillData["level"].ToString () + "を削除しました。\n" + itemMessageTmp + "[ff0000]" + msItem["count"].ToString();
		}
	}
	
	// リクエストが失敗したら呼ばれる
	public void OnDeleteSkillRequestFailed(FenvaTo.ServerRequest.IServerRequest loginRequest, string reason) {
		
		// Failures at the request level use the generic request-failed code together with the
		// reason that was passed in.
		Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
	}
}
