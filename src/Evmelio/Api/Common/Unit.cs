/*
 * Serializable unit record that gathers ms stats, pilot data, skills, level and exp values, costs
 * and display flags. Some setters pass their field by ref with the property name to the inherited
 * SetField, and the rest assign directly. Several properties alias one shared field, and the
 * rarity setter derives rarityGroupId through the static _RarityGroupIds table.
 */
using System;
namespace Evmelio.Api.Common
{
	 [Serializable]
	public class Unit : NortifyBase
	{
		/// <summary>
		/// Maps a rarity to its group by direct index into _RarityGroupIds, so rarity must be 0 to
		/// 13; any other value makes the array access throw IndexOutOfRangeException. For example,
		/// rarity 4 gives 3 and rarity 9 gives 5.
		/// </summary>
		public static int GetRarityGroupId(int rarity_)
		{
			return _RarityGroupIds [rarity_];
		}

		public Unit()
		{
		}

		 private RemodelingParts[] _remodeling_parts;

		 private bool _remodeling_ms;

		 private int _skill_type;

		 private int _before_exp;

		 private int _after_exp;

		 private int _level_up_number;

		 private int _force_unit_id;

		 private long _userUnitId;

		 private int _unit_id;

		 private int _position;

		 private int _strength;

		 private int _max_life;

		 private int _life;

		 private int _level;

		 private int _exp;

		 private float _movement;

		 private int _totalCost;

		 private string _created;

		 private int _maxLevel;

		 private int _attack;

		 private int _defense;

		 private int _speed;

		 private int _msAttack;

		 private int _msDefense;

		 private int _msSpeed;

		 private int _msCost;

		 private int _fieldType;

		 private int _count;

		 private int _limitoverPart;

		 private int _rank;

		 private int _rarity;

		 private long _maxSkill;

		 /// <summary>
		 /// Written only by the rarity setter.
		 /// </summary>
		 private int _rarityGroupId;

		 private int _attackPriority;

		 private int _defensePriority;

		 private string _msName;

		 private int _warrior_type;

		 private string _name;

		 private Skills[] _skills;

		 private Skills[] _forceSkills;

		 private PilotBase _pilot;

		 private long _pilotId;

		 private int _pilotCost;

		 private int _aura;

		 /// <summary>
		 /// Backs both awake_count and aura_count.
		 /// </summary>
		 private int _auraCount;

		 private int _awakeTarget;

		 private int _isAnimation2D;

		 public int force_unit_id
		{
			get {return this._force_unit_id;}
			set
			{
				// The string argument repeats the property name, so renaming the property means
				// updating this literal too.
				this.SetField<int>(ref this._force_unit_id,value  , "force_unit_id");
			}
		}

		 /// <summary>
		 /// user_unit_id and ms_unit_id both read and write _userUnitId, so setting either
		 /// overwrites the other.
		 /// </summary>
		 public long user_unit_id

		{
			get {return this._userUnitId;}
			set {this._userUnitId = value;}
		}

		 public long ms_unit_id
		{
			get {return this._userUnitId;}
			set {this._userUnitId = value;}
		}

		 public int unit_id
		{
			get {return this._unit_id;}
			set
			{
				this.SetField<int>(ref this._unit_id,value  , "unit_id");
			}
		}

		 public int position
		{
			get {return this._position;}
			set
			{
				this.SetField<int>(ref this._position,value  , "position");
			}
		}

		 public int strength
		{
			get {return this._strength;}
			set
			{
				this.SetField<int>(ref this._strength,value  , "strength");
			}
		}

		 public int max_life
		{
			get {return this._max_life;}
			set
			{
				this.SetField<int>(ref this._max_life,value  , "max_life");
			}
		}

		 public int life
		{
			get {return this._life;}
			set
			{
				this.SetField<int>(ref this._life,value  , "life");
			}
		}

		 public int level
		{
			get {return this._level;}
			set
			{
				this.SetField<int>(ref this._level,value  , "level");
			}
		}

		 /// <summary>
		 /// exp assigns its field directly, without the SetField call that level uses.
		 /// </summary>
		 public int exp

		{
			get {return this._exp;}
			set {this._exp = value;}
		}

		 public float movement
		{
			get {return this._movement;}
			set {this._movement = value;}
		}

		 public int max_level
		{
			get {return this._maxLevel;}
			set {this._maxLevel = value;}
		}

		 public int ms_attack
		{
			get {return this._msAttack;}
			set {this._msAttack = value;}
		}

		 public int ms_defense
		{
			get {return this._msDefense;}
			set {this._msDefense = value;}
		}

		 public int ms_speed
		{
			get {return this._msSpeed;}
			set {this._msSpeed = value;}
		}

		 public int ms_cost
		{
			get {return this._msCost;}
			set {this._msCost = value;}
		}

		 public int field_type
		{
			get {return this._fieldType;}
			set {this._fieldType = value;}
		}

		 public int total_cost

		{
			get {return this._totalCost;}
			set {this._totalCost = value;}
		}

		 public string created
		{
			get {return this._created;}
			set {this._created = value;}
		}

		 public int count
		{
			get {return this._count;}
			set
			{
				this.SetField<int>(ref this._count,value  , "count");
			}
		}

		 public int limitover_part
		{
			get {return this._limitoverPart;}
			set {this._limitoverPart = value;}
		}

