/*
 * Response wrapping a LeaderInfo that names the leader by user_unit_id, a long, and by unit_id and
 * pilot_id, both ints; the leader_info reference is null until assigned.
 */
using System.Xml.Serialization;
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class ChangeLeader : ResponseBase
	{
		private LeaderInfo _leader_info;

		public LeaderInfo leader_info{
			get{ return _leader_info;}
			set{_leader_info = value;}
		}
	}

	public class LeaderInfo
	{
		private long _user_unit_id;
		private int _unit_id;
		private int _pilot_id;

		public long user_unit_id{
			get{ return _user_unit_id;}
			set{_user_unit_id = value;}
		}
		public int unit_id{
			get{ return _unit_id;}
			set{_unit_id = value;}
		}
		public int pilot_id{
			get{ return _pilot_id;}
			set{_pilot_id = value;}
		}
	}
}
