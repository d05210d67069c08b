/*
 * Response holding the leader's user_unit_id and GameUser, the skill-delete, limit-break and
 * remodeling item holdings, the mission, league and tournament party arrays, and the
 * InheritanceUnit and Pilot arrays. LimitBreakItems and RemodelingPartsItems are nested as single
 * objects. All members are get/set properties over private fields with no checks; arrays and
 * objects stay null until assigned.
 */
using System.Xml.Serialization;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;

namespace Evmelio.Api.Unit
{

	public class Index : ResponseBase
	{
		private long _leader_unit_id;
		private GameUser _user;
		/// <summary>
		/// The public delete_item_count property reads and writes this field; its name differs from
		/// the field's and matches the name the attribute gives.
		/// </summary>
		[XmlElement("delete_item_count")]
		private int _deleteItemCount;
		private SkillDeleteItems _skill_delete_items;
		private MissionParties[] _mission_parties;
		private LeagueParties[] _league_parties;
		private TournamentParties[] _tournament_parties;
		private InheritanceUnit[] _units;
		private Pilot[] _pilots;
		private LimitBreakItems _limit_break_items;
		private RemodelingPartsItems _remodeling_parts_items;

		public long leader_unit_id{
			get{ return _leader_unit_id;}
			set{_leader_unit_id = value;}
		}
		public GameUser user{
			get{ return _user;}
			set{_user = value;}
		}
		public int delete_item_count{
			get{ return _deleteItemCount;}
			set{_deleteItemCount = value;}
		}
		public SkillDeleteItems skill_delete_items{
			get{ return _skill_delete_items;}
			set{_skill_delete_items = value;}
		}
		public MissionParties[] mission_parties{
			get{ return _mission_parties;}
			set{_mission_parties = value;}
		}
		public LeagueParties[] league_parties{
			get{ return _league_parties;}
			set{_league_parties = value;}
		}
		public TournamentParties[] tournament_parties{
			get{ return _tournament_parties;}
			set{_tournament_parties = value;}
		}
		public InheritanceUnit[] units{
			get{ return _units;}
			set{_units = value;}
		}
		public Pilot[] pilots{
			get{ return _pilots;}
			set{_pilots = value;}
		}
		public LimitBreakItems limit_break_items{
			get{ return _limit_break_items;}
			set{_limit_break_items = value;}
		}
		public RemodelingPartsItems remodeling_parts_items{
			get{ return _remodeling_parts_items;}
			set{_remodeling_parts_items = value;}
		}
	}

	/// <summary>
	/// Two independent flags, have_item_ms and have_item_pilot, both false by default.
	/// </summary>
	public class LimitBreakItems
	{
		private bool _have_item_ms;
		private bool _have_item_pilot;

		public bool have_item_ms{
			get{ return _have_item_ms;}
			set{_have_item_ms = value;}
		}
		public bool have_item_pilot{
			get{ return _have_item_pilot;}
			set{_have_item_pilot = value;}
		}
	}
	/// <summary>
	/// Carries its own delete_item_count, separate from Index.delete_item_count; setting one does
	/// not change the other.
	/// </summary>
	public class RemodelingPartsItems
	{
		private	bool _have_remodeling_parts;
		private	string _delete_item_name;
		private	int _delete_item_count;

		public bool have_remodeling_parts{
			get{ return _have_remodeling_parts;}
			set{_have_remodeling_parts = value;}
		}
		public string delete_item_name{
			get{ return _delete_item_name;}
			set{_delete_item_name = value;}
		}
		public int delete_item_count{
			get{ return _delete_item_count;}
			set{_delete_item_count = value;}
		}
	}

}
