using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One menu button: its label, the link it opens and whether it is enabled.
	 /// </summary>
	 [Serializable]
	public class Menu
	{
		public Menu()
		{
		}

		 private string _label;

		 private string _link;

		 private bool _enable;

		 public string label
		{
			get {return this._label;}
			set {this._label = value;}
		}

		 public string link
		{
			get {return this._link;}
			set {this._link = value;}
		}

		 public bool enable
		{
			get {return this._enable;}
			set {this._enable = value;}
		}
	}

}
