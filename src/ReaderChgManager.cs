/*
 * Shows a popup that confirms a leader-unit change, sends the change to the server and reports the
 * outcome. Start calls Toggle, which moves the popup to the origin and fires the "start" trigger;
 * the next Toggle fires "close". OnPressedDesitionBtn posts the unit id stored under the
 * "dock_user_unit_id" preference. On success it records the new leader through
 * DockResponseManager, destroys the detail and message panels and instantiates the result popup.
 * removeMenu dismisses without a request and reactivates the detail panel's Popup child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo.ServerRequest;
using MiniJSON;
using Evmelio.Manager;
using Evmelio.Common;
using FenvaTo;

/// <summary>
/// 隊長機変更
/// </summary>
public class ReaderChgManager : MonoBehaviour
{
    /// <summary>
    /// Tracks whether Toggle last opened or closed the popup; it starts false, so the Start call
    /// opens it.
    /// </summary>
    private bool isShowing;

    public Animator animator;

    public GameObject rusultPopPrefab;
    static BaseServerRequest.FailEventHandler cbr;

    // Use this for initialization
    void Start()
    {
        Toggle();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Toggle()
    {
        if (!isShowing)
        {
            // 表示前の処理
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            // 表示中の処理
            animator.SetTrigger("close");

            isShowing = false;
        }
    }

    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), AudioClipLoader.Instance);
        // Requires an object tagged DetailPopPanel that has a child named Popup.
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
        // Parks this popup off-screen at x=1000 instead of destroying it.
        this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
        Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), AudioClipLoader.Instance);

        string url = "/api/user/index";
        url = "/api/unit/change_leader";
        // The request is sent only when the coroutine at the end starts, after both handlers have
        // been attached.
        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text, 0, 30f, true);

        request.SuccessRequestEvent += (req, jsonResponse) =>
        {
            // エラーチェック
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            var error = req.Error;
            // MiniJSON parses integers as long, so the boxed value is unboxed to long before it is
            // narrowed to int; a direct int cast would throw.
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

            // An error is shown only when the code is non-zero and the message is non-empty; a
            // non-zero code with an empty message falls through to the success branch.
            if (DockResponseManager.m_response.error.error_code != 0
    && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code
                    , DockResponseManager.m_response.error.error_message
                    , null
                    , string.Empty);
            }
            else
            {
                // Reads leader_info from the response body and passes its user_unit_id as a
                // string.
                var leader_obj = (IDictionary)jsonResponse["leader_info"];
                DockResponseManager.ChangeLeaderUnit(leader_obj["user_unit_id"].ToString());

                //メッセージポップアップを消す
                if (GameObject.FindGameObjectWithTag("DetailPopPanel"))
                {
                    Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
                }
                if (GameObject.FindGameObjectWithTag("MessagePopPanel"))
                {
                    Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
                }

                // Created after both panels are cleared; its label is reached by child path.
                GameObject m = (GameObject)Instantiate(rusultPopPrefab);

                m.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "隊長機に設定しました。";
            }
        };
        request.FailRequestEvent += (loginRequest, reason) =>
        {
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        // The payload is {"user_unit_id": id}. A missing preference yields 0, and a non-numeric
        // value makes long.Parse throw before any request is sent.
        string input = Json.Serialize(new Dictionary<string, object>()
        {
            { "user_unit_id", long.Parse(PlayerPrefs.GetString("dock_user_unit_id","0")) },
        });

        // The nonce is sent next to the serialized input as a separate form field.
        var nonce = Evmelio.Manager.ApiManager.Nonce;

        var form1 = new WWWForm();
        form1.AddField("post_nonce", nonce);
        form1.AddField("input", input);

        StartCoroutine(request.Request(form1));
    }
}
