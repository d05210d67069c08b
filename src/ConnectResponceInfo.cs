/*
 * Carries the result of a connection attempt: a status code defaulting to INDEFINITE, info text,
 * an arbitrary user object and a URL that only the constructor sets.
 */
using HtmlAgilityPack;

public class ConnectResponceInfo
{
	public enum STATUS_CODE{
		OK,
		WWW_ERROR,
		WWW_NULL,
		BUNDLE_NOT_FOUND,
		INDEFINITE,
	}

	public STATUS_CODE statusCode;	
	public string infoText;
	public object userInfo;
	private string _url;

	public ConnectResponceInfo(STATUS_CODE sc=STATUS_CODE.INDEFINITE, string it = "", object ui = null, string url_ = "")
	{
		statusCode = sc;
		infoText = it;
		userInfo = ui;
		_url = url_;
	}

	public string url {
		get {
			return _url;
		}
	}
}
