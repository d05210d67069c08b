/*
 * Tournament response that adds a game user, party data, skill delete items, tournament parties,
 * inheritance units and pilots to the ResponseBase envelope.
 */
namespace Evmelio.Api.Dock.Tournament
{
	 public class Tournament : Common.ResponseBase
	{
		public Tournament()
		{
		}

		 private Common.GameUser _user;

		 private PartyData[] _party;

		 /// <summary>
		 /// Unlike League, Mission and Party, this uses Common.SkillDeleteItems, whose ms and pilot
		 /// are UnitDataMini records.
		 /// </summary>
		 private Common.SkillDeleteItems _skillDeleteItems;

		 /// <summary>
		 /// Each tournament party is a TournamentParty, which is a PartyBase with an added power
		 /// value.
		 /// </summary>
		 private Common.TournamentParty[] _tournamentParties;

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

		 public Common.SkillDeleteItems skill_delete_items

		{
			get {return this._skillDeleteItems;}
			set {this._skillDeleteItems = value;}
		}

		 public Common.TournamentParty[] tournament_parties

		{
			get {return this._tournamentParties;}
			set {this._tournamentParties = value;}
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
