/*
 * Groups a stage's raid list with a use_bp value, a rest_sec value, a message and a continue_bp
 * value.
 */
namespace Evmelio.Api.Common
{
	 public class Stage
	{
		public Stage()
		{
		}

		 /// <summary>
		 /// raids stays null until assigned, so callers must check it before iterating.
		 /// </summary>
		 private Raids[] _raids;

		 private int _use_bp;

		 private int _rest_sec;

		 private string _msg;

		 private int _continue_bp;

		 public Raids[] raids
		{
			get {return this._raids;}
			set {this._raids = value;}
		}

		 public int use_bp
		{
			get {return this._use_bp;}
			set {this._use_bp = value;}
		}

		 public int rest_sec
		{
			get {return this._rest_sec;}
			set {this._rest_sec = value;}
		}

		 public string msg
		{
			get {return this._msg;}
			set {this._msg = value;}
		}

		 public int continue_bp
		{
			get {return this._continue_bp;}
			set {this._continue_bp = value;}
		}
	}

}
