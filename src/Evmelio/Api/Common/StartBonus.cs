/*
 * Holds one start bonus entry: an id, a url and two int flags.
 */
namespace Evmelio.Api.Common
{
	 public class StartBonus
	{
		public StartBonus()
		{
		}

		 private object _startBonusId;

		 private string _url;

		 private int _isCleard;

		 private int _is_send_present;

		 /// <summary>
		 /// start_bonus_id is typed object, so it holds whatever value is assigned, and readers
		 /// must check its runtime type before use.
		 /// </summary>
		 public object start_bonus_id
		{
			get {return this._startBonusId;}
			set {this._startBonusId = value;}
		}

		 public string url
		{
			get {return this._url;}
			set {this._url = value;}
		}

		 public int is_cleard
		{
			get {return this._isCleard;}
			set {this._isCleard = value;}
		}

		 public int is_send_present
		{
			get {return this._is_send_present;}
			set {this._is_send_present = value;}
		}
	}

}
