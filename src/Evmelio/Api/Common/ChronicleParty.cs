using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// A chronicle party and the position its rental unit takes.
	 /// </summary>
	 [Serializable]
	public class ChronicleParty : PartyBase
	{
		public ChronicleParty()
		{
		}

		 private int _rental_unit_position;

		 public int rental_unit_position
		{
			get {return this._rental_unit_position;}
			set {this._rental_unit_position = value;}
		}
	}

}