		 public int rank
		{
			get {return this._rank;}
			set {this._rank = value;}
		}

		 public long max_skill
		{
			get {return this._maxSkill;}
			set {this._maxSkill = value;}
		}

		 /// <summary>
		 /// Setting rarity also recomputes _rarityGroupId, so the two values match only when rarity
		 /// goes through this setter. An out-of-range value throws after _rarity is stored, which
		 /// leaves _rarity updated and _rarityGroupId at its old value.
		 /// </summary>
		 public int rarity
		{
            get { return this._rarity; }
			set
			{
				this._rarity = value;
				this._rarityGroupId = GetRarityGroupId(value);
			}
		}

		 /// <summary>
		 /// Has no setter; it is 0 until rarity is first assigned, and rarity 0 also maps to group
		 /// 0.
		 /// </summary>
		 public int rarityGroupId
		{
			get {return this._rarityGroupId;}
		}

		 public int attack_priority
		{
			get {return this._attackPriority;}
			set {this._attackPriority = value;}
		}

		 public int defense_priority
		{
			get {return this._defensePriority;}
			set {this._defensePriority = value;}
		}

		 /// <summary>
		 /// warrior_type goes through SetField, but ms_type writes the same _warrior_type field
		 /// directly, so a change made through ms_type skips that call.
		 /// </summary>
		 public int warrior_type
		{
			get {return this._warrior_type;}
			set
			{
				this.SetField<int>(ref this._warrior_type,value  , "warrior_type");
			}
		}

		 public string ms_name
		{
			get {return this._msName;}
			set {this._msName = value;}
		}

		 public int ms_type
		{
			get {return this._warrior_type;}
			set {this._warrior_type = value;}
		}

		 public string name
		{
			get {return this._name;}
			set
			{
				this.SetField<string>(ref this._name,value  , "name");
			}
		}

		 /// <summary>
		 /// skills hands its array reference to SetField, while force_skills is a separate field
		 /// that is assigned directly.
		 /// </summary>
		 public Skills[] skills
		{
			get {return this._skills;}
			set
			{
				this.SetField<Skills[]>(ref this._skills,value  , "skills");
			}
		}

		 public Skills[] force_skills
		{
			get {return this._forceSkills;}
			set {this._forceSkills = value;}
		}

		 /// <summary>
		 /// pilot holds a PilotBase object and pilot_id is a separate long, and nothing here keeps
		 /// the two in agreement.
		 /// </summary>
		 public PilotBase pilot

		{
			get {return this._pilot;}
			set
			{
				this.SetField<PilotBase>(ref this._pilot,value  , "pilot");
			}
		}

		 public long pilot_id
		{
			get {return this._pilotId;}
			set {this._pilotId = value;}
		}

		 public int pilot_cost
		{
			get {return this._pilotCost;}
			set {this._pilotCost = value;}
		}

		 public int aura
		{
			get {return this._aura;}
			set {this._aura = value;}
		}

		 /// <summary>
		 /// awake_count and aura_count both use _auraCount, so they always return the same value;
		 /// aura is a separate field.
		 /// </summary>
		 public int awake_count
		{
			get {return this._auraCount;}
			set {this._auraCount = value;}
		}

		 public int awake_target
		{
			get {return this._awakeTarget;}
			set {this._awakeTarget = value;}
		}

		 public int is_animation_2d
		{
			get {return this._isAnimation2D;}
			set {this._isAnimation2D = value;}
		}

		 /// <summary>
		 /// attack, defense and speed have their own fields, separate from ms_attack, ms_defense
		 /// and ms_speed.
		 /// </summary>
		 public int attack
		{
			get {return this._attack;}
			set {this._attack = value;}
		}

		 public int defense
		{
			get {return this._defense;}
			set {this._defense = value;}
		}

		 public int speed
		{
			get {return this._speed;}
			set {this._speed = value;}
		}

		 public int aura_count
		{
			get {return this._auraCount;}
			set {this._auraCount = value;}
		}

		 /// <summary>
		 /// before_exp, after_exp and level_up_number are plain stored ints, and exp and level are
		 /// not derived from them.
		 /// </summary>
		 public int before_exp
		{
			get {return this._before_exp;}
			set {this._before_exp = value;}
		}

		 public int after_exp
		{
			get {return this._after_exp;}
			set {this._after_exp = value;}
		}

		 public int level_up_number
		{
			get {return this._level_up_number;}
			set {this._level_up_number = value;}
		}

		 public int skill_type
		{
			get {return this._skill_type;}
			set {this._skill_type = value;}
		}

		 public bool remodeling_ms
		{
			get {return this._remodeling_ms;}
			set {this._remodeling_ms = value;}
		}

		 public RemodelingParts[] remodeling_parts
		{
			get {return this._remodeling_parts;}
			set {this._remodeling_parts = value;}
		}

		/// <summary>
		/// Rarity-to-group table with 14 entries for indexes 0 to 13: rarities 3 and 4 map to group
		/// 3, 5 to 7 map to 4, 8 and 9 map to 5, and 10 to 13 map to 6. Editing an element changes
		/// the group that later rarity assignments produce, but existing units keep the group they
		/// already stored.
		/// </summary>
		internal static int[] _RarityGroupIds = new int[]{0, 1, 2, 3, 3, 4, 4, 4, 5, 5, 6, 6, 6, 6, };
	}

}
