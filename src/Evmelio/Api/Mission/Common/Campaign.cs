/*
 * Holds an id with banner and link strings, each stored and returned exactly as given; the strings
 * start null.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common {

public class Campaign : ResponseBase
{
	private int _id;
	private String _banner;
	private String _link;

	public Campaign ()
	{
	}

	public int id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public String banner {
		get {
			return _banner;
		}
		set {
			_banner = value;
		}
	}

	public String link {
		get {
			return _link;
		}
		set {
			_link = value;
		}
	}

}

}
