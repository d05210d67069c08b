/*
 * Dock response holding the user, skill-delete items, chronicle parties, owned units, pilots and
 * rental units. Units are written in full as Evmelio.Api.Common.Unit, and every reference defaults
 * to null and is passed through unchanged.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {
public class Dock : ResponseBase
{
	private GameUser _user;
	private SkillDeleteItems _skillDeleteItems;
	private ChronicleParty[] _chronicleParties;
	private Evmelio.Api.Common.Unit[] _units;
	private PilotBase[] _pilots;
	/// <summary>
	/// Same element type as units but held in a separate array, so rental units stay apart from
	/// owned ones.
	/// </summary>
	private Evmelio.Api.Common.Unit[] _rentalUnits;
	
	public Dock ()
	{
	}

	public GameUser user {
		get {
			return _user;
		}
		set {
			this._user = value;
		}
	}

	public SkillDeleteItems skill_delete_items {
		get{ return _skillDeleteItems;}
		set{ _skillDeleteItems = value;}
	}

	public ChronicleParty[] chronicle_parties {
		get {
			return this._chronicleParties;
		}
		set {
			this._chronicleParties = value;
		}
	}

	public Evmelio.Api.Common.Unit[] units {
		get{ return _units;}
		set{ _units = value;}
	}
	
	public PilotBase[] pilots {
		get{ return _pilots;}
		set{ _pilots = value;}
	}
	
	public Evmelio.Api.Common.Unit[] rental_units {
		get{ return _rentalUnits;}
		set{ _rentalUnits = value;}
	}
}

}
