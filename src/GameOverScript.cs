/*
 * Drives the game-over dialogs of a mission. One of the OpenContinue* methods fills the first
 * panel's labels and stores the caller's ok and cancel callbacks, and the panel buttons then call
 * OKButtonCB or CancelButtonCB. Accepting leads to the item shop, to a BP item use, or straight to
 * a Retry request whose response refreshes the mission data and runs the ok callback. Declining
 * shows a retire panel, or on a raid gives up at once, and a GiveUp request then returns home. The
 * flags noItem, _hasBp and _isBpContinue, set by the open method called last, choose OKButtonCB's
 * branch, so an open method must run before the buttons are used.
 */
using UnityEngine;
using System;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;
using Evmelio.Api.Mission.Title;
using Evmelio.Manager;
using Evmelio.Common;

public class GameOverScript : MonoBehaviour {

	private const string FORMAT_TIME_REST = "再出撃可能時間";
	/// <summary>
	/// Passed by name to InvokeRepeating and CancelInvoke, so it must match the UpdateTimeRest
	/// method name exactly, or the countdown silently stops working.
	/// </summary>
	private const string INVOKE_UPDATE_REST_TIME = "UpdateTimeRest";

	/// <summary>
	/// {0} is the current BP and {1} is the BP left after paying the continue cost: with Bp 30 and
	/// mContinueBp 10 it reads BP30→BP20, with the second value wrapped in the bracketed label
	/// markup.
	/// </summary>
	private const string DIALOG_MESSAGE_CONTINUE_BP_VALUE = "BP{0}→[ff0000]BP{1}[ffffff]";
	
	private const string DIALOG_MESSAGE_CONTINUE_REASON_3 = "部隊が全滅しました。";
	private const string DIALOG_MESSAGE_CONTINUE_REASON_4 = "制限ターン数を超えました。";
	private const string DIALOG_MESSAGE_CONTINUE_BP = "コンティニューしますか？\n(指揮力回復パックがありません)\n※YESを押すとアイテムショップへ遷移します";
	private const string DIALOG_MESSAGE_CONTINUE_BP_USE = "BPを消費してコンティニューしますか？";
	private const string DIALOG_MESSAGE_CONTINUE_CAUTION = "※進軍ターンがリセットされ、すべての味方部隊が回復します";
	private const string DIALOG_MESSAGE_CONTINUE_CAUTION_2 = "※進行中のミッションは中断します。";

	private const string DIALOG_MESSAGE_CONTINUE_ERR_1 = "再出撃可能時間を過ぎました。\nコンティニューを行わない場合、\n再出撃できません。\n\n";
	private const string DIALOG_MESSAGE_CONTINUE_ERR_2 = "イベントは終了しました。";
	private const string DIALOG_MESSAGE_CONTINUE_ERR_3 = "指揮力回復パックが不足しています。\nショップへ移動しますか？";
	/// <summary>
	/// {0} takes the item's name and {1} its bp_cure_point; OpenContinueWithBpItem appends this
	/// only when BP is below the continue cost.
	/// </summary>
	private const string DIALOG_MESSAGE_CONTINUE_ERR_4 = "{0}を使用してBPを{1}回復しますか？";
	
	[SerializeField]
	protected UILabel m_confirmlabel;

	[SerializeField]
	protected UILabel m_cautionlabel;
	[SerializeField]
	protected GameObject m_confirmPanel;

	[SerializeField]
	protected UIButton m_confirmYesButton;
	[SerializeField]
	protected UIButton m_confirmNoButton;
	
	[SerializeField]
	protected UILabel m_confirmlabel2;
	[SerializeField]
	protected GameObject m_confirmPanel2;
	
	[SerializeField]
	protected UIButton m_confirm2YesButton;
	[SerializeField]
	protected UIButton m_confirm2NoButton;
	
	/// <summary>
	/// Stored by every open method and by OpenContinue2; run on a successful retry, on the shop
	/// route or on the no-retry raid routes.
	/// </summary>
	private Action m_okCB;
	private Action m_cancelCB;
	
	private Action<int> m_selectCB;
	
