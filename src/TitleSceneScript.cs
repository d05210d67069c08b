/*
 * Drives the title and mission selection screen. Awake reads the already-fetched TitleSelectJSON
 * response, builds one title button per title and mission buttons for the selected title, starts
 * texture downloads and picks an initial state. Update then runs a small state machine over
 * TitleSelectSceneState. Dialog callbacks only set the *_anser fields, and a later Update call
 * reads and clears them, so every transition happens on the frame loop. A finished swipe on the
 * title strip ends in DisplayIndicatorOfMSIndex, which maps the spring panel position to a title
 * index and rebuilds the mission list. The chosen index is mirrored into
 * UpperBarJSON.m_SelectTitle, and static fields expose the selection and raid settings outside the
 * instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Evmelio.Manager;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio.ApiData;

/// <summary>
/// Awake looks up a GameObject named TitleSelectJsonPrefab(Clone) and one named UpbarRoot(Clone)
/// carrying UpperBarJSON, and dereferences both directly, so both must exist before this component
/// wakes.
/// </summary>
public class TitleSceneScript : MonoBehaviour {

    // デバッグ置き換えフラグ.
    protected bool DEBUG = false;

    // ゲーム内選択しているタイトルID文字列.
    public static string select_title = string.Empty;
    // ゲーム内選択しているエリアID文字列.
    public static int select_stage = 0;
    // code付与.
	public static string my_nonce = string.Empty;
	// 現在選択状態のタイトルID.
	public static int m_current_title_id = 0;

    // scroll_view 関連.
    public UIScrollView titleScrollView;
    public UIScrollView missionScrollView;

    // GridObject.
	public UIGrid titleVeiwGrid;

    // 表示プレファブ.
    public GameObject titleButtonPrefab;
    // ミッションボタンプレファブ.
	public GameObject missionButtonPrefab;
	/// <summary>
	/// Instantiated instead of missionButtonPrefab when the current title's is_raid is above zero.
	/// </summary>
	public GameObject missionRaidButtonPrefab;
	// ミッション一覧のグローバルオブジェクト
	public GameObject missionButtonGrid;
	// ミッションスクロールバー
	public UIScrollBar missionScrollBar;

	// イベントボタングループオブジェクト
	public GameObject goEventGroup;

    // タイトルテクスチャ.
    public GameObject TitleTexture;

    /// <summary>
    /// One symbol object per title index. Awake toggles all ten slots, so all ten must be assigned.
    /// Other loops index it by title, so titleNum must not exceed ten.
    /// </summary>
    public GameObject[] MSTexture = new GameObject[10];

	/// <summary>通信エラー：決定.</summary>
    protected int m_error_message_anser = 0;

    /// <summary>進行中ミッション：続きから.</summary>
    protected int m_executing_mission_anser_1 = 0;
    /// <summary>進行中ミッション：始めから.</summary>
    protected int m_executing_mission_anser_2 = 0;

    /// <summary>進行中ミッションあり.</summary>
    protected bool m_executing_mission = false;

    /// <summary>インフォメーション：決定.</summary>
    protected int m_information_anser = 0;
    /// <summary>インフォメーション件数.</summary>
    protected int m_information_num = 0;
    /// <summary>表示中のインフォメーション番号.</summary>
    protected int m_current_information_no = 0;

    /// <summary>
    /// A fresh copy is instantiated for every message box, and each close callback destroys its own
    /// instance.
    /// </summary>
    public UIDialogScript m_dialogPrefab;

    // ボタン押した後の動き調整用変数.
    protected int m_MoveHeight = 200;
	
    
    /// <summary>
    /// One title button per title, in response order, so its index matches the title index used by
    /// every other per-title array.
    /// </summary>
    protected GameObject[] titleButtonClone = null;
	/// <summary>
	/// Sized to the mission count of m_CurrentTitle. On a title change the old buttons are
	/// destroyed using the previous title's count before the array is reallocated.
	/// </summary>
	protected GameObject[] missionButtonClone = null;

	/// <summary>
	/// Response holder found by name in Awake; every title and mission lookup reads its m_response.
	/// </summary>
	protected TitleSelectJSON title_select_json = null;

    protected int titleNum = 0;                             //タイトル数.
    /// <summary>
    /// Mission count per title index, taken from stage_info_list_Count. It stays null when Awake
    /// took an error branch, and AllButtonDisable and AllButtonEnable check for that.
    /// </summary>
    protected int[] missionNum = null;
	/// <summary>
	/// An index into the per-title arrays, not a title ID; the server's title_id values are kept in
	/// titleId.
	/// </summary>
	protected int m_CurrentTitle = 0;
	/// <summary>
	/// Only read in Awake, to place the mission scroll bar on this mission.
	/// </summary>
	protected int m_CurrentMission = 0;

	/// <summary>
	/// Per-title event prefix. A null or empty entry means the event button group is hidden while
	/// that title is selected.
	/// </summary>
	private string[] eventPrefix = null;
	private int[] titleId = null;

    /// <summary>
    /// Spring panel target x from the previous call, compared with the new target to choose the
    /// slide direction.
    /// </summary>
    protected float prevSpringPanelPosX = 0.0f;

    // 現在選択中のTMに対応するMSのテキスチャ番号.
    protected int m_CurrentMSTextureNo = 0;
    
    protected bool isSelectAction = false;

    // mission_button grid のセルの大きさを保持.
    protected float m_MissionGridCellHeight = 0.0f;

	protected string[] TitleTextureName = null;
	/// <summary>
	/// Per-title symbol name. It builds both the symbol and logo download paths and is what
	/// SetSelectTitle publishes.
	/// </summary>
	protected string[] MSTextureName = null;
	/// <summary>
	/// Downloaded symbol textures per title. Each entry stays null until its download callback
	/// delivers a Texture2D.
	/// </summary>
	protected Texture2D[] MSTextureOrigin = null;
    /// <summary>
    /// Downloaded logo textures per title, read when a title change shows the logo overlay.
    /// </summary>
    protected Texture2D[] LogoTextureOrigin = null;

    /// <summary>イベント用プレフィクス名.</summary>
    public static string m_event_prefix;

    /// <summary>レイド 期間限定 or 永続 </summary>
    public static int mUserMissionRaidId = 0;
    /// <summary>
    /// Raid flag of the current title, copied from mission.is_raid in CreateMissionButton. A value
    /// above zero switches the upper bar to event and BP headers.
    /// </summary>
    public static int mRaidType = 0;
    public static int mRequiredBp = 0;
		public static int mContinueBp = 0;
	public static RaidBossInfoData[] mRaidBossInfoData = null;

		public static string mContinueMsg;
		public static bool mIsFirstRaid = false;

		public static string allPartyDeadMessage;
		public static string turnOverMessage;
		public static string bpContinueMessage;
		public static string itemContinueMessage;
		public static string timeOverMessage;
		public static string noItemMessage;

		/// <summary>
		/// Shared by all instances. Its Elapsed is passed to every mission button as a timer
		/// offset, and Reset replaces it with a new, stopped stopwatch.
		/// </summary>
		public static System.Diagnostics.Stopwatch mTimer = new System.Diagnostics.Stopwatch();


        /// <summary>処理ステート.</summary>
        protected enum TitleSelectSceneState
        {
            /// <summary>
            /// Update disables every button on each frame while the state is anything other than
            /// eMain.
            /// </summary>
            eMain = 0,
            eCommunicationErroe = 1,
            eErrorMessage,
            eExecutingMission_1,
            eExecutingMission_2,
            eInformation,
            eUpdateMissionInit,
            eUpdateMissionStart,
            eUpdateMissionMain,
			/// <summary>
			/// Has no handler, so after handing off to a running mission the screen stays idle with
			/// its buttons disabled.
			/// </summary>
			eStop,
        }
		protected TitleSceneScript.TitleSelectSceneState title_select_scene_state;
		
		/// <summary>
		/// Resets only the raid type and the timer; every other static field keeps its value.
		/// </summary>
		public static void Reset()
		{
			TitleSceneScript.mRaidType = 0;
			TitleSceneScript.mTimer = new System.Diagnostics.Stopwatch();
		}

		#region Unity
		protected virtual void Awake()
		{
			// This is the default start state. Each error, information or in-progress dialog below
			// replaces it and sets is_error, which stops the final block from enabling buttons.
			this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionInit;

			// タイトル選択モジュール作成
			title_select_json = GameObject.Find("TitleSelectJsonPrefab(Clone)").transform.GetComponent<TitleSelectJSON>();
			goEventGroup = UpperBarJSON.GetInstance().goEventGroup;

			bool is_error = false;
			
			// On a communication failure the per-title arrays are never allocated (titleNum 0,
			// missionNum null), so AllButtonDisable reaches only the upper bar.
			if( title_select_json.is_error == true )
			{
				// 通信エラー
				this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eCommunicationErroe;

				UIDialogScript dlg = Instantiate( m_dialogPrefab ) as UIDialogScript;
				dlg.OpenMessageBoxDialog( "通信エラーが発生しました。\n\n", delegate() {
					Destroy( dlg.gameObject );
					// Update polls this flag in both error states, then clears it and sends the
					// user back to login.
					this.m_error_message_anser = 1;
				});

				this.AllButtonDisable();
				is_error = true;
			}
			else if( title_select_json.m_response.error.error_code != 0 && title_select_json.m_response.error.error_message != string.Empty )
			{
				// エラーメッセージ
				this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eErrorMessage;
				
				// A server error with a non-empty message follows the same flow as a communication
				// failure, but the dialog shows the server's text.
				UIDialogScript dlg = Instantiate( m_dialogPrefab ) as UIDialogScript;
				dlg.OpenMessageBoxDialog( title_select_json.m_response.error.error_message + "\n\n", delegate() {
					Destroy( dlg.gameObject );
					this.m_error_message_anser = 1;
				});

				this.AllButtonDisable();
				is_error = true;
			}
			else
			{
				//nonceのセット.
				my_nonce = title_select_json.m_response.nonce;
                
				// タイトル数を取得.
				titleNum = title_select_json.mission_info_list_Count;
                // Every per-title array has titleNum entries in the same order as mission_info.
                TitleTextureName = new string[ titleNum ];
                MSTextureName = new string[titleNum];
                missionNum = new int[titleNum];
				eventPrefix = new string[titleNum];
				titleId = new int[titleNum];
				
				int selectTitleId = title_select_json.title_id;

                // TMに対応するMSの数を取得する.
			    for(int i=0; i<titleNum; i++)
			    {
					TitleTextureName[i] = title_select_json.m_response.mission_info[i].title_logo;
					MSTextureName[i] = title_select_json.m_response.mission_info[i].symbol;
		
					missionNum[i] = title_select_json.stage_info_list_Count[i];
					
					eventPrefix[i] = title_select_json.m_response.mission_info[i].event_prefix;
					titleId[i] = title_select_json.m_response.mission_info[i].title_id;
					
					// If several entries share the selected ID, the last match wins. With no
					// match, m_CurrentTitle stays 0.
					if (selectTitleId == (title_select_json.m_response.mission_info[i].title_id))
					{
                        // 選択しているタイトルを表示.
						m_CurrentTitle = i;
                    }
				}
				
				// 前回選択したタイトルを取得.
				if (GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectTitle != -1)
				{
					// A stored index other than -1 overrides the response's title, so the user
					// comes back to the title last shown. Otherwise the response's choice is
					// stored for next time.
					m_CurrentTitle = GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectTitle;
				}
				else
				{
					GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectTitle = m_CurrentTitle;                
				}
				
                MSTextureOrigin = new Texture2D[titleNum];
                
				if (DEBUG) {
					for(int i=0; i<titleNum; i++)
					{
                        // The debug path loads the symbols synchronously from Resources instead of
                        // downloading them.
                        MSTextureOrigin[i] = Resources.Load("Texture/Mission/Unit/" + MSTextureName[i]) as Texture2D;
					}
				}
				else {
                    // ダウンロードテクスチャセット用.
                    for (int i = 0; i < titleNum; i++)
                    {
                        if (i < titleNum - 1)
                        {
                            this.LoadMSPicture(i, false);
                        }
                        else
                        {
                            this.LoadMSPicture(i, true);
                        }
                    }
				}

				// Must be sized before CreateMissionButton, which fills it by index.
				missionButtonClone = new GameObject[ missionNum[ m_CurrentTitle ] ];
				titleButtonClone = new GameObject[ titleNum ];
				// Each mission button's y position is computed by hand from this cell height, and
				// the scroll bar size uses it as well.
				m_MissionGridCellHeight = missionButtonGrid.GetComponent<UIGrid>().cellHeight;
                  
                LogoTextureOrigin = new Texture2D[titleNum];
                  
				for(int i=0; i<titleNum; i++)
				{
					// The title buttons must exist before LoadLogoPicture runs, because its
					// callback writes into titleButtonClone[i].
					titleButtonClone[i] = Instantiate(titleButtonPrefab) as GameObject;
					titleButtonClone[i].transform.parent = titleVeiwGrid.transform;
                    // Placed 700 units apart toward negative x. Update shifts the spring panel by
                    // the same 700 per index to bring the selected title into view.
                    titleButtonClone[i].transform.localPosition = new Vector3(-700 * i, 0,0);
                    titleButtonClone[i].transform.localScale = new Vector3(1, 1, 1);
				}
              
                for (int i = 0; i < titleNum; i++)
                {
                    this.LoadLogoPicture(i, false);
                }

				// ニューミッション用記述.
				this.m_IsUpdateMission = GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().IsUpdateMission( this.missionNum, this.m_CurrentTitle );
                
                // The debug override forces the update-mission path with five new missions.
                if( this.new_mission_debug == true )
                {
                    this.m_IsUpdateMission = true;
                    this.m_UpdateMissionNum = 5;
                }
                
				// is_first true puts the buttons straight onto their rows with no slide. This call
				// also sets mRaidType and counts new missions into m_UpdateMissionNum.
				this.CreateMissionButton( missionNum[ m_CurrentTitle ], false, true, m_IsUpdateMission );
                
				m_event_prefix = eventPrefix[m_CurrentTitle];
				m_current_title_id = titleId[m_CurrentTitle];
				
                // A null or empty prefix hides the event group. Otherwise UpperBarJSON receives an
                // EventDelegate that reaches ToEventTop by method name.
                if( eventPrefix[m_CurrentTitle] != string.Empty && eventPrefix[m_CurrentTitle] != null )
				{
                    // イベントボタンアクションをセット.
					UpperBarJSON.GetInstance().SetEventTopAction(new EventDelegate(this, "ToEventTop"));
				}
				else
				{
                    // イベントボタングループ非表示.
					goEventGroup.gameObject.SetActive(false);
				}
				
                // A stored mission of 0 falls back to the mission count. The bar size is then
                // foreground height / (cell height × count), and the value is cell height × (count
                // − current) / (cell height × (count − 1) + 174 − panel height); count 5 with
                // current 5 gives 0. Momentum is count × 8 + 180 / count in integer arithmetic, so
                // 5 gives 76, and a count of 0 cannot be divided.
                if(GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectMission != 0)
                {
                    m_CurrentMission = GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectMission; 
                }
                else
                {
                    m_CurrentMission = missionNum[m_CurrentTitle]; 
                }
                
				// ミッションスクロールバー設定.
				UIPanel panel = missionScrollView.GetComponent<UIPanel>();
                // レールを設定.
				missionScrollBar.barSize = missionScrollBar.transform.Find("Foreground").GetComponent<UISprite>().height / (m_MissionGridCellHeight * missionNum[m_CurrentTitle]);
                // クリップ値を設定.
				missionScrollBar.value = m_MissionGridCellHeight * (missionNum[m_CurrentTitle] - m_CurrentMission) / ( m_MissionGridCellHeight * (missionNum[m_CurrentTitle] - 1) + 174 - panel.height);
                // ボタンを押して動かしたときの速度を調整.
				missionScrollView.momentumAmount = missionNum[m_CurrentTitle] * 8 + 180 / missionNum[m_CurrentTitle];
				
                // 左右矢印調整.
				if (titleNum <= 1)
                {
					// A single title can't be swiped. Both arrows are hidden, and zero-size
					// colliders stop the button from taking input.
					GameObject.Find("story_select").transform.Find("left_arrow").gameObject.SetActive(false);
					GameObject.Find("story_select").transform.Find("Right_arrow").gameObject.SetActive(false);
                    
					for(int i=0; i<titleNum; i++)
					{
						titleButtonClone[i].GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
					}
                }
                
                // インフォメーション処理用.
                this.m_information_num = this.title_select_json.m_response.information.Length;

                // Inside this branch the state is never eErrorMessage, so any information entry
                // opens the first dialog. Update shows the remaining entries one at a time.
                if (this.m_information_num != 0 && this.title_select_scene_state != TitleSceneScript.TitleSelectSceneState.eErrorMessage)
                {
                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eInformation;

                    UIDialogScript dlg = Instantiate(m_dialogPrefab) as UIDialogScript;
                    dlg.OpenMessageBoxDialog( title_select_json.m_response.information[0] + "\n\n", delegate()
                    {
                        Destroy(dlg.gameObject);
                        this.m_information_anser = 1;
                    });

                    this.AllButtonDisable();
                    is_error = true;
                }
                
				// While information is showing, the in-progress dialog is put off until the last
				// entry closes. The flag records that it is still owed, and the eInformation
				// handler reads it.
				if( title_select_json.m_response.executing_mission == true )
                {
                    // 進行中のミッションあり
                    this.m_executing_mission = true;

                    if (this.title_select_scene_state != TitleSceneScript.TitleSelectSceneState.eErrorMessage && this.title_select_scene_state != TitleSceneScript.TitleSelectSceneState.eInformation)
                    {
                        this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eExecutingMission_1;

                        UIDialogScript dlg = Instantiate(m_dialogPrefab) as UIDialogScript;
                        dlg.OpenMessageBoxDialog("進行中のエリアが存在します\n\n続きをプレイしますか？\n\n",
                            delegate()
                            {
                                Destroy(dlg.gameObject);
                                // 1 means continue and 2 means start over; Update reads the value.
                                this.m_executing_mission_anser_1 = 1;
                            }, delegate()
                            {
                                Destroy(dlg.gameObject);
                                this.m_executing_mission_anser_1 = 2;
                            });

                        this.AllButtonDisable();
                        is_error = true;
                    }
                }

                // The logo overlay is only shown while a title change animates.
                TitleTexture.SetActive( false );

				// Walks all ten slots and leaves only the current title's symbol active.
				for (int i=0; i<10; i++) {

					if (i == m_CurrentTitle) {
						MSTexture [i].SetActive (true);
					} else {
						MSTexture [i].SetActive (false);
					}

				}
			}


			// With no dialog open, the state is still eUpdateMissionInit in both cases. Update
			// then moves it to eUpdateMissionStart and on to eMain when no new missions were
			// counted.
			if (is_error == false)
            {
                if (this.m_IsUpdateMission == true)
                {
                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionInit;
                }

                // Buttons enabled here are disabled again by Update on every frame until the state
                // reaches eMain.
                this.AllButtonEnable();
            }
        }

		protected virtual void Start()
        {
			BackButtonController.Instance.Push("unity:TitleSelect0618");
			

			if( missionNum != null )
			{
				// With two or fewer missions the scroll view is turned off, the same rule
				// DisplayIndicatorOfMSIndex applies after a title change.
				if (missionNum [m_CurrentTitle] <= 2)
				{
					missionScrollView.enabled = false;
				}
				else
				{
					missionScrollView.enabled = true;
				}
			}

            // ロード時の該当選択中のテクスチャをセット.
            for (int i = 0; i < titleNum; i++)
			{
                // m_CurrentMSTextureNo is 0 until the first title change, so this targets slot 0.
                // Its texture may still be null if the download hasn't finished; the download
                // callback sets the material again when it does.
                if (i == m_CurrentMSTextureNo)
                {
                    UITexture s_t = MSTexture[i].GetComponent<UITexture>();

                    Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
                    mat.mainTexture = MSTextureOrigin[i];
                    s_t.material = mat;
                }
            }
            
			// Every finished drag on the title strip recenters it and recomputes the selected
			// title.
			titleScrollView.onDragFinished = DisplayIndicatorOfMSIndexAfterTouchGesture;
            titleScrollView.RestrictWithinBounds(false);
        }

        void Update()
        {
			// Runs once. When new missions exist, the list is offset by 200 × m_UpdateMissionNum
			// (400 for two), and SlideMissionButton later brings it back 200 per mission.
			if(!m_bUpdateMissionInit)
			{
				if( m_IsUpdateMission == true )
				{

					missionScrollBar.value = 0.0f;

					missionScrollView.transform.localPosition
						= new Vector3(missionScrollView.transform.localPosition.x,
						              missionScrollView.transform.localPosition.y + m_MoveHeight * m_UpdateMissionNum,
						              missionScrollView.transform.localPosition.z);

					missionScrollView.GetComponent<UIPanel>().clipOffset
						= new Vector2(missionScrollView.GetComponent<UIPanel>().clipOffset.x,
						              missionScrollView.GetComponent<UIPanel>().clipOffset.y - m_MoveHeight * m_UpdateMissionNum);

				}
				m_bUpdateMissionInit = true;
			}
			// Runs once and only with more than one title. It moves the spring panel target by 700
			// per title index, so index 2 moves it 1400 toward negative x, matching the title
			// button spacing.
			if(titleNum > 1 && !m_bSetLastTitle){

				SpringPanel spring_panel = titleScrollView.GetComponent<SpringPanel>();
				spring_panel.target.x = spring_panel.target.x - 700 * m_CurrentTitle;

				m_bSetLastTitle = true;
			}

            // This includes dialogs, the slide states and eStop.
            if (this.title_select_scene_state != TitleSceneScript.TitleSelectSceneState.eMain)
            {
                this.AllButtonDisable();
            }

			switch(this.title_select_scene_state)
			{
			case TitleSceneScript.TitleSelectSceneState.eStop:
				
				break;

			case TitleSceneScript.TitleSelectSceneState.eMain:
                break;

            case TitleSceneScript.TitleSelectSceneState.eUpdateMissionInit:
                
                this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionStart;
                                
                break;

            case TitleSceneScript.TitleSelectSceneState.eUpdateMissionStart:

                // Loop point. SlideNewMissionButton returns here after each reveal, so when the
                // count reaches 0 the screen settles in eMain with its buttons enabled.
                if (this.m_UpdateMissionNum > 0)
                {
                    StartCoroutine("SlideMissionButton");
                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionMain;
                }
                else
                {
                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eMain;
                    this.AllButtonEnable();
                }
                break;

            case TitleSceneScript.TitleSelectSceneState.eUpdateMissionMain:
				
				// Waits while the slide coroutines run; SlideNewMissionButton moves the state on.
				break;

			case TitleSceneScript.TitleSelectSceneState.eCommunicationErroe:
				
				if (this.m_error_message_anser == 1)
				{
					// Cleared before acting so the answer is handled only once.
					this.m_error_message_anser = 0;
					LoadTargetControl.LoadTarget("unity:Login");
					
					GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
					
					this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eMain;
					this.AllButtonEnable();
				}
                break;

			case TitleSceneScript.TitleSelectSceneState.eErrorMessage:
				
				if (this.m_error_message_anser == 1)
				{
					this.m_error_message_anser = 0;
					LoadTargetControl.LoadTarget("unity:Login");
					
					GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();

                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eMain;
					this.AllButtonEnable();
				}
				break;

            case TitleSceneScript.TitleSelectSceneState.eExecutingMission_1:

                if (this.m_executing_mission_anser_1 == 1)
                {
                    // eStop leaves the state machine idle after the hand-off.
                    TitleSelectManager.Instance.ToMissionMain();
                    
                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eStop;
                }
                else if (this.m_executing_mission_anser_1 == 2)
                {
                    // Starting over asks for confirmation; the answer arrives in
                    // m_executing_mission_anser_2.
                    UIDialogScript dlg = Instantiate(m_dialogPrefab) as UIDialogScript;
                    dlg.OpenMessageBoxDialog("攻略中のステージ情報を破棄しますか？\n\n",
                        delegate()
                        {
                            Destroy(dlg.gameObject);
                            this.m_executing_mission_anser_2 = 1;
                        }, delegate()
                        {
                            Destroy(dlg.gameObject);
                            this.m_executing_mission_anser_2 = 2;
                        });

                    // Cleared so that a later return to eExecutingMission_1 waits for a new
                    // answer.
                    this.m_executing_mission_anser_1 = 0;

                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eExecutingMission_2;
                }
                break;

            case TitleSceneScript.TitleSelectSceneState.eExecutingMission_2:

                if (this.m_executing_mission_anser_2 == 1)
                {
                    // The listener is registered before the request starts. The state stays here
                    // until OnGiveupResponse removes the listener and moves it on.
                    Evmelio.Manager.ApiManager.AddResponseListener<Evmelio.Api.Mission.Title.GiveUp>(this.OnGiveupResponse);
                    Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.Mission.Title.GiveUp>();

                    // Cleared so the give-up request is started only once while waiting.
                    this.m_executing_mission_anser_2 = 0;
                }
                else if (this.m_executing_mission_anser_2 == 2)
                {
                    // Declining the discard goes back to the continue-or-restart question.
                    UIDialogScript dlg = Instantiate(m_dialogPrefab) as UIDialogScript;
                    dlg.OpenMessageBoxDialog("進行中のエリアが存在します\n\n続きをプレイしますか？\n\n",
                        delegate()
                        {
                            Destroy(dlg.gameObject);
                            this.m_executing_mission_anser_1 = 1;
                        }, delegate()
                        {
                            Destroy(dlg.gameObject);
                            this.m_executing_mission_anser_1 = 2;
                        });

                    this.m_executing_mission_anser_2 = 0;

                    this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eExecutingMission_1;
                }
                break;

            case TitleSceneScript.TitleSelectSceneState.eInformation:

                if (this.m_information_anser == 1)
                {
                    this.m_information_anser = 0;
                    // Advances to the next entry. With three entries, dialogs 0, 1 and 2 are
                    // shown, and then the chain falls through to the in-progress check.
                    ++this.m_current_information_no;

                    if (this.m_current_information_no < this.m_information_num)
                    {
                        UIDialogScript dlg = Instantiate(m_dialogPrefab) as UIDialogScript;
                        dlg.OpenMessageBoxDialog(this.title_select_json.m_response.information[this.m_current_information_no] + "\n\n", delegate()
                        {
                            Destroy(dlg.gameObject);
                            this.m_information_anser = 1;
                        });
                    }
                    else if (this.m_executing_mission == true)
                    {
                        // Shows the in-progress dialog that Awake put off.
                        this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eExecutingMission_1;

                        UIDialogScript dlg = Instantiate(m_dialogPrefab) as UIDialogScript;
                        dlg.OpenMessageBoxDialog("進行中のエリアが存在します\n\n続きをプレイしますか？\n\n",
                            delegate()
                            {
                                Destroy(dlg.gameObject);
                                this.m_executing_mission_anser_1 = 1;
                            }, delegate()
                            {
                                Destroy(dlg.gameObject);
                                this.m_executing_mission_anser_1 = 2;
                            });
                    }
                    else if (this.m_IsUpdateMission == true)
                    {
                        // Otherwise the flow continues as Awake would have with no dialogs.
                        this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionInit;
                    }
                    else
                    {
                        this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eMain;
                        this.AllButtonEnable();
                    }
                }
                break;

            default:
				break;

			}

		}
		#endregion


        /// <summary>
        /// Doesn't inspect the response. It only unregisters itself and resumes, either with the
        /// new-mission slide or in eMain.
        /// </summary>
        private void OnGiveupResponse(Evmelio.Api.Common.ResponseBase responseBase)
        {
            Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Mission.Title.GiveUp>(this.OnGiveupResponse);

            if (this.m_IsUpdateMission == true)
            {
                this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionInit;
            }
            else
            {
                this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eMain;
                this.AllButtonEnable();
            }
        }

		public void OnPressedLeftArrow()
        {
        }

        public void OnPressedRightArrow()
        {
        }

        /// <summary>
        /// Recenter runs first, so the spring panel target reflects the snapped child before the
        /// index is read from it.
        /// </summary>
        private void DisplayIndicatorOfMSIndexAfterTouchGesture()
        {
            UICenterOnChild center_on_child_component = titleVeiwGrid.GetComponent<UICenterOnChild>();
            center_on_child_component.Recenter();

            this.DisplayIndicatorOfMSIndex();
        }

        private void DisplayIndicatorOfMSIndex()
        {
            SpringPanel spring_panel = titleScrollView.GetComponent<SpringPanel>();

            int cell_index = 0;
            if (spring_panel.target.x > 0)
            {
                // For a positive target, the 10-unit bias absorbs small float error near a
                // multiple of the cell width. With cell width 700 and 3 children, x 700 gives 710
                // / 700 = 1 and index 3 − 1 = 2, x 1400 gives index 1, and x 2100 gives 3 % 3 = 0,
                // which is index 0.
                if ((int)(spring_panel.target.x + 10) / (int)titleVeiwGrid.cellWidth % titleVeiwGrid.transform.childCount == 0)
                {
                    // Evaluates to 0.
                    cell_index = titleVeiwGrid.transform.childCount - titleVeiwGrid.transform.childCount;
                    CheckCellIndex(cell_index);
                }
                else
                {
                    int num = System.Math.Abs((int)((spring_panel.target.x + 10) / titleVeiwGrid.cellWidth));
                    int mod = num % titleVeiwGrid.transform.childCount;
                    int result = titleVeiwGrid.transform.childCount - mod;

                    cell_index = result;
                    CheckCellIndex(cell_index);
                }
            }
            else
            {
                // For a non-positive target, x −700 gives −710 / 700 = −1, absolute value 1, index
                // 1. x −699.5 still gives 1 because of the −10 bias, x 0 gives 0, and x −2100
                // wraps to 0 with 3 children.
                cell_index = System.Math.Abs((int)(spring_panel.target.x - 10) / (int)titleVeiwGrid.cellWidth) % titleVeiwGrid.transform.childCount;
                CheckCellIndex(cell_index);
            }

            // When the swipe lands on the same title nothing below runs, apart from recording the
            // position.
            if (cell_index != m_CurrentTitle)
            {

                TitleTexture.GetComponent<UITexture>().alpha = 0;
                TitleTexture.SetActive(true);

                isSelectAction = true;

				// The title buttons stay disabled until EndSelectAction turns them back on.
				for (int i = 0; i < titleNum; i++) {
					titleButtonClone [i].GetComponent<UIButton> ().isEnabled = false;
				}

                bool is_right = false;

                // A drop of more than 10 units in target x sets is_right, which decides the side
                // the new mission buttons slide in from.
                if (this.prevSpringPanelPosX > spring_panel.target.x + 10)
                {
                    is_right = true;
                }
                this.prevSpringPanelPosX = spring_panel.target.x;

                // The previous index is kept so its buttons can be destroyed using that title's
                // own count.
                int nPrevTitle = m_CurrentTitle;
                m_CurrentTitle = cell_index;
                             
				// 前回選択したタイトルを取得.
				GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectTitle = m_CurrentTitle;

                m_CurrentMSTextureNo = m_CurrentTitle;

                // Both end positions are 0, so the two direction branches below assign the same
                // values.
                float TexturePositionX = 0.6877612f; 
                float TexturePositoinEndtX = 0.0f;
                float TexurePositionEndReversseX = 0.0f;

                for (int i = 0; i < titleNum; i++)
                {

                    if (i != m_CurrentMSTextureNo)
                    {
                        TweenPosition t = MSTexture[i].GetComponent<TweenPosition>();

                        t.to.x = TexturePositionX;
                        t.ResetToBeginning();
                        if (is_right)
                        {
                            t.from.x = TexturePositoinEndtX;
                            t.value = t.from;
                        }
                        else
                        {
                            t.from.x = -TexurePositionEndReversseX;
                            t.value = t.from;
                        }
                        // The other slots start their tween but are deactivated straight away.
                        t.Play(true);
                        MSTexture[i].SetActive(false);
                    }
                    else
                    {
                        // The new title's symbol tweens from TexturePositionX toward 0 and stays
                        // active.
                        TweenPosition t = MSTexture[i].GetComponent<TweenPosition>();

                        t.from.x = TexturePositionX;
                        t.ResetToBeginning();
                        if (is_right)
                        {
                            t.to.x = -TexturePositoinEndtX;
                            t.value = t.from;
                        }
                        else
                        {
                            t.to.x = TexurePositionEndReversseX;
                            t.value = t.from;
                        }
                        t.Play(true);
                        MSTexture[i].SetActive(true);
                    }


                }

				// Uses the previous title's count, because missionButtonClone was sized for that
				// title.
				for (int i = 0; i < missionNum[nPrevTitle]; ++i)
				{
					GameObject.Destroy(missionButtonClone[i]);
				}

				missionButtonClone = new GameObject[missionNum[m_CurrentTitle]];
				
				// is_first false gives the slide-in animation. is_update_mission keeps its default
				// of false, so no button is made transparent here.
				this.CreateMissionButton(missionNum[m_CurrentTitle], is_right, false );

				m_event_prefix = eventPrefix[m_CurrentTitle];
				m_current_title_id = titleId[m_CurrentTitle];
				
				// Hidden first, so a title without a prefix leaves the group hidden; for a title
				// with a prefix only the action is set here.
				goEventGroup.gameObject.SetActive( false );
				if( eventPrefix[m_CurrentTitle] != string.Empty && eventPrefix[m_CurrentTitle] != null )
				{
					
					UpperBarJSON.GetInstance().SetEventTopAction(new EventDelegate(this, "ToEventTop"));
				}
				else
				{
					goEventGroup.gameObject.SetActive( false );
				}

				// 新しく該当するタイトルIDの処理〜.
				if (missionNum[m_CurrentTitle] < 3)
				{
					// With fewer than three missions the bar is zeroed, faded and its foreground
					// hidden. Otherwise the size is recomputed as in Awake, the value reset to 0
					// and the bar shown.
					missionScrollBar.value = 0.0f;
					missionScrollBar.barSize = 0.0f;

					missionScrollBar.alpha = 0.0f;

					missionScrollBar.transform.Find("Foreground").gameObject.SetActive(false);
				}
				else
				{
					UIPanel panel = missionScrollView.GetComponent<UIPanel>();

					missionScrollBar.value = 0.0f;

					missionScrollBar.barSize = missionScrollBar.transform.Find("Foreground").GetComponent<UISprite>().height / (m_MissionGridCellHeight * missionNum[m_CurrentTitle]);

					missionScrollBar.alpha = 1.0f;

					missionScrollBar.transform.Find("Foreground").gameObject.SetActive(true);
				}
						
				// ミッション数が2以下のときはスクロールバーを動かさないようにする.		
				if (missionNum[m_CurrentTitle] <= 2)
				{
					// Same two-or-fewer rule as Start. Momentum uses the Awake formula, so 4
					// missions give 32 + 45 = 77.
					missionScrollView.enabled = false;
				}
				else
				{
					missionScrollView.enabled = true;

                    // ボタンを押して動かしたときの速度を調整.
                    missionScrollView.momentumAmount = missionNum[m_CurrentTitle] * 8 + 180 / missionNum[m_CurrentTitle];
				}

                // The overlay logo uses the new index. A logo whose download hasn't finished
                // leaves a null main texture.
                UITexture s_t = TitleTexture.GetComponent<UITexture>();

                Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
                mat.mainTexture = LogoTextureOrigin[cell_index];
                s_t.material = mat;

                UIPlayTween pt = TitleTexture.GetComponent<UIPlayTween>();
                pt.Play(true);

                // mRaidType was just set by CreateMissionButton for the new title.
                if (mRaidType > 0)
                {
                    UpperBarJSON.GetInstance().SetEnableEnergyHeader(false);
                    UpperBarJSON.GetInstance().SetEnableEventHeader(true);
                    UpperBarJSON.GetInstance().SetEnableBpHeader(true);
                }
                else
                {
                    UpperBarJSON.GetInstance().SetEnableEnergyHeader(true);
                    UpperBarJSON.GetInstance().SetEnableEventHeader(false);
                    UpperBarJSON.GetInstance().SetEnableBpHeader(false);
                }

            }
            // Recorded on every call, even without a title change, so the next swipe compares
            // against the latest position.
            this.prevSpringPanelPosX = spring_panel.target.x;
        }

        #region Download img

        /// <summary>
        /// The callback captures this call's i, so each download fills its own slot. A result that
        /// isn't a Texture2D is ignored and leaves the slot null. isLast is not read.
        /// </summary>
        protected void LoadMSPicture(int i, bool isLast)
		{
            AssetManager.LoadCacheOrDownLoadObject("title/ms/ms_" + MSTextureName[i] + ".png",
                1,
                typeof(Texture),
                delegate(object obj, ConnectResponceInfo info)
                {
					Texture2D tex2d = obj as Texture2D;
					if(tex2d != null)
					{
						this.MSTextureOrigin[i] = tex2d;
						
						UITexture s_t = MSTexture[i].GetComponent<UITexture>();

                        Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
                        mat.mainTexture = MSTextureOrigin[i];
                        s_t.material = mat;
					}
                },
                null,
                "Image");
        }

        /// <summary>
        /// The logo path is also built from MSTextureName rather than TitleTextureName. The texture
        /// is kept for title changes and applied to that title's button.
        /// </summary>
        protected void LoadLogoPicture(int i, bool isLast)
        {
            AssetManager.LoadCacheOrDownLoadObject("title/logo/logo_" + MSTextureName[i] + ".png",
                1,
                typeof(Texture),
                delegate(object obj, ConnectResponceInfo info)
                {
                    Texture2D tex2d = obj as Texture2D;
                    if (tex2d != null)
                    {
                        this.LogoTextureOrigin[i] = tex2d;

                        UITexture s_t = titleButtonClone[i].GetComponent<UITexture>();
                        
                        Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
                        mat.mainTexture = LogoTextureOrigin[i];
                        s_t.material = mat;
                    }
                },
                null,
                "Image");
        }

        #endregion

		
		/// <summary>
		/// Undoes the lock set in DisplayIndicatorOfMSIndex. It re-enables the title buttons,
		/// leaves only the current symbol active and hides the logo overlay.
		/// </summary>
		public void EndSelectAction()
        {
            isSelectAction = false;

			for(int i=0; i<titleNum; i++)
			{
			    titleButtonClone[i].GetComponent<UIButton>().isEnabled = true;
			}
                    
            for (int i = 0; i < titleNum; i++)
            {

                if (i != m_CurrentMSTextureNo)
                {
                    MSTexture[i].SetActive(false);
                }
                else
                {
                    MSTexture[i].SetActive(true);
                }

            }

            TitleTexture.SetActive(false);
		}
		

		private void CheckCellIndex(int _cell_index)
		{
			if ((_cell_index >= 0) && (_cell_index > titleNum - 1))
			{
			}
		}
		

		protected virtual void CreateMissionButton(int button_num, bool is_right, bool is_first, bool is_update_mission = false)
		{
			GameObject obj = null;
			Transform tran = null;

            // Reads mission_info[m_CurrentTitle], so m_CurrentTitle must already point at the
            // title and missionButtonClone must hold at least button_num slots. It also overwrites
            // the shared mRaidType.
            TitleSelectJSON.MissionInfo mission = title_select_json.m_response.mission_info[m_CurrentTitle];

            Evmelio.ApiData.StageInfo stageInfo = null;

            mRaidType = mission.is_raid;

            for (int i = 0; i < button_num; ++i)
            {
                // row counts back from the last button. With 4 buttons and cell height 100, i 0
                // gets row 3 at y −300 and i 3 gets row 0 at y 0.
                int raidId = 0;

                // 下から数えた表示段.
                int row = button_num - i - 1;

                // ミッション情報を取得.
                stageInfo = mission.stage_info[i];
                if (mRaidType > 0)
                {
                    // The cast result is dereferenced, so every stage entry of a raid title must
                    // be a StageRaidInfo. For normal titles raidId stays 0.
                    Evmelio.ApiData.StageRaidInfo raidInfo = stageInfo as Evmelio.ApiData.StageRaidInfo;
                    raidId = raidInfo.user_mission_raid_id;
                    obj = Instantiate(missionRaidButtonPrefab) as GameObject;
                }
                else
                {
                    obj = Instantiate(missionButtonPrefab) as GameObject;
                }

                missionButtonClone[i] = obj;
                MissionButtonScript mScript = obj.GetComponent<MissionButtonScript>();

                if (mRaidType > 0)
                {
                    mScript = mScript as MissionRaidButtonScript;
                }

                tran = obj.transform;
                tran.parent = missionButtonGrid.transform;
				tran.localPosition = new Vector3(0, m_MissionGridCellHeight * -row, 0);
                tran.localScale = new Vector3(1, 1, 1);

				// A drop1_acquired of −1 or less marks missing acquisition data. Otherwise each of
				// the four drops counts as obtained when its value is 1 or more.
				if (stageInfo.drop1_acquired > -1)
				{
					// 遊離の入手状況のインジゲーターを表示する.
					missionButtonClone[i].transform.Find("collect_root").gameObject.SetActive(true);

					// 入手状況を渡す.
					bool[] items = new bool[]
					{
						stageInfo.drop1_acquired >= 1,
						stageInfo.drop2_acquired >= 1,
						stageInfo.drop3_acquired >= 1,
						stageInfo.drop4_acquired >= 1
					};

					mScript.SetItemsRecoveredDisplay(items);

				}
				else
				{
					// データがなければ消す.
					mScript.RemoveItemsRecoveredDisplay();
				}

                mScript.gameObject.SetActive(true);

				// Every button receives the same shared stopwatch reading.
				mScript.SetTimerOffset(TitleSceneScript.mTimer.Elapsed);

                mScript.UpdateView(stageInfo);

				mScript.SetRaidId(raidId);

                // 表示位置へスライドさせる.
                TweenPosition tween = obj.GetComponent<TweenPosition>();
                tween.to = new Vector3(0, m_MissionGridCellHeight * -row, 0);
                // Only rows 0 to 2 get a horizontal start offset on a title change. Row 2 starts
                // at x 1100 when is_right and −1100 otherwise, and setting value moves the button
                // there first. Other rows tween from wherever they were placed.
                if (!is_first && row < 3)
                {
                    if (is_right)
                    {
                        tween.from = new Vector3(500.0f + 300.0f * row, m_MissionGridCellHeight * -row, 0);
                        tween.value = tween.from;
                    }
                    else
                    {
                        tween.from = new Vector3(-500.0f - 300.0f * row, m_MissionGridCellHeight * -row, 0);
                        tween.value = tween.from;
                    }
                }

                if (is_first)
                {
                    // Zero duration and delay on the first build, so the buttons appear in place.
                    tween.duration = 0.0f;
                    tween.delay = 0.0f;
                }
                else
                {
                    tween.duration = 0.5f;
                    tween.delay = 0.2f;
                }

                // Begin restarts the tween toward the row position from the button's current
                // position.
                TweenPosition.Begin(obj, tween.duration, tween.to);
                tween.enabled = true;

                // ニューミッションは透明にしておく.
                if (new_mission_debug)
                {
                    // The debug path sets m_UpdateMissionNum to 10 on every button. When
                    // is_update_mission is true, it makes every row under 10 transparent without
                    // counting them.
                    m_UpdateMissionNum = 10;
                    if (is_update_mission && row < m_UpdateMissionNum)
                    {
                        Color button_color = missionButtonClone[i].GetComponent<UISprite>().color;
                        missionButtonClone[i].GetComponent<UISprite>().color = new Color(button_color.r, button_color.g, button_color.b, 0);
                        button_color = missionButtonClone[i].GetComponent<UIButton>().disabledColor;
                        missionButtonClone[i].GetComponent<UIButton>().disabledColor = new Color(button_color.r, button_color.g, button_color.b, 0);
                        button_color = missionButtonClone[i].GetComponent<UIButton>().defaultColor;
                        missionButtonClone[i].GetComponent<UIButton>().defaultColor = new Color(button_color.r, button_color.g, button_color.b, 0);
                    }
                }
                else if (is_update_mission && stageInfo.is_new == 1)
                {
                    // A new mission starts fully transparent in its sprite, default and disabled
                    // colours and is counted. SlideNewMissionButton later restores the alpha one
                    // button at a time.
                    Color button_color = missionButtonClone[i].GetComponent<UISprite>().color;
                    missionButtonClone[i].GetComponent<UISprite>().color = new Color(button_color.r, button_color.g, button_color.b, 0);
                    button_color = missionButtonClone[i].GetComponent<UIButton>().disabledColor;
                    missionButtonClone[i].GetComponent<UIButton>().disabledColor = new Color(button_color.r, button_color.g, button_color.b, 0);
                    button_color = missionButtonClone[i].GetComponent<UIButton>().defaultColor;
                    missionButtonClone[i].GetComponent<UIButton>().defaultColor = new Color(button_color.r, button_color.g, button_color.b, 0);

                    m_UpdateMissionNum++;
                }

            }

        }

        /// <summary>
        /// select_title receives the symbol name, not a numeric title ID.
        /// </summary>
        public void SetSelectTitle()
        {
            select_title = MSTextureName[m_CurrentTitle];
        }

        #region NewMission
		/// <summary>
		/// Result of UpperBarJSON.IsUpdateMission for the starting title. It drives the first-frame
		/// offset and the transitions after dialogs and give-up.
		/// </summary>
		protected bool m_IsUpdateMission = false;

		/// <summary>
		/// New missions still to reveal. CreateMissionButton increments it, and each finished
		/// reveal decrements it.
		/// </summary>
		protected int m_UpdateMissionNum = 0;
		
		protected bool new_mission_debug = false;

		/// <summary>
		/// One-shot guards for the first Update frame: the mission offset and the spring panel
		/// shift.
		/// </summary>
		protected bool m_bUpdateMissionInit = false;

		protected bool m_bSetLastTitle = false;

		/// <summary>
		/// Works before the arrays exist: titleNum 0 skips the title loop and a null missionNum
		/// skips the mission buttons.
		/// </summary>
		protected void AllButtonDisable()
		{
			for (int i = 0; i < titleNum; i++) {
				titleButtonClone [i].GetComponent<UIButton> ().isEnabled = false;
			}
			if (missionNum != null)
			{
				for (int i = 0; i < missionNum [m_CurrentTitle]; i++) {
					missionButtonClone [i].GetComponent<UIButton> ().isEnabled = false;
				}
			}
			
			UpperBarJSON.GetInstance().SetEnableAllButtons(false);
		}
		
		/// <summary>
		/// Besides re-enabling buttons, it restores the event action or hides the event group for
		/// the current title.
		/// </summary>
		protected void AllButtonEnable()
		{
			for( int i = 0 ; i < titleNum ; ++i )
			{
				titleButtonClone[i].GetComponent<UIButton>().isEnabled = true;
			}
			
			if(missionNum != null)
			{
				for( int i = 0 ; i < missionNum[m_CurrentTitle] ; ++i )
				{
					missionButtonClone[i].GetComponent<UIButton>().isEnabled = true;
				}
			}
			
			// eventPrefix is null when Awake took an error branch.
			if(eventPrefix != null)
			{
				if(eventPrefix[m_CurrentTitle] != string.Empty && eventPrefix[m_CurrentTitle] != null)
				{
					UpperBarJSON.GetInstance().SetEventTopAction(new EventDelegate(this, "ToEventTop"));
				}
				else
				{
					goEventGroup.gameObject.SetActive(false);
				}
			}
			
			UpperBarJSON.GetInstance().SetEnableAllButtons(true);
		}
		
		// ボタンを押して動かしたとき、ボタンを少しずつ動かす処理.
		IEnumerator SlideMissionButton()
		{
			// Moves 10 units per frame until m_MoveHeight reaches 0, so each new mission takes 20
			// frames to undo 200 of the offset added in Update.
			while(m_MoveHeight > 0)
			{
				missionScrollView.transform.localPosition = new Vector3(missionScrollView.transform.localPosition.x, missionScrollView.transform.localPosition.y - 10, missionScrollView.transform.localPosition.z);
				missionScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(missionScrollView.GetComponent<UIPanel>().clipOffset.x, missionScrollView.GetComponent<UIPanel>().clipOffset.y + 10);
				m_MoveHeight = m_MoveHeight - 10;

				yield return null;
			}
			// Restored so the next new mission slides the full 200 again.
			m_MoveHeight = 200;

			// Takes the new missions to be the last m_UpdateMissionNum buttons. With 6 missions
			// and 2 new, index 4 is handed over first and then index 5.
			TitleSelectManager.Instance.SetNewMission(missionButtonClone[missionNum[m_CurrentTitle] - m_UpdateMissionNum]);
			
			StartCoroutine("SlideNewMissionButton");
		}
		IEnumerator SlideNewMissionButton()
		{
			// Waits for TitleSelectManager to report that the new button's move has finished.
			while( TitleSelectManager.Instance.GetNewMissionMoveEnd() == false )
			{
				yield return null;
			}

			// Restores full alpha on the same index SlideMissionButton handed over, before the
			// count drops.
			Color button_color = missionButtonClone [missionNum [m_CurrentTitle] - m_UpdateMissionNum].GetComponent<UISprite>().color;
			missionButtonClone [missionNum [m_CurrentTitle] - m_UpdateMissionNum].GetComponent<UISprite>().color = new Color(button_color.r, button_color.g, button_color.b, 1);
			button_color = missionButtonClone [missionNum [m_CurrentTitle] - m_UpdateMissionNum].GetComponent<UIButton> ().disabledColor;
			missionButtonClone [missionNum [m_CurrentTitle] - m_UpdateMissionNum].GetComponent<UIButton> ().disabledColor = new Color(button_color.r, button_color.g, button_color.b, 1);
			button_color = missionButtonClone [missionNum [m_CurrentTitle] - m_UpdateMissionNum].GetComponent<UIButton> ().defaultColor;
			missionButtonClone [missionNum [m_CurrentTitle] - m_UpdateMissionNum].GetComponent<UIButton> ().defaultColor = new Color(button_color.r, button_color.g, button_color.b, 1);
			
			m_UpdateMissionNum = m_UpdateMissionNum - 1;
            
            // Goes back to eUpdateMissionStart, which slides the next new mission or finishes in
            // eMain.
            this.title_select_scene_state = TitleSceneScript.TitleSelectSceneState.eUpdateMissionStart;
		}
		#endregion

        #region event
        public void ToEventTop()
        {
            // Reached by method name through the EventDelegate and passes the current title's
            // prefix.
            UpperBarJSON.GetInstance().ToEventTop(m_event_prefix);
        }
        #endregion
	}
