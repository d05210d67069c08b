/*
 * Response for retrying a chronicle mission. It holds the same kinds of members as Create plus a
 * command_list of ints, but it has no mem_info or taskLoad. Every field starts as a new object or
 * a zero-length array, so reading any property of a new instance yields an empty value rather than
 * null.
 */
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Events.Chronicle {
public class Retry : ResponseBase
{
	private GameUser _user = new GameUser();
	private Items[] _items = new Items[0];
	private Mission.Common.Mission _mission = new Mission.Common.Mission();
	private Force[] _forces = new Force[0];
	/// <summary>
	/// Zero-length by default, so a loop over it runs no times instead of throwing.
	/// </summary>
	private int[] _command_list = new int[0];
	private Conditions _conditions = new Conditions();
	private Conversation[] _conversation = new Conversation[0];
	private PilotSkills[] _pilot_skills = new PilotSkills[0];
	
	public Retry ()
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
	
	public int[] command_list {
		get { return this._command_list; }
		set { this._command_list = value; }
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
}

}
