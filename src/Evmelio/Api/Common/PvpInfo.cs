/*
 * Carries a PvP link string and a league point count; league_point reads and writes the
 * _leaguePoint field.
 */
namespace Evmelio.Api.Common
{
	 public class PvpInfo
	{
		public PvpInfo()
		{
		}

		 private string _link;

		 private int _leaguePoint;

		 public string link
		{
			get {return this._link;}
			set {this._link = value;}
		}

		 public int league_point
		{
			get {return this._leaguePoint;}
			set {this._leaguePoint = value;}
		}
	}

}
