/*
 * Response with no members of its own beyond those inherited from ResponseBase.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Migration
{
	public class migration : ResponseBase
	{
		public migration () {}
	}
}
