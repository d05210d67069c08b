/*
 * Response carrying the game user and the chronicle parties; both fields start null, and the
 * properties only pass values through.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {
public class AutoOrder : ResponseBase
{

	private GameUser _user;
	private ChronicleParty[] _chronicleParties;

	public AutoOrder ()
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

	public ChronicleParty[] chronicle_parties {
		get {
			return this._chronicleParties;
		}
		set {
			this._chronicleParties = value;
		}
	}
}

}
