/*
 * Runs a scripted tutorial conversation on top of the TalkScript base. Create copies an array of
 * TutorialTalkInfo entries and shows the current one. Each step forward is ShowNextTalk followed
 * by DoActionOfTutorialTalk, which reads the entry's type and changes the scene to match. Many
 * actions hide the talk and set isPlayingAction, then hand control back through a button click
 * delegate, a tween's onFinished callback or the tutorial manager's battle callbacks, and several
 * of those advance to the next entry. InduceButton moves one button under an instantiated induce
 * camera and appends a click delegate, and ResetChanged undoes this from originOnClick and
 * blackEffectOriginalDepth, so the two are meant to be used as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gamelogic.Grids;

/// <summary>
/// チュートリアルのトーク表示クラス
/// </summary>
public class TutorialTalkScript : TalkScript {

	#region - Declaration For Child Prefab

	/// <summary>
	/// The arrow prefab.
	/// </summary>
	public UITexture arrowPrefab;

	/// <summary>
	/// The tutorial induce camera prefab.
	/// </summary>
	public TutorialInduceCamera tutorialCameraPrefab;

	/// <summary>
	/// The black effect prefab, TEMP.
	/// </summary>
	public UITexture blackEffectPrefab;

	/// <summary>
	/// The black effect original depth.
	/// </summary>
	protected int blackEffectOriginalDepth;

	/// <summary>
	/// The origin OnClick event sequences.
	/// </summary>
	protected System.Collections.Generic.List<EventDelegate> originOnClick;

	/// <summary>
	/// Button which is induced. But not to get focused.
	/// </summary>
	protected UIButton buttonIsInduced;

	#endregion - Declaration For Child Prefab

	/// <summary>
	/// The black effect.
	/// </summary>
	protected UITexture blackEffect;

	/// <summary>
	/// The arrow texture.
	/// </summary>
	protected UITexture arrowTexture;

	/// <summary>
	/// The game objects not induced.
	/// </summary>
	protected GameObject[] gameObjectsNotInduced;

	/// <summary>
	/// The talk_info.
	/// </summary>
	protected TutorialTalkInfo[] talk_info;

	/// <summary>
	/// The json data index.
	/// </summary>
	protected int jsonDataIndex = 0;

	/// <summary>
	/// チュートリアル中のアクション種別, General & Battle.
	/// </summary>
	private TUTORIAL_TYPE _currentTutorialType;
	/// <summary>
	/// Holds the type cast from the current entry by DoActionOfTutorialTalk, and keeps the last
	/// value until the next action runs.
	/// </summary>
	public TUTORIAL_TYPE currentTutorialType {
		get {
			return this._currentTutorialType; 
		}
	}

	/// <summary>
	/// チュートリアルインデックス
	/// </summary>
	public int TalkIndex {
		// Maps straight onto the base class's now_window, so setting it changes which entry
		// ShowNextTalk and DoActionOfTutorialTalk read next.
		get {
			return this.now_window;
		}
		set {
			this.now_window = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="TutorialTalkScript"/> is playing action.
	/// </summary>
	/// <value><c>true</c> if is playing action; otherwise, <c>false</c>.</value>
	public bool isPlayingAction { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="TutorialTalkScript"/> is it inducing.
	/// </summary>
	/// <value><c>true</c> if is it inducing; otherwise, <c>false</c>.</value>
	public bool isItInducing { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="TutorialTalkScript"/> is it entering battle.
	/// </summary>
	/// <value><c>true</c> if is it entering battle; otherwise, <c>false</c>.</value>
	public bool isItEnteringBattle { get; set; }

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {
		// The base start runs first. Then the object named "en_ber" is switched off and back on
		// after a very short wait through RerenderGameObject.
		base.Start();
		GameObject boo = GameObject.Find("en_ber");
		StartCoroutine(this.RerenderGameObject(boo));
	}

	/// <summary>
	/// Pressed skip button.
	/// チュートリアルだから、ボタン押したときに強制的に終了するじゃないが、チュートリアルの終了でもない
	/// </summary>
	public override void PressSkipButton() {
		// While text is still being typed, a press only completes it. The action for this entry
		// then runs unless an induction or another action is still pending.
		if (this.is_start_speech)
		{
			this.ForceShowingCurrentTalk();
		
			if (this.isItInducing || this.isPlayingAction)
				return;

			this.DoActionOfTutorialTalk();
		}
		else
		{
			// With no text in progress, a press advances. It is ignored while a button is induced,
			// an action is playing, or the base class list still has items, which the Japanese
			// comment ties to a character portrait's exit effect.
			if (this.isItInducing || this.isPlayingAction)
				return;
			// 立ち絵の退場演出中は進めない
			if (this.list.Count > 0)
				return;

			// ShowNextTalk moves now_window first, so the action that follows acts on the new
			// entry.
			this.ShowNextTalk();
			this.DoActionOfTutorialTalk();
		}
	}

	/// <summary>
	/// チュートリアルトーク表示生成
	/// </summary>
	/// <param name="talkInfo">トーク情報.</param>
	public void Create(TutorialTalkInfo[] talkInfo) {
		// window_num bounds ShowNextTalk. For 5 entries the indices run 0 to 4, and advancing from
		// index 4 finishes the scene.
		this.window_num = talkInfo.Length;
		// Clone copies the array but not the entries, so the entries are shared with the caller.
		this.talk_info = (TutorialTalkInfo[])talkInfo.Clone();
		// The base class's talkInfo gets the same array, so the base speech code reads the
		// tutorial entries.
		this.talkInfo = this.talk_info;
		// Shows whatever entry now_window points to, which is 0 unless TalkIndex was set before
		// Create.
		this.SetSpeechInfo(this.now_window);
	}

	/// <summary>
	/// チュートリアルで各々電灯装置のフィールド変更をリセットする
	/// </summary>
	protected void ResetChanged() {
		// Any text still being typed is completed first, so the label is never left half written.
		if(is_start_speech){
			this.ForceShowingCurrentTalk();
		}

		// Clearing isItInducing lets PressSkipButton accept presses again. isPlayingAction is left
		// for each caller to clear.
		this.isItInducing = false;
		// The lookup uses the name Unity gives the clone made in InduceButton. It only matches if
		// the prefab is named TutorialCameraRoot, and if nothing is found, nothing else is
		// restored.
		GameObject induceCamera = GameObject.Find("TutorialCameraRoot(Clone)");
		if (induceCamera) {
			TutorialInduceCamera script = induceCamera.GetComponent<TutorialInduceCamera>();
			// Puts the button back under its saved parent and then takes the layer from that
			// parent, so the order of these two lines matters.
			script.induceButton.transform.parent = script.originButtonParent;
			script.induceButton.gameObject.layer = script.induceButton.transform.parent.gameObject.layer;
			// Restores the depth that InduceButton recorded from the button's widget, despite the
			// field's name.
			script.induceButton.gameObject.GetComponent<UIWidget>().depth = this.blackEffectOriginalDepth;
			// Puts back the original onClick list, which InduceButton never modified, dropping the
			// appended tutorial delegate.
			script.induceButton.onClick = this.originOnClick;
			this.originOnClick = null;
			// DestroyImmediate removes the camera at once, so a later GameObject.Find in the same
			// frame no longer matches it.
			DestroyImmediate(induceCamera);
		}
	}

	/// <summary>
	/// Finish this instance.
	/// @hack このクラスは抽象クラスでないと思うfinish処理だけそのクラスにオーバーライドすると考えるのは目的逆。
	/// </summary>
	protected override void Finish() {
		// Hides the window, invokes the finish callback if one is set, then destroys this whole
		// object.
		this.talk_window.SetActive(false);
		// トーク終了時呼ばれるコールバック
		if(this.m_finishTalk != null)
		{
			this.m_finishTalk();
		}
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Forces the showing current talk.
	/// </summary>
	private void ForceShowingCurrentTalk() {
		// Setting the shown count to the full length makes Substring return the whole text.
		this.disp_char_num = this.speech_text.Length;
		string str = this.speech_text.Substring(0, this.disp_char_num);
		// Writes straight into the label at the fixed path Camera/talk_window/Label_talk_1.
		this.transform.Find("Camera").Find("talk_window").Find("Label_talk_1").GetComponent<UILabel>().text = str;
		// With is_start_speech false, the next press takes the advance branch of PressSkipButton.
		this.is_start_speech = false;
	}

	/// <summary>
	/// Shows the current talk.
	/// </summary>
	private void ShowCurrentTalk() {
		// Only ShowNextTalk calls this, after incrementing, so now_window is at least 1 and the
		// previous entry exists. The same speaker gets the new text at once; a different one goes
		// through the base PilotOut.
		if (this.talk_info[this.now_window].pilot_name == this.talk_info[this.now_window - 1].pilot_name) {
			this.SetSpeechInfo(this.now_window);
			this.SpeechStart();
		}
		else {
			this.PilotOut();
		}
	}

	/// <summary>
	/// 次のトークを表示する。
	/// </summary>
	public void ShowNextTalk() {
		// For example, with window_num 5, now_window 3 becomes 4 and is shown; at 4 the scene
		// finishes instead.
		if(this.now_window < this.window_num - 1) {
			this.now_window++;
			this.ShowCurrentTalk();
		}
		else {
			this.FinishTalkScene();
		}
	}

	/// <summary>
	/// 現在のトークについて、行うアクションを実行する。
	/// </summary>
	public void DoActionOfTutorialTalk() {
		// The entry's numeric type is cast to TUTORIAL_TYPE and stored for currentTutorialType.
		TutorialTalkInfo talkInfo = this.talk_info[this.now_window];
		this._currentTutorialType = (TUTORIAL_TYPE)talkInfo.type;

		switch(this._currentTutorialType) {
		case TUTORIAL_TYPE.NORMAL:
			// Show talk window.
			this.transform.Find("Camera").gameObject.SetActive(true);
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_STAGE_SELECT_BUTTON:
			// Induce button.
			EventDelegate stageSelectButtonOnClick = new EventDelegate(() => {
				this.ResetChanged();
				this.isPlayingAction = false;

				if (TitleSelectManager.Instance) {
					UIButton briefingStartButton = TitleSelectManager.Instance.BriefingScene.GetComponent<TutorialUIBriefingScript>().m_startButton;
					briefingStartButton.enabled = false;
				}

				StartCoroutine(this.Delay(1.0f));
			});
			// The static stage select button is enabled before inducing, and the arrow is placed
			// at the origin.
			TutorialTitleSceneScript.stageSelectButton.enabled = true;
			this.InduceButton(Vector3.zero, TutorialTitleSceneScript.stageSelectButton, stageSelectButtonOnClick);
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_MISSION_START_BUTTON:
			// The talk camera is hidden while the player must press start. If
			// TitleSelectManager.Instance is missing, nothing is induced and no flags change.
			this.transform.Find("Camera").gameObject.SetActive(false);
			// Induce button.
			if (TitleSelectManager.Instance) {
				UIButton startButton = TitleSelectManager.Instance.BriefingScene.GetComponent<TutorialUIBriefingScript>().m_startButton;
				startButton.enabled = true;
				// This click delegate disables and restores the button but does not advance; the
				// next skip press does that.
				EventDelegate startButtonOnClick = new EventDelegate(() => {
					startButton.enabled = false;
					this.ResetChanged();
				});
				this.InduceButton(new Vector3(0.0f, -380.0f, 0.0f), startButton, startButtonOnClick);
			}
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_TURN_BUTTON:
			// The click delegate clears isPlayingAction but does not advance, so the following
			// entry waits for a press.
			this.isPlayingAction = true;
			this.transform.Find("Camera").gameObject.SetActive(false);

			// Induce button.
			TutorialUIMissionMainScript missionMainScript = (TutorialUIMissionMainScript)SceneMissionScript.Instance.m_missionMainUI;
			EventDelegate singunButtonOnClick = new EventDelegate(() => {
				this.ResetChanged();
				this.isPlayingAction = false;
			});
			this.InduceButton(new Vector3(0.0f, -340.0f, 0.0f), missionMainScript.m_singunButton, singunButtonOnClick);

			// These run after inducing. They show the main frame, suspend the mission UI and
			// enable only the turn button.
			SceneMissionScript.Instance.m_missionMainUI.m_mainGameFrame.SetActive(true);
			SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
			SceneMissionScript.Instance.m_missionMainUI.m_singunButton.isEnabled = true;
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_ACTION_TYPE_BUTTON:
			this.isPlayingAction = true;
			this.transform.Find("Camera").gameObject.SetActive(false);

			// Induce button.
			UIPlayTween actionPlayTween = SceneMissionScript.Instance.m_missionMainUI.m_actionAttackButton.GetComponent<UIPlayTween>();
			actionPlayTween.onFinished.Add(new EventDelegate(() => {
				// Removes the last onFinished delegate, which is this one if nothing was added
				// after it, so it fires once.
				actionPlayTween.onFinished.RemoveAt(actionPlayTween.onFinished.Count - 1);
				TutorialUIMissionMainScript missionMainScript1 = (TutorialUIMissionMainScript)SceneMissionScript.Instance.m_missionMainUI;
				missionMainScript1.EnableTouchingActionType();

				EventDelegate actionAttackButtonOnClick = new EventDelegate(() => {
					// On click the UI is suspended and touch is disabled again. Then, after the
					// reset, Delay hides the talk for one second and advances.
					SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
					missionMainScript1.DisableTouchingActionType();
					this.ResetChanged();
					this.isPlayingAction = false;
					this.StartCoroutine(this.Delay(1.0f));
				});
				this.InduceButton(new Vector3(-215.0f, -380.0f, 0.0f), missionMainScript1.m_actionAttackButton.GetComponent<UIButton>(), actionAttackButtonOnClick);
			}));
			SceneMissionScript.Instance.m_missionMainUI.SetActionType(FenvaTo.OperateType.ATTACK, true);
			// The turn button stays disabled for the whole of this step.
			SceneMissionScript.Instance.m_missionMainUI.m_singunButton.isEnabled = false;
			break;
		
		case TUTORIAL_TYPE.NEXT_TURN:
			// If the manager is missing, nothing happens. Otherwise the talk is hidden and the
			// board moves to the next turn, and nothing in this case clears isPlayingAction.
			GameObject tutorialManagerNextTurn = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerNextTurn) {
				this.isPlayingAction = true;
				TutorialManagerScript scriptNextTurn = tutorialManagerNextTurn.GetComponent<TutorialManagerScript>();
				scriptNextTurn.HideTutorialTalk();

				// Next turn.
				SceneMissionScript.Instance.m_gameBoard.NextTurn();
			}
			break;
		
		// Sets DONT_ATTACK and hooks the tween. Unlike the attack case, the hook is added after
		// SetActionType.
		case TUTORIAL_TYPE.CHANGE_ACTION_TYPE:
			GameObject tutorialManagerChangeActionType = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerChangeActionType) {
				this.isPlayingAction = true;
				TutorialManagerScript tutorialManager = tutorialManagerChangeActionType.GetComponent<TutorialManagerScript>();
				tutorialManager.HideTutorialTalk();

				SceneMissionScript.Instance.m_missionMainUI.SetActionType(FenvaTo.OperateType.DONT_ATTACK, true);

				UIPlayTween playTween = SceneMissionScript.Instance.m_missionMainUI.m_actionAttackButton.GetComponent<UIPlayTween>();
				playTween.onFinished.Add(new EventDelegate(() => {
					// When the tween finishes, the hook removes itself, shows the talk again, and
					// chains straight into the next entry's action.
					playTween.onFinished.RemoveAt(playTween.onFinished.Count - 1);
					SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
					this.isPlayingAction = false;
					tutorialManager.ShowTutorialTalk();

					this.ShowNextTalk();
					this.DoActionOfTutorialTalk();
				}));
			}
			break;
		
		// These types only show their text; no scene action runs for them.
		case TUTORIAL_TYPE.ENABLE_MANUAL_MOVE:
			break;
		
		case TUTORIAL_TYPE.ENABLE_ACTION_TYPE_BUTTON:
			break;
		
		case TUTORIAL_TYPE.DISABLE_ACTION_TYPE_BUTTON:
			break;
		
		// When the manager exists, this entry is passed straight through to the next entry and its
		// action.
		case TUTORIAL_TYPE.LEVELUP_AUTOMATIC_POINT:
			GameObject tutorialManagerLevelupAutomaticPoint = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerLevelupAutomaticPoint) {
				TutorialManagerScript tutorialManager = tutorialManagerLevelupAutomaticPoint.GetComponent<TutorialManagerScript>();
				this.ShowNextTalk();
				this.DoActionOfTutorialTalk();
			}
			break;
		
		// Sets level_up_flag to 1 on the mission's response object and hides the talk.
		case TUTORIAL_TYPE.SHOW_LEVELUP_EVENT:
			GameObject tutorialManagerShowLevelupEvent = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerShowLevelupEvent) {
				this.isPlayingAction = true;
				TutorialManagerScript tutorialManager = tutorialManagerShowLevelupEvent.GetComponent<TutorialManagerScript>();
				tutorialManager.HideTutorialTalk();

				SceneMissionScript.Instance.ExecuteResponse.level_up_flag = 1;
			}
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_CLOSE_LEVELUP_WINDOW:
            // The flag is reset before the window lookup, so it is reset even when no assignment
            // window is found.
            SceneMissionScript.Instance.ExecuteResponse.level_up_flag = 0;

			GameObject assignmentRoot = GameObject.Find("AssignmentRoot(Clone)");
			if (assignmentRoot) {
				this.isPlayingAction = true;
				AssignmentScript assignmentScript = assignmentRoot.GetComponent<AssignmentScript>();
				assignmentScript.m_main.GetComponent<TutorialAssignmentMainScript>().leaveItButton.enabled = false;
				assignmentScript.m_main.GetComponent<TutorialAssignmentMainScript>().closeButton.enabled = true;
				// isPlayingAction is cleared after the next entry's action has run, so it ends up
				// false whatever that action set.
				EventDelegate closeButtonOnClick = new EventDelegate(() => {
					this.ResetChanged();
					assignmentScript.Finish();
					this.ShowNextTalk();
					this.DoActionOfTutorialTalk();
					this.isPlayingAction = false;
				});
				this.InduceButton(new Vector3(0.0f, -200.0f, 0.0f), assignmentScript.m_main.GetComponent<TutorialAssignmentMainScript>().closeButton, closeButtonOnClick);
			}
			break;
		
		// ResetChanged runs first. The Japanese comment explains that manual battle mode does not
		// build the selection cursor properly, so the mode is switched to normal and saved.
		case TUTORIAL_TYPE.BEFORE_3D_BATTLE:
			// To stop displaying tutorial talk.
			this.ResetChanged();

			// チュートリアルはマニュアルモードなら選択カーソルをうまく作られないので通常変更する。
			PlayerPrefs.SetInt("BattleMode", (int)BaseActionSelection.BATTLE_MODE.NORMAL);
			PlayerPrefs.Save();

			GameObject tutorialManagerBefore3DBattle = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerBefore3DBattle) {
				TutorialManagerScript tutorialManager = tutorialManagerBefore3DBattle.GetComponent<TutorialManagerScript>();
				// Clears the after-proceed callback before the before-battle callback is
				// installed.
				tutorialManager.onAfterProceedNextAction = null;

				// Runs when the 3D battle is about to begin: it advances, runs the new action,
				// shows the talk and clears the flag.
				tutorialManager.onBefore3DBattle = () => {
					this.ShowNextTalk();
					this.DoActionOfTutorialTalk();

					// 3D戦闘が始まったら、吹き出しを表示する。
					tutorialManager.ShowTutorialTalk();
                    isPlayingAction = false;
				};

				// 3D戦闘が始まる前は、吹き出しを表示しないようにする。
				tutorialManager.HideTutorialTalk();

                // 3Dバトル関連の終了のときに不具合が生じないようにこのタイミングでtrueにしておく。
                this.isItEnteringBattle = false;
				this.isPlayingAction = true;

				// jsonDataIndex is shared with BEFORE_EASY_BATTLE, and each use takes the next
				// string. With two strings, battles get [0] and [1]; after that the dummy response
				// is left as it was.
				if (this.jsonDataIndex < tutorialManager.TutorialJSONData.TUTORIAL_AFTER_TURN_JSON.Length) {
					// Apply JSON for dummy battle data to next proceeding.
					TutorialGameBoard.tutorialJSONDummyResponse = tutorialManager.TutorialJSONData.TUTORIAL_AFTER_TURN_JSON[this.jsonDataIndex++];
				}
			}
			break;
		
		case TUTORIAL_TYPE.ENTER_3D_BATTLE:
			// 3D戦闘が始まる直前まで行くことを表示する5
			GameObject tutorialManagerEnter3DBattle = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerEnter3DBattle) {
				// ENTER_3D_BATTLE clears onBefore3DBattle so it cannot fire again. It installs
				// onAfter3DBattle, which advances and runs the next action before showing the
				// talk.
				this.isPlayingAction = true;
				this.isItEnteringBattle = true;
				TutorialManagerScript tutorialManager = tutorialManagerEnter3DBattle.GetComponent<TutorialManagerScript>();
				tutorialManager.onBefore3DBattle = null;
				
				// After 3D battle.
				tutorialManager.onAfter3DBattle = () => {
					this.ShowNextTalk();
					this.DoActionOfTutorialTalk();

					tutorialManager.ShowTutorialTalk();
					this.isPlayingAction = false;
				};

				tutorialManager.HideTutorialTalk();
			}
			break;
		
		case TUTORIAL_TYPE.AFTER_3D_BATTLE:
			GameObject tutorialManagerAfter3DBattle = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerAfter3DBattle) {
				TutorialManagerScript tutorialManager = tutorialManagerAfter3DBattle.GetComponent<TutorialManagerScript>();
				// Clears the after-battle callback and the dummy battle data. wave_forces becomes
				// an empty array rather than null.
				tutorialManager.onAfter3DBattle = null;

				TutorialGameBoard.tutorialJSONDummyResponse = null;
				SceneMissionScript.Instance.ExecuteResponse.battles = null;
				SceneMissionScript.Instance.ExecuteResponse.wave_forces = new Evmelio.Api.Common.Force[0];

				SceneMissionScript.Instance.m_missionMainUI.m_mainGameFrame.SetActive(true);
				SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
				SceneMissionScript.Instance.m_missionMainUI.SetActionType(FenvaTo.OperateType.DONT_ATTACK, true);

				// After battle, enable to attack only by player.
				TutorialGameBoard tutorialGameBoard = ((SceneMissionScript.Instance.m_gameBoard as TutorialGameBoard));
				// The 'as' cast gives the board as TutorialGameBoard. From here on only the
				// player's side may attack.
				tutorialGameBoard.SetEnableOnlyPlayerAttack(true);
			}
			break;
		
		// Same as BEFORE_3D_BATTLE except that the callback only advances and runs the action. It
		// also unsuspends the mission UI so the game proceeds.
		case TUTORIAL_TYPE.BEFORE_EASY_BATTLE:
			// To stop displaying tutorial talk.
			this.ResetChanged();
			// チュートリアルはマニュアルモードなら選択カーソルをうまく作られないので通常変更する。
			PlayerPrefs.SetInt("BattleMode", (int)BaseActionSelection.BATTLE_MODE.NORMAL);
			PlayerPrefs.Save();
			
			GameObject tutorialManagerBeforeEasyBattle = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerBeforeEasyBattle) {
				this.isItEnteringBattle = false;
				this.isPlayingAction = true;
				TutorialManagerScript tutorialManager = tutorialManagerBeforeEasyBattle.GetComponent<TutorialManagerScript>();
				tutorialManager.onAfterProceedNextAction = null;

				tutorialManager.onBefore3DBattle = () => {
					this.ShowNextTalk();
					this.DoActionOfTutorialTalk();
				};
				
				// 3D戦闘が始まる前は、吹き出しを表示しないようにする。
				tutorialManager.HideTutorialTalk();
				
				SceneMissionScript.Instance.m_missionMainUI.m_mainGameFrame.SetActive(true);
				SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
				
				if (this.jsonDataIndex < tutorialManager.TutorialJSONData.TUTORIAL_AFTER_TURN_JSON.Length) {
					// Apply JSON for dummy battle data to next proceeding.
					TutorialGameBoard.tutorialJSONDummyResponse = tutorialManager.TutorialJSONData.TUTORIAL_AFTER_TURN_JSON[this.jsonDataIndex++];
				}
			}
			break;
		
		// In this version, onAfter3DBattle shows the talk before advancing, the reverse of
		// ENTER_3D_BATTLE.
		case TUTORIAL_TYPE.ENTER_EASY_BATTLE:
			// 3D戦闘が始まる直前まで行くことを表示する5
			GameObject tutorialManagerEnterEasyBattle = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerEnterEasyBattle) {
				this.isPlayingAction = true;
				this.isItEnteringBattle = true;
				TutorialManagerScript tutorialManager = tutorialManagerEnterEasyBattle.GetComponent<TutorialManagerScript>();
				tutorialManager.onBefore3DBattle = null;
				
				// After 3D battle.
				tutorialManager.onAfter3DBattle = () => {
					tutorialManager.ShowTutorialTalk();
					this.ShowNextTalk();
					this.DoActionOfTutorialTalk();
					this.isPlayingAction = false;
				};
				
				tutorialManager.HideTutorialTalk();
			}
			break;
		
		// Same cleanup as AFTER_3D_BATTLE, without changing the mission UI.
		case TUTORIAL_TYPE.AFTER_EASY_BATTLE:
			GameObject tutorialManagerAfterEasyBattle = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerAfterEasyBattle) {
				TutorialManagerScript tutorialManager = tutorialManagerAfterEasyBattle.GetComponent<TutorialManagerScript>();
				tutorialManager.onAfter3DBattle = null;
				TutorialGameBoard.tutorialJSONDummyResponse = null;
				SceneMissionScript.Instance.ExecuteResponse.battles = null;
				SceneMissionScript.Instance.ExecuteResponse.wave_forces = new Evmelio.Api.Common.Force[0];
			}
			break;
		
		// Clears the dummy data and battle results without needing the tutorial manager.
		case TUTORIAL_TYPE.SIDE_ATTACK_BATTLE:
			TutorialGameBoard.tutorialJSONDummyResponse = null;
			SceneMissionScript.Instance.ExecuteResponse.battles = null;
			SceneMissionScript.Instance.ExecuteResponse.wave_forces = new Evmelio.Api.Common.Force[0];
			break;
		
		case TUTORIAL_TYPE.REINFORCE_ENEMY:

			break;
		
		// Hides the main frame and the talk, suspends the UI, and lets the tutorial board complete
		// the mission.
		case TUTORIAL_TYPE.COMPLETE_MISSION:
			GameObject tutorialManagerCompleteMission = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerCompleteMission) {
				this.isPlayingAction = true;
				SceneMissionScript.Instance.m_missionMainUI.m_mainGameFrame.SetActive(false);
				SceneMissionScript.Instance.m_missionMainUI.Suspend = true;

				TutorialManagerScript tutorialManager = tutorialManagerCompleteMission.GetComponent<TutorialManagerScript>();
				tutorialManager.HideTutorialTalk();

				TutorialGameBoard tutorialGameBoard = ((SceneMissionScript.Instance.m_gameBoard as TutorialGameBoard));
				tutorialGameBoard.CompleteMission();
			}
			break;
		
		// Turns on manual move, sets every unit's order to attack and allows only player attacks.
		// The camera is placed at fixed position, height and field of view values.
		case TUTORIAL_TYPE.MANUEL_MOVE:
			GameObject tutorialManagerManuelMove = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerManuelMove) {
				this.isPlayingAction = true;
				SceneMissionScript.Instance.m_missionMainUI.IsActiveArea = true;
				TutorialManagerScript tutorialManager = tutorialManagerManuelMove.GetComponent<TutorialManagerScript>();
				tutorialManager.HideTutorialTalk();

				TutorialGameBoard tutorialGameBoard = ((SceneMissionScript.Instance.m_gameBoard as TutorialGameBoard));
				tutorialGameBoard.SetEnableManualMove(true);
				tutorialGameBoard.AdoptCurrentOrderToUnits((int)FenvaTo.UNIT_STATE.ATTACK);
				tutorialGameBoard.SetEnableOnlyPlayerAttack(true);
				tutorialGameBoard.cameraControl.transform.localPosition = new Vector3(0.7f, 0.0f, -0.7f);
				tutorialGameBoard.cameraControl.myCamera.transform.localPosition = new Vector3(0.0f, 740.0f, -470.0f);
				tutorialGameBoard.cameraControl.myCamera.fieldOfView = 80f;
				
				// Manage each units to induce user's manual sytled order.
				FlatHexPoint manualPoint = new FlatHexPoint(-99, -99);
				FlatHexPoint enemyPoint = new FlatHexPoint(-99, -99);
				List<FenvaTo.GameUnit> units = tutorialGameBoard.GetOrderedUnits();
				foreach(FenvaTo.GameUnit unit in units) {
					TutorialGameUnit tutorialGameUnit = (unit as TutorialGameUnit);

					// Player forces.
					if (tutorialGameUnit.team == OCC_TYPE.ALLY && tutorialGameUnit.m_forceID == 38309) {
						// Set destination and show cursor and arrow.
						FlatHexPoint destination = new FlatHexPoint(5, 1);
						HexCell hexCell = tutorialGameBoard.GetHexGridOfCell(destination);
						tutorialGameUnit.dest = new FlatHexPoint(-99, -99);
						tutorialGameUnit.targetType = OCC_TYPE.NOBODY;
						tutorialGameUnit.m_direction.IsPathFix = true;
						tutorialGameUnit.m_direction.SetColor(Color.blue);
						tutorialGameUnit.m_direction.SetEndPos(tutorialGameUnit.transform.localPosition);
						tutorialGameUnit.m_direction.SetTargetObject(null);
						tutorialGameUnit.ShowSelectCursorCB(Vector3.zero, false);
						if (tutorialGameUnit.prey != null) {
							tutorialGameUnit.prey.DelShowCursorCB(unit);
						}
						tutorialGameUnit.prey = null;
						// Marks the destination cell and sets fixed Speed and Locomotion values
						// for this unit.
						tutorialGameUnit.ShowInduceCell(hexCell.transform.localPosition);
						tutorialGameUnit.Speed = 30;
						tutorialGameUnit.Locomotion = 2;
						manualPoint = tutorialGameUnit.CurrentPosition;
					}
					// Enemy forces.
					else if (tutorialGameUnit.team == OCC_TYPE.ENEMY && tutorialGameUnit.m_forceID == 38311) {
						enemyPoint = tutorialGameUnit.CurrentPosition;
					}
				}
				tutorialGameBoard.ShowManualCursor(manualPoint, enemyPoint);

				// Unsuspends the UI so the player can give the order, while the turn button stays
				// disabled.
				SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
				SceneMissionScript.Instance.m_missionMainUI.m_singunButton.isEnabled = false;
			}
			break;
		
		case TUTORIAL_TYPE.SHOW_TALK_AFTER_ACTION:
			
			break;
		
		case TUTORIAL_TYPE.COMPLETE_TUTORIAL:
			// Make tutorial talk disabled.
			this.isPlayingAction = true;
			this.FinishTalkScene();
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_NEXT:
			GameObject tutorialManagerRequirePushNext = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerRequirePushNext) {
				TutorialManagerScript tutorialManager = tutorialManagerRequirePushNext.GetComponent<TutorialManagerScript>();

				tutorialManager.HideTutorialTalk();

				GameObject uiRoot = GameObject.Find("UI Root");
				TutorialUIResultScript resultScript = uiRoot.transform.Find("ResultRoot").GetComponent<TutorialUIResultScript>();
				// Sets m_block_item_open to true while the next button is induced; HIDE_WINDOW
				// later sets it back to false.
				resultScript.m_block_item_open = true;
				
				// Induce button.
				UIButton resultNextButton = resultScript.next_button.transform.Find("next_buttun").GetComponent<UIButton>();
				resultNextButton.enabled = true;
				// The click delegate resets and clears the flag without advancing.
				EventDelegate resultNextButtonOnClick = new EventDelegate(() => {
					this.ResetChanged();
					this.isPlayingAction = false;
				});
				this.InduceButton(new Vector3(0.0f, -400.0f, 0.0f), resultNextButton, resultNextButtonOnClick);
			}
			break;
		
		case TUTORIAL_TYPE.HIDE_WINDOW_AND_DELAY:
			break;
		
		case TUTORIAL_TYPE.HIDE_WINDOW:
			GameObject tutorialManagerHideWindow = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerHideWindow) {
				GameObject uiRoot = GameObject.Find("UI Root");
				TutorialManagerScript tutorialManager = tutorialManagerHideWindow.GetComponent<TutorialManagerScript>();
				tutorialManager.HideTutorialTalk();

				TutorialUIResultScript resultScript = uiRoot.transform.Find("ResultRoot").GetComponent<TutorialUIResultScript>();
				resultScript.m_block_item_open = false;
			}
			break;
		
		case TUTORIAL_TYPE.REQUIRE_PUSH_ASSIGN_POINT_BUTTON:
			// The click delegate below resets, advances and runs the next action, but it does not
			// clear isPlayingAction itself.
			this.transform.Find("Camera").gameObject.SetActive(false);
			this.isPlayingAction = true;
			GameObject assignRoot = GameObject.Find("AssignmentRoot(Clone)");
			UIButton assignNotButton = assignRoot.GetComponent<TutorialAssignmentScript>().m_main.GetComponent<TutorialAssignmentMainScript>().leaveItButton;
			assignNotButton.enabled = true;
            EventDelegate assignNotButtonOnClick = new EventDelegate(() => {
                this.ResetChanged();
                this.ShowNextTalk();
                this.DoActionOfTutorialTalk();
            });
			this.InduceButton(new Vector3(0.0f, -120.0f, 0.0f), assignNotButton, assignNotButtonOnClick);
			break;
		
		case TUTORIAL_TYPE.REPOSITION_UNIT_FOR_SIDE_ATTACK:
			GameObject tutorialManagerForSideAttack = GameObject.Find("TutorialManager(Clone)");
			if (tutorialManagerForSideAttack) {
				TutorialManagerScript tutorialManager = tutorialManagerForSideAttack.GetComponent<TutorialManagerScript>();
				tutorialManager.HideTutorialTalk();

				// Always uses the first side-attack JSON as the dummy response.
				TutorialGameBoard.tutorialJSONDummyResponse = tutorialManager.TutorialJSONData.TUTORIAL_SIDE_ATTACK_JSON[0];
			}
			break;
		}
	}

	#region - Inducing

	/// <summary>
	/// Inducing the player to what button we want to push.
	/// </summary>
	/// <param name="buttonInduced">A button which user is induced</param>
	private void InduceButton(Vector3 arrowPosition, UIButton buttonInduced, EventDelegate clickDelegate) {
		// Sets both flags. ResetChanged clears only isItInducing, so each click delegate decides
		// when isPlayingAction is cleared.
		this.isPlayingAction = true;
		this.isItInducing = true;

		// Keeps the original list object and builds a new list with the delegate added, so the
		// original can be put back unchanged. With a null delegate, onClick stays as it is.
		this.originOnClick = buttonInduced.onClick;
		if (clickDelegate != null) {
			List<EventDelegate> newOnClick = new List<EventDelegate>(this.originOnClick);
			newOnClick.Add(clickDelegate);
			buttonInduced.onClick = newOnClick;
		}

		// Decorate induce camera.
		TutorialInduceCamera induceCameraScript = Instantiate(this.tutorialCameraPrefab) as TutorialInduceCamera;
		induceCameraScript.originButtonParent = buttonInduced.transform.parent;
		induceCameraScript.induceButton = buttonInduced;
		// Moves the button onto the induce root's layer, then switches it off and on through
		// RerenderGameObject.
		induceCameraScript.induceButton.gameObject.layer = induceCameraScript.induceRootGameObject.layer;
		StartCoroutine(this.RerenderGameObject(induceCameraScript.induceButton.gameObject));

		// The depth is read before the sprite loop, because the loop may change this same widget.
		this.blackEffectOriginalDepth = induceCameraScript.induceButton.gameObject.GetComponent<UIWidget>().depth;
		// GetComponentsInChildren includes the button's own object. The button's own sprite gets
		// depth 10 and its child sprites get 9.
		foreach (UISprite sprite in buttonInduced.GetComponentsInChildren<UISprite>()) {
			if (sprite.gameObject == buttonInduced.gameObject) {
				sprite.depth = 10;
			}
			else {
				sprite.depth = 9;
			}
		}
		// Reparenting happens after the depth is recorded and the layer is taken from the induce
		// root; ResetChanged moves the button back to originButtonParent and takes the layer
		// from that parent again.
		buttonInduced.transform.parent = induceCameraScript.induceRootGameObject.transform;

		// Show arrow.
		induceCameraScript.arrowGameObject.transform.position = new Vector3(arrowPosition.x, arrowPosition.y, arrowPosition.z);
		TweenPosition arrowTween = induceCameraScript.arrowGameObject.AddComponent<TweenPosition>();
		arrowTween.from = new Vector3(induceCameraScript.arrowGameObject.transform.position.x, induceCameraScript.arrowGameObject.transform.position.y + 30, induceCameraScript.arrowGameObject.transform.position.z);
		arrowTween.to = induceCameraScript.arrowGameObject.transform.position;
		arrowTween.duration = 0.6f;
		arrowTween.style = UITweener.Style.Loop;
		arrowTween.Play();
	}

	/// <summary>
	/// 動いていたオブジェクトを再表示させるためのコルーチン
	/// </summary>
	private IEnumerator RerenderGameObject(GameObject gameObject) {
		// Deactivates the object, waits for a later frame, then reactivates it, which the Japanese
		// comment says makes an object that had moved display again.
		gameObject.SetActive(false);
		yield return new WaitForSeconds(0.0001f);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Delay the specified time.
	/// </summary>
	/// <param name="time">Time.</param>
	private IEnumerator Delay(float time) {
		// Callers clear isPlayingAction just before starting this, so the flag is true during the
		// wait (blocking presses) and false again afterwards. If the CV prefab is missing, nothing
		// happens and the talk does not advance.
		bool originIsPlayingAction = this.isPlayingAction;
		GameObject tutorialGameObject = GameObject.Find("UITutorialCVPrefab(Clone)");
		if (tutorialGameObject) {
			this.isPlayingAction = true;
			tutorialGameObject.transform.Find("Camera").gameObject.SetActive(false);
			yield return new WaitForSeconds(time);
			tutorialGameObject.transform.Find("Camera").gameObject.SetActive(true);
			this.ShowNextTalk();
			this.isPlayingAction = originIsPlayingAction;
		}
	}

	#endregion - Inducing
}
