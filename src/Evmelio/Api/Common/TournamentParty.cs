/*
 * Extends PartyBase with one integer power value; Tournament responses carry arrays of it.
 */
namespace Evmelio.Api.Common
{
	 public class TournamentParty : PartyBase
	{
		public TournamentParty()
		{
		}

		 private int _power;

		 public int power
		{
			get {return this._power;}
			set {this._power = value;}
		}
	}

}
