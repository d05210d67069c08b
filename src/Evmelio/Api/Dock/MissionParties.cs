/*
 * One mission party: a party number, a long leader unit id and an array of Unit.Units.
 */
namespace Evmelio.Api.Dock
{
	 public class MissionParties
	{
		public MissionParties()
		{
		}

		 private int _party_no;

		 /// <summary>
		 /// Held as a long, unlike the int in LeagueParties, so values beyond the int range fit.
		 /// </summary>
		 private long _leader_unit_id;

		 private Unit.Units[] _units;

		 public int party_no
		{
			get {return this._party_no;}
			set {this._party_no = value;}
		}

		 public long leader_unit_id
		{
			get {return this._leader_unit_id;}
			set {this._leader_unit_id = value;}
		}

		 public Unit.Units[] units
		{
			get {return this._units;}
			set {this._units = value;}
		}
	}

}
