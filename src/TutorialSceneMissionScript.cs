/*
 * Sets up the tutorial mission scene from mission JSON bundled as a resource. RequestResponnse
 * decodes that data, records each force's leader ids and effect rates, and sizes the pilot name
 * and texture arrays from the conversations and pilot skills. On a fresh start it loads the map
 * texture with LoadPilotTextureFinishCB as the callback. That callback re-runs LoadPilotTexture
 * until m_loadPilotNameIndex passes the last name, then starts the tutorial once and shows the
 * board. OpenPlayerZouenWindow shows a timed reinforcement banner and sets isEndZouenWindow when
 * the banner's callback runs.
 */
using System.Collections;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;
using UnityEngine;

/**
 * チュートリアルミッション画面用
 **/
public class TutorialSceneMissionScript : SceneMissionScript
{
	/// <summary>
	/// Keeps InitializeTutorial to the first time pilot loading finishes, even if the loading chain
	/// completes again.
	/// </summary>
	private bool onceLoadPilotTexture;

	/**
	 * 増援ウィンドウを開く
	 **/
	public void OpenPlayerZouenWindow()
	{
		// Reset before the window opens, so anything checking it sees false until the window's
		// callback sets it to true.
		isEndZouenWindow = false;
		m_infoWindow = Instantiate(m_infoWindowPrefab);
		m_infoWindow.Init(() =>
		{
			isEndZouenWindow = true;
		},
			"見方増援出現", Color.magenta, Color.blue, 4f);
		// Parents the window to the upper bar and zeroes its local position so it sits at the
		// bar's origin.
		m_infoWindow.transform.parent = UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_APPEARANCE);
	}

	/**
	 * パイロットテクスチャーロード終了
	 **/
	protected override void LoadPilotTextureFinishCB()
	{
		m_loadPilotNameIndex++;
		// The index is advanced before the check: with three names, calls move it to 1, 2, then 3,
		// and only the third call finishes; with no names, the first call finishes at once.
		if (m_loadPilotNameIndex >= m_loadPilotNames.Length)
		{
			UPBar.CloseLoading();//画像DLにUPBarのローデイング演出が残っているのでここで閉じることにした

			if (!onceLoadPilotTexture)
			{
				InitializeTutorial();
			}
			onceLoadPilotTexture = true;

			// ロード完了後の処理
			IsSetup = false;
			m_gameBoard.gameObject.SetActive(true);
			UPBar.CloseLoading();
		}
		else
		{
			// Not all names are done yet, so the load restarts with this same method as its
			// callback, forming a loop.
			StartCoroutine(LoadPilotTexture(LoadPilotTextureFinishCB));
		}
	}

	/**
	 * ロード開始
	 **/
	protected override IEnumerator RequestResponnse(bool isContinue)
	{
		// レスポンス情報設定
		TutorialJSONData JSON = Resources.Load("TutorialJSONData") as TutorialJSONData;

		// Only the first entry of the bundled tutorial JSON is decoded as the mission response.
		m_missionResponse = Utils.DecodeJson<Evmelio.Api.Mission.Main.Index>(
			JSON.TUTORIAL_MISSION_INFO_JSON[0]);
		// The nonce is stored before the error check, so it is set even when the response reports
		// an error.
		Nonce = m_missionResponse.nonce;
		if (m_missionResponse.error != null)
		{
			// The dialog appears only when an error object exists with a nonzero code; confirming
			// it destroys the dialog after 0.2 seconds and returns home, with the back callback
			// destroying this scene object.
			if (m_missionResponse.error.error_code != 0)
			{
				UIDialogScript dialog_script = Instantiate(m_dialogPrefab);
				dialog_script.OpenMessageBoxDialog(m_missionResponse.error.error_message + "\n\n", () =>
				{
					Destroy(dialog_script.gameObject, 0.2f);
					m_upBar.m_prevBackCB = () => { Destroy(this.gameObject); };
					m_upBar.ToHome();
				});
				yield return null;
			}
		}
		// 全ユニットが行動済みならターンを進める
		if (m_missionResponse.mission.moved.Length >= m_missionResponse.mission.action_order.Length)
		{ m_missionMainUI.CurrentTurn++; }
		int ForceCount = m_missionResponse.forces.Length;
		for (int i = 0; i < ForceCount; ++i)
		{
			Force force = m_missionResponse.forces[i];
			Unit[] units = force.units;
			int UnitCount = units.Length;
			int EffectSymbolCount = force.effect_symbols.Length;

			// A leader id is taken only while its field is still 0, so the first group 1 force
			// sets the level-up leader and the first group 2 force sets the enemy leader.
			if (force.group_id == 1 && m_levelupLeaderNo == 0)
			{ m_levelupLeaderNo = force.leader_unit; }
			else if (force.group_id == 2 && m_enemyLeaderID == 0)
			{ m_enemyLeaderID = force.leader_unit; }
			
			if (EffectSymbolCount > 0)
			{
				// Indices 0 to 3 are always written, so the array holds at least four entries.
				force.effect_rate = new string[Mathf.Max(EffectSymbolCount, 4)];
				force.effect_rate[0] = force.strength_rate.ToString();
				force.effect_rate[1] = force.life_rate.ToString();
				force.effect_rate[2] = force.move_increase.ToString();
				force.effect_rate[3] = force.speed_rate.ToString();
			}
		}
		// 会話の数分だけパイロットのテクスチャーロード数が変わる
		int ConversationCount = m_missionResponse.conversation.Length;
		// The array lengths follow the conversation count, so with no conversations they are empty
		// and the index starts at 0.
		m_loadPilotNameIndex = 0;
		m_loadPilotNames = new string[ConversationCount];
		m_loadPilotTextures = new Texture2D[ConversationCount];

		int PilotSkillsCount = m_missionResponse.pilot_skills.Length;
		m_loadLeaderPilotNames = new string[PilotSkillsCount];
		m_loadLeaderPilotTextures = new Texture2D[PilotSkillsCount];

		for (int i = 0; i < PilotSkillsCount; i++)
		{
			m_loadLeaderPilotNames[i] = m_missionResponse.pilot_skills[i].unit_id.ToString();
		}
		for (int i = 0; i < ConversationCount; i++)
		{
			m_loadPilotNames[i] = m_missionResponse.conversation[i].img;
		}

		UpperBarJSON JSON_Teltarel = m_upBar.GetComponentInParent<UpperBarJSON>();
		JSON_Teltarel.PlayMainBGM();

		// Memory情報を格納
		memoryInfo = (m_missionResponse.mem_info != null) ?
			new MemInfo(m_missionResponse.mem_info.total_limit, m_missionResponse.mem_info.app_limit) : new MemInfo();

		// UPBar初期化
		m_upBar.Create(m_missionResponse.user, false);

		// A fresh start loads textures first; a continue resumes the board, leaves conversation
		// mode and unsuspends the main UI without reloading.
		if (!isContinue)
		{
			m_loadPilotNameIndex = 0;
			StartCoroutine(LoadMapTexture(LoadPilotTextureFinishCB));
		}
		else
		{
			m_gameBoard.Continue();
			m_isConversation = false;
			m_missionMainUI.m_mainGameFrame.SetActive(true);
			m_missionMainUI.Suspend = false;
		}
		yield return null;
	}

	/// <summary>
	/// チュートリアル初期化
	/// </summary>
	private void InitializeTutorial()
	{
		// The manager is looked up by its instantiated clone name; if it is not found, no tutorial
		// talk starts.
		GameObject TutorialManager = GameObject.Find ("TutorialManager(Clone)");
		if(TutorialManager)
		{
			TutorialManagerScript tm = TutorialManager.GetComponent<TutorialManagerScript>();
			tm.ShowTutorialTalk();
			tm.m_tutorialTalk.ShowNextTalk();
			tm.m_tutorialTalk.DoActionOfTutorialTalk();
			tm.m_tutorialTalk.isPlayingAction = false;
		}
	}

}
