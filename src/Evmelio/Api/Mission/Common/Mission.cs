/*
 * Describes one mission stage on top of MissionBase: map size, turn limit, action order,
 * obstacles, energy cost, music, a raid marker, and the stages and message objects kept for
 * rebuilding tasks. Main.Index, Main.Retry and Main.Execute embed it. No member has an
 * initializer, so arrays and objects are null and ints are zero until assigned. The getters return
 * the stored array references, so a caller that edits action_order or obstacles changes the shared
 * instance.
 */
using MiniJSON;

using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common
{
	public class Mission : MissionBase
	{
		private int _stage_id;
		private string _event_prefix;
		private int _turn_max;
		private int[] _action_order;
		private int _stage_bg;
		private int _area_x;
		private int _area_y;
		private Obstacle[] _obstacles;
		private int _use_energy;
		private string _bgm_name;
		private int _is_raid;

		//Task再構築用変数
		private Stage[] _stage;
		private FailedMessage _failed_message;
		private ContinueMessage _continue_message;
		private ContinueErrorMessage _continue_error_message;

		public Mission()
		{
		}

		#region ParamData
		public int stage_id
		{
			get { return _stage_id; }
			set { _stage_id = value; }
		}

		public string event_prefix
		{
			get { return _event_prefix; }
			set { _event_prefix = value; }
		}

		public int turn_max
		{
			get { return _turn_max; }
			set { _turn_max = value; }
		}

		public int[] action_order
		{
			get { return _action_order; }
			set { _action_order = value; }
		}

		public int stage_bg
		{
			get { return _stage_bg; }
			set { _stage_bg = value; }
		}

		public int area_x
		{
			get { return _area_x; }
			set { _area_x = value; }
		}

		public int area_y
		{
			get { return _area_y; }
			set { _area_y = value; }
		}

		public Obstacle[] obstacles
		{
			get { return _obstacles; }
			set { _obstacles = value; }
		}

		public int use_energy
		{
			get { return _use_energy; }
			set { _use_energy = value; }
		}

		public string bgm_name
		{
			get { return _bgm_name; }
			set { _bgm_name = value; }
		}

		/// <summary>
		/// is_raid is an int rather than a bool, so code testing it must compare numbers; it is
		/// zero when unset.
		/// </summary>
		public int is_raid
		{
			get { return _is_raid; }
			set { _is_raid = value; }
		}
		#endregion

		#region TaskSpecialParamData
		public Stage[] stage
		{
			get { return _stage; }
			set { _stage = value; }
		}


		public FailedMessage failed_message
		{
			get { return _failed_message; }
			set { _failed_message = value; }
		}

		public ContinueMessage continue_message
		{
			get { return _continue_message; }
			set { _continue_message = value; }
		}

		public ContinueErrorMessage continue_error_message
		{
			get { return _continue_error_message; }
			set { _continue_error_message = value; }
		}
		#endregion
	}
}
