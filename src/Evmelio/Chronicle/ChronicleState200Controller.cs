/*
 * Runs a mission-result screen as a step machine. On state entry it loads a JSON text resource and
 * parses it on the first Update, then shows experience gains, first-clear bonuses, item drops,
 * stage-release notices, completion bonuses and event or raid point tallies in turn. m_step is the
 * shared state that moves the screen along: Update runs steps that open panels or wait on
 * animations, OnClick runs steps that wait for the next button, and WaitNextStatus coroutines
 * switch steps after short delays while closing panels fade out. Create methods that return bool
 * return false when there is nothing to show, and the caller then moves on. Raid missions
 * (TitleSceneScript.mRaidType == 1) add an XP popup and a raid point tally with milestone reward
 * dialogs. The run ends in Finish, which switches ChronicleManager to STATE_006.
 */
using UnityEngine;
using System.Collections;
using Evmelio.ApiData;
using System;
using System.Collections.Generic;
using Evmelio.Api;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Common;
using Evmelio.View;

using Evmelio.Chronicle;

namespace Evmelio.Chronicle
{
/// <summary>
/// State controller for the result screen; all per-run data lives in _response and the fields
/// below.
/// </summary>
public class ChronicleState200Controller : BaseAnimatedStateViewController
	{
		/// <summary>
		/// Serializable shape of a mission result: per-force unit and pilot experience, drops,
		/// first-clear and completion bonuses, user info, stage-release messages and event point
		/// figures.
		/// </summary>
		[System.Serializable]
		public class ResultResponse
		{
			public ErrorData error;
			public ResultForcesData[] forces;
			public UIResultScript.ResultDrops[] drops;
			public UIBriefingScript.BonusInfo[] first_bonuses;
			public UIBriefingScript.BonusInfo[] complete_bonuses;
			public int exp;
			public int side_attack_count;
			public GameUser user_info;
			public int level_up_number;
			public string[] information;
			public EventPointData event_point;
			public BonusDropItemData[] point_bonuses;
			public BonusDropItemData[] next_bonus;
		}

		[System.Serializable]
		public class ErrorData
		{
			public int error_code;
			public string error_message;
		}

		[System.Serializable]
		public class EventPointData
		{
			public string pt_name;			// ポイント名
			public int before_user_pt;		// 開始前、ユーザーポイント
			public int before_team_pt;		// 開始前、チームポイント
			public int after_user_pt;		// 終了後、ユーザーポイント
			public int after_team_pt;		// 終了後、チームポイント
		}

		[System.Serializable]
		public class ResultForcesData
		{
			public int force_id;
			public int leader_unit;
			public ResultUnitData[] unit;
		}

		[System.Serializable]
		public class ResultUnitData
		{
			public int unit_id;
			public int level;
			public int levelMax;
			public int before_exp;
			public int after_exp;
			public int level_up_number;
			public ResultPilotData pilot;
		}

		[System.Serializable]
		public class ResultPilotData
		{
			public int unit_id;
			public int level;
			public int levelMax;
			public int before_exp;
			public int after_exp;
			public int level_up_number;
		}
		
		/// <summary>
		/// Text resource loaded from url in OnStateEnter and parsed by m_action on the next Update.
		/// </summary>
		private TextAsset bindata;
		/// <summary>
		/// One-shot callback run at the top of Update; it sets itself to null after running, so
		/// parsing happens once per state entry.
		/// </summary>
		private System.Action m_action;

		
		/// <summary>
		/// Number of unit and pilot entries still loading in the force windows. Each AddUnit or
		/// AddPilot raises it, and each load callback lowers it; the next button appears when it
		/// returns to zero.
		/// </summary>
		protected int assetDownloadCount;
		/// <summary>
		/// Vertical offsets for the force windows, indexed through the start table in
		/// CreateGetExpUnitPilot; that table reaches index 5, so six entries are needed.
		/// </summary>
		public  float[]	m_force_window_ofsy;

		public UIResultForceWindow 	prefab_fource_window;
		public UIResultItem			prefab_item;
		public UIResultEmpty		prefab_empty;
		public GameObject			prefab_title;

		public UIBonusInfoContainer	prefab_bonusInfo;

		public UIResultNextButton next_button;

		public GameObject			prefab_assignment;

		public UIDialogScript		prefab_error_dialog;
		public	UIDialogScript		uiDialogRaidBonus;

		protected UIDialogScript dialog_script;
		/// <summary>
		/// Set to 1 by the error dialog's close callback. Update polls it in STEP_ERROR_MESSAGE,
		/// resets it and sends the player home.
		/// </summary>
		protected int m_error_message_anser = 0;

		/// <summary>
		/// Upper bar object named Teltarel. Its parent's UpperBarJSON receives result mode, level,
		/// loading and back callbacks.
		/// </summary>
		protected GameObject up_bar;
	
		/// <summary>
		/// Holds one window per force while experience plays; OnClick closes and clears them in
		/// STEP_EXP_WAIT.
		/// </summary>
		protected UIResultForceWindow[] m_force = null;
		/// <summary>
		/// m_item is the drop zone when drops exist, and m_empty is the placeholder otherwise; both
		/// are closed and nulled when the player leaves STEP_RELEASE_STAGE_OPEN.
		/// </summary>
		protected UIResultItem m_item = null;
		protected UIResultEmpty m_empty = null;
		
