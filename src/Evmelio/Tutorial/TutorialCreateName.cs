/*
 * Runs the tutorial's name-entry screen by switching between input, confirm, error and complete
 * panels. The player types a name or asks the server for a random one, which OnRandomName writes
 * into both the input field and the confirm text before showing the confirm panel. Confirming sets
 * isConfirmOK to block repeat taps, and ValidateCheck posts the confirm text to the change-name
 * endpoint. If that succeeds, a second request advances the tutorial, which ends in the complete
 * panel, the home scene or an error. Every failure goes through is_error, is_errorMsg and
 * SetErrorPanel, and only ClickButton_ErrorPanel_Back clears isConfirmOK so the player can submit
 * again.
 */
using Evmelio.Manager;
using Evmelio.Common;
using Evmelio.Api;
using Evmelio.Api.User;
using Evmelio.Api.Common;
using FenvaTo.ServerRequest;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Evmelio.Tutorial
{
    public class TutorialCreateName : MonoBehaviour
    {
        [System.Serializable]
        public class ErrorData
        {
            public int error_code;
            public string error_message;
        }

        /// <summary>
        /// Only name is ever filled in, by OnRandomName; its error field is never assigned here.
        /// </summary>
        public class RandomNameResponse
        {
            public ErrorData error;
            public string name;
        }

        /// <summary>
        /// Texts copied into is_errorMsg so that SetErrorPanel can show them.
        /// </summary>
        private class ErrorConst
        {
            public const string
                EC_CONNECT = "現在サーバに接続できません。時間をおいてからやり直して下さい。",
                EC_TIME_OUT = "一定時間操作がなかったのでタイムアウトしました。タイトルへ戻ります。",
                EC_NAME_DUPLICATE = "既に存在している名前です。",
                EC_NAME_TOLONG = "入力された名前は10文字を超えています。",
                EC_UNKNOWN = "予期せぬエラーが発生しました。";
        }

        public RandomNameResponse m_response;

        [SerializeField]
        private GameObject m_inputPanel, m_confirmPanel, m_errorPanel, m_completePanel;
        [SerializeField]
        private Text m_inputText, m_confirmText, m_errorText;

        // 決定ボタンの操作可不可
        [SerializeField]
        private Button m_inputButton;

        // ボタン透明度
        [SerializeField]
        private Image m_inputButtonColor;

        public string apiURL_randomName = "/api/user/random_name";
        public string apiURL_changeName = "/api/user/change_name";
        /// <summary>
        /// One-shot flag paired with is_errorMsg: callers set both, and SetErrorPanel shows the
        /// message and then clears the flag.
        /// </summary>
        public bool is_error = false;
        public string is_errorMsg = string.Empty;

        [SerializeField]
        private InputField inputField;

        private UnityAction callback;

        //決定
        private bool isConfirmOK = false;

        private void Start()
        {
            m_inputPanel.SetActive(true);
            m_confirmPanel.SetActive(false);
            m_errorPanel.SetActive(false);
        }

        private void Update()
        {
            // Checked every frame, so the decision button follows the typed text at once: an empty
            // field greys it out and makes it non-interactable.
            if (m_inputText.text.Length <= 0)
            {
                m_inputButton.interactable = false;
                m_inputButtonColor.color = new Color32(127, 127, 127, 255);
                return;
            }

            m_inputButton.interactable = true;
            m_inputButtonColor.color = new Color32(57, 196, 11, 255);
        }

        public void ClickButton_InputPanel_Random()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            GetRandomName();
        }

        public void ClickButton_InputPanel_OK()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            // The confirm panel's text, not the input field, is what ValidateCheck later submits.
            m_confirmText.text = m_inputText.text;
            m_inputPanel.SetActive(false);
            m_confirmPanel.SetActive(true);
        }

        public void ClickButton_ConfirmPanel_Cancel()
        {
            // Once a name has been submitted, cancel does nothing until an error sends the player
            // back through ClickButton_ErrorPanel_Back.
            if (isConfirmOK)
            {
                return;
            }
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            m_inputPanel.SetActive(true);
            m_confirmPanel.SetActive(false);
        }

        public void ClickButton_ConfirmPanel_OK()
        {
            if (isConfirmOK)
            {
                return;
            }
            // Set before the request starts so that a second tap while the request is in flight
            // returns early instead of sending the name twice.
            isConfirmOK = true;
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            ValidateCheck();
        }

        public void ClickButton_ErrorPanel_Back()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            isConfirmOK = false;
            m_errorPanel.SetActive(false);
            m_inputPanel.SetActive(true);
        }

        public void OnRandomName(ResponseBase _response)
        {
            var response = _response as RandomName;
            var error = response.error;
            int error_code = error.error_code;
                string error_message = error.error_message;
            // Any nonzero code sends the player to the Login scene rather than to the error panel.
            if (System.Convert.ToInt32(error_code) != 0)
            {
                LoadTargetControl.LoadTarget("unity:Login");
            }
            else
            {
                var name = response.name;
                m_response = new RandomNameResponse();
                m_response.name = name;
                m_confirmText.text = m_response.name;
                inputField.text = m_response.name;
                m_inputPanel.SetActive(false);
                m_confirmPanel.SetActive(true);
            }
            // Runs on both outcomes, so the listener added by GetRandomName is removed again after
            // this single response.
            ApiManager.RemoveResponseListener<RandomName>(OnRandomName);
        }

        private void GetRandomName()
        {
            ApiManager.AddResponseListener<RandomName>(OnRandomName);
            ApiManager.StartRequest<RandomName>();
        }

        private void ValidateCheck(UnityAction callback = null)
        {
            string inputName = m_confirmText.text;
            // Length counts UTF-16 units: a 10-character name is sent, while an 11-character one
            // shows EC_NAME_TOLONG without contacting the server.
            if (inputName.Length <= 10)
            {
                WWWForm form = new WWWForm();
                form.AddField("name", inputName);
                ServerRequestJson request = ServerRequest.NewJsonRequest(
                    FenvaTo.GameConfig.ServerDomain + apiURL_changeName,
                    ResponseType.Text);

                request.SuccessRequestEvent += (req, response) =>
                {
                    // A successful transport still carries a server result: the code and message
                    // are read from req.Error.
                    var stat = req.Error;
                    object error_code = stat["error_code"];
                    string error_message = stat["error_message"] as string;

                    // Codes 0 and 201 both go on to the tutorial-advance request; any other code
                    // shows the server's code and message on the error panel.
                    int error = System.Convert.ToInt32(error_code);

                    //Validate check
                    if (error == 0 || error == 201)
                    {
                        // The loading overlay stays up until the advance request resolves; the 0,
                        // unknown-code and failure paths dismiss it, but the 204 path leaves the
                        // scene without dismissing it.
                        SingletonMonoBehaviour<LoadingManager>.Instance.Show();
                        ServerRequestJson nextstep = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + "/api/tutorial/start/next/CreateName", ResponseType.Text);
                        nextstep.SuccessRequestEvent += delegate(ServerRequestJson sceneRequestForCallBack, IDictionary jsonDictionary)
                        {
                            Debug.Log(sceneRequestForCallBack);
                            var stat1 = sceneRequestForCallBack.Error;
                            object error_code1 = stat1["error_code"];
                            // The BGM object may be absent. Its owning UpperBarJSON is stopped and
                            // destroyed only when found.
                            GameObject bgmObj = GameObject.Find("Teltarel");
                            // Code 0 finishes the screen, code 204 goes to the home scene, and any
                            // other code is shown as an error.
                            if (System.Convert.ToInt32(error_code1) == 0)
                            {
                                //OK
                                if (bgmObj)
                                {
                                    bgmObj.GetComponentInParent<UpperBarJSON>().StopBgm();
                                    bgmObj.GetComponentInParent<UpperBarJSON>().IsResult(false);
                                    DestroyImmediate(bgmObj.GetComponentInParent<UpperBarJSON>().gameObject);
                                }
                                // The name is stored through TutorialNewManager only after the
                                // server has accepted both the name and the tutorial advance.
                                TutorialNewManager.SetUserName(inputName);
                                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                                m_confirmPanel.SetActive(false);
                                m_completePanel.SetActive(true);
                            }
                            else if (System.Convert.ToInt32(error_code1) == 204)
                            {
                                //次のパートへ進めない
                                if (bgmObj)
                                {
                                    bgmObj.GetComponentInParent<UpperBarJSON>().StopBgm();
                                    bgmObj.GetComponentInParent<UpperBarJSON>().IsResult(false);
                                    DestroyImmediate(bgmObj.GetComponentInParent<UpperBarJSON>().gameObject);
                                }
                                LoadTargetControl.LoadTarget("unity:HomeScene");
                                // The 204 path loads HomeScene and destroys this screen
                                // immediately, so no panel is shown.
                                DestroyImmediate(this.gameObject);
                            }
                            else
                            {
                                string error_message1 = stat1["error_message"] as string;
                                Debug.Log("CreateNameScript : Error Code : " + error_code1 + " ErrorMessage : " + error_message1);
                                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                                is_error = true;
                                // For example, code 500 with message "x" gives EC_UNKNOWN, a blank
                                // line, "( Error code : 500 )", a line break and then "x".
                                is_errorMsg = ErrorConst.EC_UNKNOWN + System.Environment.NewLine + System.Environment.NewLine
                                + "( Error code : " + error_code1 + " )" + System.Environment.NewLine + error_message1;
                                SetErrorPanel();
                            }
                        };

                        // A failed advance request logs, dismisses the overlay and shows the
                        // connection message on the error panel.
                        nextstep.FailRequestEvent += delegate(IServerRequest requestForCallBack, string reasonForCallBack)
                        {
                            string reason = "CreateNameScript : Communication Failed! Reason : " + reasonForCallBack;
                            Debug.Log(reason);
                            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                            is_error = true;
                            is_errorMsg = ErrorConst.EC_CONNECT;
                            SetErrorPanel();
                        };
                        nextstep.SuppressAllError();
                        StartCoroutine(nextstep.Request());
                        

                    }
                    //Server Side Error
                    else
                    {
                        is_error = true;
                        is_errorMsg = "予期せぬエラーが発生しました。" + System.Environment.NewLine + System.Environment.NewLine
                        + "( Error code : " + error_code + " )" + System.Environment.NewLine + error_message;
                        SetErrorPanel();
                    }
                };

                // A transport failure of the name request shows EC_CONNECT; no loading overlay has
                // been shown yet at this point, so there is nothing to dismiss.
                request.FailRequestEvent += delegate(IServerRequest req, string reason)
                {
                    is_error = true;
                    is_errorMsg = ErrorConst.EC_CONNECT;
                    SetErrorPanel();
                };
                request.SuppressAllError();
                Debug.Log("HG - ValidateCheck, begin request.");
                StartCoroutine(request.Request(form));
            }
            else
            {
                is_error = true;
                is_errorMsg = ErrorConst.EC_NAME_TOLONG;
                SetErrorPanel();
            }

        }
        /// <summary>
        /// Does nothing unless is_error is set. It shows is_errorMsg, hides the input and confirm
        /// panels, then clears the flag so that a repeated call has no effect.
        /// </summary>
        public void SetErrorPanel()
        {
            if (is_error)
            {
                m_errorText.text = is_errorMsg;
                m_inputPanel.SetActive(false);
                m_confirmPanel.SetActive(false);
                m_errorPanel.SetActive(true);
                is_error = false;
            }
        }
    }
}
