/*
 * Hosts an existing scene web view inside a popup. ShowPopup stores the URL and starts opening.
 * When the opening animation ends, the object named WebViewObject is moved under the popup and
 * loads the URL with the login session cookie. Closing destroys that web view object and clears
 * WebViewController.IsPopUp before the popup closes and destroys itself.
 */
using Evmelio.Manager;
using FenvaTo.ServerRequest;
using UnityEngine;

public class WebViewPopup : AbstractPopup
{
    [SerializeField]
    private GameObject _cameraObj;

    private GameObject webviewGameObject;
    private string url;

    /// <summary>
    /// Must be called before the opening animation ends, because the URL is read then.
    /// </summary>
    public void ShowPopup(string url)
    {
        this.url = url;
        base.Show();
    }

    public void ShowCamera()
    {
        _cameraObj.SetActive(true);
    }

    public override void OnPressedCloseButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(),
            AudioClipLoader.Instance);

        webviewGameObject = GameObject.Find("WebViewObject");

        if (webviewGameObject != null)
        {
            // Destroyed immediately, so the web view disappears before the close animation plays.
            DestroyImmediate(webviewGameObject);
        }

        WebViewController.IsPopUp = false;
        Close();
    }

    public override void OnOpenAnimationFinished()
    {
        base.OnOpenAnimationFinished();
        webviewGameObject = GameObject.Find("WebViewObject");

        if (webviewGameObject != null)
        {
            // Reparenting places the web view under the popup, and the scale and position resets
            // put it at the popup origin at unit scale.
            webviewGameObject.transform.parent = gameObject.transform;
            webviewGameObject.transform.localScale = Vector3.one;
            webviewGameObject.transform.localPosition = Vector3.zero;

            var _webViewObject = webviewGameObject.GetComponent<WebViewObject>();

            var cookie = ServerRequest.GetCookies(url);
            string sessId = null;
            // The session value is passed only when the SESS:login cookie exists; otherwise
            // LoadURL gets null.
            if (cookie != null && cookie["SESS:login"] != null)
            {
                sessId = cookie["SESS:login"].ToString();
            }
            _webViewObject.LoadURL(url, sessId);
        }
    }

    public override void OnCloseAnimationFinished()
    {
        base.OnCloseAnimationFinished();

        Destroy(gameObject);
    }
}
