/*
 * Runs the mission scene. On start it builds the main mission UI, finds or creates the upper bar,
 * and starts RequestResponnse, which requests the Index response through ApiManager and waits
 * until OnIndexResponse stores it. From that response it fills raid settings on TitleSceneScript,
 * turn counts, force effect rates and the pilot image names. When battle caching is on, it first
 * preloads map assets and unit pools in CheckTask. A chain of completion callbacks then loads the
 * map texture, the leader level-up icon, each conversation pilot texture and each leader-skill
 * texture, one after another; the last step closes the loading screen and opens the conversation
 * for the current turn. Conversations, banner windows, skill cut-ins and the continue dialog share
 * m_isConversation, m_infoWindow and the main game frame's active state, and a repeating invoke
 * counts down the raid time.
 */
using FenvaTo;
using Evmelio.Api.Mission.Common;
using Evmelio.Event;
using Evmelio.Util;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Manager.Battle;
using Evmelio.Controller.Battle;
using Evmelio.Api.Mission.Main;
using Index = Evmelio.Api.Mission.Main.Index;
using Evmelio.Common;
using Evmelio.Api;
using CielaSpike;

public class SceneMissionScript : MonoBehaviour
{
	// 定数
	private const string INVOKE_UPDATE_REST_TIME = "UpdateTimeRest";
	//
	public enum DropType
	{
		Gold = 100,
		Silver = 200,
	}
	// MissionSceneで使われる値
	public GameObject m_easyBattleObject = null;
	// MagicSceneよりロードしたGameBoard情報
	public GameBoard m_gameBoard = null;
	public TalkScript m_conversationPrefab = null;
	public UIInfoWindowScript m_infoWindowPrefab = null;

	public SkillWindowScript m_skillWindowPrefab = null;

	// MissionSceneが初期的にロードする
	public UIInfoWindowScript m_SkillStartWindowPrefab= null;

	// ミッション時UI情報（各ウィンドウの親）
	public UIMissionMainScript m_mainUIPrefab = null;
	/// <summary>
	/// Filled at runtime by Awake from m_mainUIPrefab, which is why it is hidden from the
	/// inspector.
	/// </summary>
	[HideInInspector]
	public UIMissionMainScript m_missionMainUI = null;
	public UIDialogScript m_dialogPrefab = null;
	[SerializeField]
	protected GameObject _pfRaidBossAppear = null;

	// アッパー情報
	protected UpperBarJSON m_upBar = null;
	// 会話情報
	protected TalkScript m_uiConversation = null;
	// 情報ウィンドウ
	protected UIInfoWindowScript m_infoWindow = null;
	// インスタンス
	protected GameObject m_easyBattle = null;
	// 会話で利用するパイロットのイメージ名
	protected string[] m_loadPilotNames = null;
	// 会話で利用するパイロットのテクスチャ数
	protected int m_loadPilotNameIndex = 0;
	// 会話で利用するパイロットのテクスチャ
	protected Texture2D[] m_loadPilotTextures = null;
	// 次のレベルアップするリーダーNo
	protected int m_levelupLeaderNo = 0;
	// リーダースキル発動で利用するパイロットのイメージ名
	protected string[] m_loadLeaderPilotNames = null;
	// リーダースキル発動で利用するパイロットのテクスチャ数
	protected int m_loadLeaderPilotNameIndex = 0;
	// リーダースキル発動で利用するパイロットのテクスチャ
	protected Texture2D[] m_loadLeaderPilotTextures = null;
	// 敵リーダースキル（戦闘のために保存しているリーダーID）
	protected int m_enemyLeaderID = 0;
	// イメージ名
	protected Dictionary<string, Texture2D> m_loadPilotTextureDict = null;

	/// <summary>
	/// Write-only; it sets isEnabled on the attack and stand UIButton components together, so it
	/// needs m_missionMainUI, which Awake creates.
	/// </summary>
	public bool ActionButtonEnabled
	{
		set {
			this.m_missionMainUI.m_actionAttackButton.GetComponent<UIButton>().isEnabled = value;
			this.m_missionMainUI.m_actionStandButton.GetComponent<UIButton>().isEnabled = value;
		}
	}

	/// <summary>
	/// Reads the "BattleMode" player preference and returns 2 when the key is unset.
	/// </summary>
	public int BattleMode
	{
		get { return PlayerPrefs.GetInt("BattleMode", 2); }
	}

	/// <summary>
	/// Raised while a conversation, banner or dialog owns the screen, and cleared by the close
	/// callbacks of those windows.
	/// </summary>
	public bool m_isConversation = false;
	public bool m_isOption = false;
	public bool m_isViewUnitInfo = false;
	public UpperBarJSON UPBar { get { return this.m_upBar; } }

	/// <summary>
	/// Set in Awake, so Instance returns the most recently awakened SceneMissionScript.
	/// </summary>
	private static SceneMissionScript m_instance = null;
	/// <summary>
	/// Per-frame action that Update calls while it is non-null; ConversationvCloseCB sets it to
	/// TapCheckTask and TapCheckTask clears it.
	/// </summary>
	private Action m_task = null;

	public static SceneMissionScript Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// Awake gives it a placeholder, but RequestResponnse sets it to null and then waits for
	/// OnIndexResponse, which assigns it only when the error code is 0.
	/// </summary>
	public Index m_missionResponse = null;
	/// <summary>
	/// ExecuteのAPIレスポンスを格納しておく。
	/// </summary>
	protected Execute _executeApiResponse = null;

	/// <summary>
	/// ExecuteのAPIレスポンスへのアクセスプロパティ。
	/// </summary>
	public Execute ExecuteResponse
	{
		get { return _executeApiResponse; }
		set { _executeApiResponse = value; }
	}
	/// <summary>
	/// Retryレスポンスを保持しておく。
	/// </summary>
	protected Retry _retryApiResponse = null;

	/// <summary>
	/// ノーマル戦闘再生フラグ設定
	/// </summary>
	public bool IsPlayNormalBattle
	{
		set
		{
			this.m_isNormalBattlePlaying = value;
		}
	}

	/// <summary>
	/// 戦闘再生中フラグ
	/// </summary>
	public bool IsPlayingBattle
	{
		// True while an easy-battle object exists; otherwise it reflects the flag set through
		// IsPlayNormalBattle.
		get { return ( null != this.m_easyBattle ? true : this.m_isNormalBattlePlaying ); }
	}
	public bool m_isNormalBattlePlaying;

	// レイドの残り時間
	private TimeSpan _timeRest;
	/// <summary>
	/// Measures the time since the last countdown tick; UpdateTimeRest restarts it after every
	/// subtraction so no interval is counted twice.
	/// </summary>
	private Stopwatch _stopWatch;
	private double _currentTotalSeconds;
	private int _lastSeconds;

	public MemInfo memoryInfo;
	public GameOverScript m_gameoverPrefab;

	/// <summary>
	/// True from Awake until LoadLeaderPilotTextureFinishCB finishes the texture loading chain.
	/// </summary>
	public bool IsSetup {get; set;}

	/// <summary>
	/// Stored statically on UpperBarJSON, so every instance reads and writes the same value.
	/// </summary>
	public string Nonce
	{
		get { return UpperBarJSON.Nonce; }
		set { UpperBarJSON.Nonce = value; }
	}
	public int energy = 300;
	public int consumption = 10;
	/// <summary>
	/// Reads from the current response, so it needs m_missionResponse and its mission to be set.
	/// </summary>
	public int UseEnergy
	{
		get {return m_missionResponse.mission.use_energy;}
	}

	public Items[] CurrentItem
	{
		get { return this.m_missionResponse.items; }
		set { this.m_missionResponse.items = value; }
	}

	/// <summary>
	/// Start subscribes OnDropEvent to the game board, so drops raised by the board are passed on
	/// to every listener added through AddDropEventListener.
	/// </summary>
	protected ContainerDropEvent _onDropEvent = new ContainerDropEvent();

	public void AddDropEventListener(UnityEngine.Events.UnityAction<Vector3, ContainerDropType, int> action_)
	{
		this._onDropEvent.AddListener(action_);
	}
	public void OnDropEvent(Vector3 worldPosition_, ContainerDropType dropType_, int misstionStatus_)
	{
		this._onDropEvent.Invoke(worldPosition_, dropType_, misstionStatus_);
	}

