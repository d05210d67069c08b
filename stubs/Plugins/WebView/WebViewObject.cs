// Stands in for the native web view plug-in: pages are not fetched or shown, but each load is reported started and finished.
using System;
using System.Collections;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public Action<string> onPageStarted;
	public Action<string> onPageFinished;
	public Action<string> onReceivedError;
	public Action<string> shouldOverrideUrlLoading;

	string url;
	// The session cookie that the page's requests would carry.
	string sessionId;

	/// <summary>cb would take the messages that a page sends; there is no page to send any.</summary>
	public void Init (Action<string> cb)
	{
	}

	public IEnumerator InitAsync (Action<string> cb)
	{
		Init (cb);
		yield break;
	}

	public void LoadURL (string url)
	{
		this.url = url;
		StartCoroutine (Load (url));
	}

	/// <summary>The session id would go with the request as its cookie; it is kept, but nothing is sent here.</summary>
	public void LoadURL (string url, string sessionId)
	{
		this.sessionId = sessionId;
		LoadURL (url);
	}

	public void Reload ()
	{
		if (url != null) StartCoroutine (Load (url));
	}

	// The page starts on the next frame and finishes on the one after.
	IEnumerator Load (string url)
	{
		yield return null;
		if (onPageStarted != null) onPageStarted (url);
		yield return null;
		if (onPageFinished != null) onPageFinished (url);
	}

	public void SetVisibility (bool visibility)
	{
	}

	public void SetMargins (int left, int top, int right, int bottom)
	{
	}

	public void SetRestrictedHostNames (string[] hostNames)
	{
	}

	public void SetHttpAuthUsernamePassword (string host, string realm, string userName, string password)
	{
	}
}
