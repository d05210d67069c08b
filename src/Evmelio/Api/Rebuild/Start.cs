/*
 * A response type that adds no members of its own beyond ResponseBase.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Rebuild
{
    public class Start : ResponseBase
    {
    }
}