	/// <summary>
	/// Becomes true only after a Retry response without an error, and is read by callers through
	/// IsGetJSONData.
	/// </summary>
	private bool is_end = false;
	/// <summary>
	/// When true, OKButtonCB goes to the item shop outside raids, or only runs the ok callback on
	/// raids.
	/// </summary>
	private bool noItem = false;
	/// <summary>
	/// Item handed to UseBpItem: set to 2 in OpenContinueWithBpItem, then to 9 if the mission's
	/// item list holds an item with id 9.
	/// </summary>
	private int _useItemId;
	/// <summary>
	/// When both this and _isBpContinue are true, OKButtonCB retries without using an item; when
	/// _isBpContinue is false and no time remains, the ok callback runs without a retry.
	/// </summary>
	private bool _hasBp;
	private bool _isBpContinue;

	/// <summary>
	/// Retire panel height and container offset for missions with up to 4 drops; the 8 and 12 pairs
	/// cover up to 8 drops and more than 8.
	/// </summary>
	[SerializeField] private int window_height_4 = 350;
	[SerializeField] private int box_position_4 = -10;
	[SerializeField] private int window_height_8 = 400;
	[SerializeField] private int box_position_8 = 36;
	[SerializeField] private int window_height_12 = 500;
	[SerializeField] private int box_position_12 = -12;
	
	public UIDialogScript prefab_error_dialog;
	private UIDialogScript dialog_script = null;
	
	/// <summary>
	/// Set to 1 by the error dialog's close callback and read by Update while in the eError step.
	/// </summary>
	private int m_error_message_anser = 0;
	
	private enum GameOverStep{
		eMain,
		eError,
	};
	/// <summary>
	/// Changes to eError only in OnRetryResponse, when the server reports an error.
	/// </summary>
	private GameOverStep game_over_step;
	
	public UILabel lbRestSec;
	private TimeSpan _timeRest;
	
	void Start () {
		
	}
	
	private void Destroy()
	{
		CancelInvoke ();
	}

	/// <summary>
	/// Shows the continue panel and hides the retire panel before any open method runs.
	/// </summary>
	void Awake(){
		game_over_step = GameOverStep.eMain;
		m_confirmPanel2.SetActive(false);
		m_confirmPanel.SetActive(true);
	}

	void Update () {
		switch(game_over_step){
		case GameOverStep.eMain:
			break;
		case GameOverStep.eError:
			// The flag is reset first so this runs once. The object is destroyed, the mission
			// scene is set to be destroyed by the upper bar's back callback, and the bar is found
			// by its instantiated name "UpbarRoot(Clone)" to go home.
			if(m_error_message_anser == 1){
				m_error_message_anser = 0;
				Destroy (this.gameObject);
				SceneMissionScript.Instance.UPBar.m_prevBackCB = ()=>
				{
					Destroy (SceneMissionScript.Instance.gameObject);
				};
				GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
			}
			break;
		}
	}
	
	/// <summary>
	/// Sets only the label text and callbacks and starts no countdown. An empty item list, or a
	/// single entry with item_id 100, counts as having no item; otherwise the text depends on
	/// whether any entry has item_id 8.
	/// </summary>
	public void OpenContinue(Action okCB, Action cancelCB) {
		is_end = false;
		noItem = false;
		
		Evmelio.Api.Mission.Main.Index missionResponse = SceneMissionScript.Instance.m_missionResponse;
		if (missionResponse.items.Length == 0)	{
			noItem = true;
			m_confirmlabel.text = "コンティニューしますか？\n(行動EN回復パックがありません)\n※YESを押すとアイテムショップへ遷移します\n\n";
		}
		else if (missionResponse.items.Length == 1 && missionResponse.items[0].item_id == 100)	{
			noItem = true;
			m_confirmlabel.text = "コンティニューしますか？\n(行動EN回復パックがありません)\n※YESを押すとアイテムショップへ遷移します\n\n";
		}
		else	{
			//行動ENを使用しますか
			int index = -1;
			// Keeps the last matching index, but only whether any entry matched is used.
			for (int i = 0; i < missionResponse.items.Length; i++)	{
				if (missionResponse.items[i].item_id == 8) {
					index = i;
				}
			}
			if (index != -1)	{
				m_confirmlabel.text = "コンティニューしますか？\n(行動EN回復パック(自分用)を1つ消費します)\n\n";
			}
			else	{
				m_confirmlabel.text = "コンティニューしますか？\n(行動EN回復パックを1つ消費します)\n\n";
			}
		}
	
		m_okCB = okCB;
		m_cancelCB = cancelCB;
	}

