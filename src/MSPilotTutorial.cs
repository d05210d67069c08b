/*
 * Runs a dialog-based tutorial whose lines come from the DockTutorialData text resource loaded in
 * Awake. Each frame Update advances the speech, and checkCurrent reapplies the panel and collider
 * state for the static currentStep. A tap on the text window goes through chgView, which raises
 * currentStep along with the line index and ends in finalize, loading nextScheme.
 * checkTutorialSuccess reports the tutorial as cleared, either through the StartBonus Finish API
 * or through the beginner dock-clear endpoint.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Evmelio.Common.Dialog;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Api.StartBonus;
using Evmelio.Tutorial.StartBonus;
using Evmelio.Common;

public class MSPilotTutorial : DisplayDialogScene {

	/// <summary>
	/// Reset to 0 in Awake. chgView returns early while textWindow is hidden, which steps 2, 3 and
	/// 5 to 7 cause, so those steps advance only by writing this public static field directly.
	/// </summary>
	public static int currentStep;

	/// <summary>
	/// Scene target for finalize; when empty the tutorial stays on screen.
	/// </summary>
	public string nextScheme;

	public GameObject textWindow;

	public bool fromStartBonus = false;

	////20150408 swaipe garage	//次へボタンのコリジョンだと使いにくいため、上部分を包括してオジェジット位置を変更する。
	[SerializeField]
	private BoxCollider barrierCollider;
	[SerializeField]
	private GameObject barrierParentObject;

	protected override void Awake (){
		base.Awake ();
		currentStep = 0;
		deserialize(getJson("DockTutorialData","Text/Tutorial/"));
		// Survives scene loads, so finalize has to destroy it explicitly.
		DontDestroyOnLoad (this.gameObject);

	}

	void Start(){
		//20150408 swaipe garage	//次へボタンのコリジョンだと使いにくいため、上部分を包括してオジェジット位置を変更する。
		barrierCollider.transform.position = new Vector3(barrierParentObject.transform.position.x, barrierParentObject.transform.position.y, barrierCollider.transform.position.z);
	}

	protected override void Update (){
		//喋るやつ
		AutoTextInput.Instance.updateText();
		// checkCurrent runs every frame, so the current step's SetActive calls repeat until the
		// step changes; steps 0, 1 and anything above 8 change nothing.
		checkCurrent ();
	}


	//移動メソッドと一緒
	public void checkTutorialSuccess()
	{
		//経歴書からの経由かどうかでリクエストを分ける
		if(fromStartBonus)
		{
			// The listener only reacts to a non-zero error code, by logging and loading HomeScene;
			// a successful Finish response is ignored here.
			ApiManager.AddResponseListener<Finish> ((ResponseBase _response) =>{
				Finish finish_ = _response as Finish;
				
				if(finish_.error.error_code != 0)
				{
					Debug.LogError("Error TutorialUIResultScript at Gaw.Api.StartBonus.Finish");
					LoadTargetControl.LoadTarget("unity:HomeScene",false,true,true);
				}
			});
			
			Dictionary<string, object> param = new Dictionary<string, object> ();
			// Fixed at 2, the same ID the ClearAction loop below looks for.
			param.Add ("start_bonus_id", 2);	//サーバにの動きにあわせて固定
			ApiManager.StartRequest<Finish>(param,
			                                null, true, true, false);
			
			//-------------------------------------------------------------------
			//						ClearActionで処理終了
			//-------------------------------------------------------------------
			//クリアできたらクリアタスクの中身の処理
			List<Evmelio.Tutorial.StartBonus.StartBonusPanel.StartBonus> list_restore = StartBonusRetentionData.listStartBonus;
			// This loop runs right after the request is started, without waiting for its response;
			// every stored entry with ID 2 is cleared, and a null list is skipped.
			if(list_restore != null)
			{
				for(int i = 0;i < list_restore.Count;i++)
				{
					if(list_restore[i].ID == 2)
					{
						list_restore[i].ClearAction();
					}
				}
			}
			
		}
		else
		{
			#region StartTuto
			string api = "/api/tutorial/beginner/clear/dock";

			ServerRequestJson request  = ServerRequest.NewJsonRequest( GameConfig.ServerDomain + api, ResponseType.Text, 0,30.0f, true);
			request.SuccessRequestEvent += (ServerRequestJson req, System.Collections.IDictionary jsonResponse) =>
			{
				//レスポンスを撮ってきて
				DockResponseManager.m_response = new DockResponse();
				// The parsed error goes into the static DockResponseManager.m_response, where
				// other code can read it.
				DockResponseManager.m_response.error = new Error();
				System.Collections.IDictionary error  = req.Error;
				// The unboxing cast needs error_code boxed as a long; a boxed int would throw
				// InvalidCastException.
				DockResponseManager.m_response.error.error_code    = (int)((long)error["error_code"]);
				DockResponseManager.m_response.error.error_message = (string)error["error_message"];
				
				Debug.Log ("errorCode: " + DockResponseManager.m_response.error.error_code + " error_message : " + DockResponseManager.m_response.error.error_message);
				
				//Error Handling
				if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
				{
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code,DockResponseManager.m_response.error.error_message);
				}
				else {
					IDictionary bonus_tutorial = SingletonMonoBehaviour<OverallData>.Instance.GetData()["bonus_tutorial"] as IDictionary;
					if (bonus_tutorial != null) {
						bonus_tutorial["dock_cleared"] = true;
					}
				}
			};
			request.FailRequestEvent += (req, reason) => {
				Debug.Log ("failed");
				//failed
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
			};
			StartCoroutine(request.Request());
			#endregion
		}
	}

	private void checkCurrent(){

		switch (currentStep) {
		case 0:
			break;

		case 1:
			break;

		case 2:
			this.gameObject.GetComponent<BoxCollider> ().enabled = false;
			textWindow.SetActive(false);
			this.gameObject.transform.Find ("SecondStepPanel").gameObject.SetActive (true);
			break;
			
		case 3:
			this.gameObject.transform.Find ("SecondStepPanel").gameObject.SetActive (false);
			this.gameObject.transform.Find ("ThirdStepPanel").gameObject.SetActive (true);
			break;

		case 4:	
			this.gameObject.transform.Find ("ThirdStepPanel").gameObject.SetActive (false);
			this.gameObject.GetComponent<BoxCollider> ().enabled = true;
			textWindow.SetActive(true);
			break;

		case 5:	
			this.gameObject.GetComponent<BoxCollider> ().enabled = false;
			textWindow.SetActive(false);
			this.gameObject.transform.Find ("FifthStepPanel").gameObject.SetActive (true);
			break;

		case 6:	
			this.gameObject.transform.Find ("FifthStepPanel").gameObject.SetActive (false);
			this.gameObject.transform.Find ("SixthStepPanel").gameObject.SetActive (true);
			break;
		case 7:	
			this.gameObject.transform.Find ("SixthStepPanel").gameObject.SetActive (false);
			// Step 7 only hides the sixth panel; the text window and collider come back at step 8.
			break;

		case 8:	
			this.gameObject.GetComponent<BoxCollider> ().enabled = true;
			textWindow.SetActive(true);
			break;
		}
	}

	protected override void chgView()
	{
		//ONになっていたら終了
		if(AutoTextInput.is_start_speech)
		{
			// A tap during speech shows the line at once and does not advance the step.
			AutoTextInput.Instance.setText(this.speech_text, false);
			return;
		}

		if (!textWindow.activeInHierarchy)
			return;

		// currentStep rises before the line index, so every counted tap moves both.
		currentStep ++;

		serifIndex++;
		if(serifIndex >= serifLength){
            if(++ index < dataCount){
                serifIndex = 0;
                bAnitor.SetBool("is_chgImage",true);
            }else{
				finalize();
            }
		}else{
            setSerif();
        }
	}

	public void OnClickTextWindow()
	{
		chgView();
	}

	protected override void finalize(){

		//スキームが空だったら何もしない
		if(string.IsNullOrEmpty(nextScheme))
		{
			return;
		}

		//スキームが入っていたら飛ばす
		LoadTargetControl.LoadTarget (nextScheme,false,true,true);
		// Destroyed here because DontDestroyOnLoad would otherwise carry it into the loaded scene.
		NGUITools.Destroy(this.gameObject);
	}

}
