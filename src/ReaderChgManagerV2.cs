/*
 * Confirmation popup that makes the dock's selected unit the leader through the server. PopInit
 * stores the calling panel and popup, Start shows this one with Toggle, and OnPressedDesitionBtn
 * posts the request. On success the cached dock data switches to the new leader, this popup and
 * the calling panel are destroyed, and a result popup is spawned. removeMenu cancels instead,
 * reactivating the caller before destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;

public class ReaderChgManagerV2 : MonoBehaviour
{
    private bool isShowing;
    public Animator animator;
    public ResultPopupManagerV2 rusultPopPrefab;
    [SerializeField]
    private GameObject popupObject;

    private GameObject detailPopPanel;
    private GameObject detailPopup;
    
    public void PopInit(GameObject _detailPopPanel, GameObject _detailPopup)
    {
        this.detailPopPanel = _detailPopPanel;
        this.detailPopup = _detailPopup;
    }
    
    private void Start()
    {
        this.Toggle();
    }
    
    public void Toggle()
    {
        if (!this.isShowing) {
            this.popupObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        } else {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }
    
    //-----------------------------------------------
    #region Window Events
    /// <summary>
    /// メニューの削除
    /// </summary>
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.detailPopup.SetActive(true);

        this.popupObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 決定ボタン実行
    /// </summary>
    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        var reqPath = "/api/unit/change_leader";

        // リクエストを投げる
        var req = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + reqPath);
        // Runs when the request completes; the server's error block is copied into a fresh
        // DockResponse on DockResponseManager before anything else, replacing the previous
        // response.
        req.SuccessRequestEvent += (ServerRequestJson loginRequest, IDictionary jsonResponse) => {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            IDictionary jsonError = loginRequest.Error;
            // MiniJSON parses integers as long, so the boxed value is unboxed as long before
            // narrowing to int.
            DockResponseManager.m_response.error.error_code = (int)((long)jsonError["error_code"]);
            DockResponseManager.m_response.error.error_message = (string)jsonError["error_message"];
            
            // The check below counts a reply as an error only when the code is non-zero and the
            // message is non-empty; code 5 with an empty message falls through to the success
            // branch.
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
            //---エラーチェック
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
            } else {
				 System.Collections.IDictionary leader_info = (System.Collections.IDictionary)jsonResponse["leader_info"];
                // The leader id comes from the response, not from the preference sent in the
                // request.
                DockResponseManager.ChangeLeaderUnit(leader_info["user_unit_id"].ToString());
                
                // ポップアップを削除
                if (this.detailPopPanel) {
                    GameObject.Destroy(this.detailPopPanel);
                }
                // ポップアップを削除
                if (gameObject) {
                    // Destroy is deferred until after the current frame's update, so the lines
                    // below still run and spawn the result popup.
                    GameObject.Destroy(gameObject);
                }
                
                ResultPopupManagerV2 rusultPop = Instantiate(rusultPopPrefab);
                rusultPop.checkTextLabel.text = "隊長機に設定しました。";
            }
        };
        // Transport failures go to the error manager with the request-failed code and the reason,
        // and the popup stays open.
        req.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

		// The selected id is sent as a number; long.Parse throws if the stored preference is not
		// numeric, and a missing preference sends 0.
		string strInput = Json.Serialize(new Dictionary<string, object>() { { "user_unit_id", long.Parse(UnityEngine.PlayerPrefs.GetString("dock_user_unit_id","0")) }});
        WWWForm param = new WWWForm();
        // The form carries the nonce and the JSON input as separate fields.
        param.AddField("post_nonce", ApiManager.Nonce);
        param.AddField("input", strInput);

        StartCoroutine(req.Request(param));
    }
    #endregion
}
