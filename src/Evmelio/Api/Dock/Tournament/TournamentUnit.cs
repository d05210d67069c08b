/*
 * Carries nothing beyond the inherited ResponseBase envelope fields.
 */
namespace Evmelio.Api.Dock.Tournament
{
	 public class TournamentUnit : Common.ResponseBase
	{
		public TournamentUnit()
		{
		}
	}

}
