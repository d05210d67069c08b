/*
 * Holds a mission result: updated user and forces, drops, first-clear and completion bonuses,
 * experience, a side-attack count, information strings, event points, point bonuses and next
 * bonuses. Unlike Execute and Main.Index, no field has an initializer, so any section the response
 * omits stays null and arrays must be null-checked before iteration. drops is typed as DropsBase
 * rather than the Drops class from Mission.Common, so the two drop shapes are not interchangeable.
 */
using Evmelio.Api.Common;
using MiniJSON;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Mission.Main
{
	public class Result : ResponseBase
	{
		private GameUser _user;
		private Force[] _forces;
		private DropsBase[] _drops;
		private FirstBonus[] _first_bonuses;
		private CompleteBonus[] _complete_bonuses;
		private int _exp;
		private int _side_attack_count;
		private string[] _information;
		private EventPoint _event_point;
		private PointBonus[] _point_bonuses;
		private NextBonus[] _next_bonus;

		public Result()
		{
		}

		#region ParamData
		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public Force[] forces
		{
			get { return _forces; }
			set { _forces = value; }
		}

		public DropsBase[] drops
		{
			get { return _drops; }
			set { _drops = value; }
		}

		public FirstBonus[] first_bonuses
		{
			get { return _first_bonuses; }
			set { _first_bonuses = value; }
		}

		public CompleteBonus[] complete_bonuses
		{
			get { return _complete_bonuses; }
			set { _complete_bonuses = value; }
		}

		public int exp
		{
			get { return _exp; }
			set { _exp = value; }
		}

		public int side_attack_count
		{
			get { return _side_attack_count; }
			set { _side_attack_count = value; }
		}

		public string[] information
		{
			get { return _information; }
			set { _information = value; }
		}

		public EventPoint event_point
		{
			get { return _event_point; }
			set { _event_point = value; }
		}

		public PointBonus[] point_bonuses
		{
			get { return _point_bonuses; }
			set { _point_bonuses = value; }
		}

		public NextBonus[] next_bonus
		{
			get { return _next_bonus; }
			set { _next_bonus = value; }
		}
		#endregion

	}
}
