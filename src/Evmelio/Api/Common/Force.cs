/*
 * Plain serializable data for one force on the mission map. Each value is a private field behind a
 * property that reads or writes it with no checks or conversion. Nothing is computed here: the
 * ids, leader, position, move and speed values, the unit list, the force skill and the effect data
 * are set by whoever fills the object and are read back unchanged.
 */
using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One force on the mission map: its id, side (group_id), leader, position, move and
	 /// speed, its units and force skill, and the effect symbols with their rates.
	 /// </summary>
	 [Serializable]
	public class Force
	{
		/// <summary>
		/// The constructor sets nothing, so ints and floats start at 0 and the position, units,
		/// force skill and both effect arrays stay null until they are assigned.
		/// </summary>
		public Force()
		{
		}

		 private int _force_id;

		 private int _group_id;

		 private int _leader_unit;

		 private int _skill_point;

		 private bool _use_mission_skill;

		 private Position _position;

		 private int _action_speed;

		 private int _move;

		 private int _command;

		 private int _role;

		 private Unit[] _units;

		 private ForceSkill _force_skill;

		 private int[] _effect_symbols;

		 /// <summary>
		 /// effect_rate holds strings, unlike the float rates below, so any numeric use needs a
		 /// parse first.
		 /// </summary>
		 private string[] _effect_rate;

		 private float _strength_rate;

		 private float _life_rate;

		 private float _move_increase;

		 private float _speed_rate;

		 public int force_id
		{
			get {return this._force_id;}
			set {this._force_id = value;}
		}

		 public int group_id
		{
			get {return this._group_id;}
			set {this._group_id = value;}
		}

		 public int leader_unit
		{
			get {return this._leader_unit;}
			set {this._leader_unit = value;}
		}

		 public int skill_point
		{
			get {return this._skill_point;}
			set {this._skill_point = value;}
		}

		 public bool use_mission_skill
		{
			get {return this._use_mission_skill;}
			set {this._use_mission_skill = value;}
		}

		 public Position position
		{
			get {return this._position;}
			set {this._position = value;}
		}

		 public int action_speed
		{
			get {return this._action_speed;}
			set {this._action_speed = value;}
		}

		 public int move
		{
			get {return this._move;}
			set {this._move = value;}
		}

		 public int command
		{
			get {return this._command;}
			set {this._command = value;}
		}

		 public int role
		{
			get {return this._role;}
			set {this._role = value;}
		}

		 /// <summary>
		 /// units may be null on a new force, and any loop over it has to allow for that.
		 /// </summary>
		 public Unit[] units
		{
			get {return this._units;}
			set {this._units = value;}
		}

		 public ForceSkill force_skill
		{
			get {return this._force_skill;}
			set {this._force_skill = value;}
		}

		 public int[] effect_symbols
		{
			get {return this._effect_symbols;}
			set {this._effect_symbols = value;}
		}

		 public string[] effect_rate
		{
			get {return this._effect_rate;}
			set {this._effect_rate = value;}
		}

		 public float strength_rate
		{
			get {return this._strength_rate;}
			set {this._strength_rate = value;}
		}

		 public float life_rate
		{
			get {return this._life_rate;}
			set {this._life_rate = value;}
		}

		 public float move_increase
		{
			get {return this._move_increase;}
			set {this._move_increase = value;}
		}

		 public float speed_rate
		{
			get {return this._speed_rate;}
			set {this._speed_rate = value;}
		}
	}

}
