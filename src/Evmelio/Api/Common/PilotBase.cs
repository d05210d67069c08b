/*
 * Holds the pilot fields that Pilot inherits; each property stores and returns its field as given,
 * with no check that level stays at or below max_level.
 */
using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Pilot data shared by the responses: identity, level and the experience before and after a battle.
	 /// </summary>
	 [Serializable]
	public class PilotBase
	{
		public PilotBase()
		{
		}

		 private int _unit_id;

		 private int _level;

		 private int _max_level;

		 private int _level_up_number;

		 /// <summary>
		 /// Only the before and after totals are kept; an exp gain is derived as after_exp minus
		 /// before_exp, e.g. 150 - 120 = 30.
		 /// </summary>
		 private int _before_exp;

		 private int _after_exp;

		 private string _name;

		 public int unit_id
		{
			get {return this._unit_id;}
			set {this._unit_id = value;}
		}

		 public int level
		{
			get {return this._level;}
			set {this._level = value;}
		}

		 public int max_level
		{
			get {return this._max_level;}
			set {this._max_level = value;}
		}

		 public int level_up_number
		{
			get {return this._level_up_number;}
			set {this._level_up_number = value;}
		}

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

		 public string name
		{
			get {return this._name;}
			set {this._name = value;}
		}
	}

}
