/*
 * League auto-order response that carries only a game user and a PartyData array on top of the
 * ResponseBase envelope.
 */
namespace Evmelio.Api.Dock.League
{
	 public class LeagueAutoOrder : Common.ResponseBase
	{
		public LeagueAutoOrder()
		{
		}

		 private Common.GameUser _user;

		 private PartyData[] _party;

		 public Common.GameUser user
		{
			get {return this._user;}
			set {this._user = value;}
		}

		 public PartyData[] party
		{
			get {return this._party;}
			set {this._party = value;}
		}
	}

}
