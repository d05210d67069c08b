/*
 * A Bonus that adds a drop id and a point value, with the same members as NextBonus. Result holds
 * an array of these.
 */
using MiniJSON;

using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common
{
	public class PointBonus : Bonus
	{
		private int _drop_id;
		private int _point;

		public PointBonus()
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
			get { return _point; }
			set { _point = value; }
		}
		#endregion
	}
}
