// Stands in for the Twitter sign-in and posting plug-in: it never signs in, so every call reports failure.
using System.Collections;

namespace Twitter
{
	public class RequestTokenResponse
	{
		public string Token;
	}

	public class AccessTokenResponse
	{
		public string Token;
		public string TokenSecret;
		public string UserId;
		public string ScreenName;
	}

	/// <summary>
	/// Each call is a coroutine that answers once, a frame later, with success false.
	/// </summary>
	public static class API
	{
		public static IEnumerator GetRequestToken (string consumerKey, string consumerSecret, RequestTokenCallback callback)
		{
			yield return null;
			callback (false, null);
		}

		public static void OpenAuthorizationPage (string requestToken)
		{
		}

		public static IEnumerator GetAccessToken (string consumerKey, string consumerSecret, string requestToken, string pin, AccessTokenCallback callback)
		{
			yield return null;
			callback (false, null);
		}

		public static IEnumerator PostTweet (string text, string mediaIds, string consumerKey, string consumerSecret, AccessTokenResponse response, PostTweetCallback callback)
		{
			yield return null;
			callback (false, "Not signed in.");
		}

		public static IEnumerator PhotoUpload (byte[] photo, string consumerKey, string consumerSecret, AccessTokenResponse response, PhotoUploadCallback callback)
		{
			yield return null;
			callback (false, string.Empty);
		}
	}
}
