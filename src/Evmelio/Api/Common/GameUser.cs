/*
 * A plain serializable holder for the player's state. Every property reads and writes its own
 * private field with no checks, conversion or change notification, so whatever is assigned comes
 * back unchanged. The snake_case properties carry the server's values, while the two DateTime
 * properties and timeZoneInfo sit beside the raw bp_time dictionaries. Nothing in the class links
 * the two forms, so updating one leaves the other as it was.
 */
using System;
using System.Collections.Generic;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// The player as the server sends it in "user": level, energies, experience, friends,
	 /// money and BP. bp_time_one and bp_time_max hold the server's date objects as read;
	 /// bpTimeOneDate, bpTimeMaxDate and timeZoneInfo are filled by the callers that parse them.
	 /// </summary>
	 [Serializable]
	public class GameUser
	{
		/// <summary>
		/// Sets nothing itself: ints and longs start at 0, strings, dictionaries and timeZoneInfo
		/// at null, and both DateTime fields at DateTime.MinValue until a caller assigns them.
		/// </summary>
		public GameUser()
		{
		}

		 private int _user_id;

		 private string _name;

		 private int _level;

		 private int _energy;

		 private int _energy_max;

		 private int _attack_energy;

		 private int _attack_energy_max;

		 private int _defense_energy;

		 private int _defense_energy_max;

		 private int _exp;

		 private int _next_level_exp;

		 private int _friend;

		 private int _friend_max;

		 /// <summary>
		 /// Held as a long, unlike the other counters, so amounts above int.MaxValue
		 /// (2,147,483,647) fit.
		 /// </summary>
		 private long _yeen;

		 private int _param_point;

		 private int _level_up_number;

		 private int _bp;

		 private int _bp_max;

		 private int _bp_max_over;

		 /// <summary>
		 /// Raw date objects keyed by string; their values are typed object, so a reader must cast
		 /// each entry before use.
		 /// </summary>
		 private Dictionary<string, object> _bp_time_one;

		 private Dictionary<string, object> _bp_time_max;

		 /// <summary>
		 /// Stays DateTime.MinValue until a caller stores the parsed bp_time_one value here.
		 /// </summary>
		 private DateTime _bpTimeOneDate;

		 private DateTime _bpTimeMaxDate;

		 /// <summary>
		 /// Null until set, so code that converts the server's dates with it has to check for null
		 /// first.
		 /// </summary>
		 private TimeZoneInfo _timeZoneInfo;

		 private int _degree_icon_img_id;

		 private string _degree_display_name;

		 public int user_id
		{
			get {return this._user_id;}
			set {this._user_id = value;}
		}

		 public string name
		{
			get {return this._name;}
			set {this._name = value;}
		}

		 public int level
		{
			get {return this._level;}
			set {this._level = value;}
		}

		 /// <summary>
		 /// None of the setters clamps a value against its _max partner: energy 12 with energy_max
		 /// 10 is stored as given.
		 /// </summary>
		 public int energy
		{
			get {return this._energy;}
			set {this._energy = value;}
		}

		 public int energy_max
		{
			get {return this._energy_max;}
			set {this._energy_max = value;}
		}

		 public int attack_energy
		{
			get {return this._attack_energy;}
			set {this._attack_energy = value;}
		}

		 public int attack_energy_max
		{
			get {return this._attack_energy_max;}
			set {this._attack_energy_max = value;}
		}

		 public int defense_energy
		{
			get {return this._defense_energy;}
			set {this._defense_energy = value;}
		}

		 public int defense_energy_max
		{
			get {return this._defense_energy_max;}
			set {this._defense_energy_max = value;}
		}

		 public int exp
		{
			get {return this._exp;}
			set {this._exp = value;}
		}

		 public int next_level_exp
		{
			get {return this._next_level_exp;}
			set {this._next_level_exp = value;}
		}

		 public int friend
		{
			get {return this._friend;}
			set {this._friend = value;}
		}

		 public int friend_max
		{
			get {return this._friend_max;}
			set {this._friend_max = value;}
		}

		 public long yeen
		{
			get {return this._yeen;}
			set {this._yeen = value;}
		}

		 public int param_point
		{
			get {return this._param_point;}
			set {this._param_point = value;}
		}

		 public int level_up_number
		{
			get {return this._level_up_number;}
			set {this._level_up_number = value;}
		}

		 public int bp
		{
			get {return this._bp;}
			set {this._bp = value;}
		}

		 public int bp_max
		{
			get {return this._bp_max;}
			set {this._bp_max = value;}
		}

		 public int bp_max_over
		{
			get {return this._bp_max_over;}
			set {this._bp_max_over = value;}
		}

		 public Dictionary<string, object> bp_time_one
		{
			get {return this._bp_time_one;}
			set {this._bp_time_one = value;}
		}

		 public Dictionary<string, object> bp_time_max
		{
			get {return this._bp_time_max;}
			set {this._bp_time_max = value;}
		}

		 public DateTime bpTimeOneDate
		{
			get {return this._bpTimeOneDate;}
			set {this._bpTimeOneDate = value;}
		}

		 public DateTime bpTimeMaxDate
		{
			get {return this._bpTimeMaxDate;}
			set {this._bpTimeMaxDate = value;}
		}

		 public TimeZoneInfo timeZoneInfo
		{
			get {return this._timeZoneInfo;}
			set {this._timeZoneInfo = value;}
		}

		 public int degree_icon_img_id
		{
			get {return this._degree_icon_img_id;}
			set {this._degree_icon_img_id = value;}
		}

		 public string degree_display_name
		{
			get {return this._degree_display_name;}
			set {this._degree_display_name = value;}
		}
	}

}
