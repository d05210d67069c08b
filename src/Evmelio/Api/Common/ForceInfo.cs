using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// The units shown on the force tab of the home screen.
	 /// </summary>
	 [Serializable]
	public class ForceInfo
	{
		public ForceInfo()
		{
		}

		 private Unit[] _units;

		 public Unit[] units
		{
			get {return this._units;}
			set {this._units = value;}
		}
	}

}
