/*
 * League response that adds a game user, party data, achievements, skill delete items, league
 * parties, inheritance units and pilots to the ResponseBase envelope. Each of these payload fields
 * stays null until assigned, unlike the base error and status.
 */
namespace Evmelio.Api.Dock.League
{
	 public class League : Common.ResponseBase
	{
		public League()
		{
		}

		 private Common.GameUser _user;

		 private PartyData[] _party;

		 private Achievements[] _achievements;

		 /// <summary>
		 /// This resolves to Evmelio.Api.Unit.SkillDeleteItems, not the Common class of the same
		 /// name that Tournament uses.
		 /// </summary>
		 private Unit.SkillDeleteItems _skill_delete_items;

		 private LeagueParties[] _league_parties;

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

		 public Achievements[] achievements
		{
			get {return this._achievements;}
			set {this._achievements = value;}
		}

		 public Unit.SkillDeleteItems skill_delete_items

		{
			get {return this._skill_delete_items;}
			set {this._skill_delete_items = value;}
		}

		 public LeagueParties[] league_parties
		{
			get {return this._league_parties;}
			set {this._league_parties = value;}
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
