/*
 * Runs a portrait-and-text conversation in NGUI. Create copies the TalkInfo entries and loads
 * entry 0, StartTalkEvent activates the object, and SpeechStart makes Update reveal the current
 * line one character every display_interval seconds. A mouse release or PressSkipButton first
 * completes a line, then advances; a change of speaker fades the portrait out, and the tween's
 * onFinished list calls PilotIn, which fades it back in and loads the line. After the last entry
 * FinishTalkScene collapses the window and reuses the same delegate to reach Finish. With debug
 * set, the debug_ arrays stand in for talkInfo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Create copies pilot_texture_2d, pilot_name and speech_info from each entry; pilot_texture is not
/// copied.
/// </summary>
[System.Serializable]
public class TalkInfo {
		public string pilot_texture;				/// キャラのスプライト名
		public Texture2D pilot_texture_2d;
		public string pilot_name;					/// キャラの名前
		public string speech_info;					/// キャラのセリフ
};

public class TalkScript : MonoBehaviour {
	/// <summary>
	/// 会話のタイミング (conversation timing); 0 is a resumed turn.
	/// </summary>
	public enum CONVERSATION_TIMING {
		BEFORE_ACTION = 1,	/// ミッション開始時
		AFTER_CLEAR = 2,	/// ミッションクリア時
	}

	public GameObject talk_window;					/// 会話ウィンドウ
	/// <summary>
	/// Parallel arrays indexed by speech_no in debug mode, where Create is not called and
	/// window_num keeps its default of 2 to match their length.
	/// </summary>
	public string[] debug_pilot_texture = new string[] { "ta_bana","ta_mld" };		/// デバッグ用、キャラのスプライト名
	public string[] debug_pilot_name = new string[] {"ガブリエル・ラミレス・ガルシア","マリーダ・クルス" };		/// デバッグ用、キャラの名前
	public string[] debug_speech_info = new string[] {"あのパイロットめ、ただもんじゃないぞ。オルテガ、マッシュ、モビルスーツにジェットストリームアタックを掛けるぞ。", "またモビルスーツのガンダムか。…わしの戦っていた相手が皆、年端のいかぬ少年達とは皮肉なもんだ…。" };			/// デバッグ用、キャラのセリフ

	/// 文字描画チェック用
	protected string speech_text;			/// セリフの文字列

	/// <summary>
	/// Update turns elapsed_time into a count: after 0.35 s at 0.1 s per character, 3 characters
	/// show.
	/// </summary>
	protected bool is_start_speech = false;	/// セリフの表示開始フラグ
	protected float elapsed_time = 0.0f;		/// 文字を表示するための累計経過時間
	protected float display_interval = 0.1f;	/// 1文字表示するための経過時間
	protected int disp_char_num = 0;			/// 現在の文字表示数
	
	/// 会話制御用パラメータ
	protected int now_window = 0;			/// 現在の会話ウィンドウ番号
	/// <summary>
	/// Create overwrites this with the entry count.
	/// </summary>
	protected int window_num = 2;			/// 会話ウィンドウ数

	protected int m_timing;	// ターン経過タイミング

	/// <summary>
	/// Until StartTalkEvent sets this, Update hides the object each frame unless debug is on.
	/// </summary>
	protected bool isStartTalkEvent;
	
	/// <summary>
	/// Assigned as a tween's onFinished list; while it is non-empty a portrait fade-out is pending
	/// and PressSkipButton will not advance.
	/// </summary>
	protected List<EventDelegate> list;
	/// <summary>
	/// One delegate shared by both tween callbacks: Start points it at PilotIn, FinishTalkScene
	/// switches it to Finish.
	/// </summary>
	protected EventDelegate myDelegate;

	public int Timing
	{
		get
		{
			return m_timing;
		}
	}
	
	public bool debug;
	
	public System.Action m_finishTalk = null;
	
	// 会話情報
	protected TalkInfo[] talkInfo;
	
	void SetPilotTexture(int i,Texture2D tex)
	{
		this.talkInfo[i].pilot_texture_2d = tex;
	}
	
	void SetPilotName(int i,string s)
	{
		this.talkInfo[i].pilot_name = s;
	}
	
	void SetSpeechInfoData(int i,string s)
	{
		this.talkInfo[i].speech_info = s;
	}
	
	
	// Use this for initialization
	protected virtual void Start () {
		// Start must run before PressSkipButton, PilotOut or FinishTalkScene, which all use list
		// and myDelegate.
		list = new List<EventDelegate> ();
		myDelegate = new EventDelegate();
		myDelegate.target = this;
		myDelegate.methodName = "PilotIn";

		now_window = 0;
		if (debug) {
				SetSpeechInfo (now_window);
		}
	}
	
	// Update is called once per frame
	protected virtual void Update () {

	
		// 開始指令があってから出す(消す)
		if (!isStartTalkEvent && !debug) {
			// A deactivated object stops getting Update calls until StartTalkEvent reactivates it.
			gameObject.SetActive (false);
		}

				// セリフ表示中の経過時間を計算
				// セリフ表示
				if (is_start_speech) {
						elapsed_time += Time.deltaTime;
						// For example, 0.25 s elapsed at 0.1 s per character gives 2.
						disp_char_num = (int)(elapsed_time / display_interval);

						// Clamping keeps Substring within the string and ends the reveal.
						if (disp_char_num >= speech_text.Length) {
								// 全文字を表示開始する
								disp_char_num = speech_text.Length;

								is_start_speech = false;
						}

						// 文字列をdisp_char_num文字だけ取り出して表示する
						string disp_speech = speech_text.Substring (0, disp_char_num);
						transform.Find ("Camera").Find ("talk_window").Find ("Label_talk_1").GetComponent<UILabel> ().text = disp_speech;
				}

				// マウスクリックで次に進む
				if (Input.GetMouseButtonUp (0)) {
						// Releasing the primary mouse button acts like the skip button.
						PressSkipButton ();
				}
		}

		// 会話イベント開始フラグON後にスクリプト呼び出し
		public void SpeechStart ()
		{
				is_start_speech = true;
				elapsed_time = 0.0f;
				disp_char_num = 0;
		}
	
		/// トークスキップボタン コールバック

		public virtual void PressSkipButton () {
				// 表示途中なら全表示
				if (is_start_speech) {
						// First press on a line still revealing only completes it.
						disp_char_num = speech_text.Length;
						string disp_speech = speech_text.Substring (0, disp_char_num);
						transform.Find ("Camera").Find ("talk_window").Find ("Label_talk_1").GetComponent<UILabel> ().text = disp_speech;

						is_start_speech = false;
				} else {
						// 立ち絵の退場演出中は進めない
						if (list.Count > 0) {
								// The pending fade-out will call PilotIn, which loads the next
								// line.
								return;
						}
						// 次のトークへ
						if (now_window < window_num - 1) {
								// With 3 entries now_window goes 0, 1, 2; a press at 2 ends the
								// talk.
								++now_window;

								// 違うキャラなら立ち絵を退場させる

								if (talkInfo [now_window].pilot_name != talkInfo [now_window - 1].pilot_name) {
										// A new speaker gets the line only after the fade-out
										// finishes and PilotIn runs.
										PilotOut ();
								} else {
										// 同じキャラなら次の会話を表示
										SetSpeechInfo (now_window);
										// Same speaker: the line loads and reveals at once.
										SpeechStart ();
								}
						} else {
								// 最後の会話なら終了する
								FinishTalkScene ();
						}
				}

	}

	// セリフ文字のセット
	protected void SetSpeechInfo(int speech_no)
	{
		// Both branches set the name label, a new portrait material and speech_text; debug reads
		// the debug_ arrays.
		if (debug) {
				UILabel label;

				// 名前の表示(固定)
				label = transform.Find ("Camera").Find ("talk_window").Find ("talk_window").Find ("name_window").Find ("Label_chara_name_1").GetComponent<UILabel> ();
				label.text = debug_pilot_name [speech_no];
				
				Material material = new Material (Shader.Find ("Unlit/Transparent Colored"));
				material.mainTexture = Resources.Load ("Texture/Mission/Pilot/" + debug_pilot_texture [speech_no]) as Texture2D;
				
				transform.Find ("Camera").Find ("chara").Find ("pilot_a").GetComponent<UITexture>().material = material;
				
				speech_text = debug_speech_info [speech_no];
		} else {
				UILabel label;
				
				// 名前の表示(固定)
				label = transform.Find ("Camera").Find ("talk_window").Find ("talk_window").Find ("name_window").Find ("Label_chara_name_1").GetComponent<UILabel> ();
				label.text = talkInfo [speech_no].pilot_name;
				
				Material material = new Material (Shader.Find ("Unlit/Transparent Colored"));
				
				// Uses the texture of the first entry with the same pilot_name; with names A, B,
				// A, entry 2 takes entry 0's texture. The loop stops at speech_no at the latest.
				for(int i=0;i<=speech_no;i++)
				{
					if(talkInfo[speech_no].pilot_name == talkInfo[i].pilot_name)
					{
						material.mainTexture = talkInfo[i].pilot_texture_2d;
						break;
					}
				}
				
				transform.Find ("Camera").Find ("chara").Find ("pilot_a").GetComponent<UITexture>().material = material;
				
				speech_text = talkInfo [speech_no].speech_info;
		}
		
		// 文字は次の更新で表示するから空に
		transform.Find ("Camera").Find ("talk_window").Find ("Label_talk_1").GetComponent<UILabel> ().text = string.Empty;
	}
	
	// 立ち絵が退場する演出
	protected void PilotOut()
	{
		// 非表示へ
		TweenAlpha alpha = transform.Find ("Camera").Find ("chara").Find ("pilot_a").GetComponent<TweenAlpha> ();
		alpha.ResetToBeginning ();
		alpha.from = 1;
		alpha.to = 0;
		// Setting value to from makes the tween start fully opaque.
		alpha.value = alpha.from;
		alpha.delay = 0.0f;
		alpha.Play (true);
		
		// When the fade ends, myDelegate calls PilotIn.
		list.Add (myDelegate);
		alpha.onFinished = list;

	}
	
	// 立ち絵が入場する演出
	protected void PilotIn()
	{
		// 表示スタート
		TweenAlpha alpha = transform.Find ("Camera").Find ("chara").Find ("pilot_a").GetComponent<TweenAlpha> ();
		alpha.ResetToBeginning ();
		alpha.from = 0;
		alpha.to = 1;
		alpha.value = alpha.from;
		alpha.Play (true);
		
		// 位置戻す
		TweenPosition position= transform.Find ("Camera").Find ("chara").Find ("pilot_a").GetComponent<TweenPosition> ();
		position.ResetToBeginning ();
		position.delay = 0.0f;
		position.Play (true);
		
		// コールバック消去
		list.RemoveAt (0);
		// After RemoveAt the list is empty, so the fade-in triggers nothing and skipping is
		// unblocked.
		alpha.onFinished = list;
		
		// セリフ
		SetSpeechInfo(now_window);
	}
	
	// 全トークが終了時に会話を終了する演出
	protected void FinishTalkScene()
	{
		// Clears the text while the window collapses.
		transform.Find ("Camera").Find ("talk_window").Find ("Label_talk_1").GetComponent <UILabel>().text = string.Empty;
		
		// 立ち絵非表示
		TweenAlpha alpha = transform.Find ("Camera").Find ("chara").Find ("pilot_a").GetComponent<TweenAlpha> ();
		alpha.ResetToBeginning ();
		alpha.from = 1;
		alpha.to = 0;
		alpha.value = alpha.from;
		alpha.delay = 0.0f;
		alpha.Play (true);
		
		// トークウィンドウ退場
		TweenScale scale = transform.Find ("Camera").Find ("talk_window").Find ("talk_window").GetComponent<TweenScale> ();
		scale.ResetToBeginning ();
		// Only y is set, so the window collapses vertically.
		scale.from.y = 1;
		scale.to.y = 0;
		scale.value = scale.from;
		scale.delay = 0.0f;
		scale.Play (true);
		
		// トークウィンドウ退場
		TweenScale scale2 = transform.Find ("Camera").Find ("talk_window").Find ("skip_button").GetComponent<TweenScale> ();
		scale2.ResetToBeginning ();
		scale2.from.y = 1;
		scale2.to.y = 0;
		scale2.value = scale2.from;
		scale2.delay = 0.0f;
		scale2.Play (true);
		
		// ミッションシーン再開
		myDelegate.methodName = "Finish";
		list.Add (myDelegate);
		// Finish is attached to the window's collapse only, so it runs once that ends.
		scale.onFinished = list;
	}
	
	/// 会話要素の格納
	public virtual void Create(TalkInfo[] talkInfo)
	{
		now_window = 0;
		// Needs at least one entry, since SetSpeechInfo(0) indexes the copy.
		this.window_num = talkInfo.Length;
		
		// The copy holds new TalkInfo objects, so later changes to the caller's entries do not
		// reach the talk.
		this.talkInfo = new TalkInfo[window_num];
		
		for(int i=0;i<window_num;i++)
		{
			this.talkInfo[i] = new TalkInfo();
			SetPilotTexture(i,talkInfo[i].pilot_texture_2d);
			SetPilotName(i,talkInfo[i].pilot_name);
			SetSpeechInfoData(i,talkInfo[i].speech_info);
		}
		
		SetSpeechInfo(now_window);
	}
	
	public void StartTalkEvent(int timing)
	{
		// Exposed through Timing.
		m_timing = timing;
		isStartTalkEvent = true;
		gameObject.SetActive (true);
	}
	
	protected virtual void Finish () {
		talk_window.SetActive (false);

		// Tells the mission scene before the finish callback runs.
		SceneMissionScript.Instance.SkipButtonCB ();

		// コールバック
		if(m_finishTalk != null)
		{
			m_finishTalk();
		}
		
		// The whole conversation object is destroyed, so a new one is needed for the next talk.
		Destroy(gameObject);
	}
}