	// メソッド
	private void OnDestroy()
	{
		// 残っていたらキャンセルする。
		this.CancelInvoke();
	}
	/// <summary>
	/// m_instance is set first so other objects can reach this script through Instance during
	/// setup. The main UI is parented under this transform with its local position and scale reset,
	/// and its game frame stays hidden until a conversation or the start window is closed.
	/// </summary>
	private void Awake()
	{
		// 設定
		m_instance = this;
		this.IsSetup = true;
		this.m_levelupLeaderNo = 0;
		this.m_enemyLeaderID = 0;
		this.m_loadPilotTextureDict = new Dictionary<string, Texture2D>();

		// UI初期設定
		this.m_missionMainUI = (UIMissionMainScript)UnityEngine.Object.Instantiate(this.m_mainUIPrefab);
		this.m_missionMainUI.transform.parent = this.transform;
		this.m_missionMainUI.transform.localPosition = Vector3.zero;
		this.m_missionMainUI.transform.localScale = Vector3.one;
		this.m_missionMainUI.m_mainGameFrame.SetActive(false);

		// アッパー設定
		GameObject ms_teltaRel = GameObject.Find("Teltarel");
		// If no object named "Teltarel" exists, UpbarRoot is instantiated from Resources and
		// UpperBarJSON is taken from the new root; otherwise the component is read from the found
		// object's parent.
		if (ms_teltaRel == null) {
			ms_teltaRel = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Mission/UpbarRoot"));
			m_upBar = ms_teltaRel.GetComponent<UpperBarJSON>();
		} else {
			m_upBar = ms_teltaRel.transform.parent.GetComponent<UpperBarJSON>();
		}
		// Going back to home destroys this scene object; the back button is then disabled through
		// IsDisableBackButton.
		ms_teltaRel.GetComponentInParent<UpperBarJSON>().SetBackToHome(()=>{
			Destroy(this.gameObject);
		});
		ms_teltaRel.GetComponentInParent<UpperBarJSON>().IsDisableBackButton();

		// ミッション初期化
		m_missionResponse = new Index();
		this.ExecuteResponse = new Execute();
		this._retryApiResponse = new Retry();

		// false selects the full load path instead of the continue path.
		StartCoroutine(RequestResponnse(false));
	}
	private void Start()
	{
		m_gameBoard.AddDropEventListener(this.OnDropEvent);
	}

	private void Update()
	{
		if (this.m_task != null) {
			this.m_task();
		}
	}

