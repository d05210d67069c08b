/*
 * Returns user data with areas as a jagged int array, the same shape as AttackArea. Inner arrays
 * may differ in length, and nothing here checks the shape.
 */
using Evmelio.Api.Common;
using MiniJSON;

namespace Evmelio.Api.Mission.Skill
{
	public class AttackableArea : ResponseBase
	{
		private GameUser _user;
		private int[][] _areas;

		public AttackableArea()
		{
		}

		#region ParamData
		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public int[][] areas
		{
			get { return _areas; }
			set { _areas = value; }
		}
		#endregion
	}
}
