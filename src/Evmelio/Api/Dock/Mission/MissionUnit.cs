/*
 * Has no members of its own, so instances hold only the ResponseBase envelope.
 */
namespace Evmelio.Api.Dock.Mission
{
	 public class MissionUnit : Common.ResponseBase
	{
		public MissionUnit()
		{
		}
	}

}
