/*
 * Requests the mission title list from the server when the component wakes, parses the JSON reply
 * into a StageSelectResponse and passes the user data to the upper bar. Awake finds or creates the
 * UpperBarJSON, picks title_id from a pending exec_symbolic string or an event title string,
 * chooses the stub or live endpoint, attaches success and failure handlers, then starts the
 * request coroutine. The success handler fills m_response and the per-mission stage counts and
 * sets isEnd. The failure handler shows an error and sets is_error instead. Because the request
 * runs in a coroutine, m_response stays unset until a handler has run.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;
using System.Globalization;
using System.Collections.Generic;

public class TitleSelectJSON : MonoBehaviour {

	/// <summary>
	/// Holds one parsed reply. timestamp starts as the local clock at construction and is replaced
	/// only when the reply carries a "timestamp" key.
	/// </summary>
	[System.Serializable]
	public class StageSelectResponse {
		/// <summary>
		/// 検算用
		/// </summary>
		public string nonce;
		/// <summary>
		/// ミッションID
		/// </summary>
		public int title_id;
		/// <summary>
		/// エラー
		/// </summary>
		public Error error;
		/// <summary>
		/// ユーザー情報
		/// </summary>
		public Evmelio.Api.Common.GameUser user_info;
		/// <summary>
		/// キャンペーン情報
		/// </summary>
		public CampainInfo campain_info;
		/// <summary>
		/// ミッション情報
		/// </summary>
		public MissionInfo[] mission_info;
		/// <summary>
		/// Read with a direct bool cast, so the reply must contain this key as a JSON boolean or
		/// parsing throws.
		/// </summary>
		public bool executing_mission;
		/// <summary>
		/// Entries are taken with "as string", so any non-string entry in the JSON list ends up as
		/// null here.
		/// </summary>
		public string[] information;
		/// <summary>
		/// サーバー時刻（これだけ別に返ってくる）
		/// </summary>
		public DateTime timestamp = DateTime.Now;
	}
	/// <summary>
	/// The success handler treats a reply as failed only when error_code is nonzero and
	/// error_message is non-empty at the same time.
	/// </summary>
	[System.Serializable]
	public class Error {
		public int error_code;
		public string error_message;
	}
	[System.Serializable]
	public class CampainInfo {
		public string banner;
		public string link;
	}
	[System.Serializable]
	public class MissionInfo {
		public int title_id;
		public string symbol;
		public string name;
		public string title_bg;
		public string title_logo;
		public int recent_stage_id;
		public string event_prefix;
		/// <summary>
		/// For raid types (is_raid &gt; 0) the runtime array is StageRaidInfo[], so storing a plain
		/// StageInfo into it would throw ArrayTypeMismatchException. Both branches fill it with
		/// StageRaidInfo objects.
		/// </summary>
		public Evmelio.ApiData.StageInfo[] stage_info;
		//	0 === ノーマル
		//	1 === レイド
		//	2 === セル補充
		//	3 === トレード
		//	4 === ボンバーマンレイド
		public int is_raid;
		/// <summary>
		/// Stays null when the mission has no "ranking" key.
		/// </summary>
		public Evmelio.ApiData.Ranking ranking;
		/// <summary>
		/// Stays null when the mission has no "next_bonus" key.
		/// </summary>
		public Evmelio.ApiData.BonusDropItemData[] next_bonus;
		public string pt_name;
	}

	[System.Serializable]
	public  class ItemCollections {
		public int type;
		public int drop_id;
		public int is_open;
	}

	//リクエスト先URL
	private readonly string default_ulr = "1";
	//
	public StageSelectResponse m_response;
	/// <summary>
	/// Set in Awake and used by both request handlers. It is either the UpperBarJSON above an
	/// existing "Teltarel" object or one on a freshly instantiated UpbarRoot prefab.
	/// </summary>
	protected UpperBarJSON upberjson;
	//
	public int mission_info_list_Count;
	/// <summary>
	/// Index i holds the stage count of mission i, in the same order as m_response.mission_info.
	/// </summary>
	public int[] stage_info_list_Count;
	//
	protected bool isEnd = false;
	public bool is_error = false;

	/// <summary>
	/// Awake overwrites this only when one of its two sources is present. Otherwise the value set
	/// beforehand is kept.
	/// </summary>
	public int title_id;
	//stub=有効 api=無効
	private string stub_server = "/api/stub/mission/title/index/";
	private string api_server = "/api/mission/title/index/";

	virtual protected void Awake () {
		// GameObject.Find returns null when no active object has that name, and the negation turns
		// that into the create branch.
		if (!GameObject.Find("Teltarel")) {
			GameObject obj_upberroot = Instantiate(Resources.Load("Prefabs/Mission/UpbarRoot") as GameObject);
			upberjson = obj_upberroot.GetComponent<UpperBarJSON>();
		} else {
			upberjson = GameObject.Find ("Teltarel").GetComponentInParent<UpperBarJSON> ();		
		}

		// タイトル詳細に戻った
		upberjson.GetComponentInParent<UpperBarJSON>().SetBackToHome(new Action(()=> {
			Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
		}));

		upberjson.PlayTitleBGM ();

		// exec_symbolic takes priority over the event title, and "none" counts as absent. The
		// string must be a JSON object with a "title_id" key, or the generic dictionary indexer
		// throws KeyNotFoundException.
		if (!string.IsNullOrEmpty(FenvaTo.GameConfig.exec_symbolic) && FenvaTo.GameConfig.exec_symbolic != "none") {
			Dictionary<string, object> dict_action = Json.Deserialize(FenvaTo.GameConfig.exec_symbolic) as Dictionary<string, object>;
			title_id = Convert.ToInt32(dict_action["title_id"]);
		} else if (!string.IsNullOrEmpty(BattleTransitionManager._event_title) && BattleTransitionManager._event_title != null)
		{			

			// MissionTitle 以降の文字列の取出し
			const string prefix = "unity:MissionTitle";
			int p = prefix.Length;
			// Cuts off the first prefix.Length (18) characters without checking that the text
			// really starts with the prefix. For example, "unity:MissionTitle{\"title_id\":5}"
			// leaves {"title_id":5}, which gives title_id 5. A string shorter than 18 characters
			// makes Substring throw.
			string stt = BattleTransitionManager._event_title.Substring(p, BattleTransitionManager._event_title.Length - p);

			if (!string.IsNullOrEmpty(stt) && stt != null)
			{
				var dict =  Json.Deserialize(stt) as IDictionary;
				// Through the non-generic IDictionary a missing key yields null, and
				// Convert.ToInt32(null) returns 0.
				title_id = Convert.ToInt32(dict["title_id"]);
			}
			// Clears the event title so it drives only this one load.
			BattleTransitionManager._event_title = string.Empty;

		}

		Debug.Log("title id is" + title_id);

		//stub切り替え.
		FenvaTo.ServerRequest.ServerRequestJson json_req;
		// Requires an "_AppMain" object with a StubFlgScript. Its isStub flag decides which
		// endpoint path is appended to ServerDomain.
		if (GameObject.Find ("_AppMain").GetComponent<StubFlgScript>().isStub) {
			json_req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest (FenvaTo.GameConfig.ServerDomain + stub_server, FenvaTo.ServerRequest.ResponseType.Text);
		} else {
			json_req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest (FenvaTo.GameConfig.ServerDomain + api_server, FenvaTo.ServerRequest.ResponseType.Text);
		}

		//レスポンスを解析するメソッドを追加.
		json_req.SuccessRequestEvent += delegate(FenvaTo.ServerRequest.ServerRequestJson req, IDictionary jsonDict) {
			m_response = new StageSelectResponse ();

			m_response.title_id = title_id;
			m_response.nonce = jsonDict["nonce"] as string;
			//サーバー時刻.
			if (jsonDict.Contains("timestamp")){
				// Expects exactly 14 digits in year-month-day-hour-minute-second order, parsed
				// culture-invariantly. Any other shape throws FormatException.
				m_response.timestamp = System.DateTime.ParseExact(jsonDict["timestamp"].ToString(), "yyyyMMddHHmmss" , DateTimeFormatInfo.InvariantInfo);
			}

			//エラー処理.
			m_response.error = new Error ();
			IDictionary dict_error = jsonDict["error"] as IDictionary;
			// MiniJSON hands integers back as boxed long values, so each one is unboxed to long
			// and then narrowed to int. A direct (int) cast would throw InvalidCastException.
			m_response.error.error_code = (int)(long)dict_error["error_code"];
			m_response.error.error_message = (string)dict_error["error_message"];
			// On an error reply m_response keeps only nonce, timestamp and error, with user_info
			// and mission_info null. isEnd is still set, so readers must check error before using
			// the rest.
			if (m_response.error.error_code != 0 && m_response.error.error_message != string.Empty) {
				upberjson.CloseLoading();
				isEnd = true;
				return;
			}
			//ユーザ情報.
			m_response.user_info = new Evmelio.Api.Common.GameUser ();
			IDictionary dict_user = jsonDict["user"] as IDictionary;
			m_response.user_info.name = (string)dict_user["name"];
			m_response.user_info.level = (int)(long)dict_user["level"];
			m_response.user_info.energy = (int)(long)dict_user["energy"];
			m_response.user_info.energy_max = (int)(long)dict_user["energy_max"];
			m_response.user_info.attack_energy = (int)(long)dict_user["attack_energy"];
			m_response.user_info.attack_energy_max = (int)(long)dict_user["attack_energy_max"];
			m_response.user_info.defense_energy = (int)(long)dict_user["defense_energy"];
			m_response.user_info.defense_energy_max = (int)(long)dict_user["defense_energy_max"];
			
			m_response.user_info.exp = (int)(long)dict_user["exp"];
			m_response.user_info.next_level_exp = (int)(long)dict_user["next_level_exp"];
			m_response.user_info.friend = (int)(long)dict_user["friend"];
			m_response.user_info.friend_max = (int)(long)dict_user["friend_max"];
			
			m_response.user_info.yeen = (long)dict_user["yeen"];                 // イーン
			
			//行動力回復処理.
			m_response.user_info.bp_max = dict_user.Contains("bp_max") ? (int)(long)dict_user["bp_max"] : 0;
			m_response.user_info.bp_max_over = dict_user.Contains("bp_max_over") ? (int)(long)dict_user["bp_max_over"] : 0;
			//1回復時間.
			if(dict_user.Contains("bp_time_one"))
			{
				var bp_Time_one = dict_user["bp_time_one"] as Dictionary<string, object>;
				m_response.user_info.bpTimeOneDate = DateTime.ParseExact(
					bp_Time_one["date"].ToString(), 
					"yyyy-MM-dd HH:mm:ss", 
					CultureInfo.InvariantCulture.DateTimeFormat
				);
				
				// The time zone is set only when none is set yet. An unknown id falls back to
				// DEFAULT_TIMEZONEINFO. Only TimeZoneNotFoundException is caught, so other lookup
				// errors propagate.
				if(m_response.user_info.timeZoneInfo == null && bp_Time_one.ContainsKey("timezone")) 
				{
					// タイムゾーンも含まれていたので、セットする
					var timezone = bp_Time_one["timezone"].ToString();
					
					try {
						TimeZoneInfo info = TimeZoneInfo.FindSystemTimeZoneById(timezone);
						
						m_response.user_info.timeZoneInfo = info;

					} catch(TimeZoneNotFoundException) {
						Debug.Log ("(time zone not found)");
						m_response.user_info.timeZoneInfo = FenvaTo.GameConfig.DEFAULT_TIMEZONEINFO;
					} 
				}
			}
			
			//満タン時間.
			if(dict_user.Contains("bp_time_max"))
			{
				var bp_Time_max = dict_user["bp_time_max"] as Dictionary<string, object>;
				m_response.user_info.bpTimeMaxDate = DateTime.ParseExact(
					bp_Time_max["date"].ToString(), 
					"yyyy-MM-dd HH:mm:ss", 
					CultureInfo.InvariantCulture.DateTimeFormat
				);
			}
			//ミッション情報.
			IList missions = jsonDict["missions"] as IList;
			// "missions" must exist. Its count sizes both stage_info_list_Count and the
			// MissionInfo array.
			mission_info_list_Count = missions.Count;
			stage_info_list_Count = new int[missions.Count];
			MissionInfo[] missionInfo = new MissionInfo[mission_info_list_Count];
			for (int i = 0; i < missions.Count; i++) {
				IDictionary dict_mission = missions[i] as IDictionary;
				MissionInfo info = new MissionInfo ();
				info.symbol = (string)dict_mission["symbol"];
				info.title_id = (int)(long)dict_mission["title_id"];
				info.name = (string)dict_mission["name"];
				info.title_bg = (string)dict_mission["title_bg"];
				info.title_logo = (string)dict_mission["title_logo"];
				info.event_prefix = (string)dict_mission["event_prefix"];
				info.recent_stage_id = (int)(long)dict_mission["recent_stage_id"];

				//	0 === ノーマル
				//	1 === レイド
				//	2 === セル補充
				//	3 === トレード
				//	4 === ボンバーマンレイド
				info.is_raid = dict_mission.Contains("is_raid") ? (int)(long)dict_mission["is_raid"] : 0;
				info.pt_name = dict_mission.Contains("pt_name") ? (string)dict_mission["pt_name"] : string.Empty;

				// The static mRaidType is taken from the mission matching title_id, and only while
				// it is still 0. A nonzero value from an earlier load is therefore kept.
				if(title_id == info.title_id && TitleSceneScript.mRaidType == 0){
					TitleSceneScript.mRaidType = info.is_raid;
				}

				if (dict_mission.Contains ("ranking")) {
					Evmelio.ApiData.Ranking rank = new Evmelio.ApiData.Ranking ();
					IDictionary dic_rank = dict_mission ["ranking"] as IDictionary;

					rank.rank = (int)(long)dic_rank ["rank"];
					rank.point = dic_rank ["point"].ToString();
					info.ranking = rank;
				}

				if (dict_mission.Contains ("next_bonus")) {
					var callback = dict_mission ["next_bonus"] as IList;

					int _list_num = callback.Count;
					info.next_bonus = new Evmelio.ApiData.BonusDropItemData[_list_num];

					for(int j = 0; j < _list_num; j++){
					
					 	IDictionary callback_item = callback[j] as IDictionary;

						Evmelio.ApiData.BonusDropItemData n_bonus = new Evmelio.ApiData.BonusDropItemData();

						n_bonus.type = (int)(long)callback_item["type"];
						n_bonus.count = (int)(long)callback_item["count"];
						n_bonus.drop_id = (int)(long)callback_item["drop_id"];
						n_bonus.name = callback_item["name"].ToString();
						n_bonus.point = (int)(long)callback_item["point"];

						info.next_bonus[j] = n_bonus;
					}
				}


				//ステージ情報.
				IList stages = dict_mission["stages"] as IList;
				
				int _list = stages.Count;
				stage_info_list_Count[i] = _list;
				
				int stages_count = _list;
				// The array element type follows is_raid. With is_raid 0 it is StageInfo[], and
				// with 1 to 4 it is StageRaidInfo[].
				info.stage_info =  (info.is_raid > 0)?
					new Evmelio.ApiData.StageRaidInfo[stages_count]
					:new Evmelio.ApiData.StageInfo[stages_count];

				if(info.is_raid > 0){
					for (int j = 0; j < stages_count; j++) {
						IDictionary dict_stage = stages [j] as IDictionary;
						Evmelio.ApiData.StageRaidInfo stage = new Evmelio.ApiData.StageRaidInfo ();

						stage.stage_id = (int)(long)dict_stage ["stage_id"];
						stage.stage_name = dict_stage ["stage_name"].ToString();
						stage.mission_level = dict_stage ["mission_level"].ToString();
						stage.gain_exp = (int)(long)dict_stage ["gain_exp"];
						stage.use_energy = (int)(long)dict_stage ["use_energy"];
						stage.is_new = (int)(long)dict_stage ["is_new"];
						stage.field = (int)(long)dict_stage ["field"];

						// The indexer gives null both for a missing key and for a JSON null. In
						// that case drop1_acquired becomes -1 as a marker, and drop2 to drop4 keep
						// their defaults.
						if(dict_stage["drop1_acquired"] != null){
							stage.drop1_acquired = (int)(long)dict_stage ["drop1_acquired"];
							stage.drop2_acquired = (int)(long)dict_stage ["drop2_acquired"];
							stage.drop3_acquired = (int)(long)dict_stage ["drop3_acquired"];
							stage.drop4_acquired = (int)(long)dict_stage ["drop4_acquired"];
						} else {
							stage.drop1_acquired = -1;
						}

						stage.use_bp = (int)(long)dict_stage ["use_bp"];

						// raids is optional. When it is present, raid_name must be present too.
						// rest_sec and user_mission_raid_id default to 0.
						if(dict_stage.Contains("raids")){
							IList callback = dict_stage["raids"] as IList;
							int callback_num = callback.Count;

							stage.raids = new Evmelio.ApiData.RaidBoss[callback_num];

							stage.raid_name = dict_stage["raid_name"].ToString();

							for(int k = 0; k < callback_num; k++){
								Evmelio.ApiData.RaidBoss raid = new Evmelio.ApiData.RaidBoss();
								IDictionary callback_item = callback[k] as IDictionary;

								raid.raid_boss_id = (int)(long)callback_item["raid_boss_id"];
								raid.raid_level = (int)(long)callback_item["raid_level"];
								raid.hp = (int)(long)callback_item["hp"];
								raid.hp_max = (int)(long)callback_item["hp_max"];

								stage.raids[k] = raid;
							}

							stage.rest_sec = dict_stage.Contains("rest_sec") ? (int)(long)dict_stage ["rest_sec"] : 0;
							stage.user_mission_raid_id = dict_stage.Contains("user_mission_raid_id") ? (int)(long)dict_stage ["user_mission_raid_id"] : 0;

						}

						info.stage_info [j] = stage;

					}

					// The timer is reset and restarted once per raid mission, so after the loop it
					// measures time from the last raid mission parsed.
					TitleSceneScript.mTimer.Reset ();
					TitleSceneScript.mTimer.Start ();
				}else{
					for (int j = 0; j < stages.Count; j++) {
						IDictionary dict_stage = stages [j] as IDictionary;
						// Non-raid stages are also built as StageRaidInfo, but only the shared
						// fields are filled. use_bp and the raid fields keep their defaults.
						Evmelio.ApiData.StageRaidInfo stage = new Evmelio.ApiData.StageRaidInfo ();
						stage.stage_id = (int)(long)dict_stage ["stage_id"];
						stage.stage_name = dict_stage ["stage_name"].ToString();
						stage.mission_level = dict_stage ["mission_level"].ToString();
						stage.gain_exp = (int)(long)dict_stage ["gain_exp"];
						stage.use_energy = (int)(long)dict_stage ["use_energy"];
						stage.is_new = (int)(long)dict_stage ["is_new"];
						stage.field = (int)(long)dict_stage ["field"];

						if(dict_stage["drop1_acquired"] != null){
							stage.drop1_acquired = (int)(long)dict_stage ["drop1_acquired"];
							stage.drop2_acquired = (int)(long)dict_stage ["drop2_acquired"];
							stage.drop3_acquired = (int)(long)dict_stage ["drop3_acquired"];
							stage.drop4_acquired = (int)(long)dict_stage ["drop4_acquired"];
						} else {
							stage.drop1_acquired = -1;
						}

						info.stage_info [j] = stage;
					}
				}
				missionInfo [i] = info;
			}
			m_response.mission_info = missionInfo;

			m_response.executing_mission = (bool)jsonDict["executing_mission"];

			IList evt_list = jsonDict["information"] as IList;
			m_response.information = new string[evt_list.Count];
			for (int i = 0; i < evt_list.Count; i++)
			{
				m_response.information[i] = evt_list[i] as string;
			}

			// Server time is handed to the upper bar before Create builds it from user_info.
			upberjson.SetServerTime(m_response.timestamp);
			upberjson.Create(m_response.user_info, true);
			//リクエスト終了通知.
			upberjson.CloseLoading();
			// Set last, after every field is filled and loading is closed, so a true value means
			// m_response is complete.
			isEnd = true;

		};
		
		// The loading overlay is dismissed and the upper bar is destroyed before the error dialog
		// is shown. isEnd stays false, so is_error is the only signal of this outcome.
		json_req.FailRequestEvent += delegate(FenvaTo.ServerRequest.IServerRequest req, string reason) {
			Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();

			// 先にオブジェクト削除しないとUIが参照エラーを吐く
			Destroy(upberjson.gameObject);

			Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason , null, string.Empty);
			is_error = true;
		};

		//リクエスト送信.
		StartCoroutine(json_req.Request());

	}

	void Start () {
	}
	
	void Update () {

	}

	/// <summary>
	/// Exposes isEnd. It is true after either a full parse or a server error reply, and false after
	/// a failed request.
	/// </summary>
	public bool IsEnd() {
		return isEnd;
	}
}