	/// <summary>
	/// Sets both BP flags, so OK retries at once. The reason text starts as the all-party-dead
	/// text, is replaced by a non-empty server message, and becomes the turn-over text when either
	/// response's mission status is 4.
	/// </summary>
	public void OpenContinueWithBp(Action okCB, Action cancelCB) {
		Debug.Log ("OpenContinueWithBp");

		is_end = false;
		noItem = false;

		_hasBp = true;
		_isBpContinue = true;
		
		string reason = DIALOG_MESSAGE_CONTINUE_REASON_3;
		if (TitleSceneScript.allPartyDeadMessage != null && !TitleSceneScript.allPartyDeadMessage.Equals ("")) {
			reason = TitleSceneScript.allPartyDeadMessage;
		}
		
		string useBp = DIALOG_MESSAGE_CONTINUE_BP_USE;
		
        Evmelio.Api.Mission.Main.Index missionResponse = SceneMissionScript.Instance.m_missionResponse;

		lbRestSec.gameObject.SetActive (true);
		// CancelInvoke comes first so that calling this again does not stack a second 0.2 second
		// repeat; with no time left the label shows zeros and no update is scheduled.
		if(SceneMissionScript.Instance.GetRemainTime().TotalSeconds > 0){
			CancelInvoke (INVOKE_UPDATE_REST_TIME);
			InvokeRepeating (INVOKE_UPDATE_REST_TIME, 0f, .2f);
		} else {
			lbRestSec.text = string.Format ("再出撃可能時間\n{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
		}

		//ステータス異常が全滅かターンオーバーか
		if(SceneMissionScript.Instance.ExecuteResponse.mission.status == 4 || SceneMissionScript.Instance.m_missionResponse.mission.status == 4)
		{
			if(TitleSceneScript.turnOverMessage != null && !TitleSceneScript.turnOverMessage.Equals(""))
				reason = "\n"+TitleSceneScript.turnOverMessage;
			else
				reason = "\n" + DIALOG_MESSAGE_CONTINUE_REASON_4;
		}
		
		reason += "\n" + DIALOG_MESSAGE_CONTINUE_BP_VALUE;
		// reason is used as the format string, so any server message that becomes part of it must
		// not hold unescaped braces. With Bp 12 and mContinueBp 10 this gives BP12→BP2.
		reason = string.Format(reason, UpperBarJSON.GetInstance().Bp,UpperBarJSON.GetInstance().Bp - TitleSceneScript.mContinueBp);

		m_confirmlabel.text = string.Format("{0}\n{1}", reason, useBp);
		m_cautionlabel.text = DIALOG_MESSAGE_CONTINUE_CAUTION;
		m_okCB = okCB;
		m_cancelCB = cancelCB;
	}

	/// <summary>
	/// Works like OpenContinueWithBp, but the reason is the time-over text, and mission status is
	/// not checked.
	/// </summary>
	public void OpenContinueWithBpOverTime(Action okCB, Action cancelCB) {
		Debug.Log ("OpenContinueWithBpOverTime");

		is_end = false;
		noItem = false;

		_hasBp = true;
		_isBpContinue = true;
		
		string reason = DIALOG_MESSAGE_CONTINUE_ERR_1;
		if (TitleSceneScript.timeOverMessage != null && !TitleSceneScript.timeOverMessage.Equals ("")) {
			reason = TitleSceneScript.timeOverMessage;
		}
		
		string useBp = DIALOG_MESSAGE_CONTINUE_BP_USE;
		
        Evmelio.Api.Mission.Main.Index missionResponse = SceneMissionScript.Instance.m_missionResponse;

		lbRestSec.gameObject.SetActive (true);
		if(SceneMissionScript.Instance.GetRemainTime().TotalSeconds > 0){
			CancelInvoke (INVOKE_UPDATE_REST_TIME);
			InvokeRepeating (INVOKE_UPDATE_REST_TIME, 0f, .2f);
		} else {
			lbRestSec.text = string.Format ("再出撃可能時間\n{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
		}
		
		reason += "\n" + DIALOG_MESSAGE_CONTINUE_BP_VALUE;
		reason = string.Format(reason, UpperBarJSON.GetInstance().Bp,UpperBarJSON.GetInstance().Bp - TitleSceneScript.mContinueBp);

		m_confirmlabel.text = string.Format("{0}\n{1}", reason, useBp);
		m_cautionlabel.text = DIALOG_MESSAGE_CONTINUE_CAUTION;
		m_okCB = okCB;
		m_cancelCB = cancelCB;
	}
	
	/// <summary>
	/// Clears both BP flags, so OK uses item _useItemId through UseBpItem and then retries. An
	/// empty item list sets noItem and uses the shop prompt, which a non-empty server message can
	/// replace.
	/// </summary>
	public void OpenContinueWithBpItem(Action okCB, Action cancelCB) {
		Debug.Log ("OpenContinueWithBpItem");
		
		is_end = false;
		noItem = false;
		
		_hasBp = false;
		_isBpContinue = false;
		_useItemId = 2;

		string reason = DIALOG_MESSAGE_CONTINUE_REASON_3;
		if (TitleSceneScript.allPartyDeadMessage != null && !TitleSceneScript.allPartyDeadMessage.Equals ("")) {
			reason = TitleSceneScript.allPartyDeadMessage;
		}
		string useBp = string.Empty;
		string itemName = "指揮力回復パック";
		
		Evmelio.Api.Mission.Main.Index missionResponse = SceneMissionScript.Instance.m_missionResponse;
		
		int length = missionResponse.items.Length;

		lbRestSec.gameObject.SetActive (true);
		if(SceneMissionScript.Instance.GetRemainTime().TotalSeconds > 0){
			CancelInvoke (INVOKE_UPDATE_REST_TIME);
			InvokeRepeating (INVOKE_UPDATE_REST_TIME, 0f, .2f);
		} else {
			lbRestSec.text = string.Format ("再出撃可能時間\n{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
		}
		
		if (missionResponse.items.Length == 0) {
			noItem = true;
			itemName = "" + itemName;
			useBp = DIALOG_MESSAGE_CONTINUE_BP;

			if(TitleSceneScript.bpContinueMessage != null && !TitleSceneScript.bpContinueMessage.Equals("")){
				useBp = TitleSceneScript.bpContinueMessage;
	        }
        }
		else {
			int index = -1;
			for (int i = 0; i < missionResponse.items.Length; i++) {
	            if (missionResponse.items[i].item_id == 9) {
					index = i;
				}
	        }
			if (index != -1) {
	            _useItemId = 9;
				itemName = "自分用" + itemName;
				useBp = DIALOG_MESSAGE_CONTINUE_BP_USE;
			} else {
				useBp = DIALOG_MESSAGE_CONTINUE_BP_USE;
			}
		}

		// First item whose id equals _useItemId. It stays null when the list lacks that id, for
		// example when no item 2 is present and no item 9 caused a switch.
		Items useItem = null;
		for (int i = 0; i < length; i++) {
			if (missionResponse.items[i].item_id == _useItemId)	{
				useItem = missionResponse.items[i];
				break;
			}
		}

		//ステータス異常が全滅かターンオーバーか
		if(SceneMissionScript.Instance.ExecuteResponse.mission.status == 4 || SceneMissionScript.Instance.m_missionResponse.mission.status == 4)
		{
			if(TitleSceneScript.turnOverMessage != null && !TitleSceneScript.turnOverMessage.Equals(""))
				reason = "\n"+TitleSceneScript.turnOverMessage;
			else
				reason = "\n" + DIALOG_MESSAGE_CONTINUE_REASON_4;
		}
		
		// Same placeholders as DIALOG_MESSAGE_CONTINUE_BP_VALUE, with a trailing newline before
		// any item question.
		reason += "\nBP{0}→[ff0000]BP{1}[ffffff]\n";
		// The item question replaces the BP-use line. For example, Bp 5, cost 10 and bp_cure_point
		// 50 give BP5→BP-5 followed by the question about restoring 50 BP. The inner Format runs
		// first, so its values are already literal text when the outer Format runs.
		if(UpperBarJSON.GetInstance().Bp < TitleSceneScript.mContinueBp && useItem != null)
		{
			reason += string.Format(DIALOG_MESSAGE_CONTINUE_ERR_4,useItem.item_name,useItem.bp_cure_point);
			useBp = string.Empty;
		}
		
		reason = string.Format(reason, UpperBarJSON.GetInstance().Bp,UpperBarJSON.GetInstance().Bp - TitleSceneScript.mContinueBp);

		m_confirmlabel.text = string.Format("{0}\n{1}", reason, useBp);
        m_cautionlabel.text = DIALOG_MESSAGE_CONTINUE_CAUTION;
		m_okCB = okCB;
		m_cancelCB = cancelCB;
	}
	
	/// <summary>
	/// Sets noItem and clears both BP flags. Outside raids OK opens the shop; on raids OK only runs
	/// the ok callback. The default text has no placeholders, so the BP arguments are ignored, and
	/// the caution label uses the mission-interrupt text.
	/// </summary>
	public void OpenContinueWithBpShop(Action okCB, Action cancelCB) {
		Debug.Log ("OpenContinueWithBpShop");
		
		is_end = false;
		noItem = true;
		
		_hasBp = false;
		_isBpContinue = false;
		
		string reason = DIALOG_MESSAGE_CONTINUE_ERR_3;
		if (TitleSceneScript.noItemMessage!= null && !TitleSceneScript.noItemMessage.Equals ("")) {
			reason = TitleSceneScript.noItemMessage;
		}

		string useBp = string.Empty;

		Evmelio.Api.Mission.Main.Index missionResponse = SceneMissionScript.Instance.m_missionResponse;

		lbRestSec.gameObject.SetActive (true);
		if(SceneMissionScript.Instance.GetRemainTime().TotalSeconds > 0){
			CancelInvoke (INVOKE_UPDATE_REST_TIME);
			InvokeRepeating (INVOKE_UPDATE_REST_TIME, 0f, .2f);
		} else {
			lbRestSec.text = string.Format ("再出撃可能時間\n{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
		}
		
		reason = string.Format(reason, UpperBarJSON.GetInstance().Bp,UpperBarJSON.GetInstance().Bp - TitleSceneScript.mContinueBp);
		
		m_confirmlabel.text = string.Format("{0}{1}", reason, useBp);
		
		m_cautionlabel.text = DIALOG_MESSAGE_CONTINUE_CAUTION_2;

		m_okCB = okCB;
		m_cancelCB = cancelCB;

	}

	/// <summary>
	/// Shows a separate dialog made from the prefab and runs okCB when it closes; the panels and
	/// flags stay as they are.
	/// </summary>
	public void OpenContinueWithEventEnd(Action okCB) {
		dialog_script = Instantiate (prefab_error_dialog) as UIDialogScript;
		dialog_script.OpenMessageBoxDialog (DIALOG_MESSAGE_CONTINUE_ERR_2, ()=>
		{
			if(okCB != null) okCB();
		});
	}

	/// <summary>
	/// Called by name from the repeating invoke. A negative remaining time shows zeros and stops
	/// the repeat. TimeSpan.Hours excludes whole days, so 26h 3m 4s shows as 02:03:04.
	/// </summary>
	void UpdateTimeRest()
	{
		_timeRest = SceneMissionScript.Instance.GetRemainTime ();
		if(_timeRest.TotalSeconds < 0){
			lbRestSec.text = string.Format ("再出撃可能時間\n{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			CancelInvoke (INVOKE_UPDATE_REST_TIME);
		} else {
			lbRestSec.text = string.Format ("再出撃可能時間\n{0:D2}:{1:D2}:{2:D2}", _timeRest.Hours, _timeRest.Minutes, _timeRest.Seconds);
		}
	}
	
	//リタイヤ確認
	public void OpenContinue2(Action okCB, Action cancelCB) {
		// Sizes the retire panel from the drop count and shows container_i for each drop index i
		// below 12, with N_con when the drop value is 1 and R_con otherwise. It expects
		// item_container to have children container_0 to container_11. The tween is reset before
		// its target is set, so Play starts from the beginning.
		m_confirmlabel2.text = "リタイヤした場合\nミッション中に獲得されたコンテナは\n無くなりますがよろしいですか？\n\n";
		m_okCB = okCB;
		m_cancelCB = cancelCB;
		
		Evmelio.Api.Mission.Main.Index missionResponse = SceneMissionScript.Instance.m_missionResponse;
		
		m_confirmPanel2.GetComponent<TweenHeight> ().ResetToBeginning ();
		// For example, 6 drops pick window_height_8 and box_position_8, show containers 0 to 5 and
		// hide 6 to 11.
		if (missionResponse.mission.drops.Length <= 4) {
			m_confirmPanel2.GetComponent<TweenHeight> ().to = window_height_4;
			m_confirmPanel2.transform.Find ("item_container").transform.localPosition = new Vector3 (0.0f, box_position_4, 0.0f);
			for (int i=0; i < 12; i++) {
				Transform con = m_confirmPanel2.transform.Find ("item_container").Find ("container_" + i);
				con.gameObject.SetActive (false);
				if (i < missionResponse.mission.drops.Length) {
					con.gameObject.SetActive (true);
					if (missionResponse.mission.drops [i] == 1) {
						con.Find ("N_con").gameObject.SetActive (true);
						con.Find ("R_con").gameObject.SetActive (false);
					} else {
						con.Find ("N_con").gameObject.SetActive (false);
						con.Find ("R_con").gameObject.SetActive (true);
					}
				}
			}
		} else if (missionResponse.mission.drops.Length <= 8) {
			
			m_confirmPanel2.GetComponent<TweenHeight> ().to = window_height_8;
			m_confirmPanel2.transform.Find ("item_container").transform.localPosition = new Vector3 (0.0f, box_position_8, 0.0f);
			for (int i = 0; i < 12; i++) {
				Transform con = m_confirmPanel2.transform.Find ("item_container").Find ("container_" + i);
				con.gameObject.SetActive (false);
				if (i < missionResponse.mission.drops.Length) {
					con.gameObject.SetActive (true);
					if (missionResponse.mission.drops [i] == 1) {
						con.Find ("N_con").gameObject.SetActive (true);
						con.Find ("R_con").gameObject.SetActive (false);
					} else {
						con.Find ("N_con").gameObject.SetActive (false);
						con.Find ("R_con").gameObject.SetActive (true);
					}
				}
			}
		} else {
			m_confirmPanel2.GetComponent<TweenHeight> ().to = window_height_12;
			m_confirmPanel2.transform.Find ("item_container").transform.localPosition = new Vector3 (0.0f, box_position_12, 0.0f);
			for (int i = 0; i < 12; i++) {
				Transform con = m_confirmPanel2.transform.Find ("item_container").Find ("container_" + i);
				con.gameObject.SetActive (false);
				if (i < missionResponse.mission.drops.Length) {
					con.gameObject.SetActive (true);
					if (missionResponse.mission.drops [i] == 1) {
						con.Find ("N_con").gameObject.SetActive (true);
						con.Find ("R_con").gameObject.SetActive (false);
					} else {
						con.Find ("N_con").gameObject.SetActive (false);
						con.Find ("R_con").gameObject.SetActive (true);
					}
				}
			}
		}
		
		m_confirmPanel2.SetActive (true);
		m_confirmPanel2.GetComponent<TweenHeight> ().Play (true);
	}
	
	/// <summary>
	/// Disables the yes buttons so a second press cannot start another request, then branches on
	/// noItem, the raid type and the BP flags set by the last open method.
	/// </summary>
	public void OKButtonCB() {
		m_confirmYesButton.isEnabled = false;
		m_confirmYesButton.isEnabled = false;
		m_confirm2YesButton.isEnabled = false;
		m_confirm2YesButton.isEnabled = false;

		if (noItem == true && TitleSceneScript.mRaidType == 0) {
			// The object is destroyed 0.2 seconds later, while GoItemShop runs at once.
			Destroy (this.gameObject, 0.2f);
			GoItemShop ();
		} else if(TitleSceneScript.mRaidType > 0)
		{
			// On a raid, a continue without BP and with no time left runs the ok callback and
			// sends no retry.
			if(_isBpContinue == false && SceneMissionScript.Instance.GetRemainTime().TotalSeconds <= 0d)
			{
				if(m_okCB != null) m_okCB();
				Destroy (this.gameObject);
				return;
			}
				
			if(_hasBp == true && _isBpContinue == true){
				GetJSON();
			} else {
				if(noItem == true){
					Debug.Log ("noItem");
					if(m_okCB != null) m_okCB();
					Destroy (this.gameObject);
				} else {
					// The item is used first, and Retry is requested only from UseBpItem's
					// callback.
					SceneMissionScript.Instance.m_gameBoard.UseBpItem (_useItemId, ()=>{
						GetJSON ();
					});
				}
			}
		} else {
			GetJSON();
		}
	}
	
	/// <summary>
	/// On a raid this gives up at once through OKButtonCB2; otherwise it opens the retire
	/// confirmation with the same callbacks and enables its yes button.
	/// </summary>
	public void CancelButtonCB() {
		m_confirmYesButton.isEnabled = false;
		m_confirmYesButton.isEnabled = false;
		m_confirm2YesButton.isEnabled = true;
		m_confirm2YesButton.isEnabled = true;
		m_confirmPanel.SetActive (false);
		if(TitleSceneScript.mRaidType > 0)
		{
			OKButtonCB2 ();
		} else {
			OpenContinue2 (m_okCB, m_cancelCB);
		}
	}
	
	/// <summary>
	/// Sends GiveUp and runs the cancel callback without waiting for the response; OnGiveupResponse
	/// later destroys this object and goes home.
	/// </summary>
	public void OKButtonCB2() {

		m_confirmYesButton.isEnabled = false;
		m_confirmYesButton.isEnabled = false;
		m_confirm2YesButton.isEnabled = false;
		m_confirm2YesButton.isEnabled = false;

		EndMission ();
		m_confirmPanel2.SetActive (false);
		if (m_cancelCB != null) m_cancelCB ();
	}
	
	/// <summary>
	/// Always rebuilds the item-based text through OpenContinue, which resets noItem, while _hasBp,
	/// _isBpContinue and _useItemId keep their values from the earlier open call.
	/// </summary>
	public void CancelButtonCB2() {
		m_confirmPanel2.SetActive (false);
		OpenContinue (m_okCB, m_cancelCB);
		m_confirmPanel.SetActive (true);
		
		m_confirmYesButton.isEnabled = true;
		m_confirmYesButton.isEnabled = true;
		m_confirm2YesButton.isEnabled = false;
		m_confirm2YesButton.isEnabled = false;
	}
	
	public bool IsGetJSONData() {
		return is_end;
	}
	
	/// <summary>
	/// The listener is added before the request so the response is caught; OnRetryResponse removes
	/// it, so each call handles one response.
	/// </summary>
	private void GetJSON() {
		ApiManager.AddResponseListener<Retry>(OnRetryResponse);
		ApiManager.StartRequest<Retry>(null, null);
	}
	
	/// <summary>
	/// Applies the retry response to the mission data first, then checks the error fields. On an
	/// error, is_end stays false and the ok callback is not run; the dialog's callback sets the
	/// answer flag, and Update finishes the cleanup.
	/// </summary>
	private void OnRetryResponse(ResponseBase responseBase_) {
		ApiManager.RemoveResponseListener<Retry>(OnRetryResponse);
		Retry retry = responseBase_ as Retry;
		string bgmID = string.Empty;
		bool is_loaded = false;

		SceneMissionScript.Instance.UpdateMissionDataByRetryResponse(retry);

		Evmelio.Api.Mission.Main.Index mission_responce = SceneMissionScript.Instance.m_missionResponse;
		// Both conditions must hold: a nonzero code with an empty message is handled as success.
		if(mission_responce.error.error_code != 0 && !string.IsNullOrEmpty(mission_responce.error.error_message)){
			game_over_step = GameOverStep.eError;
			dialog_script = Instantiate(prefab_error_dialog) as UIDialogScript;
			dialog_script.OpenMessageBoxDialog(mission_responce.error.error_message+"\n\n", ()=>
			                                   {
				m_error_message_anser = 1;
				SceneMissionScript.Instance.UPBar.m_prevBackCB = ()=>
				{
					Destroy (SceneMissionScript.Instance.gameObject);
				};
				SceneMissionScript.Instance.UPBar.ToHome();
			});
			return;
		}
		// Rebuilds the upper bar from the refreshed user data.
		UpperBarJSON up = UpperBarJSON.GetInstance();
		up.Create(mission_responce.user, false);

		if(string.IsNullOrEmpty(bgmID))
		{
			up.PlayMainBGM();
			is_loaded = true;
		} else {
			if(string.IsNullOrEmpty(bgmID))
			{
				up.PlayMainBGM();
				is_loaded = true;
			} else {
				AudioClipLoader.Instance.LoadAudioClip(bgmID, (AudioClip clip)=>{
					if(clip != null)
						SoundManager.Instance.PlayBGM(clip);
					else
						up.PlayMainBGM();
				});
			}
			is_loaded = true;
		}

		Evmelio.Api.Mission.Common.Mission m = mission_responce.mission;
		// Updates the static raid type, so later button handling branches on the retried mission's
		// value.
		TitleSceneScript.mRaidType = m.is_raid;
		int time = 0;
		int BP = 0;
		if(TitleSceneScript.mRaidType > 0)
		{
			// Only the first stage is read. Each raid's boss id, name and level, as a string, is
			// copied into the static boss info, which is replaced only when the stage has raids.
			Evmelio.Api.Common.Stage st = m.stage[0];
			if(st.raids.Length > 0)
			{
				Raids[] retryRaids = st.raids;
				int numRetryRaids = retryRaids.Length;
				RaidBossInfoData[] raidBossInfoData = new RaidBossInfoData[numRetryRaids];
				for (int i = 0; i < numRetryRaids; i++)
				{
					RaidBossInfoData data = new RaidBossInfoData();
					Raids raid = retryRaids[i];
					data.enemy_id = raid.raid_boss_id;
					data.enemy_name = raid.raid_boss_name;
					data.enemy_level = raid.raid_level.ToString();
					raidBossInfoData[i] = data;
				}
				TitleSceneScript.mRaidBossInfoData = raidBossInfoData;
			}
			BP = st.use_bp;
			time = st.rest_sec;
			TitleSceneScript.mContinueMsg = st.msg;
		}
		// is_end and isRetry are set before the delayed destroy and the ok callback, so the
		// callback already sees the retry as complete.
		is_end = true;
		SceneMissionScript.Instance.isRetry = true;
		Destroy(this.gameObject, 0.2f);
		if(m_okCB != null) m_okCB();
	}
	
	/// <summary>
	/// Same one-shot listener pattern as GetJSON, for the GiveUp request.
	/// </summary>
	private void EndMission() {
		ApiManager.AddResponseListener<GiveUp>(OnGiveupResponse);
		ApiManager.StartRequest<GiveUp>(null, null);
	}

	/// <summary>
	/// The response content is not read. The object is destroyed, the mission scene is set to be
	/// destroyed by the upper bar's back callback, navigation goes home, and the listener is
	/// removed last.
	/// </summary>
	private void OnGiveupResponse(ResponseBase responseBase) {

		Destroy (this.gameObject);
		SceneMissionScript.Instance.UPBar.m_prevBackCB = ()=>
		{
			Destroy (SceneMissionScript.Instance.gameObject);
		};
		GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
		ApiManager.RemoveResponseListener<GiveUp>(OnGiveupResponse);
	}

	/// <summary>
	/// Runs the ok callback before opening the item shop.
	/// </summary>
	void GoItemShop () {
		if(m_okCB != null) m_okCB();
		SceneMissionScript.Instance.UPBar.ToItemShop();
	}
}
