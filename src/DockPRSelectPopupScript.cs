/*
 * Shows the confirmation popup for putting a pilot on a machine in the dock scenes, with a preview
 * of the resulting stats before the change is committed. Start opens the popup and posts a request
 * with execute false to the embark endpoint; its response fills unitDict and pilotDict, and
 * SetDataToGameObjects draws the status window, coloring each stat against a baseline unit. The
 * decide button posts the same endpoint with execute true, using the ids SetDataToGameObjects
 * stored, then refreshes DockResponseManager's cached data and shows a result popup. Buttons stay
 * disabled from Awake until the preview succeeds. Other handlers open detail, sell, skill, parts
 * and priority popups over this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using Evmelio.Util;
using MiniJSON;
using UnityEngine;
using Evmelio.Manager;
using FenvaTo.ServerRequest;
using Evmelio.Common;

/// <summary>
/// ドック画面の能力値表示Popupコンポーネント
/// </summary>
/// <remarks>
/// 部隊Popupについてはリマック内
/// </remarks>
public class DockPRSelectPopupScript : MonoBehaviour
{

	/// <summary>
	/// Relative endpoint shared by the preview and the commit request; Start fills in
	/// /api/unit/embark when the inspector leaves it empty.
	/// </summary>
	public string apiEmbarkPath;
	/// <summary>
	/// The preview success handler sets this from the response, and on DockMSSelect or
	/// DockPilotSelect SetDataToGameObjects then replaces it with the saved PlayerPrefs value; the
	/// commit request, the priority change and the skill popup all read it afterwards.
	/// </summary>
	public string user_unit_id;			//指定したMSのユニットID
	public string user_pilot_unit_id;	//指定したパイロットのユニットID
	public GameObject msDetailPrefab;		//MS詳細画面Prefab
	public GameObject prDetailPrefab;		//パイロット詳細画面Prefab
	public GameObject sellDesitionPrefab;	//売却確認ポップアップ(MS選択画面)
	public GameObject prsellDesitionPrefab;	//売却確認ポップアップ(パイロット選択画面)
	public GameObject dropCheckPrefab;		//降艇確認ポップアップ
	public GameObject skillDetailPrefab;    //スキル詳細画面(MS)
	public GameObject skillDetailPRPrefab;	//スキル詳細画面(パイロット)
	public GameObject rusultPopPrefab;		//確認ポップアップ
	public UIButton closeButton;
	public UIButton firstDetailButton;
	public UIButton secondDetailButton;
	public UIButton cancelButton;
	public UIButton decideButton;
	private bool readerFlog;
	private int ori_attackNum;
	private int ori_defenseNum;
	/// <summary>
	/// References to DockResponseManager's unit and pilot lists, taken when the status window is
	/// built; SetDataToGameObjects searches them by user_unit_id.
	/// </summary>
	private IList units = null;
	private IList pilots = null;
	/// <summary>
	/// The unit and pilot objects of the preview response; the attack, defense, cost and speed
	/// labels read unitDict rather than the cached list entry, so they show the values returned for
	/// this boarding.
	/// </summary>
	private IDictionary unitDict;
	private IDictionary pilotDict;
	/// <summary>
	/// Baseline for the increase or decrease coloring; when it is missing or its attack does not
	/// parse as an integer, attack, defense and total_cost are forced to "0".
	/// </summary>
	private IDictionary altUnitDict;
	/// <summary>
	/// Tracks which way Toggle goes next; false means the next call opens the popup.
	/// </summary>
	private bool isShowing = false;
	public Animator animator;
	/// <summary>
	/// pilot_id and ms_id are set only when SetDataToGameObjects finds matching entries, and the
	/// detail buttons store them in PlayerPrefs; until then they keep their inspector values.
	/// </summary>
	public string pilot_id;
	public string ms_id;				//指定したMSのpilotIDに紐づいたMSのインスタンスID
	/// <summary>
	/// Priorities picked on the sliders, 0 to 9 through showSliderCount, and sent by ChgPriority;
	/// both start at 0.
	/// </summary>
	private int attack_priority;
	private int defense_priority;

	/// <summary>
	/// 改造数パネル(Prefab)
	/// </summary>
	[SerializeField]
	private GameObject remodelingLabel;
	
	/// <summary>
	/// 改造数パネル(Prefab)
	/// </summary>
	[SerializeField]
	private PartsPanel[] remodelingPanel;

	/// <summary>
	/// 改造説明パネル(Prefab)
	/// </summary>
	[SerializeField]
	private PartsDetailPopUpScript _popUpScript;

	/// <summary>
	/// スキルパネル(Prefab)
	/// </summary>
	[SerializeField]
	private SkillPanel[] _skillPanel;

	/// <summary>
	/// sum receives the unit in remodelingSum while the status window is built, and partsDetailBtn
	/// later reads its _name and _explain entries by panel number.
	/// </summary>
	private RemodelingSumScript sum = new RemodelingSumScript();
	/// <summary>
	/// Its TitleChange result is matched against each skill's skill_type in SetDataToGameObjects to
	/// pick the panel that skill is drawn on.
	/// </summary>
	private SkillTitleChange _skillTitleChange = new SkillTitleChange();

	/// <summary>
	/// 画面起動直後(Start直前)に呼ばれる.<br />
	/// ボタンを使えなくしている.
	/// </summary>
	private void Awake()
	{
		//決定ボタンを無効にする
		closeButton.isEnabled = false;
		// Every button starts disabled so nothing can be pressed before the preview answers; the
		// success handler enables all five, the failure handler only close and cancel.
		firstDetailButton.isEnabled = false;
		secondDetailButton.isEnabled = false;
		cancelButton.isEnabled = false;
		decideButton.isEnabled = false;
	}
	/// <summary>
	/// ポップアップ起動時
	/// </summary>
	void Start()
	{
		// isShowing is still false here, so Toggle moves the popup to the origin and fires its
		// start trigger.
		Toggle();
		// The machine status window is shown and the pilot one hidden before the preview data
		// arrives; both lookups need an object tagged DetailContainer in the scene, otherwise the
		// chained call throws a null reference.
		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("PilotStatusWindow").gameObject.SetActive(false);

		if(string.IsNullOrEmpty(apiEmbarkPath))
		{
			// Fallback used when the inspector leaves apiEmbarkPath empty; OnPressedDesitionBtn
			// reads the same field later.
			apiEmbarkPath = "/api/unit/embark";
		}

		// Sends the preview request; its success handler is the only place the detail and decide
		// buttons get enabled.
		PRSelectResultSet();
		
	}
	/// <summary>
	/// 画面データ設定処理
	/// </summary>
	private void PRSelectResultSet()
	{
		// The request carries execute false, unlike the commit in OnPressedDesitionBtn, which
		// sends true; the response supplies the unit and pilot values drawn in the status window.
		var req = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiEmbarkPath);
		req.SuccessRequestEvent += (ServerRequestJson loginRequest, IDictionary jsonResponse) => {
			// The error is copied into a fresh DockResponseManager.m_response; the dialog callback
			// below reads its link when the dialog closes.
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary errorObj = loginRequest.Error;
			// MiniJSON returns integers as boxed longs, so the value is unboxed to long before
			// narrowing to int; a direct int cast would throw InvalidCastException.
			DockResponseManager.m_response.error.error_code = (int)(long)errorObj["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errorObj["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

			// error_title and link are optional in the error object; when absent they keep
			// whatever the new Error holds.
			if (errorObj.Contains("error_title")) {
				DockResponseManager.m_response.error.error_title = errorObj["error_title"].ToString();
			}
			if (errorObj.Contains("link")) {
				DockResponseManager.m_response.error.link = errorObj["link"].ToString().Trim();
			}

			// An error needs both a non-zero code and a non-empty message; a code of 0, or an
			// empty message, falls through to the success path.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				// Codes ErrorManager treats as common get its standard dialog with the link; other
				// codes show title and message, and closing that dialog follows the link if one
				// was sent, otherwise closes this popup through removeMenu.
				if (ErrorManager.HasCommonError(DockResponseManager.m_response.error.error_code)) {
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, DockResponseManager.m_response.error.link, string.Empty);
				} else {
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_title, DockResponseManager.m_response.error.error_message, () => {
						if (!string.IsNullOrEmpty(DockResponseManager.m_response.error.link)) {
							LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link);
						} else {
							removeMenu();
						}
					});

				}

			} else {
				// Keeps the preview unit and pilot for SetDataToGameObjects; the user_unit_id
				// taken here is replaced there on DockMSSelect and DockPilotSelect.
				unitDict = jsonResponse["unit"] as IDictionary;
				pilotDict = jsonResponse["pilot"] as IDictionary;
				user_unit_id = unitDict["user_unit_id"].ToString();

				SetDataToGameObjects();

				// Enabled only after SetDataToGameObjects returns, so decide cannot run before the
				// status window and its ids are set from this response.
				closeButton.isEnabled = true;
				firstDetailButton.isEnabled = true;
				secondDetailButton.isEnabled = true;
				cancelButton.isEnabled = true;
				decideButton.isEnabled = true;
			}
		};
		// On a transport failure only close and cancel come back, leaving the detail and decide
		// buttons locked.
		req.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
			closeButton.isEnabled = true;
			cancelButton.isEnabled = true;
		};
		var obj = new Dictionary<string, object>();
		// On DockMSSelect the saved ids are sent crosswise, dock_pilot_user_unit_id as
		// user_unit_id and dock_user_unit_id as pilot_user_unit_id, while DockPilotSelect sends
		// each key under its own name; SetDataToGameObjects reads them the same way. A missing key
		// sends 0, a non-numeric one makes long.Parse throw, and in any other scene neither id is
		// sent.
		obj["execute"] = false;
		if (Application.loadedLevelName == "DockMSSelect") {
			obj["user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_pilot_user_unit_id", "0"));
			obj["pilot_user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"));
		} else if (Application.loadedLevelName == "DockPilotSelect") {
			obj["user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"));
			obj["pilot_user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_pilot_user_unit_id", "0"));
		}
		var str = Json.Serialize(obj);
		var form = new WWWForm();

		// Every request in this class sends the nonce and the JSON string as the two form fields.
		form.AddField("post_nonce", ApiManager.Nonce);
		form.AddField("input", str);

		//リクエスト送信
		StartCoroutine(req.Request(form));
	}
	/// <summary>
	/// Alternates on each call: opening moves the popup to the origin and fires start, closing only
	/// fires close and leaves the position alone.
	/// </summary>
	public void Toggle()
	{
		if (!isShowing) {
			this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			animator.SetTrigger("start");
			isShowing = true;
		} else {
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// 能力画面引数なし呼び出し
	/// </summary>
	public void removeMenu()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// The popup is parked at x 1000, away from the origin Toggle uses, before the
		// DetailPopPanel-tagged object is destroyed; Destroy takes effect at the end of the frame.
		this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
	}

	/// <summary>
	/// スライダーの値が変わった時に呼び出される
	/// </summary>
	public void showSliderCount(GameObject obj)
	{
		// A full slider maps to 9, not 10; other values are scaled by ten and floored, so 0.57
		// shows 5 and 0.99 shows 9, keeping the range 0 to 9.
		if (obj.GetComponent<UISlider>().value == 1.0f) {
			obj.transform.Find("Num").GetComponent<UILabel>().text = "9";
		} else {
			obj.transform.Find("Num").GetComponent<UILabel>().text = Math.Floor(obj.GetComponent<UISlider>().value * 10).ToString();
		}
		// The label text is parsed back into the field chosen by the slider's object name; sliders
		// with any other name only update their label.
		if (obj.name == "AttackSlider") {
			attack_priority = int.Parse(obj.transform.Find("Num").GetComponent<UILabel>().text);
		} else if (obj.name == "DefenseSlider") {
			defense_priority = int.Parse(obj.transform.Find("Num").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// MS優先度の変更ボタン呼び出し処理
	/// </summary>
	public void ChgPriority(GameObject obj)
	{
		// Sends the current attack and defense priorities for user_unit_id; user_unit_id must hold
		// a numeric id by then, or long.Parse throws before the request is sent.
		string apiPath = "/api/unit/priority";

		var req = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiPath);
		req.SuccessRequestEvent += (ServerRequestJson loginRequest, IDictionary jsonResponse) => {
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary errorObj = loginRequest.Error;
			DockResponseManager.m_response.error.error_code = (int)(long)errorObj["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errorObj["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

			// Unlike the embark handlers, errors here show only code and message, with no title,
			// link or close callback.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			} else {
				// On success the TweenScale on the object passed by the caller is played in
				// reverse.
				obj.GetComponent<TweenScale>().PlayReverse();
			}
		};
		req.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		var obj1 = new Dictionary<string, object>() {
					{ "user_unit_id", long.Parse(user_unit_id)},
					{ "attack_priority", attack_priority},
					{ "defense_priority", defense_priority}
				};
		var str = Json.Serialize(obj1);
		var form = new WWWForm();

		form.AddField("post_nonce", ApiManager.Nonce);
		form.AddField("input", str);

		//リクエスト送信
		StartCoroutine(req.Request(form));
	}

	/// <summary>
	/// MS詳細Popup呼び出し
	/// </summary>
	public void OnPressedMSDetailBtn()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// Each detail, sell and pilot-out handler hides the Popup child of the
		// DetailPopPanel-tagged object rather than destroying it, then instantiates the next
		// prefab on top.
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		// ms_id is the machine found in SetDataToGameObjects; if no unit matched, it is whatever
		// the field held before.
		PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);
		Instantiate(msDetailPrefab);
	}

	/// <summary>
	/// パイロット詳細Popup呼び出し
	/// </summary>
	public void OnPressedPRDetailBtn()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		// pilot_id is set only when a cached pilot matched user_pilot_unit_id.
		PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
		Instantiate(prDetailPrefab);
	}

	/// <summary>
	/// MS売却確認Popup呼び出し
	/// </summary>
	public void OnPressedMSSellBtn()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(sellDesitionPrefab);
	}

	/// <summary>
	/// PR売却確認Popup呼び出し
	/// </summary>
	public void OnPressedPRSellBtn()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(prsellDesitionPrefab);
	}

	/// <summary>
	/// ダイアログを開いたときにスライダーを初期化
	/// </summary>
	/// <param name="obj"></param>
	public void SetPriorityPop(GameObject obj)
	{
		// Both sliders return to 0 and ForceUpdate refreshes them at once; attack_priority and
		// defense_priority change only when showSliderCount is called.
		obj.transform.Find("AttackSlider").GetComponent<UISlider>().value = 0.0f;
		obj.transform.Find("AttackSlider").GetComponent<UISlider>().ForceUpdate();
		obj.transform.Find("DefenseSlider").GetComponent<UISlider>().value = 0.0f;
		obj.transform.Find("DefenseSlider").GetComponent<UISlider>().ForceUpdate();
	}

	/// <summary>
	/// パイロット降艇確認Popup呼び出し
	/// </summary>
	public void OnPressedPilotOutBtn()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(dropCheckPrefab);
	}
	/// <summary>
	/// スキルポップアップ呼び出し
	/// </summary>
	public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		// This writes the current machine id into dock_user_unit_id, the same key the preview
		// request and SetDataToGameObjects read on the next run.
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		Instantiate(skillDetailPrefab);
		// The skill popup is found by the MessagePopPanel tag right after Instantiate, so the
		// first object found with that tag receives the four strings bound for this panel in
		// SetDataToGameObjects.
		GameObject obj = GameObject.FindWithTag("MessagePopPanel");
		var hogehoge = obj.transform.Find("Popup");
		hogehoge.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName, skillLevel, skillExp, skillExplain);
	}

	/// <summary>
	/// Prスキルポップアップ呼び出し
	/// </summary>
	public void OnPressedSkillDetailPRBtn()
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(skillDetailPRPrefab);
	}

	/// <summary>
	/// 降艇・Leader設定・改造確定ボタン押下時の通信メソッド
	/// </summary>
	public void OnPressedDesitionBtn()
	{

		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		//キャンセルボタンを無効にする
		//決定ボタンを無効にする
		closeButton.isEnabled = false;
		// Close, cancel and decide are locked while the commit is in flight; failure re-enables
		// these three, while success destroys the popup panels instead.
		cancelButton.isEnabled = false;
		decideButton.isEnabled = false;

		// Same endpoint as the preview but with execute true; the ids are sent as the strings held
		// in the fields rather than parsed to long.
		var req = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiEmbarkPath);
		req.SuccessRequestEvent += (ServerRequestJson loginRequest, IDictionary jsonResponse) => {
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary errorObj = loginRequest.Error;
			DockResponseManager.m_response.error.error_code = (int)(long)errorObj["error_code"];
			DockResponseManager.m_response.error.error_message = (string)errorObj["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

			if (errorObj.Contains("error_title")) {
				DockResponseManager.m_response.error.error_title = errorObj["error_title"].ToString();
			}
			if (errorObj.Contains("link")) {
				DockResponseManager.m_response.error.link = errorObj["link"].ToString().Trim();
			}

			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				if (ErrorManager.HasCommonError(DockResponseManager.m_response.error.error_code)) {
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, DockResponseManager.m_response.error.link, string.Empty);
				} else {
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_title, DockResponseManager.m_response.error.error_message, () => {
						if (!string.IsNullOrEmpty(DockResponseManager.m_response.error.link)) {
							LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link);
						} else {
							removeMenu();
						}
					});
				}
			} else {//成功だったら実行する
				// DockResponseManager is first adjusted with GetOffPilot on the machine id and
				// GetOffMS on the pilot id, then given the unit and pilot the server returned.
				DockResponseManager.GetOffPilot(user_unit_id);
				DockResponseManager.GetOffMS(user_pilot_unit_id);
				DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
				DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);
				// Both popup layers are destroyed only if present, then the result popup is
				// created and its CheckText label set to the completion message.
				if (GameObject.FindGameObjectWithTag("DetailPopPanel")) {
					Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
				}
				if (GameObject.FindGameObjectWithTag("MessagePopPanel")) {
					Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
				}
				GameObject hogehoge = Instantiate(rusultPopPrefab) as GameObject;
				hogehoge.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "搭乗を完了しました。";
			}
		};
		req.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
			closeButton.isEnabled = true;

			cancelButton.isEnabled = true;
			decideButton.isEnabled = true;
		};

		// user_unit_id and user_pilot_unit_id come from SetDataToGameObjects, which sets them only
		// on DockMSSelect and DockPilotSelect; elsewhere they keep the preview and inspector
		// values.
		var obj = new Dictionary<string, object> {
					{ "execute", true },
					{ "user_unit_id", user_unit_id},
					{ "pilot_user_unit_id", user_pilot_unit_id}
				};
		var str = Json.Serialize(obj);
		var form = new WWWForm();

		form.AddField("post_nonce", ApiManager.Nonce);
		form.AddField("input", str);

		//リクエスト送信
		StartCoroutine(req.Request(form));
	}

	/// <summary>
	/// サーバーから受信したデータを元に各Labelを更新する
	/// </summary>
	private void SetDataToGameObjects()
	{

		// Every node is found by path under the DetailContainer-tagged object, so renaming a child
		// in the prefab makes the matching lookup return null and the next call throw.
		GameObject DetailContainer = GameObject.FindGameObjectWithTag("DetailContainer") as GameObject; // 画面右側のステータスウィンドウ

		Transform statusWindow = DetailContainer.transform.Find("StatusWindow");
		Transform MSFrame = statusWindow.Find("MSFrame");
		Transform pilotFrame = statusWindow.Find("PilotFrame");

		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;
		IDictionary info = new Dictionary<string, object>();

		//alt_unitを探す
		if (Application.loadedLevelName == "DockMSSelect") {
			// Read crosswise to match the preview request: the machine id comes from
			// dock_pilot_user_unit_id and the pilot id from dock_user_unit_id.
			user_pilot_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
			user_unit_id = PlayerPrefs.GetString("dock_pilot_user_unit_id", "0");
			DockMSSelectSceneManager script = GameObject.FindObjectOfType<DockMSSelectSceneManager>();
			// The baseline starts as the scene manager's up_unit; if the cached unit with this id
			// already has a non-zero pilot_id, that entry becomes the baseline instead.
			altUnitDict = script.up_unit; //MS一覧画面のMSを取得
			//もし、すでに乗っていたらそちらを使う
			foreach (IDictionary unit in units) {
				if (unit["user_unit_id"].ToString() == user_unit_id && Convert.ToString(unit["pilot_id"]) != "0") {
					altUnitDict = unit;
					break;
				}
			}
		} else if (Application.loadedLevelName == "DockPilotSelect") {
			user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
			user_pilot_unit_id = PlayerPrefs.GetString("dock_pilot_user_unit_id", "0");
			DockPilotSelectSceneManager script = GameObject.FindObjectOfType<DockPilotSelectSceneManager>();
			altUnitDict = script.up_unit;//MS一覧画面のMSを取得
		}
		int currentAltAttack = 0;
		// Guards the comparisons below: with no baseline, or an attack that does not parse,
		// attack, defense and total_cost become "0", so any positive preview value shows as an
		// increase. Speed is not reset here.
		if (altUnitDict == null || !int.TryParse(altUnitDict["attack"].ToString(), out currentAltAttack)) {
			if (altUnitDict == null) {
				altUnitDict = new Dictionary<string, object>();
			}
			altUnitDict["attack"] = altUnitDict["defense"] = altUnitDict["total_cost"] = "0";
		}

		// Only the first cached unit whose user_unit_id matches is drawn, and the break at its end
		// stops the loop; if none matches, only the prompt labels after the loop are set.
		foreach (IDictionary unit in units) {
			if (unit["user_unit_id"].ToString() == user_unit_id) {
				ms_id = unit["user_unit_id"].ToString();
				var rarity = int.Parse(unit["rarity"].ToString());
				var ms_type = int.Parse(unit["ms_type"].ToString());

				// An attack_priority of "10" switches the machine frame to the leader sprite.
				if (unit["attack_priority"].ToString() == "10") {
					readerFlog = true;
					MSFrame.GetComponent<UISprite>().spriteName = "frm_unitleader_sht";
				}

				Transform rarityBG = MSFrame.Find("Rarity");
				rarityBG.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
				rarityBG.gameObject.SetActive(true);

				Transform typeBG = MSFrame.Find("Type");
				typeBG.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
				typeBG.gameObject.SetActive(true);

				// Only the pilot matching user_pilot_unit_id is used. info gets pilot_id first, so
				// the pilot image call sees only that key, while the machine image call after this
				// loop sees both; with no matching pilot it gets unit_id alone.
				foreach (IDictionary pilot in pilots) {
					if (pilot["user_unit_id"].ToString() == user_pilot_unit_id) {
						pilot_id = user_pilot_unit_id;
						// The pilot name and pilot image are skipped on DockMSMix and DockSale.
						if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale") {
							statusWindow.Find("PilotName").GetComponent<UILabel>().text = pilot["pilot_name"].ToString();
						}
						info.Add("pilot_id", pilot["unit_id"]);

						string pilotRarity = pilot["rarity"].ToString();

						Transform pilotRarityBG = pilotFrame.Find("Rarity");
						pilotRarityBG.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(pilotRarity);
						pilotRarityBG.gameObject.SetActive(true);

						UISprite matching = statusWindow.Find("MatchInfo").GetComponent<UISprite>();
						// The match icon falls back to ico_fit_star1 when the machine has no
						// ms_matches entry for this pilot's unit_id.
						matching.spriteName = "ico_fit_star1";
						foreach (IDictionary match in (IList)unit["ms_matches"]) {
							if (match["pilot_id"].ToString() == pilot["unit_id"].ToString()) {
								matching.spriteName = ImageUtil.GetSpriteNameByMatchLevel(match["match"].ToString());
								break;
							}
						}
						if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale") {
							GameObject obj = statusWindow.Find("PilotFrame").transform.gameObject;
							GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(info, obj, DockImage.For.PILOT);
						}
						break;
					}
				}
				info.Add("unit_id", unit["unit_id"]);
				GameObject obj1 = statusWindow.Find("MSFrame").transform.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(info, obj1, DockImage.For.MS);


				statusWindow.Find("Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();
				// The level, limit plates, stats, field type, skills and cost are drawn for every
				// ms_type except 6; for ms_type 6 the buttons below are disabled and the match
				// info hidden instead.
				if (unit["ms_type"].ToString() != "6") {
					//プログレスバー
					int reNextLevel = (100 - int.Parse(unit["exp"].ToString()));
					int exp = int.Parse(unit["exp"].ToString());
					statusWindow.Find("Level").GetComponent<UILabel>().text = unit["level"].ToString();
					statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + unit["max_level"].ToString();
					statusWindow.Find("NextLevel").GetComponent<UILabel>().text = reNextLevel.ToString();
					statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = exp / 100f;

					// 限界突破プレート呼び出し
					int lo = int.Parse(unit["limitover_part"].ToString());
					// Each plate shows its icon once limitover_part reaches its number, so a value
					// of 2 lights the first two plates and leaves the last two empty.
					statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = lo >= 1 ? "ico_limit_v1" : "ico_limit_none";
					statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = lo >= 2 ? "ico_limit_v2" : "ico_limit_none";
					statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = lo >= 3 ? "ico_limit_v3" : "ico_limit_none";
					statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = lo >= 4 ? "ico_limit_v4" : "ico_limit_none";

					//部隊パネル改造数
					sum.remodelingSum(unit, remodelingLabel, remodelingPanel);

					//ステータス画面

					// 数値の増減のチェック
					string colorCode = string.Empty;
					// Preview is compared with baseline: higher gets the [00ffff] color tag, lower
					// [ff0000], equal none; attack 1200 against 1000 gets [00ffff]. The breakdown
					// label is written only when pilot_attack is non-zero, otherwise Attack2 keeps
					// its previous text.
					if (int.Parse(unitDict["attack"].ToString()) > int.Parse(altUnitDict["attack"].ToString())) {
						colorCode = "[00ffff]";
					} else if (int.Parse(unitDict["attack"].ToString()) < int.Parse(altUnitDict["attack"].ToString())) {
						colorCode = "[ff0000]";
					}
					if (unitDict["pilot_attack"].ToString() != "0") {
						statusWindow.Find("Attack").GetComponent<UILabel>().text = colorCode + unitDict["attack"].ToString();
						statusWindow.Find("Attack2").GetComponent<UILabel>().text = colorCode + "(" + unitDict["ms_attack"].ToString() + "+" + unitDict["pilot_attack"].ToString() + ")";
					} else {
						statusWindow.Find("Attack").GetComponent<UILabel>().text = colorCode + unitDict["attack"].ToString();
					}

					// 数値の増減のチェック
					colorCode = string.Empty;
					if (int.Parse(unitDict["defense"].ToString()) > int.Parse(altUnitDict["defense"].ToString())) {
						colorCode = "[00ffff]";
					} else if (int.Parse(unitDict["defense"].ToString()) < int.Parse(altUnitDict["defense"].ToString())) {
						colorCode = "[ff0000]";
					}
					if (unitDict["pilot_defense"].ToString() != "0") {
						statusWindow.Find("Defense").GetComponent<UILabel>().text = colorCode + unitDict["defense"].ToString();
						statusWindow.Find("Defense2").GetComponent<UILabel>().text = colorCode + "(" + unitDict["ms_defense"].ToString() + "+" + unitDict["pilot_defense"].ToString() + ")";
					} else {
						statusWindow.Find("Defense").GetComponent<UILabel>().text = colorCode + unitDict["defense"].ToString();
					}

					// Field type 0 activates both icons with their prefab sprites, 1 and 2
					// activate only the first with the ground or space sprite, and any other value
					// leaves them untouched.
					switch (unit["field_type"].ToString()) {
						case "0":
							statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
							statusWindow.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
							break;
						case "1":
							statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
							statusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
							break;
						case "2":
							statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
							statusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
							break;
					}

					// skillMax is 0 when max_skill is absent and skillCount is 0 when awake_count
					// is absent; both go into TitleChange with the skill panels.
					int skillMax = unit.Contains("max_skill") ? GAWUtils.GetInt(unit, "max_skill") : 0;
					IList orderSkill = unit["skills"] as IList;
					int skillCount = 0;
					if (unit.Contains("awake_count")) {
						skillCount = int.Parse(unit["awake_count"].ToString());
					}
					List<int> byorder = _skillTitleChange.TitleChange(skillMax, skillCount, _skillPanel);

					// Each skill goes to the panel named SkillPanel plus count. Typed skills scan
					// byorder from slot 1 for their skill_type and clear the hit, so with byorder
					// [1,2,2] two skills of type 2 land on panels 2 and 3. If nothing matches
					// within skillMax steps, count ends at skillMax plus 1.
					if (orderSkill.Count > 0) {
						int count = 1;
						int untypedCount = 1;
						foreach (IDictionary skill in orderSkill) {
							count = untypedCount;
							int slot = int.Parse(skill["slot"].ToString());
							if (skill.Contains("skill_type")) {
								count = 1;//初期に戻す
								for (int s = 0; s < skillMax; s++) {
									if (byorder[count - 1] == int.Parse(skill["skill_type"].ToString())) {
										byorder[count - 1] = 0;
										break;
									}
									count++;
								}

							}
							Transform skillPanel = statusWindow.Find("SkillPanel" + string.Format("{0}", count) + "");
							string skillName = skill["name"].ToString();
							string skillLevel = skill["level"].ToString();
							string skillExp = skill["exp"].ToString();
							string skillExplain = skill["explain"].ToString();

							skillPanel.gameObject.SetActive(true);
							skillPanel.Find("SkillDetail").gameObject.SetActive(true);
							skillPanel.Find("Skill").GetComponent<UILabel>().text = skillName + "Lv" + skillLevel;
							// EventDelegate.Set replaces any earlier handler on the button, and
							// the lambda captures this iteration's own strings, so each panel
							// opens its own skill details.
							EventDelegate.Set(skillPanel.Find("SkillDetail").GetComponent<UIButton>().onClick,
								() => OnPressedSkillDetailBtn(
									skillName,
									skillLevel,
									skillExp,
									skillExplain
								)
							);
							// Untyped skills fill slots in list order. Their own counter only
							// advances after an untyped skill has been placed.
							if (!skill.Contains("skill_type")) {
								untypedCount++;
							}
						}
					}

					// 消費コストのチェック
					colorCode = string.Empty;
					// Cost follows the same coloring rule; when pilot_cost is non-zero the label
					// shows the total followed by machine and pilot cost in parentheses.
					if (int.Parse(unitDict["total_cost"].ToString()) > int.Parse(altUnitDict["total_cost"].ToString())) {
						colorCode = "[00ffff]";
					} else if (int.Parse(unitDict["total_cost"].ToString()) < int.Parse(altUnitDict["total_cost"].ToString())) {
						colorCode = "[ff0000]";
					}
					if (unitDict["pilot_cost"].ToString() != "0") {
						statusWindow.Find("TotalCost").GetComponent<UILabel>().text = string.Format("{0}{1} ({2} + {3})",
																					colorCode, unitDict["total_cost"], unitDict["ms_cost"], unitDict["pilot_cost"]);
					} else {
						statusWindow.Find("TotalCost").GetComponent<UILabel>().text = colorCode + unitDict["total_cost"].ToString();
					}

					statusWindow.Find("Movement").GetComponent<UILabel>().text = unit["movement"].ToString();

					//ガンダム歴戦ガチャのマシンの場合のみスピードを表示
					if (unit.Contains("speed")) {
						colorCode = string.Empty;
						// Speed compares unitDict and altUnitDict through GAWUtils.GetInt; the
						// uncolored fallback shows the cached unit's speed rather than the preview
						// value.
						if (GAWUtils.GetInt(unitDict, "speed") > GAWUtils.GetInt(altUnitDict, "speed")) {
							colorCode = "[00ffff]";
						} else if (GAWUtils.GetInt(unitDict, "speed") < GAWUtils.GetInt(altUnitDict, "speed")) {
							colorCode = "[ff0000]";
						}
						if (unitDict["pilot_speed"].ToString() != "0") {
							statusWindow.Find("Speed").GetComponent<UILabel>().text = string.Format("{0}{1} ({2} + {3})", colorCode, unitDict["speed"], unitDict["ms_speed"], unitDict["pilot_speed"]);
						} else {
							statusWindow.Find("Speed").GetComponent<UILabel>().text = unit["speed"].ToString();
						}
					}
				}

				// ms_type 6 disables the pilot change, power-up, leader and pilot-out buttons.
				if (unit["ms_type"].ToString() == "6") {
					statusWindow.Find("PilotChgBtn").GetComponent<UIButton>().isEnabled = false;
					statusWindow.Find("PowerUpBtn").GetComponent<UIButton>().isEnabled = false;
					statusWindow.Find("LeaderSetBtn").GetComponent<UIButton>().isEnabled = false;
					statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = false;
				}

				if (unit["ms_type"].ToString() == "6") {
					DetailContainer.transform.Find("StatusWindow/MatchInfo").gameObject.SetActive(false);
				}

				// 特効表示
				if (unit.Contains("special_effects")) {
					// The block is skipped when the prefab has no Slayer node; all seven
					// indicators are hidden first, then the effects switch on the ones that apply.
					Transform slayer = statusWindow.Find("Slayer");
					if (slayer != null) {
						statusWindow.Find("Slayer").gameObject.SetActive(true);
						statusWindow.Find("Slayer/EventLimited").gameObject.SetActive(false);
						statusWindow.Find("Slayer/FbLimited").gameObject.SetActive(false);
						statusWindow.Find("Slayer/fatkx15").gameObject.SetActive(false);
						statusWindow.Find("Slayer/fatkx2").gameObject.SetActive(false);
						statusWindow.Find("Slayer/fatkx3").gameObject.SetActive(false);
						statusWindow.Find("Slayer/flatkx5").gameObject.SetActive(false);
						statusWindow.Find("Slayer/atkx5").gameObject.SetActive(false);

						IList min = unit["special_effects"] as IList;
						foreach (IDictionary min1 in min) {

							// A battle effect always shows EventLimited; a fleet effect shows
							// FbLimited for self and EventLimited for party. Fleet, party, ratio 2
							// turns on EventLimited and fatkx2. Ratios are compared by exact float
							// equality, so only 1.5, 2, 3 and 5 light an icon.
							if (min1["type"].ToString().Equals("battle")) {
								statusWindow.Find("Slayer/EventLimited").gameObject.SetActive(true);
								if (min1["target"].ToString().Equals("self")) {
									if (float.Parse(min1["ratio"].ToString()).Equals(5f)) {
										statusWindow.Find("Slayer/atkx5").gameObject.SetActive(true);
									}
								}
								if (min1["target"].ToString().Equals("party")) {
									if (float.Parse(min1["ratio"].ToString()).Equals(1.5f)) {
										statusWindow.Find("Slayer/fatkx15").gameObject.SetActive(true);
									} else if (float.Parse(min1["ratio"].ToString()).Equals(2.0f)) {
										statusWindow.Find("Slayer/fatkx2").gameObject.SetActive(true);
									} else if (float.Parse(min1["ratio"].ToString()).Equals(3.0f)) {
										statusWindow.Find("Slayer/fatkx3").gameObject.SetActive(true);
									}
								}
							}
							if (min1["type"].ToString().Equals("fleet")) {
								if (min1["target"].ToString().Equals("self")) {
									statusWindow.Find("Slayer/FbLimited").gameObject.SetActive(true);
									if (float.Parse(min1["ratio"].ToString()).Equals(5f)) {
										statusWindow.Find("Slayer/flatkx5").gameObject.SetActive(true);
									}
								}
								if (min1["target"].ToString().Equals("party")) {
									statusWindow.Find("Slayer/EventLimited").gameObject.SetActive(true);
									if (float.Parse(min1["ratio"].ToString()).Equals(1.5f)) {
										statusWindow.Find("Slayer/fatkx15").gameObject.SetActive(true);
									} else if (float.Parse(min1["ratio"].ToString()).Equals(2.0f)) {
										statusWindow.Find("Slayer/fatkx2").gameObject.SetActive(true);
									} else if (float.Parse(min1["ratio"].ToString()).Equals(3.0f)) {
										statusWindow.Find("Slayer/fatkx3").gameObject.SetActive(true);
									}
								}
							}
						}
					}
				}
				break;
			}
		}

		// The prompt wording depends on the scene and other scenes keep the prefab text; the red
		// warning line is set in every scene.
		if (Application.loadedLevelName == "DockPilotSelect") {
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText").GetComponent<UILabel>().text = "このパイロットを搭乗させますか？";
		} else if (Application.loadedLevelName == "DockMSSelect") {
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText").GetComponent<UILabel>().text = "このMSに搭乗させますか？";
		}
		GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText2").GetComponent<UILabel>().text = "[ff0000]※必要指揮力が増減し、部隊編成に影響が出る可能性があります。";
	}


	/// <summary>
	/// 改造画面への遷移
	/// </summary>
	/// <param name="partsCount"></param>
	public void partsDetailBtn(PartsPanel partsCount)
	{
		// ポップアップの種類に合わせてSEを修正
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// Creates a copy of the parts description popup and fills it with the name and explanation
		// at the pressed panel's num, which must be a valid index into sum's _name and _explain.
		PartsDetailPopUpScript instPart = Instantiate(this._popUpScript);
		int type = partsCount.num;
		instPart.SetData(sum._name[type].ToString(), sum._explain[type].ToString());
	}

}
