/*
 * Returns user data with areas as a jagged int array. Each inner array can have its own length,
 * and nothing here checks the shape.
 */
using Evmelio.Api.Common;
using MiniJSON;

namespace Evmelio.Api.Mission.Skill
{
	public class AttackArea : ResponseBase
	{
		private GameUser _user;
		private int[][] _areas;

		public AttackArea()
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
