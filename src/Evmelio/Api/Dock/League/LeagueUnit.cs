/*
 * Declares no members of its own, so it carries only the ResponseBase envelope.
 */
namespace Evmelio.Api.Dock.League
{
	 public class LeagueUnit : Common.ResponseBase
	{
		public LeagueUnit()
		{
		}
	}

}
