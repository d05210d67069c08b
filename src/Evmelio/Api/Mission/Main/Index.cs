/*
 * Holds the data for opening a mission: user, items, mission, forces, command list, conditions,
 * conversation, pilot skills, party data and an extra task payload. As in Execute, every field
 * starts as an empty array or a new object, so a response missing a section leaves an empty value
 * rather than null. Retry carries the first eight of these members but without initializers.
 */
using System;
using Evmelio.Api.Common;
using MiniJSON;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Mission.Main
{
	public class Index : ResponseBase
	{
		private GameUser _user = new GameUser();
		private Items[] _items = new Items[0];
		private Common.Mission _mission = new Common.Mission();
		private Force[] _forces = new Force[0];
		/// <summary>
		/// A bare int array, empty by default; no ordering or range is enforced here.
		/// </summary>
		private int[] _command_list = new int[0];
		private Conditions _conditions = new Conditions();
		private Conversation[] _conversation = new Conversation[0];
		private PilotSkills[] _pilot_skills = new PilotSkills[0];
		private MemInfo _mem_info = new MemInfo();
		private TaskLoad _taskLoad = new TaskLoad();

		public Index()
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

		public MemInfo mem_info
		{
			get { return _mem_info; }
			set { _mem_info = value; }
		}
		/// <summary>
		/// 追加取得情報
		/// </summary>
		public TaskLoad taskLoad
		{
			get { return _taskLoad; }
			set { _taskLoad = value; }
		}
		#endregion
	}
}
