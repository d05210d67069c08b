/*
 * Describes one mission title entry as Title.Index lists it: ids, display strings, the most recent
 * stage, the stages, a ranking, the next bonuses and a point name. No field has an initializer, so
 * arrays and objects stay null until set.
 */
using MiniJSON;

using Evmelio.Api.Common;
using Evmelio.ApiData;

namespace Evmelio.Api.Mission.Common
{
	public class Missions
	{
		private int _titleId;
		private string _symbol;
		private string _areaName;
		private string _titleBg;
		private string _titleLogo;
		private int _recentStageId;
		private string _eventPrefix;
		private int _isRaid;
		private Stage[] _stages;
		private Ranking _ranking;
		private NextBonus[] _nextBonus;
		private string _ptName;

		public Missions()
		{
		}

		#region ParamData
		/// <summary>
		/// The properties carry snake_case names while the backing fields use camelCase, so
		/// searching by the external name finds only the properties.
		/// </summary>
		public int title_id
		{
			get { return _titleId; }
			set { _titleId = value; }
		}

		public string symbol
		{
			get { return _symbol; }
			set { _symbol = value; }
		}

		/// <summary>
		/// Backed by _areaName; the property, not the field, carries the name callers see.
		/// </summary>
		public string name
		{
			get { return _areaName; }
			set { _areaName = value; }
		}

		public string title_bg
		{
			get { return _titleBg; }
			set { _titleBg = value; }
		}

		public string title_logo
		{
			get { return _titleLogo; }
			set { _titleLogo = value; }
		}

		public int recent_stage_id
		{
			get { return _recentStageId; }
			set { _recentStageId = value; }
		}

		public string event_prefix
		{
			get { return _eventPrefix; }
			set { _eventPrefix = value; }
		}
		#endregion

		#region TaskSpecialData
		public Stage[] stages
		{
			get { return _stages; }
			set { _stages = value; }
		}

		/// <summary>
		/// is_raid is an int here too, matching Mission.is_raid, but it is grouped with the task
		/// data.
		/// </summary>
		public int is_raid
		{
			get { return _isRaid; }
			set { _isRaid = value; }
		}

		public Ranking ranking
		{
			get { return _ranking; }
			set { _ranking = value; }
		}

		public NextBonus[] next_bonus
		{
			get { return _nextBonus; }
			set { _nextBonus = value; }
		}

		public string pt_name
		{
			get { return _ptName; }
			set { _ptName = value; }
		}
		#endregion
	}
}
