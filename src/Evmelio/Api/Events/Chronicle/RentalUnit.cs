/*
 * Describes one rental unit: level and experience, stats split into totals and ms_ and pilot_
 * parts, costs, rarity, priorities and type, plus lists of skills, matches, special effects and
 * series. It derives from ResponseBase even though Rental uses it as an array element. Every
 * property stores and returns its field with no checks or computation, so each value must be set
 * on its own.
 */
using System;
using System.Collections.Generic;
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {

public class RentalUnit : ResponseBase
{
	/// <summary>
	/// Held as a long while unit_id is an int; keep the wider type when copying it into other
	/// models.
	/// </summary>
	private long _user_unit_id;
	private int _unit_id;
	private int _level;
	private int _exp;
	/// <summary>
	/// These explicit zero initializers equal the default int value, so they change nothing at
	/// runtime.
	/// </summary>
	private int _limitover_part = 0;
	private int _rank = 0;
	private int _max_level = 0;
	/// <summary>
	/// attack, defense and speed are stored separately from their ms_ and pilot_ parts, so changing
	/// a part does not update the total.
	/// </summary>
	private int _attack;
	private int _defense;
	private int _speed = 0;
	private int _ms_attack = 0;
	private int _ms_defense = 0;
	private int _ms_speed = 0;
	private int _pilot_attack = 0;
	private int _pilot_defense = 0;
	private int _pilot_speed = 0;
	private int _field_type = 0;
	/// <summary>
	/// total_cost is independent of ms_cost and pilot_cost: setting ms_cost to 10 and pilot_cost to
	/// 5 leaves total_cost at 0 until it is set itself.
	/// </summary>
	private int _total_cost = 0;
	private int _ms_cost = 0;
	private int _pilot_cost = 0;
	private int _rarity = 0;
	private int _attack_priority = 0;
	private int _defense_priority = 0;
	private int _ms_type = 0;
	private string _ms_name;
	private int _power = 0;
	private int _max_skill;
	/// <summary>
	/// The only float stat; every other stat here is a whole number.
	/// </summary>
	private float _movement = 0f;
	/// <summary>
	/// Held as a long, while MsMatches.pilot_id is an int, so comparing the two widens the int.
	/// </summary>
	private long	_pilot_id;
	/// <summary>
	/// Creation time kept as a raw string; nothing here parses it.
	/// </summary>
	private string _created;
	private long	_sale_price;
	private bool _aura = false;
	/// <summary>
	/// awake_count and awake_target are separate values, and setting one never changes the other.
	/// </summary>
	private int _awake_count = 0;
	private bool _awake_target = false;
	private bool _skill_ms = false;
	/// <summary>
	/// The collections default to null, unlike the zero-valued ints, so check them before
	/// iterating.
	/// </summary>
	private System.Collections.Generic.List<Skills> _skills;
	private ForceSkill _force_skill;
	/// <summary>
	/// Each MsMatches entry pairs a pilot id with a match value.
	/// </summary>
	private System.Collections.Generic.List<MsMatches> _ms_matches;
	/// <summary>
	/// Each SpecialEffects entry holds a type string, a target string and a float ratio.
	/// </summary>
	private System.Collections.Generic.List<SpecialEffects> _special_effects;
	private bool _is_view_3d;
	private System.Collections.Generic.List<Series> _series;
	/// <summary>
	/// terms_unit_name, terms_destory_count and destory_count are plain values, and nothing here
	/// links them to one another.
	/// </summary>
	private string _terms_unit_name;
	private int _terms_destory_count = 0;
	private int _destory_count = 0;
	
	public RentalUnit ()
	{
	}

	public long user_unit_id {
		get {
			return this._user_unit_id;
		}
		set {
			this._user_unit_id = value;
		}
	}

	public int unit_id {
		get {
			return this._unit_id;
		}
		set {
			this._unit_id = value;
		}
	}

	public int level {
		get {
			return this._level;
		}
		set {
			this._level = value;
		}
	}

	public int exp {
		get {
			return this._exp;
		}
		set {
			this._exp = value;
		}
	}

	public int limitover_part {
		get {
			return this._limitover_part;
		}
		set {
			this._limitover_part = value;
		}
	}

	public int rank {
		get {
			return this._rank;
		}
		set {
			this._rank = value;
		}
	}

	public int max_level {
		get {
			return this._max_level;
		}
		set {
			this._max_level = value;
		}
	}

	public int attack {
		get {
			return this._attack;
		}
		set {
			this._attack = value;
		}
	}

	public int defense {
		get {
			return this._defense;
		}
		set {
			this._defense = value;
		}
	}

	public int speed {
		get {
			return this._speed;
		}
		set {
			this._speed = value;
		}
	}

	public int ms_attack {
		get {
			return this._ms_attack;
		}
		set {
			this._ms_attack = value;
		}
	}

	public int ms_defense {
		get {
			return this._ms_defense;
		}
		set{
			this._ms_defense = value;
		}
	}

	public int ms_speed {
		get {
			return this._ms_speed;
		}
		set {
			this._ms_speed = value;
		}
	}

	public int pilot_attack {
		get {
			return this._pilot_attack;
		}
		set {
			this._pilot_attack = value;
		}
	}

	public int pilot_defense {
		get {
			return this._pilot_defense;
		}
		set {
			this._pilot_defense = value;
		}
	}

	public int pilot_speed {
		get {
			return this._pilot_speed;
		}
		set {
			this._pilot_speed = value;
		}
	}

	public int field_type {
		get {
			return this._field_type;
		}
		set {
			this._field_type = value;
		}
	}

	public int total_cost {
		get {
			return this._total_cost;
		}
		set {
			this._total_cost = value;
		}
	}

	public int ms_cost {
		get {
			return this._ms_cost;
		}
		set {
			this._ms_cost = value;
		}
	}
	public int pilot_cost {
		get {
			return this._pilot_cost;
		}
		set {
			this._pilot_cost = value;
		}
	}

	public int rarity {
		get {
			return this._rarity;
		}
		set {
			this._rarity = value;
		}
	}

	public int attack_priority {
		get {
			return this._attack_priority;
		}
		set {
			this._attack_priority = value;
		}
	}

	public int defense_priority {
		get {
			return this._defense_priority;
		}
		set {
			this._defense_priority = value;
		}
	}

	public int ms_type {
		get {
			return this._ms_type;
		}
		set {
			this._ms_type = value;
		}
	}

	public String ms_name {
		get {
			return this._ms_name;
		}
		set {
			this._ms_name = value;
		}
	}

	public int power {
		get {
			return this._power;
		}
		set {
			this._power = value;
		}
	}

	public int max_skill {
		get {
			return this._max_skill;
		}
		set {
			this._max_skill = value;
		}
	}

	public float movement {
		get {
			return this._movement;
		}
		set {
			this._movement = value;
		}
	}

	public long pilot_id {
		get {
			return this._pilot_id;
		}
		set {
			this._pilot_id = value;
		}
	}

	public string created {
		get {
			return this._created;
		}
		set {
			this._created = value;
		}
	}

	/// <summary>
	/// sale_price is a long even though the costs above are ints.
	/// </summary>
	public long	sale_price {
		get {
			return this._sale_price;
		}
		set {
			this._sale_price = value;
		}
	}

	public bool aura {
		get {
			return this._aura;
		}
		set {
			this._aura = value;
		}
	}

	public int awake_count {
		get {
			return this._awake_count;
		}
		set {
			this._awake_count = value;
		}
	}

	public bool awake_target {
		get {
			return this._awake_target;
		}
		set {
			this._awake_target = value;
		}
	}

	public bool skill_ms {
		get {
			return this._skill_ms;
		}
		set {
			this._skill_ms = value;
		}
	}

	/// <summary>
	/// Returns the stored list itself, so adding to it changes this unit's skills.
	/// </summary>
	public System.Collections.Generic.List<Skills> skills {
		get {
			return this._skills;
		}
		set {
			this._skills = value;
		}
	}

	/// <summary>
	/// A single ForceSkill object rather than a list, and it starts null.
	/// </summary>
	public ForceSkill force_skill {
		get {
			return this._force_skill;
		}
		set {
			this._force_skill = value;
		}
	}

	public System.Collections.Generic.List<MsMatches> ms_matches {
		get {
			return this._ms_matches;
		}
		set {
			this._ms_matches = value;
		}
	}

	public System.Collections.Generic.List<SpecialEffects> special_effects {
		get {
			return this._special_effects;
		}
		set {
			this._special_effects = value;
		}
	}

	public bool is_view_3d {
		get {
			return this._is_view_3d;
		}
		set {
			this._is_view_3d = value;
		}
	}

	public System.Collections.Generic.List<Series> series {
		get {
			return this._series;
		}
		set {
			this._series = value;
		}
	}

	public string terms_unit_name {
		get {
			return this._terms_unit_name;
		}
		set {
			this._terms_unit_name = value;
		}
	}
	
	public int terms_destory_count {
		get {
			return this._terms_destory_count;
		}
		set {
			this._terms_destory_count = value;
		}
	}
	
	public int destory_count {
		get {
			return this._destory_count;
		}
		set {
			this._destory_count = value;
		}
	}
	
}
}
