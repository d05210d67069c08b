/*
 * Briefing response holding the user, a mission-in-progress flag, areas and items. The flag
 * defaults to false and the arrays to null, so readers must check for null before iterating.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {
public class Briefing : ResponseBase
{
	private GameUser _user;
	private bool _executingMission;
	private Area[] _areas;
	private Items[] _items;
	
	public Briefing ()
	{
	}

	public GameUser user {
		get {
			return this._user;
		}
		set {
			this._user = value;
		}
	}

	public bool executing_mission {
		get {
			return _executingMission;
		}
		set {
			_executingMission = value;
		}
	}

	public Area[] areas {
		get {
			return this._areas;
		}
		set {
			this._areas = value;
		}
	}

	public Items[] items {
		get {
			return this._items;
		}
		set {
			this._items = value;
		}
	}
}

}
