/*
 * Lists what the mission title screen shows: user, campaigns, Missions entries, whether a mission
 * is running, and information strings.
 */
using System;
using Evmelio.Api.Common;
using MiniJSON;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Mission.Title
{
	public class Index : ResponseBase
	{
		private GameUser _user;
		private Campaign[] _campaigns;
		private Missions[] _missions;
		/// <summary>
		/// Boolean is System.Boolean, the same type the bool property exposes, so it defaults to
		/// false.
		/// </summary>
		private Boolean _executingMission;
		private string[] _information;

		public Index()
		{
		}

		#region ParamData
		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public Campaign[] campaigns
		{
			get { return _campaigns; }
			set { _campaigns = value; }
		}

		public Missions[] missions
		{
			get { return _missions; }
			set { _missions = value; }
		}

		public bool executing_mission
		{
			get { return _executingMission; }
			set { _executingMission = value; }
		}

		public string[] information
		{
			get { return _information; }
			set { _information = value; }
		}
		#endregion
	}
}
