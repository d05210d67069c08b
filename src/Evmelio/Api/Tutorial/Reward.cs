/*
 * Tutorial reward response: a Rewards array plus next_scene and user_name, both empty strings
 * until assigned. Each Rewards entry is a struct that may carry a list of Common Unit objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
	/// <summary>
	/// Registers Evmelio.Api.Common.Unit as a known type for XmlSerializer when it handles Reward.
	/// </summary>
	[XmlInclude(typeof(Evmelio.Api.Common.Unit))]
    public class Reward : ResponseBase
    {
		private Rewards[] _rewards;
		private string _next_scene = string.Empty;
		private string _user_name = string.Empty;
		
		public Rewards[] rewards{
			get{ return _rewards;}
			set{_rewards = value;}
		}
		public string next_scene{
			get{ return _next_scene;}
			set{_next_scene = value;}
		}
		public string user_name{
			get{ return _user_name;}
			set{_user_name = value;}
		}
	}
	/// <summary>
	/// A struct: copying an entry out of the array copies its fields, so edits to the copy don't
	/// reach the array, though both still share one unit list.
	/// </summary>
	public struct Rewards
	{
		private string _type;
		private int _reward_id;
		private string _name;
		private int _count;
		private string _explain;
		private List<Evmelio.Api.Common.Unit> _unit;

		public string type{
			get{ return _type;}
			set{_type = value;}
		}
		public int reward_id{
			get{ return _reward_id;}
			set{_reward_id = value;}
		}
		public string name{
			get{ return _name;}
			set{_name = value;}
		}
		public int count{
			get{ return _count;}
			set{_count = value;}
		}
		public string explain{
			get{ return _explain;}
			set{_explain = value;}
		}
		public List<Evmelio.Api.Common.Unit> unit{
			get{ return _unit;}
			set{_unit = value;}
		}
	}
}
