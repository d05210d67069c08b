/*
 * Holds point totals under a point name: user and team totals before and after, plus a
 * contribution amount. Result keeps one instance. Nothing here derives one value from another, so
 * the after totals are only what was stored and are not checked against before plus contribution.
 */
using MiniJSON;

namespace Evmelio.Api.Mission.Common
{
	public class EventPoint
	{
		private string _pt_name;
		private int _before_user_pt;
		private int _before_team_pt;
		private int _after_user_pt;
		private int _after_team_pt;
		private int _contribute_pt;

		public EventPoint()
		{
		}

		#region ParamData

		public string pt_name
		{
			get { return _pt_name; }
			set { _pt_name = value; }
		}

		public int before_user_pt
		{
			get { return _before_user_pt; }
			set { _before_user_pt = value; }
		}

		public int before_team_pt
		{
			get { return _before_team_pt; }
			set { _before_team_pt = value; }
		}

		public int after_user_pt
		{
			get { return _after_user_pt; }
			set { _after_user_pt = value; }
		}

		public int after_team_pt
		{
			get { return _after_team_pt; }
			set { _after_team_pt = value; }
		}

		public int contribute_pt
		{
			get { return _contribute_pt; }
			set { _contribute_pt = value; }
		}

		#endregion
	}
}
