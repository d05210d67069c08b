/*
 * Groups three strings named turn, skip and url; all start null and are stored as text, so any
 * number in turn is not parsed here.
 */
using System;

namespace Evmelio.Api.Mission.Common {

public class ArgmentList
{
	private String _turn;
	private String _skip;
	private String _url;
	
	public ArgmentList()
	{
	}

	public String turn {
		get {
			return this._turn;
		}
		set {
			this._turn = value;
		}
	}

	public String skip {
		get {
			return this._skip;
		}
		set {
			this._skip = value;
		}
	}

	public String url {
		get {
			return this._url;
		}
		set {
			this._url = value;
		}
	}
}
}