		/// <summary>
		/// OPEN steps build a panel, and WAIT steps idle until a click or a coroutine moves on.
		/// Update has no case for STEP_IDLE, so that step parks the machine while a coroutine runs.
		/// Order matters: Update advances STEP_GET_EXP by incrementing it into STEP_EXP_WAIT.
		/// </summary>
		public enum RESULT_STEP
		{
			STEP_IDLE,
			STEP_ERROR_MESSAGE,
			STEP_GET_EXP,
			STEP_EXP_WAIT,
			STEP_FIRST_CLEAR_BONUS_OPEN,
			STEP_FIRST_CLEAR_BONUS_WAIT,
			STEP_ITEM_OPEN,
			STEP_ITEM_BOX_OPEN,
			STEP_DETAIL_WAIT,
			STEP_RELEASE_STAGE_OPEN,
			STEP_RELEASE_STAGE_WAIT,
			STEP_EVENT_POINT_OPEN,
			STEP_EVENT_POINT_WAIT,
			STEP_COMPLETE_BONUS_OPEN,
			STEP_COMPLETE_BONUS_WAIT,
			STEP_END_WAIT,
			STEP_RAID_RESULT_OPEN,
			STEP_RAID_RESULT_WAIT,
			STEP_RAID_EXP_BONUS_OPEN,
			STEP_RAID_EXP_BONUS_WAIT,
		};
		
		public 			RESULT_STEP			m_step = RESULT_STEP.STEP_IDLE;		
		
		/// <summary>
		/// Resources path of the result text loaded in OnStateEnter.
		/// </summary>
		private string url = "Dummy/dummy_mission_result";

		#region RaidEventSpecific
		/// <summary>
		/// Destroyed by the upper bar's back callbacks to tear down the whole screen.
		/// </summary>
		public GameObject m_rootObject;		
		/// <summary>
		/// Raid point popup, shown by CreateRaidResultPoint and filled by JumpRaidNumber.
		/// </summary>
		public GameObject goRaidBonusPoint;
		public GameObject goRaidBonusIconContainer;
		public GameObject pfRaidBonusIconView;
		public UILabel lbNoBonus;
		#endregion


		// エントリ：ゲーム結果情報クラス
		private Result _response;
	
		// 電文パース
		protected void Parse(object txt)
		{
			// パースして電文オブジェクトを返却に変更
			_response = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Events.Chronicle.Result>( txt as string );
			var json = MiniJSON.Json.Deserialize( txt.ToString() ) as System.Collections.IDictionary;
			
			
			// 精査表示する
			this.Initialize();
		}	
		
		/// <summary>
		/// Picks the first step from the parsed result. A nonzero error code opens an error dialog;
		/// otherwise the first of the experience, first-clear bonus and drop panels that has
		/// content starts the sequence. CreateGetItem always shows a panel, so some panel always
		/// opens. The upper bar is set up in every case, errors included.
		/// </summary>
		private void Initialize()
		{


			// エラー
			if( this._response.error.error_code != 0 ){
				m_step = RESULT_STEP.STEP_ERROR_MESSAGE;
				// The dialog's callback only sets a flag; Update reacts to it on a later frame.
				dialog_script = (UIDialogScript)GameObject.Instantiate(prefab_error_dialog);
				dialog_script.OpenMessageBoxDialog( this._response.error.error_message + "\n\n", () => {
						m_error_message_anser = 1;
				});
			}
			// 正常（報酬あるならオープニングパート、報酬がないなら落下アイテムパートから開始）
			else if (this.CreateGetExpUnitPilot() == false)
			{
				// Reached only when there are no forces. With no first-clear bonus either, the
				// screen goes straight to drops.
				if(CreateGetFirstClearBonus()==false)
				{
					CreateGetItem();
				}
				
			}	
			
				
			// Going back to home from the upper bar destroys the whole result root.
			this.up_bar.GetComponentInParent<UpperBarJSON>().SetBackToHome(()=>{
				Destroy(m_rootObject);
			});
			this.up_bar.GetComponentInParent<UpperBarJSON>().IsResult (true);
			this.up_bar.GetComponentInParent<UpperBarJSON>().CloseLoading();
		
		}
		
		
		/// <summary>
		/// Sets the WAIT step before checking, so a caller that gets false must overwrite m_step.
		/// Update sets STEP_ITEM_OPEN, and Initialize calls CreateGetItem, which sets its own step.
		/// </summary>
		protected bool CreateGetFirstClearBonus()
		{
			m_step = RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT;
			
			if( this._response.first_bonuses.Length > 0 ) 
			{
				
				GameObject firstClearBonus = this.transform.Find("FirstClrBonus").gameObject;
				firstClearBonus.SetActive(true);
				
				UIWidget panel = firstClearBonus.transform.Find("Panel").GetComponentInChildren<UIWidget>();
				// The panel grows with the bonus count as (n + 1) * 128 + 64; two bonuses give 3 *
				// 128 + 64 = 448.
				panel.GetComponent<TweenHeight>().to = (( this._response.first_bonuses.Length + 1 ) * 128 ) + 64;
				
				// The grid is built at runtime under the panel with one column, 112 units per row,
				// centred.
				GameObject gridObject = new GameObject("Bonus Grid");
				gridObject.layer = this.gameObject.layer;
				gridObject.transform.parent = firstClearBonus.transform;
				gridObject.transform.localScale = Vector3.one;
				UIGrid bonusGrid = gridObject.AddComponent(typeof(UIGrid)) as UIGrid;
				bonusGrid.cellHeight = 112f;
				bonusGrid.maxPerLine = 1;
				bonusGrid.pivot = UIWidget.Pivot.Center;
				
				this.CreateBonusContainers( this._response.first_bonuses, bonusGrid, 1f );
				
				// Reposition lays out the containers that were just added.
				bonusGrid.Reposition();
				
				// The LevelUp badge shows when the user levelled up; in that case OnClick runs the
				// assignment effect before the panel closes.
				firstClearBonus.transform.Find("LevelUp").gameObject.SetActive( (this._response.user.level_up_number > 0) ? true : false );
				
				// Result mode is off while the level is shown; FinishClearBounus turns it back on.
				this.up_bar.GetComponentInParent<UpperBarJSON>().IsResult (false);
				this.up_bar.GetComponentInParent<UpperBarJSON>().AddLevel( this._response.user.level, this._response.user.exp, this._response.user.next_level_exp );
				
				this.StartNextButton();
				
				return true;
			}	
			
			return false;
		}
	
	
		/// <summary>
		/// Raid-only popup that reuses the EventPoint object as an XP display, hiding its sprite
		/// and title and enlarging the label. FinishExpBounus restores these settings. Always
		/// returns true.
		/// </summary>
		protected bool CreateGetUserExpBonus() {
		

			var eventPoint = transform.Find("EventPoint").gameObject;
			var panel = eventPoint.transform.Find("Panel").gameObject;
			var sprite = panel.transform.Find("Sprite").gameObject;
			var labelTitle = eventPoint.transform.Find("LabelTitle").GetComponent<UILabel>();
			var labelEventPoint = eventPoint.transform.Find("LabelEventPoint").GetComponent<UILabel>();
	
			sprite.SetActive(false);
			labelTitle.text = string.Empty;
	
			labelEventPoint.fontSize = 32;
			labelEventPoint.text = string.Format( "XP 獲得 {0}" , this._response.exp );
			
			eventPoint.SetActive(true);
			
			this.m_step = RESULT_STEP.STEP_RAID_EXP_BONUS_WAIT;
			this.StartNextButton();
			
			return true;
		}

