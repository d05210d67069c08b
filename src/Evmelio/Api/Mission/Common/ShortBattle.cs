/*
 * Records one short battle exchange: a log id, the attacking and defending force ids, per-force
 * Damages entries, an array of long ids in destroy and a side-attack flag. The flag is an int, and
 * Result counts side attacks separately in side_attack_count.
 */
using System;
using MiniJSON;

namespace Evmelio.Api.Mission.Common
{
	[Serializable]
	public class ShortBattle
	{
		private int _log_id;
		private long _attack_force_id;
		private long _defense_force_id;
		private Damages[] _damages;
		private long[] _destroy;
		private int _side_attack_flag;

		public ShortBattle()
		{
		}

		#region ParamData
		public int log_id
		{
			get { return _log_id; }
			set { _log_id = value; }
		}

		public long attack_force_id
		{
			get { return _attack_force_id; }
			set { _attack_force_id = value; }
		}

		public long defense_force_id
		{
			get { return _defense_force_id; }
			set { _defense_force_id = value; }
		}

		public Damages[] damages
		{
			get { return _damages; }
			set { _damages = value; }
		}

		/// <summary>
		/// destroy uses long ids, the same type as force_id in Damages and the attacker and
		/// defender ids above.
		/// </summary>
		public long[] destroy
		{
			get { return _destroy; }
			set { _destroy = value; }
		}

		public int side_attack_flag
		{
			get { return _side_attack_flag; }
			set { _side_attack_flag = value; }
		}

		#endregion
	}
}
