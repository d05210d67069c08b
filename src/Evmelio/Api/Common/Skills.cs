/*
 * Describes one skill on a unit: its id, name, explain text, exp and level with their maxima, a
 * slot, a skill type and two flags. Several properties are aliases over the same field, so both
 * names of a pair read and write one value.
 */
namespace Evmelio.Api.Common
{
	 public class Skills
	{
		public Skills()
		{
		}

		 private int _skillId;

		 private string _skillName;

		 private string _skillExplain;

		 private int _skillExp;

		 private int _skillLevel;

		 private bool _deleteable;

		 private int _maxLevel;

		 private int _maxExp;

		 private int _slot;

		 private bool _org_skill;

		 private int _skill_type;

		 public int skill_id
		{
			get {return this._skillId;}
			set {this._skillId = value;}
		}

		 /// <summary>
		 /// skill_name and name share _skillName, so setting one changes what the other returns.
		 /// </summary>
		 public string skill_name
		{
			get {return this._skillName;}
			set {this._skillName = value;}
		}

		 public int skill_exp
		{
			get {return this._skillExp;}
			set {this._skillExp = value;}
		}

		 /// <summary>
		 /// skill_level and level share _skillLevel, so the two names always agree.
		 /// </summary>
		 public int skill_level
		{
			get {return this._skillLevel;}
			set {this._skillLevel = value;}
		}

		 /// <summary>
		 /// deletable stores into _deleteable, and no other property touches that field.
		 /// </summary>
		 public bool deletable
		{
			get {return this._deleteable;}
			set {this._deleteable = value;}
		}

		 public string name
		{
			get {return this._skillName;}
			set {this._skillName = value;}
		}

		 public string explain
		{
			get {return this._skillExplain;}
			set {this._skillExplain = value;}
		}

		 public int level
		{
			get {return this._skillLevel;}
			set {this._skillLevel = value;}
		}

		 public int max_level
		{
			get {return this._maxLevel;}
			set {this._maxLevel = value;}
		}

		 public int max_exp
		{
			get {return this._maxExp;}
			set {this._maxExp = value;}
		}

		 public int slot
		{
			get {return this._slot;}
			set {this._slot = value;}
		}

		 public bool org_skill
		{
			get {return this._org_skill;}
			set {this._org_skill = value;}
		}

		 public int skill_type
		{
			get {return this._skill_type;}
			set {this._skill_type = value;}
		}
	}

}
