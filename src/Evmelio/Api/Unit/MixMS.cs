/*
 * Response for mixing an MS: success_rank, a long yeen_cost, the upper_exp, upper_level and
 * upper_limit ints, a MovableSkills array and one InheritanceUnit.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class MixMS : ResponseBase
	{
		private int _success_rank;
		/// <summary>
		/// long, so costs above 2,147,483,647 fit where an int would overflow.
		/// </summary>
		private long _yeen_cost;
		private int _upper_exp;
		private int _upper_level;
		private int _upper_limit;
		private MovableSkills[] _movable_skills;
		/// <summary>
		/// Holds a single InheritanceUnit despite the plural name units, not an array.
		/// </summary>
		private InheritanceUnit _units;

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
		public InheritanceUnit units{
			get{ return _units;}
			set{_units = value;}
		}
	}
}
