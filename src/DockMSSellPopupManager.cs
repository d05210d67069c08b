/*
 * A confirmation popup for selling one unit. On Start it opens through Toggle and fills its text
 * from the unit whose user_unit_id is in the "dock_user_unit_id" pref, showing the sale price and
 * the funds before and after. OnPressedDesitionBtn posts that id to /api/unit/sell. On success it
 * stores the returned error in DockResponseManager.m_response and, if there is no error, closes
 * the detail and message popups and opens SellChkPopPrefab with the result. A failed request shows
 * the request-failed error. removeMenu is the cancel path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo.ServerRequest;
using FenvaTo;
//------------------------------------------------------------------------------------------------

public class DockMSSellPopupManager : MonoBehaviour {

	/// <summary>
	/// Flipped by Toggle: the first call opens the popup and the next one closes it.
	/// </summary>
	private bool isShowing = false;
	public Animator animator;
	public string user_unit_id;
    /// <summary>
    /// These fields hold the shared lists and user data from DockResponseManager, read in
    /// MessageSetting.
    /// </summary>
    private IList units;
    private IList pilots;
    private IDictionary user;
	public GameObject SellChkPopPrefab;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
        // Toggle starts the open animation before the text is filled, both in the same frame.
        Toggle();

        MessageSetting();
	}

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 表示設定
    /// </summary>
    void MessageSetting()
    {
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;
        user = DockResponseManager.user;

        foreach (IDictionary _unit in units)
        {
            if (_unit["user_unit_id"].ToString() == user_unit_id)
            {
                // "{0:#,0}" groups thousands with no decimals, so 1234567 becomes "1,234,567".
                transform.Find("Container/Body/CheckText").GetComponent<UILabel>().text =
                    _unit["ms_name"] + "を\n" +
                    string.Format("{0:#,0}", _unit["sale_price"])+"で売却します。\nよろしいですか。";

                // The after-sale total is computed with long. For example, yeen 50000 plus
                // sale_price 1200 shows "51,200". If no unit matches, both labels keep their
                // prefab text.
                transform.Find("Container/Body/CheckText2").GetComponent<UILabel>().text =
                    "資金 " + string.Format("{0:#,0}",user["yeen"])+
                    "\n↓\n資金 " + string.Format("{0:#,0}", long.Parse(user["yeen"].ToString()) + long.Parse(_unit["sale_price"].ToString()));
                break;
            }
        }
    }


	/// <summary>
    /// この画面を破棄する 
	/// </summary>
	public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Turns the detail panel's Popup child back on, moves this object off-screen and destroys
        // the MessagePopPanel-tagged object.
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
        this.gameObject.transform.localPosition = new Vector3(1000.0f, 0, 0);
	    Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
	}


    /// <summary>
    /// アニメーションの切り替え
    /// </summary>
	public void Toggle()
    {
		// Only the opening call moves the object to the origin; "close" plays in place.
		if (!isShowing)
        {
			this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            this.animator.SetTrigger("start");
			this.isShowing = true;
		} else {
            this.animator.SetTrigger("close");
			this.isShowing = false;
		}
	}

	/// <summary>
	/// 売却リクエストを送る
	/// </summary>
	public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        string uri = "/api/unit/sell";

        // 売却リクエストを作る
        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + uri, ResponseType.Text, 0, 30f, true);
        // 成功、失敗時のイベントを設定する
        request.SuccessRequestEvent += (req, jsonResponse) =>
        {
            //Responseの保存
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            // The error is read from req.Error, with the code unboxed through long before the cast
            // to int.
            IDictionary error = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
            // Same rule as the scene: only a nonzero code with a non-empty message counts as an
            // error.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
            } else {
            // Each popup is destroyed only if present, then the result popup is created.
            if (GameObject.FindGameObjectWithTag("DetailPopPanel"))
            {
                Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
            }
            if (GameObject.FindGameObjectWithTag("MessagePopPanel"))
            {
              Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
            }

            GameObject popup = (GameObject)Object.Instantiate(SellChkPopPrefab);

                // The result text takes sell_result.sale_price and the new user.yeen from the
                // response.
                IDictionary _post = (jsonResponse)["sell_result"] as IDictionary;
                IDictionary _user = (jsonResponse)["user"] as IDictionary;

                popup.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text =
                    _post["sale_price"] + "で売却しました。" +
                    "\n資金 " + string.Format("{0:#,0}",_user["yeen"]);
            }
        };
        // Runs when the request itself fails rather than returning an error code.
        request.FailRequestEvent += (loginRequest, reason) =>
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        Dictionary<string, object> inputDict = new Dictionary<string, object>();

        // The form sends one id as a one-element array. For user_unit_id "123" the input is
        // {"sell_targets":[123]}.
        long[] sell_targets = {long.Parse(user_unit_id)};
        Debug.Log("aaaa: " + sell_targets[0]);
        inputDict["sell_targets"] = sell_targets;
        string requestData = MiniJSON.Json.Serialize(inputDict);

        WWWForm form = new WWWForm();
        // The form carries the nonce under post_nonce and the JSON under input.
        form.AddField("post_nonce", ApiManager.Nonce);
        form.AddField("input", requestData);
        StartCoroutine(request.Request(form));
	}
}
