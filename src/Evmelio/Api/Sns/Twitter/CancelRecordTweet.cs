/*
 * Adds no members, so its content is whatever ResponseBase provides.
 */
using Evmelio.Api.Common;


namespace Evmelio.Api.Sns.Twitter
{
    public class CancelRecordTweet : ResponseBase
    {
    }
}
