/*
 * Records one skill use: the attacking force, the targeted force ids, Damages entries, destroyed
 * ids and an Effect, mirroring ShortBattle's damages and destroy members. Execute refers to it as
 * Common.Skill because, inside Evmelio.Api.Mission, a bare Skill names the
 * Evmelio.Api.Mission.Skill namespace.
 */
using System;
using MiniJSON;

namespace Evmelio.Api.Mission.Common
{
	[Serializable]
	public class Skill
	{
		private long _attack_force_id;
		private long[] _target_force_ids;
		private Damages[] _damages;
		private long[] _destroy;
		private Effect _effect;

		public Skill()
		{
		}

		#region ParamData
		public long attack_force_id
		{
			get { return _attack_force_id; }
			set { _attack_force_id = value; }
		}

		public long[] target_force_ids
		{
			get { return _target_force_ids; }
			set { _target_force_ids = value; }
		}

		public Damages[] damages
		{
			get { return _damages; }
			set { _damages = value; }
		}

		public long[] destroy
		{
			get { return _destroy; }
			set { _destroy = value; }
		}

		public Effect effect
		{
			get { return _effect; }
			set { _effect = value; }
		}
		#endregion
	}
}
