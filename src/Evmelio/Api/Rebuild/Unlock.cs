/*
 * Declares no members; everything it carries is inherited from ResponseBase.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Rebuild
{
    public class Unlock : ResponseBase
    {
    }
}