		/// <summary>
		/// Same layout and early WAIT step as the first-clear panel, for complete_bonuses. On
		/// false, Update moves to STEP_EVENT_POINT_OPEN.
		/// </summary>
		protected bool CreateDropCompletionBonus() {
			this.m_step = RESULT_STEP.STEP_COMPLETE_BONUS_WAIT;
			if( this._response.complete_bonuses.Length > 0 ) {
				GameObject dropCompleteBonus = this.transform.Find("CompleteDropsBonus").gameObject;
				dropCompleteBonus.SetActive(true);
				UIWidget panel = dropCompleteBonus.transform.Find("Panel").GetComponentInChildren<UIWidget>();
				panel.GetComponent<TweenHeight>().to = ( ( this._response.complete_bonuses.Length + 1 ) * 128 ) + 64;
				
				GameObject gridObject = new GameObject("Bonus Grid");
				gridObject.layer = this.gameObject.layer;
				gridObject.transform.parent = dropCompleteBonus.transform;
				gridObject.transform.localScale = Vector3.one;
				
				UIGrid bonusGrid = gridObject.AddComponent(typeof(UIGrid)) as UIGrid;
				bonusGrid.cellHeight = 112f;
				bonusGrid.maxPerLine = 1;
				bonusGrid.pivot = UIWidget.Pivot.Center;
				
				this.CreateBonusContainers( this._response.complete_bonuses, bonusGrid, 1f );
				
				bonusGrid.Reposition();
				
				this.StartNextButton();
				return true;
			}
			return false;
		}

		/// <summary>
		/// A before_user_pt of -1 means there are no event points to show. With points, the popup
		/// counts up and the step becomes STEP_END_WAIT, so the next click finishes. Without them,
		/// Finish runs at once and false is returned; callers then set STEP_END_WAIT.
		/// </summary>
		private bool CreateEventPoint()
		{
			if( this._response.event_point != null && this._response.event_point.before_user_pt != -1)
			{
				GameObject eventPoint = transform.Find("EventPoint").gameObject;				// 独自ポップアップ
				eventPoint.SetActive(true);
				StartCoroutine(JumpEventNumber());
				m_step = RESULT_STEP.STEP_END_WAIT;
				return true;
			}
			Finish();
			return false;
		}
	
		/// <summary>
		/// Counts the individual total up by one per frame. The loop runs delta - 1 frames, then
		/// writes the final values: before 100 and after 105 shows 100, 101, 102 and 103 over four
		/// frames, then 105. A tap stops the count early, but the final text is still written.
		/// </summary>
		private IEnumerator JumpEventNumber()
		{
			GameObject eventPoint = this.transform.Find("EventPoint").gameObject;				// 独自ポップアップ
	
			int user_delta = this._response.event_point.after_user_pt - this._response.event_point.before_user_pt;  // 演出するポイントの差分
			int user_result = this._response.event_point.before_user_pt;
			int team_result = this._response.event_point.before_team_pt;
			for( int i=0; i<user_delta-1; ++i ){
				if( Input.GetMouseButtonDown( 0 ) ){                                            // 画面タップで終了
						break;
				}
				
				string show_text = "個人" + _response.event_point.pt_name + ": " + user_result.ToString();      // 個人
				
				if( _response.event_point.after_team_pt != -1){  // チームポイントが存在する場合
						show_text += "\n";                                                                                        // 改行
						show_text += "部隊 ";                                                                     // 部隊
						show_text += _response.event_point.pt_name; 
						show_text += ": ";
						show_text += team_result.ToString();
				}
				
				eventPoint.transform.Find("LabelEventPoint").GetComponent<UILabel>().text = show_text;           // 更新
				
				user_result++;
				// The team value rises by one per frame with the individual value unless
				// after_team_pt is 0; the final text replaces it with after_team_pt either way.
				if( _response.event_point.after_team_pt != 0){
						team_result++;
				}
				
				yield return 1;                                                                                 // 1フレーム待機
			}

			// 最終ポイントを表示
			{
				string result_text = "個人" + _response.event_point.pt_name + ": " + _response.event_point.after_user_pt.ToString();        // 個人
				if( _response.event_point.after_team_pt != -1){  // チームポイントが存在する場合
						result_text += "\n";                                                                                             // 改行
						result_text += "部隊";                                                // 部隊
						result_text += _response.event_point.pt_name; 
						result_text += ": ";
						result_text += _response.event_point.after_team_pt.ToString();
				}
				eventPoint.transform.Find("LabelEventPoint").GetComponent<UILabel>().text = result_text; // 出来上がり
			}
		
			// The next button appears only once the final values are shown.
			this.StartNextButton();
		}


