/*
 * Holds the outcome of executing a mission step: user state, a level-up flag, drops, forces,
 * mission data, battles, a skill result and wave forces. Each reference field starts as an empty
 * array or a new instance, so readers see empty data rather than null unless a setter stores null.
 * Mission and Skill are written as Common.Mission and Common.Skill because, within
 * Evmelio.Api.Mission, the bare names resolve to namespaces.
 */
using System;
using Evmelio.Api.Common;
using MiniJSON;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Mission.Main
{
	[Serializable]
	public class Execute : ResponseBase
	{
		private int _verify;
		private GameUser _user = new GameUser();
		private int _level_up_flag;
		private Drops[] _drops = new Drops[0];
		private Force[] _forces = new Force[0];
		private Common.Mission _mission = new Common.Mission();
		private Battles _battles = new Battles();
		private Common.Skill _skill = new Common.Skill();
		private Force[] _wave_forces = new Force[0];

		public Execute()
		{
		}

		#region ParamData
		public int verify
		{
			get { return _verify; }
			set { _verify = value; }
		}

		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public int level_up_flag
		{
			get { return _level_up_flag; }
			set { _level_up_flag = value; }
		}

		public Drops[] drops
		{
			get { return _drops; }
			set { _drops = value; }
		}

		public Force[] forces
		{
			get { return _forces; }
			set { _forces = value; }
		}

		public Common.Mission mission
		{
			get { return _mission; }
			set { _mission = value; }
		}

		public Battles battles
		{
			get { return _battles; }
			set { _battles = value; }
		}

		public Common.Skill skill
		{
			get { return _skill; }
			set { _skill = value; }
		}

		public Force[] wave_forces
		{
			get { return _wave_forces; }
			set { _wave_forces = value; }
		}
		#endregion
	}
}
