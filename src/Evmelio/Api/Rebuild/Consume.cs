/*
 * Adds no members; the response carries only what ResponseBase defines.
 */
using Evmelio.Api.Common;
using MiniJSON;

namespace Evmelio.Api.Rebuild
{
	public class Consume : ResponseBase
	{
		public Consume()
		{
		}
	}
}