		/// <summary>
		/// Runs in two passes. With point_bonuses, it parks in STEP_IDLE while CreateEventBonuses
		/// shows each reward dialog; that coroutine clears point_bonuses and sets
		/// STEP_RAID_RESULT_OPEN, so the next call takes the second branch. There, a before_user_pt
		/// other than -1 shows the raid popup with the next reward; otherwise Finish runs and false
		/// is returned.
		/// </summary>
		private bool CreateRaidResultPoint()
		{

			if( this._response.point_bonuses != null && this._response.point_bonuses.Length > 0 )
			{
                StartCoroutine(CreateEventBonuses(this._response.point_bonuses));
				m_step = RESULT_STEP.STEP_IDLE;
				return true;
			}
				
			if( this._response.event_point.before_user_pt != -1)
			{
				goRaidBonusPoint.SetActive(true);					// 独自ポップアップ
				
				// Adds the next-reward icon at depth 110. When there is no next bonus, the icon is
				// left without data and the no-bonus label is shown instead.
				RaidBonusItemIconView model = NGUITools.AddChild( goRaidBonusIconContainer , pfRaidBonusIconView ).GetComponent<RaidBonusItemIconView>();
				model.depth = 110;
				model.makePixelPerfect = true;
				if( this._response.next_bonus != null && this._response.next_bonus.Length > 0 )
				model.UpdateView( this._response.next_bonus[0] );
				else
				lbNoBonus.gameObject.SetActive(true);
				
				StartCoroutine(JumpRaidNumber());
				m_step = RESULT_STEP.STEP_END_WAIT;
				return true;
			}
			Finish();
			return false;
		}

		


		/// <summary>
		/// Shows one dialog per milestone reward, opening each only after the previous one closes.
		/// </summary>
		private IEnumerator CreateEventBonuses( PointBonus[] pointBonuses )
		{
			int count = pointBonuses.Length;
	
			// ダイアログを開いて閉じるまで待ってから次に進むという処理を繰り返す
			for( int i = 0; i < count; ++i)
			{

	
				yield return StartCoroutine( this.CreateEventBonusDialog( pointBonuses[i] ) );
			}
			
			// 獲得済み報酬のクリア

			this._response.point_bonuses = null;
			
			// Because point_bonuses was cleared above, CreateRaidResultPoint takes its second
			// branch instead of returning here.
			this.m_step = RESULT_STEP.STEP_RAID_RESULT_OPEN;
			
			yield return null;
		}


