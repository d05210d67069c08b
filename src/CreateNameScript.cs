/*
 * Lets the player register a name through three panels, input, confirm and error, switched with
 * SetActive. A typed name is copied to the confirm label by the input OK button, and a random name
 * fetched from the server is written there directly. ValidateCheck then checks the confirm label's
 * length and posts it to the change-name endpoint. On success a second request asks the tutorial
 * endpoint for the next scene, loads it and destroys this object. Failures either fill is_error
 * and is_errorMsg and call SetErrorPanel, or only log and dismiss the loading overlay, while
 * Update keeps the OK button in step with the typed text and advances the navigator's speech.
 */
using UnityEngine;
using System.Collections;
using System;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;

public class CreateNameScript : MonoBehaviour {

	//URL
	public string apiURL_randomName = "/api/user/random_name";
	public string apiURL_changeName = "/api/user/change_name";

	//レスポンスデータ
	public RandomNameResponse m_response;
	/// <summary>
	/// Start shows only the input panel, and each handler below turns one panel on and the others
	/// off, so one panel is visible at a time.
	/// </summary>
	public GameObject m_inputPanel;
	public GameObject m_confirmPanel;
	public GameObject m_errorPanel;
	public GameObject m_inputText;
	/// <summary>
	/// Whatever this label holds is what ValidateCheck checks and sends, whether it came from typed
	/// input or from a random name.
	/// </summary>
	public GameObject m_confirmText;
	public GameObject m_errorText;
	/// <summary>
	/// is_error and is_errorMsg are always set together just before SetErrorPanel, which acts only
	/// while is_error is true and then resets it.
	/// </summary>
	public bool is_error;
	public string is_errorMsg = string.Empty;
	/// <summary>
	/// EC_CONNECT is shown for transport failures and EC_NAME_TOLONG for names over the
	/// 10-character limit in ValidateCheck; server-side errors build their own text.
	/// </summary>
	private class ErrorConst
	{
		public const string EC_CONNECT		= "現在サーバに接続できません。時間をおいてからやり直して下さい。";
		public const string EC_TIME_OUT		= "一定時間操作がなかったのでタイムアウトしました。タイトルへ戻ります。";
		public const string EC_NAME_DUPLICATE = "既に存在している名前です。";
		public const string EC_NAME_TOLONG	= "入力された名前は10文字を超えています。";
		public const string EC_UNKNOWN		= "予期せぬエラーが発生しました。";
	}

	public GameObject talkWindow;
	public UILabel label_name;
	public UILabel label_text;
	/// <summary>
	/// Navigator name and line, fed to AutoTextInput in Start; the line is set again when the talk
	/// window is tapped mid-speech.
	/// </summary>
	private string navi_name = "ブライト・ノア";
	private string navi_serif = "ミッションご苦労だった。\n最後に君の名前を登録させてもらう。";

	// Use this for initialization
	void Start () {
		// The loading overlay from the previous scene can persist into this one, so it is
		// dismissed here through LoadingManager.
		SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
		SingletonMonoBehaviour<BackButtonController>.Instance.Clear();

		m_inputPanel.SetActive(true);
		m_confirmPanel.SetActive(false);
		m_errorPanel.SetActive(false);

		//喋るやつ
		AutoTextInput.Instance.setLabel(label_name);
		// Each setText writes to the label from the latest setLabel, so the name lands in
		// label_name and the line in label_text; swapping the calls would mix them up.
		AutoTextInput.Instance.setText(this.navi_name, false);
		AutoTextInput.Instance.setLabel(label_text);
		AutoTextInput.Instance.setText(this.navi_serif, true);
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so OK is enabled as soon as the input label has at least one character
		// and disabled again when it is emptied.
		if(m_inputText.GetComponent<UILabel>().text.Length <= 0 )
		{
			((UIButton)m_inputPanel.transform.FindChild("Button_OK").GetComponent<UIButton>()).isEnabled = false;
		}
		else
		{
			((UIButton)m_inputPanel.transform.FindChild("Button_OK").GetComponent<UIButton>()).isEnabled = true;
		}

		AutoTextInput.Instance.updateText();//喋るやつ
	}

	//--- 入力画面：ボタン実装 ------------------------------

	// 入力画面「ランダム」
	public void ClickButton_InputPanel_Random()
	{
		// Random stays disabled until Cancel or the error panel's back button re-enable it, so no
		// second random request starts in the meantime.
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(),SingletonMonoBehaviour<AudioClipLoader>.Instance);
		((UIButton)m_inputPanel.transform.FindChild("Button_Random").GetComponent<UIButton>()).isEnabled = false;

