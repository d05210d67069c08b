/*
 * Holds the data for retrying a mission, with the same members as Main.Index except the party data
 * and task payload. No field is initialized, so every array and object is null until set. In
 * Main.Index the same members start empty, so code shared between the two responses must handle
 * null here.
 */
using Evmelio.Api.Common;
using MiniJSON;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Mission.Main
{
	public class Retry : ResponseBase
	{
		private GameUser _user;
		private Items[] _items;
		private Common.Mission _mission;
		private Force[] _forces;
		private int[] _command_list;
		private Conditions _conditions;
		private Conversation[] _conversation;
		private PilotSkills[] _pilot_skills;

		public Retry()
		{
		}

		#region ParamData
		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public Items[] items
		{
			get { return _items; }
			set { _items = value; }
		}

		public Common.Mission mission
		{
			get { return _mission; }
			set { _mission = value; }
		}

		public Force[] forces
		{
			get { return _forces; }
			set { _forces = value; }
		}

		public int[] command_list
		{
			get { return _command_list; }
			set { _command_list = value; }
		}

		public Conditions conditions
		{
			get { return _conditions; }
			set { _conditions = value; }
		}

		public Conversation[] conversation
		{
			get { return _conversation; }
			set { _conversation = value; }
		}

		public PilotSkills[] pilot_skills
		{
			get { return _pilot_skills; }
			set { _pilot_skills = value; }
		}
		#endregion
	}
}
