/*
 * Defines Achievements, which pairs a long array of party numbers with an array of Achievement
 * entries, and Achievement, which holds one id, name, effect text and weekly bonus value.
 */
namespace Evmelio.Api.Dock
{
	 public class Achievements
	{
		public Achievements()
		{
		}

		 /// <summary>
		 /// party_no and achievement are separate arrays, and no matching length or index link
		 /// between them is enforced here.
		 /// </summary>
		 private long[] _party_no;

		 private Achievement[] _achievement;

		 public long[] party_no
		{
			get {return this._party_no;}
			set {this._party_no = value;}
		}

		 public Achievement[] achievement
		{
			get {return this._achievement;}
			set {this._achievement = value;}
		}
	}

	 public class Achievement
	{
		public Achievement()
		{
		}

		 private int _achieve_id;

		 private string _name;

		 private string _effect;

		 private int _weekly_bonus;

		 public int achieve_id
		{
			get {return this._achieve_id;}
			set {this._achieve_id = value;}
		}

		 public string name
		{
			get {return this._name;}
			set {this._name = value;}
		}

		 public string effect
		{
			get {return this._effect;}
			set {this._effect = value;}
		}

		 public int weekly_bonus
		{
			get {return this._weekly_bonus;}
			set {this._weekly_bonus = value;}
		}
	}

}
