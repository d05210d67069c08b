/*
 * Callback delegates for access token and request token responses, photo upload and tweet posting;
 * each reports success first, then its data.
 */
namespace Twitter
{
    public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);

    public delegate void PhotoUploadCallback(bool success, string uploadMediaIds);

    /// <summary>
    /// tweetData defaults to an empty string, so invoking the delegate can omit it.
    /// </summary>
    public delegate void PostTweetCallback(bool success, string name, string tweetData = "");

    public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);
}
