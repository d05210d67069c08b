/*
 * Describes one stage of a chronicle area: its name, mission level, exp gained, energy and bp
 * used, new and field markers, four drop-acquired markers and raid data. Every value is a plain
 * field behind a getter and setter, with no checks. Markers such as is_new and the drop flags are
 * ints, not bools, so callers compare them with numbers.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {

public class Stage
{
	private int _stageId;
	private String _stageName;
	/// <summary>
	/// mission_level is a string, not an int, so it is shown or compared as text.
	/// </summary>
	private String _missionLevel;
	private int _gainExp;
	private int _useEnergy;
	private int _isNew;
	private int _field;
	/// <summary>
	/// Four separate drop slots rather than an array, so adding a fifth needs a new field and
	/// property.
	/// </summary>
	private int _drop1Acquired;
	private int _drop2Acquired;
	private int _drop3Acquired;
	private int _drop4Acquired;
	private int _useBp;
	/// <summary>
	/// The raid members use camelCase names (raidName, restSec, userMissionRaidId), unlike the
	/// snake_case ones above, and raids starts null.
	/// </summary>
	private String _raidName;
	private Raids[] _raids;
	private int _restSec;
	private int _userMissionRaidId;

	public Stage ()
	{
	}

	public int stage_id {
		get {
			return this._stageId;
		}
		set {
			this._stageId = value;
		}
	}

	public String stage_name {
		get {
			return this._stageName;
		}
		set {
			this._stageName = value;
		}
	}

	public String mission_level {
		get {
			return this._missionLevel;
		}
		set {
			this._missionLevel = value;
		}
	}

	public int gain_exp {
		get {
			return this._gainExp;
		}
		set {
			this._gainExp = value;
		}
	}

	public int use_energy {
		get {
			return this._useEnergy;
		}
		set {
			this._useEnergy = value;
		}
	}

	public int is_new {
		get {
			return this._isNew;
		}
		set {
			this._isNew = value;
		}
	}

	public int field {
		get {
			return this._field;
		}
		set {
			this._field = value;
		}
	}

	public int drop1_acquired {
		get {
			return this._drop1Acquired;
		}
		set {
			this._drop1Acquired = value;
		}
	}

	public int drop2_acquired {
		get {
			return this._drop2Acquired;
		}
		set {
			this._drop2Acquired = value;
		}
	}

	public int drop3_acquired {
		get {
			return this._drop3Acquired;
		}
		set {
			this._drop3Acquired = value;
		}
	}

	public int drop4_acquired {
		get {
			return this._drop4Acquired;
		}
		set {
			this._drop4Acquired = value;
		}
	}

	public int use_bp {
		get {
			return this._useBp;
		}
		set {
			this._useBp = value;
		}
	}

	public String raidName {
		get {
			return this._raidName;
		}
		set {
			this._raidName = value;
		}
	}

	public Raids[] raids {
		get {
			return this._raids;
		}
		set {
			this._raids = value;
		}
	}

	public int restSec {
		get {
			return this._restSec;
		}
		set {
			this._restSec = value;
		}
	}

	public int userMissionRaidId {
		get {
			return this._userMissionRaidId;
		}
		set {
			this._userMissionRaidId = value;
		}
	}
}

}
