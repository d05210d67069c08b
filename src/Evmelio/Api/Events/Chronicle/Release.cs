/*
 * Same shape as the give-up response: the user plus an asset_name that starts as an empty string
 * rather than null.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {

public class Release : ResponseBase
{

	private GameUser _user;
	private String _assetName = String.Empty;
	
	public Release ()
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
	
	public String asset_name {
		get {
			return this._assetName;
		}
		set {
			this._assetName = value;
		}
	}
}

}
