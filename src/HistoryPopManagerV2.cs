/*
 * Loads the history text for the unit saved under "detail_dock_user_unit_id" and shows it in a
 * scroll-view label. Start opens the popup, finds the first matching entry in
 * DockResponseManager.units and calls HistorySet, which requests "/api/unit/text/" plus the
 * unit_id. SetData is a second entry point that takes a unit dictionary directly. Toggle and
 * removeMenu move and destroy this component's own object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Util;

public class HistoryPopManagerV2 : MonoBehaviour
{
    public string user_unit_id = "";
    string history_text = "";
	
	private bool isShowing = false;
	public Animator animator;
	
	[SerializeField]
	UILabel scrollViewLabel;
	
	GameObject detailPopup;

	public void PopInit(GameObject _detailPopup)
	{
		detailPopup = _detailPopup;
	}
	
	void Start()
	{
		Toggle();
		
		user_unit_id = PlayerPrefs.GetString("detail_dock_user_unit_id", "0");
		
		IList units = DockResponseManager.units;
		foreach (IDictionary dict in units)
		{
			if(dict["user_unit_id"].ToString() == user_unit_id)
			{
				HistorySet( dict["unit_id"].ToString() );
				break;
			}
		}
	}

    /// <summary>
    /// Start also sends a request of its own, so calling this as well gives two requests, and the
    /// label keeps whichever response arrives last.
    /// </summary>
    public void SetData(IDictionary unit_)
    {
        string unit_id_ = unit_["unit_id"].ToString();

        HistorySet(unit_id_);
    }
	
	private void HistorySet(string unit_id)
	{
		string api = "/api/user/index";
		api = "/api/unit/text/" + unit_id;

		// Create unsent request object
		ServerRequestJson req = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + api, ResponseType.Text, 0, 30f, true);
		
	    req.SuccessRequestEvent += delegate( ServerRequestJson imReq, IDictionary jsonResponse )
		{            	
			
			DockResponse handleRequestResult = new DockResponse();
			handleRequestResult.error = new Error();
			
			IDictionary ierror = imReq.Error;
			handleRequestResult.error.error_code = (int)((long)ierror["error_code"]);
			handleRequestResult.error.error_message = (string)ierror["error_message"];
			
			Debug.Log("errorCode: " + handleRequestResult.error.error_code );
			
			if(handleRequestResult.error.error_code != 0 && handleRequestResult.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( handleRequestResult.error.error_code, handleRequestResult.error.error_message, null, string.Empty );
			}
			else
			{

                // The as-cast gives null when "text" is missing or not a string, which leaves the
                // label empty.
                history_text = jsonResponse["text"] as string;

                scrollViewLabel.text = history_text;
			}
		};
		
		req.FailRequestEvent += delegate( IServerRequest imReq, string reason )
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty );
		};
		
		// call request
		StartCoroutine( req.Request(null) );
	}
	
	public void Toggle()
	{
		if(!isShowing)
		{
			// The popup opens by moving this object itself to the origin; removeMenu moves it off
			// to x = 1000.
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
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

		gameObject.transform.localPosition = new Vector3(1000, 0, 0);
		
		// Needs PopInit to have set detailPopup first, or this throws before the object is
		// destroyed.
		detailPopup.SetActive(true);
		
		Destroy(gameObject);
	}
}
