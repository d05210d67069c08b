/*
 * Holds a unit's full stat snapshot as carried by remodeling_use.unit: ids, level and exp
 * counters, combined, ms_ and pilot_ stats, costs, type codes, flags, skill and series arrays, and
 * a before_ set of cost, attack, defense and speed beside the current values. It mirrors unit_data
 * almost member for member, but drops skill_type, adds the four before_ values, and types
 * remodeling_parts as parts[] instead of have_remodeling_parts[]. Every member is a plain get/set
 * pair with no checks, so arrays stay null until assigned.
 */
using Evmelio.Api.Unit;
using LitJson;

namespace Evmelio.Api.Remodeling
{
    public class remodeling_unit_data
    {
        /// <summary>
        /// user_unit_id is a long while unit_id is an int; they are separate numbers and neither is
        /// derived from the other.
        /// </summary>
        private long _user_unit_id;
        private int _unit_id;
        private int _level;
        private int _exp;
        /// <summary>
        /// limitover_part, rank and max_level are stored independently; nothing keeps level at or
        /// below max_level.
        /// </summary>
        private int _limitover_part;
        private int _rank;
        private int _max_level;
        /// <summary>
        /// attack, defense and speed sit beside ms_ and pilot_ versions and no code here sums them,
        /// so attack equals ms_attack plus pilot_attack, e.g. 80 and 40 giving 120, only if the
        /// data arrives that way.
        /// </summary>
        private int _attack;
        private int _defense;
        private int _speed;
        private int _ms_attack;
        private int _ms_defense;
        private int _ms_speed;
        private int _pilot_attack;
        private int _pilot_defense;
        private int _pilot_speed;
        private int _field_type;
        /// <summary>
        /// total_cost, ms_cost and pilot_cost follow the same pattern: three stored ints with no
        /// sum enforced.
        /// </summary>
        private int _total_cost;
        private int _ms_cost;
        private int _pilot_cost;
        private int _rarity;
        private int _attack_priority;
        private int _defense_priority;
        private int _ms_type;
        private string _ms_name;
        private int _power;
        private int _max_skill;
        private string _movement;
        /// <summary>
        /// pilot_id is a long here while MSMatche.pilot_id is an int; comparing them widens the
        /// int, and values above int.MaxValue can never match.
        /// </summary>
        private long _pilot_id;
        /// <summary>
        /// created and movement are kept as strings and never parsed here.
        /// </summary>
        private string _created;
        /// <summary>
        /// sale_price is a long, unlike the int costs.
        /// </summary>
        private long _sale_price;
        /// <summary>
        /// aura, awake_target, skill_ms and is_view_3d are bools, while awake_count is an int that
        /// nothing bounds.
        /// </summary>
        private bool _aura;
        private int _awake_count;
        private bool _awake_target;
        private bool _skill_ms;
        /// <summary>
        /// The Skill, MSMatche and Series arrays default to null, not empty, so check them before
        /// iterating.
        /// </summary>
        private Skill[] _skills;

        private ForceSkill _force_skill;
        private MSMatche[] _ms_matches;
        private bool _is_view_3d;
        private Series[] _series;
        /// <summary>
        /// The before_ values sit beside attack, defense, speed and total_cost so both states
        /// travel together; before_attack 100 and attack 115 give a change of 15, a difference any
        /// caller computes itself.
        /// </summary>
        private int _before_cost;
        private int _before_attack;
        /// <summary>
        /// before_defense reads and writes this field; keep that pairing if either name changes.
        /// </summary>
        private int _before_defenes;
        private int _before_speed;
        /// <summary>
        /// This array is of parts, not remodeling_parts; remodeling_use also holds a separate
        /// remodeling_parts[] at its top level.
        /// </summary>
        private parts[] _remodeling_parts;

        public long user_unit_id
        {
            get { return this._user_unit_id; }
            set { this._user_unit_id = value; }
        }

        public int unit_id
        {
            get { return this._unit_id; }
            set { this._unit_id = value; }
        }

        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }

