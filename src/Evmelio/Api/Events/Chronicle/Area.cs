/*
 * Holds one chronicle area: identity and titles, the most recent stage, an event prefix, its
 * stages, a mission-in-progress flag and information lines. Each property is a bare getter and
 * setter over a private field, so nothing is validated or copied, and the arrays stay null until
 * assigned.
 */
using System;

namespace Evmelio.Api.Events.Chronicle {

public class Area
{
	private int _areaId;
	private String _areaName;
	private String _titleBg;
	private String _titleLogo;
	private int _recentStageId;
	private String _eventPrefix;
	/// <summary>
	/// The stages getter hands out this same array reference, so changes made to its elements show
	/// through on this area.
	/// </summary>
	private Stage[] _stages;
	private bool _executingMission;
	private String[] _information;

	public Area ()
	{
	}

	public int area_id {
		get {
			return this._areaId;
		}
		set {
			this._areaId = value;
		}
	}

	public string name {
		get {
			return this._areaName;
		}
		set {
			this._areaName = value;
		}
	}

	public string title_bg {
		get {
			return this._titleBg;
		}
		set {
			this._titleBg = value;
		}
	}

	public string title_logo {
		get {
			return this._titleLogo;
		}
		set {
			this._titleLogo = value;
		}
	}

	public int recent_stage_id {
		get {
			return this._recentStageId;
		}
		set {
			this._recentStageId = value;
		}
	}

	public string event_prefix {
		get {
			return this._eventPrefix;
		}
		set {
			this._eventPrefix = value;
		}
	}

	public Stage[] stages {
		get {
			return this._stages;
		}
		set {
			this._stages = value;
		}
	}

	public bool executing_mission {
		get {
			return this._executingMission;
		}
		set {
			this._executingMission = value;
		}
	}

	public String[] information {
		get {
			return this._information;
		}
		set {
			this._information = value;
		}
	}
}

}
