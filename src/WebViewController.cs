using UnityEngine;

/// <summary>
/// Web view state shared across scenes: the host of the game's pages, the page the WebView scene
/// opens next, and whether that page is shown as a popup.
/// </summary>
public static class WebViewController
{
	/// <summary>
	/// Server the pages come from; GameConfig sets it with the server domain, which it is until then.
	/// </summary>
	public static string Host { get { return host ?? FenvaTo.GameConfig.ServerDomain; } set { host = value; } }
	static string host;

	/// <summary>
	/// Page the WebView scene loads when it starts.
	/// </summary>
	public static string LoadingURL;

	public static bool IsPopUp;

	/// <summary>
	/// Set once the first asset-bundle version reply has arrived.
	/// </summary>
	public static bool _didFirstUabVerRecieved;

	/// <summary>
	/// Loads url into the web view of the WebView scene that is open.
	/// </summary>
	public static void LoadURL(string url)
	{
		LoadingURL = url;
		WebViewObject webView = Object.FindObjectOfType<WebViewObject>();
		if (webView != null)
		{
			webView.LoadURL(url);
		}
	}

	/// <summary>
	/// Shows or hides the web view of the current scene; scenes without one are left as they are.
	/// </summary>
	public static void SetVisibliltyWebView(bool visible)
	{
		WebViewObject webView = Object.FindObjectOfType<WebViewObject>();
		if (webView != null)
		{
			webView.SetVisibility(visible);
		}
	}
}
