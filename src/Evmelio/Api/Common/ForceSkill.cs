using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Skill of a whole force: it costs skill points, aims at a target kind (target, and as text target_type
	 /// and range_type) and has a list of effects.
	 /// </summary>
	 [Serializable]
	public class ForceSkill
	{
		public ForceSkill()
		{
		}

		 private int _id;

		 private string _name;

		 private string _explain;

		 private int _cost;

		 private int _target;

		 private string _target_type;

		 private string _range_type;

		 private int[] _effects;

		 public int id
		{
			get {return this._id;}
			set {this._id = value;}
		}

		 public string name
		{
			get {return this._name;}
			set {this._name = value;}
		}

		 public string explain
		{
			get {return this._explain;}
			set {this._explain = value;}
		}

		 public int cost
		{
			get {return this._cost;}
			set {this._cost = value;}
		}

		 public int target
		{
			get {return this._target;}
			set {this._target = value;}
		}

		 public string target_type
		{
			get {return this._target_type;}
			set {this._target_type = value;}
		}

		 public string range_type
		{
			get {return this._range_type;}
			set {this._range_type = value;}
		}

		 public int[] effects
		{
			get {return this._effects;}
			set {this._effects = value;}
		}
	}

}
