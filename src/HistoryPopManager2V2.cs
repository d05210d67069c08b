/*
 * Loads the history text for the pilot saved under "detail_dock_pilot_user_unit_id" and shows it
 * in a scroll-view label. Start opens the popup with Toggle and finds the first matching pilot in
 * DockResponseManager.pilots. It passes that pilot's unit_id to HistorySet, which requests
 * "/api/unit/text/" plus that id without a form. When the server reports no error, the response's
 * "text" field is written into the label. If no pilot matches, no request is sent and the label
 * keeps its current text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Util;

public class HistoryPopManager2V2 : MonoBehaviour
{
    public string user_unit_id = "";
    string history_text = "";

	private bool isShowing = false;
	public Animator animator;

    [SerializeField]
    UILabel scrollViewLabel;

	[SerializeField]
	GameObject popupObject;

	GameObject detailPopup;

	public void PopInit(GameObject _detailPopup)
	{
		detailPopup = _detailPopup;
	}
	
	void Start()
	{
		Toggle();

        user_unit_id = PlayerPrefs.GetString("detail_dock_pilot_user_unit_id", "0");

        IList pilots = DockResponseManager.pilots;
        foreach (IDictionary dict in pilots)
        {
            if (dict["user_unit_id"].ToString() == user_unit_id)
            {
                HistorySet(dict["unit_id"].ToString());
                break;
            }
        }
	}

    /// <summary>
    /// The error object built in the handler is local, so unlike the embark request this does not
    /// change DockResponseManager.
    /// </summary>
    private void HistorySet(string unit_id)
    {
        string api = "/api/user/index";
        api = "/api/unit/text/" + unit_id;

        // Create unsent request object
        ServerRequestJson req = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + api, ResponseType.Text, 0, 30f, true);

        req.SuccessRequestEvent += delegate(ServerRequestJson imReq, IDictionary jsonResponse)
        {

            DockResponse handleRequestResult = new DockResponse();
            handleRequestResult.error = new Error();

            IDictionary ierror = imReq.Error;
            // Integers arrive as long from the JSON parser, so the value is unboxed as long before
            // narrowing to int.
            handleRequestResult.error.error_code = (int)((long)ierror["error_code"]);
            handleRequestResult.error.error_message = (string)ierror["error_message"];

            Debug.Log("errorCode: " + handleRequestResult.error.error_code);

            if (handleRequestResult.error.error_code != 0 && handleRequestResult.error.error_message != string.Empty)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(handleRequestResult.error.error_code, handleRequestResult.error.error_message, null, string.Empty);
            }
            else
            {

                // The as-cast gives null when "text" is missing or not a string, which leaves the
                // label empty.
                history_text = jsonResponse["text"] as string;

                scrollViewLabel.text = history_text;
            }
        };

        req.FailRequestEvent += delegate(IServerRequest imReq, string reason)
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        // call request
        StartCoroutine(req.Request(null));
    }
	
	public void Toggle()
	{
		if(!isShowing)
		{
			popupObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}
	
	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );

		popupObject.transform.localPosition = new Vector3(1000, 0, 0);

		detailPopup.SetActive(true);

		// Destroys the first object tagged "HistoryPopPanel" rather than this component's own
		// object, so the panel root needs that tag.
		Destroy(GameObject.FindGameObjectWithTag("HistoryPopPanel"));
	}
}