        public int exp
        {
            get { return this._exp; }
            set { this._exp = value; }
        }
        public int limitover_part
        {
            get { return this._limitover_part; }
            set { this._limitover_part = value; }
        }
        public int rank
        {
            get { return this._rank; }
            set { this._rank = value; }
        }
        public int max_level
        {
            get { return this._max_level; }
            set { this._max_level = value; }
        }
        public int attack
        {
            get { return this._attack; }
            set { this._attack = value; }
        }
        public int defense
        {
            get { return this._defense; }
            set { this._defense = value; }
        }
        public int speed
        {
            get { return this._speed; }
            set { this._speed = value; }
        }
        public int ms_attack
        {
            get { return this._ms_attack; }
            set { this._ms_attack = value; }
        }
        public int ms_defense
        {
            get { return this._ms_defense; }
            set { this._ms_defense = value; }
        }
        public int ms_speed
        {
            get { return this._ms_speed; }
            set { this._ms_speed = value; }
        }

        public int pilot_attack
        {
            get { return this._pilot_attack; }
            set { this._pilot_attack = value; }
        }
        public int pilot_defense
        {
            get { return this._pilot_defense; }
            set { this._pilot_defense = value; }
        }
        public int pilot_speed
        {
            get { return this._pilot_speed; }
            set { this._pilot_speed = value; }
        }

        public int field_type
        {
            get { return this._field_type; }
            set { this._field_type = value; }
        }

        public int total_cost
        {
            get { return this._total_cost; }
            set { this._total_cost = value; }
        }
        public int ms_cost
        {
            get { return this._ms_cost; }
            set { this._ms_cost = value; }
        }
        public int pilot_cost
        {
            get { return this._pilot_cost; }
            set { this._pilot_cost = value; }
        }
        public int rarity
        {
            get { return this._rarity; }
            set { this._rarity = value; }
        }
        public int attack_priority
        {
            get { return this._attack_priority; }
            set { this._attack_priority = value; }
        }
        public int defense_priority
        {
            get { return this._defense_priority; }
            set { this._defense_priority = value; }
        }
        public int ms_type
        {
            get { return this._ms_type; }
            set { this._ms_type = value; }
        }
        public string ms_name
        {
            get { return this._ms_name; }
            set { this._ms_name = value; }
        }
        public int power
        {
            get { return this._power; }
            set { this._power = value; }
        }
        public int max_skill
        {
            get { return this._max_skill; }
            set { this._max_skill = value; }
        }
        public string movement
        {
            get { return this._movement; }
            set { this._movement = value; }
        }
        public long pilot_id
        {
            get { return this._pilot_id; }
            set { this._pilot_id = value; }
        }
        public string created
        {
            get { return this._created; }
            set { this._created = value; }
        }
        public long sale_price
        {
            get { return this._sale_price; }
            set { this._sale_price = value; }
        }
        public bool aura
        {
            get { return this._aura; }
            set { this._aura = value; }
        }
        public int awake_count
        {
            get { return this._awake_count; }
            set { this._awake_count = value; }
        }
        public bool awake_target
        {
            get { return this._awake_target; }
            set { this._awake_target = value; }
        }
        public bool skill_ms
        {
            get { return this._skill_ms; }
            set { this._skill_ms = value; }
        }

        /// <summary>
        /// The getter returns the same array reference that was set, so callers that modify its
        /// elements change this object's data too.
        /// </summary>
        public Skill[] skills
        {
            get { return this._skills; }
            set { this._skills = value; }
        }

        public ForceSkill force_skill
        {
            get { return this._force_skill; }
            set { this._force_skill = value; }
        }

        public MSMatche[] ms_matches
        {
            get { return this._ms_matches; }
            set { this._ms_matches = value; }
        }

        public bool is_view_3d
        {
            get { return this._is_view_3d; }
            set { this._is_view_3d = value; }
        }

        public Series[] series
        {
            get { return this._series; }
            set { this._series = value; }
        }

        public int before_cost
        {
            get { return this._before_cost; }
            set { this._before_cost = value; }
        }
        public int before_attack
        {
            get { return this._before_attack; }
            set { this._before_attack = value; }
        }
        /// <summary>
        /// Backed by _before_defenes; the property name is the only public one.
        /// </summary>
        public int before_defense
        {
            get { return this._before_defenes; }
            set { this._before_defenes = value; }
        }
        public int before_speed
        {
            get { return this._before_speed; }
            set { this._before_speed = value; }
        }
        /// <summary>
        /// Typed parts[], so code written against unit_data.remodeling_parts, which is
        /// have_remodeling_parts[], cannot reuse it without copying.
        /// </summary>
        public parts[] remodeling_parts
        {
            get { return this._remodeling_parts; }
            set { this._remodeling_parts = value; }
        }
    }
}
