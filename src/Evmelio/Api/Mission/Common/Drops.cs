/*
 * Records a dropped reward by rarity and count, along with the long force id it is tied to.
 * Execute starts with an empty array of these, so callers can loop over it without a null check
 * until a setter replaces it.
 */
using System;
using MiniJSON;

namespace Evmelio.Api.Mission.Common
{
	[Serializable]
	public class Drops
	{
		private int _drop_rarity;
		private int _drop_count;
		private long _force_id;

		public Drops()
		{
		}

		#region ParamData
		public int drop_rarity
		{
			get { return _drop_rarity; }
			set { _drop_rarity = value; }
		}

		public int drop_count
		{
			get { return _drop_count; }
			set { _drop_count = value; }
		}

		public long force_id
		{
			get { return _force_id; }
			set { _force_id = value; }
		}
		#endregion
	}
}
