/*
 * Pairs a long force id with one int damage amount. ShortBattle and Skill each hold an array of
 * these.
 */
using System;
using MiniJSON;

namespace Evmelio.Api.Mission.Common
{
	[Serializable]
	public class Damages
	{
		private long _force_id;
		private int _damage;

		public Damages()
		{
		}

		#region ParamData
		public long force_id
		{
			get { return _force_id; }
			set { _force_id = value; }
		}

		public int damage
		{
			get { return _damage; }
			set { _damage = value; }
		}
		#endregion
	}
}
