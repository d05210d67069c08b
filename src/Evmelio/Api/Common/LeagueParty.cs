using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// A league party.
	 /// </summary>
	 [Serializable]
	public class LeagueParty : PartyBase
	{
		public LeagueParty()
		{
		}
	}

}