		private IEnumerator CreateEventBonusDialog( PointBonus pointBonus )
		{

// The title joins the point name and the milestone point, and the message joins the reward name
// and count. The close callback destroys the dialog and releases the wait loop; the final yield
// adds one frame before the next dialog.
bool closed = false;
						string title = string.Format("{0}{1}達成!", this._response.event_point.pt_name, pointBonus.point);							// ポップアップタイトル
						string msg = string.Format( "{0}x{1}\n獲得しました", pointBonus.name , pointBonus.count );							// ポップアップ文章
						
						var obj = Instantiate( uiDialogRaidBonus ) as UIDialogScript;  // UI生成

						obj.OpenEventPointBoxDialog( title , msg , pointBonus , () => {
						Destroy( obj.gameObject );

							closed = true;
						} );


					// 閉じるまで待機
					while( closed == false )
					{
						yield return null;
					}
			


			yield return null;
		}

			
		/// <summary>
		/// Fills the raid popup labels, then animates the total from before_user_pt toward
		/// after_user_pt at 50 points per second of frame time, so a gain of 200 takes about four
		/// seconds. A tap stops it early. The exact after value is written afterwards and the next
		/// button is shown.
		/// </summary>
		private IEnumerator JumpRaidNumber()
		{
			//UIのアクセス演出部
			UILabel lbRaidPoint = this.goRaidBonusPoint.transform.Find("LabelRaidPoint").GetComponent<UILabel>();
			UILabel lbRaidPointTitle = this.goRaidBonusPoint.transform.Find("LabelRaidPointTitle").GetComponent<UILabel>();
			UILabel lbRaidTotalPoint = this.goRaidBonusPoint.transform.Find("LabelRaidTotalPoint").GetComponent<UILabel>();
			UILabel lbRaidNextItemInfo = this.goRaidBonusPoint.transform.Find("lbRaidNextItemInfo").GetComponent<UILabel>();
			UILabel lbRaidNextPoint = this.goRaidBonusPoint.transform.Find("lbRaidNextPoint").GetComponent<UILabel>();
			UILabel lbRaidTotalPointTitle = this.goRaidBonusPoint.transform.Find("lbRaidTotalPointTitle").GetComponent<UILabel>();
			UILabel lbNextRaidPointTitle = this.goRaidBonusPoint.transform.Find("lbRaidPointTitle").GetComponent<UILabel>();
			
			lbRaidTotalPointTitle.text = string.Format("{0}",_response.event_point.pt_name);
			lbNextRaidPointTitle.text = string.Format("次の{0}報酬",_response.event_point.pt_name);
			
			//ポイントのカウントアップ演出
			int user_delta = this._response.event_point.after_user_pt - this._response.event_point.before_user_pt;  // 演出するポイントの差分
			float user_result = this._response.event_point.before_user_pt;
			string pointName = this._response.event_point.pt_name;
			
			
			if( _response.next_bonus != null && _response.next_bonus.Length > 0 ) {
				lbRaidNextItemInfo.text = string.Format( "{0}x{1}", _response.next_bonus[0].name , _response.next_bonus[0].count );
				// Points left to the next reward are its threshold minus the new total; 1000 - 850
				// shows 150.
				lbRaidNextPoint.text = string.Format( "あと{0}pt", _response.next_bonus[0].point - _response.event_point.after_user_pt );
			}
			lbRaidPointTitle.text = string.Format("獲得{0}",pointName);
			lbRaidPoint.text = string.Format("{0}",user_delta);
			lbRaidTotalPoint.text = _response.event_point.before_user_pt.ToString();

			while(user_result < _response.event_point.after_user_pt){
				if( Input.GetMouseButtonDown( 0 ) ){                                            // 画面タップで終了
						break;
				}
				
				lbRaidTotalPoint.text = string.Format("{0:F0}",user_result);
				
				user_result += 50f * Time.deltaTime;
				
				yield return 1;                                                                                 // 1フレーム待機
			}

			lbRaidTotalPoint.text = _response.event_point.after_user_pt.ToString();
			
			
			this.StartNextButton();
		}

		
		/// <summary>
		/// Builds one window per force and gives it each unit and its pilot with before and after
		/// experience. Returns false when there are no forces, so Initialize falls back to the
		/// bonus or drop panels.
		/// </summary>
		private bool CreateGetExpUnitPilot()
		{
			int forceCount = this._response.forces.Length;						// 部隊数分ループを回す
			if( forceCount > 0 ){												
				// Start index into m_force_window_ofsy by force count: one force uses offset 5,
				// two use 3 and 4, three use 0, 1 and 2. Only counts of one to three have an
				// entry.
				int[] levelUpPosList = new int[]{ 5 , 3 , 0  };						// 部隊ウィンドウ配置位置の開始インデックス
				
				this.m_force = new UIResultForceWindow[ forceCount ];				// 部隊数分部隊展開用インターフェイスの配列を生成
				for( int i = 0 ; i < forceCount ; ++i ){  // 部隊数分ループを回す
					UIResultForceWindow forceWindow = (UIResultForceWindow)GameObject.Instantiate(this.prefab_fource_window);
						forceWindow.Initialize( ( i + 1 ) , this.m_force_window_ofsy[ levelUpPosList[ forceCount-1 ]+i ] , this._response.exp );
					this.m_force[i] = forceWindow;
					int unitPos = 1;
					int leaderForceIdNumb = -1;
					// 部隊内のユニット、パイロット、経験値データを展開
					for( int j = 0; j < this._response.forces[i].units.Length; ++j)
					{
						Unit unit = this._response.forces[i].units[j];

						// The first unit whose id matches leader_unit gets slot 0, and the others
						// get 1, 2 and so on in order; units [7, 3, 9] with leader 3 get slots 1,
						// 0, 2. leaderForceIdNumb only serves as a found flag, so a repeated
						// leader id gets a normal slot.
						int unitPosition = (leaderForceIdNumb >= 0 || this._response.forces[i].leader_unit != unit.unit_id ) ? unitPos++ : 0;

						if( unitPosition == 0 ){
							leaderForceIdNumb = i;
						}
						
	
						// Every entry raises the pending count, and its load callback lowers it
						// and shows the next button when none remain.
						this.assetDownloadCount++;
						forceWindow.AddUnit( ()=>{ assetDownloadCount--; if( assetDownloadCount == 0 ) StartNextButton(); },
							unitPosition , 
							unit.unit_id , 
							unit.level , 
							unit.max_level , 
							unit.level_up_number,
							unit.before_exp , 
							unit.after_exp ); 
						PilotBase pilot = unit.pilot;
						
						// Pilots with a unit_id of 0 or less are skipped and add nothing to the
						// count.
						if( pilot != null && pilot.unit_id > 0 )
						{


							this.assetDownloadCount++;
						forceWindow.AddPilot( ()=>{ assetDownloadCount--; if( assetDownloadCount == 0 ) StartNextButton(); },
							unitPosition , 
							pilot.unit_id , 
							pilot.level , 
							pilot.max_level, 
							pilot.level_up_number,
							pilot.before_exp , 
							pilot.after_exp ); 
						}
					}
				}
				
				// Update polls the windows in this step until every one reports its experience
				// animation done.
				this.m_step = RESULT_STEP.STEP_GET_EXP;
				
				return true;
			}
			
			return false;
		}
		
		
		/// <summary>
		/// Always shows something and returns true. With drops, the drop zone is parented here and
		/// the step parks at STEP_IDLE, which stops Update from calling this again each frame,
		/// until a 0.5 s wait opens the boxes. Without drops, an empty panel goes under the
		/// ResultRoot object, and the next button leads to STEP_RELEASE_STAGE_OPEN.
		/// </summary>
		protected bool CreateGetItem()
		{

			if( this._response.drops!=null && this._response.drops.Length > 0 )
			{
				this.m_item = (UIResultItem)GameObject.Instantiate(this.prefab_item);						// 落下アイテム回収ゾーンインスタンス化
				m_item.transform.parent = this.gameObject.transform;
				m_item.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				this.m_item.Initialize( this._response.drops );
				
				m_step = RESULT_STEP.STEP_IDLE;
				StartCoroutine( WaitNextStatus( 0.5f , RESULT_STEP.STEP_ITEM_BOX_OPEN ) );
				
			}
			else
			{
				this.m_empty = (UIResultEmpty)GameObject.Instantiate(this.prefab_empty);						// 回収アイテムなし
				this.m_empty.transform.parent = GameObject.Find("ResultRoot").transform;
				this.m_empty.transform.localPosition = Vector3.zero;
				this.m_empty.transform.localScale = Vector3.one;
				
				this.StartNextButton();
				
				m_step = RESULT_STEP.STEP_RELEASE_STAGE_OPEN;
			}
			
			return true;
		
		}
	
	
		/// <summary>
		/// Joins all information lines with newlines into the ReleaseStage label, so [a, b] becomes
		/// a, newline, b. It activates the next button itself, and OnClick leaves the button
		/// visible for this step.
		/// </summary>
		private bool CreateReleaseStage()
		{
			// ステージ解放の通知
			if(this._response.information!=null && this._response.information.Length > 0)
			{
				GameObject releaseStage = transform.Find("ReleaseStage").gameObject;
				releaseStage.SetActive(true);
				
				string message = this._response.information[0];
				for(int i=1;i<this._response.information.Length;++i){
					message += "\n" + this._response.information[i];
				}
				releaseStage.GetComponentInChildren<UILabel>().text = message;
				
				m_step = RESULT_STEP.STEP_RELEASE_STAGE_WAIT;
				
				next_button.gameObject.SetActive(true);
				
				return true;	
			}
			
			return false;
		}
		
		
	
	
		/// <summary>
		/// Leaves result mode and switches the chronicle state; being virtual, it can be
		/// overridden.
		/// </summary>
		protected virtual void Finish()
		{
			this.up_bar.GetComponentInParent<UpperBarJSON>().IsResult (false);
			ChronicleManager.ChangeState( ChronicleManager.STATE.STATE_006, false );

		}	
		
		
		protected void StartNextButton()
		{
			next_button.gameObject.SetActive(true);
		}
	
	
		/// <summary>
		/// Handles the next button for the steps that wait on a click; in any other step, a click
		/// only hides the button.
		/// </summary>
		public void OnClick()
		{
			
			
		
		
			switch(this.m_step)
			{
			
			case RESULT_STEP.STEP_EXP_WAIT:
				m_step = RESULT_STEP.STEP_IDLE;

				// Closes and releases every force window before the next panel.
				for( int i=0; i<m_force.Length; i++ ){
					m_force[i].Close();
					m_force[i] = null;
				}
		
				//経験値分のボーナスを付与する
				if (TitleSceneScript.mRaidType == 1)
				{
				// Raid missions add the XP popup before the first-clear bonus.
				StartCoroutine( WaitNextStatus( 0.4f , RESULT_STEP.STEP_RAID_EXP_BONUS_OPEN ) );
				}
				else
				{
				StartCoroutine( WaitNextStatus( 0.4f , RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN ) );
				}
				
				break;
				
			case RESULT_STEP.STEP_RAID_EXP_BONUS_WAIT:
				this.FinishExpBounus();
				StartCoroutine( WaitNextStatus( 0.4f , RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN ) );
				break;
				
			case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT:
				if(this._response.user.level_up_number>0)	// レベルアップのエフェクトあるよ
				{
					// With a level-up, the clear bonus closes only after the assignment effect
					// raises OnFinishedEvent. The screen takes the points from the up-bar.
					this.up_bar.GetComponentInParent<UpperBarJSON>().paramPoint = this._response.user.param_point;
					GameObject assignment = (GameObject)GameObject.Instantiate( this.prefab_assignment );
					AssignmentScript script = assignment.GetComponent<AssignmentScript>();
					script.OnFinishedEvent += FinishClearBounus;							
				}
				else
				{
					FinishClearBounus();
				}
					
				break;
			// Leaving the drop or empty panel. After the stage-release notice, or at once when
			// there is none, the next step is the raid result for raid missions, else the
			// completion bonus when there is one, else event points. FinishReleaseStage makes the
			// same choice.
			case RESULT_STEP.STEP_RELEASE_STAGE_OPEN:
				if(this.m_item!=null)
				{
					this.m_item.Close();
					this.m_item = null;
				}
				
				if(this.m_empty!=null)
				{
					this.m_empty.Close();
					this.m_empty = null;
				}

				// ステージ解放の通知
				if(false==this.CreateReleaseStage())
				{
					if (TitleSceneScript.mRaidType == 1)
					{
						this.m_step = RESULT_STEP.STEP_RAID_RESULT_OPEN;
					}
					else if (this._response.complete_bonuses.Length > 0)
					{
						// complete drop bonus
						Debug.Log ("Setting m_step to complete bonus open");
						this.m_step = RESULT_STEP.STEP_COMPLETE_BONUS_OPEN;
					}
					else
					{
						Debug.Log("Setting m_step to step event open");
						this.m_step = RESULT_STEP.STEP_EVENT_POINT_OPEN;
					}

				}
				break;
											
			case RESULT_STEP.STEP_COMPLETE_BONUS_WAIT:
				this.FinishDropCompletionBonus();
				break;
			case RESULT_STEP.STEP_RELEASE_STAGE_WAIT:
				this.FinishReleaseStage();
				break;
			// Same handling as in Update, so a click in this step opens the event points straight
			// away.
			case RESULT_STEP.STEP_EVENT_POINT_OPEN:
					if (this.CreateEventPoint()==false)
				{
					m_step = RESULT_STEP.STEP_END_WAIT;					
				}				
				break;
				
			// The next button is visible here only after the point count has ended.
			case RESULT_STEP.STEP_END_WAIT:

				Finish();					// 画面ボタンがタッチされたら、次の画面に
				break;
			}
			// Every click hides the next button, except when CreateReleaseStage showed it during
			// this same click.
			if(this.m_step != RESULT_STEP.STEP_RELEASE_STAGE_WAIT)
				this.next_button.gameObject.SetActive(false);
			

		}
	
	
		// 待機
		private IEnumerator WaitNextStatus( float time , RESULT_STEP next_step )
		{
			// Sets next_step after the delay. The 0.2 s destroys in the Finish methods complete
			// before the 0.4 s waits end. A target of STEP_IDLE ends the screen through Finish.
			yield return new WaitForSeconds( time );
		
			this.m_step = next_step;
			
			switch(this.m_step){
			
			case RESULT_STEP.STEP_IDLE:
				Finish();
				break;
			}
		}
	
	
		// 経験値ボーナス表示を閉じる
		private void FinishExpBounus()
		{
			// Undoes the changes CreateGetUserExpBonus made (sprite on, font size 20, empty
			// labels) and hides the popup, so CreateEventPoint later finds it in its normal form.
			GameObject eventPoint = this.transform.Find("EventPoint").gameObject;
			var panel = eventPoint.transform.Find("Panel").gameObject;
			var sprite = panel.transform.Find("Sprite").gameObject;
			var labelTitle = eventPoint.transform.Find("LabelTitle").GetComponent<UILabel>();
			var labelEventPoint = eventPoint.transform.Find("LabelEventPoint").GetComponent<UILabel>();
	
			sprite.SetActive(true);
			labelTitle.text = string.Empty;
	
			labelEventPoint.fontSize = 20;
			labelEventPoint.text = string.Empty;
			
			eventPoint.SetActive(false);
		}
	
	
		// 初回クリアボーナス表示を閉じる
		private void FinishClearBounus()
		{
			// Called directly from OnClick, or from the assignment effect's OnFinishedEvent when
			// the user levelled up.
			GameObject firstClearBonus = this.transform.Find("FirstClrBonus").gameObject;
			 // Plays the closing tween and sound, then removes the panel after 0.2 s.
			 firstClearBonus.GetComponent<UIPlaySoundWithTween>().Start(0.0f,false);
			GameObject.Destroy( firstClearBonus, 0.2f );
			
			StartCoroutine( WaitNextStatus( 0.4f , RESULT_STEP.STEP_ITEM_OPEN ) );
			
			this.up_bar.GetComponentInParent<UpperBarJSON>().IsResult (true);


			
		}
	
	
		// ステージ解放表示を閉じる
		private void FinishReleaseStage()
		{
			GameObject releaseStage = transform.Find("ReleaseStage").gameObject;
			GameObject.Destroy( releaseStage , 0.2f );
			
			// Same choice as in OnClick for STEP_RELEASE_STAGE_OPEN, made after the notice closes.
			RESULT_STEP nextStep = (TitleSceneScript.mRaidType == 1) ? RESULT_STEP.STEP_RAID_RESULT_OPEN
				: (this._response.complete_bonuses.Length > 0 ? RESULT_STEP.STEP_COMPLETE_BONUS_OPEN : RESULT_STEP.STEP_EVENT_POINT_OPEN);
			StartCoroutine( WaitNextStatus( 0.4f , nextStep ) );
		}
		
