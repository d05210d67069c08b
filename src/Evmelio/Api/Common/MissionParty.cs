using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// A mission party with its leader unit.
	 /// </summary>
	 [Serializable]
	public class MissionParty : PartyBase
	{
		public MissionParty()
		{
		}

		 private long _leader_unit_id;

		 public long leader_unit_id
		{
			get {return this._leader_unit_id;}
			set {this._leader_unit_id = value;}
		}
	}

}