	/// <summary>
	/// Retryレスポンス情報をミッション情報に全てコピー
	/// </summary>
	/// <param name="retryResponse">Retryレスポンス</param>
	public void UpdateMissionDataByRetryResponse(Retry retryResponse)
	{
		// Top-level fields take the retry response's references, while the existing mission object
		// is kept and its fields are overwritten, so code already holding
		// m_missionResponse.mission sees the new values.
		m_missionResponse.error = retryResponse.error;
		m_missionResponse.user = retryResponse.user;
		m_missionResponse.items = retryResponse.items;
		m_missionResponse.forces = retryResponse.forces;
		m_missionResponse.command_list = retryResponse.command_list;
		m_missionResponse.conditions = retryResponse.conditions;
		m_missionResponse.conversation = retryResponse.conversation;
		m_missionResponse.pilot_skills = retryResponse.pilot_skills;

		// mission情報のコピー	
		Evmelio.Api.Mission.Common.Mission dst_mission = m_missionResponse.mission;
		Evmelio.Api.Mission.Common.Mission src_mission = retryResponse.mission;
		dst_mission.mission_id = src_mission.mission_id;
		dst_mission.status = src_mission.status;
		dst_mission.turn = src_mission.turn;
		dst_mission.wave = src_mission.wave;
		dst_mission.stage_bg = src_mission.stage_bg;
		dst_mission.area_x = src_mission.area_x;
		dst_mission.area_y = src_mission.area_y;
		dst_mission.use_energy = src_mission.use_energy;
		dst_mission.stage = src_mission.stage;

		int  Length;

		// Each of the three int arrays is rebuilt at the source length and copied element by
		// element, then stored on the mission at the end; for example, a source action_order of
		// {3,1,2} becomes a new three-element array with the same values.
		int[] dst_action_order = dst_mission.action_order;
		int[] src_action_order = src_mission.action_order;
		Length = src_action_order.Length;
		dst_action_order = new int[Length];
		for( int i = 0; i < Length; ++i)
		{
			dst_action_order[i] = src_action_order[i];
		}

		int[] dst_moved = dst_mission.moved;
		int[] src_moved = src_mission.moved;
		Length = src_moved.Length;
		dst_moved = new int[Length];
		for( int i = 0; i < Length; ++i)
		{
			dst_moved[i] = src_moved[i];
		}

		int[] dst_drops = dst_mission.drops;
		int[] src_drops = src_mission.drops;
		Length = src_drops.Length;
		dst_drops = new int[Length];
		for( int i = 0; i < Length; ++i)
		{
			dst_drops[i] = src_drops[i];
		}

		// Create()を通らないため、effect_rate生成を行う。
		int forceCount = m_missionResponse.forces.Length;
		// Forces whose effect_symbols array is empty keep whatever effect_rate they already had.
		for (int i=0; i<forceCount; i++)
		{
			Force force = m_missionResponse.forces[i];
			int effect_count = force.effect_symbols.Length;
			if (effect_count > 0)
			{
				// With 6 effect symbols the array has six entries and only entries 0 to 3 are
				// filled, leaving 4 and 5 null; with 2 symbols it still gets four entries.
				force.effect_rate = new string[Mathf.Max(effect_count, 4)];
				force.effect_rate[0] = force.strength_rate.ToString();
				force.effect_rate[1] = force.life_rate.ToString();
				force.effect_rate[2] = force.move_increase.ToString();
				force.effect_rate[3] = force.speed_rate.ToString();
			}
		}

		dst_mission.action_order = dst_action_order;
		dst_mission.moved = dst_moved;
		dst_mission.drops = dst_drops;
	}
	/// <summary>
	/// The conversation is not hidden here; it stays up until the next tap, which TapCheckTask
	/// detects.
	/// </summary>
	public void ConversationvCloseCB()
	{
		m_task = TapCheckTask;
	}
	/// <summary>
	/// Polled every frame through m_task; on a primary button or touch press it stops polling,
	/// hides the conversation and shows the main game frame.
	/// </summary>
	private void TapCheckTask () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_task = null;
			m_isConversation = false;
			m_uiConversation.gameObject.SetActive(false);
			this.m_missionMainUI.m_mainGameFrame.SetActive(true);
		}
	}
	/// <summary>
	/// 会話スキップ
	/// </summary>
	public void SkipButtonCB()
	{
		// Follows the same branches as ConversationOpen when no conversation matches: before
		// action it moves on to the start window, after clear it shows the completed banner, and
		// any other timing only hides the conversation.
		m_uiConversation.gameObject.SetActive(false);

		if (m_uiConversation.Timing == (int)TalkScript.CONVERSATION_TIMING.BEFORE_ACTION ) {
			// On the first raid run, the boss appearance animation plays before the start window.
			if (TitleSceneScript.mRaidType > 0 && TitleSceneScript.mIsFirstRaid) {
				StartCoroutine(LoadRaidFirstAnimation(() => {
					this.OpenMissionStartWindow();
				}));
			} else {
				this.OpenMissionStartWindow();
			}
		}
		else if ( m_uiConversation.Timing == (int)TalkScript.CONVERSATION_TIMING.AFTER_CLEAR  ) {
			// BGM停止
			this.UPBar.StopBgm();

			m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);
			// When the 5-second banner closes, the conversation flag is released and the result
			// BGM starts; the banner is placed at the upper bar's origin.
			m_infoWindow.Init(()=>{
				m_isConversation = false;
				m_upBar.PlayResultBGM();
			},
			"MISSION COMPLETED", Color.cyan, Color.blue, 5.0f);
			m_infoWindow.transform.parent = this.UPBar.transform;
			m_infoWindow.transform.localPosition = Vector3.zero;

			// SEセット
			m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_MISSION_COMPLETED);
		}
	}

	public void ResultButtonCB()
	{
		UpperBarJSON.LoadNextScene("ResultScene");
	}
	/// <summary>
	/// While this instance exists, IsPlayingBattle reports true.
	/// </summary>
	public void EasyBattleCB(GameUnit unit)
	{
		this.m_easyBattle = (GameObject)UnityEngine.Object.Instantiate(m_easyBattleObject);
		this.m_easyBattle.GetComponent<UIEasyBattleMain>().Initialize(unit);
	}

	/// <summary>
	/// Loads the texture for the current m_loadPilotNameIndex only. When the names are empty or the
	/// index is past the end, the callback runs at once. The name is looked up in the shared
	/// dictionary first; otherwise "card/gasha/gasha_{name}.png" is fetched at version 1. The
	/// callback runs even when the download gives no texture, which leaves that slot null, and the
	/// callback is what advances the index.
	/// </summary>
	protected IEnumerator LoadPilotTexture(System.Action callBackAnonymousMethod)
	{
		if (this.m_loadPilotNames.Length > 0 && this.m_loadPilotNames.Length > this.m_loadPilotNameIndex)
		{
			while (!Caching.ready)
			{
				yield return null;
			}

			// A name loaded earlier is reused without a download; for example, two conversation
			// lines using the same image fetch it once.
			if (this.m_loadPilotTextureDict.ContainsKey(m_loadPilotNames[m_loadPilotNameIndex])) {
				this.m_loadPilotTextures[m_loadPilotNameIndex] = this.m_loadPilotTextureDict[m_loadPilotNames[m_loadPilotNameIndex]];
				// 終了
				callBackAnonymousMethod();
			} else {
				// テンプレートのダウンロードを開始させます。
				AssetManager.LoadCacheOrDownLoadObject(
					string.Format("card/gasha/gasha_{0}.png", m_loadPilotNames[m_loadPilotNameIndex]), //モデル名
					1,
					typeof(Texture), //型
					(obj, info) => {
						// Only a real Texture2D is stored in the array and the dictionary.
						Texture2D tex = obj as Texture2D;
						if (tex != null)
						{
							this.m_loadPilotTextures[m_loadPilotNameIndex] = tex;
							this.m_loadPilotTextureDict.Add(m_loadPilotNames[m_loadPilotNameIndex], tex);
						}
						// 終了
						callBackAnonymousMethod();
					},
					null,
					"Image",
					"Texture/Mission/Pilot/100000"
					);
			}

		}
		else
		{
			// 終了
			callBackAnonymousMethod();
		}
	}
	/// <summary>
	/// Advances the shared index and loads the next name. With three names, slots 0, 1 and 2 load
	/// in turn; after the third the index is 3, which is not below 3, so the leader texture chain
	/// starts.
	/// </summary>
	protected virtual void LoadPilotTextureFinishCB()
	{
		this.m_loadPilotNameIndex++;
		if (this.m_loadPilotNameIndex >= this.m_loadPilotNames.Length)
		{
			// 読み終えたらボスキャラの画像をロード
			StartCoroutine(LoadPilotLeaderTexture());
		}
		else
		{
			StartCoroutine(LoadPilotTexture(this.LoadPilotTextureFinishCB));
		}
	}
	/// <summary>
	/// Same one-at-a-time pattern for leader-skill pilots. The name is used directly as the asset
	/// name, with its version from AssetBundleNameToVersion. Unlike LoadPilotTexture, it does not
	/// read from the dictionary first; it always downloads and only adds to the dictionary.
	/// </summary>
	private IEnumerator LoadPilotLeaderTexture()
	{
		if (this.m_loadLeaderPilotNames.Length > 0 && this.m_loadLeaderPilotNames.Length > this.m_loadLeaderPilotNameIndex)
		{
			while (!Caching.ready)
			{
				yield return null;
			}

			string downLoadFile = this.m_loadLeaderPilotNames[this.m_loadLeaderPilotNameIndex];
			// テンプレートのダウンロードを開始させます。
			AssetManager.LoadCacheOrDownLoadObject(
				downLoadFile, //モデル名
				AssetManager.AssetBundleNameToVersion(downLoadFile),
				typeof(Texture), //型
				(obj, info) => {
					Texture2D tex = obj as Texture2D;
					if (tex != null)
					{
						this.m_loadLeaderPilotTextures[this.m_loadLeaderPilotNameIndex] = tex;
						
						// 二重登録は避ける
						if (!this.m_loadPilotTextureDict.ContainsKey(m_loadLeaderPilotNames[m_loadLeaderPilotNameIndex])) {
							this.m_loadPilotTextureDict.Add(m_loadLeaderPilotNames[m_loadLeaderPilotNameIndex], tex);
						}
					}
					// 終了
					this.LoadLeaderPilotTextureFinishCB();
				},
				null,
				"Mspilot",
				"Texture/Mission/Pilot/100000"
				);
		}
		else
		{

			this.LoadLeaderPilotTextureFinishCB();
		}
	}
	/// <summary>
	/// Last step of the setup chain. It closes loading, clears IsSetup, activates the board and
	/// opens the conversation with timing 1 on the first turn and 0 otherwise.
	/// </summary>
	private void LoadLeaderPilotTextureFinishCB()
	{
		this.m_loadLeaderPilotNameIndex++;
		if (this.m_loadLeaderPilotNameIndex >= this.m_loadLeaderPilotNames.Length)
		{
			this.UPBar.CloseLoading();
			this.IsSetup = false;
			this.m_gameBoard.gameObject.SetActive(true);
			this.ConversationOpen(m_missionMainUI.CurrentTurn == 1 ? 1 : 0);
		}
		else
		{
			StartCoroutine(LoadPilotLeaderTexture());
		}
	}

	/// <summary>
	/// Same stepping as LoadPilotTextureFinishCB, but it stops after the last conversation texture
	/// without loading leader textures or opening a conversation; ReloadTexture uses it.
	/// </summary>
	private void ReloadPilotTextureFinishCB()
	{
		this.m_loadPilotNameIndex++;
		if (this.m_loadPilotNameIndex >= this.m_loadPilotNames.Length)
		{
		}
		else
		{
			StartCoroutine(LoadPilotTexture(this.ReloadPilotTextureFinishCB));
		}
	}

	//会話開始
	public void ConversationOpen(int timing)
	{

		// Collects the conversation entries whose timing matches the argument. Texture slot i
		// pairs with conversation i, because m_loadPilotTextures was sized and filled in the same
		// order as the conversation array.
		List<TalkInfo> convarslist = new List<TalkInfo > ();

		for (int i = 0; i < this.m_missionResponse.conversation.Length; ++i)
		{
			if (this.m_missionResponse.conversation[i].timing != timing) {
				continue;
			}
			TalkInfo info = new TalkInfo();
			// Slot i is null if that image failed to load.
			info.pilot_texture_2d = this.m_loadPilotTextures [i];
			info.pilot_name = this.m_missionResponse.conversation [i].name;
			info.speech_info = this.m_missionResponse.conversation [i].speech;
			convarslist.Add (info);
		}

		// The talk object is created once and reused for later timings. After clear, the main UI
		// is hidden; before action, the camera centers on the enemy over 0.5 before the talk
		// starts.
		if (convarslist.Count > 0) {
			if (m_uiConversation == null) {
				m_uiConversation = (TalkScript)UnityEngine.Object.Instantiate (m_conversationPrefab);
			}
			//会話中はUIを消す
			if( timing == (int)TalkScript.CONVERSATION_TIMING.AFTER_CLEAR )
			{
				m_missionMainUI.EnableMissionMainUI(false);
			}
			//攻撃側でカメラを敵にあわせる。
			else if (timing == (int)TalkScript.CONVERSATION_TIMING.BEFORE_ACTION )
			{
				
				this.m_gameBoard.SetCenterPlayerCamera(OCC_TYPE.ENEMY, 0.5f);
			}

			m_uiConversation.Create(convarslist.ToArray());
			m_isConversation = true;
			m_uiConversation.StartTalkEvent (timing);
		}
		else {
			// Any timing not above BEFORE_ACTION takes this path, so the start window still opens
			// when no conversation is defined for the opening.
			if (timing <= (int)TalkScript.CONVERSATION_TIMING.BEFORE_ACTION)
			{
				m_isConversation = true;
				this.m_missionMainUI.m_mainGameFrame.SetActive(false);
				if (TitleSceneScript.mRaidType > 0 && TitleSceneScript.mIsFirstRaid ) {
					StartCoroutine(LoadRaidFirstAnimation(() => {
						this.OpenMissionStartWindow();
					}));
				} else {
					this.OpenMissionStartWindow();
				}
			} else if (timing == (int)TalkScript.CONVERSATION_TIMING.AFTER_CLEAR )
			{
				// BGM停止
				this.UPBar.StopBgm();

				m_isConversation = true;
				this.m_missionMainUI.m_mainGameFrame.SetActive(false);
				m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);

				m_infoWindow.Init(
					()=>{
						m_isConversation = false;
						this.m_upBar.PlayResultBGM();
					},
					"MISSION COMPLETED", Color.cyan, Color.blue, 5.0f);
				m_infoWindow.transform.parent = this.UPBar.transform;
				m_infoWindow.transform.localPosition = Vector3.zero;

				// SEセット
				m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_MISSION_COMPLETED );
			}
		}
	}

	/// <summary>
	/// Shows the raid boss appearance and calls callback_ when it is done, or at once when there is
	/// no boss data. The animator stays disabled and the object inactive while boss textures load,
	/// and each load callback increments tmpRaidLoadedCount.
	/// </summary>
	private IEnumerator LoadRaidFirstAnimation(Action callback_)
	{
		GameObject tmpGo = null;
		UnityEngine.Animator tmpAnim = null;
		RaidBossAppear tmpRaidBossAppear = null;

		int tmpRaidCount = 0;
		int tmpRaidLoadedCount = 0;
		bool tmpAnimationDone = false;

		if ( TitleSceneScript.mRaidBossInfoData != null ) {
			tmpRaidCount = TitleSceneScript.mRaidBossInfoData.Length;
		}

		if (tmpRaidCount > 0 ) {
			if ( _pfRaidBossAppear != null ) {

				// The instance is made to fit over the running scene: UI scaling is adjusted, its
				// camera clears only depth and draws at depth 100, and its audio listener is
				// removed so the scene keeps a single listener.
				tmpGo = (GameObject)Instantiate( _pfRaidBossAppear );
				tmpAnim = tmpGo.GetComponent<UnityEngine.Animator>();
				tmpRaidBossAppear = tmpGo.GetComponent<RaidBossAppear>();

				UIRoot uiRoot = tmpGo.GetComponentInChildren<UIRoot>();
				AudioListener audioListener = tmpGo.GetComponentInChildren<AudioListener>();
				UnityEngine.Camera cam = tmpGo.GetComponentInChildren<UnityEngine.Camera>();

				if ( uiRoot != null ) {
					uiRoot.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
					Evmelio.Util.NGUIUtilScalableUIRoot dummy = uiRoot.gameObject.AddComponent<Evmelio.Util.NGUIUtilScalableUIRoot>();
				}

				if ( cam != null ) {
					cam.clearFlags = UnityEngine.CameraClearFlags.Depth;
					cam.depth = 100.0f;
				}

				if ( audioListener != null ) {
					Destroy(audioListener);
				}

				if ( tmpAnim != null ) {
					tmpAnim.enabled = false;
				}

				// The main boss view uses the gasha image, and sub-boss views use the mypage image
				// in small form.
				if( tmpRaidBossAppear != null )
				{
					tmpGo.SetActive(false);
					tmpRaidBossAppear.onAnimationDone = () => {
						tmpAnimationDone = true;
					};
					RaidBossInfoData[] tmpRaidBossInfoList = TitleSceneScript.mRaidBossInfoData;
					RaidBossInfoView[] tmpRaidBossInfoViewList = new RaidBossInfoView[]{
							tmpRaidBossAppear.mainBoss,
							tmpRaidBossAppear.subBossLeft,
							tmpRaidBossAppear.subBossRight
							};

					// メインボス
					RaidBossInfoData tmpRaidBossInfo = tmpRaidBossInfoList[0];
					tmpRaidBossInfoViewList[0].setData( tmpRaidBossInfo, null);

					string tmpAssetName = string.Format("Image/card/gasha/gasha_{0}.png", tmpRaidBossInfo.enemy_id);
					yield return AssetManager.LoadCacheOrDownLoadObject(
							tmpAssetName,
							AssetManager.AssetBundleNameToVersion(tmpAssetName),
							typeof(Texture),
							(obj, info) => {
								Texture tmpTexture = obj as Texture;
								tmpRaidBossInfoViewList[0].SetTexture(tmpTexture);
								tmpRaidLoadedCount ++;
							},
							null,
							string.Empty,
							null);

					// サブボス 小　レイド場のボスのmainBossは間に合わせのため利用している
					for (int tmpCnt = 1; tmpCnt < tmpRaidCount; tmpCnt ++ ) {
						// Views 1 and 2 receive the remaining bosses in order.
						tmpRaidBossInfo = tmpRaidBossInfoList[tmpCnt];
						tmpRaidBossInfoViewList[tmpCnt].setDataWithSmall( tmpRaidBossInfo, null);

						tmpAssetName = string.Format("Image/card/mypage/mypage_{0}.png", tmpRaidBossInfo.enemy_id);
						yield return AssetManager.LoadCacheOrDownLoadObject(
								tmpAssetName,
								AssetManager.AssetBundleNameToVersion(tmpAssetName),
								typeof(Texture),
								(obj, info) => {
									Texture tmpTexture = obj as Texture;
									tmpRaidBossInfoViewList[tmpCnt].SetTexture(tmpTexture);
									tmpRaidLoadedCount ++;
								},
								null,
								string.Empty,
								null);
					}

					// Views with no boss are destroyed; with two bosses, only the right sub-boss
					// view is removed.
					for (int tmpCnt = tmpRaidCount; tmpCnt < 3; tmpCnt ++ ) {
						Destroy( tmpRaidBossInfoViewList[tmpCnt].gameObject );
					}
				}
			}

			while( tmpRaidLoadedCount < tmpRaidCount ) {
				yield return null;
			}

			// activeに変更する前にアニメーションを空にしておく。
			tmpAnim.enabled = true;
			// Evaluating the animator at time zero puts the first frame in place before the object
			// becomes visible. The coroutine then waits for RaidBossAppear to report
			// onAnimationDone.
			tmpAnim.Update( 0 );
			tmpGo.SetActive(true);

			while( tmpAnimationDone == false ) {
				yield return null;
			}
		}

		// 破棄
		if ( tmpGo != null ) {
			Destroy(tmpGo);
		}

		if ( callback_ != null ) {
			callback_();
		}
		yield return null;
	}

	// ミッションスタートのウインドウを開く
	private void OpenMissionStartWindow()
	{
		// 攻撃側にカメラスケールを合わせる
		m_gameBoard.SetCenterPlayerCamera(OCC_TYPE.ALLY, 0.5f);

		// Centers the camera on the ally side and shows a 2-second MISSION START banner with its
		// sound effect.
		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);
		m_infoWindow.Init(()=>{
			// On turn 1 with pilot skills, the cut-in window opens after the leader-skill banner.
			// On later turns the skill effects only replay on the board. With no skills, control
			// returns at once. In every branch the main frame is shown only while the mission
			// status is PLAYING.
			if (this.m_missionMainUI.CurrentTurn == 1
				&& m_missionResponse.pilot_skills != null
				&& m_missionResponse.pilot_skills.Length > 0) {
				this.m_gameBoard.cameraControl.SetCameraTargetStart();
				OpenPilotSkill(true);
			} else if (m_missionResponse.pilot_skills != null
				&& m_missionResponse.pilot_skills.Length > 0) {
				this.m_gameBoard.cameraControl.SetCameraTargetStart();
				StartCoroutine(this.DisplayPilotSkillEffect(()=>{
					this.m_gameBoard.cameraControl.SetCameraTargetFinish();
					this.m_isConversation = false;
					if (this.m_missionResponse.mission.status == (int)DataDefine.TASK_STATUS.PLAYING )
					{
						this.m_missionMainUI.m_mainGameFrame.SetActive(true);
					}
					this.m_missionMainUI.EnableMissionMainUI(true);
				}));
			} else {
				this.m_isConversation = false;
				if (this.m_missionResponse.mission.status == (int)DataDefine.TASK_STATUS.PLAYING )
				{
					this.m_missionMainUI.m_mainGameFrame.SetActive(true);
				}
				this.m_missionMainUI.EnableMissionMainUI(true);
			}
		},"MISSION START", Color.cyan, Color.blue, 2.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		// SEセット
		this.m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_MISSION_SATRT);
	}

	/// <summary>
	/// With isDelay it first shows the leader-skill banner through OpenPilotSkillDelay, which calls
	/// back here without the delay.
	/// </summary>
	private void OpenPilotSkill(bool isDelay = false) {
		if (isDelay) {
			StartCoroutine(OpenPilotSkillDelay());
		} else {
			PilotCutinObject[] pilotCutin = null;
			if (m_missionResponse.pilot_skills != null) {
				// One cut-in per pilot skill, indexed the same way as m_loadLeaderPilotNames and
				// m_loadLeaderPilotTextures.
				pilotCutin = new PilotCutinObject[m_missionResponse.pilot_skills.Length];
			}
			
			if (pilotCutin != null) {
				for (int i = 0; i < m_missionResponse.pilot_skills.Length; i++) {
					pilotCutin[i] = new PilotCutinObject();
					pilotCutin[i].m_targetIDs = m_missionResponse.pilot_skills[i].target_force_ids;
					pilotCutin[i].m_skillName = m_missionResponse.pilot_skills[i].name;
					pilotCutin[i].m_explain = m_missionResponse.pilot_skills[i].explain;
					pilotCutin[i].m_effects = m_missionResponse.pilot_skills[i].effects;
					// Leader names are unit ids stored as strings by RequestResponnse, so parsing
					// recovers the id.
					pilotCutin[i].m_pilotName = m_gameBoard.GetLeaderPilotName(int.Parse(m_loadLeaderPilotNames[i]));
					pilotCutin[i].m_pilotTex = this.m_loadLeaderPilotTextures[i];
				}
			}

			var skillWindow = (SkillWindowScript)UnityEngine.Object.Instantiate(this.m_skillWindowPrefab);
			// The window receives the force id of the ally leader selected by m_levelupLeaderNo
			// and uses DisplayPilotSkillEffect to play the effects.
			skillWindow.Init(m_gameBoard.GetLeaderUnit(OCC_TYPE.ALLY, this.m_levelupLeaderNo).m_forceID,
				pilotCutin,
				()=>{
					this.m_gameBoard.cameraControl.SetCameraTargetFinish();
					this.m_isConversation = false;
					if (this.m_missionResponse.mission.status == (int)DataDefine.TASK_STATUS.PLAYING )
					{
						this.m_missionMainUI.m_mainGameFrame.SetActive(true);
					}
					this.m_missionMainUI.EnableMissionMainUI(true);
				},
				DisplayPilotSkillEffect
				);
			skillWindow.OpenWindow();
		}
	}

	/// <summary>
	/// Waits for the banner to close plus one more second before opening the cut-in.
	/// </summary>
	private IEnumerator OpenPilotSkillDelay()
	{
		Instance.OpenLeaderSkillWindow();
		yield return StartCoroutine(Instance.WaitEndLeaderSkillWindow());
		yield return new WaitForSeconds(1.0f);

		OpenPilotSkill();
	}

	//リーダースキルの画像が出終わるまで待つ
	private IEnumerator DisplayPilotSkillEffect(System.Action cb) {
		//白いエフェクトを出す
		for (int skillsCnt = 0; skillsCnt < m_missionResponse.pilot_skills.Length; skillsCnt++) {
			// One effect plays per skill, target and effect, each followed by 0.8 seconds; for
			// example, 1 skill with 2 targets and 3 effects gives 6 effects and 4.8 seconds before
			// cb runs.
			for (int targetUnitsCnt = 0; targetUnitsCnt < m_missionResponse.pilot_skills[skillsCnt].target_force_ids.Length; targetUnitsCnt++) {
				for (int effectsCnt = 0; effectsCnt < m_missionResponse.pilot_skills[skillsCnt].effects.Length; effectsCnt++) {
					DisplayPilotSkillEffect( m_missionResponse.pilot_skills[skillsCnt].target_force_ids[targetUnitsCnt],
											m_missionResponse.pilot_skills[skillsCnt].effects[effectsCnt]);

					yield return new WaitForSeconds(0.8f);
				}
			}
		}
		cb();
	}
	// モデルからエフェクトを表示
	private void DisplayPilotSkillEffect(int forceID, int effect) {
		// Looks up the board unit for the force id and applies the effect to its hex.
		GameUnit unit = m_gameBoard.GetGameUnit(forceID);
		m_gameBoard.UpdateHexEffect(unit, effect);
	}

	/// <summary>
	/// Cleared by OpenContinue and read by the raid retry callback when it runs.
	/// </summary>
	public bool isRetry = false;

	/// <summary>
	/// Stops the BGM and shows a 3-second MISSION FAILED banner with the failed sound. After the
	/// banner, the UI is suspended and a game-over dialog opens.
	/// </summary>
	public void OpenContinue()
	{
		isRetry = false;

		// BGM停止
		this.UPBar.StopBgm();

		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);
		m_infoWindow.Init(()=>{
			this.m_isConversation = true;
			this.m_missionMainUI.Suspend = true;
			this.m_missionMainUI.EnableMissionMainUI(false);

			var obj = (GameOverScript)UnityEngine.Object.Instantiate(this.m_gameoverPrefab);
			// Continue accepted: the board continues and the UI, frame and main BGM come back.
			// Cancel only stops the failed sound.
			System.Action callbackOk = () => {
				this.m_gameBoard.Continue();
				m_isConversation = false;
				this.m_missionMainUI.EnableMissionMainUI(true);
				this.m_missionMainUI.m_mainGameFrame.SetActive(true);
				this.m_missionMainUI.Suspend = false;

				this.m_missionMainUI.SeStop(UIMissionMainScript.SE_MISSION.SE_MISSION_FAILED);
				this.UPBar.PlayMainBGM();
			};
			System.Action callbackCancel = () => {
				this.m_missionMainUI.SeStop(UIMissionMainScript.SE_MISSION.SE_MISSION_FAILED);
			};

			// For raids the dialog depends on remaining time and BP. With time left, enough BP
			// gives the BP retry and too little gives the item retry. With time up, enough BP
			// gives the over-time continue and too little gives the item retry.
			if( TitleSceneScript.mRaidType > 0 ) {
				bool tmpHasItem = false;

			 	// If isRetry is set when the callback runs, the mission resumes like callbackOk.
			 	// Otherwise a new dialog opens: the shop offer when BP is short and no item is
			 	// held, and the over-time continue when it is not.
			 	Action tmpRetryCB = () => {
					if( isRetry ) {
						this.m_gameBoard.Continue();
						m_isConversation = false;
						this.m_missionMainUI.EnableMissionMainUI(true);
						this.m_missionMainUI.m_mainGameFrame.SetActive(true);
						this.m_missionMainUI.Suspend = false;

						this.m_missionMainUI.SeStop(UIMissionMainScript.SE_MISSION.SE_MISSION_FAILED);
						this.UPBar.PlayMainBGM();
					}else{
						UnityEngine.Debug.Log("m_upBar.Bp: " + m_upBar.Bp);
						UnityEngine.Debug.Log("tmpHasItem: " + tmpHasItem);

						if(!tmpHasItem && m_upBar.Bp < TitleSceneScript.mContinueBp)
						{
							obj = (GameOverScript)UnityEngine.Object.Instantiate(this.m_gameoverPrefab);
							obj.OpenContinueWithBpShop(
							() => {
								// ショップへ遷移
								UPBar.ToItemShop();
							},
							callbackCancel);
						}
						else
						{
							obj = (GameOverScript)UnityEngine.Object.Instantiate(this.m_gameoverPrefab);
							obj.OpenContinueWithBpOverTime(callbackOk, callbackCancel);
						}
					}
				};
				// Remaining time comes from the countdown that UpdateTimeRest keeps.
				if( Instance.GetRemainTime().TotalSeconds > 0.0 ) {
					if( m_upBar.Bp >= TitleSceneScript.mContinueBp ) {
						obj.OpenContinueWithBp(tmpRetryCB, callbackCancel);
					}else {
						obj.OpenContinueWithBpItem(tmpRetryCB, callbackCancel);
					}
				}else{
					if( m_upBar.Bp >= TitleSceneScript.mContinueBp ) {
						obj.OpenContinueWithBpOverTime(callbackOk, callbackCancel);
					}else{
						obj.OpenContinueWithBpItem(tmpRetryCB, callbackCancel);
					}
				}
			}else{
				obj.OpenContinue(callbackOk, callbackCancel);
			}
		},"MISSION FAILED", Color.magenta, Color.red, 3.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		// SEセット
		this.m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_MISSION_FAILED);
	}

	/// <summary>
	/// Sets life to max_life for every unit in forces of the given group (1 by default). It changes
	/// only the response data, not the board.
	/// </summary>
	void RecoverHp(int group_id = 1) {
		if (this.m_missionResponse != null)
		{
			foreach (Force force in m_missionResponse.forces)
			{
				if (force.group_id == group_id)
				{
					foreach (Unit unit in force.units) {
						unit.life = unit.max_life;
					}
				}
			}
		}
	}


	/// <summary>
	/// Requests the mission Index and turns it into scene state. isContinue false runs the full
	/// texture load chain; true resumes the board directly.
	/// </summary>
	protected virtual IEnumerator RequestResponnse(bool isContinue)
	{
		bool tmpBGMLoaded = false;
		string tmpBGMName = null;
		int tmpErrorCode = -1;

		// Cleared so the wait below ends only when OnIndexResponse stores the new response.
		this.m_missionResponse = null;
		// API実行
		{
			// The listener is registered before the request, and OnIndexResponse removes it again.
			ApiManager.AddResponseListener<Index>(this.OnIndexResponse);
			yield return ApiManager.StartRequest<Index>();
		}

		// レスポンス待ち
		while (this.m_missionResponse == null)
		{
			yield return null;
		}

		//レスポンス読み取り中にエラーが起きたら終わり
		if (this.m_missionResponse.error.error_code != 0)
		{
			// Stops setup when the stored response carries an error code.
			yield break;
		}

		Mission mission = this.m_missionResponse.mission;
		List<int> msList = new List<int>();
		List<int> pilotList = new List<int>();

		// Stage id and event prefix are kept in TitleSceneScript statics for use outside this
		// scene.
		TitleSceneScript.select_stage = mission.stage_id;
		TitleSceneScript.m_event_prefix = mission.event_prefix;
		tmpBGMName = mission.bgm_name;

		// レイド判定を行う
		TitleSceneScript.mRaidType = mission.is_raid;
		int tmpRestSec = 0;


		// For raids, only the first stage is read. BP costs and messages are copied into
		// TitleSceneScript statics, and each raid boss becomes a RaidBossInfoData with its level
		// turned into a string.
		if (TitleSceneScript.mRaidType > 0) {
			Stage raid = mission.stage[0];		// 1ステージで固定
			Raids[] raidBoss = raid.raids;
			int raidBossNum = raidBoss.Length;

			FailedMessage RaidFailedMessage = mission.failed_message;
			ContinueMessage RaidContinueMessage = mission.continue_message;
			ContinueErrorMessage RaidContinueErrorMessage = mission.continue_error_message;

			TitleSceneScript.mRequiredBp = raid.use_bp;
			TitleSceneScript.mContinueBp = raid.continue_bp;
			TitleSceneScript.allPartyDeadMessage = RaidFailedMessage.all_party_dead;
			TitleSceneScript.turnOverMessage = RaidFailedMessage.turn_over;
			TitleSceneScript.bpContinueMessage = RaidContinueMessage.bp_continue;
			TitleSceneScript.itemContinueMessage = RaidContinueMessage.item_continue;
			TitleSceneScript.timeOverMessage = RaidContinueErrorMessage.time_over;
			TitleSceneScript.noItemMessage = RaidContinueErrorMessage.no_item;

			// With no raid bosses, mRaidBossInfoData is left as it was.
			if (raidBossNum > 0) {
				RaidBossInfoData[] tmpRaidBossInfo = new RaidBossInfoData[raidBossNum];

				for (int i = 0; i < raidBossNum; i++) {
					RaidBossInfoData tmpInfo = new RaidBossInfoData();
					Raids tmpRaidBoss = raidBoss[i];

					tmpInfo.enemy_id = tmpRaidBoss.raid_boss_id;
					tmpInfo.enemy_name = tmpRaidBoss.raid_boss_name;
					tmpInfo.enemy_level = tmpRaidBoss.raid_level.ToString();

					tmpRaidBossInfo[i] = tmpInfo;
				}

				TitleSceneScript.mRaidBossInfoData = tmpRaidBossInfo;
			}

			// A non-zero value starts the countdown further below.
			tmpRestSec = raid.rest_sec;
			TitleSceneScript.mContinueMsg = raid.msg;
		}

		// 残りターンが0に見えるバグをとりあえず防止
		if (mission.turn_max < 0)
		{
			// For example, a turn_max of -1 is shown as 0.
			mission.turn_max = 0;
		}

		this.m_missionMainUI.CurrentTurn = mission.turn;
		this.m_missionMainUI.TotalTurns = mission.turn_max;
		// レイドの残り時間を計算
		if( tmpRestSec != 0 ) {
			// For example, rest_sec 90 gives 1:30. The first tick comes after 1 second and then
			// every 0.2 seconds, while the stopwatch measures the time between ticks.
			_timeRest = new TimeSpan(0, 0, tmpRestSec);
			_stopWatch = new Stopwatch();
			_currentTotalSeconds = _timeRest.TotalSeconds;
			_lastSeconds = _timeRest.Seconds;
			InvokeRepeating(INVOKE_UPDATE_REST_TIME, 1, 0.2f);
			_stopWatch.Start();
		}
		
		// When every unit in the action order has moved, the displayed turn moves ahead by one,
		// and UpdateTurnNum still gets the earlier value; for example, turn 3 with 4 of 4 moved
		// gives CurrentTurn 4 and UpdateTurnNum(3).
		int tmpTurnNum = this.m_missionMainUI.CurrentTurn;
		if (this.m_missionResponse.mission.moved.Length >= this.m_missionResponse.mission.action_order.Length)
		{
			this.m_missionMainUI.CurrentTurn += 1;
		}
		this.m_missionMainUI.UpdateTurnNum(tmpTurnNum);
		int forceCount = this.m_missionResponse.forces.Length;
		for (int i = 0; i < forceCount; ++i)
		{
			Force force = this.m_missionResponse.forces[i];
			//増援ユニットがいるフォースは本来 帰還などして0になっていることがありえる
			Unit[] unit = force.units;
			int unitCount = unit.Length;
			int effect_count = force.effect_symbols.Length;

			// スキルリーダーID確定
			if( force.group_id == (int)OCC_TYPE.ALLY && this.m_levelupLeaderNo == 0  )
			{
				// The first ally force's leader becomes the level-up leader, and the first enemy
				// force's leader is kept as the enemy leader. Zero means unset, so a force whose
				// leader_unit is 0 lets a later force fill the value.
				m_levelupLeaderNo = force.leader_unit;
			}else if( force.group_id == (int)OCC_TYPE.ENEMY && this.m_enemyLeaderID == 0 ) {
				m_enemyLeaderID = force.leader_unit;
			}

			// The four entries are filled by position, so the array holds at least four entries,
			// as in UpdateMissionDataByRetryResponse.
			if (effect_count > 0)
			{
				force.effect_rate = new string[Mathf.Max(effect_count, 4)];
				force.effect_rate[0] = force.strength_rate.ToString();
				force.effect_rate[1] = force.life_rate.ToString();
				force.effect_rate[2] = force.move_increase.ToString();
				force.effect_rate[3] = force.speed_rate.ToString();
			}

			for (int j = 0; j < unitCount; ++j)
			{
				Unit tmp = unit[j];
				PilotBase pi = tmp.pilot;

				// Ids are collected only when battle caching is on and the battle mode is not 2.
				if (true == GameConfig.CACHE_BATTLE_GAMEOBJECT && OptionScript.CurrentBattleMode != 2)
				{
					int loadMsID = tmp.unit_id;
					//MSのモデルデータの読み込みを登録する
					if( msList.Contains(loadMsID) == false )
					{
						// Contains keeps the ids distinct; three units with unit_id 5 add 5 once.
						msList.Add(loadMsID);
					}
					//パイロットの画像データ名のダウンロードを登録する
					if (pi != null)
					{
						int loadPilotID = tmp.pilot.unit_id;
						if( pilotList.Contains(loadPilotID) == false )
						{
							pilotList.Add(loadPilotID);
						}
					}
				}
			}
		}


		// The conversation name and texture arrays are parallel to the conversation list, which
		// ConversationOpen relies on.
		int conversationCount = this.m_missionResponse.conversation.Length;
		this.m_loadPilotNameIndex = 0;
		this.m_loadPilotNames = new string[conversationCount];
		this.m_loadPilotTextures = new Texture2D[conversationCount];
		for (int i = 0; i < conversationCount; ++i)
		{
			this.m_loadPilotNames[i] = this.m_missionResponse.conversation[i].img;
		}

		// Leader names are the skills' unit ids as strings, in skill order, which OpenPilotSkill
		// relies on.
		int pilotSkillsCount = this.m_missionResponse.pilot_skills.Length;
		this.m_loadLeaderPilotNames = new string[pilotSkillsCount];
		this.m_loadLeaderPilotTextures = new Texture2D[pilotSkillsCount];
		//　リーダースキルの初期化
		for (int i = 0; i < pilotSkillsCount; ++i)
		{
			this.m_loadLeaderPilotNames[i] = this.m_missionResponse.pilot_skills[i].unit_id.ToString();
		}

		// An empty BGM name plays the main BGM. Otherwise the clip loads asynchronously and the
		// main BGM is the fallback when the clip is null.
		if (string.IsNullOrEmpty(tmpBGMName))
		{
			this.UPBar.PlayMainBGM();
			tmpBGMLoaded = true;
		}
		else
		{
			SingletonMonoBehaviour<AudioClipLoader>.Instance.LoadAudioClip(tmpBGMName, (clip) =>
															{
																if (clip != null)
																{
																	SoundManager.Instance.PlayBGM(clip);
																}
																else
																{
																	this.UPBar.PlayMainBGM();
																}
															});
			// Set as soon as the load is requested, so the wait below does not wait for the clip
			// itself.
			tmpBGMLoaded = true;
		}

		// CheckTask runs to completion before the upper bar is set up.
		if (true == GameConfig.CACHE_BATTLE_GAMEOBJECT && OptionScript.CurrentBattleMode != 2)
		{
			yield return Evmelio.Util.CoroutineUtil.Start(CheckTask(this.m_missionResponse));
		}

		// Without memory info in the response, a default MemInfo is used.
		if (this.m_missionResponse.mem_info != null)
		{
			this.memoryInfo = new MemInfo(
				total_limit: this.m_missionResponse.mem_info.total_limit,
				app_limit: this.m_missionResponse.mem_info.app_limit
			);
		}
		else
		{
			this.memoryInfo = new MemInfo();
		}

		// アッパー初期化
		m_upBar.Create(this.m_missionResponse.user, isMission : false);

		// In raids, the event, BP and energy headers and all upper-bar buttons are disabled.
		if(TitleSceneScript.mRaidType > 0) {
			// レイドではアッパーの不要な機能を使えなくしておく。
			UpperBarJSON.GetInstance().SetEnableEventHeader( false );
			UpperBarJSON.GetInstance().SetEnableBpHeader( false );
			UpperBarJSON.GetInstance().SetEnableEnergyHeader( false );
			UpperBarJSON.GetInstance().SetEnableAllButtons( false );
		}

		while (tmpBGMLoaded == false)
		{
			yield return null;
		}

		// ミッションマップを作成
		if (!isContinue) {
			// The index is reset so the chain that starts with the map texture loads the
			// conversation textures from the first one.
			this.m_loadPilotNameIndex = 0;
			StartCoroutine(this.LoadMapTexture(this.LoadPilotTextureFinishCB));
		}
		else
		{
			// The continue path skips all texture loading and resumes the board with the frame
			// shown.
			this.m_gameBoard.Continue();
			m_isConversation = false;
			this.m_missionMainUI.m_mainGameFrame.SetActive(true);
			this.m_missionMainUI.Suspend = false;
		}

		yield return null;
	}

	protected void OnIndexResponse(ResponseBase response_)
	{
		// The listener is removed first so it handles one response only.
		ApiManager.RemoveResponseListener<Index>(this.OnIndexResponse);
		Error error = response_.error;
		int error_code = error.error_code;
		// On error a dialog shows the message, and m_missionResponse stays null. Closing the
		// dialog destroys it after 0.2 seconds and goes home, with the back callback destroying
		// this scene object.
		if( 0 != error_code)
		{
			var dialog_script = (UIDialogScript)UnityEngine.Object.Instantiate(this.m_dialogPrefab);
			dialog_script.OpenMessageBoxDialog(
				error.error_message + "\n\n"
				,
				(() =>
					{
						UnityEngine.Object.Destroy(dialog_script.gameObject, 0.2f);
						this.m_upBar.m_prevBackCB = ()=>{
							Destroy(this.gameObject);
						};
						this.m_upBar.ToHome();
					}
				)
			);
			return;
		}

		// A response that is not an Index is stored as null.
		this.m_missionResponse = response_ as Index;
	}

	/// <summary>
	/// When the response names an environment, four assets load one after another: the 3D map
	/// model, the 2D map texture, the skybox material and the render setting text. Each result is
	/// kept only when its status is OK. Unit meta pools then start in parallel, and pilot bundles
	/// are queued for background download one per frame.
	/// </summary>
	private IEnumerator CheckTask( Index response )
	{
		if( response.taskLoad != null )
		{
			//マップファイル読み込み
			string fieldName = response.taskLoad.environment;
			if(!string.IsNullOrEmpty(fieldName))
			{
				string fileName = "3d_map_" + fieldName;		// 3Dモデル
				yield return AssetManager.LoadCacheOrDownLoadObject(
					fileName,	//モデル名
					AssetManager.AssetBundleNameToVersion(fileName),
					typeof(GameObject),	//型
					(obj,info) => {
						if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
						{
							// The map model is instantiated at the origin and registered in the
							// object pool under key 0 with a single instance.
							BattleController._BackgroundGameObject = UnityEngine.Object.Instantiate(obj as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
							Evmelio.Manager.Battle.ObjectPoolManager.InitPool(0, BattleController._BackgroundGameObject, 1, true);
						}
					},
					null,
					"Model",
					"Dummy/Battle/ms_dummy"
				);

				string textureFileName = "2d_map_" + fieldName;		// 3Dモデルで利用される画像
				yield return AssetManager.LoadCacheOrDownLoadObject(
					textureFileName,	//モデル名
					AssetManager.AssetBundleNameToVersion(textureFileName),
					typeof(Texture),	//型
					(obj,info) => {
						// ここで2Dでも利用される
						if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
						{
							BattleController._MainTexture = (obj as Texture);
						}
					},
					null,
					null,
					"Dummy/Battle/texture_dummy"
				);

				string skyboxMaterialName = "skybox_" + fieldName; // マテリアル
				yield return AssetManager.LoadCacheOrDownLoadObject(
					skyboxMaterialName,	//モデル名
					AssetManager.AssetBundleNameToVersion(skyboxMaterialName),
					typeof(Material),	//型
					(obj,info) => {
						if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
						{
							BattleController._SkyBoxMat = (obj as Material);
						}
					},
					null,
					"Texture"
				);

				string renderSettingName = "rendersetting_" + fieldName;
				yield return AssetManager.LoadCacheOrDownLoadObject(
					renderSettingName,	//モデル名
					AssetManager.AssetBundleNameToVersion(renderSettingName),
					typeof(Material),	//型
					(obj,info) => {
						if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
						{
							var textAsset = (obj as TextAsset);
							BattleController._RenderSetting = textAsset.text;
							// The render setting text is kept on BattleController and also handed
							// to RenderSettingManager through StartCoroutineAsync.
							this.StartCoroutineAsync(RenderSettingManager.InitAsync(textAsset.text));
						}
					},
					null,
					"Meta"
				);
			}
			if (response.taskLoad.meta != null)
			{
				int[] msMetaTaskLoad = response.taskLoad.meta;
				int msCount = msMetaTaskLoad.Length;
				for (int i = 0; i < msCount; i++)
				{
					// Each pool coroutine runs on its own; CheckTask does not wait for them.
					StartCoroutine(PoolMSUnit(msMetaTaskLoad[i]));
				}
			}
			
			//パイロット顔のダウンロードを開始する
			if (response.taskLoad.mspilot != null)
			{
				//	パイロットを先に全部ダウンロードしておく
				int[] idStrList = response.taskLoad.mspilot;
				int idStrListCount = idStrList.Length;
				for (int i = 0; i < idStrListCount; i++)
				{
					var idStr = idStrList[i].ToString();
					// Downloads only, with no completion callback; the yield spreads the requests
					// over frames.
					AssetManager.DownloadOnlyInBackground(
						idStr,
						AssetManager.AssetBundleNameToVersion(idStr),
						"Mspilot",
						null
					);
					yield return null;
				}
			}
		}
		yield return null;
	}
	/// <summary>
	/// Downloads "meta_{id}" in the background, for example "meta_42", and passes the result to
	/// PoolMSUnitDone together with the unit id.
	/// </summary>
	private IEnumerator PoolMSUnit(int unitId)
	{
		string metaDataName = string.Format("meta_{0}", unitId);
        int myId = unitId;
		AssetManager.DownloadOnlyInBackground(
			metaDataName,	//モデル名
			AssetManager.AssetBundleNameToVersion(metaDataName),
			"Meta",
            (www,assetName) => {
				this.PoolMSUnitDone(www, myId, assetName);
            }
		);
		yield return null;
	}

	/// <summary>
	/// MobileSuitManager reads the downloaded binary and builds the pooled unit in a coroutine.
	/// </summary>
	private void PoolMSUnitDone(WWW www, int unitId, string assetName)
	{
		//バイナリデータから設定ファイルを読み取る
		this.StartCoroutine(MobileSuitManager.BackgroundPoolMSTask(www, unitId, assetName));
	}

	/// <summary>
	/// Pools five instances of the object under its unit id.
	/// </summary>
	private void BackgroundPoolMSTaskDone(int unitId, GameObject go)
	{
		Evmelio.Manager.Battle.ObjectPoolManager.InitPool(unitId, go, 5, true);
	}

	private IEnumerator IEWaitUntilRequestDone()
	{
		yield return null;
	}

	/// <summary>
	/// The banner windows below share one pattern. Open clears a flag and shows a banner whose
	/// close callback sets the flag, and the matching Wait coroutine polls the flag every frame.
	/// The flag stays set after a banner closes until the next Open, so waiting without opening
	/// returns at once.
	/// </summary>
	private bool isEndSideAttackWindow = false;
	/// <summary>
	/// The side attack banner lasts 1 second and plays no sound effect.
	/// </summary>
	public void OpenSideAttackWindow()
	{
		isEndSideAttackWindow = false;

		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);
		m_infoWindow.Init(()=>{
			isEndSideAttackWindow = true;
		},"SIDE ATTACK", Color.magenta, Color.red, 1.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;
	}

	public IEnumerator WaitEndSideAttackWindow() {
		while(isEndSideAttackWindow == false)
		{
			yield return null;
		}
	}

	protected bool isEndZouenWindow = false;

	/// <summary>
	/// Shows a 4-second reinforcement banner with the appearance sound.
	/// </summary>
	public void OpenZouenWindow()
	{
		isEndZouenWindow = false;

		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);
		m_infoWindow.Init(()=>{
			isEndZouenWindow = true;
		},"増援出現", Color.magenta, Color.red, 4.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		// SEセット
		this.m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_APPEARANCE);
	}

	public IEnumerator WaitEndZouenWindow() {
		while(isEndZouenWindow == false)
		{
			yield return null;
		}
	}

	bool isEndItemGetWindow = false;

	public void OpenItemGetWindow()
	{
		isEndItemGetWindow = false;

		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_infoWindowPrefab);
		m_infoWindow.Init(()=>{
			isEndItemGetWindow = true;
		},"ITEM GET", Color.white, Color.green, 1.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		// SEセット
		this.m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_ITEM_GET);
	}

	public IEnumerator WaitEndItemGetWindow() {
		while(isEndItemGetWindow == false)
		{
			yield return null;
		}
	}

	private bool isEndMapWeaponWindow = false;

	/// <summary>
	/// Uses the skill-start prefab instead of the info window prefab and plays the item-get sound.
	/// </summary>
	public void OpenMapWeaponWindow()
	{
		isEndMapWeaponWindow = false;
		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_SkillStartWindowPrefab);
		m_infoWindow.Init(()=>{
			isEndMapWeaponWindow = true;
		},"MAP兵器発動", Color.magenta, Color.red, 1.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		// SEセット
		this.m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_ITEM_GET);
	}

	public IEnumerator WaitEndMapWeaponWindow() {
		while(isEndMapWeaponWindow == false)
		{
			yield return null;
		}
	}

	private bool isEndLeaderSkillWindow = false;

	/// <summary>
	/// Skill-start banner for 1 second; OpenPilotSkillDelay waits on it before the cut-in.
	/// </summary>
	public void OpenLeaderSkillWindow()
	{
		isEndLeaderSkillWindow = false;
		m_infoWindow = (UIInfoWindowScript)UnityEngine.Object.Instantiate(m_SkillStartWindowPrefab);
		m_infoWindow.Init(()=>{
			isEndLeaderSkillWindow = true;
		},"リーダースキル発動", Color.yellow, new Color(1.0f, 0.52f, 0.016f, 1.0f), 1.0f);
		m_infoWindow.transform.parent = this.UPBar.transform;
		m_infoWindow.transform.localPosition = Vector3.zero;

		// SEセット
		this.m_missionMainUI.SeOn(UIMissionMainScript.SE_MISSION.SE_ITEM_GET);
	}

	public IEnumerator WaitEndLeaderSkillWindow() {
		while(isEndLeaderSkillWindow == false)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Finds the force by id, then the unit by force_unit_id.
	/// </summary>
	public int GetLifeFromExecuteResponse(int forceId, int unitId)
	{
		foreach (var force in this.ExecuteResponse.forces)
		{
			if (force.force_id == forceId) {
				foreach (var unit in force.units) {
					if (unit.force_unit_id == unitId) {
						return unit.life;
					}
				}
				// The search stops after the first force with a matching id, even when the unit is
				// not in it.
				break;
			}
		}
		// Not found also returns 0, the same as a unit with no life left.
		return 0;
	}

	public IEnumerator ReloadTexture()
	{
		this.m_loadPilotNameIndex = 0;

		// 現在の地形情報を削除。その後読み込み完了するまで待つ。
		m_gameBoard.m_bgTexture.material = null;
		// Runs the same map, icon and pilot chain with the reload callback, so neither leader
		// textures nor the conversation are touched.
		yield return StartCoroutine(this.LoadMapTexture(this.ReloadPilotTextureFinishCB));
		// Yielding on LoadMapTexture returns once the request is issued, not when its callback
		// runs, so the new material is polled for here.
		while(this.m_gameBoard.m_bgTexture.material == null)
		{
			yield return null;
		}
	}
	/// <summary>
	/// Reloads the conversation textures from the current index onward, one download at a time. It
	/// does not wait for Caching.ready, does not use the dictionary, and stores the result even
	/// when it is null.
	/// </summary>
	public IEnumerator ReloadPilotTexture()
	{
		if (this.m_loadPilotNames.Length > 0 && this.m_loadPilotNames.Length > this.m_loadPilotNameIndex)
		{
			AssetManager.LoadCacheOrDownLoadObject(
				string.Format("card/gasha/gasha_{0}.png", m_loadPilotNames[m_loadPilotNameIndex]), //モデル名
				1,
				typeof(Texture), //型
				(obj, info) => {
					Texture2D tex = obj as Texture2D;
					this.m_loadPilotTextures[m_loadPilotNameIndex] = tex;

					// 終了
					this.m_loadPilotNameIndex++;
					// The next reload starts from inside the callback, so the requests never
					// overlap.
					if (this.m_loadPilotNameIndex < this.m_loadPilotNames.Length)
					{
						StartCoroutine(ReloadPilotTexture());
					}
				},
				null,
				"Image",
				"Texture/Mission/Pilot/100000"
				);
		}
		yield break;
	}


	protected IEnumerator LoadMapTexture(System.Action callBackAnonymousMethod)
	{
		while (!Caching.ready)
		{
			yield return null;
		}
		// stage_bg is padded to three digits, so 7 gives "map/map_007.png".
		string fileName = string.Format("map/map_{0}.png", (m_missionResponse.mission.stage_bg).ToString("000"));
		AssetManager.LoadCacheOrDownLoadObject(
			fileName, //モデル名
			1,
			typeof(Texture), //型
			(obj, info) => {

				Texture2D tex = obj as Texture2D;
				if (tex != null) {
					// The texture is shown through a new unlit transparent material on the board
					// background.
					Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
					mat.mainTexture = tex;
					this.m_gameBoard.m_bgTexture.material = mat;

				}
				// The chain goes on even when the map texture fails.
				StartCoroutine(this.LoadLeaderLevelupIcon(callBackAnonymousMethod));
			},
			null,
			"Image"
		);
	}


	private IEnumerator LoadLeaderLevelupIcon(System.Action callBackAnonymousMethod)
	{
		// The icon loads only when forces exist and a level-up leader was found; otherwise the
		// chain goes straight to the pilot textures.
		if (m_missionResponse.forces != null && m_missionResponse.forces.Length > 0 && this.m_levelupLeaderNo != 0)
		{
			while (!Caching.ready)
			{
				yield return null;
			}
			// For example, a leader number of 1203 gives "1203_face".
			string assetName = string.Format("{0}_face", this.m_levelupLeaderNo);
			AssetManager.LoadCacheOrDownLoadObject(
				assetName, 
				AssetManager.AssetBundleNameToVersion(assetName),
				typeof(Texture), //型
				(obj, info) => {
					Texture2D tex = obj as Texture2D;
					if (tex != null)
					{
						this.m_gameBoard.m_levelupUnit = tex;
					}
					// The pilot textures start after the icon attempt, whether or not a texture
					// arrived.
					StartCoroutine(this.LoadPilotTexture(callBackAnonymousMethod));
				},
				null,
				"Mspilot",
				"Texture/Mission/face/lvup_img"
			);
		}
		else
		{
			StartCoroutine(this.LoadPilotTexture(callBackAnonymousMethod));
		}
	}


	// レイドの時間を取得する
	public TimeSpan GetRemainTime()
	{
		// Remaining raid time, as last updated by UpdateTimeRest or SetRemainTime.
		return _timeRest;
	}
	/// <summary>
	/// Replaces the remaining time; the next tick keeps counting down from the new value.
	/// </summary>
	public void SetRemainTime(TimeSpan newRestTime)
	{
		_timeRest = newRestTime;
	}

	// レイドの残り時間を計算する
	void UpdateTimeRest()
	{
		// レイドの制限時間が切れているかどうか
		_timeRest = _timeRest.Subtract(_stopWatch.Elapsed);
		// Each tick subtracts only the time since the previous tick. For example, 90 seconds with
		// ticks 0.2 seconds apart drops by about 0.2 per tick.
		_currentTotalSeconds = _timeRest.TotalSeconds;

		// The expiry check runs only when the seconds component changes, such as 1:00.1 going to
		// 0:59.9 (0 to 59). Once the total reaches zero or below, the repeating invoke stops and
		// the value can stay slightly negative.
		if( _timeRest.Seconds != _lastSeconds ) {
			_lastSeconds = _timeRest.Seconds;

			// 時間が切れてる場合は初期化
			if( _currentTotalSeconds <= 0 ) {
				CancelInvoke(INVOKE_UPDATE_REST_TIME);
			}
		}

		// Restarting the stopwatch makes the next Elapsed cover only the interval since this tick.
		_stopWatch.Reset();
		_stopWatch.Start();
	}
}
