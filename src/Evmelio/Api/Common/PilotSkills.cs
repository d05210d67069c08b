/*
 * Holds one pilot skill record as a mutable value type: an id, owning unit id, name and explain
 * text, a target code and target_type string, a force_id, and int arrays for target forces and
 * effects. Because it is a struct, assigning it copies the scalar fields, while both arrays stay
 * shared between the copies.
 */
namespace Evmelio.Api.Common
{
	 public struct PilotSkills
	{
		 private int _id;
		 private int _unit_id;
		 private string _name;
		 private string _explain;
		 private int _target;
		 private string _target_type;
		 private long _force_id;
		 private int[] _target_force_ids;
		 private int[] _effects;

		 public int id
		{
			get {return this._id;}
			set {this._id = value;}
		}

		 public int unit_id
		{
			get {return this._unit_id;}
			set {this._unit_id = value;}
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

		 public long force_id
		{
			get {return this._force_id;}
			set {this._force_id = value;}
		}

		 public int[] target_force_ids
		{
			get {return this._target_force_ids;}
			set {this._target_force_ids = value;}
		}

		 public int[] effects
		{
			get {return this._effects;}
			set {this._effects = value;}
		}
	}

}
