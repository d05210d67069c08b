/*
 * Dock party response that adds a game user, a PartyData array, skill delete items, inheritance
 * units and pilots to the ResponseBase envelope. It is the League and Mission shape without their
 * extra party lists.
 */
namespace Evmelio.Api.Dock
{
	 public class Party : Common.ResponseBase
	{
		public Party()
		{
		}

		 private Common.GameUser _user;

		 private PartyData[] _party;

		 private Unit.SkillDeleteItems _skill_delete_items;

		 private Unit.InheritanceUnit[] _units;

		 private Unit.Pilot[] _pilots;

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

		 public Unit.SkillDeleteItems skill_delete_items

		{
			get {return this._skill_delete_items;}
			set {this._skill_delete_items = value;}
		}

		 public Unit.InheritanceUnit[] units
		{
			get {return this._units;}
			set {this._units = value;}
		}

		 public Unit.Pilot[] pilots
		{
			get {return this._pilots;}
			set {this._pilots = value;}
		}
	}

}
