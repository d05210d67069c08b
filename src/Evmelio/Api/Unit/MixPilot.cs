/*
 * Pilot counterpart of MixMS with the same rank, cost, limit and skill members, but returning one
 * Pilot in place of the InheritanceUnit.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class MixPilot : ResponseBase
	{
		private int _success_rank;
		/// <summary>
		/// long like MixMS.yeen_cost, so the two can share cost-handling code without narrowing.
		/// </summary>
		private long _yeen_cost;
		private int _upper_exp;
		private int _upper_level;
		private int _upper_limit;
		private MovableSkills[] _movable_skills;
		private Pilot _pilot; 	

		public int success_rank{
			get{ return _success_rank;}
			set{_success_rank = value;}
		}
		public long yeen_cost{
			get{ return _yeen_cost;}
			set{_yeen_cost = value;}
		}
		public int upper_exp{
			get{ return _upper_exp;}
			set{_upper_exp = value;}
		}
		public int upper_level{
			get{ return _upper_level;}
			set{_upper_level = value;}
		}
		public int upper_limit{
			get{ return _upper_limit;}
			set{_upper_limit = value;}
		}
		public MovableSkills[] movable_skills{
			get{ return _movable_skills;}
			set{_movable_skills = value;}
		}
		public Pilot pilot{
			get{ return _pilot;}
			set{_pilot = value;}
		}
	}
}
