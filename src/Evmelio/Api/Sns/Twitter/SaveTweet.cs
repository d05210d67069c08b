/*
 * An empty subclass of ResponseBase with no fields or methods of its own.
 */
using Evmelio.Api.Common;


namespace Evmelio.Api.Sns.Twitter
{
    public class SaveTweet : ResponseBase
    {
    }
}
