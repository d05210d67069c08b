/*
 * Describes one remodeling part: a type code, item id, name, explain text, a cost and increments
 * for attack, defense and speed. Unit.remodeling_parts holds an array of these for each unit.
 */
namespace Evmelio.Api.Common
{
	 public class RemodelingParts
	{
		public RemodelingParts()
		{
		}

		 private int _type;

		 private int _item_id;

		 private string _name;

		 private string _explain;

		 private int _up_cost;

		 private int _up_base_attack;

		 private int _up_base_defense;

		 private int _up_base_speed;

		 public int type
		{
			get {return this._type;}
			set {this._type = value;}
		}

		 public int item_id
		{
			get {return this._item_id;}
			set {this._item_id = value;}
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

		 /// <summary>
		 /// up_cost and the three up_base values are stored as given, with no range checks, so zero
		 /// or negative values pass through unchanged.
		 /// </summary>
		 public int up_cost
		{
			get {return this._up_cost;}
			set {this._up_cost = value;}
		}

		 public int up_base_attack
		{
			get {return this._up_base_attack;}
			set {this._up_base_attack = value;}
		}

		 public int up_base_defense
		{
			get {return this._up_base_defense;}
			set {this._up_base_defense = value;}
		}

		 public int up_base_speed
		{
			get {return this._up_base_speed;}
			set {this._up_base_speed = value;}
		}
	}

}
