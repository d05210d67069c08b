using UnityEngine;

public class TestWebView : MonoBehaviour {
	// Use this for initialization
	void Start () {

			string url = "http://google.com";

		// Expects a WebViewObj in the scene. Messages from the page are only logged.
		WebViewObject webViewObject = GameObject.Find("WebViewObj").GetComponent<WebViewObject>();
		
		webViewObject.Init((msg) => {
			Debug.Log(msg);
		});
		webViewObject.LoadURL(url);
		webViewObject.SetMargins(0, 0, 0, 0);
		webViewObject.SetVisibility(true);
		
		Debug.Log("SCHEME_WEB_VIEW " + url);

	}
	
	// Update is called once per frame
	void Update () {

	
	}
}