		/// <summary>
		/// Closes the completion bonus panel the same way as the first-clear panel, then moves on
		/// to event points.
		/// </summary>
		private void FinishDropCompletionBonus() {
			GameObject dropCompleteBonus = this.transform.Find("CompleteDropsBonus").gameObject;
			dropCompleteBonus.GetComponent<UIPlaySoundWithTween>().Start(0.0f,false);
			GameObject.Destroy(dropCompleteBonus, 0.2f );
			StartCoroutine( WaitNextStatus( 0.4f , RESULT_STEP.STEP_EVENT_POINT_OPEN ) );
		}
	
		/// <summary>
		/// Adds one container per bonus to the grid. Scale is multiplied by sizeModifier and width
		/// divided by it, so the on-screen width stays the same: a modifier of 0.5 on width 200
		/// gives 400, which shows as 200. Empty input logs a warning and returns false; the shown
		/// callers pass only non-empty arrays.
		/// </summary>
		private bool CreateBonusContainers( FirstBonus[] bonusData , UIGrid parentGrid , float sizeModifier )
		{
			Debug.Log("CreateBonusContainers starts.");
			
			if( bonusData.Length < 1 )
			{
				Debug.LogWarning("UIResultScript's CreateBonusContainers was called, but no BonusData was provided.");
				return false;
			}
			
			for( int i = 0; i < bonusData.Length; i++ ){
				FirstBonus nextBonusData = bonusData[i];
				
				UIBonusInfoContainer instance = (UIBonusInfoContainer)GameObject.Instantiate(this.prefab_bonusInfo);
				
				instance.gameObject.layer = parentGrid.gameObject.layer;
				instance.transform.parent = parentGrid.transform;
				instance.transform.localScale = Vector3.one * sizeModifier;
				instance.transform.localPosition = Vector3.zero;
				instance.GetComponent<UIBonusInfoContainer>().Initialize( nextBonusData );
				
				UIWidget instanceWidget = instance.GetComponent<UIWidget>();
				instanceWidget.width = Mathf.RoundToInt( instanceWidget.width * (1/sizeModifier) );
			}
			
			return true;
		}
		
