/*
 * Result response for a finished chronicle mission: the user, forces, drops, first-clear,
 * completion, point and next bonuses, experience, a side attack count, information lines and the
 * event point. Unlike Battle and Create, no field here has an initializer. Every array and object
 * therefore reads null until set, so callers must check for null before iterating.
 */
using System;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Common;
using Evmelio.Api.Mission;

namespace Evmelio.Api.Events.Chronicle {

public class Result : ResponseBase
{
	private GameUser _user;
	private Force[] _forces;
	/// <summary>
	/// Typed as DropsBase[], while Battle holds its drops as Mission.Common.Drops[].
	/// </summary>
	private DropsBase[] _drops;
	private Mission.Common.FirstBonus[]_first_bonuses;
	private Mission.Common.CompleteBonus[] _complete_bonuses;
	private int	_exp;
	private int	_side_attack_count;
	private String[] _information;
	private EventPoint _event_point;
	private Mission.Common.PointBonus[] _point_bonuses;
	/// <summary>
	/// Named in the singular, yet it holds an array of NextBonus.
	/// </summary>
	private Mission.Common.NextBonus[] _next_bonus;

	public Result()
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

	public Force[] forces {
		get {
			return this._forces;
		}
		set {
			this._forces = value;
		}
	}

	public DropsBase[] drops {
		get {
			return this._drops;
		}
		set {
			this._drops = value;
		}
	}
	
	public Mission.Common.FirstBonus [] first_bonuses {
		get {
			return this._first_bonuses;
		}
		set {
			this._first_bonuses = value;
		}
	}
	
	public Mission.Common.CompleteBonus [] complete_bonuses {
		get {
			return this._complete_bonuses;
		}
		set {
			this._complete_bonuses = value;
		}
	}

	public int exp {
		get {
			return this._exp;
		}
		set {
			this._exp = value;
		}
	}

	public int side_attack_count {
		get {
			return this._side_attack_count;
		}
		set {
			this._side_attack_count = value;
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
	
	public Mission.Common.EventPoint event_point {
		get {
			return this._event_point;
		}
		set {
			this._event_point = value;
		}
	}
	
	public Mission.Common.PointBonus[] point_bonuses {
		get {
			return this._point_bonuses;
		}
		set {
			this._point_bonuses = value;
		}
	}

	public Mission.Common.NextBonus[] next_bonus {
		get {
			return this._next_bonus;
		}
		set {
			this._next_bonus = value;
		}
	}
}

}
