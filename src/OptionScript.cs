/*
 * Runs the in-mission option window. It shows the battle-mode toggles and a remaining-time label,
 * and from its buttons it either closes with the OK callback or opens a confirm panel to give up
 * the mission or return home. m_WindowState records which button opened the confirm panel, so
 * ConfirmYesCB runs the matching action. Battle mode and 3D animation level are kept in
 * PlayerPrefs, and every setter saves at once.
 */
using UnityEngine;
using System;
using LitJson;

public class OptionObject
{
	public string m_message;
	public string m_spriteName;

	public OptionObject(string message, string spriteName)
	{
		m_message = message;
		m_spriteName = spriteName;
	}
}


public class OptionScript : MonoBehaviour {

	const string FORMAT_TIME_REST = "出撃可能残り時間\n";

	const string INVOKE_UPDATE_REST_TIME = "UpdateTimeRest";

	public GameObject m_singlePanel = null;

	public UIToggle[] m_battleModeToggles;


	public enum Battle3dAnimationState {
		Normal	= 100,
		Full	= 200,
	}

	int m_itemIndex;
	public UILabel m_confirmlabel;
	public GameObject m_confirmPanel = null;
	public UILabel lbRestSec;
	string[] m_itemExplainText;

	private Action m_okCB;
	private Action m_cancelCB;
	private Action m_EndMissionCB;
	private Action m_ToHomeCB;
	
	enum WindowState
	{
		eMain,
		eEndMission,
		eToHome,
	}
    WindowState m_WindowState;

	TimeSpan _timeRest;

	/// <summary>
	/// The static and the private property read and write the same "BattleMode" key, and both
	/// default to 2 when it is unset.
	/// </summary>
	public static int CurrentBattleMode {
		get{
			return PlayerPrefs.GetInt("BattleMode", 2);
		}
		set{
			PlayerPrefs.SetInt("BattleMode", value);
			PlayerPrefs.Save();
		}
	}

	private int BattleMode {
		get{
			return PlayerPrefs.GetInt("BattleMode", 2);
		}
		set{
			PlayerPrefs.SetInt("BattleMode", value);
			PlayerPrefs.Save();
		}
	}
	
	// 3D Battle Animation.
	public static Battle3dAnimationState CurrentBattle3dAnimationState {
		get{
			// Defaults to Full (200) when the key has never been saved.
			return (Battle3dAnimationState)PlayerPrefs.GetInt("Battle3dAnimationState", (int)Battle3dAnimationState.Full);
		}
		set{
			PlayerPrefs.SetInt("Battle3dAnimationState", (int)value);
			PlayerPrefs.Save();
		}
	}

	 /// <summary>
	 /// Stops the repeating rest-time update so it does not run after the object is gone.
	 /// </summary>
	 void OnDestroy()
	{
		// Invokeのキャンセルを行う
		CancelInvoke();
	}

	// Use this for initialization
	void Start () {
		
	}


	void Awake()
	{
		m_singlePanel.SetActive(false);
		m_confirmPanel.SetActive(false);	
		m_WindowState = WindowState.eMain;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OpenOption(Action okCB)
	{
		m_okCB = okCB;
		int batleMode = BattleMode;
		// The stored mode is used as an index into the toggle array, so it must lie within its
		// length; the select methods below store 1, 2 or the NORMAL mode value.
		m_battleModeToggles[batleMode].startsActive = true;
		m_singlePanel.SetActive(true);
		// Refreshes the rest-time label at once and then every second, until the time runs out or
		// the object is destroyed.
		InvokeRepeating(INVOKE_UPDATE_REST_TIME, 0f, 1f);
	}
	
	public void OpenConfirm(string text, Action okCB, Action cancelCB)
	{
		m_confirmlabel.text = text;
	}
	
	public void OKButtonCB()
	{
		m_singlePanel.SetActive(false);
		if (m_okCB != null)
		{
			m_okCB();
		}
		Destroy(this.gameObject);
	}

	public void EndMissionButtonCB()
	{
		m_WindowState = WindowState.eEndMission;
		m_singlePanel.SetActive(false);
		OpenConfirm("ミッションの進行状態を破棄しますか？\n\n※これまでの進行データ、獲得アイテムは\n全て破棄されます。", m_okCB, m_cancelCB);
		m_confirmPanel.SetActive(true);
	}

	public void ToHomeButtonCB()
	{
        m_WindowState = WindowState.eToHome;
		m_singlePanel.SetActive(false);
		OpenConfirm("ゲームを中断して\nホーム画面へ戻りますか？\n\n", m_okCB, m_cancelCB);
		m_confirmPanel.SetActive(true);
	}

	public void ConfirmYesCB()
	{
		m_confirmPanel.SetActive(false);
		switch(m_WindowState)
		{
		case WindowState.eEndMission:
			if (m_EndMissionCB != null)
			{
				m_EndMissionCB();
			}
			EndMission();
			break;
        case WindowState.eToHome:
            if (m_ToHomeCB != null)
            {
                m_ToHomeCB();
            }
            ToHome();
			break;
            
		}
	}

	void EndMission()
	{
		// The listener is added before the request starts and is removed again in
		// OnGiveupResponse.
		Evmelio.Manager.ApiManager.AddResponseListener<Evmelio.Api.Mission.Title.GiveUp>(OnGiveupResponse);
		Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.Mission.Title.GiveUp>(null, null, true, true, false, true, null, false);
	}

	void OnGiveupResponse(Evmelio.Api.Common.ResponseBase responseBase)
	{
		Destroy(this.gameObject);
		// Sets the upper bar's back callback to destroy the mission scene, then asks the bar found
		// by name to go home; ToHome does the same without the request.
		SceneMissionScript.Instance.UPBar.m_prevBackCB = () => Destroy(SceneMissionScript.Instance.gameObject);
		GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
		Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Mission.Title.GiveUp>(OnGiveupResponse);
	}
	
	
	void ToHome()
	{
		Destroy(this.gameObject);
		SceneMissionScript.Instance.UPBar.m_prevBackCB = () => Destroy(SceneMissionScript.Instance.gameObject);
		GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
	}

	public void SelectEasyBattle()
	{
		BattleMode = 2;
	}
	public void Select3DBattle()
	{
		BattleMode = (int)BaseActionSelection.BATTLE_MODE.NORMAL;
	}
	public void SelectImportantBattle()
	{
		BattleMode = 1;
	}

	/// <summary>
	/// 現在の時間で更新
	/// </summary>
	void UpdateTimeRest()
	{
		_timeRest = SceneMissionScript.Instance.GetRemainTime();
		// A negative remainder shows 00:00:00 and stops the repeat; otherwise, for example, 3725
		// seconds shows 01:02:05.
		if(_timeRest.TotalSeconds<0)
		{
			lbRestSec.text = string.Format(FORMAT_TIME_REST + "{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			CancelInvoke(INVOKE_UPDATE_REST_TIME);
		}
		else
		{
			lbRestSec.text = string.Format(FORMAT_TIME_REST+"{0:D2}:{1:D2}:{2:D2}", _timeRest.Hours, _timeRest.Minutes, _timeRest.Seconds);
		}
	}
}
