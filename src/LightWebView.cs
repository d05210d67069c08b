using System.Collections;
using UnityEngine;

/// <summary>
/// A web view laid over the current scene, for short pages such as help.
/// </summary>
public class LightWebView : MonoBehaviour
{
	public static void LoadURL(string url)
	{
		LightWebView lightWebView = new GameObject("LightWebView").AddComponent<LightWebView>();
		lightWebView.StartCoroutine(lightWebView.Open(url));
	}

	IEnumerator Open(string url)
	{
		WebViewObject webView = gameObject.AddComponent<WebViewObject>();
		yield return StartCoroutine(webView.InitAsync(null));
		webView.LoadURL(url, null);
		webView.SetVisibility(true);
	}
}
