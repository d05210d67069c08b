/*
 * A Bonus that adds a drop id and a point value, with the same members as PointBonus. Missions and
 * Result both hold arrays of it.
 */
using MiniJSON;

using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common
{
	public class NextBonus : Bonus
	{
		private int _drop_id;
		private int _point;

		public NextBonus()
		{
		}

		#region ParamData
		public int drop_id
		{
			get { return _drop_id; }
			set { _drop_id = value; }
		}

		public int point
		{
			get{ return _point; }
			set{ _point = value; }
		}
		#endregion
	}
}
