/*
 * Response for a chronicle battle that bundles a verify value, the user, drops, forces, battle and
 * skill data, and wave forces. Unlike most other responses here, every reference field starts as a
 * new object or a zero-length array. A freshly built instance therefore returns empty data rather
 * than null until a setter stores null.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {
public class Battle : ResponseBase
{

	private int _verify;
	private GameUser _user = new GameUser ();
	private Mission.Common.Drops[] _drops = new Mission.Common.Drops[0];
	private Force[] _forces = new Force[0];
	private Mission.Common.Battles _battles = new Mission.Common.Battles();
	private Mission.Common.Skill _skill = new Mission.Common.Skill();
	/// <summary>
	/// Kept apart from forces, but it starts empty the same way, so a length check works before any
	/// assignment.
	/// </summary>
	private Force[] _wave_forces = new Force[0];
	
	public Battle ()
	{
	}
	
	public int verify {
		get {
			return this._verify;
		}
		set {
			this._verify = value;
		}
	}

	public GameUser user {
		get {
			return this._user;
		}
		set {
			this._user = value;
		}
	}
	
	public Mission.Common.Drops[] drops {
		get{ return _drops;}
		set{ _drops = value;}
	}

	public Force[] forces {
		get {
			return this._forces;
		}
		set {
			this._forces = value;
		}
	}

	public Mission.Common.Battles battles {
		get {
			return this._battles;
		}
		set {
			this._battles = value;
		}
	}

	public Mission.Common.Skill skill {
		get {
			return this._skill;
		}
		set {
			this._skill = value;
		}
	}
	
	public Force[] wave_forces {
		get {
			return this._wave_forces;
		}
		set {
			this._wave_forces = value;
		}
	}
}

}
