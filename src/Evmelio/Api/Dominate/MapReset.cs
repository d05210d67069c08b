/*
 * Response type with no fields of its own beyond those it inherits from ResponseBase.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Dominate
{
public class MapReset : ResponseBase
{
}
}
