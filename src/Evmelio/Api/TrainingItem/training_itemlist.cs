/*
 * Defines the data carried by two training responses: training_itemlist holds an Item array plus
 * one unit_data and one pilot_data, while training_unit holds the same unit and pilot pair beside
 * two experience limits. unit_data and pilot_data each nest Skill and Series arrays and their own
 * match arrays, and unit_data adds RemodelingParts and a ForceSkill. Every member is a public
 * get/set property over a private field with no checks, so nulls, negatives and out-of-range
 * values pass through untouched. Reference fields start null and numbers start at zero until
 * assigned, so readers must guard each nested array.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.TrainingItem
{
	/// <summary>
	/// Response pairing an Item array with one unit_data and one pilot_data; the three are separate
	/// references, so any of them can be null while the others are set.
	/// </summary>
	public class training_itemlist : ResponseBase
	{
		/// <summary>
		/// Stays null until assigned; a null array and an empty one are different states, so loops
		/// over items need a null check first.
		/// </summary>
		private Item[] _items;
		private unit_data _unit;
		private pilot_data _pilot;

		public Item[] items{
			get{ return _items;}
			set{_items = value;}
		}
		public unit_data unit{
			get{ return _unit;}
			set{_unit = value;}
		}
		public pilot_data pilot{
			get{ return _pilot;}
			set{_pilot = value;}
		}
	}

	/// <summary>
	/// One item entry; item_count and upper_add_limit_exp are plain ints with no lower bound
	/// enforced, so a count of 0 or a negative value is stored exactly as given.
	/// </summary>
	public class Item
	{
		private int _item_id;
		private string _item_name;
		private string _explain;
		private int _item_count;
		private int _upper_add_limit_exp;

		public int item_id{
			get{ return _item_id;}
			set{_item_id = value;}
		}
		public string item_name{
			get{ return _item_name;}
			set{_item_name = value;}
		}
		public string explain{
			get{ return _explain;}
			set{_explain = value;}
		}
		public int item_count{
			get{ return _item_count;}
			set{_item_count = value;}
		}
		public int upper_add_limit_exp{
			get{ return _upper_add_limit_exp;}
			set{_upper_add_limit_exp = value;}
		}
	}

	/// <summary>
	/// Pilot record whose attack and defense are strings, while unit_data keeps attack and defense
	/// as ints, so moving a value between the two needs a parse or a ToString. Its identifiers
	/// differ in width as well: user_unit_id and ms_id are long, unit_id is int.
	/// </summary>
	public class pilot_data
	{
		private long _user_unit_id;
		private int _unit_id;
		private int _level;
		private int _max_level;
		private int _exp;
		private int _limitover_part;
		private int _rank;
		private int _rarity;
		private string _attack;
		private string _defense;
		private int _speed;
		private int _total_cost;
		private string _pilot_name;
		private long _ms_id;
		private int _pilot_type;
		private	int _power;
		private int _max_skill;
		/// <summary>
		/// Kept as the raw string received; nothing here parses it into a date.
		/// </summary>
		private string _created;
		private long _sale_price;
		private bool _aura;
		private Affiliation _affiliation;
		private Series[] _series;
		private string _sex;
		/// <summary>
		/// skills and pilot_skill are two independent Skill arrays; writing to one never changes
		/// the other, and either may be null while the other is set.
		/// </summary>
		private Skill[] _skills;
		private Skill[] _pilot_skill;
		private PilotMatche[] _pilot_matches;

		public long user_unit_id{
			get{ return _user_unit_id;}
			set{_user_unit_id = value;}
		}
		public int unit_id{
			get{ return _unit_id;}
			set{_unit_id = value;}
		}
		public int level{
			get{ return _level;}
			set{_level = value;}
		}
		public int max_level{
			get{ return _max_level;}
			set{_max_level = value;}
		}
		public int exp{
			get{ return _exp;}
			set{_exp = value;}
		}
		public int limitover_part{
			get{ return _limitover_part;}
			set{_limitover_part = value;}
		}
		public int rank{
			get{ return _rank;}
			set{_rank = value;}
		}
		public int rarity{
			get{ return _rarity;}
			set{ _rarity = value;}
		}
		public string attack{
			get{ return _attack;}
			set{_attack = value;}
		}
		public string defense{
			get{ return _defense;}
			set{_defense = value;}
		}
		public int speed{
			get{ return _speed;}
			set{ _speed = value;}
		}
		public int total_cost{
			get{ return _total_cost;}
			set{_total_cost = value;}
		}
		public string pilot_name{
			get{ return _pilot_name;}
			set{_pilot_name = value;}
		}
		public long ms_id{
			get{ return _ms_id;}
			set{_ms_id = value;}
		}
		public int pilot_type{
			get{ return _pilot_type;}
			set{_pilot_type = value;}
		}
		public int power{
			get{ return _power;}
			set{_power = value;}
		}
		public int max_skill{
			get{ return _max_skill;}
			set{_max_skill = value;}
		}
		public string created{
			get{ return _created;}
			set{_created = value;}
		}
		public long sale_price{
			get{ return _sale_price;}
			set{_sale_price = value;}
		}
		public bool aura{
			get{ return _aura;}
			set{_aura = value;}
		}
		public Affiliation affiliation{
			get{ return _affiliation;}
			set{_affiliation = value;}
		}
		public Series[] series{
			get{ return _series;}
			set{_series = value;}
		}
		public string sex{
			get{ return _sex;}
			set{_sex = value;}
		}
		public Skill[] skills{
			get{ return _skills;}
			set{_skills = value;}
		}
		public Skill[] pilot_skill{
			get{ return _pilot_skill;}
			set{_pilot_skill = value;}
		}
		public PilotMatche[] pilot_matches{
			get{ return _pilot_matches;}
			set{_pilot_matches = value;}
		}
	}
	/// <summary>
	/// id, name and image are all strings, so ids compare by text: "01" and "1" are not equal.
	/// </summary>
	public class Affiliation
	{
		private string _id;
		private string _name;
		private string _image;

		public string id{
			get{ return _id;}
			set{_id = value;}
		}
		public string name{
			get{ return _name;}
			set{_name = value;}
		}
		public string image{
			get{ return _image;}
			set{_image = value;}
		}
	}
	/// <summary>
	/// Pairs an int ms_id with a match value. pilot_data.ms_id is a long, so copying it here needs
	/// an explicit cast; in an unchecked context a value such as 3,000,000,000 wraps to
	/// -1,294,967,296.
	/// </summary>
	public class PilotMatche
	{
		private int _ms_id;
		private int _match;

		public int ms_id{
			get{ return _ms_id;}
			set{_ms_id = value;}
		}
		public int match{
			get{ return _match;}
			set{_match = value;}
		}
	}

	/// <summary>
	/// Unit record that stores ms_ and pilot_ prefixed attack, defense, speed and cost values
	/// beside the unprefixed attack, defense, speed and total_cost. Nothing in this class derives
	/// the combined values from the parts, so whoever fills it must set each one; changing
	/// ms_attack alone leaves attack as it was.
	/// </summary>
	public class unit_data
	{
		private	long _user_unit_id;
		private	int _unit_id;
		private	int _level;
		private	int _max_level;
		private	int _exp;
		private	int _limitover_part;
		private	int _rank;
		private	int _speed;
		private	int _ms_attack;
		private	int _ms_defense;
		private	int _total_cost;
		private	int _pilot_attack;
		private	int _pilot_defense;
		private	int _pilot_speed;
		private	int _pilot_cost;
		private	int _attack;
		private	int _defense;
		private	int _ms_speed;
		private	int _ms_cost;
		private	int _field_type;
		private	int _rarity;
		private	int _attack_priority;
		private	int _defense_priority;
		private	int _ms_type;
		private	string _ms_name;
		private	int _power;
		private	int _max_skill;
		private	string _movement;
		/// <summary>
		/// long here, while MSMatche.pilot_id and LeaderInfo.pilot_id are int, so a value above
		/// int.MaxValue cannot be copied across without a narrowing cast.
		/// </summary>
		private	long _pilot_id;
		private	string _created;
		private	long _sale_price;
		private	bool _aura;
		private	int _awake_count;
		private	bool _awake_target;
		private	bool _skill_ms;
		private	int _skill_type;
		private	Skill[] _skills;
		/// <summary>
		/// Written in full because this file has no using directive for Evmelio.Api.Unit.
		/// </summary>
		private	Evmelio.Api.Unit.ForceSkill _force_skill;
		private	bool _is_view_3d;
		private	Series[] _series;
		private	MSMatche[] _ms_matches;
		/// <summary>
		/// remodeling_ms and remodeling_parts are set independently; nothing ties the flag to the
		/// array being non-null or non-empty.
		/// </summary>
		private bool _remodeling_ms;
		private RemodelingParts[] _remodeling_parts;

		public long user_unit_id{
			get{ return _user_unit_id;}
			set{_user_unit_id = value;}
		}
		public int unit_id{
			get{ return _unit_id;}
			set{_unit_id = value;}
		}
		public int level{
			get{ return _level;}
			set{_level = value;}
		}
		public int max_level{
			get{ return _max_level;}
			set{_max_level = value;}
		}
		public int exp{
			get{ return _exp;}
			set{_exp = value;}
		}
		public int limitover_part{
			get{ return _limitover_part;}
			set{_limitover_part = value;}
		}
		public int rank{
			get{ return _rank;}
			set{_rank = value;}
		}
		public int speed{
			get{ return _speed;}
			set{_speed = value;}
		}
		public int ms_attack{
			get{ return _ms_attack;}
			set{_ms_attack = value;}
		}
		public int ms_defense{
			get{ return _ms_defense;}
			set{_ms_defense = value;}
		}
		public int total_cost{
			get{ return _total_cost;}
			set{_total_cost = value;}
		}
		public int pilot_attack{
			get{ return _pilot_attack;}
			set{_pilot_attack = value;}
		}
		public int pilot_defense{
			get{ return _pilot_defense;}
			set{_pilot_defense = value;}
		}
		public int pilot_speed{
			get{ return _pilot_speed;}
			set{_pilot_speed = value;}
		}
		public int pilot_cost{
			get{ return _pilot_cost;}
			set{_pilot_cost = value;}
		}
		public int attack{
			get{ return _attack;}
			set{_attack = value;}
		}
		public int defense{
			get{ return _defense;}
			set{_defense = value;}
		}
		public int ms_speed{
			get{ return _ms_speed;}
			set{_ms_speed = value;}
		}
		public int ms_cost{
			get{ return _ms_cost;}
			set{_ms_cost = value;}
		}
		public int field_type{
			get{ return _field_type;}
			set{_field_type = value;}
		}
		public int rarity{
			get{ return _rarity;}
			set{_rarity = value;}
		}
		public int attack_priority{
			get{ return _attack_priority;}
			set{_attack_priority = value;}
		}
		public int defense_priority{
			get{ return _defense_priority;}
			set{_defense_priority = value;}
		}
		public int ms_type{
			get{ return _ms_type;}
			set{_ms_type = value;}
		}
		public string ms_name{
			get{ return _ms_name;}
			set{_ms_name = value;}
		}
		public int power{
			get{ return _power;}
			set{_power = value;}
		}
		public int max_skill{
			get{ return _max_skill;}
			set{_max_skill = value;}
		}
		public string movement{
			get{ return _movement;}
			set{_movement = value;}
		}
		public long pilot_id{
			get{ return _pilot_id;}
			set{_pilot_id = value;}
		}
		public string created{
			get{ return _created;}
			set{_created = value;}
		}
		public long sale_price{
			get{ return _sale_price;}
			set{_sale_price = value;}
		}
		public bool aura{
			get{ return _aura;}
			set{_aura = value;}
		}
		public int awake_count{
			get{ return _awake_count;}
			set{_awake_count = value;}
		}
		public bool awake_target{
			get{ return _awake_target;}
			set{_awake_target = value;}
		}
		public bool skill_ms{
			get{ return _skill_ms;}
			set{_skill_ms = value;}
		}
		public int skill_type{
			get{ return _skill_type;}
			set{_skill_type = value;}
		}
		public Skill[] skills{
			get{ return _skills;}
			set{_skills = value;}
		}
		public Evmelio.Api.Unit.ForceSkill force_skill{
			get{ return _force_skill;}
			set{_force_skill = value;}
		}
		public bool is_view_3d{
			get{ return _is_view_3d;}
			set{_is_view_3d = value;}
		}
		public Series[] series{
			get{ return _series;}
			set{_series = value;}
		}
		public MSMatche[] ms_matches{
			get{ return _ms_matches;}
			set{_ms_matches = value;}
		}
		public bool remodeling_ms{
			get{ return _remodeling_ms;}
			set{_remodeling_ms = value;}
		}
		public RemodelingParts[] remodeling_parts{
			get{ return _remodeling_parts;}
			set{_remodeling_parts = value;}
		}
	}
	/// <summary>
	/// One remodeling part: up_cost plus up_base_attack, up_base_defense and up_base_speed values.
	/// They are stored as given, and nothing in this class applies them to a unit_data or checks
	/// their sign.
	/// </summary>
	public class RemodelingParts{
		private int _type;
		private int _item_id;
		private string _name;
		private string _explain;
		private int _up_cost;
		private int _up_base_attack;
		private int _up_base_defense;
		private int _up_base_speed;
		public int type{
			get{ return _type;}
			set{_type = value;}
		}
		public int item_id{
			get{ return _item_id;}
			set{_item_id = value;}
		}
		public string name{
			get{ return _name;}
			set{_name = value;}
		}
		public string explain{
			get{ return _explain;}
			set{_explain = value;}
		}
		public int up_cost{
			get{ return _up_cost;}
			set{_up_cost = value;}
		}
		public int up_base_attack{
			get{ return _up_base_attack;}
			set{_up_base_attack = value;}
		}
		public int up_base_defense{
			get{ return _up_base_defense;}
			set{_up_base_defense = value;}
		}
		public int up_base_speed{
			get{ return _up_base_speed;}
			set{_up_base_speed = value;}
		}
	}

	/// <summary>
	/// Skill entry with level/max_level and exp/max_exp pairs; the setters enforce neither level
	/// &lt;= max_level nor exp &lt;= max_exp, so exp 120 with max_exp 100 is stored as is.
	/// org_skill and deletable are separate flags with no rule linking them.
	/// </summary>
	public class Skill
	{
		private int _slot;
		private bool _org_skill;
		private bool _deletable;
		private int _skill_id;
		private string _name;
		private int _level;
		private int _max_level;
		private int _exp;
		private int _max_exp;
		private string _explain;
		private int _icon_type;
		private int _skill_type;

		public int slot{
			get{ return _slot;}
			set{_slot = value;}
		}
		public bool org_skill{
			get{ return _org_skill;}
			set{_org_skill = value;}
		}
		public bool deletable{
			get{ return _deletable;}
			set{_deletable = value;}
		}
		public int skill_id{
			get{ return _skill_id;}
			set{_skill_id = value;}
		}
		public string name{
			get{ return _name;}
			set{_name = value;}
		}
		public int level{
			get{ return _level;}
			set{_level = value;}
		}
		public int max_level{
			get{ return _max_level;}
			set{_max_level = value;}
		}
		public int exp{
			get{ return _exp;}
			set{_exp = value;}
		}
		public int max_exp{
			get{ return _max_exp;}
			set{_max_exp = value;}
		}
		public string explain{
			get{ return _explain;}
			set{_explain = value;}
		}
		public int icon_type{
			get{ return _icon_type;}
			set{_icon_type = value;}
		}
		public int skill_type{
			get{ return _skill_type;}
			set{_skill_type = value;}
		}
	}

	/// <summary>
	/// Series record; series_id is a string, so ids compare by text, not by number.
	/// </summary>
	public class Series
	{
		private string _series_id;
		private string _name;

		public string series_id{
			get{ return _series_id;}
			set{_series_id = value;}
		}
		public string name{
			get{ return _name;}
			set{_name = value;}
		}
	}

	/// <summary>
	/// Counterpart of PilotMatche keyed by an int pilot_id instead of an ms_id;
	/// unit_data.ms_matches holds these, as pilot_data.pilot_matches holds PilotMatche.
	/// </summary>
	public class MSMatche
	{
		private	int _pilot_id;
		private	int _match;

		public int pilot_id{
			get{ return _pilot_id;}
			set{_pilot_id = value;}
		}
		public int match{
			get{ return _match;}
			set{_match = value;}
		}
	}

	/// <summary>
	/// Response carrying add_limit_exp and upper_limit beside the same unit_data and pilot_data
	/// types used by training_itemlist, so code that reads unit and pilot from one response can
	/// read them from the other. Both limits are ints that default to 0 when not set.
	/// </summary>
	public class training_unit : ResponseBase
	{
		private int _add_limit_exp;
		private int _upper_limit;
		private unit_data _unit;
		private pilot_data _pilot;

		public int add_limit_exp{
			get{ return _add_limit_exp;}
			set{_add_limit_exp = value;}
		}
		public int upper_limit{
			get{ return _upper_limit;}
			set{_upper_limit = value;}
		}
		public unit_data unit{
			get{ return _unit;}
			set{_unit = value;}
		}
		public pilot_data pilot{
			get{ return _pilot;}
			set{_pilot = value;}
		}
	}

}
