/*
 * Declares nothing beyond what ResponseBase already supplies.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Sns.Twitter
{
    public class RecordTweet : ResponseBase
    {
    }
}