		/// <summary>
		/// Same as the FirstBonus overload, for completion bonuses.
		/// </summary>
		private bool CreateBonusContainers( CompleteBonus[] bonusData , UIGrid parentGrid , float sizeModifier )
		{
			Debug.Log("CreateBonusContainers starts.");
			if( bonusData.Length < 1 ) {
				Debug.LogWarning("UIResultScript's CreateBonusContainers was called, but no BonusData was provided.");
				return false;
			}
			
			for( int i = 0; i < bonusData.Length; i++ ){
				CompleteBonus nextBonusData = bonusData[i];
				
				UIBonusInfoContainer instance = (UIBonusInfoContainer)GameObject.Instantiate(this.prefab_bonusInfo);
				
				instance.gameObject.layer = parentGrid.gameObject.layer;
				instance.transform.parent = parentGrid.transform;
				instance.transform.localScale = Vector3.one * sizeModifier;
				instance.transform.localPosition = Vector3.zero;
				instance.GetComponent<UIBonusInfoContainer>().Initialize( nextBonusData );
				
				UIWidget instanceWidget = instance.GetComponent<UIWidget>();
				instanceWidget.width = Mathf.RoundToInt( instanceWidget.width * (1/sizeModifier) );
			}
			
			return true;
		}
      
		void OnEnable(){
		}	
	
