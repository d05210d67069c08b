/*
 * Response for creating a chronicle mission, gathering the user, items, mission data, forces,
 * conditions, conversation, pilot skills, memory info and a task load. Every field is preset to a
 * new object or a zero-length array. A freshly built instance therefore has no null members until
 * a setter assigns null.
 */
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Events.Chronicle {
public class Create : ResponseBase
{
	private GameUser _user = new GameUser();
	private Items[] _items = new Items[0];
	/// <summary>
	/// Written as Mission.Common.Mission because a bare Mission inside this namespace names the
	/// Evmelio.Api.Mission namespace, not this type.
	/// </summary>
	private Mission.Common.Mission _mission = new Mission.Common.Mission();
	private Force[] _forces = new Force[0];
	private Conditions _conditions = new Conditions();
	private Conversation[] _conversation = new Conversation[0];
	private PilotSkills[]	_pilot_skills = new PilotSkills[0];
	private MemInfo _mem_info = new MemInfo();
	/// <summary>
	/// Unlike the other properties, this one is named taskLoad in camelCase; renaming it changes
	/// the public name that callers use.
	/// </summary>
	private TaskLoad _taskLoad = new TaskLoad();
	
	public Create ()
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

	public Items[] items {
		get {
			return this._items;
		}
		set {
			this._items = value;
		}
	}

	public Mission.Common.Mission mission {
		get {
			return this._mission;
		}
		set {
			this._mission = value;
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

	public Conditions conditions {
		get {
			return this._conditions;
		}
		set {
			this._conditions = value;
		}
	}

	public Conversation[] conversation {
		get {
			return this._conversation;
		}
		set {
			this._conversation = value;
		}
	}

	public PilotSkills[] pilot_skills {
		get {
			return this._pilot_skills;
		}
		set {
			this._pilot_skills = value;
		}
	}

	public MemInfo mem_info {
		get {
			return this._mem_info;
		}
		set {
			this._mem_info = value;
		}
	}
	
	public TaskLoad taskLoad {
		get {
			return this._taskLoad;
		}
		set {
			this._taskLoad = value;
		}
	}
}

}
