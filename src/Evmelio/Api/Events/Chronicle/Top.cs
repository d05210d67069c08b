/*
 * Top-screen response that combines the fields of the chronicle Index response (user, campaign
 * status, next action, dates, image directory) with those of Briefing (mission-in-progress flag,
 * areas, items). The date and directory strings default to String.Empty, while the user, areas and
 * items default to null. The classes are separate, so a change made to one is not picked up by the
 * others.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {

public class Top : ResponseBase
{
	private bool _executingMission;
	private Area[] _areas;
	private GameUser _user;
	private int _campaignStatus;
	private int _nextAction;
	private Items[] _items;
	private String _startDate = String.Empty;
	private String _endDate = String.Empty;
	private String _imgDir = String.Empty;

	public Top ()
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

	public int campaign_status {
		get {
			return this._campaignStatus;
		}
		set {
			this._campaignStatus = value;
		}
	}

	public String start_date {
		get {
			return this._startDate;
		}
		set {
			this._startDate = value;
		}
	}

	public String end_date {
		get {
			return this._endDate;
		}
		set {
			this._endDate = value;
		}
	}

	public int next_action {
		get {
			return this._nextAction;
		}
		set {
			this._nextAction = value;
		}
	}

	public String img_dir {
		get {
			return this._imgDir;
		}
		set {
			this._imgDir = value;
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
