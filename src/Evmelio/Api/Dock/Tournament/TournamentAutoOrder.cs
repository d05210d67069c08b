/*
 * Tournament auto-order response that carries a game user and a TournamentParty array beyond the
 * envelope; unlike the league and mission auto-orders, it has no PartyData array.
 */
namespace Evmelio.Api.Dock.Tournament
{
	 public class TournamentAutoOrder : Common.ResponseBase
	{
		public TournamentAutoOrder()
		{
		}

		 private Common.GameUser _user;

		 private Common.TournamentParty[]

		 _tournamentParties;

		 public Common.GameUser user
		{
			get {return this._user;}
			set {this._user = value;}
		}

		 public Common.TournamentParty[] tournament_parties

		{
			get {return this._tournamentParties;}
			set {this._tournamentParties = value;}
		}
	}

}
