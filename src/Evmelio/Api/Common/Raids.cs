/*
 * Describes one raid boss entry with its id, name, level, and current and maximum hit points;
 * Stage.raids holds an array of these.
 */
namespace Evmelio.Api.Common
{
	 public class Raids
	{
		public Raids()
		{
		}

		 private int _raid_boss_id;

		 private string _raid_boss_name;

		 private int _raid_level;

		 private int _hp;

		 private int _maxHp;

		 public int raid_boss_id
		{
			get {return this._raid_boss_id;}
			set {this._raid_boss_id = value;}
		}

		 public string raid_boss_name
		{
			get {return this._raid_boss_name;}
			set {this._raid_boss_name = value;}
		}

		 public int raid_level
		{
			get {return this._raid_level;}
			set {this._raid_level = value;}
		}

		 /// <summary>
		 /// hp and max_hp are independent ints, and nothing here keeps hp at or below max_hp.
		 /// </summary>
		 public int hp
		{
			get {return this._hp;}
			set {this._hp = value;}
		}

		 public int max_hp
		{
			get {return this._maxHp;}
			set {this._maxHp = value;}
		}
	}

}
