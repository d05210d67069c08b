using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// A party: its units.
	 /// </summary>
	 [Serializable]
	public class PartyBase
	{
		public PartyBase()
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
