/*
 * Adds no members, so it carries just the ResponseBase envelope fields.
 */
namespace Evmelio.Api.Debug
{
	 public class UserReset : Common.ResponseBase
	{
		public UserReset()
		{
		}
	}

}
