/*
 * Plays a scripted tutorial briefing from a JSON resource that holds a speaker name and a list of
 * scenes, each with dialogue lines. Awake loads the JSON and shows scene 0 through init and
 * setView. While clickFlg is set, clicks reach OnClick and chgView advances one line at a time
 * through the shared AutoTextInput, which Update drives every frame. After a scene's last line,
 * clicks are blocked and the Animator bool is_chgImage is set; chgImageMotionUpdate must then show
 * the new scene, and chgImageMotionEnd clears the bool and reenables clicks. After the last scene,
 * finalize posts to the server and loads the scene the response names.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;

public class BriefingScene : MonoBehaviour {
	
	/// <summary>
	/// Scene entries as BriefingData, in the order of the JSON "datas" list; index selects one.
	/// </summary>
	private ArrayList briefingDatas = new ArrayList();
	private string chara_name;
	private int index;
	private int dataCount;
	/// <summary>
	/// Position of the shown line inside serifs; reset to 0 each time index moves to another scene.
	/// </summary>
	private int serifIndex;
	private string[] serifs;
	private int serifLength;
	/// <summary>
	/// Gates OnClick: false from the start and during image changes and the finalize request; set
	/// again by openingEnd, chgImageMotionEnd or a failed finalize.
	/// </summary>
	private bool clickFlg;
	private Animator bAnitor;
	private string speech_text;
	
	public UILabel label_name;
	public UILabel label_text;
	public UISprite img_master;
	
	// 画像アトラス名
	private readonly string[] ATLAS_NAME = new string[]{"briefingImg_mission", "briefingImg_battle","briefingImg_team"};
	
	
	//ファイナライズAPIで使用するハンドラ
	private static ServerRequestJson.SuccessEventHandler cmc;
	private static BaseServerRequest.FailEventHandler cmd;
	
	//awake
	private void Awake(){
		Debug.Log("HG - Briefing scene deserializing JSON.");
		// Runs in Awake so the data and the first scene are ready before Start plays the music and
		// before any click.
		deserialize(getJson());
	}
	
    private void Start() {
		Debug.Log("HG - Briefing scene starting.");
		SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_TUTORIAL_BRIEFING.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance, 1);
    }
	/**
	 * Jsonデータの取得
	 */
	private IDictionary getJson(){
		const string JSON_PATH = "BriefingData";
		// jsonの取得
		TextAsset json_text = Instantiate(Resources.Load("Text/Tutorial/" + JSON_PATH)) as TextAsset;
		string json_string = json_text.text;
		IDictionary dictionary = Json.Deserialize(json_string) as IDictionary;
		
		return dictionary;
	}
	
	private void OnEnable() {
		// While enabled, clicks that hit no other NGUI widget fall through to this object, which
		// is how OnClick receives taps anywhere on screen; OnDisable removes that routing.
		UICamera.fallThrough = gameObject;
	}
	
	private void OnDisable() {
		UICamera.fallThrough = null;
	}
	
    /**
	 * Jsonデータの読み込み
	 */
	private void deserialize(IDictionary jsonDict){
		
		// Expects a "name" string and a "datas" list whose entries each hold "imgPath" and a
		// "serifs" list of strings.
		chara_name = (string)jsonDict["name"];
		
		IList datas = jsonDict["datas"] as IList;
		int count = datas.Count;
		
		for (int i = 0; i < count; i++) {
			BriefingData briefingData = new BriefingData();
			IDictionary sceneData = datas[i] as IDictionary;
			
			briefingData.imgPath = sceneData["imgPath"] as string;
			
			IList serifData = sceneData["serifs"] as IList;
			briefingData.serifs = new string[serifData.Count];
			
			for (int j = 0; j < serifData.Count; j++) {
				briefingData.serifs[j] = (string)serifData[j] as string;
			}
			
			briefingDatas.Add(briefingData);
		}
		
		Debug.Log("HG - Successfully deserialized JSON.");

		
		//初期化
		init();
		
	}
	
	/**
	 * 初期化
	 */
	private void init(){
		Debug.Log("HG - BriefingScene init");
		
	
		//Json数
		dataCount = briefingDatas.Count;
		
		
		// ラベルスタイルを設定する
		// キャラネーム
		setFontStyle(label_name, 26, 1, 0);
		// テキスト
		setFontStyle(label_text, 26, 2, 8);
		setText(label_name, chara_name);
		// index is still 0 here, so the first scene and its first line show at once; the Animator
		// is fetched afterwards because nothing before chgView uses it.
		setView(index);
		
		// Animator取得
		bAnitor = GetComponent<Animator>();
	}
	
	//毎フレーム更新
	protected virtual void Update() {
		AutoTextInput.Instance.updateText();
	}
	/**
	 * クリック時の操作
	 */ 
	private void OnClick(){
		if(clickFlg){
			chgView();
		}
	}
	
	/**
	 * 表示切り替え
	 */ 
	private void chgView(){
		// While AutoTextInput reports speech in progress, a click hands it the current line again
		// with false and returns, so that click does not advance.
		if(AutoTextInput.is_start_speech) {
			AutoTextInput.Instance.setText(speech_text, false);
			return;
		}
		
		// Example with 3 lines: clicks move serifIndex 0→1→2; the next click makes it 3, no longer
		// below serifLength, so clicks are blocked and either the next scene or finalize follows.
		if(++serifIndex >= serifLength){
			clickFlg = false;
			// serifIndex is reset now, but the new lines appear only when chgImageMotionUpdate
			// calls setView.
			if(++index < dataCount){
				serifIndex = 0;
				bAnitor.SetBool("is_chgImage", true);
			}else{
				//ファイナライズ
				finalize();
			}
		}else{
			//次のセリフセット
			setSerif();
		}
	}
	
	/**
	 * 表示
	 */ 
	private void setView(int i){
		Debug.Log("HG - BriefingScene setView");
		
		//画像
		setImage(ATLAS_NAME[i]);
		
		// セリフ列
		serifs = (briefingDatas[i] as BriefingData).serifs;
		serifLength = serifs.Length;
		
		//次のセリフセット
		setSerif();
	}
	
	
	/**
	 * セリフのセット
	 */ 
	private void setSerif(){
		Debug.Log("HG - BriefingScene setSerif");
		
		// 元テキストの保存
		speech_text = serifs[serifIndex];
		AutoTextInput.Instance.setText(speech_text, true);
	}
	
	/**
	 * 画像
	 */ 
	private void setImage(string str){
		Debug.Log("HG - BriefingScene setImage");
		
		img_master.spriteName = str;
	}
	
	/**
	 * テキストの部分
	 */ 
	private void setText(UILabel label, string str){
		Debug.Log("HG - BriefingScene setText");
		
		label.text = str;
	}
	
	
	/**
	 * テキストの装飾
	 */ 
	private void setFontStyle(UILabel label, int fontsize, int sX, int sY){
		Debug.Log("HG - BriefingScene setFontStyle");
		
		label.fontSize = fontsize;
		label.spacingX = sX;
		label.spacingY = sY;
	}
	
	
	/**
	 * ファイナライズ
	 */ 
	private void finalize(){
	    ServerRequestJson finalizeRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/tutorial/start/next/Briefing",
	                                                              ResponseType.Text,
	                                                              0,
	                                                              30f,
	                                                              true);
	    finalizeRequest.SuccessRequestEvent += (ServerRequestJson request, IDictionary jsonDictionary) =>
	    {
	        Debug.Log(request.RawResponse);
	        IDictionary error = jsonDictionary["error"] as IDictionary;
	        
	        string nextScene = jsonDictionary["next_scene"] as string;
	        object errorCode = error["error_code"];
	        // error_code 0 loads next_scene. Any other code logs the message and reenables clicks;
	        // the next click increments serifIndex and index again, both already past their ends,
	        // so chgView calls finalize again as a retry.
	        if(System.Convert.ToInt32(errorCode) == 0) {
	        	LoadTargetControl.LoadTarget(nextScene, false, true, true);
	        } else {
	        	string errorMessage = error["error_message"] as string;
	        	Debug.Log("Briefing : Error Code : " + errorCode + " ErrorMessage : " + errorMessage);
	        	clickFlg = true;
	        }

	    };
		
		finalizeRequest.FailRequestEvent += (request, reason) =>
		{
        	Debug.Log("Briefing : Communication Failed! Reason : " + reason);
        	// A communication failure likewise reenables clicks, so a later click retries
        	// finalize.
        	clickFlg = true;
		};
		
	    StartCoroutine(finalizeRequest.Request(null));
	}

	// Window In 音声再生
	public void play_sound_window_in(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_WINDOW_IN.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
	}
	
	// 文字送りスタート
	public void serifStart() {
		AutoTextInput.Instance.setLabel(label_text);
	}
	
	// チュートリアル説明のみのオープニングエンド
	public void openingEnd(){
		clickFlg = true;
		bAnitor.SetBool("is_opening", false);
	}
	
	// イメージを切り替え
	public void chgImageMotionUpdate(){
		setView(index);
	}
	
	// 画像切り替えのみのチュートリアルが終わったら
	public void chgImageMotionEnd(){
		clickFlg = true;
		bAnitor.SetBool("is_chgImage", false);
	}
}
