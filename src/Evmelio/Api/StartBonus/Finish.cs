/*
 * A ResponseBase subclass that declares no members of its own.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.StartBonus
{
    public class Finish : ResponseBase
    {
    }
}