		// On success this skips the typed path and shows the confirm panel with the fetched name.
		GetRandomName();
	}

	// 「OK」
	public void ClickButton_InputPanel_OK()
	{
		// Random is disabled here too, and the typed text is copied so the confirm label holds the
		// exact string ValidateCheck will check.
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(),SingletonMonoBehaviour<AudioClipLoader>.Instance);
		((UIButton)m_inputPanel.transform.FindChild("Button_Random").GetComponent<UIButton>()).isEnabled = false;
		
		// ここで確認画面に移る必要がある
		m_confirmText.GetComponent<UILabel>().text = m_inputText.GetComponent<UILabel>().text;
		
		this.m_inputPanel.SetActive(false);
		this.m_confirmPanel.SetActive(true);
	}
	//--- 確認画面：ボタン実装 ------------------------------

	//「戻る」
	public void ClickButton_ConfirmPanel_Cancel()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(),SingletonMonoBehaviour<AudioClipLoader>.Instance);
		((UIButton)m_inputPanel.transform.FindChild("Button_Random").GetComponent<UIButton>()).isEnabled = true;
		
		// The input label is not touched on the way back, so any typed text is still there.
		this.m_inputPanel.SetActive(true);
		this.m_confirmPanel.SetActive(false);
	}

	//「決定」
	public void ClickButton_ConfirmPanel_OK()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(),SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// ValidateCheck either shows the too-long error or starts the change-name request.
		ValidateCheck();
	}

	//エラー画面--------------------------------------------

	//「OK」
	public void ClickButton_ErrorPanel_Back()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(),SingletonMonoBehaviour<AudioClipLoader>.Instance);
		((UIButton)m_inputPanel.transform.FindChild("Button_Random").GetComponent<UIButton>()).isEnabled = true;

		// Errors from either request return to the input panel, not to the confirm panel.
		this.m_errorPanel.SetActive(false);
		this.m_inputPanel.SetActive(true);
	}

	//文章送り
	public void ClickBtn_Window_Hit()
	{
		// While a speech is still playing, a tap sets the line again; only a tap after it has
		// ended enables the window's TweenAlpha, leaving the hiding to talWindowClose.
		if(AutoTextInput.is_start_speech == true)
		{
			AutoTextInput.Instance.setText(this.navi_serif, false);//ボタンが押された際にもう一度流れていた場合は、すぐに客席する
		}
		else
		{
			TweenAlpha alpha = this.talkWindow.GetComponent<TweenAlpha>();
			alpha.enabled = true;
		}
	}

	public void talWindowClose()
	{
		talkWindow.SetActive(false);
	}

	//--- サーバー通信 ------------------------------

	//ランダム名前を取ってくる
	private void GetRandomName()
	{
		ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + this.apiURL_randomName, ResponseType.Text, 0, 30.0f, true);
		// The server's own result lives in req.Error, so a non-zero error_code is handled as a
		// failure before the body is read.
		request.SuccessRequestEvent += (ServerRequestJson req, System.Collections.IDictionary jsonDict) =>
		{
			System.Collections.IDictionary error = req.Error;
			
			object error_code = error["error_code"];
			string error_messaged = error["error_message"] as string;
			
			// Convert.ToInt32 accepts the boxed number whatever numeric type the JSON parser
			// produced. A code such as 5 with message m shows the generic text, a blank line, "(
			// Error code : 5 )" and m.
			if(Convert.ToInt32(error_code) != 0)
			{
				this.is_error = true;
				this.is_errorMsg = "予期せぬエラーが発生しました。" + Environment.NewLine + Environment.NewLine + "( Error code : " + error_code + " )" + Environment.NewLine + error_messaged;
				this.SetErrorPanel();
				return;
			}

			string _name = jsonDict["name"] as string;
			
			m_response = new RandomNameResponse();
			m_response.name = _name;

			m_confirmText.GetComponent<UILabel>().text = m_response.name;
			this.m_inputPanel.SetActive(false);
			this.m_confirmPanel.SetActive(true);
		};
		// Transport failures show the fixed connection message rather than any server text.
		request.FailRequestEvent += (req, reason) => 
		{
			this.is_error = true;
			this.is_errorMsg = ErrorConst.EC_CONNECT;
			this.SetErrorPanel();
			return; 
		};
		request.SuppressAllError();
		// Running as a coroutine of this MonoBehaviour, the request stops if this object is
		// destroyed or deactivated before it finishes.
		StartCoroutine(request.Request());
	}

	//Validationするやつ
	private void ValidateCheck()
	{
		// Reads the confirm label, so a random name and a typed one go through the same check.
		string confirmText = m_confirmText.GetComponent<UILabel>().text;

		// Length counts UTF-16 code units: an 11-character name opens the error panel with no
		// request, while a 10-character one is sent.
		if(confirmText.Length > 10)
		{
			this.is_error = true;
			this.is_errorMsg = ErrorConst.EC_NAME_TOLONG;
			this.SetErrorPanel();
		}
		else
		{
			WWWForm changeNameRequestForm = new WWWForm();
			// The name travels as the form field "name", handed to Request below.
			changeNameRequestForm.AddField("name", confirmText);

			ServerRequestJson request_changeName = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + this.apiURL_changeName, ResponseType.Text, 0, 30.0f, true);
			
			request_changeName.SuccessRequestEvent += (ServerRequestJson req, System.Collections.IDictionary response) =>
			{
				System.Collections.IDictionary error = req.Error;
				
				object error_code = error["error_code"];
				string error_messaged = error["error_message"] as string;

				// Code 201 is accepted alongside 0, so resending a name the server already holds
				// still moves on.
				if(Convert.ToInt32(error_code) == 0 || Convert.ToInt32(error_code) == 201) //お名前変更成功 or おなじ
				{
					// Every outcome of the scene request below, both accepted codes, the error
					// branch and the failure callback, dismisses this overlay.
					SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab");

					//おなまえ決定したらシーン情報とか
					ServerRequestJson sceneRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/tutorial/start/next/CreateName", ResponseType.Text, 0, 30.0f, true);
					sceneRequest.SuccessRequestEvent += (sceneRequestForCallBack, jsonDictionary) =>
					{
						UnityEngine.Debug.Log(sceneRequestForCallBack);
						System.Collections.IDictionary error_Scene = sceneRequestForCallBack.Error;
						// next_scene is read before the code check but used only when the code is
						// 0.
						string _next_scene = jsonDictionary["next_scene"] as string;

						object error_code_Scene = error_Scene["error_code"];
						// If the Teltarel object exists, its parent UpperBarJSON has its BGM
						// stopped, IsResult(false) called and its game object destroyed at once,
						// before the scene load starts.
						GameObject goTeltarel = GameObject.Find("Teltarel");
						if(Convert.ToInt32(error_code_Scene) == 0)
						{
							if(goTeltarel) 
							{
								goTeltarel.GetComponentInParent<UpperBarJSON>().StopBgm();
								goTeltarel.GetComponentInParent<UpperBarJSON>().IsResult(false);
								DestroyImmediate(goTeltarel.GetComponentInParent<UpperBarJSON>().gameObject);
							}
							SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
							LoadTargetControl.LoadTarget(_next_scene,false,true,true);
							// This object is destroyed in the same callback, after LoadTarget has
							// been called.
							DestroyImmediate(gameObject);
						}
						else if(Convert.ToInt32(error_code_Scene) == 204) //TutorialComplete　チュートリアル完了した場合は遷移しない
						{
							if(goTeltarel) 
							{
								goTeltarel.GetComponentInParent<UpperBarJSON>().StopBgm();
								goTeltarel.GetComponentInParent<UpperBarJSON>().IsResult(false);
								DestroyImmediate(goTeltarel.GetComponentInParent<UpperBarJSON>().gameObject);
							}
							SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
							LoadTargetControl.LoadTarget("unity:HomeScene",false,true,true);
							DestroyImmediate(gameObject);
						}
						else
						{
							// Only a log and the overlay dismissal happen here; the confirm panel
							// stays up, so pressing the decide button again resends the name.
							string error_message_s = error_Scene["error_message"] as string;
							Debug.Log("CreateNameScript : Error Code : " + error_code_Scene + " ErrorMessage : " + error_message_s );
							SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
						}
					};
					sceneRequest.FailRequestEvent += (requestForCallBack, reasonForCallBack) =>
					{
						// A transport failure is logged and the overlay dismissed; no error panel
						// is shown.
						Debug.Log("CreateNameScript : Communication Failed! Reason : " + reasonForCallBack);
						SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
					};
					sceneRequest.SuppressAllError();
					StartCoroutine(sceneRequest.Request());
				}
				else //それ以外はエラー
				{
					this.is_error = true;
					// Same generic format as the random-name error, carrying the server's code and
					// message.
					this.is_errorMsg = "予期せぬエラーが発生しました。" + Environment.NewLine + Environment.NewLine + "( Error code : " + error_code + " )" + Environment.NewLine + error_messaged;
					this.SetErrorPanel();
				}
			};
			request_changeName.FailRequestEvent += (req, reason) => 
			{
				this.is_error = true;
				this.is_errorMsg = ErrorConst.EC_CONNECT;
				this.SetErrorPanel();
				return; 
			};
			request_changeName.SuppressAllError();
			Debug.Log("HG - ValidateCheck, begin request.");
			// Unlike the random-name request, this one passes the form to Request.
			StartCoroutine(request_changeName.Request(changeNameRequestForm));
		}
	}

	//エラーパネルを出してメッセージ表示
	private void SetErrorPanel()
	{
		// Each caller sets is_error first, so the guard passes; resetting it afterwards keeps a
		// later call without a new error from reopening the panel.
		if(this.is_error)
		{
			m_errorText.GetComponent<UILabel>().text = this.is_errorMsg;

			this.m_inputPanel.SetActive(false);
			this.m_confirmPanel.SetActive(false);
			this.m_errorPanel.SetActive(true);
			this.is_error = false;
		}
	}

	//--- Response Data ------------------

	public class RandomNameResponse
	{
		public ErrorData error;
		public string name;
	}
	/// <summary>
	/// Mirrors the error_code and error_message pair found in server responses; Serializable lets
	/// Unity serialize it.
	/// </summary>
	[Serializable] public class ErrorData
	{
		public int error_code;
		public string error_message;
	}
}
