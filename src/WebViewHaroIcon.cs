using Evmelio.Common;

/// <summary>
/// The Haro icon shown while a web page loads.
/// </summary>
public class WebViewHaroIcon : SingletonMonoBehaviour<WebViewHaroIcon>
{
	public void Dismiss()
	{
		gameObject.SetActive(false);
	}
}
