// Stands in for the native web view's cookie store: there is no native web view here, so setting a cookie changes nothing.
public class CookieManager
{
	public static readonly CookieManager Manager = new CookieManager();

	public void SetCookie(string name, string value, string path, string domain)
	{
	}
}