		/// <summary>
		/// Hides the background, flags units data for a refresh, finds or creates the upper bar,
		/// loads the result text and queues its parsing for the next Update.
		/// </summary>
		protected override void OnStateEnter( ChronicleManager.STATE state_ )
		{
			base.OnStateEnter(state_);
			ChronicleManager.SetBackgroundVidsible( false );
			DockResponseManager.needToGetUnitsData = true;
			// An existing Teltarel object is reused; otherwise the UpbarRoot prefab is
			// instantiated and its Teltarel child is used.
			this.up_bar = GameObject.Find("Teltarel");
			if (this.up_bar == null)
			{
				this.up_bar = Instantiate(Resources.Load("Prefabs/Mission/UpbarRoot")) as GameObject;
				this.up_bar = this.up_bar.transform.Find("Teltarel").gameObject;
			}
			this.up_bar.transform.GetComponentInParent<UpperBarJSON>().m_prevBackCB = ()=>{
				Destroy(m_rootObject);
			};
							
			bindata = Resources.Load(url) as TextAsset;
			
			// Parsing is deferred to Update. If the resource failed to load, nothing is parsed and
			// m_step keeps its value.
			m_action = ()=>{
					
					if(bindata!=null)
					{
						Parse(bindata.text);
					}
					
					m_action = null;
					
				};
		}
		
		protected override void OnStateExit( ChronicleManager.STATE state_ )
		{
			base.OnStateExit(state_);
			// Restores the background hidden on entry.
			ChronicleManager.SetBackgroundVidsible( true );
		}
		
	
		// Update is called once per frame
		void Update () {

			// Runs the queued parse once before the step switch.
			if(m_action != null) m_action();
			
			
			switch(this.m_step){
			case RESULT_STEP.STEP_ERROR_MESSAGE:
				if(this.m_error_message_anser == 1){
					this.m_error_message_anser = 0;
					up_bar.GetComponentInParent<UpperBarJSON>().ToHome ();
					Destroy(this.gameObject);
				}
				break;
				
			case RESULT_STEP.STEP_GET_EXP:
			
					for( int i=0; i<m_force.Length; i++ ){					// 誰か１人でも、パイロットの経験値演出が終わってなかったら、何もしない
						if( m_force[i].IsGetExpFinish() == false ){
							// The return leaves Update entirely for this frame.
							return;
						}
					}
				
				// Relies on enum order: STEP_GET_EXP + 1 is STEP_EXP_WAIT, where a click closes
				// the windows.
				this.m_step++;
				
				break;
				
			case RESULT_STEP.STEP_EXP_WAIT:
				break;
				
			case RESULT_STEP.STEP_RAID_EXP_BONUS_OPEN:
				// CreateGetUserExpBonus always returns true, so the step it sets is the one that
				// holds.
				if(this.CreateGetUserExpBonus()==false)
				{
					this.m_step = RESULT_STEP.STEP_RAID_RESULT_WAIT;
				}
				break;
				
			case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN:				// 全部隊の経験値演出が終わった
				// On false, the screen goes straight to the item step.
				if(this.CreateGetFirstClearBonus()==false)
				{
					this.m_step = RESULT_STEP.STEP_ITEM_OPEN;
				}
				break;
				
			case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT:
				break;
				
			case RESULT_STEP.STEP_COMPLETE_BONUS_OPEN:
				Debug.Log("STEP COMPLETE BONUS OPEN is active.");
				if (this.CreateDropCompletionBonus()==false)
				{
					this.m_step = RESULT_STEP.STEP_EVENT_POINT_OPEN;				
				}
				break;
				
			case RESULT_STEP.STEP_COMPLETE_BONUS_WAIT:
				break;
				
			case RESULT_STEP.STEP_EVENT_POINT_OPEN:
				if(this.CreateEventPoint()==false)
				{
					this.m_step = RESULT_STEP.STEP_END_WAIT;
				}
				break;	
				
			case RESULT_STEP.STEP_EVENT_POINT_WAIT:
				break;
				

			// Runs twice when milestone rewards exist: once to start the dialogs, and again after
			// CreateEventBonuses sets this step back.
			case RESULT_STEP.STEP_RAID_RESULT_OPEN:
				if(this.CreateRaidResultPoint()==false)
				{
					this.m_step = RESULT_STEP.STEP_END_WAIT;
				}
				break;	
				
			case RESULT_STEP.STEP_RAID_RESULT_WAIT:
				break;				
				
			case RESULT_STEP.STEP_ITEM_OPEN: 					// 全員の演出が終わって、一人になった
				
				this.CreateGetItem();
				break;
				
			case RESULT_STEP.STEP_ITEM_BOX_OPEN:				// 宝箱を開く演出
				// When OpenBox returns true and IsFinishRead is true, the drops end and the next
				// click is enabled. When OpenBox returns false, the step waits on the item detail
				// view and then tries opening boxes again.
				if(m_item.OpenBox()==true)
				{
					if(m_item.IsFinishRead())
					{
						this.StartNextButton();
						this.m_step = RESULT_STEP.STEP_RELEASE_STAGE_OPEN;
					}
				}
				else													// 宝箱がなかった
				{
					this.m_step = RESULT_STEP.STEP_DETAIL_WAIT;
				}
				break;
				
			case RESULT_STEP.STEP_DETAIL_WAIT:  // アイテム回収ゾーンで、誰かがアイテム詳細を閲覧終了した
				if(m_item.IsFinishDetail())
				{
					this.m_step = RESULT_STEP.STEP_ITEM_BOX_OPEN;
				}
				break;
				
			case RESULT_STEP.STEP_RELEASE_STAGE_WAIT:			// ステージ解放に引っかかるの待ち
				break;
				
			case RESULT_STEP.STEP_END_WAIT:						// 最終更新待ち
				break;
				
			}
		}
	}
}
