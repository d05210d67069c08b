/*
 * Summarizes one party: its number, power, movement, a long leader_unit value and a Units object
 * holding forward and back long arrays.
 */
namespace Evmelio.Api.Dock
{
	 public class PartyData
	{
		public PartyData()
		{
		}

		 private int _party_no;

		 private int _power;

		 /// <summary>
		 /// movement is an int here, whereas Unit.movement is a float.
		 /// </summary>
		 private int _movement;

		 private long _leader_unit;

		 private Units _units;

		 public int party_no
		{
			get {return this._party_no;}
			set {this._party_no = value;}
		}

		 public int power
		{
			get {return this._power;}
			set {this._power = value;}
		}

		 public int movement
		{
			get {return this._movement;}
			set {this._movement = value;}
		}

		 public long leader_unit
		{
			get {return this._leader_unit;}
			set {this._leader_unit = value;}
		}

		 public Units units
		{
			get {return this._units;}
			set {this._units = value;}
		}
	}

}
